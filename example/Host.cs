// The console host: does the engine's part for the game. It loads scene 0, then turns typed
// commands, one a line, into keys, input actions, contacts and frames, and shows objects.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public static class Host
{
    /// <summary>
    /// Runs until standard input ends or a script has called Application.Quit; the quit test comes
    /// first, so no further line is read once a command has quit.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            Run(line);
    }

    public static void Start()
    {
        // Numbers are parsed and printed with a dot on any machine, so "move 0.5 0" reads as a
        // half and output looks the same in every locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The flag is static, so a quit left from an earlier Start in the same process would
        // otherwise end the loop at once.
        Application.quitRequested = false;
        Scenes.Register();
        Engine.LoadScene(0);
    }

    /// <summary>
    /// Returns the first object in Engine.objects with exactly that name, or null. Of two objects
    /// with one name, the earlier one made wins, and copies are found under their "(Clone)" names.
    /// </summary>
    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);

    public static void Run(string line)
    {
        // Text after '#' is dropped and runs of spaces collapse, so "wait  1 # settle" gives
        // ["wait", "1"], and a blank or comment-only line does nothing.
        string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        // A scene change asked for during the command only takes effect at the end of a frame, so
        // comparing before and after reports it once the command has run that frame.
        int scene = SceneManager.GetActiveScene().buildIndex;
        // A missing argument, as in "move 1", raises IndexOutOfRangeException and a bad number
        // raises FormatException; both print the usage line, and other exceptions pass on.
        try
        {
            Command(words);
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("usage: key NAME.. | move X Y | jump | touch A B | part A B | wait SECONDS | show NAME | reset NAME");
        }
        if (SceneManager.GetActiveScene().buildIndex != scene)
            Console.WriteLine("scene " + SceneManager.GetActiveScene().buildIndex);
        if (Application.quitRequested)
            Console.WriteLine("quit");
    }

    static void Command(string[] words)
    {
        switch (words[0])
        {
            case "key":
                // Every named key is pressed before the single frame, so all of them read as down
                // in that frame; an unknown name is reported and the rest still count.
                foreach (string name in words.Skip(1))
                    if (Enum.TryParse(name, true, out KeyCode key))
                        Engine.Press(key);
                    else
                        Console.WriteLine("unknown key " + name);
                // The frame runs even when no name parsed, and the engine clears pressed keys at
                // its end, so each key lasts exactly one frame.
                Engine.Frame();
                break;
            case "move":
                // Input actions reach the scripts at once, without a frame; their effect shows in
                // the next frame run by key or wait.
                Action("Move", new Vector2(float.Parse(words[1]), float.Parse(words[2])));
                break;
            case "jump":
                Action("Jump", null);
                break;
            case "touch":
            case "part":
                // Both names are looked up, so each missing one is reported, while an object
                // without a Collider2D is skipped silently. "touch" begins the contact and "part"
                // ends it.
                Collider2D a = Named(words[1])?.GetComponent<Collider2D>(), b = Named(words[2])?.GetComponent<Collider2D>();
                if (a != null && b != null)
                    Engine.Contact(a, b, words[0] == "touch");
                break;
            case "wait":
                // The frame count is seconds / 0.02, rounded to even: wait 1 runs 50 frames, and
                // wait 0.01 rounds 0.5 down to none. A negative time runs none, and a quit stops
                // the loop early.
                for (int i = (int)Math.Round(float.Parse(words[1]) / Time.deltaTime); i > 0 && !Application.quitRequested; i--)
                    Engine.Frame();
                break;
            case "show":
                Show(Named(words[1]));
                break;
            case "reset":
                // Only an object with a Character gets ResetWarrior; otherwise nothing happens
                // beyond the missing-name note.
                Named(words[1])?.GetComponent<Character>()?.ResetWarrior();
                break;
            default:
                Console.WriteLine("unknown command " + words[0]);
                break;
        }
    }

    static void Action(string action, object value)
    {
        // The list is copied first because a handler may Instantiate, which adds to Engine.objects
        // and would break an open enumeration. Every PlayerInput in the scene gets the action.
        foreach (PlayerInput input in Engine.objects.SelectMany(o => o.GetComponents<PlayerInput>()).ToList())
            input.Send(action, value);
    }

    static GameObject Named(string name)
    {
        GameObject found = Find(name);
        if (found == null)
            Console.WriteLine("no object named " + name);
        return found;
    }

    static void Show(GameObject shown)
    {
        if (shown == null)
            return;
        Transform t = shown.transform;
        // Position and scale are cast to Vector2 so they print with two decimals and no z;
        // rotation is the z angle in 0..360.
        Console.WriteLine($"{shown.name}: position {(Vector2)t.position} rotation {t.localRotation.eulerAngles.z:0.0} scale {(Vector2)t.localScale}");
        // Prints one line for each recognised component, in the order attached; the Transform and
        // scripts match no case and print nothing.
        foreach (Component c in shown.GetComponents<Component>())
            switch (c)
            {
                case Rigidbody2D body:
                    Console.WriteLine($"  body velocity {body.velocity} drag {body.drag:0.00} simulated {body.simulated}");
                    break;
                case Collider2D collider:
                    Console.WriteLine($"  collider size {collider.size}" + (collider.isTrigger ? " trigger" : ""));
                    break;
                case Animator animator:
                    AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
                    // Float parameters print with two decimals; bools print as True or False.
                    string values = string.Join(" ", animator.values.Select(v => $"{v.Key}={v.Value:0.00}"));
                    Console.WriteLine($"  animator state '{state.name}' time {state.normalizedTime:0.00} {values}");
                    break;
                case AudioSource sound:
                    Console.WriteLine("  sound " + (sound.isPlaying ? "playing" : "silent"));
                    break;
                case SpriteRenderer sprite:
                    Console.WriteLine($"  sprite color {sprite.color}");
                    break;
                case TMP_Text text:
                    Console.WriteLine($"  text \"{text.text}\" alpha {text.color.a:0.00}");
                    break;
            }
        // Children named "...(Clone)" are objects instantiated under this one, and each is listed
        // with its world position.
        foreach (Transform child in t)
            if (child.gameObject.name.EndsWith("(Clone)"))
                Console.WriteLine($"  spawned {child.gameObject.name} at {(Vector2)child.position}");
    }
}
