// Stand-in for Unity's object model: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private static int nextInstanceId = 1;
		private readonly int instanceId;
		private string objectName = "";
		internal bool destroyed;

		public Object()
		{
			instanceId = System.Threading.Interlocked.Increment(ref nextInstanceId);
		}

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID() { return instanceId; }

		// Deferred to the end of the frame, as in Unity.
		public static void Destroy(Object obj)
		{
			if ((object)obj == null) return;
			Engine.QueueDestroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if ((object)obj == null) return;
			obj.destroyNow();
		}

		internal virtual void destroyNow()
		{
			destroyed = true;
		}

		// Clones a GameObject (or a component's GameObject) with shallow copies of the components' public fields.
		public static Object Instantiate(Object original)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			if (go != null) return go.clone();
			Component comp = original as Component;
			if (comp != null)
			{
				GameObject copy = comp.gameObject.clone();
				return copy.GetComponent(comp.GetType());
			}
			Object o = (Object)original.MemberwiseClone();
			o.destroyed = false;
			return o;
		}

		// Unity semantics: a destroyed object equals null.
		public static bool operator ==(Object x, Object y)
		{
			bool xNull = (object)x == null || x.destroyed;
			bool yNull = (object)y == null || y.destroyed;
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return exists != null; }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}

		public override int GetHashCode() { return instanceId; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner == null ? null : owner.transform; } }

		public override string name
		{
			get { return owner == null ? base.name : owner.name; }
			set { if (owner == null) base.name = value; else owner.name = value; }
		}

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }

		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }

		internal override void destroyNow()
		{
			if (destroyed) return;
			base.destroyNow();
			// Destroying a Transform removes it here, while the GameObject's transform property
			// keeps returning it; Unity refuses to destroy a Transform and logs an error instead.
			if (owner != null) owner.removeComponent(this);
		}
	}

	public sealed class Transform : Component, IEnumerable
	{
		private Transform parentTransform;
		private readonly List<Transform> children = new List<Transform>();

		// Plain data: no hierarchy maths.
		public Vector3 position { get; set; } = Vector3.zero;
		public Vector3 localPosition { get; set; } = Vector3.zero;
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion rotation { get; set; } = Quaternion.identity;
		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if ((object)parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if ((object)value != null) value.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		internal List<Transform> Children { get { return children; } }

		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field in this stub, so changing it calls nothing, unlike Unity, where enabled is
		/// a property and turning it on or off runs OnEnable or OnDisable on the script.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray()) c.Stop();
			coroutines.Clear();
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine == null) return;
			routine.Stop();
			coroutines.Remove(routine);
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public sealed class GameObject : Object
	{
		private readonly List<Component> components = new List<Component>();
		private readonly Transform ownTransform;
		private bool activeSelfFlag = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = new Transform();
			ownTransform.owner = this;
			components.Add(ownTransform);
			Engine.Register(this);
		}

		public Transform transform { get { return ownTransform; } }

		public Camera camera { get { return GetComponent<Camera>(); } }

		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!activeSelfFlag || destroyed) return false;
				Transform p = ownTransform.parent;
				return (object)p == null || p.gameObject.activeInHierarchy;
			}
		}

		// Legacy Unity 4 property.
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		/// <summary>
		/// Only the flag changes in this stub, unlike Unity, where SetActive also runs OnEnable or
		/// OnDisable on the object's components and on those of active children.
		/// </summary>
		public void SetActive(bool value) { activeSelfFlag = value; }

		/// <summary>
		/// Matches the whole name of any active GameObject in this stub, unlike Unity, which also
		/// accepts a path such as a parent name, then a slash, then a child name.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.AllGameObjects())
			{
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			}
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component[] GetComponents(Type type)
		{
			List<Component> res = new List<Component>();
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) res.Add(c);
			return res.ToArray();
		}

		public Component AddComponent(Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type)) throw new ArgumentException("AddComponent: " + type + " is not a Component");
			Component c = (Component)Activator.CreateInstance(type, true);
			attach(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		private void attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) Engine.Register(mb);
		}

		internal void removeComponent(Component c)
		{
			components.Remove(c);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		// Calls the method on every component that has it (one argument when given).
		public void SendMessage(string methodName, object value)
		{
			bool found = false;
			foreach (Component c in components.ToArray())
			{
				if (c.destroyed) continue;
				MethodInfo m = Engine.FindMessage(c.GetType(), methodName, value != null);
				if (m == null) continue;
				found = true;
				try { m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { value } : new object[0]); }
				catch (Exception e) { Engine.ReportException(e); }
			}
			if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal GameObject clone()
		{
			GameObject copy = new GameObject(name + "(Clone)");
			copy.activeSelfFlag = activeSelfFlag;
			Transform t = copy.transform;
			t.position = ownTransform.position;
			t.localPosition = ownTransform.localPosition;
			t.localScale = ownTransform.localScale;
			t.rotation = ownTransform.rotation;
			t.localRotation = ownTransform.localRotation;
			foreach (Component c in components)
			{
				if (c is Transform || c.destroyed) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				// Copies only public, non-readonly fields by reference, so a list or array field
				// ends up shared by the original and the copy; Unity clones through serialization,
				// which also copies private fields marked SerializeField and gives the copy its
				// own arrays.
				for (Type ty = c.GetType(); ty != null && ty != typeof(Component); ty = ty.BaseType)
				{
					foreach (FieldInfo f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					{
						if (f.IsInitOnly) continue;
						f.SetValue(nc, f.GetValue(c));
					}
				}
				copy.attach(nc);
			}
			foreach (Transform child in ownTransform.Children.ToArray())
			{
				GameObject cc = child.gameObject.clone();
				cc.name = child.gameObject.name;
				cc.transform.parent = copy.transform;
			}
			return copy;
		}

		internal List<Component> Components { get { return components; } }

		internal override void destroyNow()
		{
			if (destroyed) return;
			base.destroyNow();
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) mb.StopAllCoroutines();
				c.destroyed = true;
			}
			foreach (Transform child in ownTransform.Children.ToArray()) child.gameObject.destroyNow();
			ownTransform.parent = null;
			Engine.Unregister(this);
		}
	}
}
