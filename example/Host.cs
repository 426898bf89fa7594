// The host: does the engine's part for the game on the stand-in engine. It loads Menu, reads commands
// (click, type, key, mouse, wait, show) one a line from standard input and runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Maps a sprite's name to the character Show draws for its tile; any other name draws '?'.
    /// </summary>
    static readonly Dictionary<string, char> Glyphs = new Dictionary<string, char>
    {
        { "Empty", '.' }, { "Full", '#' }, { "End", 'E' }, { "Breakable", '%' }, { "Boulder", 'O' }, { "Gem", '*' }, { "Player", '@' }
    };

    /// <summary>
    /// An optional first argument names a RuntimePlatform such as WebGLPlayer. Reading stops at the
    /// end of input or once a command has quit.
    /// </summary>
    public static void Main(string[] args)
    {
        if (args.Length > 0)
            Application.platform = Enum.Parse<RuntimePlatform>(args[0]);
        Start();
        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
            Console.Write(Command(line));
    }

    public static void Start()
    {
        // Start can run again because the flag is reset and Register replaces the scenes.
        // LoadScene only queues Menu, and the frame run here builds it before the first command.
        Application.QuitRequested = false;
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Engine.RunFrame();
    }

    /// <summary>Carries out one command, then runs one more frame with nothing held; returns what it prints.</summary>
    public static string Command(string line)
    {
        // A quoted run becomes one word without its quotes, so type SaveNameField "my level" gives
        // the words type, SaveNameField and my level.
        List<string> words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
        try
        {
            // A blank line prints nothing and runs no frame. Missing words, or a bad number or key
            // name, throw, and the catch prints the message.
            switch (words.FirstOrDefault())
            {
                case null:
                    return "";
                case "show":
                    return Show();
                case "click":
                    Click(Find(words[1]), words[2], words.ElementAtOrDefault(3));
                    break;
                case "type":
                    Type(Find(words[1]).GetComponent<InputField>(), words.ElementAtOrDefault(2) ?? "");
                    break;
                case "key":
                    // key W 3 holds W for three frames, and the closing Run(1) then runs one frame
                    // with nothing held.
                    Input.HeldKeys.Add(Enum.Parse<KeyCode>(words[1]));
                    Run(words.Count > 2 ? int.Parse(words[2]) : 1);
                    break;
                case "mouse":
                    // The pointer keeps this position after the button is released.
                    Input.mousePosition = new Vector3(float.Parse(words[2]), float.Parse(words[3]), 0);
                    Input.HeldButtons.Add(int.Parse(words[1]));
                    Run(words.Count > 4 ? int.Parse(words[4]) : 1);
                    break;
                case "wait":
                    Run(int.Parse(words[1]));
                    break;
                default:
                    return "unknown command: " + line + "\n";
            }
        }
        catch (Exception e)
        {
            // On an error the closing frame is skipped.
            return e.Message + "\n";
        }
        Run(1);
        return "";
    }

    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
            Engine.RunFrame();
        // Input is released only after the last frame, so it stays held for the whole count.
        Input.HeldKeys.Clear();
        Input.HeldButtons.Clear();
    }

    static GameObject Find(string name)
    {
        return GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name);
    }

    static void Click(GameObject target, string methodName, string arg)
    {
        bool isNumber = int.TryParse(arg, out int number);
        // Components are searched in order, and the first method whose parameters fit the argument
        // is called, which ends the search. GetMethods sees public methods only.
        foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
        {
            // a number goes to an int overload where there is one, as SetEdit(int) beside SetEdit(string)
            foreach (MethodInfo method in behaviour.GetType().GetMethods().Where(m => m.Name == methodName).OrderBy(m => m.GetParameters().FirstOrDefault()?.ParameterType != typeof(int)))
            {
                Type[] parameters = method.GetParameters().Select(p => p.ParameterType).ToArray();
                // With no argument only a parameterless method fits. An argument fits a string
                // parameter, or an int one when it parses, so "abc" reaches only a string
                // overload.
                if (arg == null ? parameters.Length == 0 : parameters.Length == 1 && (parameters[0] == typeof(string) || isNumber && parameters[0] == typeof(int)))
                {
                    try
                    {
                        method.Invoke(behaviour, arg == null ? null : new object[] { parameters[0] == typeof(int) ? number : arg });
                    }
                    catch (TargetInvocationException e)
                    {
                        // An exception inside the game method is logged, and the command still
                        // runs its closing frame.
                        Debug.LogException(e.InnerException);
                    }
                    return;
                }
            }
        }
        // For example, the message reads "QuitButton has no method Quit(3)".
        throw new ArgumentException(target.name + " has no method " + methodName + (arg == null ? "()" : "(" + arg + ")"));
    }

    static void Type(InputField field, string text)
    {
        // Each character passes through onValidateInput with the text so far, so typing "ab" asks
        // about 'a' at 0 and then 'b' at 1. An answer of '\0' drops that character.
        field.text = "";
        foreach (char typed in text)
        {
            char added = field.onValidateInput == null ? typed : field.onValidateInput(field.text, field.text.Length, typed);
            if (added != '\0')
                field.text += added;
        }
    }

    /// <summary>The screen as text: the scene, the active panels, the texts and fields, and the level's tiles, top row first.</summary>
    public static string Show()
    {
        StringBuilder screen = new StringBuilder("scene: " + SceneManager.GetActiveScene().name + "\n");
        screen.Append("panels: " + string.Join(", ", Scenes.Panels.Where(p => p && p.activeInHierarchy).Select(p => p.name)) + "\n");
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled))
            screen.Append((text.transform.parent ?? text.transform).name + ": " + text.text + "\n");
        foreach (InputField field in UnityEngine.Object.FindObjectsOfType<InputField>())
            screen.Append(field.name + ": [" + field.text + "]\n");
        GameMaster master = UnityEngine.Object.FindObjectsOfType<GameMaster>().FirstOrDefault();
        if (master && master.tiles != null)
        {
            // tiles holds columns by x, each indexed by y, so rows run from the highest y down and
            // the top row comes first.
            for (int y = master.tiles[0].Length - 1; y >= 0; y--)
            {
                foreach (Tile[] column in master.tiles)
                    screen.Append(Glyph(column[y]));
                screen.Append('\n');
            }
        }
        return screen.ToString();
    }

    static char Glyph(Tile tile)
    {
        if (!tile)
            return ' ';
        SpriteRenderer renderer = tile.entity ? tile.entity.GetComponent<SpriteRenderer>() : null;
        // The entity's sprite wins over the tile's, so a Boulder sprite on an Empty tile draws
        // 'O'.
        Sprite sprite = (renderer ? renderer : tile.GetComponent<SpriteRenderer>()).sprite;
        return sprite && Glyphs.TryGetValue(sprite.name, out char glyph) ? glyph : '?';
    }
}
