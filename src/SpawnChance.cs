/*
 * Tracks how far into a run the player has got and, from that, which block, power-up and obstacle
 * kinds may appear. The GameStart and GameOver events both reset it to level 0. CheckLevel
 * compares the next platform position with the thresholds in levels; once one is passed it calls
 * SetLevel, which adds more kinds to the allowed lists. The lists only grow between resets.
 */
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public enum PowerType { Sprint, Magnet, Energy, None };
public enum BlockType { Normal, Melting, Floating };
public enum ObstacleType { Alien, Flame, Missile, Saw, Spikes };

public class SpawnChance : MonoBehaviour
{

    public List<PowerType> availablePowers;
    public List<ObstacleType> availableObstacles;
    public List<BlockType> availableBlocks;
    public int spawnCoinChance;
    public int spawnAlienChance;
    public int spawnFlameChance;
    public int spawnMissileChance;
    public int spawnSawChance;
    public int spawnSpikeChance;
    /// <summary>
    /// Distance thresholds by index: levels[i] is the x position at which level i+1 begins.
    /// </summary>
    public int[] levels;
    public int currentLevel;
    public int powerOccurancy;
    public int floatingRange;
    public int meltingRange;
    public int missileOccurancy;

    // Use this for initialization
    void Start()
    {
        GameEventManager.GameStart += GameStart;
        GameEventManager.GameOver += GameOver;
        // Stays disabled until a run starts; GameStart turns it on and GameOver turns it off
        // again.
        enabled = false;
    }

    void OnDestroy()
    {
        GameEventManager.GameStart -= GameStart;
        GameEventManager.GameOver -= GameOver;
    }

    void GameStart()
    {
        currentLevel = 0;
        SetLevel(currentLevel);
        enabled = true;
    }

    void GameOver()
    {
        currentLevel = 0;
        SetLevel(currentLevel);
        enabled = false;
    }

    public void CheckLevel()
    {
        // Advances at most one level per call. With levels = {50, 120}, currentLevel 0 and
        // nextPos.x 55, it moves to level 1; once currentLevel equals levels.Length no further
        // level is reached.
        if (currentLevel < levels.Length && PlatformManager.nextPos.x >= levels[currentLevel])
        {
            currentLevel++;
            SetLevel(currentLevel);
        }
    }

    public void AddPower(PowerType power)
    {
        if (!availablePowers.Contains(power))
            availablePowers.Add(power);
    }

    public void AddObstacle(ObstacleType obstacle)
    {
        if (!availableObstacles.Contains(obstacle))
            availableObstacles.Add(obstacle);
    }

    public void AddBlock(BlockType block)
    {
        if (!availableBlocks.Contains(block))
            availableBlocks.Add(block);
    }

    void SetLevel(int level)
    {
        // Level 0 replaces the three lists with fresh ones that hold only Normal blocks. This is a
        // separate if, and the chain below adds nothing for level 0; levels above 4 change
        // nothing.
        if(level == 0)
        {
            availableBlocks = new List<BlockType>();
            availablePowers = new List<PowerType>();
            availableObstacles = new List<ObstacleType>();
            AddBlock(BlockType.Normal);
        }
        if (level == 1)
        {
            AddBlock(BlockType.Floating);
            AddPower(PowerType.Magnet);
            AddPower(PowerType.Energy);
            AddObstacle(ObstacleType.Alien);
            AddObstacle(ObstacleType.Saw);
            AddObstacle(ObstacleType.Spikes);
            AddObstacle(ObstacleType.Missile);
        }
        else if(level == 2)
        {
            AddBlock(BlockType.Melting);
            AddObstacle(ObstacleType.Flame);

        }
        else if(level == 3)
        {
            AddPower(PowerType.Sprint);
            floatingRange = 60;
            meltingRange = 30;
        }
        else if(level == 4)
        {
            floatingRange = 66;
            meltingRange = 33;
        }
            
    }
}
