/*
 * Reports analytics events as one-line messages through Logger, errors through LogErr; callers
 * share the one Singleton instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calrario
{
	/// <summary>The game's analytics events, reported through the Logger.</summary>
	public class Analytics
	{
		public static Analytics Singleton { get; } = new Analytics();

		public void LogError(Exception e, Dictionary<string, string> props) {
			// Each property is appended as key=value, space-separated, after the message, so pairs
			// a=1 and b=2 add "a=1 b=2"; a null props makes Select throw.
			Logger.LogErr("error " + e.Message + " " + string.Join(" ", props.Select(p => p.Key + "=" + p.Value)));
		}

		public void TrackLeaderBoardClick(string source, string tab) {
			Logger.Log("leaderboard_click source=" + source + " tab=" + tab);
		}
	}
}
