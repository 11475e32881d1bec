/*
 * Fades the panel's image in once fade is set, either by FadeOut or by PlayerMove when the player
 * enters the exit trigger. When alpha reaches 1.5 it shows winPanel, stops the fade and
 * deactivates the player.
 */
using UnityEngine;
using UnityEngine.UI;


public class EndGame : MonoBehaviour
{
    public float speed = 0.5f;
    public GameObject panel;
    public GameObject winPanel;
    private Image image;
    public bool fade;
    // Start is called before the first frame update
    void Start()
    {
        image = panel.GetComponent<Image>();
    }

    public void FadeOut()
    {
        fade = true;
    }
    void Update()
    {
        if (fade == true)
        {
            image.color = new Color(image.color.r,
                                    image.color.g,
                                    image.color.b,
                                    image.color.a + (speed * Time.deltaTime));
           
            // The threshold lies above 1, so the fade runs on past full opacity; at speed 0.5 from
            // alpha 0 it takes 3 seconds.
            if (image.color.a >= 1.5f)
            {
                Debug.Log("ALPHA DETECTED YOOOOOAAA");
                winPanel.SetActive(true);
                fade = false;
                GameObject.FindGameObjectWithTag("Player").SetActive(false);
            }
        }
    }
}
