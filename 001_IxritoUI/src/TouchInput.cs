/*
 * Turns left mouse clicks into Touch callbacks. It casts a ray from the camera through the pointer
 * against 3D colliders, with the camera's culling mask as the layer mask.
 */
using UnityEngine;

namespace Ixrito.UI{
public class TouchInput : MonoBehaviour {
	[SerializeField] Camera _camera;
	Touch _lastDown;
	// Use this for initialization
	void Start () {
	
	}	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown (0)){
			Ray ray = _camera.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast (ray, out hit, Mathf.Infinity, _camera.cullingMask)){
				_lastDown = hit.transform.gameObject.GetComponent<Touch>();
				if(_lastDown != null){
					_lastDown.OnTouchDown();
				}
			}else{
				_lastDown = null;
			}
		}else if(Input.GetMouseButtonUp (0)){
			Ray ray = _camera.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast (ray, out hit, Mathf.Infinity, _camera.cullingMask)){
				Touch thisTouch = hit.transform.gameObject.GetComponent<Touch>();
				// Releasing over another object or over nothing sends leave to the pressed Touch.
				// The object under the pointer gets up either way, and a Touch acts on that only
				// while it is pressed.
				if(thisTouch != _lastDown && _lastDown != null){
					_lastDown.OnTouchLeave();
					_lastDown = null;
				}
				if(thisTouch != null){
					thisTouch.OnTouchUp();
				}
			}else if(_lastDown != null){
				_lastDown.OnTouchLeave();
				_lastDown = null;
			}
		}
	}
}
}
