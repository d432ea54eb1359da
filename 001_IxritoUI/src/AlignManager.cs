/*
 * Polls the cameras in CameraList every frame and raises the static CameraChanged event when any
 * camera's pixel size, orthographic size or aspect differs from the last snapshot. It waits idle
 * until the list has at least one camera, then records each camera's values and compares against
 * them on later frames.
 */
using UnityEngine;
namespace Ixrito.UI{
class AlignManager : MonoBehaviour{
	enum STATE{
		LIMBO,
		READY,
	}
	/// <summary>
	/// Static, so all listeners share one event; each manager raises it at most once per frame,
	/// even if several cameras changed.
	/// </summary>
	public static System.Action CameraChanged;

	public Camera[] CameraList;
	int _total;
	int[] _cameraWidthLastAlign;
	int[] _cameraHeightLastAlign;
	float[] _lastOrthoSize;
	float[] _lastAspect;
	STATE _state;

	void Start () {
	}	
	
	// Update is called once per frame
	void Update () {
		switch(_state){

		case STATE.LIMBO:
			if(InitCameraList()){
				_state = STATE.READY;
			}
			break;

		case STATE.READY:
			if(CheckForChange()){

				if(CameraChanged != null){
					CameraChanged.Invoke();
				}
			}
			break;
		}
	}

	bool InitCameraList(){
		bool ret = false;
		if(CameraList != null){
			_total = CameraList.Length;
			if(_total > 0){
				_cameraWidthLastAlign = new int [_total];
				_cameraHeightLastAlign = new int [_total];
				_lastOrthoSize = new float [_total];
				_lastAspect = new float [_total];
				for(int i=0; i<_total; i++){
					_cameraWidthLastAlign[i] = CameraList[i].pixelWidth;
					_cameraHeightLastAlign[i] = CameraList[i].pixelHeight;
					_lastOrthoSize[i] = CameraList[i].orthographicSize;
					_lastAspect[i] = CameraList[i].aspect;
				}
				ret = true;
			}
		}
		return ret;
	}
	bool CheckForChange(){
		bool ret = false;
		int width;
		int height;
		float ortho;
		float aspect;
		for(int i=0; i<_total; i++){
			width = CameraList[i].pixelWidth;
			height = CameraList[i].pixelHeight;
			ortho = CameraList[i].orthographicSize;
			aspect = CameraList[i].aspect;
			// Exact comparison, so any change counts; the snapshot is refreshed so one change is
			// reported once.
			if(		(_cameraWidthLastAlign[i] != width) || 
					(_cameraHeightLastAlign[i] != height) ||
					(_lastOrthoSize[i] != ortho) ||
					(_lastAspect[i] != aspect)){
				_cameraWidthLastAlign[i] = width;
				_cameraHeightLastAlign[i] = height;
				_lastOrthoSize[i] = ortho;
				_lastAspect[i] = aspect;
				ret = true;
			} 
		}	
		
		return ret;
	}
}
}
