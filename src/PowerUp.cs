/*
 * A reusable pickup of a given PowerType. It spins its renderer about Y at rotationalVelocityY
 * degrees per second and shows its particle effect only while active.
 */
using UnityEngine;



public class PowerUp : Reusable
{

    public PowerType type;

    Vector3 rotationalVelocity;

    public int reoccurability;
    public float rotationalVelocityY;
    public Transform rend;
    public GameObject particleEffect;

    protected override void Start()
    {
        base.Start();

        // Built once in Start, so changing rotationalVelocityY later does not change the spin.
        rotationalVelocity = new Vector3(0, rotationalVelocityY, 0);
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        rend.Rotate(rotationalVelocity * Time.fixedDeltaTime);
    }

    public override void Deactive()
    {
        base.Deactive();
        particleEffect.SetActive(false);
    }

    public override void Activate()
    {
        base.Activate();
        particleEffect.SetActive(true);
    }
}
