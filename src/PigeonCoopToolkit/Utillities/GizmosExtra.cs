/*
 * Draws editor gizmos: a line ending in a two-stroke arrowhead, and a circle built from equal line
 * segments stepped around an axis.
 */
using UnityEngine;

namespace PigeonCoopToolkit.Utillities {
	public static class GizmosExtra {

		public static void GizmosDrawArrow(Vector3 from, Vector3 to,float arrowSize) {
			
			Gizmos.DrawLine(from, to);
			Vector3 dir = to-from;
			dir = dir.normalized*arrowSize;
			Gizmos.DrawLine(to, to-(Quaternion.Euler(0,0,45)*dir) );
			Gizmos.DrawLine(to, to-(Quaternion.Euler(0,0,-45)*dir) );

		}

		public static void GizmosDrawCircle(Vector3 position, Vector3 up, float size, int divisions) {

			Vector3 v0 = Quaternion.Euler(90,0,0)*(up*size);
			for(int i = 0; i < divisions; i++) {
				// Each step rotates the previous point by 360/divisions degrees about up, so
				// divisions = 4 draws a square.
				Vector3 v1 = Quaternion.AngleAxis(360f/divisions, up)*v0;
				Gizmos.DrawLine(position+v0, position+v1);
				v0 = v1;
			}

		}
	}
}
