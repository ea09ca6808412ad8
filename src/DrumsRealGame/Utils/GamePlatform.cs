/*
 * Sets up Google Play Games as the active social platform when the component wakes, and exposes
 * static sign-in state, sign-out and sign-in. LogIn goes through Social.localUser, so Awake's
 * Activate call must run first for it to reach Play Games.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using Torvotor.DrumsRealGame.Game;

namespace Torvotor.DrumsRealGame.Utils {
	public class GamePlatform : MonoBehaviour
	{
		void Awake(){

			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder ().Build ();
			PlayGamesPlatform.InitializeInstance (config);
			PlayGamesPlatform.DebugLogEnabled = true;
			PlayGamesPlatform.Activate ();
		}

		public static bool IsLogged
		{
			get
			{
				// Reports only the current Play Games authentication state; nothing is cached
				// here.
				if(PlayGamesPlatform.Instance.IsAuthenticated())
				{
					return true;
				}
				else
				{
					
					return false;
				}
			}
		}

		public static void LogOut()
		{
			PlayGamesPlatform.Instance.SignOut ();
		}
      
		public static void LogIn(Action AfterSignIn)
		{

			// The callback runs after the sign-in attempt. On failure it does nothing, so neither
			// AfterSignIn nor the achievement check runs.
			Social.localUser.Authenticate((bool success) => 
			{
				if (success)
				{
					if(AfterSignIn != null)
						AfterSignIn();

					// Achievements are checked only after AfterSignIn returns.
					GameManager.Instance.PlayerGameState.CheckAchievements();

				}

			});
		}
	}
}
