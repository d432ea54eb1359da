using System;

using UnityEngine;

namespace Ixrito.Score {
	/// <summary>
	/// Reports scores to and shows the platform's leaderboards through Social. A board's id is its
	/// number as text. Signed out, nothing happens unless authenticate asks to sign in first.
	/// </summary>
	public static class Leaderboards {
		public static void SubmitScore( int board, int score, bool show, bool authenticate ) {
			SignedIn( authenticate, () => {
				Social.ReportScore( score, board.ToString(), success => {} );
				if ( show ) {
					Social.ShowLeaderboardUI();
				}
			} );
		}

		public static void ShowLeaderboards( bool authenticate ) {
			SignedIn( authenticate, Social.ShowLeaderboardUI );
		}

		private static void SignedIn( bool authenticate, Action action ) {
			if ( Social.localUser.authenticated ) {
				action();
			} else if ( authenticate ) {
				Social.localUser.Authenticate( success => {
					if ( success ) {
						action();
					}
				} );
			}
		}
	}
}
