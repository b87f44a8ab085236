/*
 * The start: plays the engine player's part and no more. It names the layers, registers every
 * scene (Scenes.cs builds them as the scene files would), loads Splash and steps frames, reading
 * one command a line: wait S, click NAME [N], hold NAME, release NAME, drag NAME DX DY, key K,
 * pick NAME N, screen, objects, quit. A press (click, hold, release, drag, key) is followed by one
 * frame, as a player's presses come in frames of their own.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the engine player and the person at the controls. Launch resets the engine, names layers,
/// sets which layer pairs ignore collisions, registers scenes and loads Splash. Run then passes
/// each input line to Execute until input ends, a quit command arrives or the engine asks to quit.
/// Execute looks up active objects by name through Find and Collect. It invokes buttons, sends
/// pointer events, sets dropdowns, or prints the UI tree and tank and wave state. The pointers
/// dictionary is the state shared between hold, drag and release.
/// </summary>
public static class GameHost
{
    /// <summary>
    /// The array index is the layer number, so Water is 4, Hero 8 and ReflectBarrier 15. Null
    /// entries leave that layer unnamed.
    /// </summary>
    static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
        "Hero", "Enemies", "EnemyBullets", "BulletHero", "Invisible", "FakeHero", "Bonus", "ReflectBarrier" };

    /// <summary>The layer collision matrix: pairs of layers that don't collide.</summary>
    static readonly string[,] ignored = { { "Hero", "BulletHero" }, { "Invisible", "BulletHero" }, { "Enemies", "EnemyBullets" },
        { "BulletHero", "BulletHero" }, { "EnemyBullets", "EnemyBullets" }, { "BulletHero", "EnemyBullets" },
        { "Ignore Raycast", "BulletHero" }, { "Ignore Raycast", "EnemyBullets" } };

    /// <summary>
    /// Where each pressed object's pointer is, in screen units. An entry lives from its hold or
    /// first drag until its release.
    /// </summary>
    static readonly Dictionary<GameObject, Vector2> pointers = new Dictionary<GameObject, Vector2>();

    public static void Launch(TextWriter output)
    {
        // Resetting the engine and clearing pointers first lets Launch run again from a clean
        // start.
        Engine.Reset();
        Engine.log = output;
        pointers.Clear();
        for (int i = 0; i < layers.Length; i++)
        {
            if (layers[i] != null)
                LayerMask.SetLayerName(i, layers[i]);
        }
        // GetLength(0) is the number of pairs, eight here.
        for (int i = 0; i < ignored.GetLength(0); i++)
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer(ignored[i, 0]), LayerMask.NameToLayer(ignored[i, 1]));
        // Drop bonuses are taken by the hero only; wrecks (moved to Water) touch nothing but the ground;
        // the reflect barrier meets enemy bullets only.
        for (int i = 0; i < 32; i++)
        {
            // Layer numbers past the 16 named ones count as not EnemyBullets. So ReflectBarrier
            // ignores all 32 layers, itself included, except EnemyBullets.
            if (layers.Length <= i || layers[i] != "EnemyBullets")
                Physics.IgnoreLayerCollision(LayerMask.NameToLayer("ReflectBarrier"), i);
            // Bonus keeps collisions only with Hero and Invisible.
            if (layers.Length <= i || (layers[i] != "Hero" && layers[i] != "Invisible"))
                Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Bonus"), i);
            // Water keeps only its collision with layer 0, Default, and ignores even itself.
            if (i != 0)
                Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Water"), i);
        }
        // Scenes must be registered before LoadScene can find "Splash" by name.
        Scenes.Register();
        SceneManager.LoadScene("Splash");
    }

    public static void Run(TextReader input, TextWriter output)
    {
        Launch(output);
        string line;
        // The quit flag is checked before reading, so no line is consumed after a quit.
        while (!Engine.quitRequested && (line = input.ReadLine()) != null)
        {
            if (!Execute(line, output))
                break;
        }
    }

    /// <summary>Carries out one command; false once the run is over.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        // A null separator splits on any whitespace, and RemoveEmptyEntries drops runs of it. A
        // blank line does nothing and is not echoed.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        output.WriteLine("> " + line.Trim());
        // Commands ignore case, but names do not, since Collect compares them with ==.
        string command = words[0].ToLowerInvariant();
        string name = words.Length > 1 ? words[1] : string.Empty;
        switch (command)
        {
            case "wait":
                // With no number given, Number returns 0.
                Engine.Run(Number(words, 1));
                break;
            case "click":
                // An optional third word picks among same-named objects: "click Play 2" takes the
                // second active Play in hierarchy order.
                Click(name, words.Length > 2 ? (int)Number(words, 2) : 1, output);
                break;
            case "hold":
                Pointer(name, EventTriggerType.PointerDown, Vector2.zero, output);
                break;
            case "release":
                Pointer(name, EventTriggerType.PointerUp, Vector2.zero, output);
                break;
            case "drag":
                // A missing DX or DY counts as 0.
                Pointer(name, EventTriggerType.Drag, new Vector2(Number(words, 2), Number(words, 3)), output);
                break;
            case "key":
                // The key name is parsed ignoring case, so "key space" and "key Space" both give
                // KeyCode.Space.
                Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), name, true));
                break;
            case "pick":
                Pick(name, (int)Number(words, 2), output);
                break;
            case "screen":
                foreach (GameObject root in Engine.RootObjects())
                    PrintUi(root.transform, 0, output);
                foreach (string label in GUI.labels)
                    output.WriteLine("\"" + label + "\"");
                break;
            case "objects":
                foreach (GameObject root in Engine.RootObjects())
                    PrintObjects(root.transform, output);
                break;
            case "quit":
                // Quit returns before the step below, so no frame follows it.
                return false;
            default:
                output.WriteLine("Unknown command: " + command);
                break;
        }
        // Only presses get a frame of their own. Wait, pick, screen, objects and unknown commands
        // do not.
        if (command == "click" || command == "hold" || command == "release" || command == "drag" || command == "key")
            Engine.Step();
        // A handler that asked to quit ends Run after this command.
        return !Engine.quitRequested;
    }

    static float Number(string[] words, int index)
    {
        // The invariant culture reads "1.5" the same under any locale. A malformed number throws
        // FormatException.
        return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : 0f;
    }

    /// <summary>Active objects of the loaded scenes named name, in hierarchy order.</summary>
    static List<GameObject> Find(string name)
    {
        List<GameObject> found = new List<GameObject>();
        foreach (GameObject root in Engine.RootObjects())
            Collect(root.transform, name, found);
        return found;
    }

    static void Collect(Transform t, string name, List<GameObject> found)
    {
        // An inactive object is skipped together with its whole subtree.
        if (!t.gameObject.activeInHierarchy)
            return;
        if (t.gameObject.name == name)
            found.Add(t.gameObject);
        foreach (Transform child in t)
            Collect(child, name, found);
    }

    static void Click(string name, int number, TextWriter output)
    {
        List<GameObject> found = Find(name);
        // Too few matches prints a notice and sends nothing.
        if (found.Count < number)
        {
            output.WriteLine("No active object named " + name);
            return;
        }
        GameObject go = found[number - 1];
        Button button = go.GetComponent<Button>();
        // An enabled Button is invoked directly, not through pointer events. If it is not
        // interactable, a notice is printed instead. Any other object gets a PointerDown followed
        // by a PointerUp.
        if (button && button.enabled)
        {
            if (button.interactable)
                Catch(button.onClick.Invoke, output);
            else
                output.WriteLine(name + " is not available");
            return;
        }
        Pointer(name, EventTriggerType.PointerDown, Vector2.zero, output);
        Pointer(name, EventTriggerType.PointerUp, Vector2.zero, output);
    }

    /// <summary>Chooses option number (from 1) of the active dropdown named name.</summary>
    static void Pick(string name, int number, TextWriter output)
    {
        // Takes the first active match that has a Dropdown; Unity's bool test on the component
        // drops objects without one.
        Dropdown dropdown = Find(name).Select(go => go.GetComponent<Dropdown>()).FirstOrDefault(d => d);
        if (dropdown == null || number < 1 || number > dropdown.options.Count)
        {
            output.WriteLine("No option " + number + " of a dropdown named " + name);
            return;
        }
        // Options count from 1 but value counts from 0: "pick Quality 2" sets value 1. Setting
        // value runs the dropdown's change listeners, so the call goes through Catch.
        Catch(() => dropdown.value = number - 1, output);
    }

    static void Pointer(string name, EventTriggerType type, Vector2 delta, TextWriter output)
    {
        // Pointer events go to the first active match only.
        GameObject go = Find(name).FirstOrDefault();
        if (go == null)
        {
            output.WriteLine("No active object named " + name);
            return;
        }
        // A drag with no press yet sends a PointerDown first, which also records the start
        // position.
        if (type == EventTriggerType.Drag && !pointers.ContainsKey(go))
            Pointer(name, EventTriggerType.PointerDown, Vector2.zero, output);
        Vector2 position;
        // Starts from the object's world x and y, then adds up deltas. An object at (100, 50)
        // dragged by 10 0 twice sends (110, 50) and then (120, 50).
        if (!pointers.TryGetValue(go, out position))
            position = go.transform.position;
        position += delta;
        // Release forgets the position, so the next hold starts over from the object.
        if (type == EventTriggerType.PointerUp)
            pointers.Remove(go);
        else
            pointers[go] = position;

        PointerEventData data = new PointerEventData(null);
        data.position = position;
        data.delta = delta;
        Catch(() => EventTrigger.Execute(go, type, data), output);
    }

    /// <summary>As the engine does: what a handler throws is logged, and the run goes on.</summary>
    static void Catch(Action handler, TextWriter output)
    {
        try
        {
            handler();
        }
        catch (Exception e)
        {
            // Prints, for example, "Exception: NullReferenceException: message [Type.Method]".
            // Without a TargetSite the brackets hold just ".".
            output.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + " [" + e.TargetSite?.DeclaringType?.Name + "." + e.TargetSite?.Name + "]");
        }
    }

    static void PrintUi(Transform t, int depth, TextWriter output)
    {
        GameObject go = t.gameObject;
        // activeSelf is tested, so an inactive object hides itself and all its children.
        if (!go.activeSelf)
            return;
        string pad = new string(' ', depth * 2);
        // before lets the text below tell whether this object printed a line as a button or bar,
        // so its text can be indented under that line.
        int before = depth;
        Button button = go.GetComponent<Button>();
        Image image = go.GetComponent<Image>();
        Text text = go.GetComponent<Text>();
        Dropdown dropdown = go.GetComponent<Dropdown>();
        // Shows the chosen option in angle brackets; the check skips a dropdown whose value is
        // past its options.
        if (dropdown && dropdown.options.Count > dropdown.value)
            output.WriteLine(pad + "<" + go.name + "> \"" + dropdown.options[dropdown.value].text + "\"");
        if (button && button.enabled)
        {
            // A tint shows only when the colours differ from the defaults, as normal alpha in
            // percent: 0.5 prints " tint 50%".
            string tint = button.colors.Equals(ColorBlock.defaultColorBlock) ? string.Empty : " tint " + Mathf.RoundToInt(button.colors.normalColor.a * 100) + "%";
            output.WriteLine(pad + "[" + go.name + "]" + tint + (button.interactable ? string.Empty : " (not available)"));
            depth++;
        }
        else if (image && image.enabled && Visible(image))
        {
            // A bar drawn by its width shows as the share of it: the fill times the x scale.
            output.WriteLine(pad + go.name + " " + Mathf.RoundToInt(image.fillAmount * t.localScale.x * 100) + "%");
            depth++;
        }
        if (text && text.enabled)
        {
            // Line breaks become spaces so each text prints on one line.
            output.WriteLine(pad + (depth > before ? "  " : string.Empty) + "\"" + text.text.Replace("\n", " ") + "\"");
        }
        foreach (Transform child in t)
            PrintUi(child, depth, output);
    }

    /// <summary>False for an image faded out, by its colour or by CrossFadeAlpha.</summary>
    static bool Visible(Image image)
    {
        CanvasRenderer fade = image.GetComponent<CanvasRenderer>();
        // Alpha 0 from either source hides the image. With no CanvasRenderer, the colour alone
        // decides.
        return image.color.a > 0 && (fade == null || fade.GetAlpha() > 0);
    }

    static void PrintObjects(Transform t, TextWriter output)
    {
        if (!t.gameObject.activeInHierarchy)
            return;
        // Lists only behaviours from the game's own assembly, the one holding PlayerManager, so
        // engine components are left out. An object with none prints nothing, but its children are
        // still visited.
        List<string> names = t.GetComponents<MonoBehaviour>()
            .Where(c => c.GetType().Assembly == typeof(PlayerManager).Assembly)
            .Select(c => c.GetType().Name).ToList();
        if (names.Count > 0)
        {
            Vector3 p = t.position;
            string line = t.gameObject.name + " [" + string.Join(", ", names) + "] at ("
                + p.x.ToString("0.0", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.0", CultureInfo.InvariantCulture)
                + ", " + p.z.ToString("0.0", CultureInfo.InvariantCulture) + ")";
            BaseTank tank = t.GetComponent<BaseTank>();
            if (tank)
                line += " health " + tank.currentHealth + " facing " + Mathf.RoundToInt(t.eulerAngles.y);
            WavesManager waves = t.GetComponent<WavesManager>();
            if (waves)
            {
                // waveNumber is raised once a wave has spawned: the wave fought is the one before, unless it is still spawning.
                int wave = waves.waveNumber - (waves.waveNumber == 1 || waves.IsInvoking("AddEnemy") ? 0 : 1);
                // Past maxWaves, every wave has spawned. Otherwise waveNumber 3 with no pending
                // AddEnemy shows wave 2. Its budget is level power times constUpPowerWave to the
                // power wave−1, so power 100 and factor 1.2 at wave 3 give 144.
                line += waves.waveNumber > waves.maxWaves ? " all " + waves.maxWaves + " waves out"
                    : " wave " + wave + " of " + waves.maxWaves + " budget " + Mathf.RoundToInt(waves.GetLevelPower() * Mathf.Pow(waves.constUpPowerWave, wave - 1));
            }
            output.WriteLine(line);
        }
        foreach (Transform child in t)
            PrintObjects(child, output);
    }
}
