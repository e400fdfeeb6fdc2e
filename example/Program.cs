/*
 * Runs the game from the console. Start resets culture, randomness and the mouse, registers Level
 * and loads scene 0. Each input line goes through Command, which sets keys, the mouse or pointer
 * events and then advances time through Run. Run re-aims the cursor before every Engine.Step.
 * Command returns a status line built from Level's static handles, and aim is the state it shares
 * with Run and Aim.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part on the engine stand-in: loads scene 0, turns typed commands into input, runs
/// frames of 1/60 s and prints a status line after each command.
/// </summary>
public static class Program
{
    /// <summary>
    /// Run rounds seconds to whole frames. For example, 0.5 s gives 30 frames, 0.01 s gives 1 frame
    /// and 0.005 s gives 0.
    /// </summary>
    const float Frame = 1f / 60f;
    /// <summary>
    /// Null until the first aim command; Start resets it.
    /// </summary>
    static Vector3? aim;

    public static void Main()
    {
        Start();
        string line;
        // Stops at the end of input or once Application.isPlaying turns false.
        while (Application.isPlaying && (line = System.Console.ReadLine()) != null)
            System.Console.WriteLine(Command(line));
    }

    public static void Start()
    {
        // Makes float.Parse and the status formats use '.' on any machine locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Application.isPlaying = true;
        // A fixed seed makes random outcomes repeat from run to run.
        Random.InitState(1);
        aim = null;
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Level.Register();
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// hold KEY[+KEY] SECONDS, press KEY, aim X Z, wait SECONDS, click N, use N, drag N M.
    /// </summary>
    public static string Command(string line)
    {
        // Repeated spaces are ignored. For a blank line, FirstOrDefault gives null, which falls to
        // the unknown-command case.
        string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                case "hold":
                case "press":
                    // Key names are case-insensitive and joined by '+'. For example, "hold
                    // W+LeftShift 2" holds both keys for 120 frames, and a bad name throws
                    // ArgumentException, which the catch below handles.
                    KeyCode[] keys = words[1].Split('+').Select(k => (KeyCode)System.Enum.Parse(typeof(KeyCode), k, true)).ToArray();
                    float seconds = words[0] == "press" ? Frame : float.Parse(words[2]);
                    foreach (KeyCode key in keys) Input.SetKey(key, true);
                    Run(seconds);
                    foreach (KeyCode key in keys) Input.SetKey(key, false);
                    break;
                case "aim":
                    // The target lies on the ground plane y 0.
                    aim = new Vector3(float.Parse(words[1]), 0, float.Parse(words[2]));
                    // Moves the cursor at once, so it is right before any frame runs.
                    Aim();
                    break;
                case "wait":
                    Run(float.Parse(words[1]));
                    break;
                case "click":
                case "use":
                    // click sends the left button and use sends the right, straight to the item's
                    // DragUI.
                    var click = new PointerEventData { button = words[0] == "click" ? PointerEventData.InputButton.Left : PointerEventData.InputButton.Right };
                    Item(words[1]).OnPointerClick(click);
                    Run(Frame);
                    break;
                case "drag":
                    DragUI item = Item(words[1]);
                    // A bad slot number throws ArgumentOutOfRangeException, an ArgumentException,
                    // so it is caught like a parse error.
                    InventorySlot target = Level.slots[int.Parse(words[2])];
                    var drag = new PointerEventData { pointerDrag = item.gameObject };
                    item.OnInitializePotentialDrag(drag);
                    item.OnBeginDrag(drag);
                    item.OnDrag(drag);
                    // OnDrop must come before OnEndDrag. It sets parentAfterDrag when the slot
                    // accepts the item, and OnEndDrag then moves the item there.
                    target.OnDrop(drag);
                    item.OnEndDrag(drag);
                    Run(Frame);
                    break;
                default:
                    return $"unknown command: {line}";
            }
        }
        catch (System.Exception e) when (e is System.FormatException || e is System.ArgumentException || e is System.IndexOutOfRangeException)
        {
            return $"can't read \"{line}\": {e.Message}";
        }
        return Status();
    }

    static DragUI Item(string slot)
    {
        Transform cell = Level.slots[int.Parse(slot)].transform;
        if (cell.childCount == 0) throw new System.ArgumentException($"slot {slot} is empty");
        // The first child of a filled slot is the item copy that holds the DragUI.
        return cell.GetChild(0).GetComponent<DragUI>();
    }

    static void Run(float seconds)
    {
        for (int frames = (int)System.Math.Round(seconds / Frame); frames > 0 && Application.isPlaying; frames--)
        {
            // The camera follows the player, so the same ground point falls on a different screen
            // pixel after each frame.
            Aim();
            Engine.Step(Frame);
        }
    }

    /// <summary>Keeps the cursor over the aimed ground point while the camera moves.</summary>
    static void Aim()
    {
        if (aim == null) return;
        Vector3 view = Camera.main.WorldToViewportPoint(aim.Value);
        // Viewport coordinates run 0 to 1. For example, a point at viewport x 0.25 on an
        // 800-pixel-wide screen puts the mouse at x 200.
        Input.mousePosition = new Vector3(view.x * Screen.width, view.y * Screen.height, 0);
    }

    static string Status()
    {
        string Place(Transform t) => $"({t.position.x:0.0}, {t.position.z:0.0})";
        Hoti1 player = Level.player;
        string enemies = string.Join(" ", Level.enemies.Select(e =>
            $"| {e.gameObject.name} {Place(e.transform)} HP {e.Healthbar.HealthSlider.value}{(e.gameObject.activeSelf ? "" : " hidden")}"));
        // Slots are listed in index order 0 to 4, with "-" for an empty slot.
        string bag = string.Join(", ", Level.slots.Select(s => s.transform.childCount == 0 ? "-" : s.transform.GetChild(0).GetComponent<DragUI>().itemData.itemName));
        return $"t={Time.time:0.00} player {Place(player.transform)} HP {player.Healthbar.HealthSlider.value}/{player.Healthbar.HealthSlider.maxValue}" +
            $" stamina {player.staminaBar.staminaFillImage.fillAmount * 100:0}% mana {player.manaBar.manaFillImage.fillAmount * 100:0}%" +
            $" | {Level.kills.text} {enemies} | loot: {Level.loot.text} | description: {Level.description.text.Replace('\n', ' ')} | bag: {bag}";
    }
}
