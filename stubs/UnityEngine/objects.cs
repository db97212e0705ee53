// Stand-in for the engine (UnityEngine): objects, game objects, components and transforms, the
// scene that holds them, and the player loop that the host calls a frame at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static List<GameObject> pending = new List<GameObject>();

		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool( Object o ) { return !ReferenceEquals( o, null ) && !o.destroyed; }

		// a deep copy of the object's game object, its children and components, at the scene's root
		public static T Instantiate<T>( T original, Vector3 position, Quaternion rotation ) where T : Object
		{
			GameObject source = original as GameObject ?? ( original as Component ).gameObject;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = source.copy_tree( copies );
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			foreach( Component c in copies.Values.OfType<Component>() )
				c.point_at_copies( copies );
			return (T)copies[original];
		}

		// the engine destroys at the end of the frame; the scripts destroy game objects only
		public static void Destroy( Object o )
		{
			// A component here throws InvalidCastException, unlike Unity, where Destroy removes
			// just that component.
			pending.Add( (GameObject)o );
		}

		internal static void destroy_pending()
		{
			foreach( GameObject g in pending ) g.destroy_now();
			pending.Clear();
		}

		internal Object shallow_copy() { return (Object)MemberwiseClone(); }
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		bool active = true;

		public Transform transform { get; private set; }

		public GameObject( string name )
		{
			this.name = name;
			transform = AddComponent<Transform>();
			scene.Add( this );
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy ); } }

		public void SetActive( bool value ) { active = value; }

		public static GameObject Find( string name )
		{
			return scene.Find( g => g.name == name && g.activeInHierarchy );
		}

		public T AddComponent<T>() where T : Component, new()
		{
			// No Awake or OnEnable is called here or by this player loop, unlike Unity, which
			// calls Awake as a component is added to an active object.
			T c = new T();
			c.gameObject = this;
			components.Add( c );
			return c;
		}

		public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() where T : class { return components.OfType<T>().ToArray(); }

		public T[] GetComponentsInChildren<T>() where T : class
		{
			// Inactive children are included here, unlike Unity, whose GetComponentsInChildren
			// without includeInactive skips them.
			return GetComponents<T>().Concat( transform.children.SelectMany( c => c.gameObject.GetComponentsInChildren<T>() ) ).ToArray();
		}

		// calls the method of that name on each of the object's scripts that has one
		public void SendMessage( string method, object value )
		{
			// A method that no script has is ignored here, unlike Unity, which by default logs an
			// error when nothing receives the message.
			foreach( MonoBehaviour m in GetComponents<MonoBehaviour>() )
			{
				MethodInfo mi = m.GetType().GetMethod( method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
				if( mi != null ) mi.Invoke( m, new object[] { value } );
			}
		}

		internal GameObject copy_tree( Dictionary<Object, Object> copies )
		{
			GameObject g = new GameObject( name );
			g.active = active;
			copies[this] = g;
			copies[transform] = g.transform;
			g.transform.localPosition = transform.localPosition;
			g.transform.localRotation = transform.localRotation;
			g.transform.localScale = transform.localScale;
			foreach( Component c in components )
			{
				if( c == transform ) continue;
				Component k = (Component)c.shallow_copy();
				k.gameObject = g;
				if( k is MonoBehaviour m ) m.started = false;
				g.components.Add( k );
				copies[c] = k;
			}
			foreach( Transform child in transform.children )
				child.gameObject.copy_tree( copies ).transform.parent = g.transform;
			return g;
		}

		internal void destroy_now()
		{
			foreach( Transform child in transform.children.ToArray() ) child.gameObject.destroy_now();
			transform.parent = null;
			destroyed = true;
			scene.Remove( this );
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }

		// a copied component's references into the copied tree lead to the copies
		internal void point_at_copies( Dictionary<Object, Object> copies )
		{
			for( Type t = GetType(); t != typeof( Component ); t = t.BaseType )
			{
				foreach( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
				{
					if( f.GetValue( this ) is Object o && copies.TryGetValue( o, out Object copy ) ) f.SetValue( this, copy );
				}
			}
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
	}

	public class Transform : Component
	{
		Transform _parent;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				// The local position, rotation and scale are kept, so the world pose moves, unlike
				// Unity, where setting parent keeps the world pose.
				if( _parent != null ) _parent.children.Remove( this );
				_parent = value;
				if( value != null ) value.children.Add( this );
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild( int i ) { return children[i]; }
		public Transform FindChild( string name ) { return children.Find( c => c.name == name ); }

		public Vector3 position { get { return parent == null ? localPosition : parent.TransformPoint( localPosition ); } }
		public Quaternion rotation { get { return parent == null ? localRotation : parent.rotation * localRotation; } }
		public Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale( parent.lossyScale, localScale ); } }

		public Vector3 TransformPoint( Vector3 p )
		{
			Vector3 w = localPosition + localRotation * Vector3.Scale( localScale, p );
			return parent == null ? w : parent.TransformPoint( w );
		}

		public Vector3 InverseTransformPoint( Vector3 p )
		{
			Vector3 l = Quaternion.Inverse( localRotation ) * ( ( parent == null ? p : parent.InverseTransformPoint( p ) ) - localPosition );
			return new Vector3( l.x / localScale.x, l.y / localScale.y, l.z / localScale.z );
		}
	}

	public class RectTransform : Transform
	{
	}

	// the engine's player loop, run by the host: Start once, then Update, on each enabled script of
	// an active object; then the destroys of the frame
	public static class player_loop
	{
		public static void frame()
		{
			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach( GameObject g in GameObject.scene.ToArray() )
			{
				if( g.activeInHierarchy ) live.AddRange( g.GetComponents<MonoBehaviour>().Where( m => m.enabled ) );
			}
			foreach( MonoBehaviour m in live )
			{
				if( !m.started )
				{
					m.started = true;
					call( m, "Start" );
				}
			}
			foreach( MonoBehaviour m in live )
			{
				if( m.enabled && m.gameObject.activeInHierarchy ) call( m, "Update" );
			}
			Object.destroy_pending();
			Time.realtimeSinceStartup += Time.deltaTime;
		}

		static void call( MonoBehaviour m, string method )
		{
			MethodInfo mi = m.GetType().GetMethod( method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null );
			try
			{
				if( mi != null ) mi.Invoke( m, null );
			}
			catch( TargetInvocationException e )
			{
				Debug.Log( e.InnerException );
			}
		}

		// loading a level drops every object of the scene before
		internal static void unload()
		{
			foreach( GameObject g in GameObject.scene.ToArray() ) g.destroy_now();
		}
	}
}
