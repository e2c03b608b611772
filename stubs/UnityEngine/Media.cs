// Stands in for the Unity engine: audio, animation and particles kept as plain state (nothing is
// heard or drawn).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying;
        public bool isPaused;
        public AudioClip lastOneShot;

        public void Play() { isPlaying = true; isPaused = false; }
        public void Stop() { isPlaying = false; isPaused = false; }

        public void Pause()
        {
            isPaused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = isPlaying || isPaused;
            isPaused = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which plays the clip from a temporary game
        /// object at the position and then destroys that object.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class Animation : Behaviour
    {
        string playing;

        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }

        public bool IsPlaying(string animation) => enabled && playing == animation;
    }

    public class Animator : Behaviour
    {
        public string lastTrigger;

        public void SetTrigger(string name) { lastTrigger = name; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public Color startColor = Color.white;
        public float startSpeed;
        public float startLifetime;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
