// Stand-in for the Unity engine's runtime services: Time, Debug, Application, Screen, Camera, Input and
// PlayerPrefs. The Engine class feeds them; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;

		/// <summary>The frame's step times timeScale.</summary>
		public static float deltaTime { get; private set; }

		public static float unscaledDeltaTime { get; private set; }

		/// <summary>Scaled time since the start.</summary>
		public static float time { get; private set; }

		/// <summary>
		/// A fixed 0.02 with no setter, unlike Unity, where fixedDeltaTime can be set.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }

		internal static float unscaledTime;

		internal static void Advance(float seconds)
		{
			unscaledDeltaTime = seconds;
			deltaTime = seconds * timeScale;
			time += deltaTime;
			unscaledTime += seconds;
		}

		internal static void Reset()
		{
			timeScale = 1f;
			deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		/// <summary>
		/// Draws nothing, unlike Unity, which draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}
	}

	public static class Application
	{
		public static void OpenURL(string url)
		{
			// Only prints the URL; Unity opens it.
			Console.WriteLine("OpenURL: " + url);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed fields; in Unity these are read-only and follow the actual window.
		/// </summary>
		public static int width = 1920;
		public static int height = 1080;
	}

	public class Camera : Behaviour
	{
		private static Camera found;

		public float orthographicSize = 5f;

		/// <summary>
		/// Takes the first camera found in any object, unlike Unity, which picks a camera tagged
		/// MainCamera.
		/// </summary>
		public static Camera main
		{
			get
			{
				if (found == null || found.gameObject.destroyed)
				{
					found = null;
					foreach (GameObject gameObject in GameObject.all)
					{
						found = found ?? gameObject.GetComponent<Camera>();
					}
				}
				return found;
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 point)
		{
			Vector3 centre = transform.position;
			return new Vector3(centre.x + (point.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
				centre.y + (point.y / Screen.height - 0.5f) * 2f * orthographicSize, point.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 point)
		{
			Vector3 centre = transform.position;
			return new Vector3(((point.x - centre.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
				((point.y - centre.y) / (2f * orthographicSize) + 0.5f) * Screen.height, point.z);
		}
	}

	public enum KeyCode
	{
		Escape
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>The touches and the back key that the host gave for this frame.</summary>
	public static class Input
	{
		internal static readonly List<Touch> touches = new List<Touch>();
		internal static bool backKey;

		public static int touchCount { get { return touches.Count; } }

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		/// <summary>A touch that begins counts as the left button, as Unity's mouse simulation does.</summary>
		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && touches.Exists(touch => touch.phase == TouchPhase.Began);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return key == KeyCode.Escape && backKey;
		}
	}

	/// <summary>Settings kept in a file at path (set by the host), so they survive a restart.</summary>
	public static class PlayerPrefs
	{
		private static string file;
		private static Dictionary<string, string> values = new Dictionary<string, string>();

		public static string path
		{
			get { return file; }
			set
			{
				file = value;
				values = new Dictionary<string, string>();
				if (File.Exists(file))
				{
					foreach (string line in File.ReadAllLines(file))
					{
						int split = line.IndexOf('=');
						values[line.Substring(0, split)] = line.Substring(split + 1);
					}
				}
			}
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return values.ContainsKey(key) && int.TryParse(values[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			float value;
			return values.ContainsKey(key) && float.TryParse(values[key], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static void DeleteAll()
		{
			values.Clear();
			Save();
		}

		private static void Set(string key, string value)
		{
			string old;
			if (!values.TryGetValue(key, out old) || old != value)
			{
				values[key] = value;
				Save();
			}
		}

		private static void Save()
		{
			if (file != null)
			{
				List<string> lines = new List<string>();
				foreach (KeyValuePair<string, string> pair in values)
				{
					lines.Add(pair.Key + "=" + pair.Value);
				}
				File.WriteAllLines(file, lines);
			}
		}
	}
}
