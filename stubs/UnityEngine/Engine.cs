// Stand-in for the Unity engine's player loop, the part the host (example/, tests/) drives: scene
// loading, Awake, Start, FixedUpdate, Update, coroutines, Instantiate and Destroy. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public static float frameTime = 1f / 60f;
		public static bool quit;
		internal static bool loading;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		static int frame;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// Between BeginLoad and EndLoad the scene is built and wired; EndLoad wakes every script.
		public static void BeginLoad() {
			loading = true;
		}
		public static void EndLoad() {
			loading = false;
			foreach( Component c in components.ToArray() ) {
				if( c.gameObject.activeInHierarchy ) {
					Awake(c);
				}
			}
		}
		// A prefab is an asset: it leaves the scene and is only cloned by Instantiate.
		public static void MakePrefab( GameObject prefab ) {
			objects.Remove(prefab);
			components.RemoveAll(c => c.gameObject == prefab);
			foreach( Transform child in prefab.transform ) {
				MakePrefab(child.gameObject);
			}
		}
		// Destroys the whole scene and clears the loop's state, for a new scene.
		public static void Reset() {
			foreach( GameObject o in objects.ToArray() ) {
				Destroy(o);
			}
			objects.Clear();
			components.Clear();
			routines.Clear();
			Time.time = 0f;
			Time.timeScale = 1f;
			Input.Clear();
			quit = false;
		}

		public static void Frame() {
			frame++;
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach( MonoBehaviour b in Live() ) {
				if( !b.started ) {
					b.started = true;
					Call(b, "Start", null);
				}
			}
			// FixedUpdate runs exactly once per frame here, with the same deltaTime as Update,
			// while Unity runs it on its own fixed timestep, zero or several times in a frame.
			Run("FixedUpdate");
			Resume(true);
			Run("Update");
			Resume(false);
		}

		static MonoBehaviour[] Live() {
			return Array.FindAll(Object.FindObjectsOfType<MonoBehaviour>(), b => b.enabled);
		}
		static void Run( string method ) {
			foreach( MonoBehaviour b in Live() ) {
				if( b && b.started ) {
					Call(b, method, null);
				}
			}
		}
		static void Resume( bool fixedStep ) {
			foreach( Coroutine c in routines.ToArray() ) {
				bool waitsFixed = c.wait is WaitForFixedUpdate;
				if( !c.done && c.frame < frame && waitsFixed == fixedStep && Time.time >= c.until ) {
					Step(c);
				}
			}
			routines.RemoveAll(c => c.done);
		}
		internal static void Step( Coroutine c ) {
			if( !c.owner ) {
				c.done = true;
				return;
			}
			c.frame = frame;
			try {
				c.done = c.done || !c.routine.MoveNext();
			} catch( Exception e ) {
				c.done = true;
				Debug.LogError(e.ToString());
			}
			c.wait = c.done ? null : c.routine.Current;
			c.until = c.wait is WaitForSeconds w ? Time.time + w.seconds : 0f;
		}

		internal static void Awake( Component c ) {
			if( !c.awoken ) {
				c.awoken = true;
				Call(c, "Awake", null);
			}
		}
		// Calls a method with no parameter or one, public or not; false when the script has none.
		internal static bool Call( Component c, string name, object value ) {
			MethodInfo m = Method(c.GetType(), name);
			if( m == null ) {
				return false;
			}
			try {
				object result = m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { value } : null);
				if( result is IEnumerator routine ) {
					((MonoBehaviour)c).StartCoroutine(routine);
				}
			} catch( TargetInvocationException e ) {
				Debug.LogError(e.InnerException.ToString());
			}
			return true;
		}
		static MethodInfo Method( Type type, string name ) {
			if( methods.TryGetValue((type, name), out MethodInfo found) ) {
				return found;
			}
			for( Type t = type; t != null && found == null; t = t.BaseType ) {
				foreach( MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) ) {
					if( m.Name == name && m.GetParameters().Length <= 1 ) {
						found = m;
					}
				}
			}
			return methods[(type, name)] = found;
		}

		/// <summary>
		/// Destruction takes effect at once here: OnDestroy runs and the object leaves the scene
		/// immediately. Unity instead defers the actual destruction of an object passed to
		/// Object.Destroy until after the current Update loop.
		/// </summary>
		internal static void Destroy( Object obj ) {
			if( !obj ) {
				return;
			}
			if( obj is GameObject go ) {
				foreach( Transform child in go.transform ) {
					Destroy(child.gameObject);
				}
				foreach( Component c in go.components.ToArray() ) {
					Destroy(c);
				}
				if( go.transform.parent ) {
					go.transform.parent.children.Remove(go.transform);
				}
				objects.Remove(go);
			} else if( obj is Component c ) {
				if( c.awoken ) {
					Call(c, "OnDestroy", null);
				}
				components.Remove(c);
			}
			obj.destroyed = true;
		}

		// Clones the object's GameObject with its components, their field values and its children;
		// references into the cloned tree are pointed at the clones, and the clones wake up.
		internal static T Clone<T>( T original ) where T : Object {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			GameObject copy = CloneTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach( Object o in map.Values ) {
				for( Type t = o.GetType(); t != null; t = t.BaseType ) {
					foreach( FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) ) {
						if( f.GetValue(o) is Object v && map.TryGetValue(v, out Object clone) ) {
							f.SetValue(o, clone);
						}
					}
				}
			}
			foreach( Object o in map.Values ) {
				if( o is Component c && !loading && c.gameObject.activeInHierarchy ) {
					Awake(c);
				}
			}
			return (T)map[original];
		}
		static GameObject CloneTree( GameObject source, Dictionary<Object, Object> map ) {
			GameObject copy = new GameObject();
			copy.name = source.name;
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			foreach( Component c in source.components ) {
				Component clone = copy.Attach((Component)c.Copy());
				clone.awoken = clone.started = false;
				map[c] = clone;
				if( clone is Transform t ) {
					copy.transform = t;
					t.children = new List<Transform>();
				}
			}
			foreach( Transform child in source.transform.children ) {
				copy.transform.children.Add(CloneTree(child.gameObject, map).transform);
			}
			return copy;
		}
	}
}
