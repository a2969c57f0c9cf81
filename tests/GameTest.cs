using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, on a fresh save (plus any keys a test gives), with a seeded
/// Random; a test fails when a script threw.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected void Boot(params string[] save)
    {
        File.WriteAllLines(prefs, save);
        Reboot();
    }

    /// <summary>Starts the game again on the save as it is now.</summary>
    protected static void Reboot()
    {
        PlayerPrefs.Path = prefs;
        UnityEngine.Random.InitState(11);
        Engine.Exceptions = 0;
        Application.quitRequested = false;
        // A fresh process: the statics that loading a save does not reset.
        GameSystem.unLockMode.Clear();
        GameSystem.newRanking.Clear();
        GameSystem.gameMode = EGameMode.Normal;
        GameSystem.sound_isOpen = GameSystem.video_isOpen = true;
        GameStartScence.double_endTime = default;
        ShopMenu.buyMenu_isOpen = false;
        Rotary.start_rotate = Rotary.can_rotate = false;
        Commands.Boot();
    }

    /// <summary>A save whose first run (and its tutorial) is done.</summary>
    protected static readonly string[] Played = { "Teach000=False", "Teach001=False" };

    public void Dispose()
    {
        File.Delete(prefs);
        Assert.Equal(0, Engine.Exceptions);
    }

    protected static T Get<T>(string path) => GameObject.Find(path).GetComponent<T>();
    protected static string Text(string path) => Get<Text>(path).text;
    protected static string State(string path) => Get<Animator>(path).state;
    protected static Transform Hero => GameObject.Find("Player").transform;

    /// <summary>Starts a normal run from the start screen and waits out the intro.</summary>
    protected static void StartRun()
    {
        Commands.Press("StartGame");
        if (Application.loadedLevel == 0) Commands.Press("ChooseMode", "0");
        Commands.Wait(120);
    }

    protected static Vector3 Screen(Vector3 world) => Get<Camera>("Main Camera").WorldToScreenPoint(world);

    /// <summary>
    /// Drags down from the hero, aimed so that the jump comes down on the point from just above:
    /// the weakest charge (frames held) that reaches it, and the arc of the hero's own step (the
    /// aim times the power, less 0.024 a step).
    /// </summary>
    protected static void JumpTo(Vector3 target)
    {
        var aim = Aim(target);
        Assert.True(aim.HasValue, "out of reach: " + target);
        Vector3 start = Screen(Hero.position + .25f * Vector3.up);
        float r = aim.Value.angle * Mathf.PI / 180;
        Commands.Drag(start.x, start.y, start.x - 100 * Mathf.Cos(r), start.y - 100 * Mathf.Sin(r), aim.Value.frames);
        for (int i = 0; i < 300 && Player.isFly; i++) Commands.Wait(1);
    }

    protected static (int frames, float angle)? Aim(Vector3 target)
    {
        Vector3 from = Hero.position;
        for (int frames = 4; frames <= 20; frames++)
        {
            float power = Player.maxJumpPower * Mathf.Min(1, .06f * (frames + 1));
            for (float a = 20; a <= 160; a += .25f)
            {
                float vx = power * Mathf.Cos(a * Mathf.PI / 180), vy = power * Mathf.Sin(a * Mathf.PI / 180);
                float x = from.x, y = from.y, top = y;
                while (vy > 0 || y > target.y + .08f)
                {
                    vy -= .024f;
                    x = Mathf.Max(-2.1f, Mathf.Min(2.1f, x + vx));
                    y += vy;
                    top = Mathf.Max(top, y);
                }
                if (Mathf.Abs(x - target.x) < .1f && top > target.y + .3f) return (frames, a);
            }
        }
        return null;
    }

    /// <summary>The active platforms of the given kind, lowest layer first.</summary>
    protected static Platform[] Platforms(Func<Platform, bool> which) =>
        CreateLayer.showPlat.Where(p => p.myLayer > 0).Where(which).OrderBy(p => p.myLayer).ToArray();

    /// <summary>A plain platform one or two layers above, within the hero's jump.</summary>
    protected static Platform Reachable(int from, string tag = "Platform") =>
        Platforms(p => Plat(p) == tag && Barrier(p).barrier == EBarriers.Normal && p.myLayer > from
                       && p.myLayer <= from + 2 && Aim(p.transform.position).HasValue).FirstOrDefault();

    protected static Barries Barrier(Platform p) => p.transform.FindChild("Barrier").GetComponent<Barries>();

    protected static string Plat(Platform p) => p.transform.FindChild("Plat").gameObject.activeSelf
        ? p.transform.FindChild("Plat").tag : "";
}
