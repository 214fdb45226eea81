// Replacement for the NGUI user-interface library: the widgets, panels, grid, scroll view, slider,
// toggle, button, event delegates and helpers that the game calls. Nothing is drawn; each widget
// keeps the state that the game and the host read. A tap reaches a widget as NGUI sends it: the
// OnClick message.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
}

public class UIPanel : MonoBehaviour
{
	public void Refresh()
	{
	}

	/// <summary>Panels fill the screen, so the view is the screen's size.</summary>
	public Vector2 GetViewSize()
	{
		return new Vector2(Screen.width, Screen.height);
	}
}

/// <summary>Lays its children out in rows of maxPerLine, left to right and downwards.</summary>
public class UIGrid : MonoBehaviour
{
	public int maxPerLine;
	public float cellWidth = 200;
	public float cellHeight = 200;

	public void Reposition()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).localPosition = new Vector3(i % maxPerLine * cellWidth, -(i / maxPerLine) * cellHeight, 0);
		}
	}
}

/// <summary>Scrolls by moving its own transform.</summary>
public class UIScrollView : MonoBehaviour
{
	public void ResetPosition()
	{
		transform.localPosition = Vector3.zero;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

/// <summary>Centres the scroll view above it on one of its children.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public Action onFinished;

	public void CenterOn(Transform target)
	{
		Transform view = transform;
		while (view.GetComponent<UIScrollView>() == null)
		{
			view = view.parent;
		}
		Vector3 p = view.localPosition;
		p.y -= target.position.y - view.parent.position.y;
		view.localPosition = p;
		if (onFinished != null)
		{
			onFinished();
		}
	}
}

public class UISlider : MonoBehaviour
{
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float current;

	/// <summary>From 0 to 1, snapped to multiples of 1/numberOfSteps; each assignment sends onChange.</summary>
	public float value
	{
		get { return current; }
		set
		{
			current = Mathf.Clamp01(value);
			if (numberOfSteps > 1)
			{
				current = Mathf.Round(current * numberOfSteps) / numberOfSteps;
			}
			EventDelegate.Execute(onChange);
		}
	}
}

public class UIToggle : MonoBehaviour
{
	/// <summary>The toggle whose onChange is running.</summary>
	public static UIToggle current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool state;

	public bool value
	{
		get { return state; }
		set
		{
			state = value;
			UIToggle previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}

	void OnClick()
	{
		value = !value;
	}
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>A button is enabled while it and its collider, if it has one, are enabled.</summary>
	public bool isEnabled
	{
		get { return enabled && (collider == null || collider.enabled); }
		set
		{
			if (collider != null)
			{
				collider.enabled = value;
			}
			else
			{
				enabled = value;
			}
		}
	}

	void OnClick()
	{
		if (isEnabled)
		{
			EventDelegate.Execute(onClick);
		}
	}
}

/// <summary>A method to call: a behaviour's method by name, as a scene stores it, or a callback.</summary>
[Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;
	Action callback;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public EventDelegate(Action callback)
	{
		this.callback = callback;
	}

	public void Execute()
	{
		if (callback != null)
		{
			callback();
		}
		else
		{
			target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
		}
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray())
		{
			d.Execute();
		}
	}
}

public static class NGUITools
{
	static AudioSource source;

	/// <summary>A copy of the prefab under the parent, at its origin and on its layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localEulerAngles = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	public static AudioSource PlaySound(AudioClip clip, float volume)
	{
		if (source == null)
		{
			source = new GameObject("NGUI Sound").AddComponent<AudioSource>();
		}
		source.clip = clip;
		source.volume = volume;
		source.Play();
		return source;
	}
}

public class UICamera : MonoBehaviour
{
	/// <summary>The camera of the first UICamera in the scene.</summary>
	public static Camera mainCamera
	{
		get
		{
			GameObject go = Engine.objects().Find(o => o.GetComponent<UICamera>() != null);
			return go != null ? go.GetComponent<Camera>() : null;
		}
	}
}
