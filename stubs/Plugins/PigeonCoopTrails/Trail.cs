// Stand-in for Pigeon Coop's Trail renderer effect: keeps Emit, draws nothing.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
	public class Trail : MonoBehaviour
	{
		public bool Emit;
	}
}
