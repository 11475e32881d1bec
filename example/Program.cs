// The start: does the engine player's part. Loads the menu, then plays each typed line as input and
// prints what the screen shows. The first argument names the platform (Android, WebGLPlayer).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
Enum.TryParse(args.FirstOrDefault(), out Application.platform);
Scenes.Register();
SceneManager.LoadScene(0);
Engine.Frame();
Console.WriteLine(Status());
string line;
while (!Application.hasQuit && (line = Console.ReadLine()) != null)
{
    var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    var n = w.Skip(1).Select(s => float.TryParse(s, out float v) ? v : float.NaN).ToArray();
    var stick = Scenes.player?.joystick;
    int frames = 1;
    try
    {
        // The command and how many numbers follow it.
        switch (n.All(float.IsFinite) ? w.FirstOrDefault() + " " + n.Length : "")
        {
            case "LoadMain 0" or "LoadGame 0" or "LoadCredits 0" or "DisableCredits 0" or "Quit 0":
                typeof(MainMenu).GetMethod(w[0]).Invoke(Scenes.menu, null);
                break;
            case "FadeOut 0":
                Scenes.player.exitCollider.GetComponent<EndGame>().FadeOut();
                break;
            case "keys 3":
                (Input.axes["Horizontal"], Input.axes["Vertical"], frames) = (n[0], n[1], (int)n[2]);
                break;
            case "touch 3":
                (stick.Horizontal, stick.Vertical, frames) = (n[0], n[1], (int)n[2]);
                break;
            case "mouse 2":
                (Input.mousePosition, frames) = (new Vector3(n[0], n[1], 0), 0);
                break;
            case "click 1" when n[0] is 0 or 1:
                Input.pressed[(int)n[0]] = true;
                break;
            case "wait 1":
                frames = (int)n[0];
                break;
            default:
                Console.WriteLine("commands: LoadMain, LoadGame, LoadCredits, DisableCredits, Quit, FadeOut, keys H V N, touch H V N, mouse X Y, click B, wait N");
                continue;
        }
        Engine.Frame(frames);
        Input.axes.Clear();
        if (stick != null)
        {
            (stick.Horizontal, stick.Vertical) = (0, 0);
        }
    }
    catch (Exception e)
    {
        // The engine logs a script's exception and plays on.
        Console.WriteLine(e.GetBaseException().Message);
    }
    Console.WriteLine(Status());
}

static string Shown(GameObject o) => o.activeInHierarchy ? "shown" : "hidden";

static string At(Transform t) => $"({t.position.x:F2}, {t.position.y:F2})";

static string Status()
{
    var p = Scenes.player;
    if (Scenes.scene == 0)
    {
        return $"menu | credits {Shown(Scenes.menu.creditsPanel)} | quit button {Shown(Scenes.quitButton)}";
    }
    var end = p.exitCollider.GetComponent<EndGame>();
    var cam = Camera.main;
    return $"player {At(p.transform)} {p.transform.eulerAngles.z:F0}° {(p.sprite.GetComponent<Animator>().GetBool("moving") ? "moving" : "still")} | {p.killText.text}"
        + $" | {string.Join(", ", GameObject.FindGameObjectsWithTag("Enemy").Select(e => e.name + " " + At(e.transform)))}"
        + $" | bodies {GameObject.FindGameObjectsWithTag("Dead").Length} puddles {Engine.objects.Count(o => o.GetComponent<Blood>() != null)} carried {p.holdingBody}"
        + $" | exit {Shown(p.exitCollider)} arrow {Shown(p.arrow)} touch {Shown(Scenes.touch.joystick)} | camera {At(cam.transform)} size {cam.orthographicSize}"
        + $" | patrol {At(Scenes.patrol.transform)} {Scenes.patrol.transform.eulerAngles.z:F0}° | pitch {LowerPitch.lp.audioSource.pitch:F3}"
        + $" | fade {end.panel.GetComponent<UnityEngine.UI.Image>().color.a:F2} win {Shown(end.winPanel)} player {Shown(p.gameObject)}";
}
