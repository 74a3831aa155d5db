/*
 * Ranks all players by score once per second while a round runs, and writes the top five names to
 * a text label. PlayerInfo sorts by score from high to low. The manager reuses a fixed list of
 * these objects, refilling them from GameManager's player list on each refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class PlayerInfo : System.IComparable<PlayerInfo>
{
    public string username;
    public int score;
    public bool isPlayer;

    public PlayerInfo()
    {
    }

    public PlayerInfo(string username, int score, bool isPlayer)
    {
        this.username = username;
        this.score = score;
        this.isPlayer = isPlayer;
    }

    /// <summary>
    /// The operands are swapped so List.Sort orders scores from highest to lowest. For example,
    /// scores 3 and 7 sort as 7, then 3.
    /// </summary>
    public int CompareTo(PlayerInfo other)
    {
        return other.score.CompareTo(this.score);
    }
}

public class LeaderboardManager : MonoBehaviour
{
    public Text leaderList;
    List<PlayerInfo> playerList;
    private float updateTime = 1f;
    StringBuilder sb;
    public int playerRank;
    /// <summary>
    /// Preallocates one entry per AI plus one for the local player, so refreshes never allocate.
    /// GameManager's player list must not grow beyond this size.
    /// </summary>
    void Start()
    {
        playerList = new List<PlayerInfo>();
        for (int i = 0; i < GameManager.enemyCount + 1; i++)
        {
            playerList.Add(new PlayerInfo());
        }
        sb = new StringBuilder();
        playerRank = GameManager.enemyCount + 1;
    }

    /// <summary>
    /// Before sorting, the entries are overwritten in player-list order. Entries beyond the current
    /// player count keep their old values. The local player is shown in color without a score, and
    /// playerRank changes only when that player is in the top five. Trim removes the newline left
    /// after the last line.
    /// </summary>
    public void MyUpdate()
    {
        if (GameManager.instance.gameState != GameState.InGame)
            return;
        updateTime -= Time.deltaTime;
        if (updateTime <= 0)
        {
            updateTime = 1f;
            List<Player> tempPlayer = GameManager.instance.allPlayers;
            sb.Remove(0, sb.Length);
            for (int i = 0; i < tempPlayer.Count; i++)
            {
                playerList[i].username = tempPlayer[i].name;
                playerList[i].score = (int)tempPlayer[i].score;
                if (tempPlayer[i].IsPlayer())
                    playerList[i].isPlayer = true;
                else
                    playerList[i].isPlayer = false;
            }
            playerList.Sort();
            for (int i = 0; i < 5; i++)
            {
                if (playerList[i].isPlayer)
                {
                    sb.AppendLine("<color=#DE4D4EFF>" + playerList[i].username + "</color>");
                    playerRank = i + 1;
                }
                else
                    sb.AppendLine(playerList[i].username + " " + playerList[i].score);
            }
            leaderList.text = sb.ToString().Trim();
        }
    }
}
