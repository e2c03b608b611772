/*
 * An empty behaviour in the particle namespace; it adds no logic.
 */
using UnityEngine;

namespace DigitalRuby.PyroParticles
{
    public class DemoScript : MonoBehaviour
    {
    }
}
