/*
 * Each test builds its components straight into the empty scene that LoopTest opens, steps the
 * player loop, and checks positions, camera values, the events collected in _events and the
 * printed lines. The helpers make cameras at z -10, touch buttons with a 1-unit box collider whose
 * ID holds both layer and x, and mouse clicks on row 400, the middle of the default 800-pixel-high
 * screen.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Ixrito.Core;
using Ixrito.UI;

using Xunit;

/// <summary>
/// The UI kit's components, each in a small scene run through the player loop.
/// </summary>
public class UiKitTests : LoopTest {
	private readonly List<string> _events = new List<string>();

	private static Camera Cam( bool orthographic ) {
		Camera camera = PlayerLoop.Create<Camera>( "camera", null, "orthographic", orthographic );
		camera.transform.position = new Vector3( 0, 0, -10 );
		return camera;
	}

	private Touch Button( string name, int layer, float x ) {
		// ID is layer × 10 plus x truncated: layer 5 at x 0 gives 50 and layer 0 at x 7 gives 7,
		// so every event names the button that raised it.
		Touch touch = PlayerLoop.Create<Touch>( name, null, "ID", layer * 10 + (int)x );
		touch.gameObject.layer = layer;
		touch.transform.position = new Vector3( x, 0, 0 );
		touch.gameObject.AddComponent<MeshCollider>().sharedMesh = Box( 1, 1, 0.2f );
		touch.OnDown += id => _events.Add( name + " down " + id );
		touch.OnUp += id => _events.Add( name + " up " + id );
		return touch;
	}

	/// <summary>
	/// The pointer may move between press and release, so x1 and x2 let a test press on one spot
	/// and release on another.
	/// </summary>
	private static void Click( float x1, float x2 ) {
		PlayerLoop.Mouse( true, x1, 400 );
		PlayerLoop.Step();
		PlayerLoop.Mouse( false, x2, 400 );
		PlayerLoop.Step( 2 );
	}

	private static string[] Positions( Component number ) {
		// Skip(1) drops the number's own transform; only children showing a mesh or sprite are
		// listed, each as its local x to two places, so unused digit slots are left out.
		return number.GetComponentsInChildren<Transform>().Skip( 1 ).Where( t => t.GetComponent<MeshFilter>()?.sharedMesh != null || t.GetComponent<SpriteRenderer>()?.sprite != null ).Select( t => t.localPosition.x.ToString( "0.00" ) ).ToArray();
	}

	[Fact]
	public void AlignManagerIsSilentWhileItsListIsEmptyThenFiresOnceAChange() {
		int fired = 0;
		System.Action count = () => fired++;
		AlignManager.CameraChanged += count;
		// While CameraList is empty, even a screen width change raises nothing.
		AlignManager manager = PlayerLoop.Create<AlignManager>( "manager", null, "CameraList", new Camera[0] );
		PlayerLoop.Step( 2 );
		PlayerLoop.ScreenWidth = 600;
		PlayerLoop.Step( 2 );
		Assert.Equal( 0, fired );
		manager.CameraList = new[] { Cam( true ), Cam( false ) };
		PlayerLoop.Step( 2 );
		PlayerLoop.ScreenWidth = 800;
		PlayerLoop.Step( 3 );
		manager.CameraList[0].orthographicSize = 3;
		PlayerLoop.Step( 3 );
		// The event is static, so the handler is removed before the assert in order not to count
		// in later tests.
		AlignManager.CameraChanged -= count;
		// From the filled list through the width and size changes, exactly two events fire in all.
		Assert.Equal( 2, fired );
	}

	[Theory]
	[InlineData( AlignToCamera.ALIGN_HORIZONTAL.LEFT, AlignToCamera.ALIGN_VERTICAL.TOP, 1, -0.5f )]
	[InlineData( AlignToCamera.ALIGN_HORIZONTAL.RIGHT, AlignToCamera.ALIGN_VERTICAL.BOTTOM, -1, 0.5f )]
	[InlineData( AlignToCamera.ALIGN_HORIZONTAL.CENTER, AlignToCamera.ALIGN_VERTICAL.CENTER, 0, 0 )]
	public void AlignToCameraMovesInByHalfTheAnchorKeepsDepthAndRealigns( AlignToCamera.ALIGN_HORIZONTAL h, AlignToCamera.ALIGN_VERTICAL v, float x, float y ) {
		Camera camera = Cam( true );
		GameObject container = new GameObject( "container" );
		container.transform.position = new Vector3( 7, 7, 5 );
		SpriteRenderer anchor = PlayerLoop.Create<SpriteRenderer>( "anchor", container.transform, "sprite", new Sprite { bounds = new Bounds( Vector3.zero, new Vector3( 2, 1, 0 ) ) } );
		PlayerLoop.Create<AlignManager>( "manager", null, "CameraList", new[] { camera } );
		// Screen point 50% by 50% is the camera's centre; the container ends half the anchor's
		// 2-by-1 size in from it, x +1 for LEFT, -1 for RIGHT, y -0.5 for TOP and +0.5 for BOTTOM,
		// and keeps its z of 5.
		AlignToCamera align = PlayerLoop.Create<AlignToCamera>( "align", null, "_camera", camera, "_container", container, "ScreenXPercentage", 0.5f, "ScreenYPercentage", 0.5f,
			"HorizontalAlignment", h, "VerticalAlignment", v, "AlignmentAnchor", anchor );
		PlayerLoop.Step();
		At( new Vector3( x, y, 5 ), container.transform.position );
		// Moving the camera alone does not realign while Continuous is off.
		camera.transform.position = new Vector3( 1, 0, -10 );
		PlayerLoop.Step( 2 );
		Assert.Equal( x, container.transform.position.x, 2 );
		// A size change makes it realign, now to the camera's x of 1.
		camera.orthographicSize = 6;
		PlayerLoop.Step( 2 );
		At( new Vector3( x + 1, y, 5 ), container.transform.position );
		// With Continuous on, it follows the camera within one frame.
		align.Continuous = true;
		camera.transform.position = new Vector3( 2, 0, -10 );
		PlayerLoop.Step();
		Assert.Equal( x + 2, container.transform.position.x, 2 );
	}

	/// <summary>
	/// On a 1024×768 (4:3) screen with 16:9 wanted, the size grows by (16/9)/(4/3) = 4/3, turning 5
	/// into 6.67, and tan 30° × 4/3 gives a field of view of 75.18°. On a wider 1280×720 screen
	/// with 4:3 wanted, 60 and 5 are kept unless a smaller value is allowed, and then both scale by
	/// 3/4: 3.75 and 46.83°.
	/// </summary>
	[Theory]
	[InlineData( 1024, 768, 16, 9, false, 75.18f, 6.67f )]
	[InlineData( 1280, 720, 4, 3, false, 60, 5 )]
	[InlineData( 1280, 720, 4, 3, true, 46.83f, 3.75f )]
	public void LockersFitTheDesiredAspectAndANarrowerResultOnlyWhenAllowed( int width, int height, int aspectWidth, int aspectHeight, bool smaller, float fov, float size ) {
		PlayerLoop.ScreenWidth = width;
		PlayerLoop.ScreenHeight = height;
		Camera perspective = Cam( false ), orthographic = Cam( true );
		PlayerLoop.Create<FOVLocker>( "fov", null, "_camera", perspective, "DesiredAspectWidth", aspectWidth, "DesiredAspectHeight", aspectHeight, "DesiredFOV", 60f, "AllowSmallerFOV", smaller );
		PlayerLoop.Create<OrthoSizeLocker>( "size", null, "_camera", orthographic, "DesiredAspectWidth", aspectWidth, "DesiredAspectHeight", aspectHeight, "DesiredSize", 5f, "AllowSmallerSize", smaller );
		PlayerLoop.Step();
		Assert.Equal( fov, perspective.fieldOfView, 1 );
		Assert.Equal( size, orthographic.orthographicSize, 1 );
	}

	[Theory]
	[InlineData( 1, false, "1.00 2.50 3.50" )]
	[InlineData( 0, false, "-1.00 0.50 1.50" )]
	[InlineData( 0, true, "1.00 -0.50 -1.50" )]
	public void MeshNumberLaysOutPrefixAndDigitsLeftOrCentredEitherWay( int alignment, bool reverse, string positions ) {
		// The prefix is 2 wide and the digits 1, with no spacing, 4 in all. With _alignment 1 the
		// centres run from 0 as 1, 2.5 and 3.5; with 0 they shift left by half the width, 2;
		// ReverseDirection mirrors them.
		Mesh[] digits = Enumerable.Range( 0, 10 ).Select( i => Box( 1, 1, 1 ) ).ToArray();
		Mesh prefix = Box( 2, 1, 1 );
		MeshNumber number = PlayerLoop.Create<MeshNumber>( "number", null, "Numbers", digits, "Prefix", prefix, "Spacing", 0f, "_alignment", alignment, "ReverseDirection", reverse );
		PlayerLoop.Step();
		number.SetNumber( 42 );
		PlayerLoop.Step();
		Assert.Equal( positions, string.Join( " ", Positions( number ) ) );
		Assert.Equal( new[] { prefix, digits[4], digits[2] }, number.GetComponentsInChildren<MeshFilter>().Select( f => f.sharedMesh ).Where( m => m != null ) );
	}

	[Fact]
	public void SpriteNumberCentresPrefixAndDigitsRecoloursAndRebuildsOnlyOnChange() {
		// Sprites are named after their digit, so the shown names read "x 4 2".
		Sprite[] digits = Enumerable.Range( 0, 10 ).Select( i => new Sprite { name = i.ToString(), bounds = new Bounds( Vector3.zero, Vector3.one ) } ).ToArray();
		SpriteNumber number = PlayerLoop.Create<SpriteNumber>( "number", null, "Numbers", digits, "Prefix", new Sprite { name = "x", bounds = new Bounds( Vector3.zero, new Vector3( 2, 1, 0 ) ) } );
		PlayerLoop.Step();
		number.SetNumber( 42 );
		PlayerLoop.Step();
		SpriteRenderer[] shown = number.GetComponentsInChildren<SpriteRenderer>().Where( s => s.sprite != null ).ToArray();
		Assert.Equal( "x 4 2", string.Join( " ", shown.Select( s => s.sprite.name ) ) );
		Assert.Equal( "-1.75 -0.25 0.75", string.Join( " ", Positions( number ) ) );
		number.Colour = new Color( 1, 0, 0 );
		number.UpdateColour();
		shown[1].transform.localPosition = Vector3.one;
		// Setting the same 42 again leaves the moved digit where it was, so an unchanged number
		// rebuilds nothing; 43 lays it out again at -0.25.
		number.SetNumber( 42 );
		PlayerLoop.Step();
		Assert.All( shown, s => Assert.Equal( number.Colour.ToString(), s.color.ToString() ) );
		At( Vector3.one, shown[1].transform.localPosition );
		number.SetNumber( 43 );
		PlayerLoop.Step();
		Assert.Equal( "-0.25", shown[1].transform.localPosition.x.ToString( "0.00" ) );
		// -42 shows the same prefix and digits as 42.
		number.SetNumber( -42 );
		PlayerLoop.Step();
		Assert.Equal( "x 4 2", string.Join( " ", shown.Select( s => s.sprite.name ) ) );
	}

	[Fact]
	public void QuitterQuitsOnceOnEscape() {
		// Escape on two frames in a row must print "quit" only once.
		PlayerLoop.Create<Quitter>( "quitter", null );
		for ( int i = 0; i < 2; i++ ) {
			PlayerLoop.Key( KeyCode.Escape );
			PlayerLoop.Step();
		}
		Assert.Equal( new[] { "quit" }, Lines() );
	}

	[Fact]
	public void TouchSendsDownAndUpWithItsIdSoundsScaleAndRotation() {
		// Clips 0 and 1 are the down and up sounds, printed by name.
		PlayerLoop.Create<SoundManager>( "sound", null, "_clips", new[] { new AudioClip { name = "press" }, new AudioClip { name = "release" } }, "_source", PlayerLoop.Create<AudioSource>( "source", null ) );
		Touch touch = Button( "button", 0, 7 );
		Transform graphic = PlayerLoop.Create<Transform>( "graphic", touch.transform );
		touch.GraphicContainer = graphic;
		touch.DownSound = 0;
		touch.UpSound = 1;
		touch.DownScale = new Vector3( 0.9f, 0.9f, 1 );
		touch.DownRotation = new Vector3( 0, 0, 90 );
		PlayerLoop.Step();
		touch.OnTouchDown();
		PlayerLoop.Step();
		Assert.True( touch.IsDown() );
		At( touch.DownScale, graphic.localScale );
		// DownRotation of 90 about z turns the x axis onto y, which the rotated (1, 0, 0) checks;
		// the scale returns to one after the up.
		At( new Vector3( 0, 1, 0 ), ( graphic.localRotation * new Vector3( 1, 0, 0 ) ) );
		touch.OnTouchUp();
		PlayerLoop.Step();
		Assert.Equal( new[] { "button down 7", "button up 7" }, _events );
		Assert.Equal( new[] { "sound: press", "sound: release" }, Lines() );
		At( Vector3.one, graphic.localScale );
	}

	[Fact]
	public void TouchLeaveSendsNoUpAndDisablingResetsIt() {
		Touch touch = Button( "button", 0, 7 );
		PlayerLoop.Step();
		touch.OnTouchDown();
		PlayerLoop.Step();
		touch.OnTouchLeave();
		PlayerLoop.Step();
		Assert.False( touch.IsDown() );
		touch.OnTouchDown();
		PlayerLoop.Step();
		touch.gameObject.SetActive( false );
		touch.gameObject.SetActive( true );
		Assert.False( touch.IsDown() );
		touch.OnTouchUp();
		PlayerLoop.Step();
		Assert.Equal( new[] { "button down 7", "button down 7" }, _events );
	}

	[Fact]
	public void TouchInputPressesAndReleasesTheButtonUnderThePointerOnItsCamerasLayers() {
		Camera camera = Cam( true );
		// The mask holds only layer 5, so the layer-0 "hidden" button is never hit.
		camera.cullingMask = 1 << 5;
		PlayerLoop.Create<TouchInput>( "input", null, "_camera", camera );
		Touch a = Button( "a", 5, 0 );
		Button( "b", 5, 2 );
		Button( "hidden", 0, -2 );
		PlayerLoop.Step();
		// Pixel 240 is the middle of the 480-wide screen, over a at x 0; at 80 nothing on layer 5
		// is hit; pressing a and releasing at 400, away from it, gives a down without an up and
		// leaves a released.
		Click( 240, 240 );
		Click( 80, 80 );
		Click( 240, 400 );
		Assert.Equal( new[] { "a down 50", "a up 50", "a down 50" }, _events );
		Assert.False( a.IsDown() );
	}
}
