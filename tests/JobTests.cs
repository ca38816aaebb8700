using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of DESIGN.md section 5, through the example's scene and commands.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void Job1_FirstLaunchSavesDefaultsAndTheSystemLanguage_ALaterLaunchLoadsTheSave()
    {
        CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        Launch();
        string screen = Do("tap Play", "tap Tournaments");
        Assert.Equal("Flag [button] <flag_de>", Line(Do("tap Back", "tap Back"), "Flag"));
        Assert.Equal(new[] { "1", "1", "1", "1", "0", "1" }, new[] { "statPower", "statDefense", "statHealth", "statRegen", "coins", "lang" }.Select(Saved));
        Assert.Equal("Play0 [button]", Line(screen, "Play0"));
        Assert.Equal("Unlock [button]", Line(screen, "Unlock"));
        Assert.Equal("Play2 [button, off]", Line(screen, "Play2"));

        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Launch("lang=0 coins=120 statPower=3 strike_0=4 season0=2 trophy_0=1 tournament_1=1 fighter=2 music=1");
        screen = Do();
        Assert.Contains("Fighter2(Clone)", screen);
        Assert.Equal("Sound [button] <soundOff>", Line(screen, "Sound"));
        Assert.Equal("Music: - stopped muted", Line(screen, "Music"));
        screen = Do("tap Play");
        Assert.Equal("Coins: \"120$\"", Line(screen, "Coins"));
        Assert.Equal("Level: \"3\"", Line(screen, "Level"));
        screen = Do("tap Tournaments");
        Assert.Contains("Season: \"2.season\"", screen);
        Assert.Contains("Strike: \"6 wins to trophy\"", screen);
        Assert.Equal("Club: \"X 1\"", Line(Do("tap Back", "tap Trophies"), "Club"));
    }

    [Fact]
    public void Job2_TheFlagChangesTheLanguageAndSavesIt()
    {
        Launch();
        string screen = Do("tap Flag");
        Assert.Equal("Flag [button] <flag_de>", Line(screen, "Flag"));
        Assert.Contains("Label: \"Spielen\"", screen);
        Assert.Equal("1", Saved("lang"));
        Assert.Equal("Title: \"Anleitung\"", Line(Do("tap Info"), "Title"));
    }

    [Fact]
    public void Job3_TheArrowsChooseTheFighterWrappingAround()
    {
        Launch();
        Assert.Contains("Fighter1(Clone)", Do("tap FighterRight"));
        string screen = Do("tap FighterLeft", "tap FighterLeft", "tap Play");
        Assert.Contains("Fighter2(Clone)", screen);
        Assert.DoesNotContain("Fighter1(Clone)", screen);
        Do("key Escape");
        Assert.Equal("2", Saved("fighter"));
    }

    [Fact]
    public void Job4_SoundMutesAllFourSourcesAndSwapsTheIcons()
    {
        Launch();
        string screen = Do("tap Sound");
        foreach (string source in new[] { "Music", "Sounds", "Sounds2", "Ambience" })
        {
            Assert.EndsWith("muted", Line(screen, source));
        }
        Assert.Equal("Sound [button] <soundOff>", Line(screen, "Sound"));
        Assert.Equal("SoundIcon <soundOff>", Line(Do("tap Play"), "SoundIcon"));
        Assert.Equal(1, PlayerPrefs.GetInt("music"));
        Assert.Equal("Music: menuMusic playing", Line(Do("tap Back", "tap Sound"), "Music"));
    }

    [Fact]
    public void Job5_ScreensGoForwardAndBack_TheBackKeyQuitsFromMenuAndIntro()
    {
        Launch();
        Assert.Contains("Hold the arrows to walk.", Do("tap Info"));
        Assert.Contains("IntroScreen", Do("tap Back"));
        Assert.Contains("TournamentScreen", Do("tap Play", "tap Tournaments"));
        Assert.Contains("UpgradeScreen", Do("tap Back"));
        Assert.Contains("TrophiesScreen", Do("tap Trophies"));
        Assert.Contains("UpgradeScreen", Do("key Escape"));
        Assert.False(PlayerLoop.QuitCalled);
        Do("key Escape");
        Assert.True(PlayerLoop.QuitCalled);

        Launch();
        Do("tap Info", "tap Back", "key Escape");
        Assert.True(PlayerLoop.QuitCalled);
    }

    [Fact]
    public void Job6_TheShopSellsALevelFor50TimesTheLevel()
    {
        Launch("coins=120");
        string screen = Do("tap Play", "tap Upgrade0");
        Assert.Equal("Coins: \"70$\"", Line(screen, "Coins"));
        Assert.Equal("Level: \"2\"", Line(screen, "Level"));
        Assert.Equal("Price: \"100 $\"", Line(screen, "Price"));
        Assert.Equal("Upgrade0 [button, off]", Line(screen, "Upgrade0"));
        Assert.Equal(new[] { "70", "2" }, new[] { Saved("coins"), Saved("statPower") });
        Assert.StartsWith("no active button", Program.Execute("tap Upgrade0"));
    }

    [Fact]
    public void Job7_TheTournamentListOpensByCoinsTrophyAndTime()
    {
        DateTime lastLoss = DateTime.Now - new TimeSpan(3, 54, 53);
        Launch("coins=299 " + LastTime(lastLoss));
        string screen = Do("tap Play", "tap Tournaments");
        Assert.Contains("Strike: \"Pay 300 $ to unlock\"", screen);
        Assert.Contains("Strike: \"Win the Club trophy to unlock\"", screen);
        Assert.Matches("Strike: \"Unlocked in 1:05:0[5-7]\"", screen);
        Assert.Equal("Play3 [button, off]", Line(screen, "Play3"));
        Assert.Contains("Unlock [button]", Do("tap Unlock"));

        Launch("coins=300 " + LastTime(DateTime.Now - new TimeSpan(5, 0, 1)));
        screen = Do("tap Play", "tap Tournaments", "tap Unlock");
        Assert.Equal("Play1 [button]", Line(screen, "Play1"));
        Assert.Contains("Strike: \"10 wins to trophy\"", screen);
        Assert.Equal("1", Saved("tournament_1"));
        Assert.Equal("Play3 [button]", Line(screen, "Play3"));
    }

    [Fact]
    public void Job8_AFightStartsAfterTheVsScreenAndEndsByKnockout()
    {
        Launch("statPower=40");
        string screen = Do("tap Play", "tap Tournaments", "tap Play0");
        Assert.Contains("VsScreen", screen);
        Assert.Matches("RivalSlot\n +RivalFighter\\d\\(Clone\\)", screen);
        Assert.Equal("Time: \"59\"", Line(Do("wait 2.6"), "Time"));
        Assert.Contains("MISS!", Do("press C", "release C"));
        Assert.Matches("PlayerArmature x=39\\d walking", Do("press Left", "wait 0.3"));
        for (int i = 0; i < 60 && !screen.Contains("EndGameScreen"); i++)
        {
            screen = Do("release Left", "press C", "release C", "wait 0.6");
        }
        Assert.Contains("WonLose: \"You win\"", screen);
        Assert.Equal("RivalHPBar 0.00", Line(screen, "RivalHPBar"));
    }

    [Fact]
    public void Job9_PauseResumeBackKeyRestartAndMenu()
    {
        Launch();
        StartFight(0);
        string screen = Do("tap Pause", "wait 3");
        Assert.Contains("PauseScreen", screen);
        Assert.Equal("Time: \"60\"", Line(screen, "Time"));
        screen = Do("key Escape", "wait 3");
        Assert.DoesNotContain("PauseScreen", screen);
        Assert.Equal("Time: \"57\"", Line(screen, "Time"));
        Assert.Contains("HitText(Clone)", Do("press C", "release C"));
        Assert.Contains("PauseScreen", Do("focus true"));
        Assert.DoesNotContain("PauseScreen", Do("tap Resume"));
        Assert.Equal("Time: \"60\"", Line(Do("tap Pause", "tap Restart"), "Time"));
        screen = Do("tap Pause", "tap Menu");
        Assert.Contains("MenuScreen", screen);
        Assert.DoesNotContain("GameScreen", screen);
    }

    [Fact]
    public void Job10_TheTenthClubWinGivesTheTrophy_ASecondFightStartsFresh()
    {
        Launch("statDefense=1000 tournament_1=1 strike_0=9");
        StartFight(1);
        LevelManager.Instance.boxers[0].combosLanded = 1;
        string screen = Do("press B", "wait 61");
        Assert.Contains("WonLose: \"You win\"", screen);
        int payout = int.Parse(Line(screen, "Total").Split('+', '$')[1]);
        Assert.Equal((payout + 500).ToString(), Saved("coins"));
        screen = Do("release B", "tap Claim");
        Assert.DoesNotContain("EndGameScreen", screen);
        Assert.Contains("NewTrophyScreen", screen);
        Assert.Equal("TrophyPrice: \"500 $\"", Line(screen, "TrophyPrice"));
        Assert.Equal(new[] { "1", "2", "0", "1" }, new[] { Saved("trophy_0"), Saved("season0"), Saved("strike_0"), Saved("tournament_2") });
        screen = Do("tap Ok", "tap Tournaments");
        Assert.Equal("Play2 [button]", Line(screen, "Play2"));

        screen = Do("tap Play0", "wait 2.1");
        Assert.Equal("Time: \"60\"", Line(screen, "Time"));
        Assert.Equal("PlayerHPBar 1.00", Line(screen, "PlayerHPBar"));
        Assert.Equal(0, LevelManager.Instance.boxers[0].combosLanded);
        Assert.DoesNotContain("EndGameScreen", screen);
        for (int i = 0; i < 40 && Line(screen, "PlayerScore") == "PlayerScore: \"0\""; i++)
        {
            screen = Do("press A", "release A", "wait 0.6");
        }
        Assert.NotEqual("PlayerScore: \"0\"", Line(screen, "PlayerScore"));
    }

    [Fact]
    public void Job11_TheTrophyCabinetShowsTheThreeCounts()
    {
        Launch();
        Assert.Equal(3, Do("tap Play", "tap Trophies").Split("\"X 0\"").Length - 1);

        Launch("trophy_0=2 trophy_1=1 trophy_2=3");
        string screen = Do("tap Play", "tap Trophies");
        Assert.Equal(new[] { "Club: \"X 2\"", "National: \"X 1\"", "World: \"X 3\"" }, new[] { "Club", "National", "World" }.Select(n => Line(screen, n)));
    }

    private static string LastTime(DateTime time)
    {
        return "lastYear=" + time.Year + " lastMonth=" + time.Month + " lastDay=" + time.Day + " lastHours=" + time.Hour + " lastMinutes=" + time.Minute + " lastSeconds=" + time.Second;
    }
}
