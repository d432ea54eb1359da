/*
 * Routes menu button releases and switches the game's UI panels on and off. Each Touch button's
 * release id is compared against BTN. MORE_GAMES and SOUND are handled here, and every other id
 * goes to OnButton, which Game subscribes to before calling InitializeButtons. The Show methods
 * skip any panel left unassigned.
 */
using System;

using UnityEngine;
using UnityEngine.SceneManagement;

using Ixrito;
using Ixrito.UI;
using Ixrito.Core;

namespace GloryHole { 
	/// <summary>
	/// Compared with the int id a Touch button reports, so the order here decides which id means
	/// which action.
	/// </summary>
	public enum BTN {
		PAUSE,
		RESUME,
		RESTART,
		MAIN_MENU,
		MORE_GAMES,
		SOUND,
		HIGH_SCORE
	}

	/// <summary>
	/// The SoundManager's clip numbers.
	/// </summary>
	public enum SOUND {
		WIN,
		SPLAT
	}
	
	public class GameMenu : MonoBehaviour {
		[SerializeField]
		private GameObject _loading;
		
		[SerializeField]
		private GameObject _inGameMenu;

		[SerializeField]
		private GameObject _pauseMenu;

		[SerializeField]
		private GameObject _gameOverMessage;
		
		[SerializeField]
		private GameObject _gameOverMenu;
		
		[SerializeField]
		private Ixrito.UI.Touch[] _buttons;
		
		[SerializeField]
		private SoundToggle _soundToggle;

		public Action<int> OnButton;

		/// <summary>
		/// Each call adds another subscription, so a second call would forward every click twice.
		/// </summary>
		public void InitializeButtons() {
			for ( int i=0; i<_buttons.Length; i++ ) {
				_buttons[i].OnUp += OnButtonClick;
			}
		}
		
		// ---------------------------------------------------------------------
		// Button handlers
		// ---------------------------------------------------------------------
		private void OnButtonClick( int id ) {
			if ( id == (int)BTN.MORE_GAMES ) {
				MoreGames.Show();
			} else if ( id == (int)BTN.SOUND ) {
				_soundToggle.Toggle();
			} else {
				// With no listener the click is dropped.
				if ( OnButton != null ) {
					OnButton( id );
				}
			}
		}
		
		// ---------------------------------------------------------------------
		// Menu visibility helpers
		// ---------------------------------------------------------------------
		public void ShowLoading( bool show ) {
			// A null panel is skipped, so a scene may leave it out.
			if ( _loading != null ) {
				_loading.SetActive( show );
			}
		}
		
		public void ShowGameOverMessage( bool show ) {
			if ( _gameOverMessage != null ) {
				_gameOverMessage.SetActive( show );
			}
		}
		
		public void ShowGameOverMenu( bool show ) {
			if ( _gameOverMenu != null ) {
				_gameOverMenu.SetActive( show );
			}
		}
		
		public void ShowPauseMenu( bool show ) {
			if ( _pauseMenu != null ) {
				_pauseMenu.SetActive( show );
			}
		}
		
		public void ShowInGameMenu( bool show ) {
			if ( _inGameMenu != null ) {
				_inGameMenu.SetActive( show );
			}
		}
	}
}
