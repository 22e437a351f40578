// Stand-in for the Unity engine (not Unity's code): time, input, screen, application, logging,
// PlayerPrefs (in memory), Resources and scene loading (through the builders the host registers),
// and the inspector attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode { None = 0, Space = 32, A = 97, D = 100, H = 104, S = 115, T = 116, V = 118, W = 119, X = 120, Escape = 27 }

	/// <summary>Holds what the host feeds in; the "down" and "up" states last one frame.</summary>
	public static class Input
	{
		internal static readonly HashSet<int> s_Buttons = new HashSet<int>(), s_ButtonsDown = new HashSet<int>(), s_ButtonsUp = new HashSet<int>();
		internal static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_KeysDown = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		internal static Touch[] s_Touches = new Touch[0];

		public static Vector3 mousePosition { get; internal set; }
		public static Touch[] touches { get { return s_Touches; } }
		public static bool GetMouseButton(int button) { return s_Buttons.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return s_ButtonsDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return s_ButtonsUp.Contains(button); }
		public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
		/// <summary>
		/// An axis name never fed in gives 0 here, whereas Unity throws an ArgumentException for an
		/// axis not set up in the Input Manager.
		/// </summary>
		public static float GetAxis(string axisName) { return s_Axes.TryGetValue(axisName, out float v) ? v : 0f; }

		internal static void EndFrame() { s_ButtonsDown.Clear(); s_ButtonsUp.Clear(); s_KeysDown.Clear(); }
		internal static void Reset()
		{
			EndFrame(); s_Buttons.Clear(); s_Keys.Clear(); s_Axes.Clear();
			s_Touches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Settable here, with a fixed default size for the host to change, whereas Unity's width
		/// and height are read-only and report the real display.
		/// </summary>
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public enum SystemLanguage { English, Russian, German, French, Spanish, Italian, Portuguese, Chinese, Japanese, Korean, Turkish, Ukrainian, Unknown }

	public static class Application
	{
		/// <summary>
		/// Always true here, whereas Unity reports false in the editor outside Play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		/// <summary>Android, whose Java calls AndroidJavaObject answers.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		/// <summary>The device's language; the host sets it.</summary>
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		/// <summary>
		/// A fixed name here, whereas Unity returns the bundle identifier from the player settings.
		/// </summary>
		public static string identifier { get { return "com.example.game"; } }
		public static bool quitRequested { get; private set; }

		/// <summary>No browser here: the URL is recorded in Host.OpenedUrls and printed.</summary>
		public static void OpenURL(string url)
		{
			Host.OpenedUrls.Add(url);
			Console.WriteLine("OpenURL: " + url);
		}
		/// <summary>
		/// Only sets quitRequested, which Unity lacks, whereas Unity closes the player.
		/// </summary>
		public static void Quit() { quitRequested = true; }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			return Host.QueueLoad(Host.SceneIndex(name), SceneManagement.LoadSceneMode.Single);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Write(message); }
		public static void Log(object message, Object context) { Write(message); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogWarning(object message, Object context) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogError(object message, Object context) { Write("Error: " + message); }
		public static void LogException(Exception e)
		{
			Host.Errors.Add(e);
			Write("Exception: " + e);
		}
		/// <summary>
		/// These draw nothing, whereas Unity draws the lines in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
		static void Write(object message)
		{
			string s = message == null ? "Null" : message.ToString();
			Host.Log.Add(s);
			if (Host.printLog) Console.WriteLine(s);
		}
	}

	/// <summary>Kept in memory for the run; Host.Reset clears it.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

		public static void SetInt(string key, int value) { s_Values[key] = value; }
		public static void SetFloat(string key, float value) { s_Values[key] = value; }
		public static void SetString(string key, string value) { s_Values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return s_Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return s_Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return s_Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
		public static void DeleteKey(string key) { s_Values.Remove(key); }
		public static void DeleteAll() { s_Values.Clear(); }
		/// <summary>
		/// Does nothing here, whereas Unity writes the preferences to disk.
		/// </summary>
		public static void Save() { }
		/// <summary>Stand-in only: every saved key and value, for the host to print.</summary>
		public static IReadOnlyDictionary<string, object> All { get { return s_Values; } }
	}

	/// <summary>Serves what the host registered, as a build's Resources folder would hold it.</summary>
	public static class Resources
	{
		public static Object Load(string path) { return Host.LoadResource(path); }
		public static T Load<T>(string path) where T : Object { return Host.LoadResource(path) as T; }
		public static Object Load(string path, Type type) { Object o = Host.LoadResource(path); return type.IsInstanceOfType(o) ? o : null; }
		public static Object[] LoadAll(string path) { return Host.LoadResources(path).ToArray(); }
		public static T[] LoadAll<T>(string path) where T : Object { return Host.LoadResources(path).OfType<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type type) { return Host.LoadResources(path).Where(type.IsInstanceOfType).ToArray(); }
	}

	/// <summary>No Android device here: every call answers its default value (a blank object where
	/// an object is asked for); a call that returns nothing is recorded in Host.Log.</summary>
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) { Debug.Log("Android: " + methodName + "(" + string.Join(", ", args) + ")"); }
		public T Call<T>(string methodName, params object[] args) { return Default<T>(); }
		public T Get<T>(string fieldName) { return Default<T>(); }
		public T GetStatic<T>(string fieldName) { return Default<T>(); }
		static T Default<T>() { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("") : default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	/// <summary>
	/// Unity's HeaderAttribute keeps its text in a header field, but this one and the inspector
	/// attributes below it discard their arguments.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly int m_Handle;
		internal Scene(int handle) { m_Handle = handle; }
		public int buildIndex { get { return m_Handle - 1; } }
		public string name { get { return Host.SceneName(m_Handle - 1); } }
		public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
		public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
		public override bool Equals(object o) { return o is Scene s && s == this; }
		public override int GetHashCode() { return m_Handle; }
	}

	/// <summary>Loads a scene at the start of the next frame by calling the builder the host
	/// registered for it, then raises sceneLoaded.</summary>
	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Host.QueueLoad(Host.SceneIndex(sceneName), mode); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { Host.QueueLoad(sceneBuildIndex, mode); }
		/// <summary>
		/// Always builds a scene from the index, whereas Unity returns an invalid scene unless the
		/// scene at that index is loaded.
		/// </summary>
		public static Scene GetSceneByBuildIndex(int buildIndex) { return new Scene(buildIndex + 1); }
		/// <summary>Destroys the scene's objects at once (those kept by DontDestroyOnLoad stay), so a
		/// load queued after it builds the scene anew.</summary>
		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			int handle = Host.SceneIndex(sceneName) + 1;
			foreach (GameObject g in Host.LiveObjects())
				if (handle > 0 && g.m_SceneHandle == handle && g.transform.parent == null && !g.m_DontDestroyOnLoad) Host.DestroyNow(g);
			return new AsyncOperation { isDone = true };
		}

		internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			if (sceneLoaded == null) return;
			foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList()) {
				try { handler(scene, mode); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
		internal static void ClearEvents() { sceneLoaded = null; }
	}
}
