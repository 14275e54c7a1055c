/*
 * Queues achievement IDs without duplicates in a lazily created static list, then unlocks each
 * queued one through the PGS call on request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Achievements : MonoBehaviour
{
	public static List<string> pendingAchievements;
	
	public static void prepareAchievementForUnlock (string achievement) {
		if(pendingAchievements == null) {
			pendingAchievements = new List<string>();
		}
		if(!pendingAchievements.Contains(achievement)) {
			pendingAchievements.Add(achievement);
		}
	}
	
	/// <summary>
	/// The list is not cleared after unlocking.
	/// </summary>
	public static void unlockPendingAchievements () {
		if(pendingAchievements != null) {
			if(pendingAchievements.Count > 0) {
				foreach(var achievement in pendingAchievements) {
					CyraRex.PGS.UnlockAchievement(achievement, true);
				}
			}
		}
	}
}
