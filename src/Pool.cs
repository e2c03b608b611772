using UnityEngine;
/// <summary>
/// List of objects
/// </summary>
public class Pool : MonoBehaviour
{

	/// <summary>
	/// An object counts as free while isActive is false; GetObject marks it as taken.
	/// </summary>
	public Reusable[] maxObjects;
	public Transform parentObj;


	#region BASIS
	// Use this for initialization
	protected virtual void Start ()
	{
		GameEventManager.GameStart += GameStart;
		GameEventManager.GameOver += GameOver;
	}

	protected virtual void OnDestroy ()
	{
		GameEventManager.GameStart -= GameStart;
		GameEventManager.GameOver -= GameOver;
	}

	// Use this for initialization
	protected virtual void GameStart ()
	{
		this.enabled = true;
	}

	//Deactive Reusable objects when gameover
	protected virtual void GameOver()
	{
		for (int i = 0; i < maxObjects.Length; i++)
		{
			maxObjects[i].Deactive();
		}
		this.enabled = false;
	}

	#endregion
	/// <summary>
	/// get one object
	/// </summary>
	/// <returns>The object.</returns>
	public Transform GetObject()
	{
		// Returns the first free object, or null when all of them are in use.
		for(int i = 0 ; i < maxObjects.Length ; i++)
		{
			//if it is not active, return it
			if(maxObjects[i].isActive == false)
			{
				//in here we have to Activate
				maxObjects[i].isActive = true;

				return maxObjects[i].transform;

			}
		}
		return null;
	}
}
