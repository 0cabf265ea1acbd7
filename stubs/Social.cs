// Stand-in for Unity's social platform API (UnityEngine.Social and UnityEngine.SocialPlatforms):
// sign-in, achievements and leaderboards. The platform service is not rebuilt: sign-in succeeds
// while signInWorks is true, and what is reported is kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {

	public interface IAchievement {
		string id { get; }
		double percentCompleted { get; }
		bool completed { get; }
		DateTime lastReportedDate { get; }
	}

	public class LocalUser {
		public bool authenticated { get; private set; }

		public void Authenticate (Action<bool> callback) {
			authenticated = Social.signInWorks;
			callback (authenticated);
		}
	}

	/// <summary>Completed once its progress reaches 100.</summary>
	public class PlatformAchievement : IAchievement {
		public string id { get; set; }
		public double percentCompleted { get; set; }
		public DateTime lastReportedDate { get; set; }

		public bool completed {
			get { return percentCompleted >= 100; }
		}
	}
}

namespace UnityEngine {

	public static class Social {
		public static bool signInWorks = true;
		public static LocalUser localUser = new LocalUser ();
		public static readonly Dictionary<string, PlatformAchievement> achievements = new Dictionary<string, PlatformAchievement> ();
		public static readonly Dictionary<string, long> scores = new Dictionary<string, long> ();
		public static int achievementsShown;

		public static void LoadAchievements (Action<IAchievement[]> callback) {
			callback (localUser.authenticated ? achievements.Values.ToArray () : new IAchievement[0]);
		}

		/// <summary>Keeps the highest progress reported for each id.</summary>
		public static void ReportProgress (string achievementId, double progress, Action<bool> callback) {
			if (localUser.authenticated) {
				PlatformAchievement achievement;
				if (!achievements.TryGetValue (achievementId, out achievement)) {
					achievements[achievementId] = achievement = new PlatformAchievement { id = achievementId };
				}
				achievement.percentCompleted = Math.Max (achievement.percentCompleted, progress);
				achievement.lastReportedDate = DateTime.Now;
			}
			callback (localUser.authenticated);
		}

		/// <summary>Keeps the last score reported to each leaderboard.</summary>
		public static void ReportScore (long score, string board, Action<bool> callback) {
			if (localUser.authenticated) {
				scores[board] = score;
			}
			callback (localUser.authenticated);
		}

		public static void ShowAchievementsUI () {
			if (!localUser.authenticated) {
				return;
			}
			achievementsShown++;
			foreach (PlatformAchievement achievement in achievements.Values) {
				Debug.Log ("Achievement " + achievement.id + ": " + achievement.percentCompleted + "%");
			}
		}
	}
}
