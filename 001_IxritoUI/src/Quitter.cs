/*
 * Quits the application on the first Escape press and ignores any later presses.
 */
using UnityEngine;
namespace Ixrito.UI{
public class Quitter : MonoBehaviour {
	enum STATE{
		IDLE,
		QUITTING,
	}
	STATE _state;

	void Update () {
		switch(_state){
			case STATE.IDLE:
			if(Input.GetKeyDown (KeyCode.Escape)){
				_state = STATE.QUITTING;
				Application.Quit ();
			}
			break;
		}
	}
}
}
