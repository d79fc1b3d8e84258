// Stand-in for NGUI 3: widgets, panels, tweens, EventDelegate and Localization as the game's scripts
// call them, with the tween timing and onFinished order they rely on. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
}

/// <summary>
/// Moves its factor from 0 to 1 (forward) or back in duration seconds, after delay. At the end it
/// disables itself, then runs onFinished; callbacks added meanwhile wait for the next finish.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float delay;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float factor;
	int direction = 1;
	bool started;
	float startTime;

	public void ResetToBeginning()
	{
		started = false;
		factor = direction < 0 ? 1f : 0f;
		Sample(factor);
	}

	public void Play()
	{
		PlayForward();
	}

	public void PlayForward()
	{
		direction = 1;
		enabled = true;
	}

	public void PlayReverse()
	{
		direction = -1;
		enabled = true;
	}

	protected void Update()
	{
		if (!started)
		{
			started = true;
			startTime = Time.time + delay;
		}
		if (Time.time < startTime)
		{
			return;
		}
		factor += (duration > 0f ? Time.deltaTime / duration : 1f) * direction;
		if (factor > 0f && factor < 1f)
		{
			Sample(factor);
			return;
		}
		factor = factor <= 0f ? 0f : 1f;
		Sample(factor);
		enabled = false;
		List<EventDelegate> finished = onFinished;
		onFinished = new List<EventDelegate>();
		EventDelegate.Execute(finished);
		onFinished.AddRange(finished);
	}

	protected abstract void Sample(float factor);
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	/// <summary>
	/// The alpha of the UIPanel or else the widget on its object.
	/// </summary>
	protected override void Sample(float factor)
	{
		float alpha = from + (to - from) * factor;
		UIPanel panel = GetComponent<UIPanel>();
		UIWidget widget = GetComponent<UIWidget>();
		if (panel != null)
		{
			panel.alpha = alpha;
		}
		else if (widget != null)
		{
			widget.color.a = alpha;
		}
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor)
	{
		transform.localPosition = from + (to - from) * factor;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float factor)
	{
		transform.localScale = from + (to - from) * factor;
	}
}

public class TweenOrthoSize : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float factor)
	{
		GetComponent<Camera>().orthographicSize = from + (to - from) * factor;
	}
}

public class EventDelegate
{
	public delegate void Callback();

	Callback callback;
	bool oneShot;

	/// <summary>
	/// A callback already in the list is not added twice.
	/// </summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		foreach (EventDelegate d in list)
		{
			if (d.callback == callback)
			{
				return d;
			}
		}
		EventDelegate e = new EventDelegate();
		e.callback = callback;
		e.oneShot = oneShot;
		list.Add(e);
		return e;
	}

	/// <summary>
	/// Runs every callback; one-shot entries go after they run.
	/// </summary>
	internal static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray())
		{
			if (d.oneShot)
			{
				list.Remove(d);
			}
			d.callback();
		}
	}
}

/// <summary>
/// Reads Resources/Localization.txt beside the program: CSV, KEY then one column per language. The
/// language is kept in PlayerPrefs as NGUI does; a missing key gives the key.
/// </summary>
public static class Localization
{
	static string[] languages;
	static Dictionary<string, string[]> rows;

	public static string language
	{
		get { return PlayerPrefs.GetString("Language", "English"); }
		set { PlayerPrefs.SetString("Language", value); }
	}

	public static string Get(string key)
	{
		if (rows == null)
		{
			rows = new Dictionary<string, string[]>();
			string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.txt"));
			languages = lines[0].Split(',');
			for (int i = 1; i < lines.Length; i++)
			{
				string[] values = lines[i].Split(',');
				rows[values[0]] = values;
			}
		}
		string[] row;
		int column = Array.IndexOf(languages, language);
		if (column > 0 && rows.TryGetValue(key, out row) && column < row.Length)
		{
			return row[column];
		}
		return key;
	}
}

/// <summary>
/// NGUI add-on that culls the rows outside the view: rendering work, so it does nothing here.
/// </summary>
public class UICullContent : MonoBehaviour
{
	public void Initialize()
	{
	}

	public void Reset()
	{
	}
}
