// The host, in the engine's and headset's place: it starts the game in MenuScene, turns typed
// commands into the headset's, keyboard's and physics' events, runs frames and prints the report
// lines. The saved files go to the folder given as the first argument (./data by default).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Reads one command per line from standard input and runs it, until input ends or a command
    /// has made the engine request quit.
    /// </summary>
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "data", Console.WriteLine);
        string line;
        // QuitRequested is tested before reading, so no line is read after the command that quit.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            Execute(line);
    }

    /// <summary>
    /// Scenes.Setup must run before the first LoadScene, since it installs the scene builder and
    /// builds the ball and tower prefabs the scenes are given; one frame then runs before any
    /// command is read.
    /// </summary>
    public static void Start(string dataFolder, Action<string> report)
    {
        Application.persistentDataPath = Directory.CreateDirectory(dataFolder).FullName;
        Application.dataPath = AppContext.BaseDirectory;
        Engine.Reset();
        Engine.Report = report;
        Scenes.Setup();
        Engine.LoadScene(GameConstants.SCENE_MAIN_MENU);
        Engine.Frame();
    }

    public static void Execute(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // Only input mistakes become ? lines: a missing word gives IndexOutOfRangeException, a bad
        // number FormatException, an unknown object or key name ArgumentException; other
        // exceptions propagate.
        try
        {
            switch (words[0])
            {
                case "look": GvrPointerInputModule.Point(words.Length > 1 ? Find(words[1]) : null); break;
                case "key":
                    // A pressed key counts for the next frame only, so that frame is run here.
                    Input.PressKey(Enum.Parse<KeyCode>(words[1]));
                    Engine.Frame();
                    break;
                case "press":
                    Input.SetButton(words[1], true);
                    // The button stays held through the frames of the wait, then is released, and
                    // one more frame runs so that GetButtonUp is seen.
                    Wait(Number(words[2]));
                    Input.SetButton(words[1], false);
                    Engine.Frame();
                    break;
                case "axis":
                    Input.SetAxis(words[1], Number(words[2]));
                    Wait(Number(words[3]));
                    Input.SetAxis(words[1], 0);
                    break;
                case "turn": Camera.main.transform.eulerAngles = new Vector3(Number(words[1]), Number(words[2]), Number(words[3])); break;
                // hit and part pass Collision objects, as collision messages take; enter and leave
                // pass the bare Colliders that trigger messages take.
                case "hit": Touch(words, "OnCollisionEnter", true); break;
                case "part": Touch(words, "OnCollisionExit", true); break;
                case "enter": Touch(words, "OnTriggerEnter", false); break;
                case "leave": Touch(words, "OnTriggerExit", false); break;
                case "move":
                    GameObject moved = Find(words[1]);
                    // Bodies here keep their velocity until something changes it, so a moved body
                    // is stopped or it would carry on from its new place.
                    moved.transform.position = Find(words[2]).transform.position;
                    if (moved.GetComponent<Rigidbody>() != null) moved.GetComponent<Rigidbody>().velocity = Vector3.zero;
                    break;
                case "send":
                    if (!Engine.SendMessage(Find(words[1]), words[2])) Engine.Report("? no " + words[2] + " on " + words[1]);
                    break;
                case "show": Engine.Report(Show(Find(words[1]))); break;
                case "wait": Wait(Number(words[1])); break;
                default: Engine.Report("? unknown command " + words[0]); break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
        {
            Engine.Report("? " + e.Message);
        }
    }

    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    static void Wait(float seconds)
    {
        // Seconds become a whole count of fixed steps, one frame each: with a step of 0.02, 1
        // second gives 50 frames, while 0.01 gives 0.5, which Math.Round takes to 0.
        for (int i = (int)Math.Round(seconds / Time.fixedDeltaTime); i > 0 && !Engine.QuitRequested; i--) Engine.Frame();
    }

    static GameObject Find(string name)
    {
        return Engine.Find(name) ?? throw new ArgumentException("no object " + name);
    }

    /// <summary>Both get the message: a collision with the other's collider, or the other's collider.</summary>
    static void Touch(string[] words, string message, bool collision)
    {
        GameObject a = Find(words[1]), b = Find(words[2]);
        Collider colliderA = a.GetComponent<Collider>(), colliderB = b.GetComponent<Collider>();
        // Both objects need a collider; the error names the first one without.
        if (colliderA == null || colliderB == null) throw new ArgumentException("no collider on " + (colliderA == null ? a : b).name);
        // a is sent the message before b, and each receives the other's collider.
        Engine.SendMessage(a, message, collision ? new Collision(colliderB) : (object)colliderB);
        Engine.SendMessage(b, message, collision ? new Collision(colliderA) : (object)colliderA);
    }

    /// <summary>
    /// One line: name, world position, Euler angles, whether active in the hierarchy, a velocity
    /// only if there is a Rigidbody, then the texts of every Text, then every TextMesh, then every
    /// Image's sprite in the object and its children, joined by |.
    /// </summary>
    static string Show(GameObject go)
    {
        Transform t = go.transform;
        var body = go.GetComponent<Rigidbody>();
        var texts = t.GetComponentsInChildren<Text>().Select(x => x.text)
            .Concat(t.GetComponentsInChildren<TextMesh>().Select(x => x.text))
            .Concat(t.GetComponentsInChildren<Image>().Select(x => "image " + x.sprite));
        return go.name + " position " + t.position + " rotation " + t.eulerAngles + " active " + go.activeInHierarchy +
            (body == null ? "" : " velocity " + body.velocity) + " text " + string.Join(" | ", texts);
    }
}
