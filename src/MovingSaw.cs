/*
 * A reusable saw that Initialize places at a block's left edge and sends back and forth across the
 * block's width at a random speed. It spins its renderer and reverses the spin at each turn. Its
 * sound starts once the travelled distance comes within 50 units of the saw's X, and it damages
 * any Runner it touches. Deactive stops the sound and particles and re-arms the sound trigger.
 */
using System;
using UnityEngine;

public class MovingSaw : Reusable
{
    public float moveSpeed;
    public float rotateSpeed;
    /// <summary>
    /// The inspector spin speed, kept so that each turn can rebuild rotateSpeed with the correct
    /// sign.
    /// </summary>
    private float _rotateSpeed;
    public Vector3 startPos;
    public Vector3 endPos;
    public Vector3 destination;
    public float nearToPos;
    public float minSpeed;
    public float maxSpeed;
    public SoundManager soundManager;
    public AudioClip collideFX;
    public AudioClip soundFX;
    public Transform rend;
    public ParticleSystem ps;

    public bool startSound;
    

    protected override void Start()
    {
        base.Start();
        _rotateSpeed = rotateSpeed;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if(isActive)
        {
            if(!startSound)
            {
                // Fires once per activation. For example, with distanceTravelled at 100 the sound
                // starts once the saw's X is 150 or less.
                if(DistanceCalc.distanceTravelled + 50 >= transform.position.x)
                {
                    startSound = true;
                    soundManager.PlaySound(soundFX);
                }
            }

            transform.position = Vector3.MoveTowards(transform.position, destination, moveSpeed * Time.fixedDeltaTime);
            rend.Rotate(Vector3.forward, rotateSpeed * Time.fixedDeltaTime);
            // On reaching its target it switches targets. Heading back to startPos spins positive
            // and heading to endPos spins negative, both scaled by the absolute X scale.
            if(Vector3.Distance(destination , transform.position) <= nearToPos)
            {
                if(destination == endPos)
                {
                    destination = startPos;
                    rotateSpeed = _rotateSpeed * Mathf.Abs(transform.localScale.x);
                }
                else
                {
                    destination = endPos;
                    rotateSpeed = -1 * _rotateSpeed * Mathf.Abs(transform.localScale.x);
                }
            }
        }
    }

    public void Initialize(Transform block)
    {
        isActive = true;

        Renderer rend = block.GetComponentInChildren<Renderer>();
        startPos = rend.bounds.min;
        endPos = rend.bounds.max;
        // X spans the bounds from min to max, and Y is the renderer's Y plus half its height. For
        // example, a height of 2 at Y 3 puts both ends at Y 4.
        startPos.y = (rend.bounds.size.y / 2) + rend.transform.position.y;
        endPos.y = startPos.y;

        
        startPos.z = 0;
        endPos.z = 0;

        transform.position = startPos;
        destination = endPos;
        transform.localScale = Vector3.one;
        moveSpeed = UnityEngine.Random.Range(minSpeed, maxSpeed);
        ps.Play();
    }

    public void OnTriggerEnter(Collider col)
    {
        Runner runner = col.GetComponent<Runner>();
        
        if(runner)
        {
            runner.InflictDamage(false, false);
            soundManager.PlayOneShot(collideFX);
        }
    }

    public override void Deactive()
    {
        base.Deactive();
        startSound = false;
        soundManager.StopSound();
        ps.Stop();
    }
  
}
