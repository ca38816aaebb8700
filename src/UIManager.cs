/*
 * Acts as a singleton holding every screen and widget for the menu and the fight, and other game
 * code calls its methods. The language and fighter pickers cycle indices, push them into
 * GameManager and save them through SaveSystem. During a fight updateBoxerUI fills each side's
 * bars. EndGame starts a delayed results coroutine, while CalculateMoney totals the payout at once
 * and adds it to GameManager.Coins. Shop rows and the championship card refresh on request from
 * stored stats, prices and unlock flags.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// These names are indexed with the same number as allLangFlags and GameManager.language and
    /// are passed to LocalizationManager.init, so their order must match the flag sprites.
    /// </summary>
    readonly string[] langString = new string[] { "English", "German", "Spanish", "French", "Italian", "Portuguese", "Russian" };

    [Header("SCREENS")]
    public GameObject IntroScreen;
    public GameObject InfoScreen;
    public GameObject MenuScreen;
    public GameObject UpgradeScreen;
    public GameObject TrophiesScreen;
    public GameObject TournamentScreen;
    public GameObject VsScreen;
    public GameObject GameScreen;
    public GameObject PauseScreen;
    public GameObject EndGameScreen;
    public GameObject newTrophyScreen;

    [Header("MENU")]
    public Sprite[] allLangFlags;
    public Image langFlag;
    public GameObject[] fighters;
    public GameObject[] currentFighters; //intro & menu
    /// <summary>
    /// These mirror the picker state. UpdateFlag sets currentFlagNum from loaded data, and
    /// currentFighterNum starts at 0.
    /// </summary>
    int currentFlagNum = 0;
    int currentFighterNum = 0;
    public TMP_Text[] texts;
    public TMP_Text[] coinsTexts;
    /// <summary>
    /// statPrice, statBtns and statNum are read with the same index in UpdateShopUI, which loops
    /// over statPrice.Length, so the other two need at least as many entries.
    /// </summary>
    public TMP_Text[] statPrice;        // 4 rows
    public Button[] statBtns;           // 4 rows
    public TMP_Text[] statNum;         // 4 rows

    public TournamentMenuLoader champTournament;

    [Header("VS")]
    public Sprite soundOff;
    public Sprite soundOn;

    [Header("GAME")]
    public Sprite background;
    public Sprite dualBackground;
    public SpriteRenderer bgImage;
    public TMP_Text time;
    public TMP_Text hitMissTextParticle;
    public Image imgCountingNum;
    public Sprite[] imgCountingSprites;
    public GameObject animationsFolder;

    [Header("Bars")]
    public Image playerHPBar;
    public Image rivalHPBar;
    public Image playerEnergyBar;
    public Image rivalEnergyBar;
    public Image playerChargeBar;
    public Image rivalChargeBar;
    public TMP_Text playerScore;
    public TMP_Text rivalScore;

    [Header("EndGame")]
    public Animator endAnimation;
    public TMP_Text totalCoins;
    public TMP_Text wonLoseText;
    public TMP_Text timeOutText;
    public TMP_Text fightMoney;         //Earn
    public TMP_Text hitsLanded;
    public TMP_Text hitsBlocked;
    public TMP_Text combosLanded;
    public TMP_Text knockdowns;
    public TMP_Text fightMoneySum;
    public TMP_Text hitsLandedSum;
    public TMP_Text hitsBlockedSum;
    public TMP_Text combosLandedSum;
    public TMP_Text knockdownsSum;
    public GameObject[] allStats;

    [Header("Trophy")]
    public Image trophy;
    public TMP_Text trophyLabel;
    public TMP_Text trophyPrice;
    public Sprite[] trophiesSprites;

    //instance def
    private static UIManager _instance;
    public static UIManager Instance { get { return _instance; } }
    public Image[] soundIcons = new Image[2];

    private void Awake()
    {
        // A second UIManager destroys its whole GameObject, which keeps the first one as Instance.
        if (Instance != null && Instance != this) { Destroy(this.gameObject); }
        else { _instance = this; }
    }
    #region

    // Start is called before the first frame update
    void Start()
    {
        imgCountingNum.gameObject.SetActive(false);
        // The countdown image starts hidden, and the shop rows are filled from saved stats and
        // coins.
        UpdateShopUI();
    }
    #endregion
    #region Change language & character

    //used on loading data
    public void UpdateFlag(int num)
    {
        // This only sets the sprite and index, without reinitialising localization or saving,
        // unlike ChangeFlag.
        langFlag.sprite = allLangFlags[num];
        currentFlagNum = num;
    }
    public void ChangeFlag()
    {
        currentFlagNum++;
        // The index wraps to 0 after the last flag, so with 7 flags index 6 goes to 0. langString
        // needs at least as many entries as allLangFlags.
        if (currentFlagNum > allLangFlags.Length - 1) { currentFlagNum = 0; }

        langFlag.sprite = allLangFlags[currentFlagNum];
        LocalizationManager.i.init(langString[currentFlagNum]);
        GameManager.Instance.language = currentFlagNum;
        Debug.Log(langString[currentFlagNum]);
        SaveSystem.instance.SaveLang();

        // This runs last, after LocalizationManager has loaded the new language.
        RefreshStrings();
    }

    public void ChangeFighter(bool isRightArrow)
    {
        if (isRightArrow)
        {
            currentFighterNum++;
            // Both directions wrap. With 3 fighters, right from 2 goes to 0 and left from 0 goes
            // to 2.
            if (currentFighterNum > fighters.Length - 1) { currentFighterNum = 0; }
        }
        else
        {
            currentFighterNum--;
            if (currentFighterNum < 0) { currentFighterNum = fighters.Length - 1; }            
        }
        LoadFighter(currentFighterNum);
        GameManager.Instance.currentFighter = currentFighterNum;
        SaveSystem.instance.SaveFighter(currentFighterNum);
    }

    public void LoadFighter(int num)
    {
        for(int i = 0; i < currentFighters.Length; i++)
        {
            // Each slot's old clone is replaced by a new instance under the same parent. Destroy
            // is deferred until the end of the frame, so the next line can still read the old
            // object's transform.parent.
            Destroy(currentFighters[i].gameObject);

            currentFighters[i] = Instantiate(fighters[num], currentFighters[i].transform.parent);
            // The scale is reset to 1 after parenting to the intro or menu container.
            currentFighters[i].transform.localScale = new Vector3(1, 1, 1);
        }
    }
    #endregion

    public void RefreshStrings()
    {
        foreach (TMP_Text t in texts)
        {
            // Switching the object off and on runs OnEnable on its components, so any that load
            // strings there refresh. activeSelf is restored so that hidden texts stay hidden.
            var oldState = t.gameObject.activeSelf;

            t.gameObject.SetActive(!oldState);
            t.gameObject.SetActive(oldState);
        }
    }

    public void ToggleSound()
    {
        // The icon only reflects IsMusicOn and does not change the setting itself.
        if(GameManager.Instance.IsMusicOn)
        {
            foreach(Image i in soundIcons)
            {
                i.sprite = soundOn;
            }
        }
        else
        {
            foreach (Image i in soundIcons)
            {
                i.sprite = soundOff;
            }
        }
    }

    public void SpawnParticle(string text, Vector3 transformPosition)
    {
        hitMissTextParticle.text = text;
        // The template's text is set first so that the clone copies it. The clone spawns at the
        // origin and is then moved to the given x and y with z forced to 0.
        GameObject obj = Instantiate(hitMissTextParticle, Vector3.zero, Quaternion.identity, animationsFolder.transform).gameObject;

        obj.transform.position = new Vector3(transformPosition.x, transformPosition.y, 0);
    }

    #region Bars

    public void updateBoxerUI(Character boxer)
    {
        if (boxer.isPlayer)
        {
            // fillAmount is a 0–1 fraction, so health 30 of maxHealth 120 fills a quarter of the
            // bar.
            playerHPBar.fillAmount = boxer.health / boxer.maxHealth;
            playerEnergyBar.fillAmount = boxer.energy / BoxerStats.MAX_ENERGY;
            playerChargeBar.fillAmount = boxer.charge / BoxerStats.COMBO_CHARGE_TIME;
            playerScore.text = boxer.hitsScore.ToString();
        }
        else
        {
            rivalHPBar.fillAmount = boxer.health / boxer.maxHealth;
            rivalEnergyBar.fillAmount = boxer.energy / BoxerStats.MAX_ENERGY;
            rivalChargeBar.fillAmount = boxer.charge / BoxerStats.COMBO_CHARGE_TIME;
            rivalScore.text = boxer.hitsScore.ToString();
        }
    }
    #endregion

    public void EndGame(Character player, bool hasWon)
    {
        // The coroutine is started by name so that it can receive hasWon. The labels below fill
        // immediately, while the screen itself appears a second later.
        StartCoroutine("EndGameStat", hasWon);

        // A boxer at 0 health means the fight ended before time ran out, so timeOutText is
        // replaced. Otherwise it keeps its current text.
        if (LevelManager.Instance.boxers[0].health <= 0 || LevelManager.Instance.boxers[1].health <= 0)
        {
            timeOutText.text = LocalizationManager.i.GetText("FIGHT_OVER");
        }

        fightMoney.text = hasWon ? "x1" : "x0";
        hitsLanded.text = "x" + player.hitsLanded;
        hitsBlocked.text = "x" + player.hitsBlocked;
        combosLanded.text = "x" + player.combosLanded;
        knockdowns.text = "x" + player.knockedDownNum;

        CalculateMoney(player, hasWon);
    }

    IEnumerator EndGameStat(bool hasWon)
    {
        // Stats are hidden first and revealed one every half second after the win or lose
        // animation.
        foreach (GameObject g in allStats) { g.SetActive(false); }
        yield return new WaitForSeconds(1f);

        EndGameScreen.SetActive(true);
        if (hasWon)
        {
            wonLoseText.text = LocalizationManager.i.GetText("WIN");
            endAnimation.Play("winAnim");
        }
        else
        {
            wonLoseText.text = LocalizationManager.i.GetText("LOSE");
            endAnimation.Play("loseAnim");
        }

        yield return new WaitForSeconds(0.5f);

        foreach (GameObject g in allStats)
        {
            g.SetActive(true);
            yield return new WaitForSeconds(0.5f);
        }


    }

    private void CalculateMoney(Character player, bool hasWon)
    {
        // Base fight money counts only on a win. For example, with fightMoney 100, 4 hits, 2
        // blocks, 1 combo and no knockdowns, a win pays 100+4+4+5 = 113, and a loss pays 0+2+2+1 =
        // 5.
        int totalSum = LevelManager.Instance.fightMoney; totalSum = hasWon ? totalSum : 0;
        fightMoneySum.text = hasWon ? "+" + totalSum + "$" : "0$";

        // A loss halves hits landed with integer division, so 5 hits gives 2.
        hitsLandedSum.text = hasWon ? "+" + player.hitsLanded + "$" : "+" + player.hitsLanded / 2 + "$";
        totalSum += hasWon ? player.hitsLanded : player.hitsLanded / 2;

        hitsBlockedSum.text = hasWon ? "+" + player.hitsBlocked * 2 + "$" : "+" + player.hitsBlocked + "$";
        totalSum += hasWon ? player.hitsBlocked * 2 : player.hitsBlocked;

        combosLandedSum.text = hasWon ? "+" + player.combosLanded * 5 + "$" : "+" + player.combosLanded + "$";
        totalSum += hasWon ? player.combosLanded * 5 : player.combosLanded;

        knockdownsSum.text = hasWon ? "+" + player.knockedDownNum * 10 + "$" : "+" + player.knockedDownNum + "$";
        totalSum += hasWon ? player.knockedDownNum * 10 : player.knockedDownNum;

        totalCoins.text = "+" + totalSum + "$";
        // The total is credited here, and the sound plays once the sum is applied.
        GameManager.Instance.Coins += totalSum;

        AudioManager.Instance.PlayAnotherOnce(LevelManager.Instance.cashSound);
    }

    public void UpdateShopUI()
    {
        for (int i = 0; i < statPrice.Length; i++)
        {
            statPrice[i].text = BoxerStats.getStatPrice(i) + " $";
            statNum[i].text = GameManager.Instance.boxerStats[i].ToString();

            // A price equal to the coin count is still affordable, and only a higher price
            // disables the row.
            if (BoxerStats.getStatPrice(i) > GameManager.Instance.Coins)
            {
                statBtns[i].interactable = false;
            }
            else
            {
                statBtns[i].interactable = true;
            }
        }
    }

    //called at 00:00 or on loading data
    public void SetChampionshipReady(bool isReady)
    {
        // This writes the world tournament's flag directly, then either refreshes only the
        // countdown text or rebuilds the whole card.
        GameManager.Instance.isUnlockedTournaments[3] = isReady;
        if (!isReady)
        {
            champTournament.UpdateTime();
        }
        else {
            champTournament.Load();
        }
    }

    public void SetWinTrophyScreen(int num)
    {
        // Values 0 to 2 set the price and label along with the sprite, and any other value changes
        // only the sprite.
        trophy.sprite = trophiesSprites[num];
        switch (num)
        {
            case 0:
                trophyPrice.text = 500 + " $";
                trophyLabel.text = LocalizationManager.i.GetText("CLUB");
                break;

            case 1:
                trophyPrice.text = 5000 + " $";
                trophyLabel.text = LocalizationManager.i.GetText("TOURNAMENT");
                break;

            case 2:
                trophyPrice.text = 2000 + " $";
                trophyLabel.text = LocalizationManager.i.GetText("CHAMPIONSHIP");
                break;
        }
    }
}
