/*
 * Moves the object around a closed loop of points at 0.5 units per second, going to the next point
 * on arrival and wrapping to the first, while turning smoothly to face the current target.
 */
using System.Collections.Generic;
using UnityEngine;

public class FollowPoints : MonoBehaviour
{
    public List<GameObject> points = new List<GameObject>();
    /// <summary>
    /// Index of the current target point; points must not be empty.
    /// </summary>
    public int i;

    // Update is called once per frame
    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, points[i].transform.position, 0.5f * Time.deltaTime);


        // MoveTowards lands exactly on the target once it is within one step, so this equality
        // test detects arrival.
        if (transform.position == points[i].transform.position)
        {
            i++;

            if (i == points.Count)
            {
                i = 0;
            }
        }

        Vector2 dir = points[i].transform.position - transform.position;
        dir = dir.normalized;
        // Atan2 gives the heading in degrees, treating the local x axis as the facing direction;
        // for example, a target straight above gives 90.
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        Quaternion angleAxis = Quaternion.AngleAxis(angle, Vector3.forward);
        transform.rotation = Quaternion.Slerp(transform.rotation, angleAxis, 5 * Time.deltaTime);
    }
}
