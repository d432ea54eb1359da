using UnityEngine;

namespace Ixrito {
	/// <summary>
	/// Opens the maker's page of games.
	/// </summary>
	public static class MoreGames {
		/// <summary>
		/// The address of the maker's page of games.
		/// </summary>
		public static string URL = "http://localhost/games";

		public static void Show() {
			Application.OpenURL( URL );
		}
	}
}
