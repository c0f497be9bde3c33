// The host: plays the engine's part. It registers the scenes, loads one and carries out the
// player's commands (see README.md), one a line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Shell
{
    /// <summary>Starts afresh: settings, registered scenes and assets, then the scene.</summary>
    public static void Start(string scene, int seed, string data, int ads)
    {
        Engine.Reset();
        Application.persistentDataPath = data;
        UnityEngine.Random.InitState(seed);
        // The --ads value becomes the setting that Android.Activity sends back for GetAdNum and
        // getGtp.
        Android.Activity.AdSetting = ads;
        ETCJoystick.Heading = null;
        // Scenes have to be registered before Load looks up the scene name.
        Scenes.Register();
        SceneManager.Load(scene);
    }

    /// <summary>Carries out one command; false once the game has ended.</summary>
    public static bool Execute(string line)
    {
        // Everything after '#' is dropped, so a script line can carry a trailing comment, and an
        // empty or comment-only line only reports whether the game is still running.
        int hash = line.IndexOf('#');
        // RemoveEmptyEntries means repeated spaces never produce empty words. Commands read their
        // arguments by position, so each one needs its arguments present.
        string[] w = (hash >= 0 ? line.Substring(0, hash) : line).Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return !Application.isQuitting;
        switch (w[0])
        {
            case "wait":
                // Seconds become whole frames: the time is divided by Engine.FrameTime and
                // rounded, so with a frame time of 0.02, "wait 0.5" runs 25 steps. The loop stops
                // early once the game starts quitting.
                int frames = (int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) / Engine.FrameTime);
                for (int i = 0; i < frames && !Application.isQuitting; i++) Engine.Step();
                break;
            case "key": Input.Press(w[1]); break;
            // "tap" is the same as "key mouse0".
            case "tap": Input.Press("mouse0"); break;
            case "mouse":
                // Invariant culture makes '.' the decimal point whatever the machine's locale is.
                Input.mousePosition = new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), 0);
                break;
            // "stick off" clears the heading to null; any other word must parse as a number.
            case "stick": ETCJoystick.Heading = w[1] == "off" ? null : float.Parse(w[1], CultureInfo.InvariantCulture); break;
            // Words after the method are joined back with single spaces into one argument. With no
            // fourth word the argument is null, and Send then looks for a method that takes no
            // parameters.
            case "send": Send(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); break;
            case "focus":
                // ToList iterates over a copy, so handlers may add or remove objects without
                // disturbing the loop.
                foreach (GameObject go in Engine.AllObjects(true).ToList()) go.SendMessage("OnApplicationFocus", w[1] == "on");
                break;
            case "show":
                // With a name, only that object's subtree is printed, and a missing object is
                // reported. Without a name, every root is printed.
                foreach (GameObject go in w.Length > 1 ? new[] { Find(w[1]) } : Engine.Roots.ToArray())
                    if (go != null) Show(go.transform, ""); else Debug.Log("[host] no object " + w[1]);
                break;
            // Returning false ends the read loop in Program.
            case "quit": return false;
            default: Debug.Log("[host] unknown command " + w[0]); break;
        }
        return !Application.isQuitting;
    }

    /// <summary>The scene object with this name or path, shown or hidden.</summary>
    public static GameObject Find(string path) => Engine.Find(path, activeOnly: false);

    /// <summary>What a button, toggle or native callback does: METHOD on OBJECT's components.</summary>
    static void Send(string target, string method, string arg)
    {
        GameObject go = Find(target);
        if (go == null) { Debug.Log("[host] no object " + target); return; }
        // SetActive belongs to GameObject, not to a component, so it is handled here, and its
        // argument must be "true" or "false".
        if (method == "SetActive") { go.SetActive(bool.Parse(arg)); return; }
        bool found = false;
        foreach (Component c in go.GetComponents<Component>())
        {
            // Public and non-public instance methods are searched, and the first one that matches
            // both the name and the argument count is taken. Every component that has such a
            // method gets called, not only the first.
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) continue;
            found = true;
            // The command's text is converted to the type of the method's single parameter.
            object[] args = arg == null ? null : new[] { Engine.Convert(arg, m.GetParameters()[0].ParameterType) };
            Engine.Call(() => m.Invoke(c, args));
        }
        if (!found) Debug.Log($"[host] no {method} on {target}");
    }

    /// <summary>
    /// Prints one line per object, including inactive ones, with only the fields its components
    /// have, then recurses into the children with two more spaces of indent.
    /// </summary>
    static void Show(Transform t, string indent)
    {
        GameObject go = t.gameObject;
        Text text = go.GetComponent<Text>();
        Slider slider = go.GetComponent<Slider>();
        Renderer renderer = go.GetComponent<Renderer>();
        Toggle toggle = go.GetComponent<Toggle>();
        AudioSource audio = go.GetComponent<AudioSource>();
        // Slider values use "0.##", so 0.5 prints as "0.5" and 1 prints as "1".
        Debug.Log($"{indent}{go.name} [{(go.activeSelf ? "active" : "inactive")}] pos={t.position} tag={go.tag}"
            + (text != null ? $" text=\"{text.text}\"" : "")
            + (slider != null ? $" value={slider.value.ToString("0.##", CultureInfo.InvariantCulture)}" : "")
            + (renderer?.sharedMaterial != null ? $" material=\"{renderer.sharedMaterial.name}\"" : "")
            + (renderer?.sharedMaterial?.mainTexture != null ? $" texture=\"{renderer.sharedMaterial.mainTexture.name}\"" : "")
            + (toggle != null ? (toggle.isOn ? " toggle=on" : " toggle=off") : "")
            + (audio != null ? (audio.isPlaying ? " audio=playing" : " audio=stopped") + (audio.mute ? " muted" : "") : ""));
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), indent + "  ");
    }
}
