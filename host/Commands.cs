// The host's typed commands: buttons pressed by method name, mouse drags and taps, keys, frames,
// and the screen as text. Program reads them from standard input; the tests call them directly.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>Loads scene 0 with the host's layouts and shows its first frame.</summary>
    public static void Boot()
    {
        Engine.Layout = Layouts.Build;
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    /// <summary>Runs one command line; false when it is quit or the game has quit.</summary>
    public static bool Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "press": Press(w[1], w.Length > 2 ? w[2] : null); break;
            case "drag": Drag(F(1), F(2), F(3), F(4), w.Length > 5 ? int.Parse(w[5]) : 20); break;
            case "tap": Tap(F(1), F(2)); break;
            case "key": Key(Enum.Parse<KeyCode>(w[1])); break;
            case "wait": Wait(int.Parse(w[1])); break;
            case "show": Console.Write(Show()); break;
            case "quit": return false;
            default: Console.WriteLine("unknown command: " + w[0]); break;
        }
        return !Application.quitRequested;
    }

    /// <summary>A UI button: the public method of that name on a component of the loaded scene, then one frame.</summary>
    public static void Press(string method, string arg = null)
    {
        foreach (var go in Engine.SceneObjects)
            foreach (var b in go.GetComponents<MonoBehaviour>())
            {
                var m = b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (m == null) continue;
                var p = m.GetParameters();
                object[] args = p.Length == 0 ? new object[0]
                    : new[] { p[0].ParameterType == typeof(bool) ? (object)bool.Parse(arg) : int.Parse(arg) };
                Engine.Invoke(b, m, args);
                Engine.Frame();
                return;
            }
        Console.WriteLine("no button " + method);
    }

    /// <summary>Holds the mouse down at (x0, y0), moves it to (x1, y1) over n frames, releases it.</summary>
    public static void Drag(float x0, float y0, float x1, float y1, int n = 20)
    {
        Input.SetMouse(true, new Vector3(x0, y0));
        Engine.Frame();
        for (int i = 1; i <= n; i++)
        {
            Input.SetMouse(true, new Vector3(x0 + (x1 - x0) * i / n, y0 + (y1 - y0) * i / n));
            Engine.Frame();
        }
        Input.SetMouse(false, new Vector3(x1, y1));
        Engine.Frame();
    }

    public static void Tap(float x, float y)
    {
        Input.SetMouse(true, new Vector3(x, y));
        Engine.Frame();
        Input.SetMouse(false, new Vector3(x, y));
        Engine.Frame();
    }

    public static void Key(KeyCode key)
    {
        Input.PressKey(key);
        Engine.Frame();
    }

    public static void Wait(int frames)
    {
        for (int i = 0; i < frames && !Application.quitRequested; i++) Engine.Frame();
    }

    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    /// <summary>Active texts, animator states, sprites in the camera's view, and the camera's position.</summary>
    public static string Show()
    {
        var s = new StringBuilder();
        Vector3 cam = GameObject.Find("Main Camera").transform.position;
        foreach (var go in Engine.SceneObjects.Where(g => g.activeInHierarchy))
        {
            string path = Path(go.transform);
            foreach (var t in go.GetComponents<Text>())
                s.AppendLine($"{path} = {t.text.Replace("\n", " | ")}");
            foreach (var a in go.GetComponents<Animator>())
                if (a.state != "") s.AppendLine($"{path} [{a.state}]");
            foreach (var r in go.GetComponents<SpriteRenderer>())
            {
                Vector3 p = go.transform.position;
                if (r.sprite != null && Math.Abs(p.x - cam.x) <= 2.9f && Math.Abs(p.y - cam.y) <= 5.1f)
                    s.AppendLine($"{path} <{r.sprite.name}> at ({p.x:F2}, {p.y:F2})");
            }
        }
        s.AppendLine($"camera at ({cam.x:F2}, {cam.y:F2})");
        return s.ToString();
    }
}
