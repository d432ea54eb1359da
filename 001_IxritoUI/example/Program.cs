/*
 * Sets a 1280x720 screen and has the player loop open the scene through Build, then reads typed
 * lines and turns each one into input or a state change before printing what the components made
 * of it. Build links the two cameras to their lockers and to one AlignManager. It hangs the anchor
 * sprite and both number components under the corner object that AlignToCamera is given, and it
 * hooks the button's down and up events to console lines. Each command steps frames before it
 * reads state back.
 */
using System;
using System.Linq;

using UnityEngine;

using Ixrito.UI;

/// <summary>
/// The UI kit's example, the way a game uses it: numbers held at the top left corner of an
/// orthographic camera whose size is locked, a perspective camera whose field of view is locked, a
/// button and a quitter. Built from the real components through the stand-in's player loop; reads
/// commands one a line: number N, screen W H, click X Y, esc.
/// </summary>
public static class Program {
	/// <summary>
	/// Set only in Build and read by the command loop, so Build has to have run before the first
	/// command.
	/// </summary>
	private static Camera _ortho, _perspective;
	private static SpriteNumber _spriteNumber;
	private static MeshNumber _meshNumber;
	private static GameObject _container;

	public static void Main() {
		PlayerLoop.ScreenWidth = 1280;
		PlayerLoop.ScreenHeight = 720;
		PlayerLoop.Open( Build );
		PlayerLoop.Step( 2 );
		string line;
		while ( ( line = Console.ReadLine() ) != null ) {
			// Empty entries are dropped, so extra spaces between words change nothing; int.Parse
			// and float.Parse below throw on a word that is not a number.
			string[] words = line.Split( ' ', StringSplitOptions.RemoveEmptyEntries );
			if ( words.Length == 2 && words[0] == "number" ) {
				_spriteNumber.SetNumber( int.Parse( words[1] ) );
				_meshNumber.SetNumber( int.Parse( words[1] ) );
				PlayerLoop.Step( 2 );
				// GetComponentsInChildren returns only active objects, and the filter keeps those
				// with a sprite set, so this lists the local x of each digit shown.
				Console.WriteLine( "sprite digits at x: " + string.Join( " ", _spriteNumber.GetComponentsInChildren<SpriteRenderer>().Where( s => s.sprite != null ).Select( s => s.transform.localPosition.x.ToString( "0.00" ) ) ) );
				Console.WriteLine( "mesh digits at x: " + string.Join( " ", _meshNumber.GetComponentsInChildren<MeshFilter>().Where( m => m.sharedMesh != null ).Select( m => m.transform.localPosition.x.ToString( "0.00" ) ) ) );
			} else if ( words.Length == 3 && words[0] == "screen" ) {
				PlayerLoop.ScreenWidth = int.Parse( words[1] );
				PlayerLoop.ScreenHeight = int.Parse( words[2] );
				PlayerLoop.Step( 2 );
				Console.WriteLine( "orthographic size " + _ortho.orthographicSize.ToString( "0.00" ) + ", field of view " + _perspective.fieldOfView.ToString( "0.00" ) + ", corner at " + _container.transform.position );
			} else if ( words.Length == 3 && words[0] == "click" ) {
				// The first pass sends true and the second false, one frame each, so there is a
				// press and then a release at the same pixel; one more frame follows.
				for ( int i = 0; i < 2; i++ ) {
					PlayerLoop.Mouse( i == 0, float.Parse( words[1] ), float.Parse( words[2] ) );
					PlayerLoop.Step();
				}
				PlayerLoop.Step();
			} else if ( words.Length == 1 && words[0] == "esc" ) {
				PlayerLoop.Key( KeyCode.Escape );
				PlayerLoop.Step();
			} else {
				Console.WriteLine( "commands: number N, screen W H, click X Y, esc" );
			}
		}
	}

	private static void Build() {
		// It stands 10 units behind the origin and looks along +z, so objects at z 0 lie 10 units
		// in front of it.
		_ortho = PlayerLoop.Create<Camera>( "ui camera", null, "orthographic", true );
		_ortho.transform.position = new Vector3( 0, 0, -10 );
		_perspective = PlayerLoop.Create<Camera>( "camera", null );
		// After the name and parent, Create takes pairs of member name and value.
		PlayerLoop.Create<OrthoSizeLocker>( "size locker", null, "_camera", _ortho, "DesiredAspectWidth", 16, "DesiredAspectHeight", 9, "DesiredSize", 5f, "Continuous", true );
		PlayerLoop.Create<FOVLocker>( "fov locker", null, "_camera", _perspective, "DesiredAspectWidth", 16, "DesiredAspectHeight", 9, "DesiredFOV", 60f, "Continuous", true );
		PlayerLoop.Create<AlignManager>( "align manager", null, "CameraList", new[] { _ortho, _perspective } );

		_container = new GameObject( "corner" );
		SpriteRenderer anchor = PlayerLoop.Create<SpriteRenderer>( "anchor", _container.transform, "sprite", new Sprite { bounds = new Bounds( Vector3.zero, new Vector3( 3, 1, 0 ) ) } );
		PlayerLoop.Create<AlignToCamera>( "align", null, "_camera", _ortho, "_container", _container, "ScreenYPercentage", 1f,
			"HorizontalAlignment", AlignToCamera.ALIGN_HORIZONTAL.LEFT, "VerticalAlignment", AlignToCamera.ALIGN_VERTICAL.TOP, "AlignmentAnchor", anchor );
		// All ten digits share one box 0.5 wide, so each digit takes the same width whatever value
		// it shows.
		Bounds digit = new Bounds( Vector3.zero, new Vector3( 0.5f, 1, 0.1f ) );
		_spriteNumber = PlayerLoop.Create<SpriteNumber>( "sprite number", _container.transform, "Numbers", Enumerable.Range( 0, 10 ).Select( i => new Sprite { bounds = digit } ).ToArray() );
		_meshNumber = PlayerLoop.Create<MeshNumber>( "mesh number", _container.transform, "Numbers", Enumerable.Range( 0, 10 ).Select( i => new Mesh { bounds = digit } ).ToArray() );

		Touch button = PlayerLoop.Create<Touch>( "button", null, "ID", 1 );
		button.transform.position = new Vector3( 0, -2, 0 );
		// The collider box is 2 by 1 around (0, -2). With orthographic size 5 at 1280x720, y -2
		// maps to viewport 0.5 - 2/10 = 0.3, so "click 640 216" hits the button's centre.
		button.gameObject.AddComponent<MeshCollider>().sharedMesh = new Mesh { bounds = new Bounds( Vector3.zero, new Vector3( 2, 1, 0.2f ) ) };
		button.OnDown += id => Console.WriteLine( "button " + id + " down" );
		button.OnUp += id => Console.WriteLine( "button " + id + " up" );
		PlayerLoop.Create<TouchInput>( "touch input", null, "_camera", _ortho );
		PlayerLoop.Create<Quitter>( "quitter", null );
	}
}
