// The host's part of the engine: the layouts of the two scenes (0 start screen, 1 play) with the
// objects, names, tags and components that the scripts look up, and blank placeholder art.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the objects of one scene by slash-separated paths. Commands.Boot hands Build to
/// Engine.Layout, which calls it with the scene index, so each build starts from a new instance
/// with an empty path map.
/// </summary>
public class Layouts
{
    /// <summary>
    /// Maps each full path to the object made for it, so repeated and shared prefixes reuse one
    /// object: after "Canvas/Coins/Text", a later "Canvas/Coins/..." finds "Canvas/Coins" here.
    /// </summary>
    readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();

    /// <summary>
    /// Any index other than 0 gets the play layout, so scene 1 and any higher number build the same
    /// objects.
    /// </summary>
    public static void Build(int scene)
    {
        if (scene == 0) new Layouts().StartScreen();
        else new Layouts().Play();
    }

    /// <summary>The object at a path, made with its parents where missing; UI under Canvas gets a RectTransform.</summary>
    GameObject Make(string path, params Type[] components)
    {
        // On a miss, the parent chain is made first by recursion with no component types, so
        // parents made this way are bare until some later call names them with components.
        if (!made.TryGetValue(path, out var go))
        {
            int slash = path.LastIndexOf('/');
            var parent = slash < 0 ? null : Make(path.Substring(0, slash));
            var types = new List<Type>(components);
            // Only paths below "Canvas" get the flag, and that includes bare parents made by the
            // recursion; "Canvas" itself keeps a plain Transform. The GameObject constructor turns
            // that type into the object's transform instead of adding it as a component.
            if (path.StartsWith("Canvas/")) types.Add(typeof(RectTransform));
            // Only the last segment becomes the name: "Canvas/Teach/Text" is named "Text".
            go = new GameObject(path.Substring(slash + 1), types.ToArray());
            // SetParent keeps the world position, so the next line is needed. Sky, made at the
            // origin under the camera at (0, 0, -10), would otherwise get local (0, 0, 10) and
            // stay at the world origin; after the reset it sits on the camera.
            if (parent != null) go.transform.SetParent(parent.transform);
            go.transform.localPosition = Vector3.zero;
            return made[path] = go;
        }
        // On a hit, every requested type is added again with no duplicate check; a call with no
        // types, such as Make("Main Camera") in Play, just returns the object.
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Within an object, components keep the order of these calls. Press tries them in that order
    /// and stops at the first component that declares the method, so a method name declared by two
    /// scripts on one object goes to the one added first.
    /// </summary>
    T Add<T>(string path) where T : Component => Make(path).AddComponent<T>();

    /// <summary>
    /// Names run from name + "0": Sprites("coin", 2) gives "coin0" and "coin1"; a count of 0 gives
    /// an empty array.
    /// </summary>
    static Sprite[] Sprites(string name, int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = new Sprite(name + i);
        return sprites;
    }

    static AudioClip Clip(string name) => new AudioClip(name);

    /// <summary>The objects both scenes share, and GameSystem on the main camera.</summary>
    void Common()
    {
        // The camera's x and y are the view centre: Camera.ScreenToWorldPoint measures from them,
        // and Show keeps only sprites within 2.9 across and 5.1 up or down of them.
        Make("Main Camera", typeof(Camera), typeof(AudioSource)).transform.position = new Vector3(0, 0, -10);
        Make("BackGround01", typeof(SpriteRenderer));
        Make("Canvas", typeof(AudioSource));
        Make("Canvas/Teach", typeof(Animator));
        Make("Canvas/Teach/Text", typeof(Text));
        Make("Canvas/Coins/Text", typeof(Text));
    }

    /// <summary>
    /// Shared by both scenes and always attached to Main Camera after Common has made it. In the
    /// start screen it comes between Rotary and ShopMenu, an order the comments there rely on.
    /// </summary>
    void AddGameSystem()
    {
        var system = Add<GameSystem>("Main Camera");
        system.music_isUsed = Sprites("music", 2);
        system.back_ground = Sprites("background", 2);
        system.button_downClip = Clip("button");
        system.back_soundClip = Clip("music");
        system.over_clip00 = Clip("over");
    }

    void StartScreen()
    {
        Common();
        // Rotary wakes before GameSystem: LoadData writes the wheel's spin text.
        Make("Canvas/RotaryMenu", typeof(Animator));
        for (int i = 0; i < 10; i++)
        {
            Make($"Canvas/RotaryMenu/Item ({i})", typeof(Image));
            Make($"Canvas/RotaryMenu/Item ({i})/Text", typeof(Text));
        }
        Make("Canvas/RotaryMenu/Son/RotaryTimes/Text", typeof(Text));
        Add<Rotary>("Canvas/RotaryMenu").coins = Sprites("coin", 2);
        AddGameSystem();

        // Twelve menu roots, each with an Animator. The names include both "Ranking" here and
        // "RankingMenu/Ranking" below, so two objects carry that name and only a full path tells
        // them apart.
        foreach (var menu in new[] { "RankingMenu", "AchievementMenu", "SettingMenu", "InforMenu", "LevelUpMenu",
                                     "Ranking", "WarningInfor", "SureQuit", "Bubble", "BuyMenu", "ChooseMode", "Shoping" })
            Make("Canvas/" + menu, typeof(Animator));
        Make("Canvas/RankingMenu/Ranking", typeof(Text));
        Make("Canvas/RankingMenu/Score", typeof(Text));
        Make("Canvas/SettingMenu/Sound", typeof(Image));
        Make("Canvas/SettingMenu/Video", typeof(Image));
        Make("Canvas/Panel");
        Make("Canvas/WarningInfor/Son/Title", typeof(Text));
        Make("Canvas/WarningInfor/Son/Text", typeof(Text));
        // Gives "NeedItem001" and "NeedItem002".
        for (int i = 1; i <= 2; i++)
        {
            Make($"Canvas/WarningInfor/Son/NeedItem00{i}", typeof(Image));
            Make($"Canvas/WarningInfor/Son/NeedItem00{i}/Text", typeof(Text));
        }
        Make("Canvas/DoubleCoins/Text", typeof(Text));
        Make("Canvas/DoubleCoins/Button");
        Make("Canvas/Rotary");
        Make("Canvas/Bubble/Text01", typeof(Text));
        Make("Canvas/Bubble/Text02", typeof(Text));
        Make("Canvas/Bubble/Item", typeof(Image));
        Make("Canvas/Bubble/Item/Num", typeof(Text));
        // "NumUI/Num/Text" and "NumUI/Coin/Text" create NumUI, Num and Coin bare on the way.
        foreach (var text in new[] { "Name", "InforText", "HaveNumber", "NumUI/Num/Text", "NumUI/Coin/Text", "SellText" })
            Make("Canvas/BuyMenu/Son/" + text, typeof(Text));
        Make("Canvas/BuyMenu/Son/ItemIcon", typeof(Image));
        // SellText already has its Text from the loop above, so this only adds a bare child under
        // it.
        Make("Canvas/BuyMenu/Son/SellText/sell");
        Make("Canvas/BuyMenu/Son/Sell");
        Make("Canvas/ShopPanel");

        // Four mode cards and one more child, the close button.
        for (int i = 0; i < 4; i++)
        {
            // Cards are named "Mode0 (0)" to "Mode0 (3)". The Lock parent under each card is made
            // bare by the recursion.
            string card = $"Canvas/ChooseMode/Mode0 ({i})";
            Make(card, typeof(Image));
            Make(card + "/Record", typeof(Text));
            Make(card + "/Text", typeof(Text));
            Make(card + "/Lock/Item1", typeof(Image));
            Make(card + "/Lock/Item1/Text", typeof(Text));
            Make(card + "/Lock/Item2", typeof(Image));
            Make(card + "/Lock/Item2/Text", typeof(Text));
        }
        Make("Canvas/ChooseMode/Close");
        Add<ModeMenu>("Canvas/ChooseMode").mode_sprite = Sprites("mode", 5);

        // Gives "Icon (0)" to "Icon (4)".
        for (int i = 0; i < 5; i++) Make($"Canvas/Shoping/Icon ({i})", typeof(Image));
        Make("Canvas/Shoping/Page/Text", typeof(Text));
        // ShopMenu wakes after GameSystem: it prices item 0 from the loaded save.
        var shop = Add<ShopMenu>("Canvas/Shoping");
        shop._item_icons = Sprites("item", 7);
        shop.coinsIcon = new Sprite("coins");
        shop.nullIcon = new Sprite("null");

        // Added last to the camera, whose components then run Camera, AudioSource, GameSystem,
        // GameStartScence.
        Add<GameStartScence>("Main Camera");
        // "TGAd" is a root object of its own, made bare and then given the script.
        Add<ShowTGAd>("TGAd");
    }

    void Play()
    {
        Common();
        // Sky is a child of the camera. With the local reset in Make, it shares the camera's x and
        // y, so Show always lists it.
        Make("Main Camera/Sky", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = new Sprite("sky");
        AddGameSystem();
        // Added after GameSystem, so the camera's scripts are GameSystem then MoveCamera.
        Make("Main Camera").AddComponent<MoveCamera>();

        Make("Canvas/GameOverImage/GetCoin/Double");
        Make("Canvas/GameOverImage/GetCoin/Image/Text", typeof(Text));
        for (int i = 0; i < 8; i++)
        {
            Make($"Canvas/GameOverImage/allGetItem/icon ({i})", typeof(Image));
            Make($"Canvas/GameOverImage/allGetItem/icon ({i})/Text", typeof(Text));
        }
        Make("Canvas/GameUI/HungryBar/Bar");
        for (int i = 0; i < 3; i++) Make($"Canvas/GameUI/HungryBar/Image ({i})", typeof(Image));
        Make("Canvas/GameUI/Score", typeof(Text));
        for (int i = 0; i < 4; i++)
        {
            // Gives "GetItem000" to "GetItem003", each with an Icon image and its Text.
            Make($"Canvas/GameUI/GetItem00{i}", typeof(Animator));
            Make($"Canvas/GameUI/GetItem00{i}/Icon", typeof(Image));
            Make($"Canvas/GameUI/GetItem00{i}/Icon/Text", typeof(Text));
        }
        Make("Canvas/PauseUI", typeof(Animator));
        Make("Canvas/PauseUI/Continue");

        // The ground: its top lies just under the hero's feet at y = -4.04.
        var land = Make("Land", typeof(BoxCollider2D));
        land.tag = "Land";
        // The centre lies at -5.045 and the half height is 1 (size 2 at scale 1), so the top is at
        // -4.045, 0.005 below the hero's feet. The width of 20 covers x from -10 to 10.
        land.transform.position = new Vector3(0, -5.045f, 0);
        land.GetComponent<BoxCollider2D>().size = new Vector2(20, 2);
        Make("Land/prompt/Text", typeof(Text));

        // The player gets a Rigidbody2D, a BoxCollider2D and an AudioSource.
        var player = Make("Player", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(AudioSource));
        player.tag = "Player";
        player.transform.position = new Vector3(0, -4.04f, 0);
        var box = player.GetComponent<BoxCollider2D>();
        box.size = new Vector2(.4f, .5f);
        // With a height of 0.5, the offset of 0.25 puts the box's bottom edge at the transform's
        // y: the box spans y from -4.04 to -3.54.
        box.offset = new Vector2(0, .25f);     // pivot at the feet
        // Each effect child gets a sprite named after itself.
        foreach (var effect in new[] { "Magnet", "Shell", "Hat", "PlayerBody" })
            Make("Player/" + effect, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = new Sprite(effect);
        // The Player component goes on after the colliders and effect children exist, and its
        // fields are set after AddComponent returns.
        var hero = player.AddComponent<Player>();
        hero.per_v = .024f;                    // the real fall per step: 1.2 x 0.02
        hero.player_sprites = Sprites("player", 8);
        hero.jump = Clip("jump"); hero.eat = Clip("eat"); hero.hungry = Clip("hungry");
        hero.ice = Clip("ice"); hero.ice_break = Clip("ice_break");

        // Makes "poit (0)" to "poit (14)" under a bare "allPoits" root.
        for (int i = 0; i < 15; i++)
            Make($"allPoits/poit ({i})", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = new Sprite("poit");
        for (int i = 0; i < 3; i++)
            Make($"Side ({i})", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = new Sprite("side");
        Make("Cane", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = new Sprite("cane");
        Make("Record/record/Text", typeof(Text));

        // GameParam sits on its own root object. Its tables hold 6 food, 6 item, 3 buff, 4
        // normal-platform and 8 plat sprites.
        var param = Add<GameParam>("GameParam");
        param.foodSprites = Sprites("food", 6);
        param.itemSprites = Sprites("itemPickup", 6);
        param.buffSprites = Sprites("buff", 3);
        param.platformNormal_s = Sprites("platformNormal", 4);
        param.plat_s = Sprites("plat", 8);

        // The prefabs are handed to Engine.MakePrefab; Object.Instantiate later copies them into
        // the scene through Engine.Clone.
        var layer = Add<CreateLayer>("CreateLayer");
        layer.plat = PlatformPrefab();
        layer.food = Prefab("Food", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Food));
        layer.beeObj = Prefab("Bee", typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(CircleCollider2D), typeof(Bee));
        layer.barriers_clip = new[] { Clip("bee"), Clip("fastBee"), Clip("spider") };
        layer.food_moveSpeed = 5;
    }

    /// <summary>
    /// Every type list passed here must include CircleCollider2D, or GetComponent returns null and
    /// the next line throws. Both callers include one. The trigger radius of 0.2 counts as a 0.4
    /// square in this engine.
    /// </summary>
    static GameObject Prefab(string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        var trigger = go.GetComponent<CircleCollider2D>();
        trigger.isTrigger = true;
        trigger.radius = .2f;
        return Engine.MakePrefab(go);
    }

    /// <summary>
    /// Builds a tree: Platform at the root, a trigger child "Barrier" and a solid child "Plat".
    /// </summary>
    static GameObject PlatformPrefab()
    {
        var plat = new GameObject("Platform", typeof(SpriteRenderer));
        var barrier = new GameObject("Barrier", typeof(Animator), typeof(AudioSource), typeof(SpriteRenderer),
                                     typeof(CircleCollider2D), typeof(BoxCollider2D));
        barrier.transform.SetParent(plat.transform);
        barrier.GetComponent<SpriteRenderer>().sprite = new Sprite("barrier");
        // The Barrier attaches its circle before its box, so a lookup of GetComponent<Collider2D>
        // on it gets the circle; asking for the exact type picks the one wanted.
        var circle = barrier.GetComponent<CircleCollider2D>();
        circle.isTrigger = true;
        circle.radius = .6f;
        // The trigger box is 2.2 wide, the same as the Plat floor below, and 0.5 high.
        var spine = barrier.GetComponent<BoxCollider2D>();
        spine.isTrigger = true;
        spine.size = new Vector2(2.2f, .5f);
        barrier.AddComponent<Barries>();
        // The floor's box is left as a solid collider, unlike the Barrier's two triggers.
        var floor = new GameObject("Plat", typeof(SpriteRenderer), typeof(BoxCollider2D));
        floor.transform.SetParent(plat.transform);
        floor.GetComponent<BoxCollider2D>().size = new Vector2(2.2f, .4f);
        // Platform goes on the root only after both children are parented under it.
        plat.AddComponent<Platform>();
        return Engine.MakePrefab(plat);
    }
}
