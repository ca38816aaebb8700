/*
 * Keeps the state that lasts between fights: coins, per-tournament win streaks, seasons, trophy
 * counts, unlocked tournaments, boxer stat levels, language and music. Awake picks the language
 * and sets up localization. Start then either writes a first-run profile or pulls the saved values
 * through LoadData. Coin, stat, trophy and unlock changes are written to SaveSystem as they
 * happen. LevelManager passes fight results into AddWinStrike, and Update polls a one-second
 * coroutine that tracks the championship cooldown measured from LastTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class GameManager : MonoBehaviour
{
    [SerializeField] GameObject MenuScreen;
    [SerializeField] GameObject GameScreen;

    public enum Screens
    {
        INTRO, INFO, MENU, TROPHIES, TOURNAMENTS, VS, GAME, PAUSE, END_GAME, NEW_TROPHY
    }
    public Screens activeScreen;

    private static GameManager _instance;
    public static GameManager Instance { get { return _instance; } }

    public int[] Seasons { get { return _seasons; } }

    private int coins;

    public int[] TrophiesNum { get { return trophiesNum; } }
    public int[] WinStrikes { get { return winStrikes; } }

    private bool _trophyWon;
    public bool TrophyWon { get { return _trophyWon; } set { _trophyWon = value; } }
    public TimeSpan RemainingTime { get { return _remainingTime; } }

    public DateTime LastTime { get { return _lastTime; } set { _lastTime = value; } }
    /// <summary>
    /// Every assignment, including += and -= elsewhere in this class, redraws all coin labels and
    /// saves the balance.
    /// </summary>
    public int Coins
    {
        get { return coins; }
        set
        {
            coins = value;
            foreach (TMP_Text coinsText in _ui.coinsTexts)
            {
                coinsText.text = Coins + "$";
            }
            SaveSystem.instance.SaveCoins(coins);
        }
    }

    /// <summary>
    /// These three arrays are indexed by streak: 0 for club fights, 1 for tournament fights and 2
    /// for championship fights, as LevelManager.EndGame maps them.
    /// </summary>
    private int[] _seasons = { 1, 1, 1 };
    private int[] winStrikes = { 0, 0, 0 };
    public bool[] isUnlockedTournaments = { true, false, false, false };
    public int[] boxerStats = { 1, 1, 1, 1 };
    private int[] trophiesNum = { 0, 0, 0 };

    private TimeSpan _remainingTime;
    /// <summary>
    /// The TimeSpan(days, hours, minutes, seconds) constructor makes this cooldown five hours.
    /// </summary>
    public TimeSpan _champWaitingTime = new TimeSpan(0, 5, 0, 0);
    private Coroutine timeCoroutine;

    private bool isChampReady;
    public bool IsMusicOn { get { return isMusicOn; } set { isMusicOn = value; } }
    private bool isMusicOn = true;

    private DateTime _lastTime;

    private UIManager _ui;
    private SaveSystem saveSystem;
    public int language;

    public int currentFighter;
    private int firstGame;
    public LevelManager.TypesOfTournament typeOfGame;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
        }

        _ui = FindObjectOfType<UIManager>();
        language = SaveSystem.instance.LoadLang();
        firstGame = SaveSystem.instance.LoadFirstGame();

        // On a first run the saved language is replaced by one taken from the device, and
        // unmatched or Unknown languages fall back to index 0, English. These indices must stay in
        // step with GetLang.
        if (firstGame == 0)
        {
            switch (LocalizationManager.GetApplicationSystemLanguage())
            {
                case SystemLanguage.English: language = 0; break;
                case SystemLanguage.German: language = 1; break;
                case SystemLanguage.Spanish: language = 2; break;
                case SystemLanguage.French: language = 3; break;
                case SystemLanguage.Italian: language = 4; break;
                case SystemLanguage.Portuguese: language = 5; break;
                case SystemLanguage.Russian: language = 6; break;
                default: language = 0; break;
            }
            _ui.UpdateFlag(language);
        }
        // GetLang turns the index back into the English name that init expects, e.g. 3 becomes
        // "French" and then the code "fr". The choice is saved only after localization is set up.
        LocalizationManager.i.init(GetLang(language));
        SaveSystem.instance.SaveLang();
    }

    private string GetLang(int lang) {
        switch (lang)
        {
            case 0: return "English";
            case 1: return "German";
            case 2: return "Spanish";
            case 3: return "French";
            case 4: return "Italian";
            case 5: return "Portuguese";
            case 6: return "Russian";
            default: return "English";
        }
    }

    void Start()
    {
        activeScreen = Screens.MENU;
        
        // On a first run the defaults are written instead of loaded. Every stat goes to level 1
        // and is saved, coins go to zero through the saving setter, and the cooldown clock starts
        // now, so the championship first opens five hours later.
        if(SaveSystem.instance.LoadFirstGame() == 0)
        {
            for (int i = 0; i < boxerStats.Length; i++)
            {
                boxerStats[i] = 1;
                SaveSystem.instance.SaveStat(i, 1);
            }
            isUnlockedTournaments = new bool[] { true, false, false, false };
            Coins = 0;
            SaveSystem.instance.SaveSeasons();
            _lastTime = System.DateTime.Now;
            SaveSystem.instance.SaveFirstGame();
        } else
        {
            LoadData();
        }

        _ui.RefreshStrings();
    }

    public void LoadData()
    {
        Coins = SaveSystem.instance.LoadCoins();
        trophiesNum = SaveSystem.instance.LoadTrophies();
        winStrikes = SaveSystem.instance.LoadWinStrikes();
        _seasons = SaveSystem.instance.LoadSeasons();
        isUnlockedTournaments = SaveSystem.instance.LoadTournamentsLocked();

        currentFighter = SaveSystem.instance.LoadFighter();
        _ui.LoadFighter(currentFighter);

        isMusicOn = SaveSystem.instance.GetMusicSettings();

        UpdateSounds();

        SaveSystem.instance.GetStats();

        _lastTime = SaveSystem.instance.GetLastTime();

        _ui.UpdateShopUI();
        _ui.UpdateFlag(language);
    }

    public void UpdateSounds()
    {
        AudioManager.Instance.ToggleSound(isMusicOn);
        _ui.ToggleSound();
    }

    public void BuyStat(int num)
    {
        // With fewer coins than the price, nothing changes. Otherwise the setter spends and saves
        // the coins, and the stat rises by one and is saved. For example, 600 coins and a price of
        // 400 leave 200 and raise the stat from 2 to 3.
        int statPrice = BoxerStats.getStatPrice(num);
        if (coins < statPrice)
        {
            return;
        }

        Coins -= statPrice;
        boxerStats[num]++;

        _ui.UpdateShopUI();
        SaveSystem.instance.SaveStat(num, boxerStats[num]);

        AudioManager.Instance.PlayAnotherOnce(LevelManager.Instance.upgradeSound);
    }

    public void AddWinStrike(int num)
    {
        winStrikes[num]++;
        // && binds tighter than ||, so streaks 0 and 2 earn a trophy at 10 wins and streak 1 at
        // 30. For example, the 30th straight tournament win (num 1) passes, but its 10th does not.
        // A trophy resets the streak, advances the season and pays 500, 5000 or 2000 coins by
        // index.
        if (winStrikes[num] == 10 && num != 1 || winStrikes[num] == 30)
        {
            _trophyWon = true;
            winStrikes[num] = 0;
            _seasons[num]++;
            trophiesNum[num]++;
            _ui.SetWinTrophyScreen(num);

            if (num == 0)
            {
                Coins += 500;
                // The club trophy opens the national tournament.
                if (!isUnlockedTournaments[2])
                {
                    UnlockTournament(2);
                }
            }
            else if (num == 1)
            {
                Coins += 5000;
            }
            else if (num == 2)
            {
                Coins += 2000;
            }
            SaveSystem.instance.SaveSeason(num, _seasons[num], trophiesNum[num]);
        }

        SaveSystem.instance.SaveWinStrike(num, winStrikes[num]);

    }

    public void ResetWinStrike(int num)
    {
        winStrikes[num] = 0;
    }

    public void UnlockTournament(int num)
    {
        // Index 1 needs a balance of at least 300 coins, or the call returns with nothing changed.
        // Any other index unlocks with no condition.
        if (num == 1) //Check prize
        {
            if (coins < 300)
            {
                return;
            }
        }

        isUnlockedTournaments[num] = true;
        SaveSystem.instance.SaveTournamentsLocked(num);
    }

    private void Update()
    {
        // Polling runs only while the championship isn't ready and the screen is neither the fight
        // nor the intro. A new check starts the frame after the last coroutine clears its handle,
        // which gives about one check per second.
        if (!isChampReady)
        {
            if(timeCoroutine == null && activeScreen != Screens.GAME && activeScreen != Screens.INTRO)
            {
                timeCoroutine = StartCoroutine("UpdateTime");
            }
        }
    }

    IEnumerator UpdateTime()
    {
        // Remaining time is the cooldown minus the time since LastTime, e.g. 2 hours elapsed of 5
        // leaves 3. The ready flag is only set once this reaches zero or less, and after that
        // Update stops polling.
        TimeSpan _timePassed = System.DateTime.Now - _lastTime;
        _remainingTime = _champWaitingTime - _timePassed;
        _ui.SetChampionshipReady(false);
        if (_remainingTime <= TimeSpan.Zero)
        {
            isChampReady = true;
            _ui.SetChampionshipReady(isChampReady);
        }
        yield return new WaitForSecondsRealtime(1);
        timeCoroutine = null;
    }

    public void SetChampReady(bool isReady)
    {
        if (!isReady)
        {
            timeCoroutine = null;
        }
        isChampReady = isReady;
    }
}
