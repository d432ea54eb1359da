/*
 * Puts one PlugPart in front of a wall, slides the wall onto it and reads the part's OnTrigger and
 * OnScore events and the state of its object; the last test drives a Wobble alone.
 */
using UnityEngine;

using Xunit;

/// <summary>
/// PlugPart against a wall and its opening, and the Wobble it sways on, through the player loop.
/// </summary>
public class PlugTests : LoopTest {
	private PlugPart _part;
	private Transform _wall;
	/// <summary>
	/// Stays -1 until OnTrigger fires, so a strike by any part ID can be told apart from no strike
	/// at all.
	/// </summary>
	private int _struck = -1;
	private int _scored;

	/// <summary>
	/// With solid set, the side is a non-trigger HolePart at x -1.2, whose 1-wide box (x -1.7 to
	/// -0.7) still overlaps the part's 2-wide box (x -1 to 1); otherwise it is a plain trigger at
	/// the centre.
	/// </summary>
	private void Build( bool solid ) {
		PlayerLoop.Open( () => {
			Transform plug = PlayerLoop.Create<Transform>( "plug", null );
			_part = PlayerLoop.Create<PlugPart>( "part", plug, "ID", 3 );
			_part.gameObject.AddComponent<MeshCollider>().sharedMesh = Box( 2, 2, 0.5f );
			_part.GetComponent<MeshCollider>().isTrigger = true;
			_wall = PlayerLoop.Create<Transform>( "wall", null );
			_wall.position = new Vector3( 0, 0, 5 );
			MeshCollider collider = PlayerLoop.Create<MeshCollider>( "side", _wall, "sharedMesh", Box( 1, 4, 0.2f ), "isTrigger", !solid );
			collider.transform.localPosition = new Vector3( solid ? -1.2f : 0, 0, 0 );
			if ( solid ) {
				collider.gameObject.AddComponent<HolePart>();
			}
		} );
		_part.OnTrigger += id => _struck = id;
		_part.OnScore += () => _scored++;
		// The first frame wakes and starts everything with the wall at z 5, clear of the part;
		// moving it to 0 makes the boxes overlap, so the second frame's trigger pass sends
		// OnTriggerEnter to both sides.
		PlayerLoop.Step();
		_wall.position = Vector3.zero;
		PlayerLoop.Step();
	}

	[Fact]
	public void WallStrikeKnocksThePartOff() {
		Build( true );
		Assert.Equal( 3, _struck );
		Assert.Equal( 0, _scored );
		// A struck part is made inactive and taken off the plug's transform.
		Assert.False( _part.gameObject.activeSelf );
		Assert.Null( _part.transform.parent );
	}

	[Fact]
	public void PassingTheOpeningScores() {
		Build( false );
		Assert.Equal( -1, _struck );
		Assert.Equal( 1, _scored );
		Assert.True( _part.gameObject.activeSelf );
	}

	[Fact]
	public void WobbleStopHoldsAndGoSwaysOn() {
		Wobble wobble = null;
		PlayerLoop.Open( () => wobble = PlayerLoop.Create<Wobble>( "plug", null ) );
		// At x 2 after 30 frames; Stop holds it there through 10 more frames, and 30 frames after
		// Go it is back at 0, to two places.
		wobble.SetX( 2, Mathf.PI );
		PlayerLoop.Step( 30 );
		Assert.Equal( 2, wobble.transform.localPosition.x, 2 );
		wobble.Stop();
		PlayerLoop.Step( 10 );
		Assert.Equal( 2, wobble.transform.localPosition.x, 2 );
		wobble.Go();
		PlayerLoop.Step( 30 );
		Assert.Equal( 0, wobble.transform.localPosition.x, 2 );
	}
}
