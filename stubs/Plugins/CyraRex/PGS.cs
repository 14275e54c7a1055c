// Stand-in for the CyraRex Play Games Services bridge: signed out until SignIn; records what it is sent.
using System.Collections.Generic;

namespace CyraRex
{
	public static class PGS
	{
		public class PlayerInfo
		{
			public string playerId;
		}

		public static bool IsSignedIn { get; private set; }
		public static readonly List<string> shown = new List<string>();
		public static readonly Dictionary<string, int> events = new Dictionary<string, int>();
		public static readonly List<string> achievements = new List<string>();
		public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

		// Signs in at once and raises GarnodorManager.authenticationSucceededEvent with the player's id.
		public static void SignIn()
		{
			IsSignedIn = true;
			GarnodorManager.authenticationSucceededEvent?.Invoke(GetLocalPlayerInfo().playerId);
		}

		public static void SignOut()
		{
			IsSignedIn = false;
		}

		public static PlayerInfo GetLocalPlayerInfo()
		{
			return new PlayerInfo { playerId = "local-player" };
		}

		public static void ShowAchievements()
		{
			shown.Add("Achievements");
		}

		public static void ShowLeaderboards()
		{
			shown.Add("Leaderboards");
		}

		public static void ShowQuestList()
		{
			shown.Add("QuestList");
		}

		public static void IncrementEvent(string eventId, int steps)
		{
			events.TryGetValue(eventId, out int count);
			events[eventId] = count + steps;
		}

		public static void UnlockAchievement(string achievementId, bool unlock)
		{
			achievements.Add(achievementId);
		}

		public static void SubmitScore(string leaderboardId, long score, string tag)
		{
			scores[leaderboardId] = score;
		}
	}
}
