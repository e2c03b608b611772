/*
 * Public static tuning values that any code reads without an instance. They are mutable fields, so
 * a change at runtime affects every reader from then on.
 */
using UnityEngine;

public class PlayerProperties
{
    /// <summary>
    /// Pairs a small forward X push with a large upward Y push.
    /// </summary>
    public static Vector3 jumpVelocity = new Vector3(3, 45, 0);
    public static int maxPlayerJumps = 2;

    public static float maxVelocity = 30;
    public static float minVelocity = 5;
    public static float speedIncreaseInterval = 200;
    public static float speedIncreasePerc = 10;
    public static float timeToShiftVelocity = 1;
    /// <summary>
    /// A negative value, so this threshold sits below the origin.
    /// </summary>
    public static float gameOverY = -15f;
    public static float boostModifier = 1.5f;
    public static float suckModifier = 0.5f;

    /// <summary>
    /// Points straight down along Y, with no sideways part.
    /// </summary>
    public static Vector3 gravity = new Vector3(0, -120, 0);

    public static Vector3 sprintEndPush = new Vector3(15, -2, 0);
    public static float sprintSpeed = 50;
    public static float maxShieldDuration = 3;
    public static int blocksToSprint = 5;
    public static float normalizeDistanceTimer = 0.5f;

    public static Vector3 shieldRotationalVelocity = new Vector3(45, 90, 15);
    public static Vector3 raycastLength = new Vector3(0, -0.75f, 0);

    public static int maxHP = 5;
    public static int increaseHP = 1;
    public static int decreaseHP = 1;

    public static float boosterDuration = 7;
    public static float magnetDuration = 13;
}
