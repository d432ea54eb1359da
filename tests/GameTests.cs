/*
 * Runs the whole game through GameScene: Start builds and runs the scene, Command sends the host's
 * commands, and PlayerLoop.Step advances frames of 1/60 s. Each test reads the outcome from public
 * state, from private fields fetched by reflection through Field, and from the console lines that
 * sounds, services and scene loads print, which LoopTest captures afresh for every test. The
 * helpers press menu buttons with a frame after the down and after the up, tap when the plug is
 * far off centre so that the pass strikes a wall, and step until both walls have stopped.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Advertisements;

using GloryHole;
using Ixrito.Advertisements;

using Xunit;

/// <summary>
/// The game, run through the scene as the host builds it and the host's own commands.
/// </summary>
public class GameTests : LoopTest {
	/// <summary>
	/// Read on each use rather than kept, so every helper sees whatever GameScene.Current is at
	/// that moment.
	/// </summary>
	private static GameScene G => GameScene.Current;

	/// <summary>
	/// The tests pass group names such as "loading", "in-game", "pause", "game over" and "game over
	/// message".
	/// </summary>
	private static bool Shown( string group ) {
		return G.Groups[group].activeSelf;
	}

	// The index of the opening a wall shows, -1 for none.
	private static int Opening( Hole hole ) {
		// There is one part per opening, in order; FindIndex takes the first active one, so it
		// returns -1 only when every part is hidden.
		return System.Array.FindIndex( Field<HolePart[]>( hole, "_parts" ), p => p.gameObject.activeSelf );
	}

	/// <summary>
	/// Matches on the ID and on being in an active hierarchy, so a button on a hidden screen is
	/// never picked; First throws if no shown button has that ID.
	/// </summary>
	private static Ixrito.UI.Touch Button( BTN id ) {
		return Field<Ixrito.UI.Touch[]>( Field<GameMenu>( G.Game, "_menu" ), "_buttons" ).First( b => b.ID == (int)id && b.gameObject.activeInHierarchy );
	}

	/// <summary>
	/// A frame is stepped after the down and after the up, so the press and the release land in
	/// separate frames.
	/// </summary>
	private static void Press( Ixrito.UI.Touch button ) {
		button.OnTouchDown();
		PlayerLoop.Step();
		button.OnTouchUp();
		PlayerLoop.Step();
	}

	// Taps when the plug is far off centre; with wait, runs until both walls have arrived.
	private static void TapFar( bool wait ) {
		// Waits until the plug's x is at least 0.27 from centre on either side; the loop has no
		// other way out.
		while ( Mathf.Abs( G.Plug.transform.position.x ) < 0.27f ) {
			PlayerLoop.Step();
		}
		Press( Field<Ixrito.UI.Touch>( G.Game, "_tapArea" ) );
		// Three frames after the release let the game act on the tap before WallsStill is first
		// read.
		PlayerLoop.Step( 3 );
		while ( wait && !G.WallsStill() ) {
			PlayerLoop.Step();
		}
	}

	// Far taps (after a clean pass when scoring) until the last part is knocked off, the walls still moving.
	private static void PlayUntilNoPartsLeft( bool scoring ) {
		// The "tap" command scores one clean pass first, so the game-over test has a score of 1 to
		// look for in "board 0: 1".
		if ( scoring ) {
			GameScene.Command( "tap" );
		}
		// The inner loop stops as soon as the last part is gone, so the method returns while the
		// walls are still travelling, which the final assert checks and PauseHoldsAPendingGameOver
		// needs in order to pause before game over.
		while ( G.Plug.PartsLeft > 0 ) {
			TapFar( false );
			while ( !G.WallsStill() && G.Plug.PartsLeft > 0 ) {
				PlayerLoop.Step();
			}
		}
		Assert.False( G.WallsStill() );
	}

	private static void WaitForWalls() {
		while ( !G.WallsStill() ) {
			PlayerLoop.Step();
		}
		// Three more frames after the walls stop let what the game does on their arrival, such as
		// the game over message, take place.
		PlayerLoop.Step( 3 );
	}

	private int Loads( string scene ) {
		// PlayerLoop.Load prints "scene: " and the name on every load, registered or not, so this
		// counts the loads since the test began.
		return Lines().Count( l => l == "scene: " + scene );
	}

	[Fact]
	public void RoundStartsWithOneShapeOnWallsAndPlugAndScoreZero() {
		GameScene.Start();
		Assert.False( Shown( "loading" ) );
		Assert.True( Shown( "in-game" ) );
		Assert.Equal( "0", G.Score.text );
		IEnumerable<Component> parts = Field<PlugPart[]>( G.Plug, "_parts" ).Cast<Component>().Concat( G.Holes.SelectMany( h => Field<HolePart[]>( h, "_parts" ) ) );
		// Distinct collapses the "shows mesh 1" flags to a single value only if every plug and
		// wall part agrees, so all of them show the same shape.
		Assert.Single( parts.Select( p => p.GetComponent<MeshFilter>().sharedMesh == Field<Mesh[]>( p, "_mesh" )[1] ).Distinct() );
	}

	[Fact]
	public void CleanPassMovesBothWallsAndScoresOneWithTheSplatSound() {
		GameScene.Start();
		Assert.Equal( new[] { 10f, 0f }, new[] { G.Holes[0].transform.position.z, G.Holes[1].transform.position.z } );
		GameScene.Command( "tap" );
		// The walls start at z 10 and 0; one clean pass swaps them, so each moves by one step.
		Assert.Equal( new[] { 0f, 10f }, new[] { G.Holes[0].transform.position.z, G.Holes[1].transform.position.z } );
		Assert.Equal( "1", G.Score.text );
		// A clean pass keeps all 10 of the plug's parts.
		Assert.Equal( 10, G.Plug.PartsLeft );
		Assert.Contains( "sound: splat", Lines() );
	}

	[Fact]
	public void StrikeKnocksPartsOffOneAFrameScoresNothingAndMovesTheCamera() {
		GameScene.Start();
		List<float> drops = new List<float>();
		G.Plug.PartsChanged += () => drops.Add( Time.unscaledTime );
		TapFar( true );
		int lost = 10 - G.Plug.PartsLeft;
		Assert.InRange( lost, 2, 9 );
		Assert.Equal( lost, drops.Count );
		// Zipping the drops after the first with the full list pairs each time with the one before
		// it; every gap must be one frame, 1/60 s, to 4 places.
		Assert.All( drops.Skip( 1 ).Zip( drops ), d => Assert.Equal( PlayerLoop.FrameTime, d.First - d.Second, 4 ) );
		Assert.Equal( "0", G.Score.text );
		Assert.DoesNotContain( "sound: splat", Lines() );
		Assert.True( Field<float>( Field<Wobble>( G.Plug, "_wobble" ), "_distance" ) > 0.3f );
		// The camera's view point and the openings of walls 1 and 2 are expected to follow from
		// the number of parts lost, at lost, lost + 1 and lost + 2.
		Assert.Equal( lost, G.CameraMover.ViewPoint );
		Assert.Equal( lost + 1, Opening( G.Holes[1] ) );
		Assert.Equal( lost + 2, Opening( G.Holes[2] ) );
	}

	[Fact]
	public void GameOverWaitsForBothWallsReportsTheScoreThenShowsTheAdAndTheMenu() {
		// Unity Ads counts as ready here, so the game-over ad is the Unity one; LoopTest sets it
		// back to false for every other test.
		Advertisement.isInitialized = true;
		GameScene.Start();
		PlayUntilNoPartsLeft( true );
		Assert.False( Shown( "game over message" ) );
		WaitForWalls();
		Assert.True( Shown( "game over message" ) );
		Assert.Contains( "score reported: board 0: 1", Lines() );
		Assert.Contains( "sound: win", Lines() );
		// The menu must still be hidden after 170 frames and shown by 190, with the ad shown
		// before it.
		PlayerLoop.Step( 170 );
		Assert.False( Shown( "game over" ) );
		PlayerLoop.Step( 20 );
		Assert.Contains( "ad shown: unity ads video", Lines() );
		Assert.True( Shown( "game over" ) );
		GameScene.Command( "scores" );
		Assert.Contains( Lines(), l => l.StartsWith( "leaderboards shown: board 0 best" ) );
		GameScene.Command( "menu" );
		// Exactly one load, so the menu command loads the main menu once and no more.
		Assert.Equal( 1, Loads( "main_menu" ) );
	}

	[Fact]
	public void PauseAndResumeByButtonOrEscape() {
		GameScene.Start();
		GameScene.Command( "pause" );
		// A timeScale of 0 makes Step's deltaTime 0 while unscaled time still moves on.
		Assert.True( Shown( "pause" ) && !Shown( "in-game" ) && Time.timeScale == 0 );
		// Escape toggles: the first resumes, the second pauses again.
		GameScene.Command( "esc" );
		Assert.True( !Shown( "pause" ) && Shown( "in-game" ) && Time.timeScale == 1 );
		GameScene.Command( "esc" );
		Assert.True( Shown( "pause" ) );
		GameScene.Command( "resume" );
		Assert.True( Shown( "in-game" ) && Time.timeScale == 1 );
	}

	[Fact]
	public void PauseHoldsAPendingGameOver() {
		GameScene.Start();
		// No clean pass is made, so the score stays 0, and the test expects no score report even
		// once the game over message shows.
		PlayUntilNoPartsLeft( false );
		// Paused with the walls still moving, the game over must wait until the game is resumed.
		Press( Button( BTN.PAUSE ) );
		WaitForWalls();
		Assert.True( Shown( "pause" ) );
		Assert.False( Shown( "game over message" ) );
		GameScene.Command( "resume" );
		Assert.True( Shown( "game over message" ) );
		Assert.Contains( "sound: win", Lines() );
		Assert.DoesNotContain( Lines(), l => l.StartsWith( "score reported" ) );
	}

	[Fact]
	public void RestartShowsLoadingAndLoadsTheGameAfterTwoSecondsEachTime() {
		GameScene.Start();
		GameScene.Command( "tap" );
		// The restart is done twice, so a restart is also checked from a scene that a restart
		// built.
		for ( int load = 2; load <= 3; load++ ) {
			GameScene.Command( "pause" );
			Press( Button( BTN.RESTART ) );
			Assert.True( Shown( "loading" ) );
			PlayerLoop.Step( 112 );
			// Start's own load is the first, so before the wait the count is load - 1; the new
			// load must come between frame 112 and frame 122, around two seconds at 60 frames a
			// second.
			Assert.Equal( load - 1, Loads( "game" ) );
			PlayerLoop.Step( 10 );
			Assert.Equal( load, Loads( "game" ) );
			PlayerLoop.Step( 3 );
			// Three frames after the load let the new scene start; time must run again and the
			// score be back to 0.
			Assert.True( Shown( "in-game" ) && !Shown( "loading" ) && Time.timeScale == 1 );
			Assert.Equal( "0", G.Score.text );
		}
	}

	[Fact]
	public void MainMenuShowsLoadingAndLoadsAfterTwoSeconds() {
		GameScene.Start();
		GameScene.Command( "pause" );
		Press( Button( BTN.MAIN_MENU ) );
		Assert.True( Shown( "loading" ) );
		PlayerLoop.Step( 112 );
		// Same window as the restart: no load at 112 frames, one by 122.
		Assert.Equal( 0, Loads( "main_menu" ) );
		PlayerLoop.Step( 10 );
		Assert.Equal( 1, Loads( "main_menu" ) );
	}

	[Fact]
	public void WallsCycleBackMiddleFrontShowingTheOpeningForThePartsLost() {
		GameScene.Start();
		Assert.Equal( new[] { 1, 0 }, new[] { Opening( G.Holes[0] ), Opening( G.Holes[1] ) } );
		GameScene.Command( "tap" );
		TapFar( true );
		int lost = 10 - G.Plug.PartsLeft;
		// A clean pass and then a strike make two moves, which bring the walls back to z 10 and 0
		// with openings moved on by the parts lost.
		Assert.Equal( new[] { 10f, 0f }, new[] { G.Holes[0].transform.position.z, G.Holes[1].transform.position.z } );
		Assert.Equal( new[] { lost + 1, lost }, new[] { Opening( G.Holes[0] ), Opening( G.Holes[1] ) } );
	}

	[Fact]
	public void HoleIndexOutOfRangeHidesOrClamps() {
		GameScene.Start();
		// 12 is past the last opening, index 9: with false it clamps to 9; with true every part is
		// hidden, so Opening gives -1.
		G.Holes[2].SetHole( 12, false );
		Assert.Equal( 9, Opening( G.Holes[2] ) );
		G.Holes[2].SetHole( 12, true );
		Assert.Equal( -1, Opening( G.Holes[2] ) );
	}

	[Fact]
	public void CameraMovesToItsViewPointOverTwoSecondsKeptWithinItsList() {
		GameScene.Start();
		Vector3 last = Field<Vector3[]>( G.CameraMover, "_points" )[9];
		// 12 is past the last of the points, so ViewPoint is clamped to 9; after 10 frames the
		// camera is only part of the way there, and after 130 frames, over two seconds, it sits
		// within 0.005 of that point.
		G.CameraMover.ViewPoint = 12;
		PlayerLoop.Step( 10 );
		Assert.Equal( 9, G.CameraMover.ViewPoint );
		Assert.InRange( G.CameraMover.transform.position.z, -19.9f, last.z - 0.01f );
		PlayerLoop.Step( 120 );
		At( last, G.CameraMover.transform.position );
	}

	[Fact]
	public void HSVTintsTheWallsFromHueZeroTheFirstTimeThenARandomHue() {
		// _firstTime is static and outlives scenes, so it is set back to true here for this test
		// to see the first-time tint whatever ran before.
		typeof( HSV ).GetField( "_firstTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static ).SetValue( null, true );
		GameScene.Start();
		Assert.Equal( new Color( 0.35f, 0.14f, 0.14f ).ToString(), G.WallMaterials[0].color.ToString() );
		Assert.Equal( new Color( 0.4f, 0.16f, 0.2f ).ToString(), G.WallMaterials[1].color.ToString() );
		GameScene.Command( "pause" );
		GameScene.Command( "restart" );
		// After a restart the hue is random, so the test only checks that it differs from the
		// first-time tint.
		Assert.NotEqual( new Color( 0.35f, 0.14f, 0.14f ).ToString(), G.WallMaterials[0].color.ToString() );
	}

	[Fact]
	public void SquareShapeSwapsInTheSquareMeshAndCircleKeepsTheScenes() {
		GameScene.Start();
		PlugPart plugPart = Field<PlugPart[]>( G.Plug, "_parts" )[0];
		HolePart holePart = Field<HolePart[]>( G.Holes[0], "_parts" )[0];
		Mesh before = plugPart.GetComponent<MeshFilter>().sharedMesh;
		// CIRCLE on one part leaves the mesh it was built with; SQUARE set through Game puts entry
		// 1 of each _mesh array on the plug part's filter and collider and on the wall part's
		// filter.
		plugPart.SetShape( Game.SHAPE.CIRCLE );
		Assert.Same( before, plugPart.GetComponent<MeshFilter>().sharedMesh );
		G.Game.SetShape( Game.SHAPE.SQUARE );
		Mesh square = Field<Mesh[]>( plugPart, "_mesh" )[1];
		Assert.Same( square, plugPart.GetComponent<MeshFilter>().sharedMesh );
		Assert.Same( square, plugPart.GetComponent<MeshCollider>().sharedMesh );
		Assert.Same( Field<Mesh[]>( holePart, "_mesh" )[1], holePart.GetComponent<MeshFilter>().sharedMesh );
	}

	/// <summary>
	/// The cases: Unity Ads ready; not ready but with an AdMob id; neither, where no ad is shown
	/// and the expected line is null.
	/// </summary>
	[Theory]
	[InlineData( true, "admob-id", "ad shown: unity ads video" )]
	[InlineData( false, "admob-id", "ad shown: admob admob-id" )]
	[InlineData( false, "", null )]
	public void AdIsShownByUnityAdsOrAdMobAndTheGameGoesOnWithoutOne( bool unityAds, string adMobId, string shown ) {
		Advertisement.isInitialized = unityAds;
		Ads ads = null;
		// A scene with only the Ads component, its AdMobAndroidID set as a scene file would set
		// it.
		PlayerLoop.Open( () => ads = PlayerLoop.Create<Ads>( "ads", null, "AdMobAndroidID", adMobId ) );
		int done = 0;
		ads.OnAdDone += () => done++;
		ads.LoadAd();
		PlayerLoop.Step( 3 );
		// Any OnAdDone that fires while the ad loads is set aside, so the check counts only the
		// one that ShowAd brings.
		int preloaded = done;
		ads.ShowAd();
		PlayerLoop.Step( 5 );
		Assert.Equal( preloaded + 1, done );
		// SingleOrDefault allows at most one ad line and gives null when there is none, which is
		// what the third case expects.
		Assert.Equal( shown, Lines().SingleOrDefault( l => l.StartsWith( "ad shown" ) ) );
	}
}
