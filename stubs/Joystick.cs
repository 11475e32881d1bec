// Stand-in for the on-screen joystick asset's Joystick: the host's touch sets the stick position.
using UnityEngine;

public class Joystick : MonoBehaviour
{
    public float Horizontal;
    public float Vertical;
}
