// Stand-in for Unity's engine (UnityEngine): the scene objects, components and the frame loop that
// the game's scripts use, driven by a host program instead of the Unity player. Nothing is drawn.
// Transform.parent keeps localPosition (the scene is built so that this is where Unity puts it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, this Object has no == overload, so a destroyed object does not compare equal
	/// to null.
	/// </summary>
	public class Object
	{
		string objectName;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		/// <summary>
		/// Clones a GameObject with its children and components; fields that point inside the
		/// original point at the clone's own parts.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			// Only a GameObject can be cloned here and any other Object fails the cast, whereas
			// Unity also clones components and assets.
			GameObject source = (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = source.CloneTree(map);
			foreach (Object copy in map.Values)
			{
				if (copy is Component && !(copy is Transform))
				{
					((Component)copy).RemapFields(map);
				}
			}
			clone.name = source.name + "(Clone)";
			clone.Activate();
			return clone;
		}

		public static void Destroy(Object obj)
		{
			// Destruction happens at once and only GameObjects are handled. Unity defers it to the
			// end of the frame, also removes components and assets, and calls OnDestroy.
			GameObject go = obj as GameObject;
			if (go != null)
			{
				go.transform.SetParent(null);
				go.DestroyTree();
			}
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool destroyed;
		bool active = true;

		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			all.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public void SetActive(bool value)
		{
			active = value;
			Activate();
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Attach(c);
			if (activeInHierarchy)
			{
				c.Awaken();
			}
			return c;
		}

		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in all)
			{
				// An unknown tag gives null here, unlike Unity, which throws for a tag that is not
				// defined.
				if (go.tag == tag && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		/// <summary>
		/// Wakes every component that has just become active in the hierarchy.
		/// </summary>
		internal void Activate()
		{
			// Only Awake is called here. Unity also calls OnEnable on activation and OnDisable on
			// deactivation, which this stub never does.
			if (!activeInHierarchy)
			{
				return;
			}
			foreach (Component c in components.ToArray())
			{
				c.Awaken();
			}
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.Activate();
			}
		}

		internal void Collect<T>(List<T> list)
		{
			if (!activeInHierarchy)
			{
				return;
			}
			foreach (Component c in components)
			{
				if (c is T)
				{
					list.Add((T)(object)c);
				}
			}
			foreach (Transform child in transform.children)
			{
				child.gameObject.Collect(list);
			}
		}

		internal GameObject CloneTree(Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(name);
			clone.tag = tag;
			clone.layer = layer;
			clone.active = active;
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localScale = transform.localScale;
			clone.transform.localEulerAngles = transform.localEulerAngles;
			map[this] = clone;
			map[transform] = clone.transform;
			for (int i = 1; i < components.Count; i++)
			{
				Component copy = components[i].Copy();
				clone.Attach(copy);
				map[components[i]] = copy;
			}
			foreach (Transform child in transform.children)
			{
				child.gameObject.CloneTree(map).transform.SetParent(clone.transform);
			}
			return clone;
		}

		internal void DestroyTree()
		{
			destroyed = true;
			all.Remove(this);
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.DestroyTree();
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			gameObject.Collect(list);
			return list.ToArray();
		}

		internal virtual void Awaken()
		{
		}

		/// <summary>
		/// Copies every field, private ones included, whereas Unity's Instantiate carries over only
		/// serialized fields and leaves the rest at their defaults.
		/// </summary>
		internal Component Copy()
		{
			return (Component)MemberwiseClone();
		}

		/// <summary>
		/// Points the copied fields (and the items of copied lists and arrays) that referenced the
		/// original's parts at the clone's.
		/// </summary>
		internal void RemapFields(Dictionary<Object, Object> map)
		{
			for (Type type = GetType(); type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = field.GetValue(this);
					if (value is Array)
					{
						Array array = (Array)((Array)value).Clone();
						for (int i = 0; i < array.Length; i++)
						{
							array.SetValue(Remap(array.GetValue(i), map), i);
						}
						field.SetValue(this, array);
					}
					else if (value is IList)
					{
						IList list = (IList)Activator.CreateInstance(value.GetType());
						foreach (object item in (IList)value)
						{
							list.Add(Remap(item, map));
						}
						field.SetValue(this, list);
					}
					else
					{
						field.SetValue(this, Remap(value, map));
					}
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object mapped;
			if (value is Object && map.TryGetValue((Object)value, out mapped))
			{
				return mapped;
			}
			return value;
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value); }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void SetParent(Transform newParent)
		{
			if (parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
			}
			gameObject.Activate();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		class Invocation
		{
			public MonoBehaviour target;
			public string methodName;
			public float time;
			public float repeatRate;
		}

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator enumerator;
			public string methodName;
			public float resumeTime;
			public int frame;
		}

		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly List<Routine> routines = new List<Routine>();

		bool awoken;
		bool started;

		public void Invoke(string methodName, float time)
		{
			InvokeRepeating(methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Invocation invocation = new Invocation();
			invocation.target = this;
			invocation.methodName = methodName;
			invocation.time = Time.time + time;
			invocation.repeatRate = repeatRate;
			invocations.Add(invocation);
		}

		public void CancelInvoke(string methodName)
		{
			invocations.RemoveAll(i => i.target == this && i.methodName == methodName);
		}

		/// <summary>
		/// Runs to the first yield at once; null waits a frame, WaitForSeconds its time.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			StartCoroutine(routine, null);
		}

		void StartCoroutine(IEnumerator routine, string methodName)
		{
			Routine r = new Routine();
			r.owner = this;
			r.enumerator = routine;
			r.methodName = methodName;
			if (Step(r))
			{
				routines.Add(r);
			}
		}

		public void StartCoroutine(string methodName, object value)
		{
			MethodInfo method = GetType().GetMethod(methodName, Flags);
			StartCoroutine((IEnumerator)method.Invoke(this, new object[] { value }), methodName);
		}

		/// <summary>
		/// Stops the coroutines started by name with that name.
		/// </summary>
		public void StopCoroutine(string methodName)
		{
			routines.RemoveAll(r => r.owner == this && r.methodName == methodName);
		}

		internal override void Awaken()
		{
			if (!awoken)
			{
				awoken = true;
				Call(this, "Awake");
			}
		}

		static bool Step(Routine r)
		{
			// Coroutines end here only when the object is destroyed; Unity also stops them when
			// the object is deactivated.
			if (r.owner.gameObject.destroyed || !r.enumerator.MoveNext())
			{
				return false;
			}
			WaitForSeconds wait = r.enumerator.Current as WaitForSeconds;
			r.resumeTime = wait == null ? 0f : Time.time + wait.seconds;
			r.frame = Time.frameCount;
			return true;
		}

		static void Call(MonoBehaviour target, string methodName)
		{
			MethodInfo method = target.GetType().GetMethod(methodName, Flags, null, Type.EmptyTypes, null);
			if (method == null)
			{
				return;
			}
			try
			{
				method.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				// As in Unity, a script's exception is logged and the frame goes on.
				Debug.Log(e.InnerException);
			}
		}

		/// <summary>
		/// One frame: Start and Update of the active, enabled behaviours, then due invocations and
		/// coroutines.
		/// </summary>
		internal static void RunFrame()
		{
			foreach (GameObject go in GameObject.all.ToArray())
			{
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || !mb.enabled || !go.activeInHierarchy)
					{
						continue;
					}
					if (!mb.started)
					{
						mb.started = true;
						Call(mb, "Start");
					}
					Call(mb, "Update");
				}
			}
			foreach (Invocation invocation in invocations.ToArray())
			{
				if (!invocations.Contains(invocation) || Time.time < invocation.time)
				{
					continue;
				}
				if (invocation.target.gameObject.destroyed || invocation.repeatRate < 0f)
				{
					invocations.Remove(invocation);
				}
				else
				{
					invocation.time += invocation.repeatRate;
				}
				if (!invocation.target.gameObject.destroyed)
				{
					Call(invocation.target, invocation.methodName);
				}
			}
			foreach (Routine r in routines.ToArray())
			{
				if (r.frame < Time.frameCount && Time.time >= r.resumeTime && !Step(r))
				{
					routines.Remove(r);
				}
			}
		}
	}
}
