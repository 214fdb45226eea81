// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform. The engine is not rebuilt; the scene is a tree of objects in memory
// that Engine runs frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the scene as a tree of GameObjects, each created with its Transform first; Instantiate
	/// copies a tree and rewires references into it, and Destroy unlinks objects at once.
	/// </summary>
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		/// <summary>
		/// Copies a GameObject and everything below it. Each component is copied field by field, and
		/// references that point into the copied tree are pointed at the copies; assets are shared.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			// This stub copies only a GameObject, so passing a component throws on the cast,
			// whereas Unity copies that component's GameObject and returns the copied component.
			GameObject copy = copyTree((GameObject)original, null, map);
			copy.name = original.name + "(Clone)";
			foreach (Object o in map.Values)
			{
				if (o is Component && !(o is Transform))
				{
					remapFields(o, map);
				}
			}
			return copy;
		}

		static GameObject copyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.transform.parent = parent;
			go.active = source.active;
			go.layer = source.layer;
			go.tag = source.tag;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localEulerAngles = source.transform.localEulerAngles;
			go.transform.localScale = source.transform.localScale;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform)
				{
					continue;
				}
				Component n = (Component)memberwiseClone(c);
				n.resetEngineState();
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform)
			{
				copyTree(child.gameObject, go.transform, map);
			}
			return go;
		}

		static object memberwiseClone(object o)
		{
			return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
		}

		static void remapFields(object target, Dictionary<Object, Object> map)
		{
			for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					f.SetValue(target, remap(f.GetValue(target), map));
				}
			}
		}

		static object remap(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v is Delegate || v.GetType().IsValueType)
			{
				return v;
			}
			Object o = v as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array a = v as Array;
			if (a != null)
			{
				if (a.Rank != 1 || a.GetType().GetElementType().IsValueType)
				{
					return a.Clone();
				}
				Array n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++)
				{
					n.SetValue(remap(a.GetValue(i), map), i);
				}
				return n;
			}
			IList list = v as IList;
			if (list != null)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list)
				{
					n.Add(remap(e, map));
				}
				return n;
			}
			// Serializable classes of the game and its libraries are copied by value, as Unity does.
			if (v.GetType().IsDefined(typeof(SerializableAttribute), false) && v.GetType().Assembly != typeof(object).Assembly)
			{
				object n = memberwiseClone(v);
				remapFields(n, map);
				return n;
			}
			return v;
		}

		/// <summary>
		/// Removes a GameObject from the scene with everything below it, or a component from its
		/// GameObject.
		/// </summary>
		public static void Destroy(Object obj)
		{
			// Destruction happens immediately here, while Unity delays it until after the current
			// Update loop; here an object destroyed mid-frame is already gone from later searches
			// in that frame.
			GameObject go = obj as GameObject;
			if (go != null)
			{
				go.transform.parent = null;
				Engine.roots.Remove(go);
			}
			else
			{
				((Component)obj).gameObject.components.Remove((Component)obj);
			}
			obj.destroyed = true;
		}

		// There is one scene and it is never reloaded, so every object already outlives its loads.
		public static void DontDestroyOnLoad(Object obj)
		{
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		public int layer;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			components.Add(new Transform { gameObject = this });
			Engine.roots.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && (transform.parent != null ? transform.parent.gameObject.activeInHierarchy : !destroyed); }
		}
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public void SetActive(bool value)
		{
			// Only the flag changes: Unity also sends OnEnable or OnDisable, which this stub never
			// calls.
			active = value;
		}

		/// <summary>The first active object of that name, searched from the scene's roots down.</summary>
		public static GameObject Find(string name)
		{
			return Engine.objects().Find(go => go.name == name);
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
			{
				if (c is T)
				{
					return (T)c;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T found = activeInHierarchy ? GetComponent<T>() : null;
			foreach (Transform child in transform)
			{
				if (found == null)
				{
					found = child.gameObject.GetComponentInChildren<T>();
				}
			}
			return found;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			// Unity runs Awake at once on a component added to an active object; here Awake waits
			// for the next Engine.Step.
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		/// <summary>Calls the named method on every MonoBehaviour of this object.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			// A behaviour without the method is skipped silently here, whereas Unity by default
			// logs an error when a message has no receiver.
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null)
				{
					Engine.invoke(b, methodName, value);
				}
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return gameObject.GetComponentInChildren<T>();
		}

		internal virtual void resetEngineState()
		{
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal List<Coroutine> routines = new List<Coroutine>();

		internal override void resetEngineState()
		{
			awoken = false;
			started = false;
			routines = new List<Coroutine>();
		}

		/// <summary>Runs the routine up to its first yield now, and the rest in later frames.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { routine = routine, startFrame = Engine.frame };
			if (c.resume())
			{
				routines.Add(c);
			}
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			routines.RemoveAll(c => c.routine.GetType().Name.Contains("<" + methodName + ">"));
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null)
				{
					parentTransform.children.Remove(this);
				}
				else
				{
					Engine.roots.Remove(gameObject);
				}
				parentTransform = value;
				if (value != null)
				{
					value.children.Add(this);
				}
				else if (!gameObject.destroyed)
				{
					Engine.roots.Add(gameObject);
				}
			}
		}

		Vector3 lossyScale
		{
			get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
		}

		// Rotation is left out: no object of the game is placed under a rotated parent.
		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); }
			set
			{
				if (parent == null)
				{
					localPosition = value;
				}
				else
				{
					Vector3 d = value - parent.position;
					Vector3 s = parent.lossyScale;
					localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
				}
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void Rotate(Vector3 eulerAngles)
		{
			localEulerAngles = localEulerAngles + eulerAngles;
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}
	}
}
