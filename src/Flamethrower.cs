using UnityEngine;

/// <summary>
/// Throws flames up from the gap after a block. The damage is the runner's OnParticleCollision.
/// </summary>
public class Flamethrower : Reusable
{
    public ParticleSystem flames;

    public void EnableThrower(Vector3 position)
    {
        isActive = true;
        transform.position = position;
        flames.Play();
    }

    public override void Deactive()
    {
        base.Deactive();
        flames.Stop();
    }
}
