using UnityEngine;

/// <summary>
/// Sways its transform's local x back and forth from Start: x = distance * sin(phase), the phase
/// growing by speed a second. Stop() holds it where it is; Go() sways on.
/// </summary>
public class Wobble : MonoBehaviour {
	[SerializeField]
	private float _distance;

	[SerializeField]
	private float _speed;

	private float _phase;
	private STATE _state;

	enum STATE {
		SWAYING,
		HOLDING
	}

	void Update() {
		switch ( _state ) {
			case STATE.SWAYING:
				_phase += _speed * Time.deltaTime;
				Vector3 position = transform.localPosition;
				position.x = _distance * Mathf.Sin( _phase );
				transform.localPosition = position;
				break;
		}
	}

	public void SetX( float distance, float speed ) {
		_distance = distance;
		_speed = speed;
	}

	public void Stop() {
		_state = STATE.HOLDING;
	}

	public void Go() {
		_state = STATE.SWAYING;
	}
}
