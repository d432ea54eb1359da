/*
 * Sets the camera's vertical FOV so the horizontal view matches DesiredFOV at the desired aspect,
 * on Start and optionally every frame.
 */
using UnityEngine;

namespace Ixrito.UI{
	public class FOVLocker : MonoBehaviour
	{
		[SerializeField] Camera _camera;
		public int DesiredAspectWidth;
		public int DesiredAspectHeight;
		public float DesiredFOV;
		public bool AllowSmallerFOV;
		public bool Continuous;

		float _newFOV;

		void Lock(){
			float top = DesiredAspectWidth / (_camera.aspect * DesiredAspectHeight);
			// Half-angle in radians and back to degrees; e.g. desired 16:9 on a 4:3 camera gives
			// top 1.33, so the FOV widens.
			_newFOV = (Mathf.Atan (top * (Mathf.Tan (DesiredFOV/360f*Mathf.PI))))/Mathf.PI*360f;
			
			if(_newFOV<_camera.fieldOfView)
				if(AllowSmallerFOV)
					_camera.fieldOfView = _newFOV;
				else
					_camera.fieldOfView = DesiredFOV;
			else
				_camera.fieldOfView = _newFOV;
		}

		// Use this for initialization
		void Start () {
			Lock ();
			
		}
		
		// Update is called once per frame
		void Update () {
			if(Continuous){
				Lock ();
			}
		}
	}
}
