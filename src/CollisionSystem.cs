/*
 * Keeps a 99x99 occupancy grid of map cells and runs circle-overlap tests between each player's
 * gun collider and bases, other players and farm items, and between spike items and players. Each
 * test compares squared centre distance with the squared mean of two scales, so scales act as
 * diameters. An attacker is skipped while canHitTime is positive, canHit is false or it has no
 * gun. Results go back through Player methods such as Hit and HitBases, which this class calls
 * directly. instance is assigned in Start, so it is null until Start runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollisionSystem : MonoBehaviour
{
    public static CollisionSystem instance;
    /// <summary>
    /// True marks an occupied cell; a position p maps to index p - 1 in both FillMap and
    /// CellIsEmpty.
    /// </summary>
    public bool[,] map = new bool[99, 99];

    /// <summary>
    /// Must match the array's dimensions for the bounds checks in FillMap.
    /// </summary>
    int mapResoulution = 99;

    void Start()
    {
        instance = this;
        for (int i = 0; i < mapResoulution; i++)
        {
            for (int j = 0; j < mapResoulution; j++)
            {
                map[i, j] = false;
            }
        }
    }

    public void FillMap(Vector2 pos, float scale) //fill map when item put
    {
        // Half-width of the marked square. Scale 3 gives round(1.45) = 1, a 3x3 square; scale 1
        // gives round(0.45) = 0, a single cell.
        int delta = Mathf.RoundToInt((scale - 0.1f) / 2);

        // The cast truncates toward zero. Example: pos (10,10) with scale 3 marks indices 8..10,
        // which CellIsEmpty reads as positions 9..11.
        int x = (int)pos.x;
        int y = (int)pos.y;

        int xl = x - delta - 1;
        int yl = y - delta - 1;
        for (int i = 0; i < delta*2+1; i++)
        {
            // Cells outside the grid are skipped, so items at the edge are only partly marked.
            if (xl+i<0 || xl+i>= mapResoulution)
            {
                continue;
            }
            for (int j = 0; j < delta * 2 + 1; j++)
            {
                if (yl + j < 0 || yl + j >= mapResoulution)
                {
                    continue;
                }
                map[xl + i, yl + j] = true;
            }
        }
    }

    public bool CellIsEmpty(Vector2 pos)//check cell is available
    {
        // There is no bounds check, so pos must round to 1..99 on each axis.
        int xi = Mathf.RoundToInt(pos.x) - 1;
        int yi = Mathf.RoundToInt(pos.y) - 1;
        return !map[xi, yi];
    }
	
    public void MakeCellEmpty(Vector2 pos) // item deleted when this function call
    {
        int xi = Mathf.RoundToInt(pos.x) - 1;
        int yi = Mathf.RoundToInt(pos.y) - 1;
		map [xi, yi] = false;
    }

    /// <summary>
    /// A player can hit several bases in one call, because each overlapping base triggers HitBases.
    /// </summary>
    public void CheckPlayerToBaseItems(List<Player> allPlayers, List<ItemBase> bases) //check player hit base
    {
        for (int i = 0; i < allPlayers.Count; i++)
        {
            if (allPlayers[i].canHitTime > 0 || !allPlayers[i].canHit || allPlayers[i].gun == null)
            {
                continue;
            }
            Gun tempGun = allPlayers[i].gun;
            for (int j = 0; j < bases.Count; j++)
            {
                ItemBase baseItem = bases[j];

                Vector2 v = new Vector2(tempGun.collider.position.x - baseItem.position.x, tempGun.collider.position.y - baseItem.position.y);
                // Example: gun scale 1 and base scale 2 give a threshold of 1.5, squared 2.25; a
                // base offset by (1,1) is at squared distance 2, so it counts as a hit.
                float distance = (tempGun.colliderScale + baseItem.scale) / 2;
                if (v.x * v.x + v.y * v.y < distance * distance)
                {
                    allPlayers[i].HitBases(baseItem);
                }
            }
        }
    }

    public void CheckPlayerToPlayerCollision(List<Player> allPlayers)//check player hit another player
    {
        for (int i = 0; i < allPlayers.Count; i++)
        {
            Player pi = allPlayers[i];
            if (pi.canHitTime > 0 || !pi.canHit ||  pi.gun == null)
            {
                continue;
            }
            Gun gun = allPlayers[i].gun;

            for (int j = 0; j < allPlayers.Count; j++)
            {
                Player pj = allPlayers[j];
                // Dead targets and the attacker itself are skipped; Hit and GetHitFromPlayer run
                // once for each overlapping target.
                if (pj.isDead || pj == pi)
                {
                    continue;
                }
                Vector2 v = new Vector2(gun.collider.position.x - pj.Position.x, gun.collider.position.y - pj.Position.y);
                float distance = (gun.colliderScale + pj.bodyScale) / 2;
                if (v.x * v.x + v.y * v.y < distance * distance)
                {
                    pi.Hit();
                    pj.GetHitFromPlayer(pi.gun.damage);
                }
            }
        }
    }

    public void CheckPlayertoPlayerFarmAssetsCollision(List<Player> allPlayers)//check player hit another player farm item
    {
        for (int i = 0; i < allPlayers.Count; i++)
        {
            Player player = allPlayers[i];
            if (player.isDead)
            {
                continue;
            }

            if (!player.canHit || player.canHitTime > 0 || player.gun == null)
            {
                continue;
            }

            Gun gun = player.gun;

            for (int j = 0; j < allPlayers.Count; j++)
            {
                Player otherPlayer = allPlayers[j];
                if (otherPlayer.isDead || otherPlayer.myFirmItems.Count<=0)
                {
                    continue;
                }

                // Own items are tested only when the player is the one for whom IsPlayer is true.
                if (otherPlayer==player && !player.IsPlayer())
                {
                    continue;
                }

                bool deleteItem = false;
                List<FarmItem> otherPlayersItems = otherPlayer.myFirmItems;
                for (int k = 0; k < otherPlayersItems.Count; k++)
                {
                    FarmItem farmitem = otherPlayersItems[k];
                    // Items already at zero health are skipped, so they are not hit or rewarded
                    // again before removal.
                    if (farmitem.health<=0)
                    {
                        continue;
                    }

                    Vector2 v = new Vector2(gun.collider.position.x - farmitem.position.x, gun.collider.position.y - farmitem.position.y);
                    float distance = (gun.colliderScale + farmitem.scale) / 2;
                    if (v.x * v.x + v.y * v.y < distance * distance)
                    {
                        player.Hit();
                        // Striking one's own mine adds the gun's damage to stoneCount and leaves
                        // the mine's health unchanged.
                        if (player == otherPlayer && farmitem.type == FarmItemTypes.mine)
                        {
                            player.stoneCount += gun.damage;
                            GameManager.instance.guiManager.SetItemsCountTxts(false); 
                        }
                        else
                        {
                            farmitem.health -= gun.damage;
                        }
                        // The reward runs once, when this hit takes the health to zero or below.
                        if (farmitem.health <= 0)
                        {
                            deleteItem = true;
                            player.EarnResourceFromDestroyinOthersFarmItem(farmitem);
                        }
                    }
                }
                // Removal is done in one DestroyMyDeadFarmItems call after that owner's items have
                // all been scanned.
                if (deleteItem)
                {
                    otherPlayer.DestroyMyDeadFarmItems();
                }
            }
        }
    }

    /// <summary>
    /// Spikes ignore hit cooldowns, so every call damages each living non-owner within distance 1
    /// of a spike.
    /// </summary>
    public void CheckPlayerToSparkCollision (List<Player> allplayers)
    {
        for (int i = 0; i < allplayers.Count; i++)
        {
            Player player = allplayers[i];
            if (player.isDead || player.myFirmItems.Count <= 0)
            {
                continue;
            }

            for (int j = 0; j < allplayers.Count; j++)
            {
                Player otherPlayer = allplayers[j];
                if (otherPlayer.isDead || player == otherPlayer)
                {
                    continue;
                }

                for (int k = 0; k < player.myFirmItems.Count; k++)
                {
                    FarmItem itemFirm = player.myFirmItems[k];
                    if (itemFirm.health <= 0)
                    {
                        continue;
                    }

                    if (itemFirm.type == FarmItemTypes.spikes || itemFirm.type == FarmItemTypes.spikes2)
                    {
                        Vector2 v2 = new Vector2(itemFirm.position.x - otherPlayer.Position.x, itemFirm.position.y - otherPlayer.Position.y);
                        if (v2.x * v2.x + v2.y * v2.y < 1)
                        {
                            // Example: damageToOtherPlayers 10 removes 0.15 health from the player
                            // for whom IsPlayer is true and 0.1 from others, for each call and
                            // each spike.
                            otherPlayer.health -= itemFirm.damageToOtherPlayers * (otherPlayer.IsPlayer()?0.015f:0.01f);
                            if (otherPlayer.enemyType == EnemytBehaviour.attackToPlayerAsset)
                            {
                                Debug.Log(otherPlayer.health);
                            }
                            if (otherPlayer.health <= 0)
                            {
                                otherPlayer.isDead = true;
                            }
                            // The health bar is refreshed only for the player for whom IsPlayer is
                            // true.
                            if (otherPlayer.IsPlayer())
                            {
                                GameManager.instance.guiManager.healthBar.fillAmount = otherPlayer.health / otherPlayer.maxHealth;
                            }
                        }
                    }
                }
            }
        }
    }
}
