/*
 * Builds a pool of power-up copies and hands them out by type. Each prefab gets as many copies as
 * its reoccurability. A request gives back a free copy of the asked type, marks it active and
 * calls its Activate.
 */
using UnityEngine;

public class PowerUpManager : Pool
{
	public PowerUp[] powerUps;


	#region BASIS
	// Use this for initialization
	protected override void Start ()
	{

		base.Start();
		//how many power-ups
		int maxReoccurability = 0;

		foreach (var p in powerUps)
		{
			maxReoccurability += p.reoccurability;

		}

		// The array gets one slot per copy. For example, prefabs with reoccurability 2 and 3 give
		// 5 slots, and sameTypeCounter fills indices 0 to 4 in prefab order.
		maxObjects = new Reusable[maxReoccurability];

		int sameTypeCounter = 0;

		if(powerUps != null && powerUps.Length > 0)
		{
			for(int i = 0; i < powerUps.Length; i++)
			{
				PowerUp powerUp = powerUps[i];
				//how many reoccurable for spawining
				for (int j = 0; j < powerUp.reoccurability; j++)
				{
					PowerUp p = Instantiate(powerUp);
					maxObjects[sameTypeCounter] = p;
					if(parentObj != null)
					{
						maxObjects[sameTypeCounter].transform.parent = parentObj;
					}

					sameTypeCounter ++;
				}
			}

		}

	}



	/// <summary>
	/// These are declared virtual rather than override, so the handlers that base.Start subscribes
	/// are Pool's own.
	/// </summary>
	protected virtual void GameStart ()
	{
		this.enabled = true;
	}

	protected virtual void GameOver()
	{
		for (int i = 0; i < maxObjects.Length; i++)
		{
			maxObjects[i].Deactive();
		}
		this.enabled = false;
	}
	#endregion



	//Get Power Up
	public Transform GetObject(PowerType type)
	{
		for(int i = 0 ; i < maxObjects.Length ; i++)
		{
			//Determine which type we are going to hold in here
			PowerUp powerUp = maxObjects[i].GetComponent<PowerUp>();
			// The first free copy of the matching type wins. If every copy of that type is in use,
			// the loop ends and null is returned.
			if(powerUp.type == type && maxObjects[i].isActive == false)
			{
				maxObjects[i].isActive = true;
				powerUp.Activate();
				return maxObjects[i].transform;

			}
		}
		return null;
	}
}
