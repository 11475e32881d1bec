/*
 * Grows a spawned blood puddle each frame toward newScale, which PlayerMove sets to a random size
 * right after creating it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Blood : MonoBehaviour
{
    public Vector3 newScale = new Vector3(0.15f, 0.15f, 0);
    public float speed = 2;
    // Update is called once per frame
    void Update()
    {
        // Each frame closes speed times frame time of the remaining gap, so at speed 2 and 60 fps
        // about 3% per frame, and growth slows as it nears the target.
        transform.localScale = Vector3.Lerp(transform.localScale, newScale, speed * Time.deltaTime);     
    }
}
