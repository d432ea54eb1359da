// Stand-in for the engine's player loop (UnityEngine, UnityEngine.SceneManagement): scenes, frames,
// messages by name, time, input, physics (triggers and raycasts on world bounds) and scene loads.
// Its public face (PlayerLoop) is the stand-in's own, for the hosts and the tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class PlayerLoop {
		public const float FrameTime = 1f / 60;
		public static int ScreenWidth = 480, ScreenHeight = 800;
		static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		static List<GameObject> _objects = new List<GameObject>();
		static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();
		static bool _building;
		static string _pendingScene;

		public static void Register( string scene, Action build ) => _scenes[scene] = build;

		// Ends the scene's objects and builds the named one; a scene not registered only prints its name.
		public static void Load( string scene ) {
			Console.WriteLine( "scene: " + scene );
			_scenes.TryGetValue( scene, out Action build );
			Open( build ?? ( () => {} ) );
		}

		// Ends the scene's objects, then builds a new scene as its file would and wakes it.
		public static void Open( Action build ) {
			foreach ( MonoBehaviour m in Behaviours() ) {
				if ( m.awoken ) {
					Send( m, "OnDestroy" );
				}
			}
			_objects = new List<GameObject>();
			_touching.Clear();
			Time.timeSinceLevelLoad = 0;
			_building = true;
			build();
			_building = false;
			Awaken();
		}

		// Sets a [SerializeField] field as a scene file would.
		public static void Set( object target, string field, object value ) {
			for ( Type t = target.GetType(); t != null; t = t.BaseType ) {
				FieldInfo f = t.GetField( field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
				if ( f != null ) {
					f.SetValue( target, f.FieldType.IsEnum ? Enum.ToObject( f.FieldType, value ) : value );
					return;
				}
			}
			throw new ArgumentException( field );
		}

		// A new object holding a new T, its fields set as a scene file would: name, value, name, value...
		public static T Create<T>( string name, Transform parent, params object[] fields ) where T : Component, new() {
			GameObject gameObject = new GameObject( name );
			gameObject.transform.parent = parent;
			T component = typeof( T ) == typeof( Transform ) ? (T)(Component)gameObject.transform : gameObject.AddComponent<T>();
			for ( int i = 0; i < fields.Length; i += 2 ) {
				Set( component, (string)fields[i], fields[i + 1] );
			}
			return component;
		}

		// Input for the next frame.
		public static void Key( KeyCode key ) => Input.keys.Add( key );
		public static void Mouse( bool down, float x, float y ) {
			Input.mousePosition = new Vector3( x, y, 0 );
			if ( down ) { Input.mouseDown = true; } else { Input.mouseUp = true; }
		}

		public static void Step( int frames = 1 ) {
			for ( int i = 0; i < frames; i++ ) {
				Time.deltaTime = FrameTime * Time.timeScale;
				Time.unscaledTime += FrameTime;
				Time.timeSinceLevelLoad += Time.deltaTime;
				Awaken();
				foreach ( MonoBehaviour m in Behaviours().ToList() ) {
					if ( !m.started && Live( m ) ) {
						m.started = true;
						Send( m, "Start" );
					}
				}
				Triggers();
				foreach ( MonoBehaviour m in Behaviours().ToList() ) {
					if ( m.started && Live( m ) ) {
						Send( m, "Update" );
					}
				}
				Input.keys.Clear();
				Input.mouseDown = Input.mouseUp = false;
				if ( _pendingScene != null ) {
					string scene = _pendingScene;
					_pendingScene = null;
					Load( scene );
				}
			}
		}

		internal static void Add( GameObject gameObject ) => _objects.Add( gameObject );
		internal static void LoadLater( string scene ) => _pendingScene = scene;

		// OnDisable for what went inactive, Awake (the first time) and OnEnable for what came active.
		internal static void ActiveChanged( List<GameObject> was, List<GameObject> now ) {
			if ( _building ) {
				return;
			}
			foreach ( MonoBehaviour m in was.Except( now ).SelectMany( o => o.components.OfType<MonoBehaviour>() ).Where( m => m.awoken ).ToList() ) {
				Send( m, "OnDisable" );
			}
			foreach ( MonoBehaviour m in now.Except( was ).SelectMany( o => o.components.OfType<MonoBehaviour>() ).ToList() ) {
				Wake( m );
			}
		}

		static IEnumerable<MonoBehaviour> Behaviours() => _objects.SelectMany( o => o.components.OfType<MonoBehaviour>() );
		static bool Live( MonoBehaviour m ) => _objects.Contains( m.gameObject ) && m.gameObject.activeInHierarchy;

		static void Awaken() {
			foreach ( MonoBehaviour m in Behaviours().ToList() ) {
				if ( !m.awoken && Live( m ) ) {
					Wake( m );
				}
			}
		}

		static void Wake( MonoBehaviour m ) {
			if ( !m.awoken ) {
				m.awoken = true;
				Send( m, "Awake" );
			}
			Send( m, "OnEnable" );
		}

		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		static void Send( MonoBehaviour m, string message, params object[] args ) {
			Type type = m.GetType();
			if ( !_methods.TryGetValue( ( type, message ), out MethodInfo method ) ) {
				for ( Type t = type; t != null && method == null; t = t.BaseType ) {
					method = t.GetMethod( message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
				}
				_methods[( type, message )] = method;
			}
			method?.Invoke( m, args );
		}

		// OnTriggerEnter to both sides when two colliders of different bodies begin to overlap and one is a trigger.
		static void Triggers() {
			List<Collider> colliders = Colliders().ToList();
			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			for ( int i = 0; i < colliders.Count; i++ ) {
				for ( int j = i + 1; j < colliders.Count; j++ ) {
					Collider a = colliders[i], b = colliders[j];
					if ( ( a.isTrigger || b.isTrigger ) && a.transform.root != b.transform.root && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy && a.bounds.Intersects( b.bounds ) ) {
						touching.Add( ( a, b ) );
						if ( !_touching.Contains( ( a, b ) ) ) {
							foreach ( MonoBehaviour m in a.gameObject.components.OfType<MonoBehaviour>().ToList() ) { Send( m, "OnTriggerEnter", b ); }
							foreach ( MonoBehaviour m in b.gameObject.components.OfType<MonoBehaviour>().ToList() ) { Send( m, "OnTriggerEnter", a ); }
						}
					}
				}
			}
			_touching = touching;
		}

		internal static IEnumerable<Collider> Colliders() => _objects.Where( o => o.activeInHierarchy ).SelectMany( o => o.components.OfType<Collider>() );
	}

	public static class Time {
		public static float deltaTime, unscaledTime, timeSinceLevelLoad;
		public static float timeScale = 1;
	}

	public enum KeyCode { Escape }

	public static class Input {
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static bool mouseDown, mouseUp;
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetKeyDown( KeyCode key ) => keys.Contains( key );
		public static bool GetMouseButtonDown( int button ) => button == 0 && mouseDown;
		public static bool GetMouseButtonUp( int button ) => button == 0 && mouseUp;
	}

	public struct RaycastHit { public Transform transform; }

	public static class Physics {
		// The nearest active collider on the mask's layers whose world bounds the ray meets.
		public static bool Raycast( Ray ray, out RaycastHit hit, float maxDistance, int layerMask ) {
			hit = new RaycastHit();
			float best = maxDistance;
			foreach ( Collider c in PlayerLoop.Colliders() ) {
				if ( ( layerMask & ( 1 << c.gameObject.layer ) ) != 0 && c.bounds.IntersectRay( ray, out float distance ) && distance < best ) {
					best = distance;
					hit.transform = c.transform;
				}
			}
			return hit.transform != null;
		}
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// Loads at the end of the frame, as the engine does.
		public static void LoadScene( string name ) => PlayerLoop.LoadLater( name );
	}
}
