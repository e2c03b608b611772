/*
 * Places a spike hazard on top of a block and damages the runner when it touches it.
 */
using UnityEngine;


public class Spikes : Reusable
{
    public SoundManager soundManager;
    public AudioClip collideFX;

    public void Initialize(Transform block)
    {
        isActive = true;
        Renderer renderer = block.GetComponentInChildren<Renderer>();
        // Sets y to the renderer's y plus half its bounds height, so a 2-unit-tall renderer at y 1
        // puts the spikes at y 2.
        transform.position = new Vector3(block.transform.position.x, ((renderer.bounds.size.y / 2) + renderer.transform.position.y), 0);
    }

    public void OnTriggerEnter(Collider col)
    {
        Runner run = col.GetComponent<Runner>();
        if (run)
        {
            run.InflictDamage(false, false);
            soundManager.PlaySound(collideFX);
        }
    }
}
