/*
 * Caches a child collider holder and renderer on wake, then spins that renderer about Y every
 * physics step. Subclasses override the virtual Start, FixedUpdate, Update, ResetStatus and
 * Initiate hooks; the last three are empty here.
 */
using UnityEngine;

public class Block : MonoBehaviour
{

    public float rotationalVelocityY;
    Vector3 rotationalVelocity;
    public ColliderParent colliders;
    public Renderer rend;
    
    public void Awake()
    {
        colliders = GetComponentInChildren<ColliderParent>();
        rend = GetComponentInChildren<Renderer>();
    }

    // Use this for initialization
    protected virtual void Start ()
    {
        rotationalVelocity = new Vector3(0, rotationalVelocityY, 0);
    }

    // Update is called once per frame
    protected virtual void FixedUpdate ()
    {
        // The rate is in degrees per second times the step length, so the spin speed does not
        // depend on the physics step.
        rend.transform.Rotate(rotationalVelocity * Time.fixedDeltaTime);
    }

    protected virtual void Update()
    {
        
    }

    public virtual void ResetStatus()
    {
            
    }

    public virtual void Initiate()
    {

    }
}
