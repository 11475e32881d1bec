// Stand-in for the engine's UI, scene and TextMeshPro modules: the members the scripts call.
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
        // One builder a build index, registered by the host.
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
