/*
 * A reusable coin that slides toward a transform once InitiateChase hands it one, at speed units
 * per second each physics step. It deactivates itself when a Runner touches its trigger.
 */
using UnityEngine;

public class Coins : Reusable
{

    public bool chasePlayer;
    Transform runner;
    public float speed;

    protected override void Start()
    {
        base.Start();
    }

    public void OnTriggerEnter(Collider col)
    {
        Runner runner = col.GetComponent<Runner>();

        if(runner)
        {
            chasePlayer = false;
            runner = null;
            Deactive();
        }
    }

    /// <summary>
    /// Clears the chase target and flag together, so a recycled coin stays idle until InitiateChase
    /// is called again.
    /// </summary>
    public override void Deactive()
    {
        base.Deactive();
        runner = null;
        chasePlayer = false;
    }
    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (isActive && chasePlayer)
        {
            transform.position = Vector3.MoveTowards(transform.position, runner.position, speed * Time.fixedDeltaTime);
        }
    }

    public void InitiateChase(Transform t)
    {
        this.runner = t;
        chasePlayer = true;
    }

}
