/*
 * Holds the state and shared rules of one game character, human or computer, with subclasses
 * overriding IsPlayer and the empty virtual hooks. Hitting a resource base adds the gun's damage
 * to that resource and to a running total that AgeSystem turns into an age. Building spends
 * resources and spawns an item held at the holder point and parented to the head. Putting the item
 * places it in the world and marks its grid cells in CollisionSystem. Placed items are kept in
 * myFirmItems, which drives build limits, windmill score and cleanup. Interface updates through
 * GameManager.instance.guiManager happen only when IsPlayer returns true.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Player
{
	/// <summary>
	/// Set by GetHitFromPlayer once health reaches zero or below; the constructor clears it.
	/// </summary>
	public bool isDead;
	public Transform headTransform;
	public Rigidbody2D rigidBody;
	public Vector2 Position;
	public float ForwardAngle;
	public float TargetForward;
	public Vector2 MoveVector;
	public string name;
	public SpriteRenderer sprite;
	public float score;
	public Text nameTxt;
	public Text basetxt;
	public Gun gun;
	public float foodCount;
	public float stoneCount;
	public float woodCount;
	public float totalItemCount;
	/// <summary>
	/// Highest age reached so far; CheckIsNewAge only ever raises it.
	/// </summary>
	public int age;
	public float health;
	public Transform holder;
	public Transform buildTarget;
	/// <summary>
	/// Item carried but not yet placed; while it is non-null, both building and starting to fire
	/// are refused.
	/// </summary>
	public FarmItem holdingItem;
	public EnemytBehaviour enemyType;
	public bool canDebug;
	public FarmItem myStone;
	public bool canHit;
	/// <summary>
	/// Seconds between hits, derived by ChangeGun from gun.speed.
	/// </summary>
	public float minHitTime;
	/// <summary>
	/// Countdown restarted by Hit and decreased by CommonUpdate while it is positive.
	/// </summary>
	public float canHitTime;

	/// <summary>
	/// Placed items owned by this character; food is never added, and held items join only when
	/// put.
	/// </summary>
	public List<FarmItem> myFirmItems;
	public float bodyScale,speedScale;
	public int maxHealth;

	/// <summary>
	/// Each cap counts both tiers of its kind together, e.g. armor plus armor2 must stay below 20
	/// for another armor build.
	/// </summary>
	public int maxWindMillCount = 5;
	public int maxArmorCount = 20;
	public int maxSpikesCount = 10;
	public int maxMineCount = 1;

	public Player(){
		bodyScale = 1;
		speedScale = 5;
		maxHealth = 100;
		myFirmItems = new List<FarmItem> ();
		isDead = false;
	}

	public virtual bool IsPlayer () {
		return false;
	}

	public void AddToMoveVector(Vector2 newVector){
		// Scaled by frame time, so a unit vector adds 200 * 5 = 1000 units per second at the
		// default speedScale whatever the frame rate.
		MoveVector += newVector * 200.0f * Time.deltaTime * speedScale;
	}

	public virtual void MyUpdate(){

	}

	public virtual void MyFixedUpdate(){

	}

	public virtual void MyStart(){

	}

	/// <summary>
	/// Ticks the hit cooldown and, for the human player only, adds a windmill score bonus and
	/// refreshes the score text.
	/// </summary>
	public void CommonUpdate(){
		if (canHitTime > 0) {
			canHitTime -= Time.deltaTime;
		}
		if (IsPlayer ()) {
			// The bonus is per call, not per second: five windmills add 5 * 0.02 = 0.1 score each
			// frame.
			score += GetFarmItemCountWithType(FarmItemTypes.windmill) * 0.02f;
			score += GetFarmItemCountWithType(FarmItemTypes.windmill2) * 0.04f;
			// The int cast truncates, so a score of 12.9 shows as 12.
			GameManager.instance.guiManager.scoreInGameTxt.text = ((int)score).ToString ();
		}
	}

	/// <summary>
	/// Floored modulo that gives a result in [0, b) for positive b, unlike the % operator; e.g.
	/// mod(-30, 360) = -30 - 360 * floor(-0.083) = -30 + 360 = 330.
	/// </summary>
	protected float mod(float a, float b) {
		return a - b * Mathf.Floor(a / b);
	}

	/// <summary>
	/// Refused while an item is held, because the gun is hidden then.
	/// </summary>
	public virtual void StartFireJoystick(){
		if (holdingItem != null) {
			return;
		}
		canHit = true;
		gun.animator.SetBool ("play", true);
	}

	public virtual void EndFireJoystick(){
		canHit = false;
		gun.animator.SetBool ("play", false);
	}

	/// <summary>
	/// Only restarts the cooldown; callers apply the hit's effect.
	/// </summary>
	public void Hit(){
		
		canHitTime = minHitTime;
	}

	/// <summary>
	/// Each hit yields gun.damage units of the base's resource, e.g. damage 1.5 on a stone base
	/// adds 1.5 stone and 1.5 to totalItemCount.
	/// </summary>
	public void HitBases(ItemBase ib){
		Hit ();
		if (ib.type == BaseTypes.food) {
			foodCount += gun.damage;
		} else if (ib.type == BaseTypes.wood) {
			woodCount += gun.damage;
		} else if (ib.type == BaseTypes.stone) {
			stoneCount += gun.damage;
		}
		// totalItemCount grows only here, so resources gained from destroying others' items or
		// spent on builds never change the age.
		totalItemCount += gun.damage;
		if (IsPlayer ()) {
			GameManager.instance.guiManager.SetItemsCountTxts (false);
		}
		CheckIsNewAge ();
	}

	/// <summary>
	/// Raises the stored age only when AgeSystem reports a higher one; popups exist only for ages
	/// 1, 2 and 3 and only for the human player.
	/// </summary>
	void CheckIsNewAge(){
		int currentAge = AgeSystem.instance.GetAge (totalItemCount);
		if (currentAge > age) {
			age = currentAge;
			if (IsPlayer ()) {
				if (age == 1) {
					GameManager.instance.guiManager.age1PopUp.SetActive (true);
				} else if (age == 2) {
					GameManager.instance.guiManager.age2PopUp.SetActive (true);
				} else if (age == 3) {
					GameManager.instance.guiManager.age3PopUp.SetActive (true);
				}
			}
		}
		if (IsPlayer ()) {
			// The progress bar is refreshed on every call, even when the age did not change.
			GameManager.instance.guiManager.SetAgeProgres (AgeSystem.instance.GetAgeProgres (totalItemCount), age);
		}
	}

	/// <summary>
	/// Fixed reward per destroyed item type; food and mine types add nothing.
	/// </summary>
	public void EarnResourceFromDestroyinOthersFarmItem(FarmItem fi){
		if (fi.type == FarmItemTypes.armor) {
			woodCount += 15;
		} else if (fi.type == FarmItemTypes.armor2) {
			stoneCount += 25;
		} else if (fi.type == FarmItemTypes.spikes) {
			woodCount += 20;
			stoneCount += 5;
		} else if (fi.type == FarmItemTypes.spikes2) {
			woodCount += 30;
			stoneCount += 10;
		} else if (fi.type == FarmItemTypes.windmill) {
			woodCount += 50;
			stoneCount += 10;
		} else if (fi.type == FarmItemTypes.windmill2) {
			woodCount += 60;
			stoneCount += 20;
		}
		if (IsPlayer ()) {
			GameManager.instance.guiManager.SetItemsCountTxts (false);
		}
		// totalItemCount is untouched here, so this call cannot raise the age.
		CheckIsNewAge ();
	}

	/// <summary>
	/// Removes every item with health zero or below, destroying its object and freeing its grid
	/// cell.
	/// </summary>
	public void DestroyMyDeadFarmItems(){
		for (int i = 0; i < myFirmItems.Count; i++) {
			FarmItem thisFirmItem = myFirmItems [i];
			if (thisFirmItem.health <= 0) {
				GameObject.Destroy (thisFirmItem.transform.gameObject);
				CollisionSystem.instance.MakeCellEmpty (thisFirmItem.position);
				myFirmItems.RemoveAt (i);
				// Stepping back after RemoveAt keeps the loop from skipping the element that
				// shifted into slot i.
				i--;
			}
		}
	}

	/// <summary>
	/// Each branch checks cost and type limit, deducts the cost, spawns an object and attaches it
	/// to the head at the holder point as holdingItem. Nothing changes if an item is already held
	/// or a check fails. The new item is not in myFirmItems yet, so it does not count toward limits
	/// until it is put.
	/// </summary>
	public void BuildFarmItem(FarmItemTypes type){
		if (holdingItem != null) {
			return;
		}
		FarmItem newFarmItem = new FarmItem ();
		if (type == FarmItemTypes.food) {
			if (foodCount < 10) {
				Debug.Log ("need more food");
				return;
			}
			foodCount -= 10;
			if (IsPlayer ()) {
				GameManager.instance.guiManager.SetItemsCountTxts (true);
			}
			GameObject firmGO = GameManager.instance.SpawnFarmItem ();
			newFarmItem.SetItemProperties (type, this, firmGO);
			newFarmItem.transform.position = holder.position;
			newFarmItem.transform.SetParent (headTransform);
			holdingItem = newFarmItem;
		} else if (type == FarmItemTypes.food2) {
			if (foodCount < 15) {
				Debug.Log ("need more food");
				return;
			}
			foodCount -= 15;
			if (IsPlayer ()) {
				GameManager.instance.guiManager.SetItemsCountTxts (true);
			}
			GameObject firmGO = GameManager.instance.SpawnFarmItem ();
			newFarmItem.SetItemProperties (type, this, firmGO);
			newFarmItem.transform.position = holder.position;
			newFarmItem.transform.SetParent (headTransform);
			holdingItem = newFarmItem;
		} else if (type == FarmItemTypes.armor) {
			// With 20 armor items of either tier already placed this fails even when wood is
			// enough.
			if (woodCount < 15 || GetFarmItemCountWithType(type) + GetFarmItemCountWithType(FarmItemTypes.armor2) >= maxArmorCount) {
				Debug.Log ("need more wood " + woodCount);
				return;
			}
			woodCount -= 15;
			if (IsPlayer ()) {
				GameManager.instance.guiManager.SetItemsCountTxts (true);
			}
			GameObject firmGO = GameManager.instance.SpawnFarmItem ();
			newFarmItem.SetItemProperties (type, this, firmGO);
			newFarmItem.transform.position = holder.position;
			newFarmItem.transform.SetParent (headTransform);
			holdingItem = newFarmItem;
		} else if (type == FarmItemTypes.armor2) {
			if (stoneCount < 25 || GetFarmItemCountWithType(type) + GetFarmItemCountWithType(FarmItemTypes.armor) >= maxArmorCount) {
				Debug.Log ("need more stone " + stoneCount);
				return;
			}
			stoneCount -= 25;
			if (IsPlayer ()) {
				GameManager.instance.guiManager.SetItemsCountTxts (true);
			}
			GameObject firmGO = GameManager.instance.SpawnFarmItem ();
			newFarmItem.SetItemProperties (type, this, firmGO);
			newFarmItem.transform.position = holder.position;
			newFarmItem.transform.SetParent (headTransform);
			holdingItem = newFarmItem;
		} else if (type == FarmItemTypes.spikes) {
			if (stoneCount < 5 || woodCount < 20 || GetFarmItemCountWithType(type) + GetFarmItemCountWithType(FarmItemTypes.spikes2) >= maxSpikesCount) {
				Debug.Log ("need more stone or wood " + ((GetFarmItemCountWithType(type) + GetFarmItemCountWithType(FarmItemTypes.spikes2)).ToString()));
				return;
			}
			stoneCount -= 5;
			woodCount -= 20;
			if (IsPlayer ()) {
				GameManager.instance.guiManager.SetItemsCountTxts (true);
			}
			GameObject firmGO = GameManager.instance.SpawnFarmItem ();
			newFarmItem.SetItemProperties (type, this, firmGO);
			newFarmItem.transform.position = holder.position;
			newFarmItem.transform.SetParent (headTransform);
			holdingItem = newFarmItem;
		} else if (type == FarmItemTypes.spikes2) {
			if (stoneCount < 10 || woodCount < 30 || GetFarmItemCountWithType(type) + GetFarmItemCountWithType(FarmItemTypes.spikes) >= maxSpikesCount) {
				Debug.Log ("need more stone or wood " + ((GetFarmItemCountWithType(type) + GetFarmItemCountWithType(FarmItemTypes.spikes)).ToString()));
				return;
			}
			stoneCount -= 10;
			woodCount -= 30;
			if (IsPlayer ()) {
				GameManager.instance.guiManager.SetItemsCountTxts (true);
			}
			GameObject firmGO = GameManager.instance.SpawnFarmItem ();
			newFarmItem.SetItemProperties (type, this, firmGO);
			newFarmItem.transform.position = holder.position;
			newFarmItem.transform.SetParent (headTransform);
			holdingItem = newFarmItem;
		} else if (type == FarmItemTypes.windmill) {
			if (stoneCount < 10 || woodCount < 50 || GetFarmItemCountWithType (type) + GetFarmItemCountWithType (FarmItemTypes.windmill2) >= maxWindMillCount) {
				Debug.Log ("need more stone or wood");
				return;
			}
			stoneCount -= 10;
			woodCount -= 50;
			if (IsPlayer ()) {
				GameManager.instance.guiManager.SetItemsCountTxts (true);
			}
			GameObject firmGO = GameManager.instance.SpawnFarmItem ();
			newFarmItem.SetItemProperties (type, this, firmGO);
			newFarmItem.transform.position = holder.position;
			newFarmItem.transform.SetParent (headTransform);
			holdingItem = newFarmItem;
		} else if (type == FarmItemTypes.windmill2) {
			if (stoneCount < 20 || woodCount < 60 || GetFarmItemCountWithType(type) + GetFarmItemCountWithType(FarmItemTypes.windmill) >= maxWindMillCount) {
				Debug.Log ("need more stone or wood");
				return;
			}
			stoneCount -= 20;
			woodCount -= 60;
			if (IsPlayer ()) {
				GameManager.instance.guiManager.SetItemsCountTxts (true);
			}
			GameObject firmGO = GameManager.instance.SpawnFarmItem ();
			newFarmItem.SetItemProperties (type, this, firmGO);
			newFarmItem.transform.position = holder.position;
			newFarmItem.transform.SetParent (headTransform);
			holdingItem = newFarmItem;
		} else if(type == FarmItemTypes.mine) {
			// The mine costs 100 stone and 20 wood, and only one may be placed.
			if (stoneCount < 100 || woodCount < 20 || GetFarmItemCountWithType(type) >= maxMineCount) {
				Debug.Log ("need more stone or wood");
				return;
			}
			stoneCount -= 100;
			woodCount -= 20;
			if (IsPlayer ()) {
				GameManager.instance.guiManager.SetItemsCountTxts (true);
			}
			GameObject firmGO = GameManager.instance.SpawnFarmItem ();
			newFarmItem.SetItemProperties (type, this, firmGO);
			newFarmItem.transform.position = holder.position;
			newFarmItem.transform.SetParent (headTransform);
			holdingItem = newFarmItem;
		}
		// Carrying hides the gun and stops hitting until GiveUpHoldingItem restores the sprite.
		if (holdingItem != null) {
			canHit = false;
			gun.sprite.enabled = false;
		}
	}

	/// <summary>
	/// The human player places at the build marker; other characters round the item's stored
	/// position to the nearest whole cell.
	/// </summary>
	public void PutTheHoldingItem(){
		if (holdingItem == null) {
			return;
		}
		if (IsPlayer ()) {
			holdingItem.transform.position = buildTarget.position;
			holdingItem.position = buildTarget.position;
		} else {
			holdingItem.position = new Vector2 (Mathf.RoundToInt (holdingItem.position.x), Mathf.RoundToInt (holdingItem.position.y));
			holdingItem.transform.position = holdingItem.position;
		}
		// Detached from the head so the item stays where it was put.
		holdingItem.transform.parent = null;
		if (holdingItem.type == FarmItemTypes.food) {
			// Heals by the item's healthToGivePlayer, clamped to 0..maxHealth; e.g. 95 plus 20
			// with maxHealth 100 gives 100. The food object is then destroyed rather than kept.
			health = Mathf.Clamp (health + holdingItem.healthToGivePlayer, 0, maxHealth);
			if (IsPlayer ()) {
				GameManager.instance.guiManager.healthBar.fillAmount = health / maxHealth;
			}
			GameObject.Destroy (holdingItem.transform.gameObject);
		} else if (holdingItem.type == FarmItemTypes.food2) {
			health = Mathf.Clamp (health + holdingItem.healthToGivePlayer, 0, maxHealth);
			if (IsPlayer ()) {
				GameManager.instance.guiManager.healthBar.fillAmount = health / maxHealth;
			}
			GameObject.Destroy (holdingItem.transform.gameObject);
		} else if (holdingItem.type == FarmItemTypes.armor || holdingItem.type == FarmItemTypes.armor2) {
			myFirmItems.Add (holdingItem);
			if (IsPlayer ()) {
				GameManager.instance.guiManager.SetFarmItemsCountTxts ();
			}
		} else if (holdingItem.type == FarmItemTypes.spikes || holdingItem.type == FarmItemTypes.spikes2) {
			myFirmItems.Add (holdingItem);
			if (IsPlayer ()) {
				GameManager.instance.guiManager.SetFarmItemsCountTxts ();
			}
		} else if (holdingItem.type == FarmItemTypes.windmill || holdingItem.type == FarmItemTypes.windmill2) {
			// Windmills start their animation only once placed.
			holdingItem.animator.SetBool ("play", true);
			myFirmItems.Add (holdingItem);
			if (IsPlayer ()) {
				GameManager.instance.guiManager.SetFarmItemsCountTxts ();
			}
		} else if (holdingItem.type == FarmItemTypes.mine) {
			myFirmItems.Add (holdingItem);
			if (IsPlayer ()) {
				GameManager.instance.guiManager.SetFarmItemsCountTxts ();
			}
		}
		// Runs for every type, so the gun returns and non-food items claim their grid cells.
		GiveUpHoldingItem ();
	}

	/// <summary>
	/// Linear count over placed items; the held item is not included.
	/// </summary>
	public int GetFarmItemCountWithType(FarmItemTypes itemType){
		int count = 0;
		for (int i = 0; i < myFirmItems.Count; i++) {
			if (myFirmItems [i].type == itemType) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Must run before holdingItem is cleared because FillMap reads its position and scale; food is
	/// skipped because it holds no cell.
	/// </summary>
	void GiveUpHoldingItem(){
		if (holdingItem.type != FarmItemTypes.food && holdingItem.type != FarmItemTypes.food2) {
			CollisionSystem.instance.FillMap (holdingItem.position, holdingItem.scale);
		}
		holdingItem = null;
		gun.sprite.enabled = true;
		if (IsPlayer ()) {
			// Parks the marker far outside the playfield until MyUpdate next finds a free cell.
			buildTarget.position = Vector2.one * -1000;
		}
	}

	/// <summary>
	/// Orders 1, 2 and 3 set sprite, speed and damage; any other value changes nothing. Damage is
	/// overwritten outright, so an earlier scaling of gun.damage, such as the 1.5 factor in
	/// PlayerControl.MyStart, does not carry over.
	/// </summary>
	public void ChangeGun(int order){
		if (order == 1) {
			gun.sprite.sprite = GameManager.instance.gun1;
			gun.speed = 2;
			gun.damage = 1;
			minHitTime = 1 / gun.speed;
			gun.animator.speed = gun.speed;
		} else if (order == 2) {
			gun.sprite.sprite = GameManager.instance.gun2;
			gun.speed = 4;
			gun.damage = 1.5f;
			minHitTime = 1 / gun.speed;
			gun.animator.speed = gun.speed;
		} else if (order == 3) {
			gun.sprite.sprite = GameManager.instance.gun3;
			gun.speed = 3;
			gun.damage = 2;
			minHitTime = 1 / gun.speed;
			gun.animator.speed = gun.speed;
		}
	}

	/// <summary>
	/// Incoming damage is multiplied by 10, so a 1.5-damage gun removes 15 health. At zero or below
	/// all placed items are removed and isDead is set.
	/// </summary>
	public void GetHitFromPlayer(float damage){
		health -= 10 * damage;
		if (health <= 0) {
			DestroyFarmItems ();
			isDead = true;
		}
		if (IsPlayer ()) {
			GameManager.instance.guiManager.healthBar.fillAmount = health / maxHealth;
		}
	}

	/// <summary>
	/// Clears the whole list after destroying each object, not only items with no health left.
	/// </summary>
	public void DestroyFarmItems(){
		for (int i = 0; i < myFirmItems.Count; i++) {
			GameObject.Destroy (myFirmItems[i].transform.gameObject);
			// Frees the grid cell like DestroyMyDeadFarmItems. An item put while the build marker
			// was still parked off the map holds no cell.
			if (myFirmItems[i].position.x > 0) {
				CollisionSystem.instance.MakeCellEmpty (myFirmItems[i].position);
			}
		}
		myFirmItems.Clear ();
	}

	public virtual void SetPlayerToEmptyCellOnStart(){

	}

	public virtual void FindMineStone(){

	}

}
