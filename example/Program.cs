using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does the host's part. It loads the main scene, then reads commands, one a line, from
/// standard input or the file named on the command line, and exits at their end.
///   --stick Fixed|Floating|Dynamic|Variable   the hero's stick (Variable by default)
///   wait N          run N frames (1/60 s each)
///   down X Y        the pointer goes down at screen point X,Y
///   move X Y        the pointer moves there
///   up              the pointer goes up
///   key K           taps key K (a KeyCode name): held for one frame
///   hold K, release K
///   click NAME      presses and releases the pointer on the button named NAME
///   show            prints every active text, then each active object with a collider
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        int stickAt = Array.IndexOf(args, "--stick");
        string stick = stickAt >= 0 ? args[stickAt + 1] : "Variable";
        string file = args.Where((a, i) => stickAt < 0 || (i != stickAt && i != stickAt + 1)).FirstOrDefault();
        Start(stick);
        TextReader input = file == null ? Console.In : File.OpenText(file);
        for (string line; (line = input.ReadLine()) != null;)
            Command(line);
    }

    /// <summary>Loads the main scene with the hero's stick of this kind and runs its first frame.</summary>
    public static void Start(string stick)
    {
        Host.Reset();
        MainScene.Register(stick);
        SceneManager.LoadScene(MainScene.Name);
        Host.Frame();
    }

    public static void Command(string line)
    {
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (word.Length == 0 || word[0].StartsWith("#")) return;
        Console.WriteLine("> " + line.Trim());
        Vector2 Point() => new Vector2(float.Parse(word[1], CultureInfo.InvariantCulture), float.Parse(word[2], CultureInfo.InvariantCulture));
        KeyCode Key() => Enum.Parse<KeyCode>(word[1]);
        switch (word[0])
        {
            case "wait":
                for (int i = int.Parse(word[1]); i > 0; i--) Host.Frame();
                break;
            case "down": Host.PointerDown(Point()); break;
            case "move": Host.PointerMove(Point()); break;
            case "up": Host.PointerUp(); break;
            case "key":
                Host.Press(Key());
                Host.Frame();
                Host.Release(Key());
                break;
            case "hold": Host.Press(Key()); break;
            case "release": Host.Release(Key()); break;
            case "click":
                Vector2 at = GameObject.Find(word[1]).transform.position;
                Host.PointerDown(at);
                Host.PointerUp();
                break;
            case "show":
                foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
                    Console.WriteLine(text.name + ": " + text.text);
                foreach (GameObject g in UnityEngine.Object.FindObjectsOfType<Component>()
                             .Where(c => c is Collider || c is Collider2D).Select(c => c.gameObject).Distinct())
                    Console.WriteLine(g.name + " " + g.transform.position);
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }
}
