using UnityEngine;

/// <summary>
/// Once the runner lands, fades its own material and after meltTime switches its colliders off, so
/// the runner falls through.
/// </summary>
public class MeltingBlock : Block
{
    public bool startTimer;
    public float meltTime;
    float meltTimer;

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (startTimer && meltTimer < meltTime)
        {
            meltTimer += Time.fixedDeltaTime;
            SetAlpha(1 - meltTimer / meltTime);
            if (meltTimer >= meltTime)
            {
                SetColliders(false);
            }
        }
    }

    public override void ResetStatus()
    {
        if (meltTimer > 0)
        {
            SetAlpha(1);
        }
        startTimer = false;
        meltTimer = 0;
        SetColliders(true);
    }

    void SetAlpha(float alpha)
    {
        Color c = rend.material.color;
        c.a = alpha;
        rend.material.color = c;
    }

    void SetColliders(bool isOn)
    {
        foreach (Collider c in colliders.GetComponentsInChildren<Collider>())
        {
            c.enabled = isOn;
        }
    }
}
