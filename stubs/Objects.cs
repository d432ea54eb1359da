// Stand-in for the engine's object model (UnityEngine): game objects, transforms, components,
// meshes, sprites, materials, colliders, cameras with real projection math, audio. Only the members
// the project and its hosts call; the player loop in PlayerLoop.cs runs them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public string name;
	}

	public class Mesh : Object { public Bounds bounds; }
	public class Sprite : Object { public Bounds bounds; }
	public class Material : Object { public Color color = Color.white; }
	public class AudioClip : Object {}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		public int layer;
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }

		public GameObject( string name = "GameObject" ) {
			this.name = name;
			transform = AddComponent<Transform>();
			PlayerLoop.Add( this );
		}
		public bool activeInHierarchy => activeSelf && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy );
		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add( component );
			return component;
		}
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public void SetActive( bool value ) {
			List<GameObject> was = Active();
			activeSelf = value;
			PlayerLoop.ActiveChanged( was, Active() );
		}
		List<GameObject> Active() => transform.Descendants().Select( t => t.gameObject ).Where( o => o.activeInHierarchy ).ToList();
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => transform.Descendants().Where( t => t.gameObject.activeInHierarchy ).SelectMany( t => t.gameObject.components.OfType<T>() ).ToArray();
	}
	public class Behaviour : Component {}
	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
	}

	public class Transform : Component {
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// Setting the parent keeps the world position and rotation.
		public Transform parent {
			get { return _parent; }
			// Only position and rotation are kept and localScale is left as it was, while Unity
			// also rescales the object so its world scale is kept.
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				_parent?.children.Remove( this );
				_parent = value;
				_parent?.children.Add( this );
				position = p;
				rotation = r;
			}
		}
		public Transform root => _parent == null ? this : _parent.root;
		public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale( _parent.lossyScale, localScale );
		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.TransformPoint( localPosition ); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint( value ); }
		}
		public Quaternion rotation {
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse( _parent.rotation ) * value; }
		}
		public Vector3 TransformPoint( Vector3 p ) => position + rotation * Vector3.Scale( lossyScale, p );
		public Vector3 InverseTransformPoint( Vector3 p ) {
			Vector3 s = lossyScale, l = Quaternion.Inverse( rotation ) * ( p - position );
			return new Vector3( l.x / s.x, l.y / s.y, l.z / s.z );
		}
		// Moves in the object's own axes, unscaled.
		public void Translate( float x, float y, float z ) {
			position = position + rotation * new Vector3( x, y, z );
		}
		internal IEnumerable<Transform> Descendants() => new[] { this }.Concat( children.SelectMany( c => c.Descendants() ) );
		// The world box around a local box.
		internal Bounds WorldBounds( Bounds local ) {
			Vector3 lo = new Vector3( float.MaxValue, float.MaxValue, float.MaxValue ), hi = lo * -1;
			for ( int i = 0; i < 8; i++ ) {
				Vector3 c = TransformPoint( new Vector3( ( i & 1 ) == 0 ? local.min.x : local.max.x, ( i & 2 ) == 0 ? local.min.y : local.max.y, ( i & 4 ) == 0 ? local.min.z : local.max.z ) );
				lo = new Vector3( Math.Min( lo.x, c.x ), Math.Min( lo.y, c.y ), Math.Min( lo.z, c.z ) );
				hi = new Vector3( Math.Max( hi.x, c.x ), Math.Max( hi.y, c.y ), Math.Max( hi.z, c.z ) );
			}
			return new Bounds( ( lo + hi ) / 2, hi - lo );
		}
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;
		/// <summary>
		/// The getter returns the shared mesh itself, while Unity's mesh getter makes and assigns a
		/// copy on first access.
		/// </summary>
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}
	public class Renderer : Component { public Material sharedMaterial; }
	public class MeshRenderer : Renderer {}
	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
		public int sortingOrder;
		public Bounds bounds => transform.WorldBounds( sprite == null ? new Bounds() : sprite.bounds );
	}
	public class TextMesh : Component { public string text; }

	public class Collider : Component {
		public bool isTrigger;
		public virtual Bounds bounds => new Bounds( transform.position, Vector3.zero );
	}
	public class MeshCollider : Collider {
		public Mesh sharedMesh;
		public override Bounds bounds => sharedMesh == null ? base.bounds : transform.WorldBounds( sharedMesh.bounds );
	}

	// Looks along its own z; the screen is PlayerLoop's.
	public class Camera : Behaviour {
		public bool orthographic;
		public float orthographicSize = 5;
		public float fieldOfView = 60;
		public int cullingMask = -1;
		public int pixelWidth => PlayerLoop.ScreenWidth;
		public int pixelHeight => PlayerLoop.ScreenHeight;
		public float aspect => (float)pixelWidth / pixelHeight;
		// Half the view's height at depth z.
		float HalfHeight( float z ) => orthographic ? orthographicSize : z * Mathf.Tan( fieldOfView * Mathf.Deg2Rad / 2 );
		public Vector3 WorldToViewportPoint( Vector3 p ) {
			Vector3 l = Quaternion.Inverse( transform.rotation ) * ( p - transform.position );
			float h = HalfHeight( l.z );
			return new Vector3( 0.5f + l.x / ( 2 * h * aspect ), 0.5f + l.y / ( 2 * h ), l.z );
		}
		public Vector3 ViewportToWorldPoint( Vector3 v ) {
			float h = HalfHeight( v.z );
			return transform.position + transform.rotation * new Vector3( ( v.x - 0.5f ) * 2 * h * aspect, ( v.y - 0.5f ) * 2 * h, v.z );
		}
		public Ray ScreenPointToRay( Vector3 s ) {
			// Both kinds of ray start on the camera's own plane here, while Unity starts them on
			// the near clip plane.
			Vector3 v = new Vector3( s.x / pixelWidth, s.y / pixelHeight, 1 );
			if ( orthographic ) {
				return new Ray( ViewportToWorldPoint( new Vector3( v.x, v.y, 0 ) ), transform.rotation * new Vector3( 0, 0, 1 ) );
			}
			return new Ray( transform.position, ( ViewportToWorldPoint( v ) - transform.position ).normalized );
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public void Play() => Console.WriteLine( "sound: " + clip.name + ( loop ? " (loop)" : "" ) );
	}

	public class SerializeField : Attribute {}
	public class ContextMenu : Attribute { public ContextMenu( string name ) {} }

	public static class Debug {
		public static void Log( object message ) => Console.WriteLine( message );
	}
	public static class Application {
		/// <summary>
		/// This only writes a line and the program goes on, while Unity's Quit ends the player.
		/// </summary>
		public static void Quit() => Console.WriteLine( "quit" );
		public static void OpenURL( string url ) => Console.WriteLine( "open: " + url );
	}
	public static class Random {
		static System.Random _random = new System.Random();
		/// <summary>
		/// This is below 1, while Unity's Random.value can also return 1.
		/// </summary>
		public static float value => (float)_random.NextDouble();
		public static float Range( float min, float max ) => min + ( max - min ) * value;
	}
}
