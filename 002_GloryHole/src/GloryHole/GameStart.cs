using UnityEngine;

namespace GloryHole {
	/// <summary>
	/// Starts the round when the game scene starts.
	/// </summary>
	public class GameStart : MonoBehaviour {
		[SerializeField]
		private Game _game;

		void Start() {
			_game.Go();
		}
	}
}
