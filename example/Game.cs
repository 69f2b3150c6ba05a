/*
 * Drives the game from text: Run starts at the Menu and hands each input line to Command until the
 * input ends or Engine.Quit is set. Most commands write control values into Engine.Device, step
 * some frames, then remove those values, so each command is one burst of input that ends released.
 * `button` runs a registered onClick if its object is active. `show` prints the active scene's
 * texts, buttons, player pose and aim, pointer lock, grid, clones, sail angle and playing
 * particles. Start must come first, because it registers the scene builders that Engine.Start
 * looks up.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// The Unity player's part: starts at the Menu, turns typed commands into frames of input, and
/// prints the screen on `show`.
/// </summary>
public static class Game
{
    /// <summary>
    /// Maps each typed key word to its keyboard control path, such as space to
    /// &lt;Keyboard&gt;/space.
    /// </summary>
    static readonly Dictionary<string, string> keys = "w a s d space tab b g m escape".Split(' ')
        .ToDictionary(k => k, k => "<Keyboard>/" + k);

    static Game()
    {
        keys["shift"] = "<Keyboard>/leftShift";
        keys["mouse"] = "<Mouse>/leftButton";
    }

    /// <summary>One command a line, until the input ends or the game quits.</summary>
    public static void Run(TextReader input, TextWriter output)
    {
        Start();
        string line;
        while (!Engine.Quit && (line = input.ReadLine()) != null) Command(line, output);
    }

    /// <summary>Starts the player afresh at the Menu.</summary>
    public static void Start()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        Engine.Start("Menu");
    }

    public static void Command(string line, TextWriter output)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Padding with five empty strings lets w[1] to w[4] be read without an index error. A
        // missing number then reaches float.Parse or int.Parse as an empty string, throws
        // FormatException and is reported below.
        var w = words.Concat(Enumerable.Repeat("", 5)).ToArray();
        try
        {
            switch (w[0])
            {
                case "": break;
                case "press":
                    Hold(Keys(words.Skip(1), output), 1);
                    // The empty frame lets the previous-frame table see the key released, so two
                    // presses in a row each count as a new press.
                    Hold(new (string, Vector2)[0], 1);
                    break;
                // The last word is the frame count, as in `hold w shift 30`; a missing count makes
                // int.Parse fail on a key name.
                case "hold": Hold(Keys(words.Skip(1).SkipLast(1), output), int.Parse(words[^1])); break;
                case "look": Hold(new[] { ("Mouse X", new Vector2(float.Parse(w[1]), 0)), ("Mouse Y", new Vector2(float.Parse(w[2]), 0)) }, int.Parse(w[3])); break;
                case "stick": Hold(new[] { ($"<Gamepad>/{w[1]}Stick", new Vector2(float.Parse(w[2]), float.Parse(w[3]))) }, int.Parse(w[4])); break;
                case "wait": Hold(new (string, Vector2)[0], int.Parse(w[1])); break;
                case "button": Click(string.Join(' ', words.Skip(1)), output); break;
                case "show": Show(output); break;
                default: output.WriteLine("unknown command: " + w[0]); break;
            }
        }
        catch (FormatException)
        {
            output.WriteLine("not understood: " + line);
        }
    }

    static IEnumerable<(string, Vector2)> Keys(IEnumerable<string> names, TextWriter output)
    {
        foreach (var k in names.ToList())
            if (keys.TryGetValue(k, out var path)) yield return (path, new Vector2(1, 0));
            else output.WriteLine("unknown key: " + k);
    }

    /// <summary>Frames with the controls held, then released.</summary>
    static void Hold(IEnumerable<(string path, Vector2 value)> controls, int frames)
    {
        // Enumerated once, so unknown-key messages print once and the same controls are set and
        // later removed.
        var held = controls.ToList();
        foreach (var (path, value) in held) Engine.Device[path] = value;
        for (int i = 0; i < frames && !Engine.Quit; i++) Engine.Frame();
        foreach (var (path, _) in held) Engine.Device.Remove(path);
    }

    static void Click(string name, TextWriter output)
    {
        if (Scenes.Buttons.TryGetValue(name, out var b) && b.button.activeInHierarchy) b.onClick();
        else output.WriteLine(name + " is not on screen");
    }

    /// <summary>
    /// The third format section formats zero, so -0.001, which rounds to zero, shows as 0 and not
    /// -0.
    /// </summary>
    static string V(Vector3 v) => $"({v.x:0.##;-0.##;0}, {v.y:0.##;-0.##;0}, {v.z:0.##;-0.##;0})";

    static void Show(TextWriter output)
    {
        var shown = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
        foreach (var text in shown.Select(o => o.GetComponent<TMP_Text>()).Where(t => t != null))
            output.WriteLine($"{text.gameObject.name}: {text.text}");
        output.WriteLine("buttons: " + string.Join(", ", Scenes.Buttons.Where(b => b.Value.button.activeInHierarchy).Select(b => b.Key)));
        var player = GameObject.Find("Player");
        if (player)
        {
            var cam = player.GetComponentInChildren<Camera>();
            output.WriteLine($"player: {V(player.transform.position)} yaw {player.transform.localEulerAngles.y:0.##} pitch {cam.transform.localEulerAngles.x:0.##}");
            bool seen = Physics.Raycast(cam.ScreenPointToRay(new Vector3(cam.pixelWidth / 2, cam.pixelHeight / 2, 0)), out var hit);
            output.WriteLine("crosshair: " + (seen ? $"{hit.transform.gameObject.name} at {V(hit.point)}" : "sky"));
        }
        output.WriteLine("pointer: " + (Cursor.lockState == CursorLockMode.Locked ? "locked" : "free"));
        var grid = GameObject.FindGameObjectWithTag("Grid");
        // Only the first active Grid-tagged object is checked, and it counts only while its
        // renderer is enabled.
        if (grid && grid.GetComponent<MeshRenderer>().enabled)
        {
            var squares = GameObject.Find("GameController").GetComponent<MapController>().gridSquares;
            output.WriteLine($"grid: {grid.transform.parent.gameObject.name}, {squares.x} x {squares.y} squares");
        }
        // Instantiate appends (Clone) to names. The clone carrying CollisionHandler is the
        // building cursor; the rest are placed buildings.
        foreach (var o in shown.Where(o => o.name.EndsWith("(Clone)")))
        {
            if (o.GetComponent<CollisionHandler>() != null)
                output.WriteLine($"cursor: {V(o.transform.position)} {o.GetComponent<MeshRenderer>().material.name}");
            else
                output.WriteLine($"building: {o.name.Replace("(Clone)", "")} {V(o.transform.position)}");
        }
        foreach (var o in shown.Where(o => o.name == "Sails"))
            output.WriteLine($"sails: {o.transform.localEulerAngles.z:0.##}");
        // Reports the particle system's parent, which for the sellers built in Scenes is the
        // seller object.
        foreach (var p in shown.Select(o => o.GetComponent<ParticleSystem>()).Where(p => p != null && p.isPlaying))
            output.WriteLine("particles: " + p.transform.parent.gameObject.name);
    }
}
