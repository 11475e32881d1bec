/*
 * xUnit tests that play the example's scenes through the stub engine: each test loads a scene for
 * a platform with Load, sets keys, pointer, joystick or positions, runs frames, and checks
 * objects, fields and printed output. Engine, Input, Time and Scenes are static and shared by
 * every test, so the constructor clears the key axes, registers the builders and captures Console
 * output; LoadScene then empties the scene. Time.time keeps growing from test to test, so timings
 * are counted in frames. Click and Kill supply the press and the overlap that the attack and grab
 * checks depend on.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The jobs on the example's scenes; jobs on one path share a test.
public class Jobs
{
    readonly System.IO.StringWriter log = new();
    PlayerMove player => Scenes.player;

    public Jobs()
    {
        // Everything printed, Debug.Log included, lands in log for the blood and escape checks.
        Console.SetOut(log);
        Input.axes.Clear();
        Scenes.Register();
    }

    /// <summary>
    /// The platform is set before the build, so the first frame, which runs Start, already sees it.
    /// </summary>
    static void Load(int scene, RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
    {
        Application.platform = platform;
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    // At 100 fps: the click's frame has no fixed step, the next has.
    static void Click(int button)
    {
        Input.pressed[button] = true;
        Time.deltaTime = 0.01f;
        Engine.Frame(2);
        // Restored, since every other frame count here assumes 0.02 s frames.
        Time.deltaTime = 0.02f;
    }

    /// <summary>
    /// Null once the enemy is killed, since only active objects in the scene are found.
    /// </summary>
    static GameObject Enemy(string name) => GameObject.FindGameObjectsWithTag("Enemy").FirstOrDefault(e => e.name == name);

    // Lets the two touch, then left-clicks.
    void Kill(string name)
    {
        player.transform.position = Enemy(name).transform.position;
        // This frame's fixed step records the overlap before the click.
        Engine.Frame();
        Click(0);
    }

    [Fact]
    public void MenuButtonsAndTheQuitButtonOnWebGL()
    {
        Load(0);
        Assert.True(Scenes.quitButton.activeSelf);
        var menu = Scenes.menu;
        menu.LoadCredits();
        Assert.True(menu.creditsPanel.activeSelf);
        menu.DisableCredits();
        Assert.False(menu.creditsPanel.activeSelf);
        menu.LoadGame();
        Assert.NotNull(GameObject.FindGameObjectWithTag("Player"));
        Scenes.menu.LoadMain();
        Assert.Equal(0, Scenes.scene);
        Scenes.menu.Quit();
        Assert.True(Application.hasQuit);
        // Loading again on WebGL hides the quit button that Windows showed.
        Load(0, RuntimePlatform.WebGLPlayer);
        Assert.False(Scenes.quitButton.activeSelf);
    }

    [Theory]
    [InlineData(RuntimePlatform.Android, true, 0.5f)]
    [InlineData(RuntimePlatform.WindowsPlayer, false, 5)]
    public void TouchControlsMoveAimAndTheCamera(RuntimePlatform platform, bool android, float size)
    {
        Load(1, platform);
        Assert.All(new[] { Scenes.touch.joystick, Scenes.touch.attackButton, Scenes.touch.grabButton }, b => Assert.Equal(android, b.activeSelf));
        Assert.Equal(size, Camera.main.orthographicSize);
        var t = player.transform;
        var animator = player.sprite.GetComponent<Animator>();
        // (700, 450) is 300 and 150 pixels from the screen centre; at size 5 that is 5 and 2.5
        // world units.
        Input.mousePosition = new Vector3(700, 450, 0);
        Input.axes["Horizontal"] = 1;
        player.joystick.Vertical = 1;
        // Moving 0.6 in 10 frames of 0.02 s is 3 units a second.
        Engine.Frame(10);
        Assert.True(animator.GetBool("moving"));
        // Android moves and turns with the stick; elsewhere keys move, the mouse turns.
        Assert.True(t.position == (android ? new Vector3(0, 0.6f, 0) : new Vector3(0.6f, 0, 0)));
        Input.axes.Clear();
        player.joystick.Vertical = 0;
        Engine.Frame();
        Assert.False(animator.GetBool("moving"));
        // The mouse is 5 right and 2.5 up of the camera.
        Assert.Equal(android ? 90 : Math.Atan2(2.5, 5) * 180 / Math.PI, t.eulerAngles.z, 2);
        Assert.True(Camera.main.transform.position == t.position + new Vector3(0, 0, -10));
    }

    [Theory]
    [InlineData("child red", "dead child red")]
    [InlineData("child blue", "dead child blue")]
    [InlineData("child green", null)]
    public void KillLeavesBodyAndGrowingBlood(string name, string body)
    {
        Load(1);
        // A swing with no enemy in reach, the nearest being over 4 away; the count must still end
        // at 1 after the kill.
        Click(0);
        Kill(name);
        Assert.Null(Enemy(name));
        Assert.Equal("1 kills", player.killText.text);
        Assert.True(player.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(body, GameObject.FindGameObjectWithTag("Dead")?.name);
        // The newest scene object is taken to be the puddle.
        var blood = Engine.objects.Last().transform;
        var scale = blood.GetComponent<Blood>().newScale;
        Assert.All(new[] { scale.x, scale.y }, s => Assert.InRange(s, 0.13f, 0.17f));
        // The log ends with a newline, so the last line written is the second-last piece: the
        // chosen blood colour.
        var logged = log.ToString().Split('\n')[^2].Trim();
        Assert.Contains(logged, player.bloodColors);
        ColorUtility.TryParseHtmlString(logged, out var color);
        Assert.Equal(color, blood.GetComponent<SpriteRenderer>().color);
        // From 0.01, a frame closes 2 x 0.02 of the gap.
        Engine.Frame();
        Assert.Equal(0.01 + (scale.x - 0.01) * 0.04, blood.localScale.x, 5);
    }

    [Fact]
    public void CarryABody()
    {
        Load(1);
        Kill("child red");
        var body = GameObject.FindGameObjectWithTag("Dead").transform;
        Engine.Frame();
        Click(1);
        Assert.Equal(player.dragPoint.transform, body.parent);
        // A |W| close to 1 means the body is barely turned.
        Assert.True(Math.Abs(body.rotation.q.W) > 0.9999f);
        Input.axes["Vertical"] = 1;
        Engine.Frame(10);
        Assert.True(body.position == player.dragPoint.transform.position);
        // No kill while it is held.
        Kill("child blue");
        Assert.NotNull(Enemy("child blue"));
        // Vertical is still held, so the next 10 frames move the player away; the dropped body
        // must stay where it was left.
        Click(1);
        var dropped = body.position;
        Engine.Frame(10);
        Assert.True(body.parent == null && body.position == dropped);
    }

    [Fact]
    public void LevelClearedThenEscape()
    {
        Load(1);
        Array.ForEach(new[] { "child red", "child blue", "child green" }, Kill);
        Engine.Frame();
        Assert.True(player.exitCollider.activeSelf && player.arrow.activeSelf);
        var music = LowerPitch.lp.audioSource;
        Assert.Equal(0.995, music.pitch, 4);
        Engine.Frame(300);
        Assert.Equal(0, music.pitch);

        player.transform.position = player.exitCollider.transform.position;
        var end = player.exitCollider.GetComponent<EndGame>();
        Engine.Frame(149);
        // 1.49 after 149 frames is 0.01 a frame; the stub's Color does not clamp.
        Assert.Equal(1.49, end.panel.GetComponent<UnityEngine.UI.Image>().color.a, 4);
        Engine.Frame(10);
        Assert.False(player.gameObject.activeSelf);
        Assert.True(end.winPanel.activeSelf);
        // The message must be printed once, not every frame.
        Assert.Single(log.ToString().Split('\n'), l => l.Trim() == "ALPHA DETECTED YOOOOOAAA");
    }

    [Fact]
    public void ChildWandersToPointsInTheAreas()
    {
        Load(1);
        var child = Enemy("child red").transform;
        var areas = child.GetComponent<ChildMove>().colliders.transform;
        // Each distinct place where the child stood still.
        var stops = new System.Collections.Generic.HashSet<Vector2>();
        // 200 s at 2 to 5 s a point: many stops.
        for (int frame = 0; frame < 10000; frame++)
        {
            var before = child.position;
            Engine.Frame();
            var p = child.position;
            // At speed 1, a 0.02 s frame moves the child at most 0.02.
            Assert.True(Vector3.MoveTowards(before, p, 0.02f) == p);
            // A frame without movement is a stop; each new stop must lie inside one of the three
            // area boxes, edges included.
            if (p == before && stops.Add(p))
            {
                Assert.Contains(Enumerable.Range(0, 3), i => areas.GetChild(i).GetComponent<BoxCollider2D>().bounds is var b && b.min.x <= p.x && p.x <= b.max.x && b.min.y <= p.y && p.y <= b.max.y);
            }
        }
        Assert.True(stops.Count > 1 && child.GetComponent<Animator>().GetBool("moving"));
    }

    [Fact]
    public void PatrolLoopsThroughThePoints()
    {
        Load(1);
        var patrol = Scenes.patrol.transform;
        var points = Scenes.patrol.points.Select(p => p.transform.position).ToArray();
        // A unit at 0.5 a second takes 100 frames.
        Engine.Frame(100);
        Assert.True(patrol.position == points[1]);
        Assert.InRange(patrol.eulerAngles.z, 1, 89);
        // Back to the first point: 1 up plus the √2 diagonal is about 2.414 units, 4.83 s at 0.5 a
        // second, so 242 frames cover it.
        Engine.Frame(242);
        Assert.True(patrol.position == points[0]);
    }
}
