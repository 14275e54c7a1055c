/*
 * Serializable float interval whose test includes both ends, so Min and Max themselves count as
 * within range.
 */
using UnityEngine;

namespace PigeonCoopToolkit.Utillities {
	[System.Serializable]
	public class Range {
	
		public float Min;
		public float Max;
	
		public bool WithinRange(float value) {
		
			return Min <= value && Max >= value;

		}
	
	}

}
