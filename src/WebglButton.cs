using UnityEngine;

public class WebglButton : MonoBehaviour
{
    public GameObject button;

    // Start is called before the first frame update
    void Start()
    {
        // The button is hidden only in WebGL builds. Other platforms keep its scene state.
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            button.SetActive(false);
        }
    }
}
