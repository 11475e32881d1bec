using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The jobs of ../shared/JOBS.md, on the example's scenes and the stand-in's frame loop; where two
// jobs take one path, one test holds both.
public class Jobs
{
    readonly System.IO.StringWriter log = new();
    PlayerMove player => Scenes.player;

    public Jobs()
    {
        Console.SetOut(log);
        Input.axes.Clear();
        Input.mousePosition = new Vector3(600, 300, 0);
        Scenes.Register();
    }

    static void Load(int scene, RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
    {
        Application.platform = platform;
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    static void Click(int button)
    {
        Input.pressed[button] = true;
        Engine.Frame();
    }

    static GameObject Enemy(string name) => GameObject.FindGameObjectsWithTag("Enemy").FirstOrDefault(e => e.name == name);

    // Puts the player on the enemy, lets the two touch, then left-clicks; gives where it stood.
    Vector3 Kill(string name)
    {
        player.transform.position = Enemy(name).transform.position;
        Engine.Frame();
        var at = Enemy(name).transform.position;
        Click(0);
        return at;
    }

    [Fact]
    public void MenuButtons()
    {
        Load(0);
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
    }

    [Theory]
    [InlineData(RuntimePlatform.WebGLPlayer, false)]
    [InlineData(RuntimePlatform.Android, true)]
    public void QuitButtonHiddenOnlyOnWebGL(RuntimePlatform platform, bool shown)
    {
        Load(0, platform);
        Assert.Equal(shown, Scenes.quitButton.activeSelf);
    }

    [Theory]
    [InlineData(RuntimePlatform.Android, true, 0.5f)]
    [InlineData(RuntimePlatform.WindowsPlayer, false, 5)]
    public void TouchControlsOnlyOnAndroid(RuntimePlatform platform, bool shown, float size)
    {
        Load(1, platform);
        Assert.All(new[] { Scenes.touch.joystick, Scenes.touch.attackButton, Scenes.touch.grabButton }, b => Assert.Equal(shown, b.activeSelf));
        Assert.Equal(size, Camera.main.orthographicSize);
    }

    [Fact]
    public void MoveAimAndTheCameraFollows()
    {
        Load(1);
        var animator = player.sprite.GetComponent<Animator>();
        Input.mousePosition = new Vector3(700, 450, 0);
        Input.axes["Horizontal"] = 1;
        Engine.Frame(10);
        Assert.Equal(0.6, player.transform.position.x, 4);
        Assert.True(animator.GetBool("moving"));
        Input.axes.Clear();
        Engine.Frame();
        Assert.False(animator.GetBool("moving"));
        Assert.Equal(Math.Atan2(2.5, 5) * 180 / Math.PI, player.transform.eulerAngles.z, 2);
        Assert.True(Camera.main.transform.position == player.transform.position + new Vector3(0, 0, -10));

        Load(1, RuntimePlatform.Android);
        player.joystick.Vertical = 1;
        Engine.Frame(10);
        Assert.Equal(0.6, player.transform.position.y, 4);
        Assert.Equal(90, player.transform.eulerAngles.z, 2);
    }

    [Fact]
    public void KillLeavesBodyAndGrowingBlood()
    {
        Load(1);
        Click(0);
        int kills = 0;
        foreach (var name in new[] { "child red", "child blue", "child green" })
        {
            var at = Kill(name);
            Assert.Null(Enemy(name));
            Assert.Equal(++kills + " kills", player.killText.text);
            var dead = GameObject.FindGameObjectsWithTag("Dead");
            Assert.Equal(Math.Min(kills, 2), dead.Length);
            Assert.True(dead.Last().name == "dead " + name && dead.Last().transform.position == at || kills == 3);
            var puddles = Engine.objects.Where(o => o.GetComponent<Blood>() != null);
            Assert.Equal(kills, puddles.Count());
            var blood = puddles.Last().transform;
            Assert.True(blood.position == at);
            var scale = blood.GetComponent<Blood>().newScale;
            Assert.All(new[] { scale.x, scale.y }, s => Assert.InRange(s, 0.13f, 0.17f));
            var logged = log.ToString().Split('\n')[^2].Trim();
            Assert.Contains(logged, player.bloodColors);
            ColorUtility.TryParseHtmlString(logged, out var color);
            Assert.Equal(color, blood.GetComponent<SpriteRenderer>().color);

            Engine.Frame();
            var before = blood.localScale;
            Engine.Frame();
            Assert.Equal(before.x + (scale.x - before.x) * 2 * 0.02f, blood.localScale.x, 5);
        }
        Assert.True(player.GetComponent<AudioSource>().isPlaying);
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
        Assert.True(Math.Abs(body.rotation.q.W) > 0.9999f);
        Input.axes["Vertical"] = 1;
        Engine.Frame(10);
        Assert.True(body.position == player.dragPoint.transform.position);
        // No kill while it is held.
        Kill("child blue");
        Assert.NotNull(Enemy("child blue"));
        Click(1);
        var dropped = body.position;
        Engine.Frame(10);
        Assert.Null(body.parent);
        Assert.True(body.position == dropped);
    }

    [Fact]
    public void LevelClearedThenEscape()
    {
        Load(1);
        Array.ForEach(new[] { "child red", "child blue", "child green" }, n => Kill(n));
        Engine.Frame();
        Assert.True(player.exitCollider.activeSelf && player.arrow.activeSelf);
        var music = LowerPitch.lp.audioSource;
        Assert.Equal(0.995, music.pitch, 4);
        Engine.Frame();
        Assert.Equal(0.99, music.pitch, 4);
        Engine.Frame(300);
        Assert.Equal(0, music.pitch);

        player.transform.position = player.exitCollider.transform.position;
        var end = player.exitCollider.GetComponent<EndGame>();
        Engine.Frame();
        Assert.Equal(0.01, end.panel.GetComponent<UnityEngine.UI.Image>().color.a, 4);
        Engine.Frame(148);
        Assert.True(player.gameObject.activeSelf);
        Engine.Frame(10);
        Assert.False(player.gameObject.activeSelf);
        Assert.True(end.winPanel.activeSelf);
        Assert.Single(log.ToString().Split('\n'), l => l.Trim() == "ALPHA DETECTED YOOOOOAAA");
    }

    [Fact]
    public void ChildWandersToPointsInTheAreas()
    {
        Load(1);
        var child = Enemy("child red").transform;
        var areas = child.GetComponent<ChildMove>().colliders.transform;
        var boxes = Enumerable.Range(0, 3).Select(i => areas.GetChild(i).GetComponent<BoxCollider2D>().bounds);
        var stops = new System.Collections.Generic.HashSet<Vector2>();
        // At speed 1, 2 to 5 s a point, it stops many times in 200 s.
        for (int frame = 0; frame < 10000; frame++)
        {
            var before = child.position;
            Engine.Frame();
            var p = child.position;
            Assert.InRange(Math.Abs(p.x - before.x) + Math.Abs(p.y - before.y), 0, 0.029f);
            if (p == before && stops.Add(p))
            {
                Assert.Contains(boxes, b => b.min.x <= p.x && p.x <= b.max.x && b.min.y <= p.y && p.y <= b.max.y);
            }
        }
        Assert.True(stops.Count > 1);
        Assert.True(child.GetComponent<Animator>().GetBool("moving"));
    }

    [Fact]
    public void PatrolLoopsThroughThePoints()
    {
        Load(1);
        var patrol = Scenes.patrol;
        var points = patrol.points.Select(p => p.transform.position).ToArray();
        // A unit at 0.5 a second takes 100 frames.
        Engine.Frame(100);
        Assert.True(patrol.transform.position == points[1]);
        Assert.InRange(patrol.transform.eulerAngles.z, 1, 89);
        Engine.Frame(100);
        Assert.True(patrol.transform.position == points[2]);
        Engine.Frame(142);
        Assert.True(patrol.transform.position == points[0]);
        Assert.Equal(1, patrol.i);
    }
}
