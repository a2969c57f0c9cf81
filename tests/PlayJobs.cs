using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 12 to 19 of JOBS.md: a run in the play scene, scene 1.</summary>
public class PlayJobs : GameTest
{
    [Fact]
    public void ARun_AimsJumpsAndLandsOnAPlatformForItsLayer()
    {
        Boot();
        StartRun();
        Assert.Equal(EGameState.Play, GameSystem.now_state);
        Assert.Equal("Teach001", State("Canvas/Teach"));

        // Dragging down shows the preview dots; dragging upward cancels the jump.
        Vector3 hero = Screen(Hero.position);
        // A downward drag puts the first preview dot above the hero.
        Input.SetMouse(true, hero);
        Engine.Frame();
        Input.SetMouse(true, hero - 60 * Vector3.up);
        Engine.Frame();
        Assert.True(Player.all_poits[0].localPosition.y > Hero.position.y);
        // Moving back above the press point and letting go there must not launch, and the dots are
        // then parked at x -20.
        Input.SetMouse(true, hero + 60 * Vector3.up);
        Engine.Frame();
        Input.SetMouse(false, hero + 60 * Vector3.up);
        Engine.Frame();
        Assert.False(Player.isFly);
        Assert.Equal(-20, Player.all_poits[0].localPosition.x);

        var target = Reachable(0);
        JumpTo(target.transform.position);
        Assert.Equal(target.myLayer.ToString(), Text("Canvas/GameUI/Score"));
        Assert.Equal(target.myLayer, Player.MaxLayer);
        Assert.Same(target.transform.FindChild("Plat"), Hero.parent);
        // Standing height is 1.2 per layer minus 4.12, so layer 1 gives -2.92 and layer 5 gives
        // 1.88.
        Assert.Equal(1.2f * target.myLayer - 4.12f, Hero.position.y, 3);
        Commands.Wait(20);
        // After 20 frames the camera has caught up, and the hero sits 2 to 3.5 units below its
        // centre.
        Assert.InRange(Hero.position.y - GameObject.Find("Main Camera").transform.position.y, -3.5f, -2);
    }

    [Fact]
    public void LevelStreaming_CreatesLayersAheadAndRecyclesThoseBelow()
    {
        Boot("Ranking000=20");
        StartRun();
        // With a best of 20, the record marker stands at y 20.1.
        Assert.Equal(20.1f, GameObject.Find("Record").transform.position.y, 3);
        Assert.Equal("最高记录：20", Text("Record/record/Text"));
        Assert.Equal(116.1f, GameObject.Find("Cane").transform.position.y, 3);
        // The five pickups above y 116 are the row laid at the cane.
        Assert.Equal(5, CreateLayer.showFood.Count(f => f.transform.position.y > 116));
        // From cane level 4 the outer columns are the third tier, Gold02.
        CreateLayer.ShowCane(4);
        Assert.Equal(new[] { "itemPickup4", "itemPickup3", "itemPickup3", "itemPickup3", "itemPickup4" },
            CreateLayer.showFood.Where(f => f.transform.position.y > 400).OrderBy(f => f.transform.position.x)
                .Select(f => f.GetComponent<SpriteRenderer>().sprite.name));
        // The opening build reaches layer 14.
        Assert.Equal(14, CreateLayer.showPlat.Max(p => p.myLayer));

        while (Player.MaxLayer < 7) JumpTo(Reachable(Player.MaxLayer).transform.position);
        // Shown and pooled platforms total 60 here, so streaming only moves platforms between the
        // two lists.
        Assert.Equal(60, CreateLayer.showPlat.Count + CreateLayer.usePlat.Count);
        // At MaxLayer 7 the shown window is layers 3 to 17: four below and ten ahead.
        Assert.Equal(Player.MaxLayer - 4, CreateLayer.showPlat.Min(p => p.myLayer));
        Assert.Equal(Player.MaxLayer + 10, CreateLayer.showPlat.Max(p => p.myLayer));
        foreach (var layer in CreateLayer.showPlat.GroupBy(p => p.myLayer))
            Assert.InRange(layer.Count(), 1, 3);
    }

    [Fact]
    public void Hunger_DrainsFoodRefillsAndTheHiveFillsAndLetsOutBees()
    {
        Boot();
        StartRun();
        float hunger = Player.hungryNum;
        Commands.Wait(200);
        // Hunger drains .04 a frame, so 200 frames cost 8.
        Assert.Equal(hunger - 8, Player.hungryNum, 2);

        CreateLayer.CreatFood(EFood.Egg, Hero.position + .25f * Vector3.up);
        Commands.Wait(1);
        // From hunger - 8 the egg adds 5, and the frame it took costs .04.
        Assert.Equal(hunger - 3 - .04f, Player.hungryNum, 2);
        CreateLayer.CreatFood((EFood)4, Hero.position + .25f * Vector3.up);
        Commands.Wait(1);
        // EFood 4 fills hunger to the maximum, whatever was left.
        Assert.Equal(Player.maxHungryNum, Player.hungryNum);

        Commands.Wait(100);
        CreateLayer.CreatFood(EFood.BeeRoom, Hero.position + .25f * Vector3.up);
        Commands.Wait(80);
        // Eighty frames after the hive, hunger reads exactly 40.
        Assert.Equal(40, Player.hungryNum);
        Assert.InRange(CreateLayer.bees.Count(b => b.transform.position.x < 5), 2, 6);
        // Then the swarm stings: 18 a bee, 36 a fast one, while the hunger is held.
        Commands.Wait(60);
        Assert.True(Player.hungryNum < 40);
        // Any loss is a multiple of 18, one bee's sting; a fast bee's 36 counts as two.
        Assert.Equal(0, (40 - Player.hungryNum) % 18);
    }

    [Fact]
    public void Hazards_HurtFromBelowAndAreStompedFromAbove()
    {
        Boot();
        StartRun();
        var spider = CreateLayer.usePlat[0];
        spider.SetPlat(2, 2, EBarriers.FSpider);
        float hunger = Player.hungryNum;
        Vector3 hero = Screen(Hero.position);
        Commands.Drag(hero.x, hero.y, hero.x, hero.y - 100);
        // This stops once the spider's hit has landed. Sixty frames drain at most 2.4, which is
        // inside the 3 allowed below.
        for (int i = 0; i < 60 && Player.hungryNum > hunger - 20; i++) Commands.Wait(1);
        // The hit from below costs 28.
        Assert.InRange(Player.hungryNum, hunger - 28 - 3, hunger - 28);
        Assert.Equal("Spider013", Barrier(spider).my_anim.state);

        // Falling back onto the spider stomps it and grants item 2.
        for (int i = 0; i < 100 && GameSystem.getItemID.Count == 0; i++) Commands.Wait(1);
        Assert.Equal(new[] { 2 }, GameSystem.getItemID);
        Assert.Equal("Spider023", Barrier(spider).my_anim.state);
        Commands.Wait(60);
        // The stomped spider drops below y -9.
        Assert.True(spider.transform.FindChild("Barrier").position.y < -9);
    }

    [Fact]
    public void Pickups_CoinsItemsAndBuffs()
    {
        Boot("Coins=7");
        StartRun();
        var coin = CreateLayer.useFood[0];
        CreateLayer.CreatFood(EFood.Gold01, Hero.position + .25f * Vector3.up);
        Commands.Wait(1);
        // The pickup returns the coin object to the free pool for reuse.
        Assert.Contains(coin, CreateLayer.useFood);
        // A Gold01 is worth 5: 7 + 5 = 12.
        Assert.Equal(12, GameSystem.coins);
        Assert.Equal("12", Text("Canvas/Coins/Text"));
        Assert.Equal("x5", Text("Canvas/GameUI/GetItem000/Icon/Text"));

        CreateLayer.CreatFood(EFood.Star, Hero.position + .25f * Vector3.up);
        Commands.Wait(1);
        Assert.Equal(new[] { 5 }, GameSystem.getItemID);
        Assert.Equal(1, GameSystem.item_haveNum[5]);
        // Each item 5 adds a spin, so the fresh day's 5 becomes 6.
        Assert.Equal(6, GameSystem.rotaryTimes);

        CreateLayer.CreatFood(EFood.buff_Magnet, Hero.position + .25f * Vector3.up);
        Commands.Wait(2);
        Assert.True(GameObject.Find("Player/Magnet").activeSelf);
        var egg = CreateLayer.useFood[0];
        CreateLayer.CreatFood(EFood.Egg, Hero.position + 1.5f * Vector3.up);
        Commands.Wait(30);
        // The magnet pulls in an egg 1.5 above the hero within 30 frames.
        Assert.Contains(egg, CreateLayer.useFood);
        Commands.Wait(200);
        // The magnet lasts less than 232 frames, the 2 + 30 + 200 waited.
        Assert.False(GameObject.Find("Player/Magnet").activeSelf);
    }

    [Fact]
    public void Ice_FreezesTheHeroWhoCannotJumpUntilTheIceIsBroken()
    {
        Boot("Teach000=False", "ModeUnlock002=True");
        Commands.Press("StartGame");
        Commands.Press("ChooseMode", "2");
        Commands.Wait(120);
        // Ice platforms are random, so the run restarts until one is reachable from the ground.
        while (Reachable(0, "IcePlat") == null)
        {
            Commands.Press("Restart");
            Commands.Wait(120);
        }
        JumpTo(Reachable(0, "IcePlat").transform.position);
        Commands.Wait(200);
        // The hero freezes in two stages: player6 by 200 frames and player7 by 500.
        Assert.Equal("player6", Player.my_image.sprite.name);
        Commands.Wait(300);
        Assert.Equal("player7", Player.my_image.sprite.name);

        float y = Hero.position.y;
        Vector3 hero = Screen(Hero.position);
        Commands.Drag(hero.x, hero.y, hero.x, hero.y - 100);
        Assert.False(Player.isFly);
        // A frozen hero ignores the jump drag and stays put.
        Assert.Equal(y, Hero.position.y);

        Vector3 body = Screen(Hero.position + .25f * Vector3.up);
        // Up to six taps on the body break the ice, which grants item 3.
        for (int i = 0; i < 6 && GameSystem.getItemID.Count == 0; i++) Commands.Tap(body.x, body.y);
        Assert.Equal(new[] { 3 }, GameSystem.getItemID);
        Commands.Drag(hero.x, hero.y, hero.x, hero.y - 100);
        Assert.True(Player.isFly);
    }

    [Fact]
    public void PauseAndGoOn_PauseContinueRestartHome()
    {
        Boot();
        StartRun();
        Commands.Press("PuaseGame");
        Assert.Equal(EGameState.Pause, GameSystem.now_state);
        Assert.Equal("PuaseInGame", State("Canvas/PauseUI"));
        float hunger = Player.hungryNum;
        Commands.Wait(50);
        // Hunger does not drain while paused.
        Assert.Equal(hunger, Player.hungryNum);
        Commands.Press("Continue");
        Assert.Equal(EGameState.Play, GameSystem.now_state);
        Assert.Equal("ContinueInGame", State("Canvas/PauseUI"));
        CreateLayer.CreatFood(EFood.Star, Hero.position + .25f * Vector3.up);
        Commands.Wait(1);
        Assert.NotEmpty(GameSystem.getItemID);

        // The new run starts with none of the pickups of the run it left.
        Commands.Press("Restart");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(EGameState.Start, GameSystem.now_state);
        Assert.Empty(GameSystem.getItemID);
        Assert.Empty(GameSystem.GetItemNumber);
        Commands.Press("Home");
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void GameOver_ARunLeftAloneEndsInTheResultScreenAndIsSaved()
    {
        Boot();
        StartRun();
        JumpTo(Reachable(0).transform.position);
        int layer = Player.MaxLayer;
        // Left alone, the hero starves within 1500 frames.
        for (int i = 0; i < 1500 && GameSystem.now_state != EGameState.Over; i++) Commands.Wait(1);
        Assert.True(Player.isDead);
        Assert.True(GameObject.Find("Canvas/GameOverImage").activeSelf);
        // A layer this low pays no coins.
        Assert.Equal("X0", Text("Canvas/GameOverImage/GetCoin/Image/Text"));
        Assert.Equal("PuaseInGame", State("Canvas/PauseUI"));
        // After death the pause panel opens without Continue.
        Assert.False(GameObject.Find("Canvas/PauseUI/Continue").activeSelf);
        Assert.Equal(layer, PlayerPrefs.GetInt("Ranking000"));
        Assert.Equal(layer, PlayerPrefs.GetInt("ModeRecord000"));
        // Finishing a run marks the first lesson done.
        Assert.Equal("False", PlayerPrefs.GetString("Teach000"));
    }
}
