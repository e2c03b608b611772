/*
 * Fills the pool with one copy of each ready-made object. Each copy is parked at the same
 * offscreen point Reusable.Deactive uses, and all copies share one material.
 */
using UnityEngine;

public class ReadyMadePool : Pool
{
	public Reusable[] readyMadeObjects;
	public Material sharedMat;

	#region BASIS
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
		maxObjects = new Reusable[readyMadeObjects.Length ];
		for (int i = 0; i < readyMadeObjects.Length; i++)
		{
			maxObjects[i] = Instantiate(readyMadeObjects[i], new Vector3(-999,-999, 0), readyMadeObjects[i].transform.rotation);
			maxObjects[i].GetComponent<Renderer>().sharedMaterial = sharedMat;
		}
	}


	#endregion

}
