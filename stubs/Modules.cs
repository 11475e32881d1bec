// Stand-ins for the engine's UI, scene and TextMeshPro modules and the on-screen joystick asset.
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The host's builder for each build index.
        public static System.Action[] builders;

        public static void LoadScene(int buildIndex)
        {
            Engine.objects.Clear();
            builders[buildIndex]();
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text;
    }
}

public class Joystick : UnityEngine.MonoBehaviour
{
    public float Horizontal, Vertical;
}
