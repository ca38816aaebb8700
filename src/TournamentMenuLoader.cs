/*
 * Builds one tournament card in the menu from GameManager state: whether the tournament with index
 * ID is unlocked, its season count and how many wins are still needed. Load runs on Start and
 * again on every OnEnable, so the card is rebuilt whenever the menu shows it. Locked cards show
 * one of three states: a greyed play button, a separate unlock button, or a countdown written by
 * UpdateTime, which UIManager also calls on its own to refresh the timer.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TournamentMenuLoader : MonoBehaviour
{
    public Button playBtn;
    public Button lockedBtn;

    public int ID;
    public TMP_Text seasonText;
    public TMP_Text strikeText;
    public TMP_Text champTimeText;

    bool isUnlocked;
    public bool IsUnlocked { get => isUnlocked; set => isUnlocked = value; }

    void Start()
    {
        Load();
    }

    /// <summary>
    /// Reloading here picks up unlocks, season changes and win streaks that changed while the card
    /// was hidden.
    /// </summary>
    void OnEnable()
    {
        Load();
    }

    public void Load()
    {
        #region Enable/Disable buttons
        IsUnlocked = GameManager.Instance.isUnlockedTournaments[ID];   // get info if the tournament is unlocked
        if (IsUnlocked)
        {
            playBtn.image.color = Color.white;
            // This green is shared with strikeText below and with the amateur card's locked state.
            playBtn.GetComponentInChildren<TMP_Text>().color = new Color(0.5058824f, 0.8784314f, 0.1803f, 1);
            playBtn.GetComponentInChildren<TMP_Text>().text = LocalizationManager.i.GetText("PLAY");
            playBtn.interactable = true;
            strikeText.color = new Color(0.5058824f, 0.8784314f, 0.1803f, 1);

            switch (ID)
            {
                case 0: //amateur
                    // The amateur card always shows a fixed target of 25 wins, with no season
                    // text.
                    strikeText.text = LocalizationManager.i.GetText("WIN_X").Replace("[X]", "25");
                    break;

                case 1: //club
                    // Only the club card swaps between a separate unlock button and the play
                    // button, so it restores the play button once unlocked.
                    lockedBtn.gameObject.SetActive(false);
                    playBtn.gameObject.SetActive(true);
                    // A season of 0 leaves seasonText as it is. For example, Seasons[0] = 3 shows
                    // "3.season". The club card reads slot 0 of Seasons and WinStrikes, one below
                    // its ID.
                    if (GameManager.Instance.Seasons[0] != 0)
                    {
                        seasonText.text = GameManager.Instance.Seasons[0] + ".season";
                    }
                    // Wins left are 10 minus the stored streak, for example 7 strikes gives 3, and
                    // the value is not clamped.
                    strikeText.text = LocalizationManager.i.GetText("X_WINS_TO_TROPHY").Replace("[X]", (10 - GameManager.Instance.WinStrikes[0]).ToString());
                    break;

                case 2: //national
                    if (GameManager.Instance.Seasons[1] != 0)
                    {
                        seasonText.text = GameManager.Instance.Seasons[1] + ".season";
                    }
                    // The national card uses slot 1 and a target of 30 wins.
                    strikeText.text = LocalizationManager.i.GetText("X_WINS_TO_TROPHY").Replace("[X]", (30 - GameManager.Instance.WinStrikes[1]).ToString());
                    break;

                case 3: //world
                    if (GameManager.Instance.Seasons[2] != 0)
                    {
                        seasonText.text = GameManager.Instance.Seasons[2] + ".season";
                    }
                    // The world card uses slot 2 and a target of 10 wins.
                    strikeText.text = LocalizationManager.i.GetText("X_WINS_TO_TROPHY").Replace("[X]", (10 - GameManager.Instance.WinStrikes[2]).ToString());
                    break;

            }
        }
        else
        {
            // Grey, non-interactable defaults are set first, and the cases below override them per
            // tournament.
            playBtn.interactable = false;
            playBtn.image.color = Color.grey;
            playBtn.GetComponentInChildren<TMP_Text>().color = Color.grey;

            switch (ID)
            {
                case 0:     //amateur
                    // The amateur card stays playable and green even when its unlock flag is
                    // false.
                    playBtn.interactable = true;
                    strikeText.text = LocalizationManager.i.GetText("WIN_X").Replace("[X]", "25");
                    playBtn.image.color = Color.white;
                    playBtn.GetComponentInChildren<TMP_Text>().color = new Color(0.5058824f, 0.8784314f, 0.1803f, 1);
                    break;

                case 1:     //club - 300$
                    // The club card hides play, shows the unlock button and a yellow "pay 300"
                    // hint.
                    lockedBtn.gameObject.SetActive(true);
                    playBtn.gameObject.SetActive(false);
                    lockedBtn.GetComponentInChildren<TMP_Text>().text = LocalizationManager.i.GetText("UNLOCK");
                    strikeText.text = LocalizationManager.i.GetText("PAY_X_TO_UNLOCK").Replace("[X]", "300");
                    strikeText.color = new Color(0.9843138f, 0.8117648f, 0.098f, 1);
                    break;

                case 2:     //national - club trophy
                    // The national card keeps the grey play button, labelled LOCKED, and names the
                    // club trophy as the requirement.
                    playBtn.GetComponentInChildren<TMP_Text>().text = LocalizationManager.i.GetText("LOCKED");
                    strikeText.text = LocalizationManager.i.GetText("WIN_X_TROPHY_TO_UNLOCK").Replace("[X]", LocalizationManager.i.GetText("CLUB"));
                    strikeText.color = new Color(0.9843138f, 0.8117648f, 0.098f, 1);
                    break;

                case 3:     //world - time remaining to unlock
                    // The world card shows a countdown instead of a requirement.
                    UpdateTime();
                    break;
            }
        }
        #endregion
    }

    /// <summary>
    /// Formats GameManager.RemainingTime as h:mm:ss. Hours are not padded, while minutes and
    /// seconds get a leading zero, so 1 hour, 5 minutes and 9 seconds gives "1:05:09".
    /// </summary>
    public void UpdateTime()
    {
        playBtn.GetComponentInChildren<TMP_Text>().text = LocalizationManager.i.GetText("LOCKED");
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        //hh:mm:ss
        sb.Append(GameManager.Instance.RemainingTime.Hours).Append(":");
        if (GameManager.Instance.RemainingTime.Minutes < 10) { sb.Append("0"); } //if minutes less then 10 -> 0X
        sb.Append(GameManager.Instance.RemainingTime.Minutes).Append(":");
        if (GameManager.Instance.RemainingTime.Seconds < 10) { sb.Append("0"); } //if seconds less then 10 -> 0X
        sb.Append(GameManager.Instance.RemainingTime.Seconds);
        strikeText.text = LocalizationManager.i.GetText("UNLOCKED_IN_X").Replace("[X]", sb.ToString());
    }
}
