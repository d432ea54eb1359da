/*
 * Moves the container to a point given in the camera's viewport coordinates, at the container's
 * current distance from the camera along a chosen world axis, shifted so an edge of the
 * AlignmentAnchor lands on that point rather than its centre. It aligns once at Start, every frame
 * when Continuous is set, or on the Update after AlignManager signals a camera change.
 */
using UnityEngine;

namespace Ixrito.UI{
public class AlignToCamera : MonoBehaviour {
	public enum ALIGN_HORIZONTAL{
		LEFT,
		RIGHT, 
		CENTER,
	}
	public enum ALIGN_VERTICAL{
		TOP, 
		BOTTOM,
		CENTER,
	}
	public enum DEPTH_AXIS{
		X,
		Y, 
		Z,
	}
	[SerializeField] Camera _camera;
	[SerializeField] GameObject _container;
	public float ScreenXPercentage;
	public float ScreenYPercentage;
	Vector3 _viewPortPos = Vector3.zero;
	public ALIGN_HORIZONTAL HorizontalAlignment = ALIGN_HORIZONTAL.CENTER;
	public ALIGN_VERTICAL VerticalAlignment = ALIGN_VERTICAL.CENTER;
	public DEPTH_AXIS DepthAxis = DEPTH_AXIS.Z;
	public SpriteRenderer AlignmentAnchor;
	public bool Continuous;
	bool _reAlign;

	// Use this for initialization
	void Start () {
		AlignManager.CameraChanged += OnCameraChanged;
		Align ();
	}
	void OnDestroy(){
		AlignManager.CameraChanged -= OnCameraChanged;
	}
	
	// Update is called once per frame
	void Update () {
		if(Continuous || _reAlign){
			_reAlign = false;
			Align ();
		}
	}
	/// <summary>
	/// AlignmentAnchor's bounds are read without a check, so it must be assigned whenever camera
	/// and container are. The depth is the absolute gap along DepthAxis, which keeps the
	/// container's distance from the camera.
	/// </summary>
	public void Align(){
		if(_camera != null && _container != null){
			_viewPortPos.x = ScreenXPercentage;
			_viewPortPos.y = ScreenYPercentage;
			switch(DepthAxis){
				case DEPTH_AXIS.X:
					_viewPortPos.z = Mathf.Abs(_camera.transform.position.x - _container.transform.position.x);
					break;
				case DEPTH_AXIS.Y:
					_viewPortPos.z = Mathf.Abs(_camera.transform.position.y - _container.transform.position.y);
					break;
				case DEPTH_AXIS.Z:
					_viewPortPos.z = Mathf.Abs(_camera.transform.position.z - _container.transform.position.z);
					break;
			}
			float deltaX;
			float deltaY;
			Vector3 min = _camera.WorldToViewportPoint(AlignmentAnchor.bounds.min);
			Vector3 max = _camera.WorldToViewportPoint(AlignmentAnchor.bounds.max);
			// Anchor size in viewport units; e.g. an anchor 0.2 of the screen wide with
			// ScreenXPercentage 0 and LEFT gets its centre at 0.1, so its left edge meets the
			// screen edge.
			deltaX = Mathf.Abs(max.x - min.x);
			deltaY = Mathf.Abs(max.y - min.y);
			switch(HorizontalAlignment){
				case ALIGN_HORIZONTAL.LEFT:
					_viewPortPos.x += deltaX/2;
					break;
				case ALIGN_HORIZONTAL.RIGHT:
					_viewPortPos.x -=deltaX/2;
					break;
				case ALIGN_HORIZONTAL.CENTER:
					break;
			}
			switch(VerticalAlignment){
				case ALIGN_VERTICAL.BOTTOM:
					_viewPortPos.y += deltaY/2;
					break;
				case ALIGN_VERTICAL.TOP:
					_viewPortPos.y -= deltaY/2;
					break;
				case ALIGN_VERTICAL.CENTER:
					break;
			}
			_container.transform.position = _camera.ViewportToWorldPoint(_viewPortPos);
		}
	}
	void OnCameraChanged(){
		_reAlign = true;
	}
}
}
