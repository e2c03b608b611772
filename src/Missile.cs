/*
 * Chases the runner from ahead. InitiateChase sets isActive and places the missile spawnDistance
 * along x from the runner. Each fixed step then moves it back along x while easing its height
 * toward the runner's. Touching a Runner damages it and calls Deactive.
 */
using UnityEngine;

/// <summary>
/// Appears ahead of the runner and flies back at it, following its height.
/// </summary>
public class Missile : Reusable
{
    public Transform runner;
    public float spawnDistance;
    public float speed;
    public float followSpeed;

    public void InitiateChase()
    {
        isActive = true;
        transform.position = runner.position + new Vector3(spawnDistance, 0, 0);
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (isActive)
        {
            Vector3 pos = transform.position;
            pos.x -= speed * Time.fixedDeltaTime;
            // With followSpeed 5 and a 0.02 step, the height closes 10% of its remaining gap per
            // step. Lerp clamps a fraction past 1.
            pos.y = Mathf.Lerp(pos.y, runner.position.y, followSpeed * Time.fixedDeltaTime);
            transform.position = pos;
        }
    }

    public void OnTriggerEnter(Collider col)
    {
        Runner r = col.GetComponent<Runner>();
        if (r)
        {
            r.InflictDamage(false, false);
            Deactive();
        }
    }
}
