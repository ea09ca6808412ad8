/*
 * Turns a TypeOfFollow value into a fixed link string through a single static switch. Each of the
 * four named members has its own constant, and any other value gives an empty string.
 */
using UnityEngine;
using Torvotor.DrumsRealGame.GUI;

namespace Torvotor.DrumsRealGame.Utils
{
	public class FollowUs
	{
		
		public enum TypeOfFollow
		{
			/// <summary>
			/// Facebook is 0 and the others follow as 1, 2 and 3, so an integer cast to this enum
			/// picks a link only in the range 0 to 3.
			/// </summary>
			Facebook = 0,
			Website,
			Twitter,
			GooglePlus
		};
		
		#region LOCAL
		
		private const string FACEBOOK_LINK = "https://www.facebook.com/examplestudio/";
		private const string WEBSITE_LINK = "http://studio.example/";
		private const string TWITTER_LINK = "https://twitter.com/examplestudio";
		private const string GOOGLEP_LINK = "https://plus.google.com/000000000000000000000/posts";

		public static string FollowUsToString(TypeOfFollow value)
		{
			switch (value) 
			{
			  case TypeOfFollow.Facebook:
						return FACEBOOK_LINK;
			
				case TypeOfFollow.Website:
						return WEBSITE_LINK;
			
				case TypeOfFollow.Twitter:
						return TWITTER_LINK;
			
				case TypeOfFollow.GooglePlus:
						return GOOGLEP_LINK;
				
				// A value outside the enum, such as (TypeOfFollow)7, returns string.Empty instead
				// of throwing.
				default:
						return string.Empty;
				
			}
			
		}
		
		#endregion
		
	}
}
