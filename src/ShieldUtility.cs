/*
 * Keeps a timed shield: EnableShield turns it on and starts its particles, or only refills the
 * timer if it is already on. FixedUpdate counts the timer down and calls DisableShield at zero,
 * which hides and stops the effects. Runner reads isShieldOn to ignore damage.
 */
using UnityEngine;

public class ShieldUtility : MonoBehaviour
{

    public float immortalTimer;
    public bool isShieldOn;
    public GameObject effectParent;
    public UIManager manager;

    public void EnableShield()
    {
        if (isShieldOn)
        {
            immortalTimer = PlayerProperties.maxShieldDuration;
        }
        else
        {
            isShieldOn = true;
            immortalTimer = PlayerProperties.maxShieldDuration;
            effectParent.SetActive(true);
            ParticleSystem[] p = GetComponentsInChildren<ParticleSystem>();
                foreach(ParticleSystem e in p)
            {
                e.Play();
            }
        }
    }

    public void DisableShield()
    {
        isShieldOn = false;
        immortalTimer = 0;
        effectParent.SetActive(false);
        // Passing true includes inactive children, which are needed because effectParent has just
        // been deactivated.
        ParticleSystem[] p = GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem e in p)
        {
            e.Stop();
        }

    }
    public void FixedUpdate()
    {
        if (isShieldOn)
        {
            if (immortalTimer > 0)
            {
                immortalTimer -= Time.fixedDeltaTime;
            }
            else
            {
                DisableShield();
            }
        }
    }
	
}
