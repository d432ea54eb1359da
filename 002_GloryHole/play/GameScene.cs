using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using GloryHole;
using Ixrito.Advertisements;
using Ixrito.Core;

/// <summary>
/// The scene "game", built from the real classes as the scene file would hold them, and the typed
/// commands that play it: a press and release at a button's place on screen, Escape, or frames.
/// </summary>
public class GameScene {
	public const int MenuLayer = 5;
	public static GameScene Current;

	public Game Game;
	public Plug Plug;
	public Hole[] Holes;
	public CameraMover CameraMover;
	public Ads Ads;
	public TextMesh Score;
	public Material[] WallMaterials;
	public Dictionary<string, GameObject> Groups = new Dictionary<string, GameObject>();
	private Camera _menuCamera;
	private readonly Dictionary<string, Vector3> _places = new Dictionary<string, Vector3>();

	// A part's half-width, and a wall opening's: a little wider than the part it fits.
	public static float PartSize( int i ) { return 1f - 0.08f * i; }
	public static float OpeningSize( int i ) { return PartSize( i ) + 0.06f; }

	// Registers the scene "game" (and "main_menu", which only prints its name), loads it, and lets the round start.
	public static void Start() {
		PlayerLoop.Register( "game", () => Current = new GameScene() );
		PlayerLoop.Register( "main_menu", () => Current = null );
		PlayerLoop.Load( "game" );
		PlayerLoop.Step( 3 );
	}

	// One typed command, the frames its effect needs, then one line of the game's state.
	public static void Command( string line ) {
		string[] words = line.Split( ' ', StringSplitOptions.RemoveEmptyEntries );
		if ( words.Length == 0 ) {
			return;
		}
		if ( words[0] == "wait" && words.Length == 2 && int.TryParse( words[1], out int frames ) ) {
			PlayerLoop.Step( frames );
		} else if ( words[0] == "esc" ) {
			PlayerLoop.Key( KeyCode.Escape );
			PlayerLoop.Step( 5 );
		} else if ( Current != null && Current._places.ContainsKey( words[0] ) ) {
			Current.Click( words[0] );
		} else {
			Console.WriteLine( "unknown command: " + line );
			return;
		}
		Console.WriteLine( Current == null ? "main menu" : Current.State() );
	}

	// A mouse press and release at the button's place on screen; a tap then runs until both walls stand still.
	private void Click( string button ) {
		Vector3 v = _menuCamera.WorldToViewportPoint( _places[button] );
		for ( int i = 0; i < 2; i++ ) {
			PlayerLoop.Mouse( i == 0, v.x * _menuCamera.pixelWidth, v.y * _menuCamera.pixelHeight );
			PlayerLoop.Step();
		}
		if ( button == "tap" ) {
			PlayerLoop.Step( 3 );
			for ( int i = 0; i < 600 && !WallsStill(); i++ ) {
				PlayerLoop.Step();
			}
		}
		PlayerLoop.Step( button == "restart" || button == "menu" ? 140 : 5 );
	}

	// Both moving walls stand at one of their stops (back, middle or front).
	public bool WallsStill() {
		return Holes[0].transform.position.z % 10 == 0 && Holes[1].transform.position.z % 10 == 0;
	}

	public string State() {
		return "score " + Score.text + " | parts " + Plug.PartsLeft + " | shown: " + string.Join( ", ", Groups.Where( g => g.Value.activeSelf ).Select( g => g.Key ) ) + " | view " + CameraMover.ViewPoint;
	}

	private GameScene() {
		Vector3[] points = Enumerable.Range( 0, 10 ).Select( i => new Vector3( 0, 1.5f - 0.1f * i, -20f + i ) ).ToArray();
		CameraMover = PlayerLoop.Create<CameraMover>( "main camera", null, "_points", points );
		CameraMover.gameObject.AddComponent<Camera>().transform.position = points[0];

		_menuCamera = PlayerLoop.Create<Camera>( "menu camera", null, "orthographic", true, "cullingMask", 1 << MenuLayer );
		_menuCamera.transform.position = new Vector3( 100, 0, -10 );
		PlayerLoop.Create<Ixrito.UI.TouchInput>( "touch input", null, "_camera", _menuCamera );

		// Menu groups, and the buttons inside the groups that show them.
		foreach ( string group in new[] { "loading", "in-game", "pause", "game over message", "game over" } ) {
			Groups[group] = new GameObject( group ) { layer = MenuLayer };
			Groups[group].SetActive( group == "loading" );
		}
		List<Ixrito.UI.Touch> buttons = new List<Ixrito.UI.Touch> { Button( "pause", BTN.PAUSE, "in-game", 102, 4.2f ) };
		foreach ( string group in new[] { "pause", "game over" } ) {
			if ( group == "pause" ) {
				buttons.Add( Button( "resume", BTN.RESUME, group, 100, 2 ) );
			}
			buttons.Add( Button( "restart", BTN.RESTART, group, 100, 0.5f ) );
			buttons.Add( Button( "menu", BTN.MAIN_MENU, group, 100, -1 ) );
			buttons.Add( Button( "scores", BTN.HIGH_SCORE, group, 100, -2.5f ) );
			buttons.Add( Button( "more", BTN.MORE_GAMES, group, 98.5f, -4 ) );
			buttons.Add( Button( "sound", BTN.SOUND, group, 101.5f, -4 ) );
		}
		// The full-screen tap area behind the buttons (Game hears only its OnDown, so its ID reaches no
		// one); "tap" presses it where no button stands.
		Ixrito.UI.Touch tapArea = Button( "tap", BTN.PAUSE, null, 100, 0 );
		tapArea.GetComponent<MeshCollider>().sharedMesh = Box( 6, 10, 0.2f );
		tapArea.transform.position = new Vector3( 100, 0, 1 );
		_places["tap"] = new Vector3( 98, 3, 0 );
		GameMenu menu = PlayerLoop.Create<GameMenu>( "menu", null, "_loading", Groups["loading"], "_inGameMenu", Groups["in-game"],
			"_pauseMenu", Groups["pause"], "_gameOverMessage", Groups["game over message"], "_gameOverMenu", Groups["game over"],
			"_buttons", buttons.ToArray(), "_soundToggle", PlayerLoop.Create<SoundToggle>( "sound toggle", null ) );
		Score = PlayerLoop.Create<TextMesh>( "score", null );

		Ads = PlayerLoop.Create<Ads>( "ads", null, "AdMobAndroidID", "admob-interstitial" );
		AudioSource source = PlayerLoop.Create<AudioSource>( "audio", null );
		AudioClip[] clips = Enum.GetNames( typeof( SOUND ) ).Select( n => new AudioClip { name = n.ToLower() } ).ToArray();
		PlayerLoop.Create<SoundManager>( "sound manager", null, "_clips", clips, "_source", source );

		// The plug between the middle and the front, its parts nested: part 0 outermost.
		Plug = PlayerLoop.Create<Plug>( "plug", null );
		Plug.transform.position = new Vector3( 0, 0, -5 );
		PlugPart[] parts = new PlugPart[10];
		for ( int i = 0; i < 10; i++ ) {
			parts[i] = Shaped<PlugPart>( "part " + i, Plug.transform, PartSize( i ), 0.5f, null );
			MeshCollider collider = parts[i].gameObject.AddComponent<MeshCollider>();
			collider.sharedMesh = parts[i].GetComponent<MeshFilter>().sharedMesh;
			collider.isTrigger = true;
			PlayerLoop.Set( parts[i], "_collider", collider );
			parts[i].ID = i;
		}
		PlayerLoop.Set( Plug, "_parts", parts );
		PlayerLoop.Set( Plug, "_materials", Enumerable.Range( 0, 10 ).Select( i => new Material() ).ToArray() );
		PlayerLoop.Set( Plug, "_distance", Enumerable.Range( 0, 10 ).Select( i => 0.3f + 0.07f * i ).ToArray() );
		PlayerLoop.Set( Plug, "_speed", Enumerable.Range( 0, 10 ).Select( i => 2f + 0.2f * i ).ToArray() );
		PlayerLoop.Set( Plug, "_wobble", Plug.gameObject.AddComponent<Wobble>() );

		// Two moving walls sharing the preview walls behind the back one.
		WallMaterials = Enumerable.Range( 0, 10 ).Select( i => new Material() ).ToArray();
		PlayerLoop.Create<HSV>( "hsv", null, "_material", WallMaterials );
		Transform subHoles = PlayerLoop.Create<Transform>( "sub holes", null );
		Holes = new Hole[4];
		for ( int h = 0; h < 4; h++ ) {
			Holes[h] = PlayerLoop.Create<Hole>( "hole " + h, h < 2 ? null : subHoles, "_plug", Plug, "_subHoles", h < 2 ? subHoles : null );
			Holes[h].transform.localPosition = new Vector3( 0, 0, h < 2 ? 0 : 3 * ( h - 1 ) );
			HolePart[] holeParts = new HolePart[10];
			for ( int i = 0; i < 10; i++ ) {
				holeParts[i] = Shaped<HolePart>( "opening " + i, Holes[h].transform, OpeningSize( i ), 0.2f, WallMaterials[i] );
				if ( h < 2 ) {
					// Solid left and right of the opening; a trigger in it, reached after the wall.
					foreach ( int side in new[] { -1, 1 } ) {
						MeshCollider solid = PlayerLoop.Create<MeshCollider>( "solid", holeParts[i].transform, "sharedMesh", Box( 10, 10, 0.2f ) );
						solid.transform.localPosition = new Vector3( side * ( OpeningSize( i ) + 5 ), 0, 0 );
						solid.gameObject.AddComponent<HolePart>();
					}
					MeshCollider opening = PlayerLoop.Create<MeshCollider>( "trigger", holeParts[i].transform, "sharedMesh", Box( 2 * OpeningSize( i ), 2 * OpeningSize( i ), 0.2f ), "isTrigger", true );
					opening.transform.localPosition = new Vector3( 0, 0, 1 );
				}
			}
			PlayerLoop.Set( Holes[h], "_parts", holeParts );
		}

		Game = PlayerLoop.Create<Game>( "game", null, "_menu", menu, "_ads", Ads, "_tapArea", tapArea, "_holes", Holes,
			"_plug", Plug, "_scoreText", Score, "_cameraMover", CameraMover );
		PlayerLoop.Create<GameStart>( "start", null, "_game", Game );
	}

	private static Mesh Box( float x, float y, float z ) {
		return new Mesh { bounds = new Bounds( Vector3.zero, new Vector3( x, y, z ) ) };
	}

	// A part with blank circle and square meshes of one size: its filter and renderer.
	private static T Shaped<T>( string name, Transform parent, float size, float depth, Material material ) where T : Component, new() {
		Mesh circle = Box( 2 * size, 2 * size, depth ), square = Box( 2 * size, 2 * size, depth );
		T part = PlayerLoop.Create<T>( name, parent, "_mesh", new[] { circle, square } );
		part.transform.localPosition = Vector3.zero;
		PlayerLoop.Set( part, "_filter", part.gameObject.AddComponent<MeshFilter>() );
		PlayerLoop.Set( part, "_renderer", part.gameObject.AddComponent<MeshRenderer>() );
		part.GetComponent<MeshFilter>().sharedMesh = circle;
		part.GetComponent<Renderer>().sharedMaterial = material;
		return part;
	}

	private Ixrito.UI.Touch Button( string name, BTN id, string group, float x, float y ) {
		Ixrito.UI.Touch button = PlayerLoop.Create<Ixrito.UI.Touch>( name, group == null ? null : Groups[group].transform, "ID", (int)id );
		button.gameObject.layer = MenuLayer;
		button.transform.position = new Vector3( x, y, 0 );
		button.gameObject.AddComponent<MeshCollider>().sharedMesh = Box( 1.2f, 1.2f, 0.2f );
		_places[name] = button.transform.position;
		return button;
	}
}
