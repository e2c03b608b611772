/*
 * Drives the player character of an endless runner. It listens for game start and game over events
 * and reads a jump from a key or a touch. Each physics step it sets the horizontal velocity, adds
 * gravity when airborne, counts down timed powers, and while sprinting flies the character along a
 * three-point path. Ground contact comes from linecasts under the character, and a short grace
 * time after leaving a platform still counts as contact. Damage passes through the shield, and
 * death either pauses the runner for a second-chance choice or raises game over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TalleVel;

/// <summary>
/// Unity adds a Rigidbody if one is missing; Start also fetches a TrailRenderer and a Collider,
/// which this attribute does not add.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class Runner : MonoBehaviour
{

    #region Variables
    /// <summary>
    /// Set by Jump and cleared once the character starts to fall or a linecast hits a platform.
    /// </summary>
    public bool isJumping;
    /// <summary>
    /// Jumps since the last platform contact, compared with PlayerProperties.maxPlayerJumps in
    /// OnJumpPress.
    /// </summary>
    public int jumpCounter;
    /// <summary>
    /// Seconds left for each timed power; SetPower only adds Magnet, and FixedUpdate removes an
    /// entry when it reaches zero.
    /// </summary>
    public Dictionary<PowerType, float> powers;
    public GameObject meshRenderer;
    /// <summary>
    /// Picks the branch in FixedUpdate: driven x speed when true, extra gravity when false.
    /// </summary>
    public bool isTouchingPlatform;
    
    Rigidbody rb;

    public Vector3 startPos;
    public float initialMaxVelocity;
    /// <summary>
    /// Working copy of the body velocity, edited each physics step and written back.
    /// </summary>
    public Vector3 currentVelocity;
    public float maxVelocityX;

    /// <summary>
    /// Origins of the ground linecasts; the first one that hits decides the contact.
    /// </summary>
    public Transform[] raycasters;
    
    public UIManager manager;
    public static bool isTouchInput;
    public int currentHP;
    public float gameTimer;
    TrailRenderer tr;
    public Animation anim;
    public LayerMask platformMask;

    public bool canAttractCoins;
    public static bool isSprinting;

    /// <summary>
    /// Sprint waypoints; sprintDestination holds the one currently being flown to.
    /// </summary>
    public Vector3 sprintUpLocation, sprintForwardLocation, sprintEndLocation, sprintDestination;

    public ShieldUtility shield;
    /// <summary>
    /// Platform hit most recently by a ground linecast; the start point for sprint distance and the
    /// target when the game resumes.
    /// </summary>
    public Transform lastPlatform;
    
    /// <summary>
    /// Tint for new trail particles: white when reset, then blue, black or yellow by platform type.
    /// </summary>
    public Color lastPlatformColor;

    public GameObject rocketFlare;
    public Collider[] coins;

    /// <summary>
    /// While true, ground checks, the fall check, power timers, pickups and damage are all skipped.
    /// </summary>
    public static bool isPhased;
    public GameManager gameManager;

    /// <summary>
    /// Change in y since the previous Update; a negative value means the character is falling.
    /// </summary>
    public float diffY;
    public float currentY;
    public float lastY;

    public PlatformManager platformManager;
    /// <summary>
    /// Half the collider height, used to raise the magnet sphere's centre.
    /// </summary>
    public Vector3 characterBoundsHalfY;
    
    public GameObject magnetCatcher;

    public AudioClip coinCollect, powerCollect_Magnet, powerCollect_Sprint, powerCollect_Battery, fallingDown;
    public SoundManager soundManager;

    public ParticleSystem explosion, hit, onCoinCollect;

    public GameObject trail;
    /// <summary>
    /// A trail puff spawns once the counter exceeds this value, so a value of 3 spawns on every
    /// fourth physics step.
    /// </summary>
    public int trailEffectafterEveryFiUpdate;
    public int trailEffectUpdateCounter;
    public Transform cloudTrailParentObj;

    /// <summary>
    /// Static so CurrentHeight works without an instance; set each physics step and reset to 0 on
    /// game start.
    /// </summary>
    private static float _currentHeight = 0; // the current y of the character

    public bool isGameRunning;

    /// <summary>
    /// Grace seconds during which Update treats the runner as grounded without a linecast; refilled
    /// to maxExtraTime on every hit and zeroed by Jump.
    /// </summary>
    public float extraTime;
    public float maxExtraTime;
    #endregion

    #region MonBehaviour
    /// <summary>
    /// Caches components, hides the character, and disables this component so Update and
    /// FixedUpdate wait until GameStart enables it.
    /// </summary>
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        tr = GetComponent<TrailRenderer>();
        meshRenderer.SetActive(false);
        powers = new Dictionary<PowerType, float>();
        initialMaxVelocity = PlayerProperties.maxVelocity;
        rb.isKinematic = true;
        anim = GetComponentInChildren<Animation>();
        sprintUpLocation = Vector3.zero;
        sprintEndLocation = Vector3.zero;
        sprintForwardLocation = Vector3.zero;

        characterBoundsHalfY = new Vector3(0, GetComponent<Collider>().bounds.size.y / 2, 0);

        // ResetPowers calls the shield and the UI manager, so both must already be assigned.
        ResetPowers();

        // The events are static, so the handlers are removed again in OnDestroy.
        GameEventManager.GameStart += GameStart;
        GameEventManager.GameOver += GameOver;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            isTouchInput = true;
        }
        else
        {
            isTouchInput = false;
        }
        
        enabled = false;
    }

    void OnDestroy()
    {
        GameEventManager.GameStart -= GameStart;
        GameEventManager.GameOver -= GameOver;
    }

    /// <summary>
    /// Restores all per-run state, including Time.timeScale, and hands the body back to physics.
    /// </summary>
    void GameStart()
    {
        shield.DisableShield();
        
        isPhased = false;
        _currentHeight = 0;
        transform.position = startPos;
        transform.localScale = Vector3.one;
        meshRenderer.SetActive(true);
        rb.isKinematic = false;
        ResetPowers();
        enabled = true;
        gameTimer = 0;
        isSprinting = false;
        currentHP = PlayerProperties.maxHP;
        currentVelocity = Vector3.zero;
        Time.timeScale = 1;
        rocketFlare.SetActive(false);
        isJumping = false;
        currentY = transform.position.y;
        lastY = transform.position.y;
        isGameRunning = true;
        lastPlatformColor = Color.white;
        onCoinCollect.Stop();
        extraTime = 0;

    }

    /// <summary>
    /// Freezes and hides the character, clears powers and sprint waypoints, and leaves an explosion
    /// where it was.
    /// </summary>
    void GameOver()
    {
        lastPlatformColor = Color.white;
        isGameRunning = false;

        meshRenderer.SetActive(false);
        rb.isKinematic = true;
        ResetPowers();
        enabled = false;
        sprintUpLocation = Vector3.zero;
        sprintEndLocation = Vector3.zero;
        sprintForwardLocation = Vector3.zero;
        
        Instantiate(explosion, transform.position, Quaternion.identity);
        // Enumerating a Transform gives its direct children, so every trail puff is destroyed.
        foreach( Transform t in cloudTrailParentObj)
        {
            Destroy(t.gameObject);
        }
        onCoinCollect.Stop();
    }

    /// <summary>
    /// Before a resume, floating and melting blocks under the last platform are reset and disabled,
    /// and a disabled normal block is enabled again.
    /// </summary>
    void ResetLastPlatform()
    {
        if (lastPlatform)
        {
            FloatingBlock fb = lastPlatform.GetComponent<FloatingBlock>();
            MeltingBlock mb = lastPlatform.GetComponent<MeltingBlock>();
            NormalBlock nb = lastPlatform.GetComponent<NormalBlock>();

            if (fb)
            {
                fb.ResetStatus();
                fb.enabled = false;
            }

            if (mb)
            {
                mb.ResetStatus();
                mb.enabled = false;
            }

            if (nb && !nb.isActiveAndEnabled)
            {
                nb.enabled = true;
            }
        }
    }
    
    void Update()
    {
        // Checked before the running test, so Escape also ends a run that is paused for the
        // second-chance choice.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GameEventManager.TriggerGameOver();
            MenuManager.ShowStartScreen();
        }

        if (!isGameRunning)
            return;

        currentY = transform.position.y;
        diffY = currentY - lastY;
        
        gameTimer += Time.deltaTime;

        // The grace time counts down and is clamped at 0.
        if (extraTime > 0)
        {
            extraTime -= Time.deltaTime;
            if(extraTime < 0)
            {
                extraTime = 0;
            }
        }

        if (!isPhased)
        {
            if (isJumping)
            {
                // A jump ends on the first frame y drops (for example 10.0 then 9.95 gives -0.05),
                // and only then is the ground checked again.
                if(diffY < 0)
                {
                    isJumping = false;
                    isTouchingPlatform = IsTouchingPlatform();

                }
                    
            }
            else
            {
                // With maxExtraTime 0.1, stepping off an edge keeps the runner counted as grounded
                // for about 0.1 s; no linecast runs, so the grace is not refilled and runs out.
                isTouchingPlatform = (extraTime > 0) ? true : IsTouchingPlatform();
            }
                
        }

        PlayerInput();

        if (canAttractCoins)
        {
            // No layer mask, so every collider within 7 units is tested, and each one with a Coins
            // component starts chasing.
            coins = Physics.OverlapSphere(transform.position + characterBoundsHalfY, 7f);
            if (coins.Length > 0)
            {
                for (int i = 0; i < coins.Length; i++)
                {
                    Coins c = coins[i].GetComponent<Coins>();
                    if (c)
                    {
                        c.InitiateChase(this.transform);
                    }
                }
            }

        }

        // Saved last so the next frame's diffY measures a whole frame.
        lastY = currentY;
        
    }

    void PlayerInput()
    {
        
        if (isTouchInput)
        {
            TouchInput();
        }
        else
        {
            KeyboardInput();
        }
    }

    /// <summary>
    /// Casts from each raycaster along the PlayerProperties.raycastLength offset against
    /// platformMask. On the first hit it starts a melting block's timer, stops a floating block,
    /// and picks the colour, with yellow winning if both apply. It then records the platform,
    /// resets the jump count and refills the grace time. It returns false and changes nothing if no
    /// linecast hits.
    /// </summary>
    bool IsTouchingPlatform()
    {
        for (int i = 0; i < raycasters.Length; i++)
        {
            Debug.DrawLine(raycasters[i].position, raycasters[i].position + PlayerProperties.raycastLength, Color.red, 1f, true);
            RaycastHit raycastHit;
            
            if (Physics.Linecast(raycasters[i].position, raycasters[i].position + PlayerProperties.raycastLength, out raycastHit, platformMask))
            {
                lastPlatformColor = Color.blue;
                Transform t = raycastHit.transform;

                MeltingBlock mb = t.GetComponent<MeltingBlock>();
                if (mb && mb.isActiveAndEnabled)
                {
                    mb.startTimer = true;
                    lastPlatformColor = Color.black;
                }

                FloatingBlock fb = t.GetComponent<FloatingBlock>();
                if (fb && fb.isActiveAndEnabled)
                {
                    fb.shouldMove = false;
                    lastPlatformColor = Color.yellow;
                }

                if (t != lastPlatform)
                {
                    lastPlatform = t;
                }

                isJumping = false;
                jumpCounter = 0;
                extraTime = maxExtraTime;
                return true;
            }
            
        }

        return false;
    }

    void KeyboardInput()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            OnJumpPress();
        }
    }

    /// <summary>
    /// Each touch that began this frame counts as its own press, so two fingers landing together
    /// use two jumps.
    /// </summary>
    void TouchInput()
    {
        Touch[] t = Input.touches;
        if (t.Length == 0)
            return;
        for (int i = 0; i < t.Length; i++)
        {
            if (t[i].phase == TouchPhase.Began)
            {
                OnJumpPress();
            }
        }
    }

    /// <summary>
    /// With a limit of 2: jump from the ground (1), jump again (2), and a third press falls into
    /// the logging branch.
    /// </summary>
    public void OnJumpPress()
    {
        if (jumpCounter < PlayerProperties.maxPlayerJumps)
        {
            Jump();
        }
        else
        {  
            if (!isTouchingPlatform)
            {
                // For debugging on fast taps
                RaycastHit hit;
                string extraString = string.Empty;
                DebugManager.Spawn(transform.position, Color.red);
                // No layer mask here, so any collider up to 5 units straight down is reported.
                Physics.Linecast(transform.position, transform.position + new Vector3(0, -5, 0), out hit);
                if (hit.transform)
                {
                    extraString = hit.transform.name + " at distance of " + hit.distance;
                }
                else
                {
                    extraString = "no platform below till 5 units";
                }
                LogToGUI.Log(extraString +" at " +Time.time);
            }
        }
    }

    public void Jump()
    {
        // VelocityChange adds jumpVelocity to the velocity directly, whatever the mass.
        rb.AddForce(PlayerProperties.jumpVelocity, ForceMode.VelocityChange);
        jumpCounter++;
        // Clearing the flag sends the next physics step into the gravity branch, so the x-drive
        // does not hold the jump down.
        isTouchingPlatform = false;
        isJumping = true;

        // Zeroing the grace stops Update from counting the runner as grounded just after take-off.
        extraTime = 0;
        LogToGUI.Log("single jump at "+Time.time);
        DebugManager.Spawn(transform.position, Color.green);
        anim.Play("Jump");
    }

    /// <summary>
    /// Removes every PowerType, which also switches off the magnet and clears each UI icon.
    /// </summary>
    public void ResetPowers()
    {
        shield.DisableShield();

        foreach (PowerType p in System.Enum.GetValues(typeof(PowerType)))
        {
            RemovePower(p);
        }
    }

    /// <summary>
    /// Energy and Sprint return before the UI flag is set. A second Magnet restarts the timer at
    /// full duration instead of adding to it.
    /// </summary>
    public void SetPower(PowerType powerType)
    {

        switch (powerType)
        {
            case PowerType.Energy:
                currentHP = PlayerProperties.maxHP;
                manager.IncreaseHp(currentHP);
                soundManager.PlayOneShot(powerCollect_Battery);
                return;
            
            case PowerType.Sprint:
                // A zero vector here is treated as no valid end point, and then no sprint starts.
                sprintEndLocation = platformManager.SprintEndLocationAfterBlocks(lastPlatform, PlayerProperties.blocksToSprint);
                soundManager.PlayOneShot(powerCollect_Sprint);
                if (transform.position.x < sprintEndLocation.x && sprintEndLocation != Vector3.zero)
                {
                    rb.isKinematic = true;
                    isSprinting = true;
                    // Flies up to y 60, 15 units ahead, then across to 15 units short of the end,
                    // then down. From x=100 with an end at (300,20,0), the waypoints are
                    // (115,60,z), (285,60,0) and (300,20,0).
                    sprintUpLocation = transform.position + new Vector3(15, 0, 0);
                    sprintUpLocation.y = 60;
                    sprintForwardLocation = sprintEndLocation - new Vector3(15, 0, 0);
                    sprintForwardLocation.y = 60;
                    sprintDestination = sprintUpLocation;
                    rocketFlare.SetActive(true);
                    anim.Play("Jetpack");
                }
                return;

            case PowerType.Magnet:
                if (powers.ContainsKey(powerType))
                {
                    powers[powerType] = PlayerProperties.magnetDuration;
                }
                else
                {
                    powers.Add(powerType, PlayerProperties.magnetDuration);
                }

                canAttractCoins = true;
                soundManager.PlayOneShot(powerCollect_Magnet);
                magnetCatcher.SetActive(true);
                break;

            default:
                break;
        }
        manager.SetPower(powerType, true);
        
    }

    /// <summary>
    /// Also works for a power missing from the dictionary, because Remove then does nothing.
    /// </summary>
    public void RemovePower(PowerType power)
    {
        if(power == PowerType.Magnet)
        {
            canAttractCoins = false;
            magnetCatcher.SetActive(false);
        }

        powers.Remove(power);
        manager.SetPower(power, false);
    }

    /// <summary>
    /// Runs the trail, height and fall check first, then power timers, then either sprint flight or
    /// normal motion.
    /// </summary>
    void FixedUpdate()
    {
        if (!isGameRunning)
            return;
        #region Runner Effect Stuff
        trailEffectUpdateCounter++;
        if (trailEffectUpdateCounter > trailEffectafterEveryFiUpdate)
        {
            GameObject g = Instantiate(trail, transform.position, Quaternion.identity);
            ParticleSystem[] p1 = g.GetComponentsInChildren<ParticleSystem>();
            foreach( ParticleSystem p in p1)
            {
                p.startColor = lastPlatformColor;
            }

            g.transform.parent = cloudTrailParentObj;
            trailEffectUpdateCounter = 0;
        }
        #endregion
        _currentHeight = transform.position.y;

        if (!isPhased)
        {
            // Passing true twice kills even through the shield.
            if (transform.position.y < PlayerProperties.gameOverY)
            {
                AudioSource.PlayClipAtPoint(fallingDown, Camera.main.transform.position);
                InflictDamage(true, true);
            }
        }
        
        if(powers != null && powers.Count != 0 && !isPhased)
        {
            // The keys are copied because removing entries while enumerating the dictionary would
            // throw.
            List<PowerType> keys = new List<PowerType>(powers.Keys);
            foreach (PowerType p in keys)
            {
                powers[p] -= Time.deltaTime;
                manager.SetPower(p, powers[p]);
                if (powers[p] <= 0)
                {
                    RemovePower(p);
                }
            }
        }

        if (isSprinting)
        {
            // Refreshing the shield every step keeps it on during the flight and for a full shield
            // duration after landing.
            shield.EnableShield();
            transform.position = Vector3.MoveTowards(transform.position, sprintDestination, PlayerProperties.sprintSpeed * Time.fixedDeltaTime);
            // MoveTowards lands exactly on the target, so this equality check does fire.
            if (transform.position == sprintDestination)
            {
                // Steps up, then forward, then end; at the end physics resumes with a push.
                if (sprintDestination == sprintUpLocation)
                {
                    sprintDestination = sprintForwardLocation;
                }
                else if (sprintDestination == sprintForwardLocation)
                {
                    sprintDestination = sprintEndLocation;
                }
                else if (sprintDestination == sprintEndLocation)
                {
                    rb.isKinematic = false;
                    isSprinting = false;
                    rb.AddForce(PlayerProperties.sprintEndPush, ForceMode.VelocityChange);
                    rocketFlare.SetActive(false);
                    anim.Play("Jump");
                }
            }
        }
        else
        {
            currentVelocity = rb.velocity;

            if (isTouchingPlatform)
            {
                if (!isJumping)
                    anim.Play("Run");
                
                {
                    // Speed rises in steps. With maxVelocity 10, interval 100, perc 5 and 250
                    // travelled, (int)2.5 gives 2, so the target is 10 + 2*(5/10) = 11.
                    maxVelocityX = PlayerProperties.maxVelocity + (int)(DistanceCalc.distanceTravelled / PlayerProperties.speedIncreaseInterval) * (PlayerProperties.speedIncreasePerc / PlayerProperties.maxVelocity);
                    // A fixed fraction per step moves x part of the way to the target, while y
                    // keeps the body's value.
                    currentVelocity.x = Mathf.Lerp(currentVelocity.x, maxVelocityX, PlayerProperties.normalizeDistanceTimer);
                }
            }

            else
            {
                // Acceleration mode adds gravity whatever the mass, on top of the body's normal
                // gravity.
                rb.AddForce(PlayerProperties.gravity, ForceMode.Acceleration);
            }

            rb.velocity = currentVelocity;
        }
        
        
    }

    /// <summary>
    /// A trigger tagged Coins adds one point; any other trigger carrying a PowerUp applies its
    /// power and deactivates the pickup.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (isPhased)
            return;

        if (col.tag == "Coins")
        {
            manager.SetPoints(1);
            soundManager.PlayOneShot(coinCollect);
            onCoinCollect.Play();
        }
        else
        {
            PowerUp powerup = col.GetComponent<PowerUp>();
            if (powerup)
            {
                SetPower(powerup.type);
                powerup.Deactive();
            }
        }
    }

    void OnParticleCollision(GameObject col)
    {
        // The Flamethrower is looked up on the root of the hit object; it is deactivated after one
        // hit, so a burst hurts only once.
        Flamethrower f = col.transform.root.GetComponent<Flamethrower>();
        if (f)
        {
            InflictDamage(false, false);
            f.Deactive();
            LogToGUI.Log("particleCol");
        }
    }

    /// <summary>
    /// Moves 1 unit per frame to 5 units above the top of the last platform, then restores physics
    /// and the shield and sets HP to half; with maxHP 5, integer division gives 2.
    /// </summary>
    public IEnumerator InitiateResumeGame()
    {
        ResetLastPlatform();
        Vector3 lastPos = lastPlatform.position + new Vector3(0, lastPlatform.GetBounds().size.y / 2 + 5, 0);
        while(transform.position != lastPos)
        {
            transform.position = Vector3.MoveTowards(transform.position, lastPos, 1);
            yield return 0;
        }

        Instantiate(explosion, transform.position, Quaternion.identity);
        Time.timeScale = 1;
        isPhased = false;
        rb.isKinematic = false;
        shield.EnableShield();
        currentHP = PlayerProperties.maxHP / 2;
        manager.IncreaseHp(currentHP);
    }

    public void ResumeGameDialog()
    {
        // Started by name, so the same string can stop it.
        StartCoroutine("InitiateResumeGame");
    }

    /// <summary>
    /// While phased nothing happens. A kill that goes through immortality always kills. Otherwise
    /// the shield blocks everything, a kill kills, and a normal hit removes decreaseHP, ending the
    /// run at 0 or below; with maxHP 3 and decreaseHP 1 that is three hits.
    /// </summary>
    public void InflictDamage(bool canKill, bool goesThroughImmortality)
    {
        LogToGUI.Log("wehre");
        if (isPhased)
            return;

        if (goesThroughImmortality && canKill)
        {
            InitiateOnDeath();
        }
        else
        {
            if (!shield.isShieldOn)
            {
                if (canKill)
                {
                    InitiateOnDeath();
                }
                else
                {
                    currentHP -= PlayerProperties.decreaseHP;
                    manager.DecreaseHp(currentHP);
                    if (currentHP <= 0)
                    {
                        InitiateOnDeath();
                    }
                }

            }
        }

    }

    /// <summary>
    /// A second chance freezes and phases the runner and shows the choice, and InitiateResumeGame
    /// later clears the phase; otherwise game over is raised.
    /// </summary>
    void InitiateOnDeath()
    {
        currentHP = 0;
        manager.DecreaseHp(currentHP);
        ResetPowers();

        if (gameManager.ShallGiveAnotherChance())
        {
            isPhased = true;
            rb.isKinematic = true;
            gameManager.InitiateChoice();
        }
        else
        {
            GameEventManager.TriggerGameOver();
        }

    }
    public static float CurrentHeight()
    {
        return _currentHeight;
    }
    #endregion
}
