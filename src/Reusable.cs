using UnityEngine;

public class Reusable : MonoBehaviour
{
	public bool isActive;

	/// <summary>
	/// Distance behind the player, in world x, at which an active object is freed.
	/// </summary>
	public int recycleOffset;

	#region BASIS
	// Use this for initialization
	protected virtual void Start ()
	{
		Deactive();
	}

	//We will use FixedUpdate to move out object because in FixedUpdate for physics
	protected virtual void FixedUpdate()
	{
		//Is Object is active
		if(isActive)
		{
			//Recylce the platform once goes beyond the player
			if(transform.position.x + recycleOffset < DistanceCalc.distanceTravelled)
			{
				Deactive();
			}
		}
	}

	#endregion


	#region CONTROL
	/// <summary>
	/// deactivate the specific object.
	/// </summary>
	public virtual void Deactive()
	{
		isActive = false;
		// Parks the object at a fixed off-screen point until it is taken again.
		transform.position = new Vector3(-999,-999, 0);
	}

	/// <summary>
	/// Call when we get the object
	/// </summary>
	public virtual void Activate()
	{
	}

	#endregion
}
