/*
 * Drives the start screen (scene 0) through scripted input and checks the result in label texts,
 * animator states, `GameSystem` statics and `PlayerPrefs`. Each test starts with `Boot`, which
 * takes save entries as "Key=Value" strings or `Played`. It then acts with `Commands.Press`,
 * `Drag`, `Wait` and `Key`, and reads back through `Text`, `State`, `Get` and `GameObject.Find`.
 * Tests share no state beyond what each boot sets up.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1 to 11 of JOBS.md: the start screen, scene 0.</summary>
public class StartScreenJobs : GameTest
{
    [Fact]
    public void OpenTheGame_LoadsTheSaveAndHidesTheShopUntilTheFirstRun()
    {
        // The save holds RotaryTimes=2, yet the test expects 5 spins at start, so the stored count
        // is not what the start screen shows.
        Boot("Coins=120", "RotaryTimes=2", "Ranking000=30");
        Assert.Equal("120", Text("Canvas/Coins/Text"));
        Assert.Equal(30, GameSystem.score_ranking[0]);
        Assert.Equal(5, GameSystem.rotaryTimes);
        Assert.False(GameObject.Find("Canvas/Shoping").activeSelf);
        Assert.False(GameObject.Find("Canvas/Rotary").activeSelf);
        Assert.False(GameObject.Find("Canvas/DoubleCoins").activeSelf);

        // A save with Teach000=False reveals the shop and moves the tutorial animator to Teach003.
        Boot("Teach000=False");
        Assert.True(GameObject.Find("Canvas/Shoping").activeSelf);
        Assert.Equal("Teach003", State("Canvas/Teach"));
        Assert.False(GameSystem.should_teach[1]);
    }

    [Fact]
    public void StartGame_GoesStraightToPlayOnTheFirstRunAndOpensTheModeMenuAfter()
    {
        Boot();
        // With no save entries, StartGame skips the mode menu and loads scene 1 in Normal mode.
        Commands.Press("StartGame");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(EGameMode.Normal, GameSystem.gameMode);

        // After `Played`, the same button stays in scene 0 and opens the ChooseMode submenu
        // instead.
        Boot(Played);
        Commands.Press("StartGame");
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal("OpenSonMenu", State("Canvas/ChooseMode"));
    }

    [Fact]
    public void ChooseMode_UnlocksWithItemsThenStartsThatMode()
    {
        // The lock label reads have/need as "(99/99)". Unlocking mode 2 takes 99 of item 3 and 99
        // of item 4, leaving 99 → 0 and 100 → 1.
        Boot("Teach000=False", "ItemHaveNumber003=99", "ItemHaveNumber004=100");
        Assert.Equal("未解锁", Text("Canvas/ChooseMode/Mode0 (2)/Record"));
        Assert.Equal("(99/99)", Text("Canvas/ChooseMode/Mode0 (2)/Lock/Item1/Text"));

        Commands.Press("ChooseMode", "2");
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal(new[] { 0, 1 }, new[] { GameSystem.item_haveNum[3], GameSystem.item_haveNum[4] });
        Assert.Equal("新模式解锁成功！", Text("Canvas/Bubble/Text02"));
        Assert.Equal("无记录", Text("Canvas/ChooseMode/Mode0 (2)/Record"));
        Assert.False(GameObject.Find("Canvas/ChooseMode/Mode0 (2)/Lock").activeSelf);

        // The first press of a locked mode only unlocks it. The second press starts it, and mode
        // index 2 is Ice.
        Commands.Press("ChooseMode", "2");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(EGameMode.Ice, GameSystem.gameMode);

        // The unlock is saved: leaving the run by Home does not give the items back.
        Commands.Wait(10);
        // Items stay spent after Home, so the unlock was written to the save rather than held for
        // the run.
        Commands.Press("Home");
        Assert.Equal(new[] { 0, 1 }, new[] { GameSystem.item_haveNum[3], GameSystem.item_haveNum[4] });
    }

    [Fact]
    public void Shop_BuysAndSellsItems()
    {
        // Start with 200 coins. Item 2 (蜘蛛网) costs 40 to buy and sells for 10.
        Boot("Teach000=False", "Coins=200");
        Commands.Press("OpenOrCloseMenu");
        Assert.Equal("OpenShopMenu", State("Canvas/Shoping"));
        // The page label goes to "2/2" on true, and false returns to the first page, where item 2
        // sits.
        Commands.Press("ShowNextPage", "true");
        Assert.Equal("2/2", Text("Canvas/Shoping/Page/Text"));
        Commands.Press("ShowNextPage", "false");
        Commands.Press("TouchItem", "2");
        Assert.Equal("蜘蛛网", Text("Canvas/BuyMenu/Son/Name"));
        Assert.Equal("购买:     40\n出售:     10", Text("Canvas/BuyMenu/Son/SellText"));

        Commands.Press("OpenNumUI", "true");
        // The shown cost is 120, meaning a quantity of 3 at 40 each. Buying leaves 200 − 120 = 80
        // coins and 3 owned.
        Commands.Press("ChangeItemNum", "2");
        Assert.Equal("120", Text("Canvas/BuyMenu/Son/NumUI/Coin/Text"));
        Commands.Press("Ok_to_BuyorSell");
        Assert.Equal(80, GameSystem.coins);
        Assert.Equal(3, GameSystem.item_haveNum[2]);
        Assert.Equal("X3", Text("Canvas/Bubble/Item/Num"));
        Assert.Equal("已拥有：3", Text("Canvas/BuyMenu/Son/HaveNumber"));

        // Switching the number panel to selling sells one: coins go 80 + 10 = 90 and ownership
        // drops 3 → 2.
        Commands.Press("OpenNumUI", "false");
        Commands.Press("Ok_to_BuyorSell");
        Assert.Equal(90, GameSystem.coins);
        Assert.Equal(2, GameSystem.item_haveNum[2]);
        Assert.Equal("成功出售", Text("Canvas/Bubble/Text01"));

        // Closing the buy menu also hides the shop's shade panel.
        Commands.Press("CloseBuyMenu");
        Assert.Equal("CloseSonMenu", State("Canvas/BuyMenu"));
        Assert.False(GameObject.Find("Canvas/ShopPanel").activeSelf);
    }

    [Fact]
    public void LuckyWheel_AFastDragSpinsAndGrantsThePrize()
    {
        Boot(Played);
        Commands.Press("OpenRotary");
        int coins = GameSystem.coins, items = GameSystem.item_haveNum.Sum();

        // A drag that starts off the wheel's centre neither spins nor grants anything.
        Commands.Drag(270, 800, 470, 800, 5);
        Assert.False(Rotary.start_rotate);
        Assert.Equal(coins, GameSystem.coins);
        Assert.Equal(items, GameSystem.item_haveNum.Sum());

        // The same 200 px drag in 5 steps along y = 480 spins the wheel. 400 waits let it stop,
        // use one spin (5 → 4) and show the prize bubble.
        Commands.Drag(270, 480, 470, 480, 5);
        Assert.True(Rotary.start_rotate);
        Commands.Wait(400);
        Assert.False(Rotary.start_rotate);
        Assert.Equal(4, GameSystem.rotaryTimes);
        Assert.Equal("X4", Text("Canvas/RotaryMenu/Son/RotaryTimes/Text"));
        Assert.Equal("恭喜获得", Text("Canvas/Bubble/Text01"));
        Assert.True(GameSystem.coins > coins || GameSystem.item_haveNum.Sum() > items);

        // A slow 10 px drag over 20 steps raises the "大力旋转" warning and leaves the spin count at
        // 4.
        Commands.Drag(270, 480, 280, 480, 20);
        Assert.Equal("大力旋转", Text("Canvas/WarningInfor/Son/Title"));
        Assert.Equal(4, GameSystem.rotaryTimes);
    }

    [Fact]
    public void Ranking_ShowsTheTopFiveWithNewRecordsHighlightedOnce()
    {
        Boot("Ranking000=30", "Ranking001=10");
        StartRun();
        // The best layer is read right after the jump. The loop then waits up to 1500 frames for
        // the run to reach Over.
        JumpTo(Reachable(0).transform.position);
        int layer = Player.MaxLayer;
        for (int i = 0; i < 1500 && GameSystem.now_state != EGameState.Over; i++) Commands.Wait(1);
        Commands.Press("Home");
        Assert.Equal("GetRank", State("Canvas/Ranking"));

        Commands.Press("OpenRanking");
        // The two saved scores stay blue, and the new third entry is picked out in #CD661D.
        Assert.Equal("Ranking\n<color=#0000FF>1</color>\n<color=#0000FF>2</color>\n<color=#CD661D>3</color>",
            Text("Canvas/RankingMenu/Ranking"));
        Assert.Equal($"Score\n<color=#0000FF>30</color>\n<color=#0000FF>10</color>\n<color=#CD661D>{layer}</color>",
            Text("Canvas/RankingMenu/Score"));
        Assert.Equal("OpenMenu", State("Canvas/RankingMenu"));
        // Opening the ranking clears the highlight, resetting the animator to Null and emptying
        // `newRanking`, so a new record shows once.
        Assert.Equal("Null", State("Canvas/Ranking"));
        Assert.Empty(GameSystem.newRanking);
    }

    [Fact]
    public void Settings_ToggleMusicAndSoundsAndAreSaved()
    {
        Boot(Played);
        Commands.Press("OpenSetting");
        Assert.Equal("OpenMenu", State("Canvas/SettingMenu"));
        // Each toggle mutes its AudioSource and swaps the button sprite. Sound controls the camera
        // and Video controls the Canvas.
        Commands.Press("OpenSound");
        Assert.True(Get<AudioSource>("Main Camera").mute);
        Assert.Equal("music1", Get<UnityEngine.UI.Image>("Canvas/SettingMenu/Sound").sprite.name);
        Commands.Press("OpenVideo");
        Assert.True(Get<AudioSource>("Canvas").mute);
        Assert.Equal("music1", Get<UnityEngine.UI.Image>("Canvas/SettingMenu/Video").sprite.name);
        // The Home key writes both settings as the strings "False", and `Reboot` restores the
        // mutes from them.
        Commands.Key(KeyCode.Home);
        Assert.Equal("False", PlayerPrefs.GetString("Sound"));
        Assert.Equal("False", PlayerPrefs.GetString("Video"));
        Reboot();
        Assert.True(Get<AudioSource>("Main Camera").mute);
        Assert.True(Get<AudioSource>("Canvas").mute);
    }

    [Fact]
    public void Menus_OpenAndCloseTheWarningFirst()
    {
        Boot(Played);
        // Opening a menu also shows the shade panel, and closing it hides it again.
        Commands.Press("OpenInforMenu");
        Assert.Equal("OpenMenu", State("Canvas/InforMenu"));
        Assert.True(GameObject.Find("Canvas/Panel").activeSelf);
        Commands.Press("CloseMenu");
        Assert.Equal("CloseMenu", State("Canvas/InforMenu"));
        Assert.False(GameObject.Find("Canvas/Panel").activeSelf);

        Commands.Press("OpenLevelMenu");
        Assert.Equal("OpenMenu", State("Canvas/LevelUpMenu"));
        // With the coin change in place, the first CloseMenu closes only the warning and the level
        // menu stays open until a second press.
        GameSystem.AddCoin(-1);
        Commands.Press("CloseMenu");
        Assert.Equal("CloseSonMenu", State("Canvas/WarningInfor"));
        Assert.Equal("OpenMenu", State("Canvas/LevelUpMenu"));
        Commands.Press("CloseMenu");
        Assert.Equal("CloseMenu", State("Canvas/LevelUpMenu"));
    }

    [Fact]
    public void Quit_TheDialogAndEscapeSaveAndEndTheGame()
    {
        Boot(Played);
        Commands.Press("OpenQuitMenu");
        Assert.Equal("OpenSonMenu", State("Canvas/SureQuit"));
        Commands.Press("CloseQuitMenu");
        Assert.Equal("CloseSonMenu", State("Canvas/SureQuit"));
        Assert.False(Application.quitRequested);

        GameSystem.coins = 33;
        // The first Escape opens the quit dialog, and the second quits after saving the coins
        // (33).
        Commands.Key(KeyCode.Escape);
        Assert.Equal("OpenSonMenu", State("Canvas/SureQuit"));
        Commands.Key(KeyCode.Escape);
        Assert.True(Application.quitRequested);
        Assert.Equal(33, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void DoubleCoinsAd_AddsFifteenMinutesAndHidesTheButtonFromForty()
    {
        Boot(Played);
        // Each ad adds 15 minutes. Only one wait has passed, so about 14.9 to 15 minutes remain
        // and the label reads 00:14.
        Commands.Press("Ad_getDoubleCoins");
        Commands.Wait(1);
        double left = (GameStartScence.double_endTime - DateTime.Now).TotalMinutes;
        Assert.InRange(left, 14.9, 15);
        Assert.StartsWith("00:14:", Text("Canvas/DoubleCoins/Text"));
        // At 30 minutes the button still shows. The third ad reaches 45, which is past 40, so the
        // button hides.
        Commands.Press("Ad_getDoubleCoins");
        Commands.Wait(1);
        Assert.True(GameObject.Find("Canvas/DoubleCoins/Button").activeSelf);
        Commands.Press("Ad_getDoubleCoins");
        Commands.Wait(1);
        Assert.InRange((GameStartScence.double_endTime - DateTime.Now).TotalMinutes, 44.9, 45);
        Assert.False(GameObject.Find("Canvas/DoubleCoins/Button").activeSelf);
    }

    [Fact]
    public void RotaryAd_GivesOneMoreSpin()
    {
        Boot(Played);
        // The ad raises spins from 5 to 6, and waiting does not change the count.
        Commands.Press("Ad_getRotaryTimes");
        Assert.Equal(6, GameSystem.rotaryTimes);
        Assert.Equal("X6", Text("Canvas/RotaryMenu/Son/RotaryTimes/Text"));
        Commands.Wait(5);
        Assert.Equal(6, GameSystem.rotaryTimes);
    }
}
