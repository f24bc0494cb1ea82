// Stand-in for the EasyMobile asset's runtime and game services, which can't be had here:
// nothing is sent anywhere; each call prints one line of what was set up, reported or shown.
using System;

namespace EasyMobile
{
	public static class RuntimeManager
	{
		static bool initialized;
		public static bool IsInitialized () => initialized;
		public static void Init ()
		{
			initialized = true;
			Console.WriteLine ("RuntimeManager: initialized");
		}
	}

	public static class GameServices
	{
		public static void Init () => Console.WriteLine ("GameServices: initialized");
		public static void UnlockAchievement (string achievementName) => Console.WriteLine ("GameServices: achievement unlocked: " + achievementName);
		public static void ReportScore (long score, string leaderboardName) => Console.WriteLine ($"GameServices: score {score} reported to {leaderboardName}");
		public static void ReportAchievementProgress (string achievementName, double progress) => Console.WriteLine ($"GameServices: achievement progress: {achievementName} {progress:0.#}%");
		public static void ShowLeaderboardUI () => Console.WriteLine ("GameServices: leaderboards shown");
		public static void ShowAchievementsUI () => Console.WriteLine ("GameServices: achievements shown");
	}
}
