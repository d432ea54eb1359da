/*
 * Moves one hole along z between back, middle and front stops and shows one of its hole parts.
 * SetBack, SetMiddle, Move and SetHole only set flags that Update reads. On Move, a back hole
 * slides to the middle; a middle hole slides to the front, then jumps to the back and reattaches
 * the sub-holes. Each arrival fires InPosition. The part shown comes from the plug's removed-part
 * count, one ahead while the hole waits at the back.
 */
using System;

using UnityEngine;

using GloryHole;

public class Hole : MonoBehaviour {
	
	[SerializeField]
	private HolePart[] _parts;

	[SerializeField]
	private Plug _plug;

	[SerializeField]
	private Transform _subHoles;

	[SerializeField]
	private bool _setBack;
	[SerializeField]
	private bool _setMiddle;

	/// <summary>
	/// Motion runs toward smaller z, so _speed and _maxStep are negative.
	/// </summary>
	private float _frontZ = -10f;
	private float _middleZ;
	private float _backZ = 10f;
	private float _targetZ;
	private float _speed = -10f;
	private float _maxStep = -0.2f;
	
	/// <summary>
	/// -1 means no part is shown, so the next valid index refreshes the parts.
	/// </summary>
	private int  _currentHole = -1;
	
	private STATE _state;

	private bool _move;
	
	public Action InPosition;
	public Action<Transform,bool> MoveAlong;

	private bool _setHole;
	
	public void SetShape( Game.SHAPE shape ) {
		for ( int i=0; i<_parts.Length; i++ ) {
			_parts[i].SetShape( shape );
		}
	}
	
	enum STATE {
		LIMBO,
		BACK,
		MOVING_TO_MIDDLE,
		MIDDLE,
		MOVING_TO_FRONT,
		FRONT
	}
	
	void Update () {
		switch ( _state ) {
			case STATE.LIMBO:
				if ( _setHole ) {
					_setHole = false;
					SetHole( 10 - _plug.PartsLeft, true );
				}
				if ( _setBack ) {
					_setBack = false;
					transform.position = new Vector3( 0, 0, _backZ );
					_subHoles.parent = transform;
					_subHoles.localPosition = Vector3.zero;
					SetHole( (10 - _plug.PartsLeft)+1, (_plug.PartsLeft <= 0) );
					_state = STATE.BACK;
				} else if ( _setMiddle ) {
					_setMiddle = false;
					transform.position = new Vector3( 0, 0, _middleZ );
					SetHole( 10 - _plug.PartsLeft, (_plug.PartsLeft <= 0) );
					_state = STATE.MIDDLE;
				}
				break;
				
			case STATE.BACK:
				if ( _move ) {
					_move = false;
					SetHole( 10 - _plug.PartsLeft, (_plug.PartsLeft <= 0) );
					_targetZ = _middleZ;
					_state = STATE.MOVING_TO_MIDDLE;
				}
				break;
			
			case STATE.MOVING_TO_MIDDLE:
				// Re-evaluated every frame while moving, so a part lost mid-move changes the shown
				// part at once.
				SetHole( 10 - _plug.PartsLeft, (_plug.PartsLeft <= 0) );
				if ( MoveHole() ) {
					transform.position = new Vector3( 0, 0, _targetZ );
					if ( InPosition != null ) {
						InPosition();
					}
					SetHole( 10 - _plug.PartsLeft, (_plug.PartsLeft <= 0) );
					_state = STATE.MIDDLE;
				}
				break;
				
			case STATE.MIDDLE:
				if ( _move ) {
					_move = false;
					_targetZ = _frontZ;
					_state = STATE.MOVING_TO_FRONT;
				}
				break;
			
			case STATE.MOVING_TO_FRONT:
				if ( MoveHole() ) {
					// Reaching the front ends at the back stop, not at _frontZ, ready for the next
					// move.
					transform.position = new Vector3( 0, 0, _backZ );
					if ( InPosition != null ) {
						InPosition();
					}
					SetHole( (10 - _plug.PartsLeft)+1, (_plug.PartsLeft <= 0) );
					_subHoles.parent = transform;
					_subHoles.localPosition = Vector3.zero;
					_state = STATE.BACK;
				}
				break;
		}
		
	}
	
	/// <summary>
	/// The step is deltaTime times -10, capped at 0.2 per frame: at deltaTime 0.05 the raw -0.5
	/// becomes -0.2. Arrival means z at or below the target, and MoveAlong gets the same test.
	/// </summary>
	private bool MoveHole() {
		float step = Time.deltaTime * _speed;
		if ( step < _maxStep ) {
			step = _maxStep;
		}
		transform.Translate( 0, 0, step );
		
		if ( MoveAlong != null ) {
			MoveAlong ( transform, (transform.position.z <= _targetZ) );
		}
		
		return transform.position.z <= _targetZ;
	}
	
	public void Move() {
		_move = true;
	}
	
	/// <summary>
	/// An out-of-range index hides all parts when hideIfLast is set; otherwise it is clamped to the
	/// last part. Parts are toggled only when the index changes.
	/// </summary>
	public void SetHole( int holeIndex, bool hideIfLast  ) {
		bool show = true;
		
		if ( holeIndex >= _parts.Length || holeIndex < 0 )  {
			if ( hideIfLast ) {
				show = false;
				HideHoles();
			} else {
				holeIndex = _parts.Length-1;
			}
		}
		
		if ( show && _currentHole != holeIndex ) {
			_currentHole = holeIndex;

			for ( int i=0; i<_parts.Length; i++ ) {
				_parts[i].gameObject.SetActive( i == holeIndex );
			}
		}
	}
	
	public void SetHole() {
		_setHole= true;
	}

	private void HideHoles() {
		_currentHole = -1;
		for ( int i=0; i<_parts.Length; i++ ) {
			_parts[i].gameObject.SetActive( false );
		}
	}
	
	[ContextMenu("FindParts")]
	private void FindParts() {
		_parts = GetComponentsInChildren<HolePart>();
	}

	public void SetBack() {
		_setBack = true;
	}
	
	public void SetMiddle() {
		_setMiddle = true;
	}
}
