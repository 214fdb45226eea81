// Stand-in for the Unity engine's built-in components and assets: Camera, Animation and its clips
// and events, Animator, AudioClip, AudioSource, Collider, Renderer, Material and Shader. Nothing is
// drawn or heard; each keeps the state that the game reads back.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		/// <summary>The camera of the first active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				GameObject go = Engine.objects().Find(o => o.tag == "MainCamera");
				return go != null ? go.GetComponent<Camera>() : null;
			}
		}

		/// <summary>For a camera that looks straight down: world x runs to the right of the screen and
		/// world z up it.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 eye = transform.position;
			float depth = eye.y - p.y;
			float pixelsPerUnit = Screen.height / 2f / (depth * (float)System.Math.Tan(fieldOfView * System.Math.PI / 360));
			return new Vector3(Screen.width / 2f + (p.x - eye.x) * pixelsPerUnit, Screen.height / 2f + (p.z - eye.z) * pixelsPerUnit, depth);
		}
	}

	/// <summary>Plays one clip at a time, looping; when the clip passes an event's time, the event's
	/// function is sent to the behaviours of this object.</summary>
	public class Animation : Behaviour
	{
		List<AnimationClip> clips = new List<AnimationClip>();
		string playing;
		float time;

		public AnimationState this[string name] { get { return new AnimationState { clip = clips.Find(c => c.name == name) }; } }

		public void AddClip(AnimationClip clip, string newName)
		{
			clip.name = newName;
			clips.Add(clip);
		}

		public bool Play(string name)
		{
			playing = name;
			time = 0;
			return this[name].clip != null;
		}

		public void CrossFade(string name, float fadeLength)
		{
			if (playing != name)
			{
				Play(name);
			}
		}

		public bool IsPlaying(string name)
		{
			return name != null && playing == name;
		}

		internal void advance(float deltaTime)
		{
			AnimationClip clip = this[playing].clip;
			if (clip == null)
			{
				return;
			}
			float from = time;
			time += deltaTime;
			bool wrapped = clip.length > 0 && time >= clip.length;
			foreach (AnimationEvent e in clip.events.ToArray())
			{
				if ((e.time > from && e.time <= time) || (wrapped && e.time <= time - clip.length))
				{
					gameObject.SendMessage(e.functionName);
				}
			}
			if (wrapped)
			{
				time -= clip.length;
			}
		}
	}

	public sealed class AnimationState
	{
		public AnimationClip clip;
	}

	public class AnimationClip : Object
	{
		public float length;
		internal List<AnimationEvent> events = new List<AnimationEvent>();

		public void AddEvent(AnimationEvent e)
		{
			events.Add(e);
		}
	}

	public sealed class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	public class Animator : Behaviour
	{
		List<string> trueBools = new List<string>();

		public void SetBool(string name, bool value)
		{
			trueBools.Remove(name);
			if (value)
			{
				trueBools.Add(name);
			}
		}

		public bool GetBool(string name)
		{
			return trueBools.Contains(name);
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}

	/// <summary>A box of the given size round the object's position.</summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 size = Vector3.one;

		internal bool overlaps(Collider other)
		{
			Vector3 d = transform.position - other.transform.position;
			Vector3 s = (size + other.size) * 0.5f;
			return Mathf.Abs(d.x) < s.x && Mathf.Abs(d.y) < s.y && Mathf.Abs(d.z) < s.z;
		}
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		Dictionary<int, float> floats = new Dictionary<int, float>();

		public void SetFloat(int nameID, float value)
		{
			floats[nameID] = value;
		}
	}

	public static class Shader
	{
		static List<string> names = new List<string>();

		public static int PropertyToID(string name)
		{
			if (!names.Contains(name))
			{
				names.Add(name);
			}
			return names.IndexOf(name);
		}
	}
}
