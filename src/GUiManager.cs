/*
 * Drives the game's screen-space UI: it switches between the main menu and the in-game panel, and
 * it refreshes the resource, age, build-count and high-score labels from the local player held by
 * GameManager.instance. The age popups let the player swap tier-one build buttons for tier-two
 * ones or change the gun. A holding state swaps the inventory panel for a put button until
 * PutTheHoldingItem swaps them back. Most methods read GameManager.instance.myPlayer, so they
 * should only run after StartGame has created that player.
 */
using UnityEngine;
using UnityEngine.UI;
public class GUiManager : MonoBehaviour
{
    public GameObject mainMenuPanel, InGameMenuPanel;
    public Text  scoreInGameTxt, higheScoreEndGameTxt, foodTxt, woodTxt, stoneTxt, ageTxt;
    public Image ageProgress;
    public GameObject food1Btn,food2Btn,armor1Btn,armor2Btn,spike1Btn,spike2Btn,wind1Btn,wind2Btn;
    public Text armor1CountTxt,armor2CountTxt,spike1CountTxt,spike2CountTxt,wind1CountTxt,wind2CountTxt,mineCountTxt;
    public GameObject age1PopUp,age2PopUp,age3PopUp;
    public GameObject envanterPanel, putItemBtn;
    public Image healthBar;
    public GameObject videoBtn;

    void Start()
    {
        // The stored best score is shown as soon as the scene loads, before any round has been
        // played.
        higheScoreEndGameTxt.text = Items.bestScore.ToString();
        mainMenuPanel.SetActive(true);
        InGameMenuPanel.SetActive(false);
    }

    /// <summary>
    /// Resets every build button to its tier-one variant and hides all popups, so each new round
    /// starts from the same layout. It reads the player's farm counts, so GameManager calls it only
    /// after myPlayer exists.
    /// </summary>
    public void SetStartGameUI()
    {
        food1Btn.SetActive(true);
        food2Btn.SetActive(false);
        armor1Btn.SetActive(true);
        armor2Btn.SetActive(false);
        spike1Btn.SetActive(true);
        spike2Btn.SetActive(false);
        wind1Btn.SetActive(true);
        wind2Btn.SetActive(false);
        SetFarmItemsCountTxts();

        age1PopUp.SetActive(false);
        age2PopUp.SetActive(false);
        age3PopUp.SetActive(false);
        putItemBtn.SetActive(false);
        envanterPanel.SetActive(true);

        mainMenuPanel.SetActive(false);
        InGameMenuPanel.SetActive(true);
    }

    /// <summary>
    /// Unlike SetStartGameUI, this leaves the build buttons at whatever tier the last round
    /// reached; the next SetStartGameUI resets them.
    /// </summary>
    public void SetEndGameUI()
    {
       
        age1PopUp.SetActive(false);
        age2PopUp.SetActive(false);
        age3PopUp.SetActive(false);
        putItemBtn.SetActive(false);
        envanterPanel.SetActive(true);

        mainMenuPanel.SetActive(true);
        InGameMenuPanel.SetActive(false);
    }

    public void SetVideoButton(bool open){ videoBtn.SetActive(open); }

    /// <summary>
    /// Counts are truncated to whole numbers for display, so a food count of 12.7 shows as "12".
    /// When byHolding is true, the inventory panel is replaced by the put button until
    /// PutTheHoldingItem restores it.
    /// </summary>
    public void SetItemsCountTxts(bool byHolding = false)
    {
        foodTxt.text = ((int)GameManager.instance.myPlayer.foodCount).ToString(); 
        woodTxt.text = ((int)GameManager.instance.myPlayer.woodCount).ToString();
        stoneTxt.text = ((int)GameManager.instance.myPlayer.stoneCount).ToString();
       if(byHolding)
       {
            putItemBtn.SetActive(true);
            envanterPanel.SetActive(false);       
       }
    }

    /// <summary>
    /// The age comes in zero-based, so age 0 is shown as "Age 1". The progress value goes straight
    /// into the image fill, whose range is 0 to 1.
    /// </summary>
    public void SetAgeProgres(float progres, int age)
    {
        ageTxt.text = "Age " + (age + 1).ToString();
        ageProgress.fillAmount = progres;
    }

    /// <summary>
    /// The integer comes from a UI button and is cast to FarmItemTypes, so button arguments must
    /// match that enum's order. Presses are ignored outside a round or while there is no local
    /// player.
    /// </summary>
    public void HoldBuildItem(int enumIndex)
    {
        if(GameManager.instance.gameState != GameState.InGame || GameManager.instance.myPlayer == null)
        return;

        GameManager.instance.myPlayer.BuildFarmItem((FarmItemTypes)enumIndex);
    }

    /// <summary>
    /// Tier-one and tier-two versions of a building share one limit, so both labels show their
    /// combined count. For example, 2 armor plus 1 armor2 with maxArmorCount 5 gives "3/5" on both
    /// buttons. Mines have a single tier and are counted alone.
    /// </summary>
    public void SetFarmItemsCountTxts()
    {
        armor2CountTxt.text =  armor1CountTxt.text = (GameManager.instance.myPlayer.GetFarmItemCountWithType(FarmItemTypes.armor) + GameManager.instance.myPlayer.GetFarmItemCountWithType(FarmItemTypes.armor2)).ToString() + "/" + GameManager.instance.myPlayer.maxArmorCount;
        spike2CountTxt.text = spike1CountTxt.text = (GameManager.instance.myPlayer.GetFarmItemCountWithType(FarmItemTypes.spikes) + GameManager.instance.myPlayer.GetFarmItemCountWithType(FarmItemTypes.spikes2)).ToString() + "/" + GameManager.instance.myPlayer.maxSpikesCount;
        wind2CountTxt.text = wind1CountTxt.text = (GameManager.instance.myPlayer.GetFarmItemCountWithType(FarmItemTypes.windmill) + GameManager.instance.myPlayer.GetFarmItemCountWithType(FarmItemTypes.windmill2)).ToString() + "/" + GameManager.instance.myPlayer.maxWindMillCount;
        mineCountTxt.text = GameManager.instance.myPlayer.GetFarmItemCountWithType(FarmItemTypes.mine).ToString() + "/" + GameManager.instance.myPlayer.maxMineCount;
    }


    #region Popups

    /// <summary>
    /// An order of 1 upgrades the food button; any other value upgrades the armor button.
    /// </summary>
    public void Age1Choose(int order)
    {
        if(order == 1)
        {
            food1Btn.SetActive(false);
            food2Btn.SetActive(true);
        }
        else
        {
            armor1Btn.SetActive(false);
            armor2Btn.SetActive(true);
        }
        age1PopUp.SetActive(false);       
    }
    
    /// <summary>
    /// Only orders 2 and 3 change the gun, to the matching number. Any other value just closes the
    /// popup.
    /// </summary>
    public void Age2Choose(int order)
    {
        if(order == 2)
            GameManager.instance.myPlayer.ChangeGun(2);
        else if(order == 3)
            GameManager.instance.myPlayer.ChangeGun(3);

        age2PopUp.SetActive(false);
    }

    /// <summary>
    /// An order of 1 upgrades the spike button; any other value upgrades the windmill button.
    /// </summary>
    public void Age3Choose(int order)
    {
         if(order == 1)
        {
            spike1Btn.SetActive(false);
            spike2Btn.SetActive(true);
        }
        else
        {
            wind1Btn.SetActive(false);
            wind2Btn.SetActive(true);
        }
        age3PopUp.SetActive(false);       
    }

    /// <summary>
    /// The panels are swapped back even when no round is running, so the UI never stays stuck in
    /// the holding state.
    /// </summary>
    public void PutTheHoldingItem()
    {
        if(GameManager.instance.gameState == GameState.InGame && GameManager.instance.myPlayer != null)
            GameManager.instance.myPlayer.PutTheHoldingItem();

        putItemBtn.SetActive(false);
        envanterPanel.SetActive(true);
    }
    #endregion

}
