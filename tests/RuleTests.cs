/*
 * Tests the game's combat, economy and win rules against the live scene's singletons
 * (LevelManager, GameManager, UIManager, LocalizationManager). Every test except the localization
 * one starts with Launch, sets fields directly, then either calls game methods or drives time and
 * input through Do. Do returns a text dump of the screen, which the tests search with Contains,
 * Matches or Line. Because Player and Rival are looked up again on each use, they always point at
 * the boxers of the most recent Launch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using BehavData = Rival.BehavData;
using Move = Rival.Moves;
using MoveType = Rival.MoveType;

/// <summary>
/// The rules that the jobs rest on, on the scene's own objects.
/// </summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Index 0 is the player's boxer and index 1 the rival's. Neither is cached, so a relaunch
    /// inside a loop (see the win test) is picked up.
    /// </summary>
    private static Character Player { get { return LevelManager.Instance.boxers[0]; } }
    private static Character Rival { get { return LevelManager.Instance.boxers[1]; } }

    [Fact]
    public void HitChancesRefuseAgainstAHighDefenceAndLeaveItToTheRollBelow()
    {
        Launch();
        Player.power = 3;
        Rival.defense = 5;
        // With power 3, a defence of 5 never lets a blocked hit pass in 300 tries, while a defence
        // of 4 gives both results. The cut-off therefore lies between those two values.
        Assert.DoesNotContain(Enumerable.Range(0, 300), _ => BoxerStats.blockedHitPassed(Player, Rival));
        Rival.defense = 4;
        // After Distinct and OrderBy, false sorts before true. The sequence equals {false, true}
        // only if both outcomes happened.
        Assert.Equal(new[] { false, true }, Enumerable.Range(0, 300).Select(_ => BoxerStats.blockedHitPassed(Player, Rival)).Distinct().OrderBy(b => b));

        Rival.defense = 7;
        // The kickback cut-off sits between defence 6 and 7 for the same power.
        Assert.DoesNotContain(Enumerable.Range(0, 300), _ => BoxerStats.hitCausedKickback(Player, Rival));
        Rival.defense = 6;
        Assert.Contains(Enumerable.Range(0, 300), _ => BoxerStats.hitCausedKickback(Player, Rival));

        Rival.defense = 9;
        // The knockdown cut-off sits between defence 8 and 9, and this check uses 1000 samples
        // instead of 300.
        Assert.DoesNotContain(Enumerable.Range(0, 1000), _ => BoxerStats.hitCausedKnockdown(Player, Rival));
        Rival.defense = 8;
        Assert.Contains(Enumerable.Range(0, 1000), _ => BoxerStats.hitCausedKnockdown(Player, Rival));

        Player.health = 4;
        // A health stat of 4 maps to 120 health points, and a hit of strength 1 from this boxer
        // deals 2.5.
        Assert.Equal(120, BoxerStats.getHealth(Player));
        Assert.Equal(2.5f, BoxerStats.getHitDamage(Player, 1));
    }

    [Fact]
    public void AHitMissesOutOfReach_IsBlockedOrPassesABlock_KicksBackOrKnocksDownWithoutCountingItForTheDowned_AndTheBoxersStopAtEachOther()
    {
        Launch();
        StartFight(0);
        LevelManager level = LevelManager.Instance;
        level.IsPaused = true;
        Rival.health = Rival.maxHealth = 1000;
        // With the rival still at its starting spot, the hit reports false and costs no health.
        Assert.False(level.damageOtherBoxer(Player, 1, true));
        Assert.Equal(1000, Rival.health);

        Rival.transform.localPosition = new Vector3(200, 0, 0);
        Rival.isBlocking = true;
        Rival.defense = 100;
        Assert.False(level.damageOtherBoxer(Player, 1, true));
        // A blocked hit against defence 100 leaves the player with 15 energy and the rival with
        // 19, and adds one to the rival's hitsBlocked.
        Assert.Equal(new[] { 15f, 19f, 1f }, new[] { Player.energy, Rival.energy, Rival.hitsBlocked });
        Rival.defense = 1;
        Assert.Contains(Enumerable.Range(0, 50), _ => level.damageOtherBoxer(Player, 1, true));
        // Assert.Contains stops at the first true result, so exactly one hit passes the block.
        // That makes 1000 − 998.5 = 1.5 the damage of one passed block.
        Assert.Equal(998.5f, Rival.health);

        Rival.isBlocking = false;
        // An unblocked hit that leaves the rival walking is a kickback. The rival then moves more
        // than 100 units left within 0.5 s even while the level is paused, and it stops walking
        // within 1 s of unpausing.
        Assert.Contains(Enumerable.Range(0, 50), _ => level.damageOtherBoxer(Player, 1, true) && Rival.isWalking);
        float x = Rival.transform.position.x;
        Do("wait 0.5");
        Assert.True(Rival.transform.position.x < x - 100);
        level.IsPaused = false;
        Do("wait 1");
        Assert.False(Rival.isWalking);
        level.IsPaused = true;

        Rival.transform.localPosition = new Vector3(200, 0, 0);
        Assert.Contains(Enumerable.Range(0, 300), _ => level.damageOtherBoxer(Rival, 1, false) && Player.isKnocked);
        // The player gets knocked down here, yet knockedDownNum stays 0.
        Assert.Equal(0, Player.knockedDownNum);
        Do("wait 10");
        Assert.Contains(Enumerable.Range(0, 300), _ => level.damageOtherBoxer(Player, 1, false) && Rival.isKnocked);
        // A downed rival brings up the count on screen. Do with no commands only returns the
        // current screen.
        Assert.Contains("Counting <count1>", Do());
        Do("wait 10");
        Assert.False(Rival.isKnocked);
        // After 10 s the rival is back up with health above zero.
        Assert.True(Rival.health > 0);

        Rival.transform.localPosition = new Vector3(-400, 0, 0);
        Do("press Left", "wait 6");
        // With the rival at x = −400, walking left for 6 s leaves the player at x = −200, 200
        // units short of the rival.
        Assert.Equal(-200, Player.transform.position.x, 0.5f);
        Assert.Matches("PlayerArmature x=-200 standing", Do("release Left", "wait 1"));
        Assert.Matches("PlayerArmature x=\\d+ standing", Do("press Right", "wait 5", "release Right", "wait 1"));
    }

    [Fact]
    public void ChargeIsCappedByEnergy()
    {
        Launch();
        Player.isCharging = true;
        Player.energy = 7;
        Do("wait 0.5");
        // At 7 energy no charge builds. At 15.5 energy, 0.5 s gives 400 charge, and at 20 energy
        // one more second reaches 800.
        Assert.Equal(0, Player.charge);
        Player.energy = 15.5f;
        Do("wait 0.5");
        Assert.Equal(400, Player.charge);
        Player.energy = 20;
        Do("wait 1");
        Assert.Equal(800, Player.charge);
    }

    [Fact]
    public void ATripleComboFallsBackToADoubleUnder17EnergyAndNeedsAt9_AHitHeldPastItsAnimationCanFollowAtOnce()
    {
        Launch();
        StartFight(0);
        Rival.GetComponent<Rival>().enabled = false;
        // Each tuple is (energy before, energy after). At 20 energy the triple costs 17 and leaves
        // 3. At 12 it falls back to a double costing 9 and leaves 3. At 8 nothing is spent.
        foreach ((float energy, float left) in new[] { (20f, 3f), (12f, 3f), (8f, 8f) })
        {
            Player.energy = energy;
            // Cleared before each try so the combo call does not see the previous attack as still
            // running.
            Player.isAttacking = false;
            Player.BoxerMoveCombo(false, 3);
            Assert.Equal(left, Player.energy);
        }

        // A's release and the next press arrive in one frame, with no frame between them.
        Do("wait 0.6");
        for (int i = 0; i < 6; i++)
        {
            Player.energy = 6;
            // Each press costs 2 of the 6 energy. The press comes 0.6 s into the previous hold, in
            // the same frame as the release, and must still be accepted on all six rounds.
            LevelManager.Instance.player.Attack();
            Assert.Equal(4, Player.energy);
            Do("wait 0.6");
            LevelManager.Instance.player.ReleaseAttack();
        }
    }

    [Fact]
    public void TheRivalRunsEachQueuedMoveOnce_RetreatsWithinReach_AndWalksOneWalkAtATime()
    {
        Launch();
        StartFight(0);
        Rival.transform.localPosition = new Vector3(200, 0, 0);
        // The queued moves are an uppercut, two left walks and a block entry.
        Rival.GetComponent<Rival>().behavData = new BehavData { moves = new Queue<Move>(new[] { new Move(MoveType.Upper, 0), new Move(MoveType.WalkLeft, 0), new Move(MoveType.WalkLeft, 0.5f), new Move(MoveType.EnterBlock, 5) }) };
        Do("wait 0.1");
        // After 0.1 s the uppercut has scored exactly one hit. After 1 s in total the rival has
        // gone from x = 200 to about −95.
        Assert.Equal(1, Rival.hitsScore);
        Do("wait 0.9");
        Assert.Equal(-95, Rival.transform.position.x, 10f);
    }

    [Fact]
    public void TheShopAndTheClubRefuseTooFewCoins()
    {
        Launch("coins=299");
        GameManager game = GameManager.Instance;
        game.boxerStats[2] = 6;
        game.BuyStat(2);
        // At 299 coins neither the stat purchase nor the unlock goes through.
        Assert.Equal(new[] { 299, 6 }, new[] { game.Coins, game.boxerStats[2] });
        game.UnlockTournament(1);
        Assert.False(game.isUnlockedTournaments[1]);
        game.Coins = 300;
        game.UnlockTournament(1);
        Assert.True(game.isUnlockedTournaments[1]);
        // Exactly 300 coins unlocks tournament 1, and the balance still reads 300 afterwards.
        Assert.Equal(300, game.Coins);
    }

    [Fact]
    public void TheWinnerHasHealthAndAsManyHitsOrKnockedTheRivalOut()
    {
        foreach ((bool playerHits, string result) in new[] { (true, "You win"), (false, "You lose") })
        {
            Launch();
            StartFight(0);
            LevelManager.Instance.IsPaused = true;
            Rival.transform.localPosition = new Vector3(200, 0, 0);
            // The boxer that is knocked out holds 5 hits against the winner's 0, so the knockout
            // decides the result, not the hit count.
            Character knockedOut = playerHits ? Rival : Player;
            knockedOut.hitsScore = 5;
            knockedOut.health = 1;
            LevelManager.Instance.damageOtherBoxer(LevelManager.Instance.getOtherBoxer(knockedOut), 1, false);
            Assert.Contains("WonLose: \"" + result + "\"", Do("wait 1.5"));
        }

        foreach ((int rivalHits, string result) in new[] { (3, "You lose"), (2, "You win") })
        {
            Launch();
            StartFight(0);
            Rival.GetComponent<Rival>().enabled = false;
            Player.hitsScore = 2;
            Rival.hitsScore = rivalHits;
            // After 61 s the fight ends on hits. Rival 3 against player 2 is a loss, and a 2–2 tie
            // counts as the player's win. Either way all WinStrikes entries read 0.
            Assert.Contains("WonLose: \"" + result + "\"", Do("wait 61"));
            Assert.Equal(new[] { 0, 0, 0 }, GameManager.Instance.WinStrikes);
        }
    }

    [Fact]
    public void APayoutOfWinAndLoss()
    {
        Launch();
        LevelManager.Instance.fightMoney = 500;
        Player.hitsLanded = 11;
        Player.hitsBlocked = 4;
        Player.combosLanded = 2;
        Player.knockedDownNum = 1;
        UIManager.Instance.EndGame(Player, true);
        // A win pays 39 coins on top of the 500 fightMoney.
        Assert.Equal(539, GameManager.Instance.Coins);
        UIManager.Instance.EndGame(Player, false);
        // A loss pays 5 + 4 + 2 + 1 = 12, and the screen shows "+12$" as the total.
        Assert.Equal(539 + 5 + 4 + 2 + 1, GameManager.Instance.Coins);
        Assert.Equal("Total: \"+12$\"", Line(Do("wait 1"), "Total"));
    }

    [Fact]
    public void TrophiesComeAt10WinsForClubAndChampionshipAnd30ForTournament()
    {
        Launch();
        GameManager game = GameManager.Instance;
        for (int i = 0; i < 29; i++)
        {
            game.AddWinStrike(1);
        }
        Assert.False(game.TrophyWon);
        // The 30th win in tournament 1 gives the trophy. It also sets coins to 5000, advances the
        // season to 2 and resets the strike to 0.
        game.AddWinStrike(1);
        Assert.True(game.TrophyWon);
        Assert.Equal(new[] { 5000, 1, 2, 0 }, new[] { game.Coins, game.TrophiesNum[1], game.Seasons[1], game.WinStrikes[1] });
        for (int i = 0; i < 10; i++)
        {
            game.AddWinStrike(2);
        }
        // Ten wins in tournament 2 add 2000 coins and one trophy, and the strike, trophy and
        // season are also read back from saved data.
        Assert.Equal(new[] { 7000, 1 }, new[] { game.Coins, game.TrophiesNum[2] });
        Assert.Equal(new[] { "0", "1", "2" }, new[] { Saved("strike_2"), Saved("trophy_2"), Saved("season2") });
    }

    [Fact]
    public void AChampionshipLossRestartsTheFiveHourCountdown()
    {
        Launch("");
        StartFight(3);
        Rival.GetComponent<Rival>().enabled = false;
        Rival.hitsScore = 1;
        string screen = Do("wait 61");
        Assert.Contains("WonLose: \"You lose\"", screen);
        // A championship loss stops the ambience, and Escape then brings up no pause screen.
        Assert.Equal("Ambience: ambience stopped", Line(screen, "Ambience"));
        Assert.DoesNotContain("PauseScreen", Do("key Escape"));
        Assert.Equal(DateTime.Now.Year.ToString(), Saved("lastYear"));
        screen = Do("tap Claim", "tap Tournaments");
        Assert.Equal("Play3 [button, off]", Line(screen, "Play3"));
        // After claiming, Play3 is off, and the countdown shows just under 5 hours, from 4:59:50
        // to 4:59:59.
        Assert.Matches("Strike: \"Unlocked in 4:59:5\\d\"", screen);
    }

    [Fact]
    public void TheLocalizedTextsComeInTheChosenLanguage()
    {
        LocalizationManager.i.init("German");
        Assert.Equal("Spielen", LocalizationManager.i.GetText("PLAY"));
        // An unknown key returns an empty string rather than throwing.
        Assert.Equal("", LocalizationManager.i.GetText("NO_SUCH_KEY"));
        // Switching back to English leaves the shared LocalizationManager in English.
        LocalizationManager.i.init("English");
    }
}
