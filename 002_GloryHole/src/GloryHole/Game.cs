/*
 * Runs one round of the game as a per-frame state machine. Button, tap, hole and plug callbacks
 * only raise flags, and Update consumes them in whichever state reads them. Go() lets LIMBO
 * subscribe to the menu, ads and tap area and pick a shape. INITIALIZING then places the first two
 * holes and wires the plug. Each tap moves both holes and waits until both report arrival; losing
 * plug parts moves the camera and sub-holes. Running out of parts leads through a game-over
 * message, an ad and the game-over menu.
 */
using System;

using UnityEngine;
using UnityEngine.SceneManagement;

using Ixrito;
using Ixrito.UI;
using Ixrito.Core;
using Ixrito.Score;
using Ixrito.Advertisements;

namespace GloryHole { 

	public class Game : MonoBehaviour {
		
		public enum SHAPE {
			CIRCLE,
			SQUARE
		}
		
		
		[SerializeField]
		private GameMenu _menu;

		[SerializeField]
		private Ads _ads;
		
		[SerializeField]
		private Ixrito.UI.Touch _tapArea;
		
		[SerializeField]
		private Hole[] _holes;
		
		[SerializeField]
		private Plug _plug;
		
		[SerializeField]
		private int _score;
		
		[SerializeField]
		private TextMesh _scoreText;
		
		[SerializeField]
		private CameraMover _cameraMover;

		private STATE _state;
		
		private bool _go;
		private bool _highScore;
		private bool _pause;
		private bool _resume;
		private bool _restart;
		private bool _mainMenu;
		private bool _adDone;
		private bool _tap;
		private bool _noScore;
		private bool _onScore;
		[SerializeField]
		private bool _gameOver;
		
		private float _timeToShowAd;
		private float _gameOverMessageDelay = 3.0F;
		private int _holesReady;
		
		private float _timeToLoad;
		
		enum STATE {
			LIMBO,
			INITIALIZING,
			IDLE,
			WAITING_FOR_HOLES,
			SHOWING_PAUSE_MENU,
			SHOWING_GAME_OVER_MESSAGE,
			SHOWING_GAME_OVER,
			LOADING_AD,
			RESTARTING,
			LOADING_MAIN_MENU,
			LOADING
		};
		
		public static SHAPE _shape = SHAPE.CIRCLE;

		/// <summary>
		/// Only arms the start; Update does the setup on its next LIMBO frame. The colour lines
		/// just log HSV.ToRGB's output, which replaces the preset r, g and b.
		/// </summary>
		public void Go() {
			_go = true;
			float r;
			float g;
			float b;
			r = 44;
			g = 82;
			b = 103;
			HSV.ToRGB( 200, 0.6f, 0.4f, out r, out g, out b );
			
			Debug.Log( "RGB:" + r + "," + g + "," + b );
		}
		
		public void SetShape( SHAPE shape ) {
			for ( int i=0; i<_holes.Length; i++ ) {
				_holes[i].SetShape( shape );
			}
			_plug.SetShape( shape );
		}
	
		void Update() {

			switch( _state ) {
				case STATE.LIMBO:
					if ( _go ) {
						_go = false;
				
						_menu.OnButton += OnButtonClick;
						_menu.InitializeButtons();
						
						_ads.OnAdDone += AdDone;
						
						_tapArea.OnDown += OnTap;

						// Circle or square with even odds each time this scene runs.
						if ( UnityEngine.Random.value < 0.5f ) {
							SetShape ( SHAPE.CIRCLE );
						} else {
							SetShape( SHAPE.SQUARE );
						}
						
						_state = STATE.INITIALIZING;
					}
					break;
		
				case STATE.INITIALIZING:
					_menu.ShowLoading( false );
					_menu.ShowInGameMenu( true );
					
					// Each hole reports arrival through InPosition, counted in _holesReady; hole 0
					// starts at the back and hole 1 in the middle, so the pair alternate with
					// every move.
					_holes[0].InPosition += InPosition;
					_holes[1].InPosition += InPosition;
					_holes[0].SetBack();
					_holes[1].SetMiddle();

					_plug.PartsChanged += PartsChanged;
					_plug.OnScore += OnScore;
					
					_score = 0;
					_scoreText.text = _score.ToString();
					SetSubHoles();
					
					_state = STATE.IDLE;
					break;
					
				case STATE.IDLE:
					
					// Checked here as well, since parts can run out while no move is in progress.
					if ( _plug.PartsLeft == 0 ) {
						_gameOver = true;
					}
					
					// Pause wins over game over and taps in the same frame; timeScale 0 freezes
					// time-scaled motion while the menu shows.
					if ( _pause || Input.GetKeyDown( KeyCode.Escape ) ) {
						_pause = false;
						
						_menu.ShowInGameMenu( false );
						_menu.ShowPauseMenu( true );
						Time.timeScale = 0;
					
						_state = STATE.SHOWING_PAUSE_MENU;
					} else if ( _gameOver ) {
						_gameOver = false;
						
						if ( _score > 0 ) {
							Leaderboards.SubmitScore ( 0, _score, false, true );
						}
						SoundManager.PlaySound( (int)SOUND.WIN, false );
						// The ad starts loading now so it can load during the three-second
						// message; ShowAd follows once the delay ends.
						_timeToShowAd = Time.timeSinceLevelLoad + _gameOverMessageDelay;
						_menu.ShowInGameMenu( false );
						_menu.ShowGameOverMessage( true );
						_ads.LoadAd();
						_state = STATE.SHOWING_GAME_OVER_MESSAGE;
					} else if ( _tap ) {
						_tap = false;
						// Clearing _noScore opens this move for scoring; PartsChanged sets it
						// again if a part is lost during the move, so that move's score event adds
						// nothing.
						_noScore = false;
						_plug.Wobble( false );
						_holesReady = 0;
						_holes[0].Move();
						_holes[1].Move();
						_state = STATE.WAITING_FOR_HOLES;
					}
					break;
				
				case STATE.WAITING_FOR_HOLES:
					// Both holes call InPosition once per move, so 2 ends the move; the tap flag
					// is cleared to drop taps made while moving.
					if ( _holesReady == 2 ) {
						_plug.Wobble( true );
						_tap = false;
						SetSubHoles();
						_state = STATE.IDLE;
					} else if ( _onScore ) {
						_onScore = false;
						if ( !_noScore ) {
							SoundManager.PlaySound( (int)SOUND.SPLAT, false );
							_score ++;
							_scoreText.text = _score.ToString();
						}
					} else if ( _plug.PartsLeft == 0 ) {
						_gameOver = true;
					}
					break;
					
				case STATE.SHOWING_PAUSE_MENU:
					if ( _resume || Input.GetKeyDown( KeyCode.Escape ) ) {
						_resume = false;
						_menu.ShowInGameMenu( true );
						_menu.ShowPauseMenu( false );
						Time.timeScale = 1;
					
						_state = STATE.IDLE;
					} else if ( _restart ) {
						_restart = false;
						_menu.ShowPauseMenu( false );
				
						_menu.ShowLoading( true );
					
						// The pause menu leaves timeScale at 0, which is why the load delay is
						// measured in unscaled time and timeScale is reset before loading.
						ChangeState( STATE.RESTARTING );
					} else if ( _mainMenu ) {
						
						_mainMenu = false;
						_menu.ShowPauseMenu( false );
						
						_menu.ShowLoading( true );
						
						ChangeState( STATE.LOADING_MAIN_MENU );
						
					} else if ( _highScore ) {
						_highScore = false;
						Leaderboards.ShowLeaderboards( true );
					}
					
					break;
				
				case STATE.SHOWING_GAME_OVER_MESSAGE:
					if ( Time.timeSinceLevelLoad >= _timeToShowAd ) {
						_adDone = false;
						_ads.ShowAd();
						_state = STATE.LOADING_AD;
					}
					break;
					
				case STATE.SHOWING_GAME_OVER:
					if ( _restart ) {
						_restart = false;
						_menu.ShowGameOverMenu( false );
						_menu.ShowPauseMenu( false );

						_menu.ShowLoading( true );
						
						ChangeState( STATE.RESTARTING );
					} else if ( _mainMenu ) {
						
						_mainMenu = false;
						_menu.ShowGameOverMenu( false );
						_menu.ShowPauseMenu( false );
						
						_menu.ShowLoading( true );
						
						ChangeState( STATE.LOADING_MAIN_MENU );
					} else if ( _highScore ) {
						_highScore = false;
						Leaderboards.ShowLeaderboards( true );
					}
					break;
					
				case STATE.LOADING_AD:
					if ( _adDone ) {
						_adDone = false;
						_menu.ShowGameOverMenu( true );
						_state = STATE.SHOWING_GAME_OVER;
					}
					break;
					
				case STATE.RESTARTING:
					if ( Time.unscaledTime > _timeToLoad ) {
						Time.timeScale = 1;
						SceneManager.LoadScene( "game" );
						_state = STATE.LOADING;
					}
					
					break;
				case STATE.LOADING_MAIN_MENU:
					if ( Time.unscaledTime > _timeToLoad ) {
						Time.timeScale = 1;
						SceneManager.LoadScene( "main_menu" );
						_state = STATE.LOADING;
					}
					break;
			}
		}
		
		/// <summary>
		/// Only RESTARTING and LOADING_MAIN_MENU get a deadline two unscaled seconds ahead, keeping
		/// the loading screen up; other states are set as they are.
		/// </summary>
		private void ChangeState( STATE newState ) {
			switch ( newState ) {
				case STATE.RESTARTING:
					_timeToLoad = Time.unscaledTime + 2f;
					break;
					
				case STATE.LOADING_MAIN_MENU:
					_timeToLoad = Time.unscaledTime + 2f;
					break;
			}
			
			_state = newState;
		}
		
		/// <summary>
		/// Only records the request; a flag stays raised until a state that reads it runs.
		/// </summary>
		void OnButtonClick( int id ) {
			if ( id == (int)BTN.PAUSE ) {
				_pause = true;
				
			} else if ( id == (int)BTN.RESUME ) {
			
				_resume = true;
						
			} else if ( id == (int) BTN.RESTART ) {
			
				_restart = true;
						
			} else if ( id == (int)BTN.MAIN_MENU ) {
			
				_mainMenu = true;
						
			} else if ( id == (int)BTN.HIGH_SCORE ) {
				
				_highScore = true;
				
			}
		}
		private void OnTap( int id ) {
			_tap = true;
		}
		
		private void AdDone() {
			_adDone = true;
		}

		private void InPosition() {
			_holesReady++;
		}
		
		private void PartsChanged() {
			_noScore = true;
			// The view index equals the number of removed parts, e.g. 7 left gives view 3;
			// CameraMover clamps it to its points.
			_cameraMover.ViewPoint = 10 - _plug.PartsLeft;
			SetSubHoles();
		}
		
		private void OnScore() {
			_onScore = true;
		}
		
		/// <summary>
		/// Holes from index 2 on show the part for the removed count plus their own index: with 8
		/// parts left, hole 2 gets 4 and hole 3 gets 5. Once no parts remain, out-of-range indices
		/// hide them.
		/// </summary>
		private void SetSubHoles() {
			int index;
			
			for ( int i=2; i<_holes.Length; i++ ) {
				index = 10 - _plug.PartsLeft + i;
				_holes[i].SetHole( index, (_plug.PartsLeft <= 0) );
			}
		}
	}
}
