using UnityEngine;

namespace Ixrito.UI{
	public class OrthoSizeLocker : MonoBehaviour
	{
		[SerializeField] Camera _camera;
		public int DesiredAspectWidth;
		public int DesiredAspectHeight;
		public float DesiredSize;
		public bool Continuous;
		public bool AllowSmallerSize;

		float _newSize;

		void Lock(){
			// Multiplying by 1f forces floating-point division before dividing by
			// DesiredAspectHeight.
			float ratio = DesiredAspectWidth * 1f / DesiredAspectHeight;
			// Example: size 5 for 16:9 on a 4:3 camera gives 5*1.78/1.33, about 6.67.
			_newSize = DesiredSize * ratio/_camera.aspect;
			if(_newSize<_camera.orthographicSize)
				if(AllowSmallerSize)
					_camera.orthographicSize = _newSize;
				else
				_camera.orthographicSize = DesiredSize;
			else _camera.orthographicSize = _newSize;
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
