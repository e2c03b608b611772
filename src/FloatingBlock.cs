using UnityEngine;

/// <summary>
/// Moves up and down around its place until the runner lands on it.
/// </summary>
public class FloatingBlock : Block
{
    public bool shouldMove;
    public float moveDistance;
    public float moveSpeed;
    Vector3 basePos;
    float moveTimer;

    public void Initialize(Vector3 pos)
    {
        basePos = pos;
        moveTimer = 0;
        shouldMove = true;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (shouldMove)
        {
            moveTimer += Time.fixedDeltaTime;
            transform.localPosition = basePos + new Vector3(0, Mathf.Sin(moveTimer * moveSpeed) * moveDistance, 0);
        }
    }

    public override void ResetStatus()
    {
        moveTimer = 0;
        shouldMove = true;
    }
}
