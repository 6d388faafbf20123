/*
 * Manages game scores: adding one or a batch, reading leaderboard highscores into a SyncMessage,
 * setting a name via a ref array, and reading player name, crown visibility, highest level and
 * session points.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Views.InputMethods;
using Android.Widget;

using Debug = System.Diagnostics.Debug;

using View = Android.Views.View;
using Object = System.Object;
using A;

namespace A
{
	internal interface IScoreService
	{
		void AddScores_Batch();
		void AddScores();
		
		void GetHighscores(int gameLeaderboardId, out SyncMessage result);
		void SetName(int gameLeaderboardId, ref object[] result);
		
		string GetPlayerName();
		bool IsCrownVisible();
		int GetHighestLevel();
		int GetSessionPoints();
	}
}
