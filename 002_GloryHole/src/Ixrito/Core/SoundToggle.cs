using UnityEngine;

namespace Ixrito.Core {
	/// <summary>
	/// The SOUND button's action: turns the SoundManager's sound off, and on again.
	/// </summary>
	public class SoundToggle : MonoBehaviour {
		public void Toggle() {
			SoundManager.SoundOn = !SoundManager.SoundOn;
		}
	}
}
