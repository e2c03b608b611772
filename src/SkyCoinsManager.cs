/*
 * Recycles a fixed pool of coin objects along x. Start creates them far off screen and stays idle.
 * GameStart lays them out from startPos, spaced by distance. Each Update moves the rearmost one to
 * the front once the distance travelled passes it by recycleOffset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkyCoinsManager : MonoBehaviour {

    public Transform prefab;
    public int numberOfObjects;
    public Vector3 startPos;
    public float recycleOffset;

    private Queue<Transform> objectQueue;
    private Vector3 nextPos;
    public float distance;

    public Transform parentObj;
	// Use this for initialization
	void Start ()
    {
        objectQueue = new Queue<Transform>();
        for (int i = 0; i < numberOfObjects; i++)
        {
            Transform t = Instantiate(prefab, new Vector3(-999, -999, -999), Quaternion.identity);
            t.parent = parentObj;
            objectQueue.Enqueue(t);
        }
        enabled = false;
        GameEventManager.GameStart += GameStart;
        GameEventManager.GameOver += GameOver;
    }

    void OnDestroy()
    {
        GameEventManager.GameStart -= GameStart;
        GameEventManager.GameOver -= GameOver;
    }

    void GameStart()
    {
        // Resetting nextPos makes every run start from startPos again.
        nextPos = startPos;
        for (int i = 0; i < numberOfObjects; i++)
        {
            Recycle();
        }
        enabled = true;
    }

    void GameOver()
    {
        enabled = false;
    }

    void Update()
    {
        // The head is the oldest, leftmost object. With x=20, offset 10 and 31 travelled, it is
        // recycled; at most one moves per frame.
        if(objectQueue.Peek().localPosition.x + recycleOffset < DistanceCalc.distanceTravelled)
        {
            Recycle();
        }           
    }

    /// <summary>
    /// Moving the head to nextPos and re-enqueuing it at the tail keeps the queue in x order.
    /// </summary>
    void Recycle()
    {
        Transform t = objectQueue.Dequeue();
        t.localPosition = nextPos;

        nextPos.x += distance;
       
        objectQueue.Enqueue(t);
    }
}
