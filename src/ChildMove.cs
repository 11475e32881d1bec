/*
 * Makes a child wander between random spots: a coroutine picks a random child of colliders, takes
 * a random point inside that child's box collider bounds as the waypoint, waits a few seconds and
 * then restarts itself. Meanwhile, Update walks toward the current waypoint at a fixed speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChildMove : MonoBehaviour
{
    public float speed;
    public float range;
    public float maxDistance;
    public GameObject colliders;   

    private Vector2 wayPoint;
    private Animator animator;
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        // The coroutine runs up to its first wait right away, so a waypoint is set before the
        // first Update.
        StartCoroutine(SetNewDestination());
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = Vector2.MoveTowards(transform.position, wayPoint, speed * Time.deltaTime);
       
    }

    IEnumerator SetNewDestination()
    {
        animator.SetBool("moving", true);
        int index = Random.Range(0, colliders.transform.childCount);
        GameObject child = colliders.transform.GetChild(index).gameObject;
        Bounds bounds = child.GetComponent<BoxCollider2D>().bounds;
        // wayPoint is a Vector2, so the random z is dropped.
        wayPoint = new Vector3(Random.Range(bounds.min.x, bounds.max.x),
                               Random.Range(bounds.min.y, bounds.max.y),
                               Random.Range(bounds.min.z, bounds.max.z));
        // The int overload leaves out the upper bound, so the wait is 2, 3, 4 or 5 seconds.
        yield return new WaitForSeconds(Random.Range(2, 6));
        // Each round starts a fresh coroutine while the current one ends, so one chain runs at a
        // time; colliders needs at least one child with a BoxCollider2D.
        StartCoroutine(SetNewDestination());
    }
}
