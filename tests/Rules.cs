using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class Rules : GameTest
{
    [Fact]
    public void AddNewRanking_InsertsIntoTheTopFiveAndShiftsTheNewMarks()
    {
        Boot("Ranking000=50", "Ranking001=40", "Ranking002=30", "Ranking003=20", "Ranking004=10");
        // A mark at index 1 lies above the insert point and must stay 1.
        GameSystem.newRanking.Add(1);
        // 35 goes in at index 2, and that index is added as a new mark.
        GameSystem.AddNewRanking(35);
        Assert.Equal(new[] { 50, 40, 35, 30, 20, 10 }, GameSystem.score_ranking);
        Assert.Equal(new[] { 1, 2 }, GameSystem.newRanking);
        // A tie goes below the equal score. This 40 lands at index 2, which moves the old mark 2
        // to 3 while 1 stays.
        GameSystem.AddNewRanking(40);
        Assert.Equal(new[] { 50, 40, 40, 35, 30, 20 }, GameSystem.score_ranking);
        Assert.Equal(new[] { 2, 3, 1 }, GameSystem.newRanking);

        // Scores under the lowest kept, 20, neither enter nor get marked.
        GameSystem.AddNewRanking(5);
        GameSystem.AddNewRanking(0);
        Assert.Equal(new[] { 50, 40, 40, 35, 30, 20 }, GameSystem.score_ranking);
        Assert.Equal(3, GameSystem.newRanking.Count);
        // The mode record is 40, the best score added, not the saved 50.
        Assert.Equal(40, GameSystem.mode_recorde[0]);
    }

    [Fact]
    public void AddCoin_RefusesToGoBelowZero()
    {
        Boot(Played.Append("Coins=10").ToArray());
        // Going to -1 is refused with a warning and no change, while reaching exactly 0 is
        // allowed.
        Assert.False(GameSystem.AddCoin(-11));
        Assert.Equal(10, GameSystem.coins);
        Assert.Equal("金币不足", Text("Canvas/WarningInfor/Son/Title"));
        Assert.True(GameSystem.AddCoin(-10));
        Assert.Equal("0", Text("Canvas/Coins/Text"));
    }

    [Fact]
    public void GameOver_PaysLayersOverTenRoundedAndDoubledInTheWindow()
    {
        Boot();
        StartRun();
        Assert.False(GameObject.Find("Canvas/GameOverImage/GetCoin/Double").activeSelf);
        // Pay is MaxLayer / 10 rounded. 45 pays 5 and 44 pays 4. 47 pays 5, doubled to 10 in the
        // window, so the total is 5 + 4 + 10 = 19.
        Player.MaxLayer = 45;
        GameSystem.getItemID.AddRange(new[] { 2, 5 });
        GameSystem.GetItemNumber.AddRange(new[] { 1, 3 });
        GameSystem.GameOver();
        Assert.Equal(5, GameSystem.coins);
        Assert.Equal("X5", Text("Canvas/GameOverImage/GetCoin/Image/Text"));
        // Icons fill from the first slot. Item 5, second in the list, shows in icon (1) with its
        // count 3, and the slot after it is hidden.
        Assert.Equal("item5", Get<UnityEngine.UI.Image>("Canvas/GameOverImage/allGetItem/icon (1)").sprite.name);
        Assert.Equal("X3", Text("Canvas/GameOverImage/allGetItem/icon (1)/Text"));
        Assert.False(GameObject.Find("Canvas/GameOverImage/allGetItem/icon (2)").activeSelf);
        // GameOver clears the run's pickups.
        Assert.Empty(GameSystem.getItemID);

        Commands.Press("Restart");
        Commands.Wait(120);
        Player.MaxLayer = 44;
        GameSystem.GameOver();
        Assert.Equal(9, GameSystem.coins);

        // The double window is read at restart, where its sign shows.
        GameStartScence.double_endTime = DateTime.Now.AddMinutes(1);
        Commands.Press("Restart");
        Assert.True(GameObject.Find("Canvas/GameOverImage/GetCoin/Double").activeSelf);
        Commands.Wait(120);
        Player.MaxLayer = 47;
        GameSystem.GameOver();
        Assert.Equal(19, GameSystem.coins);
        // The coin total is saved at once.
        Assert.Equal(19, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void ChooseMode_UnlocksOnlyWhenEveryItemSuffices()
    {
        Boot("Teach000=False", "ItemHaveNumber003=99", "ItemHaveNumber004=98");
        // Item 4 is one short, 98 of 99, so nothing is taken, not even from item 3, which
        // suffices.
        Commands.Press("ChooseMode", "2");
        Assert.Empty(GameSystem.unLockMode);
        Assert.Equal(new[] { 99, 98 }, new[] { GameSystem.item_haveNum[3], GameSystem.item_haveNum[4] });
        Assert.Equal("无法解锁", Text("Canvas/WarningInfor/Son/Title"));
        Assert.Equal("( 98/99 )", Text("Canvas/WarningInfor/Son/NeedItem002/Text"));
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void Shop_PricesItemZeroByCountAndKeepsLimitsAndOwnedCounts()
    {
        Boot("Teach000=False", "Coins=1000", "ItemHaveNumber000=2");
        Commands.Press("TouchItem", "0");
        Assert.Equal("目前胃量：60", Text("Canvas/BuyMenu/Son/HaveNumber"));
        Assert.False(GameObject.Find("Canvas/BuyMenu/Son/Sell").activeSelf);
        Commands.Press("OpenNumUI", "true");
        Commands.Press("ChangeItemNum", "3");
        // Item 0's price depends on how many are owned. This buy costs 160, and the next price
        // quoted is 320.
        Assert.Equal("160", Text("Canvas/BuyMenu/Son/NumUI/Coin/Text"));
        Commands.Press("Ok_to_BuyorSell");
        Assert.Equal(840, GameSystem.coins);
        Assert.Equal(320, ShopMenu.item_values[0]);

        Commands.Press("TouchItem", "5");
        Commands.Press("OpenNumUI", "true");
        Commands.Press("ChangeItemNum", "1");
        Commands.Press("Ok_to_BuyorSell");
        // Two of item 5 give two spins, taking the count from 5 to 7.
        Assert.Equal(2, GameSystem.item_haveNum[5]);
        Assert.Equal(7, GameSystem.rotaryTimes);

        // Selling more than is owned fails and pays nothing.
        Commands.Press("TouchItem", "3");
        Commands.Press("OpenNumUI", "false");
        Commands.Press("Ok_to_BuyorSell");
        Assert.Equal("出售失败", Text("Canvas/Bubble/Text02"));
        // 760 is 840 less 80 for the two of item 5; the failed sale leaves the coins alone.
        Assert.Equal(760, GameSystem.coins);

        Boot("Teach000=False", "Coins=100000", "ItemHaveNumber000=5");
        Commands.Press("TouchItem", "0");
        Commands.Press("OpenNumUI", "true");
        Commands.Press("Ok_to_BuyorSell");
        Assert.Equal("物品达到上限", Text("Canvas/Bubble/Text02"));
        // Five of item 0 is the cap.
        Assert.Equal(5, GameSystem.item_haveNum[0]);
    }

    [Fact]
    public void Wheel_GrantsThePrizeOfTheSlotItStopsOn()
    {
        for (int seed = 0; seed < 6; seed++)
        {
            Boot(Played);
            UnityEngine.Random.InitState(seed);
            Commands.Press("OpenRotary");
            int coins = GameSystem.coins;
            int[] items = (int[])GameSystem.item_haveNum.Clone();
            // The drag's end height varies with the seed so each pass spins differently.
            Commands.Drag(270, 480, 470, 480 + 40 * (seed - 3), 5);
            Commands.Wait(400);
            float z = GameObject.Find("Canvas/RotaryMenu").transform.rotation.eulerAngles.z;
            // There are ten 36-degree slots counted back from 360; for example, z 72 gives (360 -
            // 72) / 36 = 8.
            int slot = (int)Math.Round((360 - z) / 36) % 10;
            int[] prize = Rotary.random_list[Rotary.show_item[slot]];
            // A positive id is an item. -1 pays the count in coins, and any other id pays 20 coins
            // a unit.
            if (prize[0] > 0) items[prize[0]] += prize[1];
            else coins += prize[0] == -1 ? prize[1] : 20 * prize[1];
            Assert.Equal(coins, GameSystem.coins);
            Assert.Equal(items, GameSystem.item_haveNum);
            Assert.Equal("X" + prize[1], Text("Canvas/Bubble/Item/Num"));
        }
    }

    [Fact]
    public void Wheel_WarnsWithoutSpins()
    {
        // A SaveDate of today keeps the saved 0 spins instead of a fresh day's 5.
        Boot("Teach000=False", "RotaryTimes=0", "SaveDate=" + DateTime.Now.Date.ToString("yy-MM-dd"));
        Commands.Press("OpenRotary");
        Commands.Drag(270, 480, 470, 480, 5);
        Assert.Equal("旋转次数不足", Text("Canvas/WarningInfor/Son/Title"));
        Assert.False(Rotary.start_rotate);
    }

    static void Recycle()
    {
        // This parks every shown platform at (-10, -10) and returns it to the pool, so the next
        // CreatePlatform calls start from an empty screen.
        foreach (var p in CreateLayer.showPlat) { p.SetPos(new Vector3(-10, -10, 0)); CreateLayer.usePlat.Add(p); }
        CreateLayer.showPlat.Clear();
    }

    [Fact]
    public void PlatformKinds_FollowTheTableAndMovingPlatformsComeAlone()
    {
        Boot();
        StartRun();
        var low = new System.Collections.Generic.List<EBarriers>();
        for (int i = 0; i < 40; i++)
        {
            Recycle();
            for (int layer = 1; layer <= 5; layer++) CreateLayer.CreatePlatform(layer);
            low.AddRange(CreateLayer.showPlat.Select(p => Barrier(p).barrier));
            Recycle();
            for (int layer = 50; layer <= 54; layer++) CreateLayer.CreatePlatform(layer);
            foreach (var layer in CreateLayer.showPlat.GroupBy(p => p.myLayer))
                if (layer.Any(p => Barrier(p).barrier == EBarriers.MovePlat)) Assert.Single(layer);
        }
        Assert.All(low, k => Assert.True(k == EBarriers.Normal || k == EBarriers.Spine));
        // Low layers hold only Normal and Spine, with Spine making up 8 to 22 percent of 40 draws
        // of five layers.
        Assert.InRange(low.Count(k => k == EBarriers.Spine) / (float)low.Count, .08f, .22f);

        // The movers' shared clock wraps at 12 s however long the run.
        Player.game_realTime = 30;
        Commands.Wait(1);
        // 30 s wraps to 6, plus one frame.
        Assert.InRange(Player.game_loopTime, 6, 6.1f);

        // The last buff came near layer 50; a restart lets buffs come again past layer 20.
        Commands.Press("Restart");
        Commands.Wait(1);
        // The search starts at layer 21, and a buff must show before layer 60.
        int buffLayer = 21;
        while (buffLayer < 60 && !CreateLayer.showFood.Any(f => f.GetComponent<SpriteRenderer>().sprite.name.StartsWith("buff")))
        {
            Recycle();
            CreateLayer.CreatePlatform(buffLayer++);
        }
        Assert.True(buffLayer < 60);
    }

    /// <summary>
    /// Counts the ice platforms in 200 draws of the given layer at column 2.
    /// </summary>
    static int Ice(int layer)
    {
        int ice = 0;
        var plat = CreateLayer.showPlat[0];
        for (int i = 0; i < 200; i++)
        {
            plat.SetPlat(layer, 2);
            if (Plat(plat) == "IcePlat") ice++;
        }
        return ice;
    }

    [Fact]
    public void IcePlatforms_ComeByModeAndHeight()
    {
        Boot("Teach000=False", "ModeUnlock002=True");
        StartRun();
        // In Normal mode there is no ice at 150, about 90 percent at 300, and 35 to 60 percent at
        // 420.
        Assert.Equal(0, Ice(150));
        Assert.InRange(Ice(300), 165, 195);
        Assert.InRange(Ice(420), 70, 120);
        Commands.Press("Home");
        Commands.Press("StartGame");
        Commands.Press("ChooseMode", "2");
        Commands.Wait(120);
        // In Ice mode, 20 to 40 percent come from layer 1, and about 90 percent by layer 120.
        Assert.InRange(Ice(1), 40, 80);
        Assert.InRange(Ice(120), 165, 195);
    }

    [Fact]
    public void SaveAndLoad_RoundTrip()
    {
        Boot(Played);
        GameSystem.coins = 77;
        GameSystem.item_haveNum[3] = 4;
        GameSystem.score_ranking[0] = 9;
        GameSystem.unLockMode.Add(EGameMode.Dark);
        GameSystem.mode_recorde[3] = 12;
        GameSystem.rotaryTimes = 3;
        Rotary.show_item[4] = 11;
        GameSystem.sound_isOpen = false;
        var end = new DateTime(2031, 5, 6, 7, 8, 9);
        GameStartScence.double_endTime = end;
        // Each field set above must survive a save and a reboot.
        GameSystem.SaveData();

        Reboot();
        Assert.Equal("77", Text("Canvas/Coins/Text"));
        Assert.Equal(4, GameSystem.item_haveNum[3]);
        Assert.Equal(9, GameSystem.score_ranking[0]);
        Assert.Equal(new[] { EGameMode.Dark }, GameSystem.unLockMode);
        Assert.Equal("记录：12", Text("Canvas/ChooseMode/Mode0 (3)/Record"));
        Assert.Equal(3, GameSystem.rotaryTimes);
        Assert.Equal(11, Rotary.show_item[4]);
        Assert.True(Get<AudioSource>("Main Camera").mute);
        Assert.Equal(end, GameStartScence.double_endTime);
        Assert.False(GameSystem.should_teach[0]);
    }

    [Fact]
    public void Hunger_SetsTheJumpPowerAndTheShieldBlocksHarm()
    {
        Boot("ItemHaveNumber000=8");
        StartRun();
        // Eight of item 0 give a maximum of 120.
        Assert.Equal(120, Player.maxHungryNum);
        // Jump power steps up with hunger, from .36 at 20 to .46 at 100.
        foreach (var (hunger, power) in new[] { (20f, .36f), (50f, .39f), (80f, .42f), (100f, .46f) })
        {
            Player.hungryNum = hunger;
            Commands.Wait(1);
            Assert.Equal(power, Player.maxJumpPower);
        }

        CreateLayer.CreatFood(EFood.buff_Shield, Hero.position + .25f * Vector3.up);
        Commands.Wait(1);
        // The shield takes the 28-point hit, so hunger stays at 100.
        Player.player.GetBarries(EBarriers.FSpider, 28);
        Assert.Equal(100, Player.hungryNum, 0);
        Commands.Wait(260);
        Player.hungryNum = 20;
        // With the shield gone after 260 frames, a 28-point hit on 20 hunger kills.
        Player.player.GetBarries(EBarriers.FSpider, 28);
        Assert.True(Player.isDead);
    }

    [Fact]
    public void Ground_IsSafeOnlyUpToLayerTwo()
    {
        Boot();
        StartRun();
        Vector3 hero = Screen(Hero.position);
        // The ground is a safe landing up to MaxLayer 2; at 3 it kills.
        Player.MaxLayer = 2;
        Commands.Drag(hero.x, hero.y, hero.x, hero.y - 100, 4);
        Commands.Wait(30);
        Assert.False(Player.isDead);
        Assert.Equal(-4.04f, Hero.position.y, 3);
        Player.MaxLayer = 3;
        Commands.Drag(hero.x, hero.y, hero.x, hero.y - 100, 4);
        Commands.Wait(30);
        Assert.True(Player.isDead);
    }

    [Fact]
    public void InterstitialAd_GrantsNoReward()
    {
        Boot(Played);
        Commands.Press("Ad_getDoubleCoins");
        var end = GameStartScence.double_endTime;
        StartRun();
        // Ad 2 must not extend the double window set by the other ad.
        ShowTGAd.ShowAd(2);
        Commands.Wait(2);
        Assert.Equal(end, GameStartScence.double_endTime);
    }
}
