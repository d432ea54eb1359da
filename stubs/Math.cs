// Stand-in for the engine's math types (UnityEngine): Vector3, Quaternion, Mathf, Color, Bounds, Ray.
// Only the members the project and its hosts call.
using System;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3( float x, float y, float z ) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3( 0, 0, 0 );
		public static Vector3 one => new Vector3( 1, 1, 1 );
		/// <summary>
		/// An index other than 0 or 1 gives z here, and the indexer cannot be written to; Unity
		/// throws for an index outside 0 to 2 and allows writes.
		/// </summary>
		public float this[int i] => i == 0 ? x : i == 1 ? y : z;
		public float magnitude => Mathf.Sqrt( x * x + y * y + z * z );
		/// <summary>
		/// A zero vector gives NaN components here, while Unity returns the zero vector when the
		/// magnitude is very small.
		/// </summary>
		public Vector3 normalized => this / magnitude;
		public static Vector3 operator +( Vector3 a, Vector3 b ) => new Vector3( a.x + b.x, a.y + b.y, a.z + b.z );
		public static Vector3 operator -( Vector3 a, Vector3 b ) => new Vector3( a.x - b.x, a.y - b.y, a.z - b.z );
		public static Vector3 operator *( Vector3 a, float f ) => new Vector3( a.x * f, a.y * f, a.z * f );
		public static Vector3 operator /( Vector3 a, float f ) => new Vector3( a.x / f, a.y / f, a.z / f );
		public static Vector3 Scale( Vector3 a, Vector3 b ) => new Vector3( a.x * b.x, a.y * b.y, a.z * b.z );
		public static Vector3 Lerp( Vector3 a, Vector3 b, float t ) => a + ( b - a ) * Math.Clamp( t, 0f, 1f );
		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion( float x, float y, float z, float w ) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion( 0, 0, 0, 1 );
		static Quaternion Axis( float degrees, float ax, float ay, float az ) {
			float h = degrees * Mathf.Deg2Rad / 2, s = Mathf.Sin( h );
			return new Quaternion( ax * s, ay * s, az * s, MathF.Cos( h ) );
		}
		// The engine's order: z first, then x, then y.
		public static Quaternion Euler( Vector3 e ) => Axis( e.y, 0, 1, 0 ) * Axis( e.x, 1, 0, 0 ) * Axis( e.z, 0, 0, 1 );
		public static Quaternion Inverse( Quaternion q ) => new Quaternion( -q.x, -q.y, -q.z, q.w );
		public static Quaternion operator *( Quaternion a, Quaternion b ) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z );
		public static Vector3 operator *( Quaternion q, Vector3 v ) {
			Quaternion r = q * new Quaternion( v.x, v.y, v.z, 0 ) * Inverse( q );
			return new Vector3( r.x, r.y, r.z );
		}
	}

	public static class Mathf {
		public const float PI = MathF.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		public static float Abs( float f ) => Math.Abs( f );
		public static int Abs( int i ) => Math.Abs( i );
		public static float Sin( float f ) => MathF.Sin( f );
		public static float Tan( float f ) => MathF.Tan( f );
		public static float Atan( float f ) => MathF.Atan( f );
		public static float Sqrt( float f ) => MathF.Sqrt( f );
	}

	public struct Color {
		public float r, g, b, a;
		public Color( float r, float g, float b, float a = 1 ) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color( 1, 1, 1 );
		public override string ToString() => $"RGBA({r:0.000}, {g:0.000}, {b:0.000}, {a:0.000})";
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray( Vector3 origin, Vector3 direction ) { this.origin = origin; this.direction = direction; }
	}

	public struct Bounds {
		public Vector3 center, size;
		public Bounds( Vector3 center, Vector3 size ) { this.center = center; this.size = size; }
		public Vector3 min => center - size / 2;
		public Vector3 max => center + size / 2;
		public bool Intersects( Bounds o ) => min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
		// Slab test: the distance along the ray to where it enters the box.
		public bool IntersectRay( Ray ray, out float distance ) {
			float near = 0, far = float.PositiveInfinity;
			for ( int i = 0; i < 3; i++ ) {
				float o = ray.origin[i], d = ray.direction[i], lo = min[i], hi = max[i];
				if ( Math.Abs( d ) < 1e-7f ) {
					if ( o < lo || o > hi ) { far = -1; }
				} else {
					float t1 = ( lo - o ) / d, t2 = ( hi - o ) / d;
					near = Math.Max( near, Math.Min( t1, t2 ) );
					far = Math.Min( far, Math.Max( t1, t2 ) );
				}
			}
			distance = near;
			return far >= near;
		}
	}
}
