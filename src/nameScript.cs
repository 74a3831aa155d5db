using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the player's name: the one typed into the main menu's name field, or a random one from
/// Names when the field is empty. Opponents take random names from the same list.
/// </summary>
public class nameScript : MonoBehaviour
{
    public InputField nameField;
    TextAsset namesAsset;
    string[] namesArray;

    void Awake()
    {
        // Loaded in Awake because GameManager.Start names the opponents.
        namesAsset = Resources.Load("Names") as TextAsset;
        // One name per line, no trailing newline, as in AgeLimits.
        namesArray = namesAsset.text.Split('\n');
    }

    public void setPlayerName()
    {
        string playerName = nameField.text;
        if (string.IsNullOrEmpty(playerName))
        {
            playerName = getRandomName(false);
        }
        PlayerPrefs.SetString("playerName", playerName);
    }

    public string getPlayerName()
    {
        return PlayerPrefs.GetString("playerName");
    }

    public string getRandomName(bool isPlayer)
    {
        return namesArray[Random.Range(0, namesArray.Length)];
    }
}
