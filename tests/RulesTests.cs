/*
 * Checks game rules on fresh objects from the EngineTest host. These cover platform amounts, level
 * balance read from a level list or generated past it, perfect-jump labels, the wallet, login
 * streaks, controller instances read during setup, and a named timer. Several tests write
 * PlayerPrefs directly to set up their case.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RulesTests : EngineTest
{
    [Fact]
    public void LevelDataHandsOutTheRemainderThenNothing()
    {
        // gameLength 30 is handed out across requests: 25 leaves 5, a request for 10 gets only
        // those 5, and the next request gets 0.
        var level = new LevelData { gameLength = 30 };
        Assert.Equal(25, level.GetPlatformAmount(25));
        Assert.Equal(5, level.GetPlatformAmount(10));
        Assert.Equal(0, level.GetPlatformAmount(10));
    }

    BalanceController BalanceAtLevel(int level)
    {
        // The level is stored before the controller is activated. The list has two entries, so
        // levels 0 and 1 are listed, and 2 and up lie past the list.
        PlayerPrefs.SetInt("levelNumber", level);
        var data = Make<DataController>();
        data.levelDataList = new[]
        {
            new LevelData { gameLength = 12, branchIndexes = new[] { 4 }, jumpsRange = 0.3f, hasLevelKey = false },
            new LevelData { gameLength = 40, branchIndexes = new int[0], randomSet = true }
        };
        var balance = Make<BalanceController>();
        balance._dataController = data;
        balance.gameObject.SetActive(true);
        return balance;
    }

    [Fact]
    public void BalanceReadsListedLevelsAndGeneratesPastTheList()
    {
        var listed = BalanceAtLevel(0);
        Assert.Equal(12, listed.gameLength);
        Assert.Equal(new[] { 4 }, listed.branchIndexes);
        Assert.Equal(0.3f, listed.jumpsRange);
        Assert.False(listed.hasLevelKey);

        // Level 1 is the last listed and has randomSet. Across ten seeds its length stays 40 and
        // its color must stay within 0 to 3.
        for (int seed = 0; seed < 10; seed++)
        {
            EngineHost.Reset();
            UnityEngine.Random.InitState(seed);
            var last = BalanceAtLevel(1);
            Assert.Equal(40, last.gameLength);
            Assert.InRange(last.levelColor, 0, 3);
        }

        // Levels past the list need a length of 25 to 29 and a first branch index of 5 to 14. They
        // carry a level key only when divisible by 3, which here means level 3 only.
        foreach (var level in new[] { 2, 3, 4 })
        {
            EngineHost.Reset();
            var generated = BalanceAtLevel(level);
            Assert.InRange(generated.gameLength, 25, 29);
            Assert.InRange(generated.branchIndexes[0], 5, 14);
            Assert.Equal(level % 3 == 0, generated.hasLevelKey);
        }
    }

    [Fact]
    public void PerfectJumpTextBands()
    {
        var balance = BalanceAtLevel(0);
        // Smaller values earn better words: 0.017 is Insane, 0.05 is Awesome and 0.2 is Good.
        Assert.Equal("Insane", balance.GetPerfectJumpText(0.017f));
        Assert.Equal("Awesome", balance.GetPerfectJumpText(0.05f));
        Assert.Equal("Good", balance.GetPerfectJumpText(0.2f));
    }

    [Fact]
    public void WalletAddsAndRefusesToGoBelowZero()
    {
        var wallet = WalletManager.Instance;
        wallet.AddCurrency(10);
        // A negative add leaves the balance at 10. A decrease larger than the balance, or of a
        // negative amount, returns false and changes nothing.
        wallet.AddCurrency(-5);
        Assert.Equal(10, DataManager.Instance.GetCrystal());
        Assert.False(wallet.DecreaseCurrency(15));
        Assert.False(wallet.DecreaseCurrency(-3));
        Assert.Equal(10, DataManager.Instance.GetCrystal());
        Assert.True(wallet.DecreaseCurrency(4));
        Assert.Equal(6, DataManager.Instance.GetCrystal());
        Assert.Equal(6, wallet.Currency);
    }

    static bool StreakFrom(DateTime lastOpened)
    {
        // Written with the invariant culture, the same culture the read-back below parses with.
        PlayerPrefs.SetString("lastOpenedDate", lastOpened.ToString(CultureInfo.InvariantCulture));
        return UserData.CheckLogin2DaysInARow();
    }

    [Fact]
    public void StreakCountsYesterdayOnly()
    {
        // Only yesterday counts, and that call rewrites the stored date to today. Today, three
        // days ago, and yesterday shifted back a month or a year all fail.
        Assert.True(StreakFrom(DateTime.Now.AddDays(-1)));
        Assert.Equal(DateTime.Today, Convert.ToDateTime(PlayerPrefs.GetString("lastOpenedDate"), CultureInfo.InvariantCulture).Date);
        Assert.False(StreakFrom(DateTime.Now));
        Assert.False(StreakFrom(DateTime.Now.AddDays(-3)));
        Assert.False(StreakFrom(DateTime.Now.AddDays(-1).AddMonths(-1)));
        Assert.False(StreakFrom(DateTime.Now.AddDays(-1).AddYears(-1)));

        // With daysIndex cleared, a login yesterday is expected to save a run of 1.
        UserData.daysIndex = 0;
        PlayerPrefs.SetString("lastOpenedDate", DateTime.Now.AddDays(-1).ToString(CultureInfo.InvariantCulture));
        Assert.True(UserData.CheckLogin7DaysInARow());
        Assert.Equal(1, PlayerPrefs.GetInt("DaysLoginInARow"));
    }

    /// <summary>Other scripts' Awakes may read a controller before its own Awake runs.</summary>
    [Fact]
    public void ControllersReadBeforeTheirAwakeStay()
    {
        Component[] read = null;
        EngineHost.RegisterScene(1, "Game", () =>
        {
            var data = new GameObject("DataController").AddComponent<DataController>();
            data.levelDataList = new[] { new LevelData { branchIndexes = new[] { 0 } } };
            new GameObject("BalanceController").AddComponent<BalanceController>()._dataController = data;
            new GameObject("MapController").AddComponent<MapController>();
            var dataManager = new GameObject("DataManager").AddComponent<DataManager>();
            new GameObject("GameController").AddComponent<GameController>();
            new GameObject("WalletManager").AddComponent<WalletManager>();
            // Each Instance is read right after AddComponent, inside the scene setup. After one
            // step, none of them may test false under Unity's destroyed-object check.
            read = new Component[] { dataManager, GameController.Instance, WalletManager.Instance, BalanceController.Instance, MapController.Instance };
        });
        SceneManager.LoadScene(1);
        EngineHost.Step(1f / 60);
        Assert.All(read, c => Assert.True(c));
    }

    [Fact]
    public void TimeTrackerKeepsTheEndTimeUnderItsName()
    {
        // SetTime(3) stores an end time under ChestTimer, and a new tracker with that name reads
        // it back. It is not ended and has 179 to 180 minutes left, so 3 is taken as hours. A name
        // never set reads as ended.
        new TimeTracker("ChestTimer").SetTime(3);
        var again = new TimeTracker("ChestTimer");
        Assert.False(again.TimeEnded);
        Assert.InRange(again.TimeUntilSave.TotalMinutes, 179, 180);
        Assert.True(new TimeTracker("Other").TimeEnded);
    }
}
