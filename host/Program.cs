// The start: does the engine's part. Builds the scenes, runs frames and plays typed commands, one a
// line, from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public static class Host
{
    public static void Main(string[] args)
    {
        // The first argument, when given, must spell a Version name exactly, such as RENTEVAN,
        // Bradenex or PC; with no argument the RENTEVAN edition starts.
        Boot(args.Length > 0 ? args[0] : "RENTEVAN");
        string line;
        // ReadLine returns null at end of input, which ends the loop and the program.
        while ((line = Console.ReadLine()) != null)
        {
            // As in Unity, an exception in a handler is logged and the game goes on.
            try { Run(line); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>Sets the edition, registers the scenes and loads the menu.</summary>
    public static void Boot(string version)
    {
        // This is set before any scene is built, since Scenes.Game reads Config.version while
        // building to choose each edition's objects. An unknown name makes Enum.Parse throw here,
        // outside Main's handler.
        Config.version = (Version)Enum.Parse(typeof(Version), version);
        Scenes.Register();
        Player.LoadSceneNow("Menu");
    }

    /// <summary>
    /// With the invariant culture, "0.5" parses the same whatever the machine's locale.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static GameObject Find(string path)
    {
        // As in Unity, GameObject.Find returns only active objects. A path under a hidden screen
        // prints not found, and the caller stops without running a frame.
        GameObject go = GameObject.Find(path);
        if (go == null) Console.WriteLine("not found: " + path);
        return go;
    }

    public static void Run(string line)
    {
        // A double-quoted run becomes one word without its quotes, so a path with spaces stays
        // whole: click "Canvas/Mobile/Play/Crossbar challenge" gives two words, the command and
        // the path.
        List<string> words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList();
        if (words.Count == 0) return;
        GameObject target;
        switch (words[0])
        {
            case "frames":
                // A missing or non-numeric count throws, and Main logs it.
                for (int i = 0; i < int.Parse(words[1]); i++) Player.Frame();
                break;
            case "click":
                if ((target = Find(words[1])) == null) return;
                EventSystem.current.SetSelectedGameObject(target);
                Toggle toggle = target.GetComponent<Toggle>();
                if (toggle != null)
                {
                    // The toggle is flipped and its listeners receive the new value. An object
                    // holding both a Toggle and a Button gets both.
                    toggle.isOn = !toggle.isOn;
                    toggle.onValueChanged.Invoke(toggle.isOn);
                }
                target.GetComponent<Button>()?.onClick.Invoke();
                // The frame run after the handlers lets components react in Update before the next
                // command is read.
                Player.Frame();
                break;
            case "slide":
                if ((target = Find(words[1])) == null) return;
                Slider slider = target.GetComponent<Slider>();
                slider.value = Number(words[2]);
                slider.onValueChanged.Invoke(slider.value);
                Player.Frame();
                break;
            case "type":
                if ((target = Find(words[1])) == null) return;
                // The words after the path are joined by single spaces, so type X a   b sets "a
                // b". Unlike click and slide, this runs no frame.
                target.GetComponent<InputField>().text = string.Join(" ", words.Skip(2));
                break;
            case "swipe":
                // Each pair of numbers is one x y point, and Swipe's loop drops an odd last
                // number.
                Swipe(words.Skip(1).Select(Number).ToList());
                break;
            case "print":
                if ((target = Find(words[1])) != null) Console.WriteLine(Describe(target));
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>Presses at the first point, drags through the others over four frames each, releases.</summary>
    static void Swipe(List<float> xy)
    {
        var last = new Vector3(xy[0], xy[1]);
        Input.SetMouse(last, true);
        Player.Frame();
        // Example: swipe 100 100 100 500 presses at (100,100), moves through y 200, 300, 400 and
        // 500 over four frames, then releases at (100,500), six frames in all.
        for (int i = 2; i + 1 < xy.Count; i += 2)
        {
            var next = new Vector3(xy[i], xy[i + 1]);
            for (int step = 1; step <= 4; step++)
            {
                Input.SetMouse(Vector3.Lerp(last, next, step / 4f), true);
                Player.Frame();
            }
            last = next;
        }
        Input.SetMouse(last, false);
        Player.Frame();
    }

    static string Describe(GameObject go)
    {
        // Precedence is TMP text, then input text, then an enabled image's override sprite name,
        // else a comma list of active children. Print on the HUD's Lives object thus gives "Value,
        // 1, 2, 3" while all are active.
        TextMeshProUGUI text = go.GetComponent<TextMeshProUGUI>();
        if (text != null) return text.text;
        InputField field = go.GetComponent<InputField>();
        if (field != null) return field.text;
        Image image = go.GetComponent<Image>();
        if (image != null && image.enabled && image.overrideSprite != null) return image.overrideSprite.name;
        return string.Join(", ", Enumerable.Range(0, go.transform.childCount).Select(go.transform.GetChild).Where(t => t.gameObject.activeSelf).Select(t => t.name));
    }
}
