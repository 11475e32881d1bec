/*
 * Shows the on-screen joystick, attack button and grab button when running on Android; on other
 * platforms they keep the active state the scene gave them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class AndroidGame : MonoBehaviour
{
    public GameObject joystick;
    public GameObject attackButton;
    public GameObject grabButton;
    // Start is called before the first frame update
    void Start()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            joystick.SetActive(true);
            attackButton.SetActive(true);
            grabButton.SetActive(true);
        }
    }
}
