// Stand-in for the War FX demo controller: spawnParticle gives a blank object.
using UnityEngine;

public class WFX_Demo : MonoBehaviour
{
	public GameObject spawnParticle()
	{
		return new GameObject("particle");
	}
}
