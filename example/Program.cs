/*
 * Runs the game as a console loop: it builds the scene, steps one frame and prints the visible
 * screens, then reads one command per line until input ends or "quit" is typed. Do turns each
 * command into a button press, trigger or collision messages between named objects, a pose, the
 * truck's speed, or elapsed time. After that it runs one frame, and Screen rebuilds the text view
 * from the active children of the object named UI. Find resolves object names for the commands,
 * mapping "Truck" to GameMaster's current player car. Argument, index and format errors come back
 * as the command's reply instead of ending the loop.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Source.Masters;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: loads the scene, runs frames and turns typed commands into taps,
/// trigger and collision events and the truck's motion.
/// </summary>
public class Host
{
    public Host()
    {
        // One frame runs here so that every new script has had Start before the first screen is
        // printed.
        Scene.Build();
        Engine.Frame();
    }

    public static void Main()
    {
        var host = new Host();
        Console.WriteLine(host.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(host.Do(line));
            // The check comes after Do, so "quit" still runs Engine.Quit and prints its reply
            // before the loop ends.
            if (line.Trim() == "quit")
                break;
        }
    }

    // "Truck" is the current truck; other names are those of active objects.
    public static GameObject Find(string name)
    {
        // The name is resolved on every call, so it follows whatever playerCarGO holds at that
        // moment.
        if (name == "Truck")
            name = GameMaster.instance.playerCarGO.name;
        // With duplicate names the first match wins. The ArgumentException is caught in Do, so an
        // unknown name becomes the command's reply.
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name)
            ?? throw new ArgumentException("no active object " + name);
    }

    /// <summary>
    /// The invariant culture makes "1.5" parse the same on any system. Bad text throws
    /// FormatException, which Do catches.
    /// </summary>
    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// Runs one command, then a frame (or the frames of "wait"), and returns the screen.
    /// </summary>
    public string Do(string line)
    {
        // Repeated spaces don't shift the arguments. An empty line gives an empty array, whose
        // FirstOrDefault is null, so the help text is returned.
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (a.FirstOrDefault())
            {
                case "click":
                    // A missing name throws IndexOutOfRangeException, which the catch below
                    // handles. A button that is enabled but not interactable is reported the same
                    // as a missing one.
                    var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == a[1] && b.enabled);
                    if (button == null || !button.interactable)
                        return "no button " + a[1] + " to click\n" + Screen();
                    // Pointer down and up go to the button and its children before onClick, so
                    // components that react to press and release see a whole tap.
                    foreach (IPointerDownHandler h in button.gameObject.GetComponentsInChildren<IPointerDownHandler>())
                        h.OnPointerDown(new PointerEventData());
                    foreach (IPointerUpHandler h in button.gameObject.GetComponentsInChildren<IPointerUpHandler>())
                        h.OnPointerUp(new PointerEventData());
                    button.onClick.Invoke();
                    break;
                case "enter":
                case "exit":
                    string message = a[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit";
                    GameObject first = Find(a[1]), second = Find(a[2]);
                    // Each side gets the other's collider, as in a real trigger contact. For
                    // example, "enter Truck Spawn2" calls OnTriggerEnter on both objects.
                    first.SendMessage(message, second.GetComponent<Collider>());
                    second.SendMessage(message, first.GetComponent<Collider>());
                    break;
                case "collide":
                    Find(a[1]).SendMessage("OnCollisionEnter", new Collision());
                    Find(a[2]).SendMessage("OnCollisionEnter", new Collision());
                    break;
                case "move":
                    Find(a[1]).transform.position = new Vector3(Num(a[2]), Num(a[3]), Num(a[4]));
                    break;
                case "tilt":
                    // Only the z angle is kept; the x and y rotation become zero.
                    Find(a[1]).transform.rotation = Quaternion.Euler(0f, 0f, Num(a[2]));
                    break;
                case "speed":
                    GameMaster.instance.playerCarGO.GetComponent<RCCCarControllerV2>().speed = Num(a[1]);
                    break;
                case "wait":
                    // Run rounds seconds / frameStep to a number of frames, e.g. "wait 1" runs 50
                    // frames of 0.02. The return skips the extra frame below.
                    Engine.Run(Num(a[1]));
                    return Screen();
                case "quit":
                    Engine.Quit();
                    return "Game closed, progress saved.";
                default:
                    return "commands: click NAME, enter A B, exit A B, collide A B, move NAME x y z, tilt NAME z, speed V, wait S, quit";
            }
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
        {
            // Only input-shaped errors are turned into a reply; any other exception ends the
            // program.
            return e.Message;
        }
        // The frame lets the command's effects (new scripts' Start, Update, Invoke, destroys)
        // settle before the screen is read.
        Engine.Frame();
        return Screen();
    }

    /// <summary>
    /// The visible screens, each with its texts and buttons.
    /// </summary>
    public string Screen()
    {
        var text = new StringBuilder();
        // First throws if no object named UI exists.
        Transform ui = UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.gameObject.name == "UI");
        for (int i = 0; i < ui.childCount; i++)
        {
            GameObject screen = ui.GetChild(i).gameObject;
            // A screen's own active flag decides whether it is shown.
            if (!screen.activeSelf)
                continue;
            text.AppendLine("== " + screen.name + " ==");
            // Empty texts are skipped, so labels appear only once something fills them.
            foreach (Text t in screen.GetComponentsInChildren<Text>().Where(t => t.text != ""))
                text.AppendLine(t.gameObject.name + ": " + t.text);
            // Buttons whose component is disabled are hidden; non-interactable ones are listed as
            // e.g. "[Buy (disabled)]".
            text.AppendLine(string.Join(" ", screen.GetComponentsInChildren<Button>().Where(b => b.enabled)
                .Select(b => "[" + b.gameObject.name + (b.interactable ? "]" : " (disabled)]"))));
        }
        // With no active screen this gives an empty string.
        return text.ToString().TrimEnd();
    }
}
