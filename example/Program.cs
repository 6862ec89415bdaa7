/*
 * Runs the game from text commands. It registers the scenes, loads Menu and advances one frame. It
 * then reads standard input to its end and turns each line into held keys and frames, a timed run,
 * a button click or a printout of the objects the player would see. Commands run in the order
 * given, and each finishes before the next line is read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game's start: plays Unity's part on the stand-in. Loads the menu, then reads commands from
/// standard input, one a line: KEY [frames], wait SECONDS, click NAME, show.
/// </summary>
public static class Program
{
    /// <summary>
    /// The key words ignore case, but "wait", "click" and "show" are matched exactly. Any other
    /// word is reported as unknown.
    /// </summary>
    static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase)
    {
        { "W", KeyCode.W }, { "S", KeyCode.S }, { "Up", KeyCode.UpArrow }, { "Down", KeyCode.DownArrow },
        { "Space", KeyCode.Space }, { "Escape", KeyCode.Escape }
    };

    public static void Main()
    {
        // The save folder is placed under the current directory.
        Application.dataPath = Directory.GetCurrentDirectory();
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Engine.Frame();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    public static void Command(string _line)
    {
        // The line splits into at most two words, so "click Some Name" keeps the space in the
        // name. "Space 30" gives ["Space", "30"]. A blank line gives no words and is skipped.
        string[] words = _line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }

        if (keys.TryGetValue(words[0], out KeyCode key))
        {
            // The key stays held for every frame of the run and is removed afterwards. "W 10"
            // holds W for 10 frames; "W 0" adds and removes it with no frame between.
            Engine.Held.Add(key);
            int frames = words.Length > 1 ? int.Parse(words[1]) : 1;
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame();
            }
            Engine.Held.Remove(key);
        }
        else if (words[0] == "wait" && words.Length > 1)
        {
            // The invariant culture makes "0.5" parse the same under any locale.
            Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
        }
        else if (words[0] == "click" && words.Length > 1)
        {
            Click(words[1]);
        }
        else if (words[0] == "show")
        {
            Show();
        }
        else
        {
            Console.WriteLine("Unknown command: " + _line);
        }
    }

    //Clicks the active, interactable button of that name
    public static bool Click(string _name)
    {
        // The first matching object in Engine.Objects wins. The menu has three buttons named
        // "Close" and the level has three named "Home", so the earliest one listed is clicked.
        foreach (GameObject go in Engine.Objects)
        {
            Button button = go.GetComponent<Button>();
            if (go.name == _name && button != null && button.interactable)
            {
                // Listeners run in the order they were added: the button's action first, then its
                // click sound, as MakeButton wires them.
                button.onClick.Invoke();
                return true;
            }
        }
        Console.WriteLine("No button to click: " + _name);
        return false;
    }

    //Prints what the player would see
    static void Show()
    {
        Console.WriteLine("== " + SceneManager.GetActiveScene().name + " ==");
        foreach (GameObject go in Engine.Objects)
        {
            var parts = new List<string>();
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.sprite != null)
            {
                parts.Add(sprite.sprite.name + " at " + go.transform.position);
            }
            Image image = go.GetComponent<Image>();
            // Disabled images are left out, so a locked food in the collection shows its name
            // label but not its sprite.
            if (image != null && image.enabled)
            {
                parts.Add("[" + image.sprite?.name + "]");
            }
            Text text = go.GetComponent<Text>();
            if (text != null)
            {
                parts.Add("\"" + text.text?.Replace("\n", " / ") + "\"");
            }
            Slider slider = go.GetComponent<Slider>();
            if (slider != null)
            {
                // For example, a value of 12.34 with a max of 50 prints "12.3 of 50".
                parts.Add(slider.value.ToString("0.#", CultureInfo.InvariantCulture) + " of " + slider.maxValue.ToString(CultureInfo.InvariantCulture));
            }
            Button button = go.GetComponent<Button>();
            if (button != null)
            {
                parts.Add(button.interactable ? "button" : "button, locked");
            }
            // Objects with none of these components, such as managers and spawn points, print
            // nothing.
            if (parts.Count > 0)
            {
                Console.WriteLine(go.name + ": " + string.Join(", ", parts));
            }
        }
    }
}
