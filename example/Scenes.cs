// The build's two scenes, made in code with just the objects and fields that the scripts use, set
// as the editor would. Build index 0 is the menu, 1 the game.
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public static int scene;
    public static MainMenu menu;
    public static GameObject quitButton;
    public static PlayerMove player;
    public static AndroidGame touch;
    public static FollowPoints patrol;

    public static void Register() => SceneManager.builders = new System.Action[] { Menu, Game };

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
        var o = new GameObject(name, false) { tag = "Dead" };
        o.AddComponent<Collider2D>();
        return o;
    }

    static void Menu()
    {
        scene = 0;
        menu = Make("menu").AddComponent<MainMenu>();
        menu.creditsPanel = Make("credits panel", active: false);
        quitButton = Make("quit button");
        Make("webgl").AddComponent<WebglButton>().button = quitButton;
    }

    static void Game()
    {
        scene = 1;
        var p = Make("player", tag: "Player");
        player = p.AddComponent<PlayerMove>();
        p.AddComponent<Rigidbody2D>();
        p.AddComponent<AudioSource>();
        p.AddComponent<Collider2D>().size = new Vector2(1.5f, 1.5f);
        player.sprite = Make("sprite", parent: p);
        player.sprite.AddComponent<Animator>();
        player.dragPoint = Make("dragPoint", 0.4f, parent: p);

        var cam = Make("camera", tag: "MainCamera");
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraFollow>();

        var areas = Make("areas");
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
        patrol.points.AddRange(new[] { Make("point 1", 5, -3), Make("point 2", 6, -3), Make("point 3", 6, -2) });

        player.exitCollider = Make("exit", 0, -4, "Exit", false);
        player.exitCollider.AddComponent<Collider2D>();
        var end = player.exitCollider.AddComponent<EndGame>();
        end.panel = Make("fade panel");
        end.panel.AddComponent<Image>();
        end.winPanel = Make("win panel", active: false);
        menu = Make("menu button").AddComponent<MainMenu>();
        player.arrow = Make("arrow", 0, -3, active: false);
        player.killText = Make("kill text").AddComponent<TMP_Text>();
        player.killText.text = "0 kills";

        var music = Make("music").AddComponent<LowerPitch>();
        music.audioSource = music.gameObject.AddComponent<AudioSource>();

        touch = Make("touch").AddComponent<AndroidGame>();
        touch.joystick = Make("joystick", active: false);
        player.joystick = touch.joystick.AddComponent<Joystick>();
        touch.attackButton = Make("attack button", active: false);
        touch.grabButton = Make("grab button", active: false);

        player.deadChildRed = Asset("dead child red");
        player.deadChildBlue = Asset("dead child blue");
        player.bloodPuddle = new GameObject("blood puddle", false);
        player.bloodPuddle.AddComponent<Blood>();
        player.bloodPuddle.AddComponent<SpriteRenderer>();
        player.bloodPuddle.transform.localScale = new Vector3(0.01f, 0.01f, 0);
    }
}
