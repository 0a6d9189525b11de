using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the game: loads the scenes that Scenes builds, runs frames, and passes the
/// player's typed commands on as clicks, drags and messages. Prints what is on screen after each.
/// </summary>
public class Host
{
    public bool Quit;

    public Host(string firstScene)
    {
        Scenes.Register();
        Application.quitting += () => Quit = true;
        SceneManager.LoadScene(firstScene);
        Frames(1);
    }

    public static void Main(string[] args)
    {
        var host = new Host(args.Length > 0 ? args[0] : "Begin");
        Console.Write(Screen());
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine("> " + line);
            try { host.Run(line); }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
                Console.Error.WriteLine(e);
            }
            Console.Write(Screen());
        }
    }

    /// <summary>click X | drag X x y | move x y | send X Message [arg] | wait s</summary>
    public void Run(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "click":
                var label = string.Join(" ", words.Skip(1));
                var button = Visible<Button>().FirstOrDefault(b => b.name == label || b.GetComponentInChildren<Text>()?.text == label)
                    ?? throw new ArgumentException("no button " + label);
                button.onClick.Invoke();
                Frames(1);
                break;
            case "drag":
                var target = Named(words[1]).transform;
                var pointer = Input.mousePosition;
                var box = target.GetComponent<Collider2D>();
                if (box == null || Math.Abs(pointer.x - target.position.x) * 2 >= box.size.x || Math.Abs(pointer.y - target.position.y) * 2 >= box.size.y)
                    Input.mousePosition = new Vector3(target.position.x, target.position.y);
                target.gameObject.SendMessage("OnMouseDown");
                MovePointer(Number(words[2]), Number(words[3]));
                target.gameObject.SendMessage("OnMouseUp");
                Frames(1);
                break;
            case "move":
                MovePointer(Number(words[1]), Number(words[2]));
                break;
            case "send":
                Named(words[1]).SendMessage(words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
                Frames(1);
                break;
            case "wait":
                Frames((int)Math.Round(Number(words[1]) / Engine.Step));
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static GameObject Named(string name) =>
        Engine.AllObjects().FirstOrDefault(g => g.name == name) ?? throw new ArgumentException("no object " + name);

    static T[] Visible<T>() => Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();

    // The pointer moves to (x, y) over ten frames, so what follows it moves with it.
    static void MovePointer(float x, float y)
    {
        var from = Input.mousePosition;
        for (var i = 1; i <= 10; i++)
        {
            Input.mousePosition = from + (new Vector3(x, y) - from) * (i / 10f);
            Frames(1);
        }
    }

    public static void Frames(int count)
    {
        for (var i = 0; i < count; i++) Engine.Frame();
    }

    /// <summary>The visible texts and buttons, sprites with their positions, and the clips playing.</summary>
    public static string Screen()
    {
        var screen = new StringBuilder();
        foreach (var go in Engine.AllObjects().Where(g => g.activeInHierarchy))
        {
            var text = go.GetComponent<Text>();
            var image = go.GetComponent<Image>();
            var sprite = go.GetComponent<SpriteRenderer>();
            if (go.GetComponent<Button>() != null)
                screen.AppendLine("button: " + (go.GetComponentInChildren<Text>()?.text ?? go.name));
            else if (text != null && text.text != "" && go.transform.parent?.GetComponent<Button>() == null)
                screen.AppendLine("text: " + text.text);
            if (image != null && image.color.a > 0)
                screen.AppendLine($"image: {go.name}{(image.sprite ? " " + image.sprite.name : "")} alpha {image.color.a.ToString("0.00", CultureInfo.InvariantCulture)}");
            if (sprite != null && sprite.sprite != null && sprite.color.a > 0)
                screen.AppendLine($"sprite: {sprite.sprite.name} at {go.transform.position}");
        }
        foreach (var source in Visible<AudioSource>().Where(s => s.isPlaying))
            screen.AppendLine("clip: " + source.clip.name);
        return screen.ToString();
    }
}
