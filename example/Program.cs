// The start: plays each typed line as the engine would and prints the screen.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The first argument names the platform; if it is missing or is not a RuntimePlatform name,
// TryParse fails and leaves the default, WindowsPlayer, so a plain run plays as on desktop.
Enum.TryParse(args.FirstOrDefault(), out Application.platform);
// LoadScene indexes the builders installed here, so they must be in place before the first load.
Scenes.Register();
// Clears the scene list and builds the menu; the frame after it runs Start on each new active
// behaviour before the first status line.
SceneManager.LoadScene(0);
Engine.Frame();
Console.WriteLine(Status());
// Ends once a Quit command sets hasQuit or input runs out and ReadLine gives null.
while (!Application.hasQuit && Console.ReadLine() is string line)
{
    var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Every word after the first must be a number; one that is not becomes NaN, which empties the
    // switch key below so only the help line prints.
    var n = w.Skip(1).Select(s => float.TryParse(s, out float v) ? v : float.NaN).ToArray();
    // Frames to run after the command; a case may change it, and 0 runs none.
    int frames = 1;
    try
    {
        // The command and how many numbers follow it.
        switch (n.All(float.IsFinite) ? w.FirstOrDefault() + " " + n.Length : "")
        {
            // A command's key is its word and its count of numbers, e.g. "keys 1 0 10" gives "keys
            // 3" and "Quit" gives "Quit 0".
            case "LoadMain 0" or "LoadGame 0" or "LoadCredits 0" or "DisableCredits 0" or "Quit 0":
                // The word is itself a public MainMenu method, called by reflection on
                // Scenes.menu, which in the game scene is the menu button's MainMenu; reflection
                // wraps a thrown exception, so the catch prints GetBaseException's message.
                typeof(MainMenu).GetMethod(w[0]).Invoke(Scenes.menu, null);
                break;
            case "FadeOut 0":
                Scenes.player.exitCollider.GetComponent<EndGame>().FadeOut();
                break;
            case "keys 3":
                (Input.axes["Horizontal"], Input.axes["Vertical"], frames) = (n[0], n[1], (int)n[2]);
                break;
            case "touch 3":
                var stick = Scenes.player.joystick;
                (stick.Horizontal, stick.Vertical) = (n[0], n[1]);
                // The stick's frames run here so it can be centred straight after; frames is then
                // 0, so the shared call below runs nothing more.
                Engine.Frame((int)n[2]);
                (stick.Horizontal, stick.Vertical, frames) = (0, 0, 0);
                break;
            case "mouse 2":
                (Input.mousePosition, frames) = (new Vector3(n[0], n[1], 0), 0);
                break;
            case "click 1" when n[0] is 0 or 1:
                (Input.pressed[(int)n[0]], frames) = (true, 2);
                break;
            case "wait 1":
                // A count of 0 or less runs no frame.
                frames = (int)n[0];
                break;
            default:
                // The continue skips the status line, so an unknown command prints only this.
                Console.WriteLine("commands: see README.md");
                continue;
        }
        Engine.Frame(frames);
        Input.axes.Clear();
    }
    catch (Exception e)
    {
        // The engine logs a script's exception and plays on.
        Console.WriteLine(e.GetBaseException().Message);
    }
    // Printed after each valid command, also after one that threw.
    Console.WriteLine(Status());
}

// False when the object's own flag is off, when it has left the scene, or when a parent is hidden.
static string Shown(GameObject o) => o.activeInHierarchy ? "shown" : "hidden";

// For example "(0.60, 0.00) 27°": world position to two places and the turn about z in whole
// degrees, 0 to 360.
static string At(Transform t) => $"({t.position.x:F2}, {t.position.y:F2}) {t.eulerAngles.z:F0}°";

static string Status()
{
    var p = Scenes.player;
    // Scene 0 is the menu, whose status has no player.
    if (Scenes.scene == 0)
    {
        return $"menu | credits {Shown(Scenes.menu.creditsPanel)} | quit button {Shown(Scenes.quitButton)}";
    }
    var end = p.exitCollider.GetComponent<EndGame>();
    var cam = Camera.main;
    // Enemies and bodies are found by tag, so only active ones in the scene count; puddles carry
    // no tag and are counted by their Blood component instead.
    return $"player {At(p.transform)} {(p.sprite.GetComponent<Animator>().GetBool("moving") ? "moving" : "still")} | {p.killText.text}"
        + $" | {string.Join(", ", GameObject.FindGameObjectsWithTag("Enemy").Select(e => e.name + " " + At(e.transform)))}"
        + $" | bodies {GameObject.FindGameObjectsWithTag("Dead").Length} puddles {Engine.objects.Count(o => o.GetComponent<Blood>() != null)} carried {p.holdingBody}"
        + $" | exit {At(p.exitCollider.transform)} {Shown(p.exitCollider)} arrow {Shown(p.arrow)} touch {Shown(Scenes.touch.joystick)} | camera {At(cam.transform)} size {cam.orthographicSize}"
        + $" | patrol {At(Scenes.patrol.transform)} | pitch {LowerPitch.lp.audioSource.pitch:F3}"
        + $" | fade {end.panel.GetComponent<Image>().color.a:F2} win {Shown(end.winPanel)} player {Shown(p.gameObject)}";
}

// The build's two scenes, with just the objects and fields that the scripts use.
public static class Scenes
{
    public static int scene;
    public static MainMenu menu;
    public static GameObject quitButton;
    public static PlayerMove player;
    public static AndroidGame touch;
    public static FollowPoints patrol;

    /// <summary>
    /// Index 0 builds the menu and 1 the game, the build indexes LoadScene is given.
    /// </summary>
    public static void Register() => SceneManager.builders = new System.Action[] { Menu, Game };

    /// <summary>
    /// x and y are world coordinates even under a parent, because the position is set through the
    /// parent's transform; the object joins the scene when made.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, string tag = null, bool active = true, GameObject parent = null)
    {
        var o = new GameObject(name) { tag = tag, activeSelf = active };
        o.transform.parent = parent?.transform;
        o.transform.position = new Vector3(x, y, 0);
        return o;
    }

    // A prefab asset, not in the scene.
    static GameObject Asset(string name)
    {
        // Made outside the scene, so tag searches and frames skip it until Instantiate copies it
        // in; the Dead tag then makes each copy count as a body.
        var o = new GameObject(name, false) { tag = "Dead" };
        o.AddComponent<Collider2D>();
        return o;
    }

    static void Menu()
    {
        scene = 0;
        menu = Make("menu").AddComponent<MainMenu>();
        menu.creditsPanel = Make("credits panel", active: false);
        // The quit button is kept here and also handed to WebglButton; the menu test expects it
        // hidden on WebGL.
        Make("webgl").AddComponent<WebglButton>().button = quitButton = Make("quit button");
    }

    static void Game()
    {
        scene = 1;
        var p = Make("player", tag: "Player");
        player = p.AddComponent<PlayerMove>();
        p.AddComponent<Rigidbody2D>();
        p.AddComponent<AudioSource>();
        // A 1.5 box: with an enemy's 1 box the two touch once their centres are under 1.25 apart
        // on both axes.
        p.AddComponent<Collider2D>().size = new Vector2(1.5f, 1.5f);
        player.sprite = Make("sprite", parent: p);
        player.sprite.AddComponent<Animator>();
        // Carried bodies are parented here, 0.4 right of the player.
        player.dragPoint = Make("dragPoint", 0.4f, parent: p);

        var cam = Make("camera", tag: "MainCamera");
        // The touch test expects the camera at the player's position plus this z of -10.
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraFollow>();

        var areas = Make("areas");
        // Each area is a 3 by 2 box under areas with its enemy starting at its centre; every enemy
        // gets the areas parent, whose children are the boxes it stops in.
        foreach (var (name, x, y) in new[] { ("red", -4f, 2f), ("blue", 4f, 2f), ("green", 0f, 5f) })
        {
            Make("area " + name, x, y, parent: areas).AddComponent<BoxCollider2D>().size = new Vector2(3, 2);
            var e = Make("child " + name, x, y, "Enemy");
            var move = e.AddComponent<ChildMove>();
            move.speed = 1;
            move.colliders = areas;
            e.AddComponent<Animator>();
            e.AddComponent<Collider2D>();
        }

        patrol = Make("patrol", 5, -3).AddComponent<FollowPoints>();
        // The patrol starts on the first point; the points run 1 right, then 1 up.
        patrol.points.AddRange(new[] { Make("point 1", 5, -3), Make("point 2", 6, -3), Make("point 3", 6, -2) });

        player.exitCollider = Make("exit", 0, -4, "Exit", false);
        player.exitCollider.AddComponent<Collider2D>();
        var end = player.exitCollider.AddComponent<EndGame>();
        end.panel = Make("fade panel");
        end.panel.AddComponent<Image>();
        end.winPanel = Make("win panel", active: false);
        // Replaces the menu's MainMenu, so menu commands act on the game's menu button.
        menu = Make("menu button").AddComponent<MainMenu>();
        player.arrow = Make("arrow", 0, -3, active: false);
        player.killText = Make("kill text").AddComponent<TMP_Text>();
        player.killText.text = "0 kills";

        var music = Make("music").AddComponent<LowerPitch>();
        music.audioSource = music.gameObject.AddComponent<AudioSource>();

        touch = Make("touch").AddComponent<AndroidGame>();
        // Touch controls start hidden; the touch test expects them shown on Android.
        touch.joystick = Make("joystick", active: false);
        player.joystick = touch.joystick.AddComponent<Joystick>();
        touch.attackButton = Make("attack button", active: false);
        touch.grabButton = Make("grab button", active: false);

        // Only red and blue have body assets, so killing green leaves no body.
        player.deadChildRed = Asset("dead child red");
        player.deadChildBlue = Asset("dead child blue");
        // The puddle template stays out of the scene; Instantiate gives each copy its 0.01 scale,
        // the size a new puddle grows from.
        player.bloodPuddle = new GameObject("blood puddle", false);
        player.bloodPuddle.AddComponent<Blood>();
        player.bloodPuddle.AddComponent<SpriteRenderer>();
        player.bloodPuddle.transform.localScale = new Vector3(0.01f, 0.01f, 0);
    }
}
