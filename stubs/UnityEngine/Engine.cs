// Stand-in for the Unity engine's player loop, with the small host-facing part (Step, Pause,
// Reset) that the example and the tests drive it through. The engine is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Action> endOfFrame = new List<Action>();
		internal static int frame;
		static List<KeyValuePair<Collider, Collider>> touching = new List<KeyValuePair<Collider, Collider>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>
		/// Runs one frame as Unity does: Awake, Start, Update, coroutines, LateUpdate, triggers,
		/// animation events, then the end-of-frame work.
		/// </summary>
		public static void Step(float deltaTime)
		{
			frame++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach (MonoBehaviour b in behaviours())
			{
				if (!b.awoken && b.gameObject.activeInHierarchy)
				{
					b.awoken = true;
					invoke(b, "Awake", null);
				}
			}
			foreach (MonoBehaviour b in behaviours())
			{
				if (!b.started && runs(b))
				{
					b.started = true;
					invoke(b, "Start", null);
				}
			}
			phase("Update");
			foreach (MonoBehaviour b in behaviours())
			{
				foreach (Coroutine c in b.routines.ToArray())
				{
					if (b.gameObject.activeInHierarchy && c.startFrame != frame && !c.waiting(deltaTime) && !c.resume())
					{
						b.routines.Remove(c);
					}
				}
			}
			phase("LateUpdate");
			checkTriggers();
			foreach (GameObject go in objects())
			{
				Animation a = go.GetComponent<Animation>();
				if (a != null && a.enabled)
				{
					a.advance(deltaTime);
				}
			}
			foreach (Action a in endOfFrame.ToArray())
			{
				a();
			}
			endOfFrame.Clear();
			Input.endFrame();
		}

		/// <summary>Sends OnApplicationPause to every active behaviour, as when the app is sent to the
		/// background (true) and brought back (false).</summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in behaviours())
			{
				invoke(b, "OnApplicationPause", paused);
			}
		}

		/// <summary>
		/// Does what entering play mode does: an empty scene, and the static fields of the engine's
		/// classes and of the game's back to their initial values.
		/// </summary>
		public static void Reset(Assembly game)
		{
			foreach (Assembly assembly in new Assembly[] { typeof(Engine).Assembly, game })
			{
				foreach (Type t in assembly.GetTypes())
				{
					if (t.IsGenericTypeDefinition || t.Name.Contains("<"))
					{
						continue;
					}
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!f.IsLiteral && !f.IsInitOnly)
						{
							f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
						}
					}
					// Runs the static constructor's code again; ConstructorInfo.Invoke runs it only once.
					if (t.TypeInitializer != null)
					{
						unsafe
						{
							((delegate*<void>)t.TypeInitializer.MethodHandle.GetFunctionPointer())();
						}
					}
				}
			}
		}

		static bool runs(MonoBehaviour b)
		{
			return b.enabled && b.awoken && !b.destroyed && b.gameObject.activeInHierarchy;
		}

		static void phase(string message)
		{
			foreach (MonoBehaviour b in behaviours())
			{
				if (b.started && runs(b))
				{
					invoke(b, message, null);
				}
			}
		}

		/// <summary>Every active object, from the scene's roots down.</summary>
		internal static List<GameObject> objects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in roots.ToArray())
			{
				collect(root, list);
			}
			return list;
		}

		static void collect(GameObject go, List<GameObject> list)
		{
			if (go.active)
			{
				list.Add(go);
				foreach (Transform child in go.transform)
				{
					collect(child.gameObject, list);
				}
			}
		}

		static List<MonoBehaviour> behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects())
			{
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour)
					{
						list.Add((MonoBehaviour)c);
					}
				}
			}
			return list;
		}

		/// <summary>Calls a method of the behaviour by name, with the argument when it takes one.</summary>
		internal static void invoke(MonoBehaviour b, string name, object arg)
		{
			string key = b.GetType().FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				methods[key] = m;
			}
			if (m == null)
			{
				return;
			}
			try
			{
				m.Invoke(b, m.GetParameters().Length == 1 ? new object[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				// As in Unity, an exception is logged and the frame goes on.
				Debug.LogError(e.InnerException);
			}
		}

		/// <summary>Sends OnTriggerEnter and OnTriggerExit when the boxes of two colliders, one a
		/// trigger, start or stop overlapping.</summary>
		static void checkTriggers()
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject go in objects())
			{
				Collider c = go.collider;
				if (c != null && c.enabled)
				{
					colliders.Add(c);
				}
			}
			List<KeyValuePair<Collider, Collider>> now = new List<KeyValuePair<Collider, Collider>>();
			foreach (Collider trigger in colliders)
			{
				foreach (Collider other in colliders)
				{
					if (trigger.isTrigger && other != trigger && !(other.isTrigger && now.Contains(new KeyValuePair<Collider, Collider>(other, trigger))) && trigger.overlaps(other))
					{
						now.Add(new KeyValuePair<Collider, Collider>(trigger, other));
					}
				}
			}
			foreach (KeyValuePair<Collider, Collider> pair in now)
			{
				if (!touching.Contains(pair))
				{
					pair.Key.gameObject.SendMessage("OnTriggerEnter", pair.Value);
					pair.Value.gameObject.SendMessage("OnTriggerEnter", pair.Key);
				}
			}
			foreach (KeyValuePair<Collider, Collider> pair in touching)
			{
				if (!now.Contains(pair))
				{
					pair.Key.gameObject.SendMessage("OnTriggerExit", pair.Value);
					pair.Value.gameObject.SendMessage("OnTriggerExit", pair.Key);
				}
			}
			touching = now;
		}
	}

	/// <summary>A routine started by StartCoroutine; it waits a frame on null and the given time on
	/// WaitForSeconds.</summary>
	public sealed class Coroutine
	{
		internal IEnumerator routine;
		internal int startFrame;
		float wait;

		internal bool waiting(float deltaTime)
		{
			wait -= deltaTime;
			return wait > 0.0001f;
		}

		internal bool resume()
		{
			if (!routine.MoveNext())
			{
				return false;
			}
			WaitForSeconds w = routine.Current as WaitForSeconds;
			wait = w != null ? w.seconds : 0;
			return true;
		}
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
