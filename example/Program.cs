/*
 * Drives the game scripts from text. It registers the scenes, asks for scene 0 and steps one frame
 * so the menu is built. It then hands each trimmed input line to Run until input ends or
 * Application.Quit sets Engine.QuitRequested. Run turns click, type, show, hold and wait lines
 * into calls and frames, and a line it rejects is echoed as unreadable.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: loads the menu, runs frames of 1/60 s and reads commands from standard
/// input until its end or Application.Quit.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Invariant culture makes the :0.0 and :0.00 formats in Show and Print print a dot as the
        // decimal mark.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The rank file's drive folder, which this machine lacks, stands in for drive C:.
        var folder = Path.GetDirectoryName(DontDestroy.Path);
        if (!string.IsNullOrEmpty(folder))
            Directory.CreateDirectory(folder);
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Step();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            if (!Run(line.Trim()))
                Console.WriteLine("cannot read: " + line);
    }

    static bool Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        if (words[0] == "click" && words.Length == 2)
            return Scenes.Click(words[1]);
        if (words[0] == "type" && words.Length >= 3)
            return Scenes.Type(words[1], line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries)[2]);
        if (words[0] == "show" && words.Length == 1)
        {
            Show();
            return true;
        }
        if ((words[0] != "hold" && words[0] != "wait") || !int.TryParse(words[^1], out var frames) || frames < 1)
            return false;
        // Enum.IsDefined rejects numbers such as 3, which Enum.TryParse would accept; any other
        // unknown word becomes null and fails the line.
        var keys = words.Skip(1).SkipLast(1).Select(k => Enum.TryParse<KeyCode>(k, out var key) && Enum.IsDefined(key) ? key : (KeyCode?)null).ToArray();
        if (keys.Contains(null) || (words[0] == "hold") != (keys.Length > 0))
            return false;
        var held = keys.Select(k => k.Value).ToArray();
        if (held.Length > 0)
            Engine.Press(held);
        // Press already ran the first frame, so hold starts counting at 1: "hold W 30" gives one
        // press frame and 29 held frames, while "wait 30" steps 30 frames with no keys.
        for (int i = held.Length > 0 ? 1 : 0; i < frames && !Engine.QuitRequested; i++)
            Engine.Step(held);
        return true;
    }

    static void Show()
    {
        Console.WriteLine(SceneManager.GetActiveScene().name);
        var ui = GameObject.Find("UI");
        if (ui != null)
            Print(ui.transform, 0);
        foreach (var body in UnityEngine.Object.FindObjectsOfType<Rigidbody>())
        {
            var at = body.transform.position;
            var animator = body.GetComponent<Animator>();
            Console.WriteLine($"{body.name} ({at.x:0.0}, {at.y:0.0}, {at.z:0.0})" + (animator == null ? "" : " " + animator.GetCurrentAnimatorStateInfo(0).name));
        }
    }

    static void Print(Transform part, int depth)
    {
        if (!part.gameObject.activeSelf)
            return;
        var text = part.GetComponent<Text>();
        var image = part.GetComponent<Image>();
        Console.WriteLine(new string(' ', depth * 2) + part.name
            + (text == null ? "" : text.enabled ? $" \"{text.text}\"" : " (hidden)")
            + (image == null ? "" : $" fill {image.fillAmount:0.00}"));
        for (int i = 0; i < part.childCount; i++)
            Print(part.GetChild(i), depth + 1);
    }
}
