/*
 * Shows an integer as a row of mesh digits on child objects that Start creates, one per MaxDigits
 * slot. SetNumber stores the value and raises a flag, and the next Update after Start rebuilds the
 * row through Set. Set picks a mesh for each character, lays the slots out along the chosen axis
 * and can centre the row. Only the absolute value is drawn, and an assigned Prefix takes the first
 * slot.
 */
using UnityEngine;

namespace Ixrito.UI{
public class MeshNumber : MonoBehaviour {
	enum STATE{
		LIMBO,
		READY,
	}
	enum ALIGNMENT{
		CENTER,
		LEFT,
	}
	enum AXIS{
		X,
		Y,
		Z,
	}
	public Mesh[] Numbers = new Mesh[10];
	public Mesh Prefix;
	/// <summary>
	/// Slot count; a Prefix uses one slot, and digits beyond the last slot are not shown.
	/// </summary>
	public int MaxDigits = 10;
	public Vector3 Scale = Vector3.one;
	public float Spacing = 0.1f;
	public Vector3 MeshRotation = Vector3.zero;
	public Material Material;
	public bool ReverseDirection;
	[SerializeField] ALIGNMENT _alignment = ALIGNMENT.LEFT;
	[SerializeField] AXIS _translationAxis;
	GameObject[] _digits;
	MeshFilter[] _filters;
	[SerializeField] int _value;
	STATE _state;
	bool _set;

	void Start () {
		_digits = new GameObject [MaxDigits];
		_filters = new MeshFilter [MaxDigits];
		for(int i=0; i<MaxDigits; i++){
			_digits[i] = new GameObject(i.ToString ());
			_digits[i].layer =  gameObject.layer;
			_filters[i] = _digits[i].AddComponent<MeshFilter>();
			MeshRenderer thisRenderer = _digits[i].AddComponent<MeshRenderer>();
			thisRenderer.sharedMaterial = Material;
			_digits[i].transform.position = transform.position;
			_digits[i].transform.rotation = transform.rotation;
			_digits[i].transform.localScale = Scale;
			_digits[i].transform.parent = gameObject.transform;
			// Replaces the rotation copied above, so every digit takes MeshRotation as its world
			// rotation.
			_digits[i].transform.rotation = Quaternion.Euler (MeshRotation);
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
				}
				break;
		}
	}
	public void SetNumber(int number){
		_value = number;
		_set = true;
	}
	void Set(){
		string num;
		int digits;
		float spacing = 0;
		float width =0;
		float alignmentOffset =0;
		float direction = ReverseDirection ? -1 : 1;
		int j = 0;
		
		// The sign is dropped; e.g. -42 draws as 42.
		num = Mathf.Abs (_value).ToString ();
		digits = num.Length;
		for(int i=0; i<MaxDigits; i++){
			if(j < digits){
				if(Prefix != null && i == 0){
					_filters[i].sharedMesh = Prefix;
					_filters[i].mesh = Prefix;
				}else{
					// Subtracting the character code of '0' (48) turns the character into its
					// index in Numbers, which must hold every digit that appears.
					_filters[i].sharedMesh = Numbers[num[j]-48];
					j++;
				}
				_digits[i].transform.localPosition = Vector3.zero;
				switch(_translationAxis){
					case AXIS.X:
						// Width is the mesh's unscaled size on this axis plus Spacing. Translate
						// works in the digit's own rotated space by default, so the scale is
						// applied here by hand.
						width = (_filters[i].sharedMesh.bounds.size.x+Spacing);
						// Each digit is placed at the running offset plus half its width in the
						// direction of growth. Example: widths 1 and 1 put centres at 0.5 and 1.5.
						_digits[i].transform.Translate ((spacing+direction*width/2)*Scale.x,0,0);
						break;
					case AXIS.Y:
						width = (_filters[i].sharedMesh.bounds.size.y+Spacing);
						_digits[i].transform.Translate (0,(spacing+direction*width/2)*Scale.y,0);
						break;
					case AXIS.Z:
						width = (_filters[i].sharedMesh.bounds.size.z+Spacing);
						_digits[i].transform.Translate (0,0,(spacing+direction*width/2)*Scale.z);
						break;
				}
				if(ReverseDirection){
					spacing-=width;
				}else{
					spacing+=width;
				}
				// A running total of full widths, which the centring step below uses.
				alignmentOffset += width;
			}else{
				_filters[i].sharedMesh = null;
			}
		}
		if(_alignment == ALIGNMENT.CENTER){
			// The row starts at the origin, so a shift by half its width centres it; its sign
			// follows ReverseDirection.
			switch(_translationAxis){
				case AXIS.X:
					alignmentOffset = (alignmentOffset/2)*Scale.x;
					break;
				case AXIS.Y:
					alignmentOffset = (alignmentOffset/2)*Scale.y;
					break;
				case AXIS.Z:
					alignmentOffset = (alignmentOffset/2)*Scale.z;
					break;
			}
			// E.g. two widths of 1 on X at scale 1 put the centres at 0.5 and 1.5; the total 2
			// gives a shift of -1, moving them to -0.5 and 0.5.
			if(ReverseDirection == false){
				alignmentOffset = -alignmentOffset;
			}
			for(int i=0; i<MaxDigits; i++){
				switch(_translationAxis){
					case AXIS.X:
						_digits[i].transform.Translate (alignmentOffset, 0, 0);
						break;
					case AXIS.Y:
						_digits[i].transform.Translate (0,alignmentOffset, 0);
						break;
					case AXIS.Z:
						_digits[i].transform.Translate (0, 0, alignmentOffset);
						break;
				}
			}
		}
	}
}
}
