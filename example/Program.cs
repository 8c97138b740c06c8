// The start: does the engine's part for the game's scripts. It builds in code the scene that the game's scene
// would hold, plays Unity's frame loop at 50 frames a second, feeds keys and mouse from lines of input and prints
// what the screen would show. Art and sound are blank placeholders: a Sprite or AudioClip is only a name.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Game
{
    public static GameObject Player, Gui, Hud, Credits;
    public static StartMenu Menu;
    static readonly string[] Items = { "Siringa", "Pasticche", "Carta Igienica", "Cibo" };

    static Gradient RedToGreen() => new Gradient
    {
        colorKeys = new[] { new GradientColorKey(new Color(1, 0, 0), 0), new GradientColorKey(new Color(0, 1, 0), 1) }
    };

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var made = new GameObject(name);
        made.transform.parent = parent?.transform;
        made.transform.localPosition = new Vector3(x, y, z);
        return made;
    }

    // A new scene, as the game starts: time stands still until Play restores it.
    public static void Build()
    {
        Engine.Clear();
        StartMenu.creditsOpen = false;
        Inventario.selected = 0;
        Inventario.manoPrec = null;
        Time.timeScale = 0;

        Player = Make("Infermieramentaziona");
        Player.AddComponent<Rigidbody>().drag = 10;
        var body = Player.AddComponent<SphereCollider>();
        body.center = new Vector3(0, 1, 0);
        body.radius = 0.7f;
        Player.AddComponent<Movimentazione>();
        var camera = Make("Main Camera", Player, 0, 1.6f);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<FPCamera>().rotationLerp = 10;
        var hand = Make("Mano", camera);
        var handAnimator = hand.AddComponent<Animator>();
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
        hand.GetComponent<Schifo>().inv = inventory;
        for (int i = 0; i < 4; i++)
            Make("Icon", inventory.slot[i] = Make("Slot " + (i + 1), Hud)).AddComponent<Image>().enabled = false;
        Menu = Make("StartMenu", Gui).AddComponent<StartMenu>();
        Menu.InGameHUD = Hud;
        Menu.credits = Credits = Make("Credits", Menu.gameObject);
        Credits.SetActive(false);

        // The items lie at eye height around the player: ahead, right, behind and left.
        for (byte tipo = 0; tipo < 4; tipo++)
        {
            var item = Make(Items[tipo], null, MathF.Sin(tipo * MathF.PI / 2) * 1.2f, 1.5f, MathF.Cos(tipo * MathF.PI / 2) * 1.2f);
            item.tag = "Item";
            var oggetto = item.AddComponent<Oggetto>();
            oggetto.tipo = tipo;
            oggetto.sprite = new Sprite(Items[tipo]);
            oggetto.mano = Make("Mano " + Items[tipo], hand);
            oggetto.mano.SetActive(false);
            item.AddComponent<SphereCollider>().radius = 0.2f;
            item.AddComponent<Outline>().enabled = false;
        }

        var ambient = Make("Ambiente");
        ambient.AddComponent<AudioSource>();
        var sounds = ambient.AddComponent<PlayRandomAudio>();
        sounds.clip = Enumerable.Range(1, 4).Select(i => new AudioClip("ambiente " + i)).ToArray();
        sounds.secondiDelay = 15;
    }

    // One line of input, "N token ...": N frames with those inputs.
    public static string Step(string line)
    {
        var tokens = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = int.Parse(tokens[0]);
        Input.held.Clear();
        Input.axes.Clear();
        foreach (var token in tokens.Skip(1))
        {
            var axis = token.Split('=');
            if (token == "Play" || token == "Credits")
            {
                if (Menu.gameObject.activeInHierarchy && token == "Play") Menu.Play();
                else if (Menu.gameObject.activeInHierarchy) Menu.Credits();
            }
            else if (axis.Length == 2)
                Input.axes[axis[0].Replace('_', ' ')] = float.Parse(axis[1], CultureInfo.InvariantCulture);
            else
                Input.held.Add(Enum.Parse<KeyCode>(token));
        }
        Input.pressed.UnionWith(Input.held);
        for (; frames > 0 && !Application.hasQuit; frames--)
        {
            Engine.Frame();
            Input.pressed.Clear();
        }
        return Screen();
    }

    static string Shown(GameObject part) => part.activeInHierarchy ? "shown" : "hidden";
    static float Signed(float angle) => angle > 180 ? angle - 360 : angle;

    public static string Screen()
    {
        var screen = new StringBuilder();
        var reputation = Gui.GetComponent<Reputation>();
        var angles = Camera.main.transform.localRotation.eulerAngles;
        screen.AppendLine($"time {Time.time:0.00}s x{Time.timeScale} | menu {Shown(Menu.gameObject)} | credits {Shown(Credits)}"
            + $" | HUD {Shown(Hud)} | cursor {Cursor.lockState}, {(Cursor.visible ? "visible" : "hidden")}");
        screen.AppendLine($"reputation {reputation.Reputazionazione} fill {reputation.fillArea.color}"
            + (reputation.USUCK.activeSelf ? " USUCK" : "") + (reputation.Awesome.activeSelf ? " Awesome" : ""));
        screen.AppendLine($"camera pitch {Signed(angles.x):0.0} yaw {Signed(angles.y):0.0} | player at {Player.transform.position}");
        var slots = Hud.GetComponent<Inventario>().slot.Select(slot => slot.transform.GetChild(0).GetComponent<Image>());
        screen.AppendLine($"slot {Inventario.selected + 1}:" + string.Concat(slots.Select(icon => $" [{(icon.enabled ? icon.sprite.name : "-")}]"))
            + $" | hand {(Inventario.manoPrec ? Inventario.manoPrec.name : "-")} {Camera.main.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0)}"
            + " | outlined:" + string.Concat(Object.FindObjectsOfType<Outline>().Where(o => o.enabled).Select(o => " " + o.gameObject.name)));
        screen.AppendLine("audio:" + string.Concat(Object.FindObjectsOfType<AudioSource>()
            .Select(a => $" {a.gameObject.name} {(a.clip ? a.clip.name : "-")} x{a.plays};")));
        return screen.ToString();
    }

    public static void Main()
    {
        Build();
        Console.Write(Screen());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            try { Console.Write(Step(line)); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("? a line is \"N token ...\": " + e.Message);
            }
            if (Application.hasQuit)
            {
                Console.WriteLine("The game quits.");
                return;
            }
        }
    }
}
