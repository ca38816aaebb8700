/*
 * Drives screen navigation. UI buttons and the Android back key call these methods, which switch
 * panels on the UIManager, record the current screen in GameManager.activeScreen, change music,
 * and pause or resume play through Time.timeScale and LevelManager.IsPaused. activeScreen is the
 * shared state every handler reads, so each transition must set it to match the panels it shows,
 * or Back and the back key take the wrong branch. A fight starts with PlayGame, which spawns the
 * rival and shows the versus screen, and then StartGame runs two seconds later via Invoke.
 */
using UnityEngine;

public class ButtonManager : MonoBehaviour
{
    public AudioClip clickSound, menuMusic, gameMusic, trophyMusic;
    public UIManager _ui;

    private static ButtonManager _instance;

    public static ButtonManager Instance { get { return _instance; } }

    /// <summary>
    /// Same singleton rule as AudioManager: a second copy destroys itself and returns before
    /// touching _instance.
    /// </summary>
    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            _instance = this;
        }
    }

    private void Update()
    {
        // The back key is handled only on Android. During a fight it pauses and returns; on every
        // other screen, the menu included, it goes on to Back.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (GameManager.Instance.activeScreen == GameManager.Screens.MENU)
                {
                    Application.Quit();
                }
                else if (GameManager.Instance.activeScreen == GameManager.Screens.GAME)
                {
                    Pause();
                    return;
                }
                Back();
            }
        }
    }

    /// <summary>
    /// The flag is Unity's focus value; a fight in progress is paused when it is true.
    /// </summary>
    private void OnApplicationFocus(bool pauseStatus)
    {
        if (pauseStatus)
            if (GameManager.Instance.activeScreen == GameManager.Screens.GAME)
            {
                Pause();
            }
    }

    /// <summary>
    /// The end-game screen ignores pausing. If the game is already paused, Back runs first, closing
    /// the pause panel and restoring GAME, before the steps below pause again.
    /// </summary>
    public void Pause()
    {
        if (GameManager.Instance.activeScreen == GameManager.Screens.END_GAME)
            return;

        if (LevelManager.Instance.IsPaused == true)
            Back();
        LevelManager.Instance.IsPaused = true;
        _ui.PauseScreen.SetActive(true);
        // A timeScale of 0 makes Time.deltaTime zero, freezing energy regen, charging and the
        // series timer in Character.Update; Resume, Back and LoadMainMenu set it back to 1.
        Time.timeScale = 0;
        _ui.animationsFolder.SetActive(false);
        GameManager.Instance.activeScreen = GameManager.Screens.PAUSE;
    }

    public void Resume()
    {
        Time.timeScale = 1;
        LevelManager.Instance.IsPaused = false;
        GameManager.Instance.activeScreen = GameManager.Screens.GAME;
        _ui.animationsFolder.SetActive(true);
        _ui.PauseScreen.SetActive(false);
    }

    public void LoadMainMenu()
    {
        // Restores time in case the menu is reached from a paused fight.
        Time.timeScale = 1;
        _ui.UpdateShopUI();
        GameManager.Instance.activeScreen = GameManager.Screens.MENU;
        _ui.IntroScreen.SetActive(false);
        _ui.MenuScreen.SetActive(true);
        _ui.GameScreen.SetActive(false);
        _ui.PauseScreen.SetActive(false);
        _ui.UpgradeScreen.SetActive(true);
        AudioManager.Instance.PlayMusic(menuMusic);
    }

    public void LoadInfo()
    {
        GameManager.Instance.activeScreen = GameManager.Screens.INFO;
        _ui.IntroScreen.SetActive(false);
        _ui.InfoScreen.SetActive(true);
    }

    /// <summary>
    /// Invoked from PlayGame two seconds after the versus screen appears; it swaps to the fight
    /// background and panel, then hands over to LevelManager.Restart.
    /// </summary>
    public void StartGame()
    {
        _ui.bgImage.sprite = _ui.background;
        GameManager.Instance.activeScreen = GameManager.Screens.GAME;
        _ui.VsScreen.SetActive(false);
        _ui.GameScreen.SetActive(true);
        LevelManager.Instance.Restart();
    }

    public void EndGame()
    {
        _ui.EndGameScreen.SetActive(false);
        // A won trophy diverts the menu. After LoadMainMenu shows the upgrade panel, that panel is
        // hidden again for the new-trophy panel and activeScreen is overridden. The flag is
        // cleared first, so the next EndGame goes straight to the menu.
        if (GameManager.Instance.TrophyWon)
        {
            GameManager.Instance.TrophyWon = false;
            LoadMainMenu();
            _ui.UpgradeScreen.SetActive(false);
            _ui.newTrophyScreen.SetActive(true);
            AudioManager.Instance.PlayAnotherOnce(trophyMusic);
            GameManager.Instance.activeScreen = GameManager.Screens.NEW_TROPHY;
            return;
        }
        LoadMainMenu();
    }

    public void LoadTournamentScreen()
    {
        GameManager.Instance.activeScreen = GameManager.Screens.TOURNAMENTS;
        _ui.UpgradeScreen.SetActive(false);
        _ui.TournamentScreen.SetActive(true);
    }

    public void LoadTrophyScreen()
    {
        GameManager.Instance.activeScreen = GameManager.Screens.TROPHIES;
        _ui.UpgradeScreen.SetActive(false);
        _ui.TrophiesScreen.SetActive(true);
    }

    /// <summary>
    /// type is the tournament button's index: 0 to 3 map in order to the four tournament kinds, and
    /// any other value keeps the previous typeOfGame.
    /// </summary>
    public void PlayGame(int type)
    {
        switch (type)
        {
            case 0:
                GameManager.Instance.typeOfGame = LevelManager.TypesOfTournament.UNDERGROUND;
                break;
            case 1:
                GameManager.Instance.typeOfGame = LevelManager.TypesOfTournament.CLUB;
                break;
            case 2:
                GameManager.Instance.typeOfGame = LevelManager.TypesOfTournament.TOURNAMENT;
                break;
            case 3:
                GameManager.Instance.typeOfGame = LevelManager.TypesOfTournament.CHAMPIONSHIP;
                break;
        }
        Debug.Log(GameManager.Instance.typeOfGame);
        AudioManager.Instance.PlayMusic(gameMusic);
        GameManager.Instance.activeScreen = GameManager.Screens.VS;
        LevelManager.Instance.SpawnRival();
        _ui.TournamentScreen.SetActive(false);
        _ui.MenuScreen.SetActive(false);
        _ui.VsScreen.SetActive(true);
        _ui.bgImage.sprite = _ui.dualBackground;
        // Invoke looks the method up by name at call time, so StartGame must stay a method on this
        // component.
        Invoke(nameof(StartGame), 2);
    }

    /// <summary>
    /// Flips the stored setting, applies it to the audio through GameManager and saves it.
    /// </summary>
    public void ToggleSound()
    {
        GameManager.Instance.IsMusicOn = !GameManager.Instance.IsMusicOn;
        GameManager.Instance.UpdateSounds();
        SaveSystem.instance.SaveMusic(GameManager.Instance.IsMusicOn);
    }

    public void PlayClickSound()
    {
        AudioManager.Instance.PlayAnotherOnce(clickSound);
    }

    /// <summary>
    /// Steps one level up from the current screen. Pause returns to the fight; tournaments,
    /// trophies and new trophy return to the menu's upgrade panel; menu and info return to intro;
    /// and intro quits. Any other screen only plays the click and stops the ambience source.
    /// </summary>
    public void Back()
    {
        PlayClickSound();
        AudioManager.Instance.StopPlayAmbience(LevelManager.Instance.ambience);
        if (GameManager.Instance.activeScreen == GameManager.Screens.PAUSE)
        {
            Time.timeScale = 1;
            LevelManager.Instance.IsPaused = false;
            _ui.PauseScreen.SetActive(false);
            _ui.animationsFolder.SetActive(true);
            _ui.GameScreen.SetActive(true);
            GameManager.Instance.activeScreen = GameManager.Screens.GAME;
        }
        else if (GameManager.Instance.activeScreen == GameManager.Screens.TOURNAMENTS)
        {
            _ui.TournamentScreen.SetActive(false);
            _ui.UpgradeScreen.SetActive(true);
            GameManager.Instance.activeScreen = GameManager.Screens.MENU;
        }
        else if (GameManager.Instance.activeScreen == GameManager.Screens.TROPHIES)
        {
            _ui.TrophiesScreen.SetActive(false);
            _ui.UpgradeScreen.SetActive(true);
            GameManager.Instance.activeScreen = GameManager.Screens.MENU;
        }
        else if (GameManager.Instance.activeScreen == GameManager.Screens.NEW_TROPHY)
        {
            _ui.newTrophyScreen.SetActive(false);
            _ui.UpgradeScreen.SetActive(true);
            GameManager.Instance.activeScreen = GameManager.Screens.MENU;
        }
        else if (GameManager.Instance.activeScreen == GameManager.Screens.MENU)
        {
            _ui.MenuScreen.SetActive(false);
            _ui.IntroScreen.SetActive(true);
            GameManager.Instance.activeScreen = GameManager.Screens.INTRO;
        }
        else if (GameManager.Instance.activeScreen == GameManager.Screens.INFO)
        {
            _ui.InfoScreen.SetActive(false);
            _ui.IntroScreen.SetActive(true);
            GameManager.Instance.activeScreen = GameManager.Screens.INTRO;
        }
        else if (GameManager.Instance.activeScreen == GameManager.Screens.INTRO)
        {
            Application.Quit();
        }
    }
}
