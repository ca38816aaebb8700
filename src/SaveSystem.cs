/*
 * Persists settings and progress in PlayerPrefs under fixed string keys, through a single instance
 * reached via the static instance field. Most setters write a key and then flush to disk through
 * Save. SaveMusic and SaveFighter only set the key, which is written at the next flush. Readers
 * get PlayerPrefs.GetInt's default of 0 for keys never written, and several encodings are built
 * around that default.
 */
using System;
using UnityEngine;

public class SaveSystem : MonoBehaviour
{
    public static SaveSystem instance;
    /// <summary>
    /// Keeps the first instance; any later one destroys its whole GameObject and returns before
    /// replacing the reference.
    /// </summary>
    private void Awake() {
        if (instance != null) {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }


    public void Save() {
        PlayerPrefs.Save();
    }

    public void SaveLang() {
        PlayerPrefs.SetInt("lang", GameManager.Instance.language);
        Save();
    }

    public int LoadLang() {
        return PlayerPrefs.GetInt("lang");
    }

    public void DeleteAll() {
        PlayerPrefs.DeleteAll();
    }
    public void SaveGame(int score, int coins) {
        SaveCoins(coins);
        PlayerPrefs.Save();
    }
    public void DeleteProgress() {
        PlayerPrefs.DeleteKey("score");
        PlayerPrefs.DeleteKey("lastScore");
    }

    public int LoadCoins() {
        return PlayerPrefs.GetInt("coins");
    }

    public void SaveCoins(int coins) {
        PlayerPrefs.SetInt("coins", coins);
        Save();
    }

    /// <summary>
    /// Stored inverted: 0, including a key never written, means music on, so music starts enabled
    /// on a fresh install.
    /// </summary>
    public bool GetMusicSettings() {
        if(PlayerPrefs.GetInt("music") == 0) {
            return true;
        }
        return false;
    }

    public void SaveMusic(bool state) {
        int val = 1;
        if (state) {
            val = 0;
        }
        PlayerPrefs.SetInt("music", val);
    }

    public void SaveFirstGame() {
        PlayerPrefs.SetInt("firstGame", 1);
        Save();
    }

    public int LoadFirstGame() {
        return PlayerPrefs.GetInt("firstGame");
    }

    public int[] LoadTrophies() {
        int[] trophies = new int[3];
        for (int i = 0; i < trophies.Length; i++) {
            trophies[i] = PlayerPrefs.GetInt("trophy_" + i);
        }
        return trophies;
    }
    /// <summary>
    /// Fills GameManager.boxerStats in the same 0 to 3 order that SaveStat uses: power, defense,
    /// health, regen.
    /// </summary>
    public void GetStats() {
        GameManager.Instance.boxerStats[0] = PlayerPrefs.GetInt("statPower");
        GameManager.Instance.boxerStats[1] = PlayerPrefs.GetInt("statDefense");
        GameManager.Instance.boxerStats[2] = PlayerPrefs.GetInt("statHealth");
        GameManager.Instance.boxerStats[3] = PlayerPrefs.GetInt("statRegen");
    }

    /// <summary>
    /// A num outside 0 to 3 sets nothing but still flushes.
    /// </summary>
    public void SaveStat(int num, int value) {
        switch (num) {
            case 0:
                PlayerPrefs.SetInt("statPower", value);
                break;
            case 1:
                PlayerPrefs.SetInt("statDefense", value);
                break;
            case 2:
                PlayerPrefs.SetInt("statHealth", value);
                break;
            case 3:
                PlayerPrefs.SetInt("statRegen", value);
                break;
        }
        Save();
    }

    public int[] LoadWinStrikes() {
        int[] strikes = new int[3];
        for (int i = 0; i < strikes.Length; i++) {
            strikes[i] = PlayerPrefs.GetInt("strike_" + i);
        }
        return strikes;
    }
    /// <summary>
    /// Season keys have no underscore, unlike trophy_ and strike_; saving and loading must use the
    /// same form.
    /// </summary>
    public int[] LoadSeasons() {
        int[] seasons = new int[3];
        for (int i = 0; i < seasons.Length; i++) {
            seasons[i] = PlayerPrefs.GetInt("season" + i);
        }
        return seasons;
    }


    public void SaveWinStrike(int num, int strike) {
        PlayerPrefs.SetInt("strike_" + num, strike);
        Save();
    }

    public void SaveSeasons() {
        for (int i = 0; i < 3; i++) {
            PlayerPrefs.SetInt("season" + i, GameManager.Instance.Seasons[i]);
        }
        Save();
    }
    public void SaveSeason(int num, int season, int trophyCount) {
        PlayerPrefs.SetInt("season" + num, season);
        PlayerPrefs.SetInt("trophy_" + num, trophyCount);
        Save();
    }
    public void SaveTournamentsLocked(int num) {
        int val = GameManager.Instance.isUnlockedTournaments[num] ? 1 : 0;
        PlayerPrefs.SetInt("tournament_" + num, val);
        Save();
    }
    /// <summary>
    /// Returns unlocked flags: only a stored 1 counts as unlocked, so missing keys read as locked.
    /// Four tournament slots are read, against three each for trophies, strikes and seasons.
    /// </summary>
    public bool[] LoadTournamentsLocked() {
        bool[] isUnlockedTournaments = new bool[4];
        for (int i = 0; i < isUnlockedTournaments.Length; i++) {
            if (PlayerPrefs.GetInt("tournament_" + i) == 1) {
                isUnlockedTournaments[i] = true;
            }
            else {
                isUnlockedTournaments[i] = false;
            }
        }
        return isUnlockedTournaments;
    }

    public void SaveFighter(int currentFighterNum) {
        PlayerPrefs.SetInt("fighter", currentFighterNum);
    }

    public int LoadFighter() {
        return PlayerPrefs.GetInt("fighter");
    }

    /// <summary>
    /// A stored year of 0 means no time was ever saved, and the result is the default DateTime,
    /// midnight on 1 January of year 1.
    /// </summary>
    public DateTime GetLastTime() {
        int sYear = PlayerPrefs.GetInt("lastYear");
        if (sYear == 0) {
            return new DateTime();
        }
        int sDay = PlayerPrefs.GetInt("lastDay");
        int sMonth = PlayerPrefs.GetInt("lastMonth");
        int sHour = PlayerPrefs.GetInt("lastHours");
        int sMinute = PlayerPrefs.GetInt("lastMinutes");
        int sSecond = PlayerPrefs.GetInt("lastSeconds");
        return new DateTime(sYear, sMonth, sDay, sHour, sMinute, sSecond);
    }

    /// <summary>
    /// Stored to the whole second; fractions of a second and the DateTime kind are not kept, so
    /// GetLastTime rebuilds an unspecified-kind value.
    /// </summary>
    public void SetLastTime(DateTime time) {
        PlayerPrefs.SetInt("lastYear", time.Year);
        PlayerPrefs.SetInt("lastDay", time.Day);
        PlayerPrefs.SetInt("lastMonth", time.Month);
        PlayerPrefs.SetInt("lastHours", time.Hour);
        PlayerPrefs.SetInt("lastMinutes", time.Minute);
        PlayerPrefs.SetInt("lastSeconds", time.Second);
        PlayerPrefs.Save();
    }
}
