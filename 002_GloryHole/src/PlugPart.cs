using System;

using UnityEngine;

using GloryHole;

/// <summary>
/// One of the plug's nested parts. A wall's collider (it has a HolePart) knocks it off the plug;
/// any other trigger is a wall's opening that it passes.
/// </summary>
public class PlugPart : MonoBehaviour {
	/// <summary>
	/// Its index in Plug._parts.
	/// </summary>
	public int ID;

	[SerializeField]
	private Renderer _renderer;

	[SerializeField]
	private MeshCollider _collider;

	[SerializeField]
	private MeshFilter _filter;

	[SerializeField]
	private Mesh[] _mesh;

	public event Action<int> OnTrigger;
	public event Action OnScore;

	/// <summary>
	/// Only SQUARE swaps in _mesh[1], as HolePart does.
	/// </summary>
	public void SetShape( Game.SHAPE shape ) {
		if ( shape == Game.SHAPE.SQUARE ) {
			_filter.sharedMesh = _mesh[1];
			if ( _collider != null ) {
				_collider.sharedMesh = _mesh[1];
			}
		}
	}

	public void SetMaterial( Material material ) {
		_renderer.sharedMaterial = material;
	}

	void OnTriggerEnter( Collider other ) {
		if ( other.GetComponent<HolePart>() != null ) {
			if ( OnTrigger != null ) {
				OnTrigger( ID );
			}
			transform.parent = null;
			gameObject.SetActive( false );
		} else if ( OnScore != null ) {
			OnScore();
		}
	}
}
