/*
 * Plays or stops the fire and sparkle particle systems together as one exhaust effect.
 */
using UnityEngine;

public class ExhaustController : MonoBehaviour
{
    public ParticleSystem fire;
    public ParticleSystem sparkle;
    public void TurnOff()
    {
        fire.Stop();
        sparkle.Stop();
    }
    public void TurnOn()
    {
        fire.Play();
        sparkle.Play();
    }
}
