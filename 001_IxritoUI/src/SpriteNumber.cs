/*
 * Shows an integer as a row of sprite digits along local X, on child objects that Start creates.
 * SetNumber flags a rebuild only when the value changes, and UpdateColour flags a colour refresh.
 * Update handles one of these per frame, and the rebuild goes first because Set applies Colour
 * itself. Only the absolute value is drawn, with an optional Prefix in the first slot.
 */
using UnityEngine;

namespace Ixrito.UI{
public class SpriteNumber : MonoBehaviour {
	
	enum STATE{
		LIMBO,
		READY,
	}
	public enum ALIGNMENT{
		CENTER,
		LEFT,
	}
	public Sprite[] Numbers = new Sprite[10];
	public Sprite Prefix;
	public int MaxDigits = 10;
	public Vector3 Scale = Vector3.one;
	public Color Colour = Color.white;
	public float Spacing = 0;
	[SerializeField] ALIGNMENT _alignment = ALIGNMENT.CENTER;
	GameObject[] _digits;
	SpriteRenderer[] _sprites;
	[SerializeField] int _value;
	[SerializeField] int _orderInLayer;
	STATE _state;
	bool _set;
	bool _updateColour;

	void Start () {
		_digits = new GameObject [MaxDigits];
		_sprites = new SpriteRenderer [MaxDigits];
		for(int i=0; i<MaxDigits; i++){
			_digits[i] = new GameObject(i.ToString ());
			_digits[i].layer =  gameObject.layer;
			_sprites[i] = _digits[i].AddComponent<SpriteRenderer>();
			// Every slot gets the same sorting order, read once here.
			_sprites[i].sortingOrder = _orderInLayer;
			_digits[i].transform.position = transform.position;
			_digits[i].transform.rotation = transform.rotation;
			_digits[i].transform.localScale = Scale;
			_digits[i].transform.parent = gameObject.transform;
		}
		_state = STATE.READY;
		_set = true;
	}

	void Update () {
		switch(_state){
			case STATE.LIMBO:
				break;
			case STATE.READY:
				if(_set){
					_set = false;
					Set ();
				}else if(_updateColour){
					_updateColour = false;
					UpdateColor();
				}
				break;
		}
	}
	public void SetNumber(int number){
		if(_value != number){
			_value = number;
			_set = true;
		}
	}
	public void UpdateColour(){
		_updateColour = true;
	}
	void UpdateColor(){
		for(int i=0; i<MaxDigits; i++){
			_sprites[i].color = Colour;
		}
	}
	void Set(){
		string num;
		int digits;
		float bounds = 0;
		float thisWidth =0;
		float lastWidth = 0;
		float root = 0;
		float start;
		int j = 0;
		
		num = Mathf.Abs (_value).ToString ();
		digits = num.Length;
		for(int i=0; i<MaxDigits; i++){
			_sprites[i].color = Colour;
			if(j < digits){
				if(Prefix != null && i == 0){
					_sprites[i].sprite = Prefix;
				}else{
					_sprites[i].sprite = Numbers[num[j]-48];
					j++;
				}
				_digits[i].transform.localPosition = Vector3.zero;
				thisWidth = (_sprites[i].sprite.bounds.size.x+Spacing);
				if(i>0){
					lastWidth = (_sprites[i-1].sprite.bounds.size.x+Spacing);
					// Each centre sits half of both widths past the previous one; e.g. widths 1
					// and 2 put the second centre at 1.5.
					root += (lastWidth+thisWidth)/2;
					bounds += (thisWidth+lastWidth)/2;
					_digits[i].transform.Translate (root*Scale.x,0,0);
				}else{
					bounds += thisWidth;
				}
			}else{
				_sprites[i].sprite = null;
			}
		}
		if(_alignment == ALIGNMENT.CENTER){
			// thisWidth still holds the last shown digit's width. Equal widths give an exact
			// centre: widths 1 and 1 give bounds 1 and a shift of 0.5, which moves the centres 0
			// and 1 to -0.5 and 0.5.
			bounds -= thisWidth;
			start = (bounds/2) * Scale.x;
			for(int i=0; i<MaxDigits; i++){
				_digits[i].transform.Translate (-start, 0, 0);
			}
		}
	}
}
}
