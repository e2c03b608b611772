/*
 * Records the local horizontal centre of the assigned RectTransform's rectangle when it starts.
 */
using UnityEngine;

public class ShakeEffect : MonoBehaviour
{
    public RectTransform rect;
    public float moveDistance;
    public float moveSpeed;
    
    public float currentX;
    public Vector3 destination;
	// Use this for initialization
	public void Start ()
    {
        currentX = rect.rect.center.x;

    }
	
	public void FixedUpdate ()
    {
	   
	}
}
