/*
 * Swaps a hole piece's render and collision meshes to the square variant when square is chosen;
 * circle leaves the current meshes. FindParts fills the references from this object.
 */
using UnityEngine;

using GloryHole;

public class HolePart : MonoBehaviour {
	[SerializeField]
	private Renderer _renderer;
	
	[SerializeField]
	private MeshCollider _collider;
	
	[SerializeField]
	private MeshFilter _filter;
	
	[SerializeField]
	private Mesh[] _mesh;

	public void SetShape( Game.SHAPE shape ) {
		if ( shape == Game.SHAPE.SQUARE ) {
			_filter.sharedMesh = _mesh[1];
			if ( _collider != null ) {
				_collider.sharedMesh = _mesh[1];
			}
		}
	}
	
	[ContextMenu("FindParts")]
	private void FindParts() {
		_renderer = GetComponent<Renderer>();
		_collider = GetComponent<MeshCollider>();
		_filter = GetComponent<MeshFilter>();
	}
}
