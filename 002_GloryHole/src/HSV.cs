/*
 * Tints the assigned materials with a ramp of related colours at Start. The static flag gives the
 * first Start hue 0 and later ones a random hue from 100 to 360. Each following material's hue
 * drops by 10 and its value rises by 0.05.
 */
using UnityEngine;

public class HSV : MonoBehaviour {
	[SerializeField]
	private Material[] _material;
	
	private static bool _firstTime = true;
	
	void Start () {
		float h, r, g, b;
		if ( _firstTime ) {
			_firstTime = false;
			h = 0;
		} else {
			h = UnityEngine.Random.Range( 100f, 360f );
		}
		float s = 0.6f;
		float v = 0.35f;
		
		for ( int i=0; i<_material.Length; i++ ) {
			ToRGB( h, s, v, out r, out g, out b );
			_material[i].color = new Color( r, g, b );
			h -= 10;
			v += 0.05f;
		}
	}
	
	/// <summary>
	/// Hue is in degrees: for h 200, s 0.6, v 0.4, c is 0.24, hh 3.33, x 0.16 and m 0.16, giving
	/// RGB 0.16, 0.32, 0.4.
	/// </summary>
	public static void ToRGB( float h, float s, float v, out float r, out float g, out float b ) {
		
		float c, hh, x, m;
		float r1 = 0;
		float g1 = 0;
		float b1 = 0;
		r = 0f; g = 0f; b = 0f;
		
		// Negative hues wrap upward, e.g. -10 becomes 350.
		for ( ; h < 0; h += 360 ) {}
		if ( h >= 360 ) h %= 360;
	
		c = v * s;
		hh = h / 60;
		x = c * ( 1 - Mathf.Abs( hh % 2 - 1 ) );
		m = v - c;
		
		if ( hh < 0 ) {
			r1 = 0;
			g1 = 0;
			b1 = 0;
		} else if ( hh < 1 ) {
			r1 = c;
			g1 = x;
			b1 = 0;
		} else if (hh < 2) {
			r1 = x;
			g1 = c;
			b1 = 0;
		} else if (hh < 3) {
			r1 = 0;
			g1 = c;
			b1 = x;
		} else if (hh < 4) {
			r1 = 0;
			g1 = x;
			b1 = c;
		} else if (hh < 5) {
			r1 = x;
			g1 = 0;
			b1 = c;
		} else if (hh < 6) {
			r1 = c;
			g1 = 0;
			b1 = x;
		}
		
		r = r1 + m;
		g = g1 + m;
		b = b1 + m;
	}
}
