// The start: does the engine's part. It builds the game's scene in code, plays the frame loop, feeds keys and mouse
// from lines of input and prints what the screen would show. Art and sound are placeholders: only names.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds one scene and drives it as text. Build must run before Step or Screen, because both read
/// the objects that Build keeps in the static fields below.
/// </summary>
public static class Game
{
    public static GameObject Player, Gui, Hud, Credits;
    public static StartMenu Menu;
    /// <summary>
    /// An item's index is its type number. Item tipo 2 is named Carta Igienica, and request i takes
    /// its name from Items[i % 4].
    /// </summary>
    static readonly string[] Items = { "Siringa", "Pasticche", "Carta Igienica", "Cibo" };

    /// <summary>
    /// Makes a new gradient on each call, red at 0 blending to green at 1. In the stub,
    /// Evaluate(0.5) gives (0.5, 0.5, 0), which prints as #7F7F00.
    /// </summary>
    static Gradient RedToGreen() => new Gradient
    {
        colorKeys = new[] { new GradientColorKey(new Color(1, 0, 0), 0), new GradientColorKey(new Color(0, 1, 0), 1) }
    };

    /// <summary>
    /// The position is set after parenting, so it is local to the parent. With no parent, it is the
    /// world position.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var made = new GameObject(name);
        made.transform.parent = parent?.transform;
        made.transform.localPosition = new Vector3(x, y, z);
        return made;
    }

    // A new scene: time stands still until Play.
    public static void Build()
    {
        // Engine.Clear resets time, input, cursor and seed, but not timeScale or these static
        // fields. Without these lines they would keep the previous game's values.
        Engine.Clear();
        StartMenu.creditsOpen = false;
        Inventario.selected = 0;
        Inventario.manoPrec = null;
        // With timeScale 0, each frame adds no time and the stub skips FixedUpdate and physics,
        // until timeScale is set again.
        Time.timeScale = 0;

        Player = Make("Infermieramentaziona");
        // At drag 10, the stub scales velocity by 1 - 10 × 0.02 = 0.8 on each physics step.
        Player.AddComponent<Rigidbody>().drag = 10;
        var body = Player.AddComponent<SphereCollider>();
        body.center = new Vector3(0, 1, 0);
        body.radius = 0.7f;
        Player.AddComponent<Movimentazione>();
        // The camera is a child 1.6 up, so it follows the player. The MainCamera tag is what lets
        // Camera.main, and so Screen, find it.
        var camera = Make("Main Camera", Player, 0, 1.6f);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<FPCamera>().rotationLerp = 10;
        var hand = Make("Mano", camera);
        var handAnimator = hand.AddComponent<Animator>();
        // Playing the state Attacca on this animator at once sends UpdateMano to the hand's
        // behaviours.
        handAnimator.events["Attacca"] = "UpdateMano";
        hand.AddComponent<Schifo>();

        Gui = Make("GUI");
        var reputation = Gui.AddComponent<Reputation>();
        reputation.initialReputation = 50;
        reputation.slider = Make("Slider", Gui).AddComponent<Slider>();
        reputation.fillArea = Make("Fill", reputation.slider.gameObject).AddComponent<Image>();
        reputation.colore = RedToGreen();
        reputation.USUCK = Make("USUCK", Gui);
        reputation.Awesome = Make("Awesome", Gui);
        Hud = Make("InGameHUD", Gui);
        Hud.SetActive(false);
        var inventory = Hud.AddComponent<Inventario>();
        inventory.Raccogli = KeyCode.E;
        inventory.animatorMano = handAnimator;
        // Each slot's Icon is its first child, which Screen reads with GetChild(0). slot must
        // already hold four entries, or this throws.
        for (int i = 0; i < 4; i++)
            Make("Icon", inventory.slot[i] = Make("Slot " + (i + 1), Hud)).AddComponent<Image>().enabled = false;
        Menu = Make("StartMenu", Gui).AddComponent<StartMenu>();
        Menu.InGameHUD = Hud;
        // Credits sits under the menu, so hiding the menu also hides the credits.
        Menu.credits = Credits = Make("Credits", Menu.gameObject);
        Credits.SetActive(false);

        // At eye height: ahead, right, behind and left of the player.
        for (byte tipo = 0; tipo < 4; tipo++)
        {
            // The angle is tipo × 90°: tipo 0 gives (0, 1.5, 1.2) and tipo 1 gives (1.2, 1.5, 0).
            // Float rounding leaves tiny nonzero values where sin or cos should be 0.
            var item = Make(Items[tipo], null, MathF.Sin(tipo * MathF.PI / 2) * 1.2f, 1.5f, MathF.Cos(tipo * MathF.PI / 2) * 1.2f);
            item.tag = "Item";
            var oggetto = item.AddComponent<Oggetto>();
            oggetto.tipo = tipo;
            oggetto.sprite = new Sprite(Items[tipo]);
            oggetto.mano = Make("Mano " + Items[tipo], hand);
            oggetto.mano.SetActive(false);
            item.AddComponent<SphereCollider>().radius = 0.2f;
            // Items start with no outline, and Screen lists only enabled Outlines.
            item.AddComponent<Outline>().enabled = false;
        }

        // Eight item requests, one to talk and one wish to die.
        var requests = Make("Richieste");
        for (int i = 0; i < 10; i++)
        {
            // Indices 0 to 7 cycle through the four items twice; 8 is Parla and 9 is Voglio
            // morire.
            var name = i < 8 ? Items[i % 4] : i == 8 ? "Parla" : "Voglio morire";
            var request = Make("Richiesta " + name, requests).AddComponent<Richiesta>();
            // For i = 8 and 9, the entry written (0 or 1) is set false, so neither request marks
            // any item here. tipiCheCurano needs at least four entries.
            request.tipiCheCurano[i % 4] = i < 8;
            request.Parla = i == 8;
            request.voglioMorire = i == 9;
            request.sprite = new Sprite(name);
            request.tempo = 20;
        }
        // A ground-level trigger of radius 1 at z = 6. A resident's sphere (centre 1.2 up, radius
        // 0.6) overlaps it when the centres are under 1.6 apart, which is about 1.06 horizontally.
        var spawnTarget = Make("SpawnTarget", null, 0, 0, 6);
        var area = spawnTarget.AddComponent<SphereCollider>();
        area.isTrigger = true;
        area.radius = 1;
        spawnTarget.AddComponent<Trigger>();
        // The residents' prefabs, under an inactive object, do not run.
        var prefabs = Make("Prefabs");
        // FindObjectsOfType skips objects under an inactive parent, so the frame loop and Screen
        // ignore these templates. A clone from Instantiate has no parent, so it is active.
        prefabs.SetActive(false);
        var spawn = Make("Spawner", null, 0, 0, 12).AddComponent<Spawn>();
        spawn.delaySpawn = new Vector2(4, 8);
        spawn.reputation = reputation;
        spawn.Vecchio = new[] { Resident("Vecchio", prefabs), Resident("Vecchia", prefabs) };

        var ambient = Make("Ambiente");
        ambient.AddComponent<AudioSource>();
        var sounds = ambient.AddComponent<PlayRandomAudio>();
        sounds.clip = Clips("ambiente", 4);
        sounds.secondiDelay = 15;
    }

    /// <summary>
    /// Names are numbered from 1: Clips("grazie", 3) gives grazie 1, grazie 2 and grazie 3.
    /// </summary>
    static AudioClip[] Clips(string name, int count) => Enumerable.Range(1, count).Select(i => new AudioClip($"{name} {i}")).ToArray();

    /// <summary>
    /// When this template is cloned with Object.Instantiate, fields such as img, Fumetto and
    /// camminata point at the clone's own parts.
    /// </summary>
    static GameObject Resident(string name, GameObject prefabs)
    {
        var resident = Make(name, prefabs);
        resident.tag = "Vecchio";
        resident.AddComponent<AudioSource>();
        resident.AddComponent<NavMeshAgent>().speed = 1.5f;
        var body = resident.AddComponent<Rigidbody>();
        // Being kinematic, the body is skipped by Rigidbody.Step, so only its NavMeshAgent moves
        // it and drag has no effect.
        body.isKinematic = true;
        body.drag = 5;
        var shape = resident.AddComponent<SphereCollider>();
        shape.center = new Vector3(0, 1.2f, 0);
        shape.radius = 0.6f;
        resident.AddComponent<Outline>().enabled = false;
        resident.AddComponent<PuliziaKontatti>().enabled = false;
        var vecchio = resident.AddComponent<Vecchio>();
        vecchio.goToSpawnTarget = true;
        vecchio.camminata = resident.AddComponent<Animator>();
        var canvas = Make("Canvas", resident, 0, 2.2f);
        canvas.AddComponent<Canvas>();
        vecchio.img = Make("Bubble", canvas);
        vecchio.img.SetActive(false);
        vecchio.Fumetto = vecchio.img.AddComponent<Image>();
        vecchio.Tempo = Make("Tempo", vecchio.img).AddComponent<Image>();
        vecchio.voglioMorire = Clips("voglio morire", 3);
        vecchio.requests = Clips("richiesta", 3);
        vecchio.satisfaction = Clips("grazie", 3);
        vecchio.random = Clips("frase", 9);
        vecchio.tempoRandomRichieste = new Vector2(5, 10);
        vecchio.changeDestinationTimeRandom = new Vector2(3, 6);
        vecchio.maxDistanceRandomTarget = 5;
        vecchio.colore = RedToGreen();
        return resident;
    }

    // One line of input, "N token ...": N frames with those inputs.
    public static string Step(string line)
    {
        // An empty line leaves no tokens, so tokens[0] throws IndexOutOfRangeException, which Main
        // reports.
        var tokens = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A non-number throws FormatException. A count of zero or less runs no frame but still
        // sets the inputs and prints the screen.
        int frames = int.Parse(tokens[0]);
        // Held keys and axes last for this line only, so a line without them releases everything.
        Input.held.Clear();
        Input.axes.Clear();
        foreach (var token in tokens.Skip(1))
        {
            // Mouse_X=3.5 sets axis Mouse X to 3.5; the invariant culture always reads the dot as
            // the decimal point. Any other plain token must be a KeyCode name such as E, or
            // Enum.Parse throws ArgumentException.
            var axis = token.Split('=');
            if (token == "Play" || token == "Credits")
            {
                // Acts like a button press, at once, and only while the menu is active in the
                // hierarchy; otherwise the token is ignored.
                if (Menu.gameObject.activeInHierarchy) (token == "Play" ? (Action)Menu.Play : Menu.Credits)();
            }
            else if (axis.Length == 2)
                Input.axes[axis[0].Replace('_', ' ')] = float.Parse(axis[1], CultureInfo.InvariantCulture);
            else
                Input.held.Add(Enum.Parse<KeyCode>(token));
        }
        // Keys count as pressed only in the first frame, since the loop clears pressed after each
        // frame, but they stay held for every frame of the line.
        Input.pressed.UnionWith(Input.held);
        for (; frames > 0 && !Application.hasQuit; frames--)
        {
            Engine.Frame();
            Input.pressed.Clear();
        }
        return Screen();
    }

    static string Shown(GameObject part) => part.activeInHierarchy ? "shown" : "hidden";
    /// <summary>
    /// Euler angles come in from 0 to 360; 350 becomes -10, while 180 stays 180.
    /// </summary>
    static float Signed(float angle) => angle > 180 ? angle - 360 : angle;

    /// <summary>
    /// Only objects active in the hierarchy are found, so the prefab templates never appear.
    /// </summary>
    public static string Screen()
    {
        var screen = new StringBuilder();
        var reputation = Gui.GetComponent<Reputation>();
        // These angles come from the camera's localRotation, so any turn of the player itself is
        // not included.
        var angles = Camera.main.transform.localRotation.eulerAngles;
        screen.AppendLine($"time {Time.time:0.00}s x{Time.timeScale} | menu {Shown(Menu.gameObject)} | credits {Shown(Credits)}"
            + $" | HUD {Shown(Hud)} | cursor {Cursor.lockState}, {(Cursor.visible ? "visible" : "hidden")}");
        screen.AppendLine($"reputation {reputation.Reputazione} fill {reputation.fillArea.color}"
            + (reputation.USUCK.activeSelf ? " USUCK" : "") + (reputation.Awesome.activeSelf ? " Awesome" : ""));
        screen.AppendLine($"camera pitch {Signed(angles.x):0.0} yaw {Signed(angles.y):0.0} | player at {Player.transform.position}");
        var slots = Hud.GetComponent<Inventario>().slot.Select(slot => slot.transform.GetChild(0).GetComponent<Image>());
        // selected counts from 0 but prints from 1. An icon's sprite name shows only while the
        // icon is enabled, and the hand's animator prints a state only within 0.5 s of its last
        // Play.
        screen.AppendLine($"slot {Inventario.selected + 1}:" + string.Concat(slots.Select(icon => $" [{(icon.enabled ? icon.sprite.name : "-")}]"))
            + $" | hand {(Inventario.manoPrec ? Inventario.manoPrec.name : "-")} {Camera.main.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0)}"
            + " | outlined:" + string.Concat(Object.FindObjectsOfType<Outline>().Where(o => o.enabled).Select(o => " " + o.gameObject.name)));
        // The request part needs GetCurrentRequest to give a live object, and the timer's fill
        // prints only while Tempo is enabled.
        foreach (var vecchio in Object.FindObjectsOfType<Vecchio>())
            screen.AppendLine($"{vecchio.gameObject.name} at {vecchio.transform.position} {(vecchio.goToSpawnTarget ? "to SpawnTarget" : "wandering")}"
                + (vecchio.GetCurrentRequest() ? $", request {vecchio.Fumetto.sprite.name} {(vecchio.Tempo.enabled ? $"{vecchio.Tempo.fillAmount:0.00}" : "")}" : ""));
        // plays counts the Play calls on each source; a source without a clip prints -.
        screen.AppendLine("audio:" + string.Concat(Object.FindObjectsOfType<AudioSource>()
            .Select(a => $" {a.gameObject.name} {(a.clip ? a.clip.name : "-")} x{a.plays};")));
        return screen.ToString();
    }

    /// <summary>
    /// Prints the first screen, then one screen per input line, until input ends or the game quits.
    /// </summary>
    public static void Main()
    {
        Build();
        Console.Write(Screen());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // Only these bad-input errors are caught and printed after ?, leaving the game
            // running; any other exception ends the program.
            try { Console.Write(Step(line)); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("? " + e.Message);
            }
            // Checked after every line, even one that failed.
            if (Application.hasQuit)
            {
                Console.WriteLine("The game quits.");
                return;
            }
        }
    }
}
