/*
 * Patrols an enemy back and forth across the top of a block, 5 units higher if it flies.
 * Initialize takes the endpoints from the block's renderer bounds and sets the base class's
 * isActive flag. FixedUpdate moves between the endpoints and flips the z scale to face the
 * direction of travel. Touching the runner deals one non-lethal hit and stops the patrol.
 */
using UnityEngine;

public class WalkingAlien : Reusable
{

    public float speed;
    public Vector3 startPos, endPos,destination;
    public float nearToPos;
    public Animation anim;
    public bool isFlying;
    public bool stop;
    public float minSpeed, maxSpeed;
    public SoundManager soundManager;
    public AudioClip collideFX;

    protected override void Start()
    {
        base.Start();
        anim = GetComponent<Animation>();
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        
        if (isActive)
        {
            if (stop)
                return;

            transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.fixedDeltaTime);
            // Within nearToPos the target swaps ends, and the sign of the z scale turns the model
            // to face it.
            if (Vector3.Distance(destination, transform.position) <= nearToPos)
            {
                if (destination == endPos)
                {
                    destination = startPos;
                } 
                else
                {
                    destination = endPos;
                }

                if(destination.x > transform.position.x)
                {
                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, Mathf.Abs(transform.localScale.x));
                }
                else
                {
                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, -1 * Mathf.Abs(transform.localScale.x));
                }
            }
        }
    }

    public void Initialize(Transform block)
    {
        anim.enabled = true;

        // The integer Range gives 0 to 4, so only 3 or 4 make a flyer, two chances in five.
        isFlying = Random.Range(0, 5) > 2 ? true : false;
        
        isActive = true;

        Renderer blockRenderer = block.GetComponentInChildren<Renderer>();
        startPos = blockRenderer.bounds.min;
        endPos = blockRenderer.bounds.max;
        // The height is half the bounds height above the renderer's transform y, and z is
        // flattened to 0 for both ends.
        startPos.y = blockRenderer.bounds.size.y / 2 + blockRenderer.transform.position.y;
        endPos.y = startPos.y;
        startPos.z = 0;
        endPos.z = 0;

        anim.Play("Walk");

        if (isFlying)
        {
            startPos += new Vector3(0, 5, 0);
            endPos += new Vector3(0, 5, 0);

            anim.Play("Fly");
        }

        transform.position = startPos;
        destination = endPos;

        transform.localScale = Vector3.one;

        transform.rotation = Quaternion.LookRotation(Vector3.right);

        speed = Random.Range(minSpeed, maxSpeed);
        stop = false;
    }

    /// <summary>
    /// Plays the fall animation, aims at the current spot or 5 units lower for a flyer, and sets
    /// stop, which makes FixedUpdate skip movement.
    /// </summary>
    void MoveToBase()
    {
        anim.Play("Fall");
        startPos = transform.position;

        if (isFlying)
        {
            endPos = transform.position - new Vector3(0, 5, 0);
        }
        else
        {
            endPos = transform.position;
        }

        destination = endPos;
        stop = true;
    }
    public void OnTriggerEnter(Collider col)
    {
        Runner r = col.GetComponent<Runner>();
        if (r)
        {
            r.InflictDamage(false, false);
            soundManager.PlaySound(collideFX);
            StartCoroutine("MoveToBase");
        }
    }
    /// <summary>
    /// Animation is switched off here; Initialize switches it back on when the object is reused.
    /// </summary>
    public override void Deactive()
    {
        base.Deactive();
        anim.enabled = false;
    }
}
