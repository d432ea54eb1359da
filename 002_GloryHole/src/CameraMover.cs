/*
 * Moves the object between serialized points whenever the public ViewPoint changes. Update waits
 * in IDLE until ViewPoint differs from the point already reached. It then clamps ViewPoint into
 * range and, each frame, lerps from the current position toward the target. The lerp factor t
 * rises from 0 to 1 over two seconds, so the motion slows as it closes in and ends exactly on the
 * point.
 */
using UnityEngine;

public class CameraMover : MonoBehaviour {
	[SerializeField]
	private Vector3[]	_points;
	public int			ViewPoint;

	private int 		_currentViewPoint;
	private int     	_targetViewPoint;
	private float		_margin = 0.1f;
	private float		_speedZ = 10;
	private float		_speedX = 2.5f;
	private float		_startTime;
	private Vector3		_translate = Vector3.zero;
	private STATE		_state;
	
	enum STATE {
		IDLE,
		MOVING
	};
	
	void Update() {
		
		switch( _state ) {
			case STATE.IDLE:
				
				if ( ViewPoint != _currentViewPoint ) {
					SetTargetViewPoint();
					_startTime = Time.timeSinceLevelLoad;
					_state = STATE.MOVING;
				}
				break;
				
			case STATE.MOVING:
				
				// Retargeting mid-move keeps _startTime, so the new target is still reached two
				// seconds after the move began.
				if ( ViewPoint != _targetViewPoint ) {
					SetTargetViewPoint();
				}
				if ( Move() ) {
					_currentViewPoint = _targetViewPoint;
					_state = STATE.IDLE;
				}
				break;
		}
	}
	
	private void SetTargetViewPoint() {
		// Out-of-range values are clamped and written back to ViewPoint, e.g. 7 with five points
		// becomes 4, so the next IDLE comparison sees the clamped value.
		if ( ViewPoint >= _points.Length ) {
			ViewPoint = _points.Length - 1;
		} else if ( ViewPoint < 0 ) {
			ViewPoint = 0;
		}
		_targetViewPoint = ViewPoint;
	}
	
	private bool Move() {
		bool ret = false;
		float t = (Time.timeSinceLevelLoad - _startTime) / 2;
		_translate = _points[_targetViewPoint] - transform.position;
		
		transform.position = Vector3.Lerp( transform.position, _points[_targetViewPoint], t );
		
		if ( t >= 1 ) {
			ret = true;
		}
		
		return ret;
	}
}
