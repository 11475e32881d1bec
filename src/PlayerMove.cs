/*
 * Drives the player: Update reads keyboard, joystick and mouse to move and aim and records clicks,
 * and FixedUpdate passes those clicks to the physics step. The trigger callbacks then use them to
 * kill enemies in reach, leaving a corpse and a tinted blood puddle, or to pick up and carry
 * corpses. Once no enemy remains, each fixed step shows the exit and arrow and lowers the music
 * pitch, and touching the exit starts the end-game fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerMove : MonoBehaviour
{
    public float speed = 3;
    private Vector3 mousePos;
    public string[] bloodColors = { "#B10404", "#DD0023", "#A71200", "#660000", "#8B0000", "#CC1100", "#800000" };
    public double joystickSens = 0.3f;
    private Camera cam;
    private Rigidbody2D rb;

    public GameObject sprite;
    private Animator animator;
    public GameObject dragPoint;
    public GameObject exitCollider;
    public GameObject arrow;
    public GameObject deadChildRed;
    public GameObject deadChildBlue;
    public GameObject bloodPuddle;
    public TMP_Text killText;
    public int kills;
    public bool holdingBody;
    // Clicks wait from Update for the next fixed step.
    bool[] clicks = new bool[2], stepClicks = new bool[2];
    AudioSource audio;
    public Joystick joystick;
    // Start is called before the first frame update
    void Start()
    {
        animator = sprite.GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
        cam = Camera.main;
        audio = GetComponent<AudioSource>();

        if (Application.platform == RuntimePlatform.Android)
        {
            // A smaller orthographic size zooms the camera in on Android.
            cam.orthographicSize = 0.5f;
        }

    }

    /// <summary>
    /// Swaps the buffers so stepClicks holds every click gathered since the last fixed step, then
    /// empties the other buffer for new frames. Trigger callbacks in this physics step read
    /// stepClicks, so a click counts for one step even when several frames pass between steps, and
    /// a second fixed step in the same frame sees no clicks.
    /// </summary>
    void FixedUpdate()
    {   
        (stepClicks, clicks) = (clicks, stepClicks);
        System.Array.Clear(clicks);
        // A right click while carrying drops the body, which is taken to be dragPoint's first
        // child.
        if (stepClicks[1] && holdingBody == true)
        {
            dragPoint.transform.GetChild(0).SetParent(null);
            holdingBody = false;
            // So this step grabs nothing.
            stepClicks[1] = false;
        }

        // This runs on every fixed step while the level is clear, so the pitch keeps dropping step
        // by step.
        if (GameObject.FindGameObjectsWithTag("Enemy").Length == 0)
        {
            exitCollider.SetActive(true);
            arrow.SetActive(true);
            LowerPitch.lp.Activate();
        }
    }

    void Update()
    {
        clicks[0] |= Input.GetMouseButtonDown(0);
        clicks[1] |= Input.GetMouseButtonDown(1);
        float x = Input.GetAxisRaw("Horizontal") * speed * Time.deltaTime;
        float y = Input.GetAxisRaw("Vertical") * speed * Time.deltaTime;

            if (Application.platform == RuntimePlatform.Android)
            {
                x = joystick.Horizontal * speed * Time.deltaTime;
                y = joystick.Vertical * speed * Time.deltaTime;
            }
            Vector3 playerMovement = new Vector3(x, y, 0f);
        // direction is the joystick vector (H, V) turned 90° counterclockwise; used as the up
        // axis, it makes the local x axis face the movement. For example, pushing the joystick
        // right gives up equal to world up, with x facing right.
        Vector3 direction = Vector3.up * joystick.Horizontal + Vector3.left * joystick.Vertical;

        if (playerMovement.x != 0 || playerMovement.y != 0)
        {
                transform.Translate(playerMovement, Space.World);
                transform.rotation = Quaternion.LookRotation(Vector3.forward, direction);
                        animator.SetBool("moving", true);

        }
        else if (playerMovement.x == 0 && playerMovement.y == 0)
        {
            animator.SetBool("moving", false);
        }

        if (Application.platform != RuntimePlatform.Android)
        {

            mousePos = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z - cam.transform.position.z));
            // Off Android this runs after the joystick rotation, so the mouse aim decides the
            // facing; the z offset places the mouse point on the world z = 0 plane.
            rb.transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(mousePos.y - transform.position.y, mousePos.x - transform.position.x) * Mathf.Rad2Deg);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Enemy")
        {
            // This reads stepClicks rather than live input because the callback runs in the
            // physics step; every enemy overlapping during that step is killed by the same click.
            if (stepClicks[0] && !holdingBody)
            {

                // The corpse prefab follows the enemy's name; an enemy whose name has neither
                // color still leaves blood but no corpse.
                if (collision.gameObject.name.Contains("red"))
                {
                    Instantiate(deadChildRed, collision.transform.position, Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0f, 360f)));
                }

                else if (collision.gameObject.name.Contains("blue"))
                {
                    Instantiate(deadChildBlue, collision.transform.position, Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0f, 360f)));
                }

                GameObject blood = Instantiate(bloodPuddle, collision.transform.position, Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0f, 360f)));
                // The puddle grows toward this random scale of 0.13 to 0.17 on each axis.
                blood.GetComponent<Blood>().newScale = new Vector3(UnityEngine.Random.Range(0.13f, 0.17f), UnityEngine.Random.Range(0.13f, 0.17f), 0);
                Color tempColor;
                int randomIndex = Random.Range(0, bloodColors.Length);
                Debug.Log(bloodColors[randomIndex]);
                // Gives the puddle one hex color picked at random from bloodColors.
                ColorUtility.TryParseHtmlString(bloodColors[randomIndex], out tempColor);
                blood.GetComponent<SpriteRenderer>().color = tempColor;
                Destroy(collision.gameObject);

                kills += 1;

                killText.text = kills.ToString() + " kills";

                audio.Play();

            }
        } else if (collision.gameObject.tag == "Dead")
        {
            // After the first grab holdingBody is true, so only one corpse is taken per step even
            // when several overlap.
            if (stepClicks[1] && !holdingBody)
            {
                // Parenting to dragPoint makes the body follow the player until FixedUpdate drops
                // it.
                collision.transform.parent = dragPoint.transform;
                collision.transform.position = dragPoint.transform.position;
                collision.transform.rotation = Quaternion.identity;
                holdingBody = true;
            }
        }
        
    }

    private IEnumerator waitForSeconds(float x)
    {
        yield return new WaitForSeconds(x);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Exit")
        {
            // Sets the exit's EndGame fade flag directly, which starts the fade to the win panel.
            collision.GetComponent<EndGame>().fade = true;
        }
    }
}
