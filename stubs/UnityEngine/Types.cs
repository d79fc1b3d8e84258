// Stand-in for Unity's engine (UnityEngine): values, engine components, PlayerPrefs, input, time
// and WWW, as the game's scripts call them. Renderers, cameras, physics and sound do nothing.
// Settings: PLAYERPREFS_FILE (the PlayerPrefs file), LANG (the system language).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public override string ToString()
		{
			return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }

		public override string ToString()
		{
			return string.Format("RGBA({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", r, g, b, a);
		}
	}

	public static class Mathf
	{
		public static int Min(int a, int b)
		{
			return a < b ? a : b;
		}
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		/// <summary>
		/// The upper bound is excluded.
		/// </summary>
		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance(float step)
		{
			time += step;
			deltaTime = step;
			frameCount++;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public enum SystemLanguage
	{
		Chinese,
		English
	}

	public static class Application
	{
		/// <summary>
		/// Read from LANG: zh... is Chinese.
		/// </summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
				return lang.StartsWith("zh") ? SystemLanguage.Chinese : SystemLanguage.English;
			}
		}

		/// <summary>
		/// For the host: runs frames for the given time at a fixed step.
		/// </summary>
		public static void RunFrames(float seconds)
		{
			const float step = 0.02f;
			for (float t = 0f; t < seconds - step / 2f; t += step)
			{
				Time.Advance(step);
				Input.BeginFrame();
				MonoBehaviour.RunFrame();
			}
		}
	}

	public enum KeyCode
	{
		P
	}

	public static class Input
	{
		static readonly List<KeyCode> pressed = new List<KeyCode>();
		static readonly List<KeyCode> down = new List<KeyCode>();

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		/// <summary>
		/// For the host: the key is down in the next frame.
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			pressed.Add(key);
		}

		internal static void BeginFrame()
		{
			down.Clear();
			down.AddRange(pressed);
			pressed.Clear();
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Resources
	{
		/// <summary>
		/// Does nothing here; Unity's version unloads unreferenced assets and returns an
		/// AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
		}
	}

	/// <summary>
	/// Kept in the file that PLAYERPREFS_FILE names (PlayerPrefs.txt by default), one key=value a
	/// line, written at each change.
	/// </summary>
	public static class PlayerPrefs
	{
		static string path;
		static Dictionary<string, string> values;

		static Dictionary<string, string> Load()
		{
			string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";
			if (file != path)
			{
				path = file;
				values = new Dictionary<string, string>();
				if (File.Exists(path))
				{
					foreach (string line in File.ReadAllLines(path))
					{
						int split = line.IndexOf('=');
						values[line.Substring(0, split)] = line.Substring(split + 1);
					}
				}
			}
			return values;
		}

		public static bool HasKey(string key)
		{
			return Load().ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Load().ContainsKey(key) && int.TryParse(values[key], out value) ? value : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			return Load().ContainsKey(key) ? values[key] : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			SetString(key, value.ToString());
		}

		public static void SetString(string key, string value)
		{
			Load()[key] = value;
			Save();
		}

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in Load())
			{
				lines.Add(pair.Key + "=" + pair.Value);
			}
			File.WriteAllLines(path, lines);
		}
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}
	}

	/// <summary>
	/// The request is made at once and blocks; error is null when it succeeded.
	/// </summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public string text { get; private set; }
		public string error { get; private set; }

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			try
			{
				HttpResponseMessage response = form == null ? client.GetAsync(url).Result : client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
				text = response.Content.ReadAsStringAsync().Result;
				if (!response.IsSuccessStatusCode)
				{
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				text = string.Empty;
				error = e.GetBaseException().Message;
			}
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
	}

	public class Material : Object
	{
		Color _color = Color.white;

		public Color color { get { return _color; } set { _color = value; } }
	}

	public class Mesh : Object
	{
	}

	public class Renderer : Component
	{
		/// <summary>
		/// This is a plain field here. Unity's Renderer.material getter hands back a per-renderer
		/// copy of the shared material, so in Unity a color change through it reaches no other
		/// renderer, but here it does when two renderers hold the same Material.
		/// </summary>
		public Material material;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip)
		{
		}
	}
}
