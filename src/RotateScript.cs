/*
 * Orbits rend around this object's position about the world up axis at speed degrees per second.
 */
using UnityEngine;

public class RotateScript : MonoBehaviour {

    public Transform rend;
    public float speed;

    private void FixedUpdate()
    {
        rend.RotateAround(transform.position, Vector3.up, speed * Time.fixedDeltaTime);
    }
}
