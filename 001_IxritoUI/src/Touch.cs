/*
 * A button for an object. TouchInput sets down, up and leave flags, and Update turns them into a
 * two-state press cycle. A down while released raises OnDown, plays DownSound and applies the down
 * scale and rotation to GraphicContainer. An up or a leave while pressed plays UpSound and
 * restores the up graphic, but only an up raises OnUp, so a leave cancels the press.
 */
using UnityEngine;

namespace Ixrito.UI{
public class Touch : MonoBehaviour{
	enum enSTATES{
		UP,
		DOWN,
	}
	[SerializeField] enSTATES _state;
	bool _up;
	bool _down;
	bool _leave;
	public int DownSound = -1;
	public int UpSound = -1;
	public Vector3 UpScale = Vector3.one;
	public Vector3 DownScale = Vector3.one;
	public Vector3 UpRotation = Vector3.zero;
	public Vector3 DownRotation = Vector3.zero;
	public int ID;
	public Transform GraphicContainer;
	
	public event System.Action<int> OnDown;
	public event System.Action<int> OnUp;
	
	// Use this for initialization
	void Start () {
		SetGraphicState (enSTATES.UP);
		
	}
	/// <summary>
	/// Clearing the flags keeps a press made before deactivation from firing events later.
	/// </summary>
	void OnDisable(){
		_state = enSTATES.UP;
		_up = false;
		_down = false;
		_leave = false;
	}
	void OnEnable(){
		SetGraphicState (enSTATES.UP);
		_state = enSTATES.UP;
		_up = false;
		_down = false;
		_leave = false;
	}
	void SetGraphicState(enSTATES state){
		if(GraphicContainer != null){
			switch(state){
				case enSTATES.UP:
					GraphicContainer.localRotation = Quaternion.Euler(UpRotation);
					GraphicContainer.localScale = UpScale;
					break;
				case enSTATES.DOWN:
					GraphicContainer.localRotation = Quaternion.Euler(DownRotation);
					GraphicContainer.localScale = DownScale;
					break;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		switch(_state){
		case enSTATES.UP:
			if(_down){
				_down = false;
				// Up or leave flags left from before the press are cleared, so they cannot end it
				// at once.
				_up = false;
				_leave = false;
				if(OnDown != null){
					OnDown(ID);
				}
				Ixrito.Core.SoundManager.PlaySound (DownSound, false);
				SetGraphicState(enSTATES.DOWN);
				_state = enSTATES.DOWN;
			}
			break;
		case enSTATES.DOWN:
			if(_up || _leave){
				if(_up && OnUp != null){
					OnUp(ID);
				}
				_up = false;
				_leave = false;
				_down = false;
				Ixrito.Core.SoundManager.PlaySound (UpSound, false);
				SetGraphicState(enSTATES.UP);
				_state = enSTATES.UP;
			}
			break;
		}
	}
	public void OnTouchDown(){
		_down = true;
	}
	public void OnTouchUp(){
		_up = true;
	}
	public void OnTouchLeave(){
		_leave = true;
	}
	public bool IsDown(){
		return (_state == enSTATES.DOWN);
	}
}
}
