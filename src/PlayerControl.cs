/*
 * Human-controlled character driven by two on-screen joysticks: the move stick pushes the
 * rigidbody and the fire stick turns the facing angle. MyStart resets stats and interface for a
 * new round and strengthens the gun. MyUpdate also moves the build marker to the rounded holder
 * cell while a non-food item is carried and that cell is free.
 */
using System;
using UnityEngine;
public class PlayerControl : Player
{
	private Vector2 forceVector;

	private Vector3 inputVectorForMove;
	private Vector3 inputVectorForRotate;


	/// <summary>
	/// Degrees per second Look may turn; at 60 frames per second that allows 125 degrees per step,
	/// so most turns finish within two frames.
	/// </summary>
	float TurnRate = 7500;
	float MoveDecay = 0.5f;


	public PlayerControl()
	{
		
	}

	public override bool IsPlayer ()
	{
		return true;
	}

	public override void MyStart()
	{
		isDead = false;
		score = 0;
		bodyScale = 1;
		headTransform.localScale = Vector3.one * bodyScale;
		foodCount = woodCount = stoneCount = totalItemCount = 0;
		GameManager.instance.guiManager.SetAgeProgres (0, 0);
		GameManager.instance.guiManager.SetItemsCountTxts (false);
		health = maxHealth;
		GameManager.instance.guiManager.healthBar.fillAmount = 1;
		buildTarget = GameManager.instance.buildTarget;
		buildTarget.position = Vector2.one * -1000;
		GameManager.instance.guiManager.scoreInGameTxt.text = score.ToString ();
		// Random starting facing, applied at once by the following Look call.
		inputVectorForRotate = new Vector2 (UnityEngine.Random.Range(-1.0f,1.0f), UnityEngine.Random.Range (-1.0f, 1.0f));
		Look ();
		gun.transform.localScale *= 1.06f;
		gun.colliderScale = 0.4f;
		// This 1.5 damage factor applies only to the human player.
		gun.damage *= 1.5f;

	}

	public override void MyFixedUpdate()
	{
		inputVectorForMove = MoveJoystick.direction;
		if (inputVectorForMove.sqrMagnitude > 0.001f)
		{
			rigidBody.AddForce(inputVectorForMove.normalized * speedScale * 2030);
			// Keeps the head inside 0.5..99.5 on both axes; the added force itself acts at the
			// next physics step.
			headTransform.position = new Vector3 (Mathf.Clamp (headTransform.position.x, 0.5f, 99.5f), Mathf.Clamp (headTransform.position.y, 0.5f, 99.5f), 0);
			Position = headTransform.position;
		}
	}

	public override void MyUpdate()
	{
		inputVectorForRotate = FireJoystick.direction;
		if (inputVectorForRotate.sqrMagnitude > 0.001f) {
			Look ();
		}
		if (holdingItem != null &&
			holdingItem.type != FarmItemTypes.food && holdingItem.type != FarmItemTypes.food2) {
			// Rounded to whole cells and kept 2 cells inside the edge, e.g. holder at (1.4, 50.6)
			// gives (2, 51).
			Vector2 checkHolder = new Vector2 (Mathf.Round (holder.position.x), Mathf.Round (holder.position.y));
			checkHolder = new Vector2 (Mathf.Clamp (checkHolder.x, 2, 98), Mathf.Clamp (checkHolder.y, 2, 98));
			// When the cell is taken the marker stays at the last free cell it found.
			if (CollisionSystem.instance.CellIsEmpty (checkHolder)) {
				buildTarget.position = checkHolder;
			}
		}
	}

	public void Look()
	{
		// Subtracting 90 makes a stick pushed straight up give 0 degrees, since atan2(1, 0) is 90.
		TargetForward =(Mathf.Atan2(inputVectorForRotate.normalized.y, inputVectorForRotate.normalized.x) * Mathf.Rad2Deg - 90);

		if (ForwardAngle != mod(TargetForward, 360))
		{
			//update angle
			float angle = Mathf.DeltaAngle(ForwardAngle, TargetForward);
			// Turns toward the target by at most TurnRate * deltaTime along the shorter way, as
			// DeltaAngle is within -180..180; e.g. from 350 to 10 it turns +20, and mod brings 370
			// back to 10.
			float moveVal = Mathf.Min(Mathf.Abs(angle), TurnRate * Time.deltaTime) * Mathf.Sign(angle);
			ForwardAngle += moveVal;
			ForwardAngle = mod(ForwardAngle, 360);
		}            
	}

	public override void FindMineStone(){
	}

}
