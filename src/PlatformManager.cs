using UnityEngine;
using System.Collections.Generic;
using TalleVel;

/// <summary>
/// Lays out the course by moving the oldest platform in the queue ahead of the newest one, so the
/// pool never grows after Start.
/// </summary>
public class PlatformManager : MonoBehaviour
{
	//The block we are instanciating
	public Transform prefab;
	// The number of block we will have in our pool
	public int numberOfObjects;

	public Vector3 startPos;
	//Recycle the object when it is offset from the player.
	public float recycleOffset;

	//How big the block will be
	public Vector2 minSize;
	public Vector2 maxSize;

	//The distance will keep between next block
	public Vector2 minGap;
	public Vector2 maxGap;

	//minY and maxY restricted block and height
	public float minY;
	public float maxY;

	//Pool of others objects
	public Pool walkingAliens;
	public Pool coins;
	public Pool flame;
	public Pool missile;
	public Pool saw;
	public Pool spikes;
	public PowerUpManager powers;

	//The materials used to color the block
	public Material floatingMat;
	public Material meltingMat;
	public Material normalMat;

	//Used for getting PlaformManager outside class to determine current Block where the character is.
	public static Vector3 nextPos;

	//Instanciate the queue for pooling block
	private Queue<Transform> objectQueue;

	//Type of base
	private BlockType blockType;
	//If we spawend a spike or other obstacles, we don't need to spawn other obstacles
	private bool hasSpawnedObstacle;

	//Refrence to runner
	public Runner runner;
	//The parent is going to hold the object that is spawned
	public Transform parentObj;

	//it determines how many object we have spawned and it also used to name object.
	private int blockName;
	//this is going to have spawn chance and available objects to appear
	public SpawnChance spawnChance;

	#region BASIS
	// Use this for initialization
	void Start ()
	{
		//Instanciate the Queue
		objectQueue = new Queue<Transform>();

		//This is going to fill the object pool
		for(int i = 0; i < numberOfObjects; i++)
		{
			// Spawned far behind the camera on z so unplaced platforms stay out of view until the
			// first Recycle places them.
			Transform t = Instantiate(prefab, new Vector3(0, 0, -100), prefab.rotation);
			objectQueue.Enqueue(t);
			//Make sure the object is the child of the parent
			t.parent = parentObj;

		}
		// The script stays disabled after Start; GameStart enables it only once the whole pool has
		// been placed.
		GameEventManager.GameStart += GameStart;
		GameEventManager.GameOver += GameOver;
		//Don't enable the script unless the player pressed play.
		this.enabled = false;

	}

	void OnDestroy()
	{
		GameEventManager.GameStart -= GameStart;
		GameEventManager.GameOver -= GameOver;
	}


	//Disable the script when the game is over
	void GameOver()
	{
		this.enabled = false;
	}


	void GameStart()
	{
		// Platform names restart at zero so the first block is long again and sprint lookups by
		// name match the new run.
		blockName = 0;
		//start positio for platform
		nextPos = startPos;

		//recycle the platform while spawning them up until it fills the pool.
		for(int i = 0; i < numberOfObjects; i++)
		{

			// Places every pooled platform once, one after another, so the course is filled before
			// FixedUpdate starts checking.
			Recycle();
		}

		this.enabled = true;
	}

	//We will use FixedUpdate to move out object because in FixedUpdate for physics
	void FixedUpdate()
	{
		//Recylce the platform once goes beyond the player
		if(objectQueue.Peek().localPosition.x + recycleOffset < DistanceCalc.distanceTravelled)
		{
			// Moves at most one platform per physics step; the oldest is always at the head of the
			// queue because Recycle enqueues at the tail.
			Recycle();
		}

	}
	#endregion
	//SprintPowerUp is usning this function to determine where the spring should end
	public Vector3 SprintEndLocationAfterBlocks(Transform currentBlock, int numberOfBlocks)
	{
		//get the next block's
		Transform blockToTravel = parentObj.FindChild((int.Parse(currentBlock.name) + numberOfBlocks).ToString());
		//if there is a block
		if(blockToTravel)
		{
			// Lands at the left edge of the target block, five units above its top, with z
			// flattened to the play plane.
			Vector3 endPos = blockToTravel.position;
			//x
			endPos.x -= blockToTravel.GetBounds().size.x / 2;
			//y
			endPos.y += blockToTravel.GetBounds().size.y / 2 + 5;
			//z
			endPos.z = 0;

			FloatingBlock floatingBlock = blockToTravel.GetComponent<FloatingBlock>();
			//if the target is floating block
			if(floatingBlock && floatingBlock.isActiveAndEnabled)
			{
				//to be sure the end will be above block
				endPos += new Vector3(2, 10, 0);
			}
			return endPos;
		}
		// A zero vector means the target block was not found, so the caller has to treat zero as
		// "no target".
		return Vector3.zero;

	}

	#region RECYCLE

	/// <summary>
	/// Recycle this instance of object and deque it, recalculate the scale and specify where should appear. After doing this queue will enque our object.
	/// </summary>
	void Recycle()
	{
		hasSpawnedObstacle = false;
		PowerType powerType = PowerType.None;
		// Floating is tested first, so Melting only gets the range between meltingRange and
		// floatingRange; a roll not above meltingRange gives Normal.
		int r = Random.Range(0, 100);
		//determine gameplay behaviour of block
		if(r > spawnChance.floatingRange &&  spawnChance.availableBlocks.Contains(BlockType.Floating))
		{
			blockType = BlockType.Floating;
		}
		else if(r > spawnChance.meltingRange && spawnChance.availableBlocks.Contains(BlockType.Melting))
		{
			blockType = BlockType.Melting;
		}
		else
		{
			blockType = BlockType.Normal;
		}

		//Scaling
		float scaleY = (int)Random.Range(minSize.y, maxSize.y);
		// The depth uses the same value as the height, and both are cut to whole units.
		Vector3 scale = new Vector3((int)Random.Range(minSize.x, maxSize.x), scaleY, scaleY);
		if(blockType == BlockType.Melting)
		{
			// Melting blocks are kept shorter, at most half of the maximum width.
			scale.x = (int)Random.Range(minSize.x, maxSize.x / 2);
		}

		//First one will be spawn way further to increase gameplay.
		if(blockName == 0)
		{
			// The first block of a run is always 50 units wide, so the player starts on solid
			// ground.
			scale.x = 50;
		}
		//Calculate next position

		Vector3 pos = nextPos;
		// The position is the block's centre, so half the size is added to the left edge and the
		// bottom held in nextPos.
		pos.x += (int)scale.x * 0.5f;
		pos.y += (int)scale.y * 0.5f;

		Transform o = objectQueue.Dequeue();

		o.localScale = scale;
		o.localPosition = pos;

		Bounds objBounds = o.GetBounds();
		Vector2 objBoundVector = new Vector2(objBounds.size.x, objBounds.size.y);
		//Power Up or Magnet
		if(spawnChance.availablePowers != null && spawnChance.availablePowers.Count > 0 && blockName % spawnChance.powerOccurancy  == 0 && powers != null)
		{
			powerType = spawnChance.availablePowers[Random.Range(0, spawnChance.availablePowers.Count)];
			if(powerType != PowerType.None)
			{
				Transform powerUp = powers.GetObject(powerType);
				if(powerUp != null)
				{
					float yPos = objBoundVector.y / 2;
					Renderer powerUpRenderer = powerUp.GetComponent<PowerUp>().rend.GetComponent<Renderer>();
					// Puts the power-up one of its own heights above the top of the block.
					Vector3 powerPos = pos + new Vector3(0, yPos + powerUpRenderer.bounds.size.y, 0);
					//for slower response
					if(blockType == BlockType.Floating)
					{
						powerPos += new Vector3(0, 5, 0);
					}
					//assign the pos
					powerUp.position = powerPos;
				
				}

			}
		}

		//Spawn Objects

		//flame
		if(spawnChance.availableObstacles.Contains(ObstacleType.Flame) && spawnChance.spawnFlameChance <= Random.Range(0, 100))
		{
			SpawnFlame(pos, scale);
		}
		//missile
		if(blockName != 0
			&& DistanceCalc.distanceTravelled >= spawnChance.levels[1]
			&& blockName % spawnChance.missileOccurancy == 0
			&& spawnChance.availableObstacles.Contains(ObstacleType.Missile))
		{
			Debug.Log(blockName + " " + spawnChance.availableObstacles.Contains(ObstacleType.Missile));

			Transform m = missile.GetObject();
			if(m)
			{
				Missile missileComponent = m.GetComponent<Missile>();
				if(missileComponent)
				{
					missileComponent.InitiateChase();


				}
			}
		}

		//coin
		if(spawnChance.spawnCoinChance <= Random.Range(0, 100))
		{
			// One coin slot per unit of width, placed at the block's full height above its centre.
			SpawnCoins(pos + new Vector3(0, objBoundVector.y, 0), (int)scale.x);
		}
		//spawnSpikes
		if(!hasSpawnedObstacle
			&& scale.x >= maxSize.x / 2
			&& spawnChance.availableObstacles.Contains(ObstacleType.Spikes)
			&& powerType == PowerType.None
			&& blockType == BlockType.Normal
			&& spawnChance.spawnSpikeChance <= Random.Range(0, 100))
		{

			SpawnSpike(o);
			hasSpawnedObstacle = true;
		}
		//movingSaw
		if(!hasSpawnedObstacle
			&& scale.x >= maxSize.x / 2
			&& spawnChance.availableObstacles.Contains(ObstacleType.Saw)
			&& powerType == PowerType.None
			&& blockType == BlockType.Normal
			&& spawnChance.spawnSawChance <= Random.Range(0, 100))
		{

			SpawnMovingSaw(o);
			hasSpawnedObstacle = true;
		}
		//spawnAlien
		if(!hasSpawnedObstacle
			&& scale.x >= maxSize.x / 2
			&& spawnChance.availableObstacles.Contains(ObstacleType.Alien)
			&& powerType == PowerType.None
			&& blockType == BlockType.Normal
			&& spawnChance.spawnAlienChance <= Random.Range(0, 100))
		{

			SpawnAlien(o);
			hasSpawnedObstacle = true;
		}
		// Every block behaviour is reset and turned off, so only the one chosen below is active.
		foreach (Block block in o.GetComponents<Block>())
		{
			block.ResetStatus();
			block.enabled = false;
		}


		//rename the object for object management
		o.name = blockName + "";
		// Names increase by one, so block N+k is found by name in SprintEndLocationAfterBlocks.
		blockName++;
		//enuqe our object
		objectQueue.Enqueue(o);

		float spawnGap = (int)Random.Range(minGap.x, maxGap.x);
		if(spawnGap == 0)
			spawnGap = 1;

		//Gameplay type
		if(blockType == BlockType.Floating)
		{
			o.GetComponentInChildren<Renderer>().sharedMaterial = floatingMat;
			o.GetComponent<FloatingBlock>().enabled = true;
			o.GetComponent<FloatingBlock>().Initialize(pos);
		}
		else if (blockType == BlockType.Melting)
		{
			// Uses material instead of sharedMaterial, which gives melting blocks their own
			// material copy.
			o.GetComponentInChildren<Renderer>().material = meltingMat;
			o.GetComponent<MeltingBlock>().enabled = true;
		}
		else
		{
			o.GetComponentInChildren<Renderer>().sharedMaterial = normalMat;
			o.GetComponent<NormalBlock>().enabled = true;
		}
		//next block position
		nextPos += new Vector3(spawnGap + scale.x, (int)Random.Range(minGap.y, maxGap.y), 0);
		//min and max
		if(nextPos.y < minY)
		{
			// Out-of-range heights are moved a whole maxGap back inside the range, not just
			// clamped to the edge, e.g. with minY 0 and maxGap.y 3 a drop to -2 gives 3.
			nextPos.y = minY + maxGap.y;
		}
		else if(nextPos.y > maxY)
		{
			nextPos.y = maxY - maxGap.y;
		}
		//check level for increasing difficulty
		spawnChance.CheckLevel();
	}

	#endregion RECYCLE

	//This is spawn flame and scale it
	void SpawnFlame(Vector3 pos, Vector3 scale)
	{
		//flame(with the scale) position where it should start from
		Vector3 firePos = new Vector3(pos.x + scale.x / 2 + minGap.x / 2, pos.y - 10, 0);
		Transform f = flame.GetObject();
		if(f)
		{
			Flamethrower thrower = f.GetComponent<Flamethrower>();
			if(thrower)
			{
				thrower.EnableThrower(firePos);
			}
		}
	}

	//This is for spawning the coin on the platform
	void SpawnCoins(Vector3 pos, int numOfCoins)
	{
		Transform coin;

		//Offset if the amount of coins is even
		float offset = 0;
		// With an even count, a half-unit offset centres the row on the block.
		if(numOfCoins % 2 == 0)
			offset = 0.5f;
		if(blockType != BlockType.Floating)
		{
			//ignore z
			Vector2 vector2;
			//Spacing between eahc coin placement
			for(int i = 0 ; i < numOfCoins ; i += 5)
			{

				coin = coins.GetObject();
				if(coin)
				{
					vector2.x = pos.x - (numOfCoins / 2) + i + offset;
					//random height
					vector2.y = pos.y + Random.Range(2, 5);

					coin.position = vector2;
				}
			}
		}


	}
	//Spawn Alien : these are things we need to set for obstacles
	void SpawnAlien(Transform o)
	{
		Transform a = walkingAliens.GetObject();

		if(a)
		{
			WalkingAlien walkingAlien = a.GetComponent<WalkingAlien>();
			if(walkingAlien)
			{
				walkingAlien.Initialize(o);

			}

		}
	}

	//Spawn saw
	void SpawnMovingSaw(Transform o)
	{
		
		Transform a = saw.GetObject();
		if(a)
		{
			MovingSaw movingSaw = a.GetComponent<MovingSaw>();
			if(movingSaw)
			{
				movingSaw.Initialize(o);
			}
		}
	}

	//Spawn Spike
	void SpawnSpike(Transform o)
	{
		Transform s = spikes.GetObject();
		if(s)
		{
			
			Spikes spike = s.GetComponent<Spikes>();
			if(spike)
			{
				spike.Initialize(o);
			}
		}
	}


}
