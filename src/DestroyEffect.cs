/*
 * A MonoBehaviour that holds a particle system reference and fields for a duration and an elapsed
 * time.
 */
using UnityEngine;

public class DestroyEffect : MonoBehaviour {

    ParticleSystem ps;

    float duration;
    float currentTime;

    void Start () {		
	}
}
