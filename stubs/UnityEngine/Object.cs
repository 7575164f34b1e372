// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform), with only the members the game's scripts call.
// Not Unity's code: a plain replacement so that the scripts run outside the engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public class Object {
		public virtual string name { get; set; }
		internal bool destroyed;

		// False once destroyed, as in the engine.
		public static implicit operator bool( Object o ) {
			return !ReferenceEquals(o, null) && !o.destroyed;
		}
		internal Object Copy() {
			return (Object)MemberwiseClone();
		}
		public static T Instantiate<T>( T original ) where T : Object {
			return Engine.Clone(original);
		}
		public static T Instantiate<T>( T original, Vector3 position, Quaternion rotation ) where T : Object {
			T clone = Engine.Clone(original);
			(clone as GameObject ?? ((Component)(Object)clone).gameObject).transform.position = position;
			return clone;
		}
		public static void Destroy( Object obj ) {
			Engine.Destroy(obj);
		}
		public static T[] FindObjectsOfType<T>() where T : Component {
			List<T> found = new List<T>();
			foreach( Component c in Engine.components.ToArray() ) {
				if( c is T t && c && c.gameObject.activeInHierarchy ) {
					found.Add(t);
				}
			}
			return found.ToArray();
		}
		/// <summary>
		/// Gives the bare name, where Unity's ToString adds the type in parentheses.
		/// </summary>
		public override string ToString() {
			return name;
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; internal set; }

		internal GameObject() {
			Engine.objects.Add(this);
		}
		// A RectTransform among the types replaces the Transform, as in the engine.
		public GameObject( string name, params Type[] components ) : this() {
			this.name = name;
			transform = (Transform)Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
			foreach( Type t in components ) {
				if( t != typeof(RectTransform) ) {
					AddComponent(t);
				}
			}
		}
		public GameObject gameObject {
			get { return this; }
		}
		public bool activeInHierarchy {
			get { return activeSelf && !destroyed && (!transform.parent || transform.parent.gameObject.activeInHierarchy); }
		}
		/// <summary>
		/// Only sets the flag, unlike Unity, which also runs OnEnable or OnDisable on the object's
		/// scripts.
		/// </summary>
		public void SetActive( bool value ) {
			activeSelf = value;
		}
		internal Component Attach( Component c ) {
			c.go = this;
			components.Add(c);
			Engine.components.Add(c);
			return c;
		}
		public Component AddComponent( Type type ) {
			Component c = Attach((Component)Activator.CreateInstance(type));
			if( !Engine.loading && activeInHierarchy ) {
				Engine.Awake(c);
			}
			return c;
		}
		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}
		public T GetComponent<T>() where T : Component {
			foreach( Component c in components ) {
				if( c is T t && c ) {
					return t;
				}
			}
			return null;
		}
		public Component GetComponent( string type ) {
			return components.Find(c => c.GetType().Name == type && c);
		}
		public static GameObject Find( string name ) {
			return Engine.objects.Find(o => o.name == name && o.activeInHierarchy);
		}
		public void SendMessage( string methodName ) {
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}
		public void SendMessage( string methodName, SendMessageOptions options ) {
			SendMessage(methodName, null, options);
		}
		// Calls the method of that name, public or not, on every script of this object.
		public void SendMessage( string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver ) {
			bool received = false;
			foreach( Component c in components.ToArray() ) {
				if( c is MonoBehaviour && c ) {
					received |= Engine.Call(c, methodName, value);
				}
			}
			if( !received && options == SendMessageOptions.RequireReceiver ) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
	}

	public class Component : Object {
		internal GameObject go;
		internal bool awoken, started;
		public GameObject gameObject {
			get { return go; }
		}
		public Transform transform {
			get { return go.transform; }
		}
		public override string name {
			get { return go.name; }
			set { go.name = value; }
		}
		public T GetComponent<T>() where T : Component {
			return go.GetComponent<T>();
		}
		public Component GetComponent( string type ) {
			return go.GetComponent(type);
		}
		/// <summary>
		/// Searches inactive parents too, unlike Unity, which by default only returns components
		/// found on active GameObjects.
		/// </summary>
		public T GetComponentInParent<T>() where T : Component {
			for( Transform t = transform; t; t = t.parent ) {
				T found = t.GetComponent<T>();
				if( found ) {
					return found;
				}
			}
			return null;
		}
		/// <summary>
		/// Also searches inactive children, unlike Unity, which by default skips components on
		/// inactive GameObjects.
		/// </summary>
		public T GetComponentInChildren<T>() where T : Component {
			T found = GetComponent<T>();
			foreach( Transform child in transform.children ) {
				if( !found ) {
					found = child.GetComponentInChildren<T>();
				}
			}
			return found;
		}
		public void SendMessage( string methodName ) {
			go.SendMessage(methodName);
		}
		public void SendMessage( string methodName, SendMessageOptions options ) {
			go.SendMessage(methodName, options);
		}
		public void SendMessage( string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver ) {
			go.SendMessage(methodName, value, options);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		// Runs the routine up to its first yield now, and on from there in the player loop.
		public Coroutine StartCoroutine( IEnumerator routine ) {
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Engine.routines.Add(c);
			Engine.Step(c);
			return c;
		}
		public void StopCoroutine( Coroutine routine ) {
			if( routine != null ) {
				routine.done = true;
			}
		}
		public static void print( object message ) {
			Debug.Log(message);
		}
	}

	public class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal object wait;
		internal float until;
		internal int frame;
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds( float seconds ) {
			this.seconds = seconds;
		}
	}

	public class WaitForFixedUpdate {
	}

	// Positions are kept relative to the parent; scale and rotation do not carry to the children.
	public class Transform : Component, IEnumerable {
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position {
			get { return parentTransform ? parentTransform.position + localPosition : localPosition; }
			set { localPosition = parentTransform ? value - parentTransform.position : value; }
		}
		// Keeps the world position, as the engine does.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				if( parentTransform ) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if( value ) {
					value.children.Add(this);
				}
				position = p;
			}
		}
		public void DetachChildren() {
			foreach( Transform child in children.ToArray() ) {
				child.parent = null;
			}
		}
		// Orientation is not kept: nothing in this stand-in draws the scene.
		public void Rotate( Vector3 axis, float angle, Space relativeTo ) {
		}
		public IEnumerator GetEnumerator() {
			return children.ToArray().GetEnumerator();
		}
	}

	public class RectTransform : Transform {
		public enum Edge { Left, Right, Top, Bottom }
		public Rect rect;

		// Keeps the inset from that edge and the size along it in rect.
		public void SetInsetAndSizeFromParentEdge( Edge edge, float inset, float size ) {
			if( edge == Edge.Left || edge == Edge.Right ) {
				rect.x = inset;
				rect.width = size;
			} else {
				rect.y = inset;
				rect.height = size;
			}
		}
	}
}
