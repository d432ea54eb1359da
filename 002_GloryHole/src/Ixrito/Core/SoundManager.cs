using UnityEngine;

namespace Ixrito.Core {
	/// <summary>
	/// Holds the scene's clips and plays them by number through one AudioSource. -1, a number
	/// without a clip, or sound turned off plays nothing.
	/// </summary>
	public class SoundManager : MonoBehaviour {
		[SerializeField]
		private AudioClip[] _clips;

		[SerializeField]
		private AudioSource _source;

		public static bool SoundOn = true;

		private static SoundManager _instance;

		void Awake() {
			_instance = this;
		}

		void OnDestroy() {
			if ( _instance == this ) {
				_instance = null;
			}
		}

		public static void PlaySound( int sound, bool loop ) {
			if ( SoundOn && _instance != null && sound >= 0 && sound < _instance._clips.Length ) {
				_instance._source.clip = _instance._clips[sound];
				_instance._source.loop = loop;
				_instance._source.Play();
			}
		}
	}
}
