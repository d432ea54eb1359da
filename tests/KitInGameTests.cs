/*
 * Builds a small scene with the kit's SoundManager, its audio source and a GameMenu holding two
 * Touch buttons, then checks playing sounds, the sound toggle, the more-games link and the
 * leaderboards by the lines they print.
 */
using UnityEngine;

using GloryHole;
using Ixrito.Core;
using Ixrito.Score;

using Xunit;

/// <summary>
/// The maker's kit inside the game: sounds, the SOUND and MORE GAMES buttons of GameMenu, the
/// leaderboards.
/// </summary>
public class KitInGameTests : LoopTest {
	private Ixrito.UI.Touch[] _buttons;

	public KitInGameTests() {
		PlayerLoop.Open( () => {
			AudioSource source = PlayerLoop.Create<AudioSource>( "source", null );
			PlayerLoop.Create<SoundManager>( "sound", null, "_clips", new[] { new AudioClip { name = "win" }, new AudioClip { name = "splat" } }, "_source", source );
			// The order sets the index Press uses: 0 is SOUND and 1 is MORE GAMES.
			_buttons = new[] {
				PlayerLoop.Create<Ixrito.UI.Touch>( "sound button", null, "ID", (int)BTN.SOUND ),
				PlayerLoop.Create<Ixrito.UI.Touch>( "more games button", null, "ID", (int)BTN.MORE_GAMES )
			};
			GameMenu menu = PlayerLoop.Create<GameMenu>( "menu", null, "_buttons", _buttons, "_soundToggle", PlayerLoop.Create<SoundToggle>( "toggle", null ) );
			menu.InitializeButtons();
		} );
		// One frame runs Awake and Start for every component before any test presses a button.
		PlayerLoop.Step();
	}

	private void Press( int button ) {
		_buttons[button].OnTouchDown();
		PlayerLoop.Step();
		_buttons[button].OnTouchUp();
		PlayerLoop.Step();
	}

	[Fact]
	public void SoundManagerPlaysAClipByNumberAndNothingForMinusOneOrAnUnknownNumber() {
		SoundManager.PlaySound( (int)SOUND.SPLAT, true );
		// Numbers index _clips: SPLAT plays looped, while -1 and 2, past the two clips, print
		// nothing.
		SoundManager.PlaySound( -1, false );
		SoundManager.PlaySound( 2, false );
		Assert.Equal( new[] { "sound: splat (loop)" }, Lines() );
	}

	[Fact]
	public void SoundButtonTurnsSoundOffAndOnAgain() {
		Press( 0 );
		SoundManager.PlaySound( (int)SOUND.WIN, false );
		// With sound off, PlaySound prints nothing; a second press turns it back on.
		Assert.Empty( Lines() );
		Press( 0 );
		SoundManager.PlaySound( (int)SOUND.WIN, false );
		Assert.Equal( new[] { "sound: win" }, Lines() );
	}

	[Fact]
	public void MoreGamesButtonOpensTheMakersPage() {
		Press( 1 );
		Assert.Equal( new[] { "open: " + Ixrito.MoreGames.URL }, Lines() );
	}

	[Fact]
	public void SignedOutLeaderboardsDoNothingUnlessAskedToSignIn() {
		// Signed out and not asked to sign in, both calls print nothing; with the last argument
		// true it signs in, reports the score, then shows the board with its best.
		Leaderboards.SubmitScore( 0, 7, true, false );
		Leaderboards.ShowLeaderboards( false );
		Assert.Empty( Lines() );
		Leaderboards.SubmitScore( 0, 7, true, true );
		Assert.Equal( new[] { "signed in", "score reported: board 0: 7" }, Lines()[..2] );
		Assert.Contains( "board 0 best", Lines()[2] );
	}
}
