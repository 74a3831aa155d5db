/*
 * Drives a computer-controlled player. Each frame MyUpdate runs EnemyUpdate, which picks where to
 * walk, whether to hold fire and where to face, based on enemyType, then eases ForwardAngle toward
 * the chosen heading. Decisions only set inputVectorForMove and TargetForward; MyFixedUpdate turns
 * the move vector into a physics force. Movement targets are tested with CanGoToPoint, a single
 * raycast. When that line is blocked, CheckPosibleDirections picks a free step among eight
 * directions. For farm-building enemies, MyStart leads through EnemyStart to SetTemplateFarm,
 * which lays out buildings around the nearest base before the base/mine patrol begins.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyControl : Player
{
    /// <summary>
    /// Maximum turn speed in degrees per second used by MyUpdate; at 60 frames per second it allows
    /// 12.5 degrees per frame.
    /// </summary>
    private float TurnRate = 750;
    /// <summary>
    /// Dwell countdown for farm builders; while it is above zero, decision ticks skip the base/mine
    /// shuttle.
    /// </summary>
    private float randomMoveTimeForFarmBuilders;
    /// <summary>
    /// Seconds until the next movement decision; each behaviour subtracts the frame time and
    /// reloads it once it reaches zero.
    /// </summary>
    private float randomMoveDecisionTime;
    /// <summary>
    /// Countdown between the random walker's quarter-second checks for the real player and for an
    /// occupied cell.
    /// </summary>
    private float oneUnitCollisionCheckTime;
    /// <summary>
    /// Unit-length move direction, or zero to stand still; written by the decision code and
    /// consumed by MyFixedUpdate.
    /// </summary>
    private Vector3 inputVectorForMove;
    private float attackDecisionTime;
    /// <summary>
    /// Offsets copied from GameManager.orders by SetPlanedFarm.
    /// </summary>
    List<Vector2> farmItemTeplate = new List<Vector2>();
    private Vector2 oldPos;
    /// <summary>
    /// Base the farm builder shuttles to; set in SetTemplateFarm from GetNearestBase.
    /// </summary>
    private ItemBase myNearestBase;
    /// <summary>
    /// Grid cell of the first in-range template item. It serves as the home point when no mine is
    /// known and as the centre for spotting the real player.
    /// </summary>
    private Vector2 startPosOfBase;
    /// <summary>
    /// Position of the enemy's first mine; Vector2.zero means none was found, and the farm loop
    /// then heads to startPosOfBase instead.
    /// </summary>
    private Vector2 mineStonePos = Vector2.zero;
    /// <summary>
    /// Selects the active leg of the farm shuttle: true heads to myNearestBase, false heads to the
    /// mine or home point.
    /// </summary>
    private bool iAmNearMyBase = true;
    /// <summary>
    /// Set while the real player is within 1.75 units during an asset attack; while set, the
    /// geriCekilmeTime countdown is frozen.
    /// </summary>
    private bool geriCekilme;
    /// <summary>
    /// Seconds before the asset attack may start; begins at 10 and is reloaded with 15–29 after
    /// each retreat ends.
    /// </summary>
    private float geriCekilmeTime = 10;
    /// <summary>
    /// Building of the real player chosen as the attack target; picked once and then kept.
    /// </summary>
    private FarmItem targetPlayerAsset;
    /// <summary>
    /// Detour point chosen by Deneme; goingBestPoint stays true until the enemy is within 0.2 units
    /// of it.
    /// </summary>
    public Vector2 bestPoint;
    public bool goingBestPoint;
    /// <summary>
    /// Length of the probe rays in CheckPosibleDirections. Candidate steps sit about 2 units out,
    /// so a clear ray leaves roughly one more unit of space past the step.
    /// </summary>
    private float rayDistance = 3;

    float MoveDecay = 0.5f;
    /// <summary>
    /// Resets score, resources, health and scale to a fresh-spawn state, then runs EnemyStart for
    /// type-specific setup.
    /// </summary>
    public override void MyStart()
    {
        farmItemTeplate = new List<Vector2>();
        isDead = false;
        score = 0;
        foodCount = woodCount = stoneCount = totalItemCount = 0;
        attackDecisionTime = Random.Range(0.3f, 0.7f);
        health = maxHealth;
        bodyScale = 1;
        headTransform.localScale = Vector3.one * bodyScale;
        EnemyStart();
    }
    private void EnemyStart()
    {
        // Random.Range with int arguments excludes the upper bound, so the gun index is 1, 2 or 3.
        ChangeGun(Random.Range(1, 4));
        if (enemyType == EnemytBehaviour.buildingItsFarm)
        {
            // Farm builders start with score: 90% of the time 250–499, otherwise 500–2499.
            if (Random.Range(0, 100) < 90)
            {
                score = Random.Range(250, 500);
            }
            else
            {
                score = Random.Range(500, 2500);
            }
            SetTemplateFarm();
        }
    }
    /// <summary>
    /// Runs once per frame from MyUpdate. Each branch subtracts frame time from its own timers and
    /// acts only when a timer expires, so decisions come every few seconds or fractions of a second
    /// rather than every frame.
    /// </summary>
    private void EnemyUpdate()
    {
        switch (enemyType)
        {

            case EnemytBehaviour.randomWalking:
                {
                    randomMoveDecisionTime -= Time.deltaTime;
                    if (randomMoveDecisionTime <= 0)
                    {
                        // Int overload: the next decision is 3 or 4 seconds away.
                        // GoToTowardsThisDirection normalizes the random vector, so its length
                        // does not matter.
                        randomMoveDecisionTime = Random.Range(3, 5);
                        Vector2 vec = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
                        GoToTowardsThisDirection(vec);
                    }
                    else if ((oneUnitCollisionCheckTime -= Time.deltaTime) <= 0)
                    {
                        bool enemyIsNearMe = false;
                        oneUnitCollisionCheckTime = 0.25f;
                        // Vector2.zero is RealPlayerIsNear's "not in range" result; any other
                        // value is the player's position, and the walker moves away from it.
                        if (RealPlayerIsNear(3, Position) != Vector2.zero)
                        {
                            enemyIsNearMe = true;
                            GoToTowardsThisDirection((Position - RealPlayerIsNear(3, Position)).normalized);
                        }

                        // Rounds the holder's position to the nearest integer cell and clamps it
                        // to 2–98 before asking CollisionSystem; e.g. (1.4, 57.6) becomes (2, 58).
                        Vector2 detectGamePoint =
                            new Vector2(Mathf.Round(holder.position.x), Mathf.Round(holder.position.y));

                        detectGamePoint =
                        new Vector2(Mathf.Clamp(detectGamePoint.x, 2, 98), Mathf.Clamp(detectGamePoint.y, 2, 98));
                        // An occupied cell starts firing, and the enemy stops unless it is
                        // fleeing; an empty cell stops firing. The canHit checks make
                        // Start/EndFireJoystick fire only on a change.
                        if (!CollisionSystem.instance.CellIsEmpty(detectGamePoint)
                            && canHit == false)
                        {
                            if (!enemyIsNearMe)
                            { inputVectorForMove = Vector3.zero; }
                            StartFireJoystick();
                        }
                        else if (canHit && CollisionSystem.instance.CellIsEmpty(detectGamePoint))
                        {
                            EndFireJoystick();
                        }
                    }
                }
                break;
            case EnemytBehaviour.attackToPlayer:
                {
                    // A chase reloads the wait with 0.25–0.9 s, so a chasing enemy re-aims several
                    // times a second instead of every 3–4 s.
                    if ((randomMoveDecisionTime -= Time.deltaTime) <= 0)
                    {
                        randomMoveDecisionTime = Random.Range(3, 5);
                        //isPlayerIsNearMe
                        if (RealPlayerIsNear(7, Position) != Vector2.zero)
                        {
                            Vector2 enemyPos = RealPlayerIsNear(7, Position);
                            int rand = Random.Range(0, 100);
                            // The threshold is itself random (90–94), so the enemy charges and
                            // fires about 90–94% of the time and otherwise backs off with fire
                            // released.
                            if (rand < Random.Range(90, 95))
                            {
                                GoToTowardsThisDirection(enemyPos - Position);
                                randomMoveDecisionTime = Random.Range(0.25f, 0.9f);
                                if (!canHit)
                                {
                                    StartFireJoystick();
                                }
                            }
                            else
                            {
                                if (canHit)
                                {
                                    EndFireJoystick();
                                }
                                GoToTowardsThisDirection(Position - enemyPos);
                            }
                        }
                        else
                        {
                            // No player within 7 units: release fire and wander in a random
                            // direction.
                            if (canHit)
                            {
                                EndFireJoystick();
                            }

                            Vector2 vec = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
                            GoToTowardsThisDirection(vec);
                        }
                    }
                }
                break;
            case EnemytBehaviour.attackToPlayerAsset:
                {
                    // The start-delay countdown only runs while not retreating, so standing near
                    // the enemy pauses it.
                    if (!geriCekilme && geriCekilmeTime>0)
                    {
                        geriCekilmeTime -= Time.deltaTime;
                    }
                    if ((randomMoveDecisionTime -= Time.deltaTime) <= 0)
                    {
                        randomMoveDecisionTime = Random.Range(3, 5);
                        // The asset attack needs the delay to have expired, a game in progress and
                        // a real player with at least one building. Otherwise the branch falls
                        // back to duelling a player within 4 units, or to wandering.
                        if (geriCekilmeTime <= 0 && GameManager.instance.gameState == GameState.InGame && GameManager.instance.myPlayer != null
                            && GameManager.instance.myPlayer.myFirmItems.Count > 0)
                        {

                            if (!canHit)

                            {
                                StartFireJoystick();
                            }
                            //find highest AssetBase
                            if (targetPlayerAsset == null)
                            {
                                // Finds the building with the largest x and the one with the
                                // largest y, then takes one of the two at even odds. Starting from
                                // -1 lets the first item set both; e.g. items at (10,50) and
                                // (40,20) give index 1 for x and 0 for y.
                                float pointX = -1;
                                float pointY = -1;
                                int pointXIndex = 0;
                                int pointYIndex = 0;
                                for (int i = 0; i < GameManager.instance.myPlayer.myFirmItems.Count; i++)
                                {
                                    FarmItem item = GameManager.instance.myPlayer.myFirmItems[i];
                                    if(pointX < item.position.x)
                                    {
                                        pointX = item.position.x;
                                        pointXIndex = i;
                                    }
                                    if(pointY < item.position.y)
                                    {
                                        pointY = item.position.y;
                                        pointYIndex = i;
                                    }
                                }
                                if (Random.Range(0, 2) < 1)
                                {
                                    pointXIndex = pointYIndex;
                                }
                                // The target is only chosen on this tick; movement toward it
                                // starts at the next decision.
                                targetPlayerAsset = GameManager.instance.myPlayer.myFirmItems[pointXIndex];
                            }
                            else
                            {
                                var itemPos = targetPlayerAsset.position;
                                // With a clear line the enemy walks straight in; otherwise it
                                // steps toward the best free neighbour from
                                // CheckPosibleDirections. Within 1.45 units it stops and faces the
                                // building instead.
                                if (CanGoToPoint(itemPos))
                                {
                                    if (Vector2.Distance(itemPos, Position) < 1.45f)
                                    {
                                        inputVectorForMove = Vector2.zero;
                                        Look((itemPos - Position).normalized);
                                    }
                                    else
                                    {
                                        GoToTowardsThisDirection(itemPos - Position);
                                    }
                                }
                                else
                                {
                                    itemPos = CheckPosibleDirections(itemPos);
                                    if (Vector2.Distance(targetPlayerAsset.position, Position) < 1.45f)
                                    {
                                        inputVectorForMove = Vector2.zero;
                                        Look((targetPlayerAsset.position - Position).normalized);
                                    }
                                    else
                                    {
                                        GoToTowardsThisDirection(itemPos - Position);
                                    }
                                }
                                
                            }
                            // Short re-decision interval while attacking assets.
                            randomMoveDecisionTime = Random.Range(0.5f, 1.2f);


                            // If the real player comes within 1.75 units, back away while still
                            // facing them and mark the retreat. The first tick after they leave
                            // reloads the delay with 15–29 s, so the asset attack pauses before
                            // resuming.
                            if (RealPlayerIsNear(1.75f, Position) != Vector2.zero)
                            {
                                geriCekilme = true;
                                GoToTowardsThisDirection(Position - GameManager.instance.myPlayer.Position);
                                Look((GameManager.instance.myPlayer.Position - Position).normalized);
                            }
                            else if (geriCekilme)
                            {
                                geriCekilmeTime = Random.Range(15, 30);
                                geriCekilme = false;
                            }
                        }
                        else if (RealPlayerIsNear(4, Position) != Vector2.zero)
                        {
                            Vector2 enemyPos = RealPlayerIsNear(4, Position);
                            int rand = Random.Range(0, 100);
                            // Same chase-or-retreat choice as attackToPlayer, with a 4-unit range
                            // and an 80–94 threshold.
                            if (rand < Random.Range(80, 95))
                            {
                                GoToTowardsThisDirection((enemyPos - Position).normalized);
                                randomMoveDecisionTime = Random.Range(0.25f, 0.9f);
                                if (!canHit)
                                {
                                    StartFireJoystick();
                                }
                            }
                            else
                            {
                                if (canHit)
                                {
                                    EndFireJoystick();
                                }
                                GoToTowardsThisDirection((Position - enemyPos).normalized);
                            }
                        }
                        else
                        {
                            if (canHit)
                            {
                                EndFireJoystick();
                            }
                            Vector2 vec = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
                            GoToTowardsThisDirection(vec);
                        }
                    }
                }
                break;
            case EnemytBehaviour.buildingItsFarm:
                {
                    // The dwell timer runs every frame, independently of the decision timer.
                    randomMoveTimeForFarmBuilders -= Time.deltaTime;
                    if ((randomMoveDecisionTime -= Time.deltaTime) <= 0)
                    {
                        randomMoveDecisionTime = Random.Range(3, 5);
                        
                        //isPlayerIsNearMe
                        if (RealPlayerIsNear(6, startPosOfBase) != Vector2.zero)
                        {
                            Vector2 enemyPos = RealPlayerIsNear(6, startPosOfBase);
                            if (CanGoToPoint(enemyPos))
                            {
                                GoToTowardsThisDirection(enemyPos - Position);
                                randomMoveDecisionTime = Random.Range(0.5f, 1);
                            }
                            else
                            {
                                Vector2 posToGo = CheckPosibleDirections(enemyPos);
                                GoToTowardsThisDirection(posToGo - Position);
                                randomMoveDecisionTime = Random.Range(0.5f, 1);
                            }
                        }
                        else if (!iAmNearMyBase && RealPlayerIsNear(2, Position) != Vector2.zero)
                        {
                            Vector2 enemyPos = RealPlayerIsNear(2, Position);
                            int rand = Random.Range(0, 100);
                            if (rand < 85)
                            {
                                GoToTowardsThisDirection(enemyPos - Position);
                                randomMoveDecisionTime = Random.Range(0.35f, 0.85f);
                                if (!canHit)
                                {
                                    StartFireJoystick();
                                }
                            }
                            else
                            {
                                if (canHit)
                                {
                                    EndFireJoystick();
                                }
                                Vector2 posToGo = Vector2.zero;

                                if (myNearestBase != null)
                                {
                                    posToGo = myNearestBase.position;
                                    if (CanGoToPoint(posToGo))
                                    {
                                        GoToTowardsThisDirection(posToGo - Position);
                                        randomMoveDecisionTime = Random.Range(1.5f, 3f);
                                    }
                                    else
                                    {
                                        posToGo = CheckPosibleDirections(posToGo);
                                        GoToTowardsThisDirection(posToGo - Position);
                                        randomMoveDecisionTime = Random.Range(0.5f, 1);
                                    }
                                }
                                else
                                {
                                    GoToTowardsThisDirection(new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f)) - Position);
                                }

                            }
                        }
                        else if (randomMoveTimeForFarmBuilders <= 0)
                        {
                            // Leg toward the base, with fire held.
                            if (iAmNearMyBase)
                            {

                                if (!canHit)
                                {
                                    StartFireJoystick();
                                }
                                Vector2 posToGo = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
                                posToGo = myNearestBase.position;

                                if (CanGoToPoint(posToGo))
                                {
                                    GoToTowardsThisDirection(posToGo - Position);
                                    randomMoveDecisionTime = Random.Range(2.5f, 4.5f);
                                }
                                else
                                {
                                    Vector2 detourPos = CheckPosibleDirections(posToGo);
                                    GoToTowardsThisDirection(detourPos - Position);
                                    randomMoveDecisionTime = Random.Range(1.5f, 2.5f);
                                }

                                // The arrival radius grows with the base: a base of scale 2 gives
                                // 1 + 1.1 = 2.1 units.
                                if (Vector2.Distance(Position, posToGo) < myNearestBase.scale / 2 + 1.1f)
                                {
                                    iAmNearMyBase = false;
                                    randomMoveTimeForFarmBuilders = Random.Range(6.5f, 9);
                                    inputVectorForMove = Vector2.zero;
                                    Look((posToGo - Position).normalized);
                                }
                                else
                                {
                                    randomMoveTimeForFarmBuilders = 0;
                                }
                            }
                            else
                            {
                                // On this leg, fire is released only when there is no mine
                                // position to head for.
                                if (canHit && mineStonePos == Vector2.zero)
                                {
                                    EndFireJoystick();
                                }

                                //bos gezerken hedef mine veya base
                                Vector2 posToGo = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
                                if (myNearestBase != null)
                                {
                                    posToGo = mineStonePos != Vector2.zero ? mineStonePos : startPosOfBase;

                                    if (CanGoToPoint(posToGo))
                                    {
                                        GoToTowardsThisDirection(posToGo - Position);
                                        randomMoveDecisionTime = Random.Range(1.5f, 2.5f);
                                    }
                                    else
                                    {
                                        Vector2 detourPos = CheckPosibleDirections(posToGo);
                                        GoToTowardsThisDirection(detourPos - Position);
                                        randomMoveDecisionTime = Random.Range(0.5f, 0.75f);
                                    }
                                }
                                else
                                {
                                    GoToTowardsThisDirection(posToGo);
                                }

                                // Arrival at the mine or home point means within 1.5 units.
                                if (Vector2.Distance(Position, posToGo) < 1.5f)
                                {
                                    iAmNearMyBase = true;
                                    randomMoveTimeForFarmBuilders = Random.Range(6.5f, 9);
                                    inputVectorForMove = Vector2.zero;
                                    Look((posToGo - Position).normalized);
                                }
                                else
                                {
                                    randomMoveTimeForFarmBuilders = 0;
                                }
                            }
                        }
                    }
                    // Farm builders gain 0.01–0.05 score every frame, about 0.6–3 per second at 60
                    // frames per second.
                    score += Random.Range(0.01f, 0.05f);
                }
                break;
            default:
                {
                    inputVectorForMove = Vector3.zero;
                    break;
                }
        }
    }
    /// <summary>
    /// Pushes the rigidbody with inputVectorForMove * speedScale * 2000, then clamps the head to
    /// the 0.5–99.5 play area and copies it to Position. Nothing runs while the move vector is near
    /// zero, so a standing enemy is neither pushed nor clamped here.
    /// </summary>
    public override void MyFixedUpdate()
    {
            if (inputVectorForMove.sqrMagnitude > 0.001f)
            {
                rigidBody.AddForce(inputVectorForMove * speedScale * 2000);
                headTransform.position = new Vector3(Mathf.Clamp(headTransform.position.x, 0.5f, 99.5f), Mathf.Clamp(headTransform.position.y, 0.5f, 99.5f),0);
                Position = headTransform.position;
            }
       
    }
    public override void MyUpdate()
    {
        EnemyUpdate();
        
        // Turns ForwardAngle toward TargetForward along the shorter way, at most TurnRate *
        // deltaTime degrees per frame. E.g. at 350 with a target of 10, DeltaAngle gives +20; at
        // 60 fps the step is min(20, 12.5) = 12.5, reaching 362.5 before mod.
        if (ForwardAngle != mod(TargetForward, 360))
        {
            float difference = Mathf.DeltaAngle(ForwardAngle, TargetForward);
            float difference2 = Mathf.Min(Mathf.Abs(difference), TurnRate * Time.deltaTime) * Mathf.Sign(difference);
            ForwardAngle += difference2;
            ForwardAngle = mod(ForwardAngle, 360);
        }
    }

    /// <summary>
    /// Only reloads attackDecisionTime with 0.3–0.75 s when it expires; it changes nothing else.
    /// </summary>
    private void MakeAttackDecision()
    {
        if ((attackDecisionTime -= Time.deltaTime) <= 0)
        {
            attackDecisionTime = Random.Range(0.3f, 0.75f);
        }
        else
        {
            return;
        }
    }
    /// <summary>
    /// Normalizes the argument and uses it as both the facing and the move vector; a zero argument
    /// stays zero, so the enemy stops.
    /// </summary>
    private void GoToTowardsThisDirection(Vector2 gotoPoint)
    {
        gotoPoint = gotoPoint.normalized;
        Look(gotoPoint);
        inputVectorForMove = gotoPoint.normalized;

    }
    /// <summary>
    /// lookPoint is treated as a direction. The quadrant branches replace the Atan2 result with an
    /// angle measured from +y, e.g. (1,1) gives 360 - 45 = 315. Points on an axis keep the Atan2
    /// value, which is also measured from +y, e.g. (1,0) gives -90.
    /// </summary>
    private void Look(Vector2 lookPoint)
    {
        TargetForward = (Mathf.Atan2(lookPoint.y, lookPoint.x) * Mathf.Rad2Deg - 90);

        if (lookPoint.x > 0 && lookPoint.y > 0)
        {
            TargetForward = 360 - Vector2.Angle(new Vector2(0, 1), lookPoint);
        }
        else if (lookPoint.x < 0 && lookPoint.y > 0)
        {
            TargetForward = Vector2.Angle(new Vector2(0, 1), lookPoint);

        }
        else if (lookPoint.x > 0 && lookPoint.y < 0)
        {
            TargetForward = 360 - Vector2.Angle(new Vector2(0, 1), lookPoint);
        }
        else if (lookPoint.x < 0 && lookPoint.y < 0)
        {
            TargetForward = Vector2.Angle(new Vector2(0, 1), lookPoint);
        }
    }
    /// <summary>
    /// For attack
    /// </summary>
    private Vector2 RealPlayerIsNear(float minDistance, Vector2 nearToWhichPos)
    {
        if (GameManager.instance.gameState != GameState.InGame )
            return Vector2.zero;
        if ( GameManager.instance.myPlayer == null)
        {
            return Vector2.zero;
        }
        Vector2 realPlayerPos = GameManager.instance.myPlayer.Position;
        var xx = realPlayerPos.x - nearToWhichPos.x;
        var yy = realPlayerPos.y - nearToWhichPos.y;
        if ((xx * xx + yy * yy) < minDistance * minDistance)
            return realPlayerPos;
        return Vector2.zero;
    }

    #region EnemyStart

    /// <summary>
    /// Sets up a farm builder. It grants 1000 of each resource and moves the enemy near the nearest
    /// base. It then walks a template from its own cell, placing each building at the running sum
    /// of offsets. Cells outside 1–98 or already occupied are skipped, but the running sum still
    /// advances past them.
    /// </summary>
    private void SetTemplateFarm()
    {
        foodCount = stoneCount = woodCount = 1000;
        myNearestBase = GetNearestBase();
        // onUnitSphere's x and y form a vector of length at most 1, so the offset is at most 4–7
        // units and can be shorter.
        Vector2 pos = myNearestBase.position + ((Vector2)Random.onUnitSphere * Random.Range(4, 8));
        pos = new Vector2( Mathf.Clamp( pos.x, 1, 98), Mathf.Clamp(pos.y, 1, 98)); 
        headTransform.position =  Position = pos;
        // The int range starts at 1, so the template at index 0 is never picked here.
        List<FarmTemplateItem> templat = GameManager.instance.templates[Random.Range(1, GameManager.instance.templates.Count)].farmItmes;
        Vector2 detectGamePoint = new Vector2(Mathf.RoundToInt(holder.position.x), Mathf.RoundToInt(holder.position.y));
        startPosOfBase = detectGamePoint;
        // Random mirroring in x and y plus an optional x/y swap give up to eight orientations of
        // one layout. FarmTemplateItem is a class, so these writes change the items in
        // GameManager's template list itself.
        int xSign = Random.Range(0, 2) == 0 ? -1 : 1;
        int ySign = Random.Range(0, 2) == 0 ? -1 : 1;
        bool xyBool = Random.Range(0, 2) == 0 ? false : true;
        for (int i = 0; i < templat.Count; i++)
        {
            FarmTemplateItem item = templat[i];

            item.relativePosToPrevious.x *= xSign;
            item.relativePosToPrevious.y *= ySign;
            if (xyBool)
            {
                float temp = item.relativePosToPrevious.x;
                item.relativePosToPrevious.x = item.relativePosToPrevious.y;
                item.relativePosToPrevious.y = temp;

            }
        }
        
        for (int i = 0; i < templat.Count; i++)
        {


            // Offsets are relative to the previous item; e.g. a start of (50,50) with offsets
            // (2,0) then (0,-3) gives cells (52,50) and (52,47).
            detectGamePoint += templat[i].relativePosToPrevious;
            if(detectGamePoint.x < 1 || detectGamePoint.x > 98 || detectGamePoint.y < 1 || detectGamePoint.y > 98)
            {
                continue;
            }
            // startPosOfBase moves to the first item's cell only when that cell is in range.
            if(i == 0)
            {
                startPosOfBase = detectGamePoint;
            }
            if (CollisionSystem.instance.CellIsEmpty(detectGamePoint))
            {

                // When BuildFarmItem leaves a building in holdingItem, it is moved to the cell and
                // dropped with PutTheHoldingItem.
                BuildFarmItem(templat[i].type);
                if (holdingItem != null)
                {
                    holdingItem.transform.position = holdingItem.position = detectGamePoint;
                    PutTheHoldingItem();
                }
            }
        }
        // The mine lookup runs after placement, so mineStonePos can point at a mine just built.
        FindMineStone();

        ChangeGun(Random.Range(2, 4));
    }
    /// <summary>
    /// Alternative layout from GameManager.orders. It takes the first 7 or more offsets and flips
    /// each on each axis by an independent random sign. Index 0 is built as a mine, and later items
    /// as windmill2 or one of enum values 3–6.
    /// </summary>
    private void SetPlanedFarm()
    {
        foodCount = stoneCount = woodCount = 2000;
        farmItemTeplate.Clear();
        int randomBase = Random.Range(7, GameManager.instance.orders.Count);
        for (int i = 0; i < randomBase; i++)
        {
            farmItemTeplate.Add(GameManager.instance.orders[i]);
        }
        Vector2 detectGamePoint = new Vector2(Mathf.RoundToInt(holder.position.x), Mathf.RoundToInt(holder.position.y));

        // Budget 1–5, and windmill2 is built only while it exceeds 1, so at most budget − 1 of
        // them; e.g. a budget of 1 allows none.
        int windmill2Budget = Random.Range(1, 6);
        for (int i = 0; i < farmItemTeplate.Count; i++)
        {
            int randomsign = Random.Range(0, 2) == 1 ? 1 : -1;
            int randomsign2 = Random.Range(0, 2) == 1 ? 1 : -1;
            detectGamePoint += new Vector2(farmItemTeplate[i].x * randomsign, farmItemTeplate[i].y * randomsign2);
            if (detectGamePoint.x < 1 || detectGamePoint.x > 98 || detectGamePoint.y < 1 || detectGamePoint.y > 98)
            {
                continue;
            }
            if (CollisionSystem.instance.CellIsEmpty(detectGamePoint))
            {
                if (i == 0)
                {
                    BuildFarmItem(FarmItemTypes.mine);
                }
                else if (windmill2Budget > 1 && Random.Range(0, 100) < 20)
                {
                    BuildFarmItem(FarmItemTypes.windmill2);
                    windmill2Budget--;
                }
                else
                {
                    BuildFarmItem((FarmItemTypes)Random.Range(3, 7));
                }
                if (holdingItem != null)
                {
                    holdingItem.transform.position = holdingItem.position = detectGamePoint;
                    PutTheHoldingItem();
                }
            }
        }
    }

    /// <summary>
    /// Linear scan for the base closest to Position, counting only bases under 100 units away; with
    /// none, it returns a fresh ItemBase.
    /// </summary>
    public ItemBase GetNearestBase()
    {
        ItemBase tempBase = new ItemBase();
        float tempBaseDistance = 100;
        for (int i = 0; i < GameManager.instance.itemBases.Count; i++)
        {
            ItemBase item = GameManager.instance.itemBases[i];
            float distance = Vector2.Distance(Position, item.position);
            if (distance < tempBaseDistance)
            {
                tempBase = item;
                tempBaseDistance = distance;
            }
        }
        return tempBase;
    }

    /// <summary>
    /// Records the first mine among the enemy's buildings; if there is none, mineStonePos keeps its
    /// previous value.
    /// </summary>
    public override void FindMineStone()
    {
        for (int i = 0; i < myFirmItems.Count; i++)
        {
            if (myFirmItems[i].type == FarmItemTypes.mine)
            {
                mineStonePos = myFirmItems[i].position;
                break;
            }
        }
    }

    #endregion
    #region overrides

    /// <summary>
    /// Tries random points 3–14 units from the current position, clamped to 1–99, until
    /// CollisionSystem reports an empty cell. The counter caps this at about a thousand tries; if
    /// none succeeds, the enemy stays where it was.
    /// </summary>
    public override void SetPlayerToEmptyCellOnStart()
    {
        Vector2 startPos = Position + (Vector2)(Random.onUnitSphere * Random.Range(3, 15));
        startPos = new Vector2(Mathf.Clamp(startPos.x, 1, 99), Mathf.Clamp(startPos.y, 1, 99));
        bool isPositionSet = true;
        int infiniteLoopControler = 0;
        while (isPositionSet)
        {
            if (CollisionSystem.instance.CellIsEmpty(startPos))
            {
                headTransform.position = Position = startPos;
                isPositionSet = false;
            }
            else
            {
                startPos = Position + (Vector2)(Random.onUnitSphere * Random.Range(3, 15));
                startPos = new Vector2(Mathf.Clamp(startPos.x, 1, 99), Mathf.Clamp(startPos.y, 1, 99));
            }
            if(infiniteLoopControler > 1000)
            {
                isPositionSet = false;
            }
            infiniteLoopControler++;
        }
    }
    #endregion




    /// <summary>
    /// Only for random walkers. While heading to a detour point it returns until within 0.2 units.
    /// Otherwise, if the straight line to the real player is blocked, it picks a new detour. A zero
    /// result means every direction was blocked, and only a log message follows.
    /// </summary>
    public void Deneme()
    {
        if(enemyType == EnemytBehaviour.randomWalking)
        {
            if (goingBestPoint)
            {
                if ((bestPoint - Position).magnitude < 0.2f)
                {
                    goingBestPoint = false;
                }
                else
                {
                    return;
                }
            }
            if (!CanGoToPoint(GameManager.instance.myPlayer.Position))
            {
                bestPoint = CheckPosibleDirections(GameManager.instance.myPlayer.Position);
                if (bestPoint == Vector2.zero)
                {
                    Debug.Log("yol yok, enemy type degistir");
                }
                else
                {
                    goingBestPoint = true;
                }
            }
        }
    }
    /// <summary>
    /// One raycast from Position to destination against layer mask 1, which is layer 0 only;
    /// returns true when nothing on that layer lies on the segment.
    /// </summary>
    public bool CanGoToPoint(Vector2 destination)
    {
        RaycastHit2D hit = Physics2D.Raycast(Position, destination - Position, (destination - Position).magnitude, 1);
        if (hit.collider != null)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
    /// <summary>
    /// Casts 3-unit rays in eight directions, clockwise from up, and adds a candidate point about 2
    /// units out for each clear ray. Returns the candidate nearest targetPos, the earliest on a
    /// tie, or Vector2.zero when every ray hits. E.g. at (10,10) aiming for (20,10) with the right
    /// ray clear, the result is (12,10).
    /// </summary>
    public Vector2 CheckPosibleDirections(Vector2 targetPos)
    {
        List<Vector2> posibleDirections = new List<Vector2>();
        var hit = Physics2D.Raycast(Position, new Vector2(0, 1), rayDistance, 1).collider;
        if (hit == null)
        {
            posibleDirections.Add(Position + new Vector2(0, 1) * 2);
        }
        if (Physics2D.Raycast(Position, new Vector2(0.7f, 0.7f), rayDistance, 1).collider == null)
        {
            posibleDirections.Add(Position + new Vector2(0.7f, 0.7f) * 2);
        }
        hit = Physics2D.Raycast(Position, new Vector2(1, 0), rayDistance, 1).collider;
        if (hit == null)
        {
            posibleDirections.Add(Position + new Vector2(1, 0) * 2);
        }
        if (Physics2D.Raycast(Position, new Vector2(0.7f, -0.7f), rayDistance, 1).collider == null)
        {
            posibleDirections.Add(Position + new Vector2(0.7f, -0.7f) * 2);
        }
        hit = Physics2D.Raycast(Position, new Vector2(0, -1), rayDistance, 1).collider;
        if (hit == null)
        {
            posibleDirections.Add(Position + new Vector2(0, -1) * 2);
        }
        if (Physics2D.Raycast(Position, new Vector2(-0.7f, -0.7f), rayDistance, 1).collider == null)
        {
            posibleDirections.Add(Position + new Vector2(-0.7f, -0.7f) * 2);
        }
        hit = Physics2D.Raycast(Position, new Vector2(-1, 0), rayDistance, 1).collider;
        if (hit == null)
        {
            posibleDirections.Add(Position + new Vector2(-1, 0) * 2);
        }
        if (Physics2D.Raycast(Position, new Vector2(-0.7f, 0.7f), rayDistance, 1).collider == null)
        {
            posibleDirections.Add(Position + new Vector2(-0.7f, 0.7f) * 2);
        }
        if (posibleDirections.Count > 0)
        {
            Vector2 bestPos = posibleDirections[0];
            float distToPlayer = 10000000;
            for (int i = 0; i < posibleDirections.Count; i++)
            {
                float d = (posibleDirections[i] - targetPos).magnitude;
                if (d < distToPlayer)
                {
                    bestPos = posibleDirections[i];
                    distToPlayer = d;
                }
            }
            return bestPos;
        }
        else
        {
            return Vector2.zero;
        }
    }
}
