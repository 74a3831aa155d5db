/*
 * Static accessors that persist the best score and a no-ads flag in PlayerPrefs. The flag is
 * stored as 1 or 0 and saved at once.
 */
using UnityEngine;

public class Items
{
    public static int bestScore
    {
        get
        {

            // Returns 0 when the key has never been written.
            return PlayerPrefs.GetInt("bestScore", 0);
        }
        set
        {
            PlayerPrefs.SetInt("bestScore", value);
        }
    }

    public static bool IsNoAds
    {
        get
        {
            if (PlayerPrefs.GetInt("isnoads", 0) == 0)
            {
                return false;
            }
            return true;
        }
        set
        {
            PlayerPrefs.SetInt("isnoads", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
