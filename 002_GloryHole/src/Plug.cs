/*
 * Tracks how many of the plug's ten parts remain and reports each loss and each score. Parts
 * report triggers by index, and each is queued once. Update removes one queued part per frame: it
 * lowers PartsLeft, retunes the wobble from the _distance and _speed tables and fires
 * PartsChanged. The score event of the last part in the array is passed on as OnScore.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using GloryHole;

public class Plug : MonoBehaviour {
	[SerializeField]
	private PlugPart[] _parts;
	
	[SerializeField]
	private Material[] _materials;
	
	[SerializeField]
	private float[] _speed;
	[SerializeField]
	private float[] _distance;
	
	[SerializeField]
	private Wobble _wobble;
	
	private int _partsLeft;
	
	private List<int> _removeList = new List<int>();
	
	enum STATE {
		LIMBO,
		INITIALIZING,
		IDLE,
		REMOVING_PARTS
	}
	
	public Action PartsChanged;
	public Action OnScore;

	private STATE _state;
	
	public int PartsLeft {
		get { return _partsLeft; }
	}

	public void SetShape( Game.SHAPE shape ) {
		for ( int i=0; i<_parts.Length; i++ ) {
			_parts[i].SetShape( shape );
		}
	}
	
	void Update () {
		switch ( _state ) {
			case STATE.LIMBO:
				_partsLeft = 10;
				if ( _wobble != null ) {
					// The tables are indexed by removed count, 0 to 9, so each needs ten entries;
					// at zero parts left the update is skipped.
					_wobble.SetX( _distance[10 - _partsLeft], _speed[10 - _partsLeft] );
				}
				_state = STATE.INITIALIZING;
				break;
				
			case STATE.INITIALIZING:
				AttachParts();
				_state = STATE.IDLE;
				break;
				
			case STATE.IDLE:
				if ( _removeList.Count > 0 ) {
					_state = STATE.REMOVING_PARTS;
				}
				break;
				
			case STATE.REMOVING_PARTS:
				if ( _removeList.Count > 0 ) {
					// One part per frame, so several simultaneous hits fire PartsChanged on
					// separate frames.
					_removeList.RemoveAt( _removeList.Count - 1 );
					_partsLeft --;
					if ( _partsLeft > 0 && _wobble != null ) {
					 	_wobble.SetX( _distance[10 - _partsLeft], _speed[10 - _partsLeft] );
					}
					
					if ( PartsChanged != null ) {
						PartsChanged();
					}
				} else {
					_state = STATE.IDLE;
				}
				break;
		}
	}
	
	private void AttachParts() {
		for ( int i=0; i<_parts.Length; i++ ) {
			_parts[i].OnTrigger += OnTrigger;
		}
		
		_parts[_parts.Length-1].OnScore += Score;
	}
	
	private void SetMaterial() {
		if ( _partsLeft > 0 ) {
			// Parts from the removed count up to index 9 get that count's material, e.g. 7 left
			// colours parts 3 to 9 with material 3.
			for ( int i=9; i>=(10-_partsLeft); i-- ) {
				_parts[i].SetMaterial( _materials[10-_partsLeft] );
			}
		}
	}
	
	[ContextMenu("FindParts")]
	private void FindParts() {
		_parts = GetComponentsInChildren<PlugPart>();
	}
	
	private void OnTrigger( int ID ) {
		// Unsubscribing makes each part queue at most once.
		_parts[ID].OnTrigger -= OnTrigger;
		_removeList.Add( ID );
	}

	public void Wobble( bool start ) {
		if ( _wobble != null ) {
			if ( start ) {
				_wobble.Go();
			} else {
				_wobble.Stop();
			}
		}
	}
	
	private void Score() {
		if ( OnScore != null ) {
			OnScore();
		}
	}
}
