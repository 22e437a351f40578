// Stand-in for the Unity engine (not Unity's code): the host's side of the engine, which Unity itself
// has no API for. The example and the tests use it to step frames, register scene builders and
// resources, feed input and clear everything between runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		static readonly List<GameObject> s_Live = new List<GameObject>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
		static readonly List<PendingLoad> s_PendingLoads = new List<PendingLoad>();
		static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		static int s_LoadingScene;
		/// <summary>True while a scene builder runs: as in a scene load, no Awake or OnEnable runs until
		/// the whole scene exists with its fields set.</summary>
		internal static bool Building { get { return s_LoadingScene != 0; } }
		static bool s_EndOfFramePhase;
		static float s_FixedAccumulator;

		/// <summary>Exceptions thrown by the game's callbacks; Unity logs them and goes on, and so does the host.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		/// <summary>Everything Debug.Log printed.</summary>
		public static readonly List<string> Log = new List<string>();
		/// <summary>URLs that Application.OpenURL was given.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();
		/// <summary>When true, Debug.Log output is also written to the console.</summary>
		public static bool printLog;

		// ---- scenes, resources and prefabs -------------------------------------------------

		/// <summary>Registers the builder of a scene; its build index is the order of registration.</summary>
		public static void RegisterScene(string name, Action build) { s_Scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		/// <summary>Registers what a build's Resources folder holds under this path.</summary>
		public static void RegisterResource(string path, Object asset) { s_Resources[path] = asset; }
		/// <summary>A prefab: an object that is not in any scene and runs no callbacks until instantiated.</summary>
		public static GameObject Prefab(string name, Transform parent = null)
		{
			var go = new GameObject(name, true);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		internal static string SceneName(int index) { return index >= 0 && index < s_Scenes.Count ? s_Scenes[index].Key : null; }
		internal static int SceneIndex(string name) { return s_Scenes.FindIndex(s => s.Key == name); }
		internal static AsyncOperation QueueLoad(int index, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			if (index < 0 || index >= s_Scenes.Count) { Debug.LogError("Scene " + index + " couldn't be loaded: no builder registered"); return op; }
			s_PendingLoads.Add(new PendingLoad { index = index, mode = mode, operation = op });
			return op;
		}
		internal static Object LoadResource(string path) { return s_Resources.TryGetValue(path, out Object o) ? o : null; }
		internal static IEnumerable<Object> LoadResources(string path)
		{
			string prefix = path.Length == 0 ? "" : path.TrimEnd('/') + "/";
			return s_Resources.Where(r => r.Key.StartsWith(prefix) || r.Key == path).Select(r => r.Value);
		}

		// ---- input ---------------------------------------------------------------------------

		public static void MouseDown(Vector3 position, int button = 0)
		{
			Input.mousePosition = position;
			Input.s_Buttons.Add(button);
			Input.s_ButtonsDown.Add(button);
		}
		public static void MouseMove(Vector3 position) { Input.mousePosition = position; }
		public static void MouseUp(int button = 0)
		{
			Input.s_Buttons.Remove(button);
			Input.s_ButtonsUp.Add(button);
		}
		public static void KeyDown(KeyCode key) { Input.s_Keys.Add(key); Input.s_KeysDown.Add(key); }
		public static void KeyUp(KeyCode key) { Input.s_Keys.Remove(key); }
		public static void SetAxis(string name, float value) { Input.s_Axes[name] = value; }
		public static void SetTouches(params Touch[] touches) { Input.s_Touches = touches; }
		/// <summary>What NGUI does on a click: sends OnClick to the object.</summary>
		public static void Click(GameObject go) { go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver); }
		public static void Click(Component c) { Click(c.gameObject); }

		// ---- frames --------------------------------------------------------------------------

		/// <summary>One frame: scene loads, Starts, FixedUpdates, Updates, coroutines and invokes,
		/// LateUpdates, end-of-frame coroutines, then the destroys that are due.</summary>
		public static void Step(float deltaTime = 1f / 60f)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.unscaledTime += deltaTime;
			Time.realtimeSinceStartup += deltaTime;

			ProcessLoads();
			RunStarts();
			s_FixedAccumulator += Time.deltaTime;
			// FixedUpdate catch-up stops after 10 steps a frame here, and any leftover time stays
			// in the accumulator for later frames; Unity instead limits catch-up by clamping the
			// frame's delta to Time.maximumDeltaTime.
			for (int i = 0; i < 10 && Time.fixedDeltaTime > 0f && s_FixedAccumulator >= Time.fixedDeltaTime; i++) {
				s_FixedAccumulator -= Time.fixedDeltaTime;
				float dt = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				CallAll("FixedUpdate");
				Time.deltaTime = dt;
			}
			CallAll("Update");
			RunInvokes();
			RunCoroutines();
			CallAll("LateUpdate");
			// End-of-frame coroutines resume right after the LateUpdate pass because nothing is
			// rendered here; Unity resumes WaitForEndOfFrame only after the frame has been
			// rendered.
			s_EndOfFramePhase = true;
			RunCoroutines();
			s_EndOfFramePhase = false;
			ProcessDestroys();
			Input.EndFrame();
		}

		/// <summary>Runs frames of the given length for this many seconds of unscaled time.</summary>
		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			for (float t = 0f; t < seconds - 1E-05f; t += deltaTime) Step(deltaTime);
		}

		/// <summary>Runs frames until the condition holds or the time is up; says whether it held.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds = 60f, float deltaTime = 1f / 60f)
		{
			for (float t = 0f; t < maxSeconds; t += deltaTime) {
				if (condition()) return true;
				Step(deltaTime);
			}
			return condition();
		}

		/// <summary>Clears every object, scene, resource, static scene state, PlayerPrefs and the clock.</summary>
		public static void Reset()
		{
			foreach (GameObject g in s_Live) { g.m_Destroyed = true; foreach (Component c in g.m_Components) c.m_Destroyed = true; }
			s_Live.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_Destroys.Clear();
			s_Scenes.Clear(); s_PendingLoads.Clear(); s_Resources.Clear();
			Errors.Clear(); Log.Clear(); OpenedUrls.Clear();
			s_LoadingScene = 0; s_FixedAccumulator = 0f;
			PlayerPrefs.DeleteAll();
			Time.Reset();
			Input.Reset();
			Random.InitState(0);
			Screen.width = 1080; Screen.height = 1920;
			Application.systemLanguage = SystemLanguage.English;
			AudioListener.volume = 1f;
			RenderSettings.skybox = null;
			SceneManager.ClearEvents();
			ClearStaticSceneState();
		}

		/// <summary>Static fields that hold scene objects or event handlers (singletons, static events).</summary>
		static void ClearStaticSceneState()
		{
			foreach (Type t in typeof(Host).Assembly.GetTypes()) {
				if (t.IsGenericTypeDefinition) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsLiteral) continue;
					if (typeof(Object).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
				}
			}
		}

		// ---- objects and life cycle ------------------------------------------------------------

		internal static void Register(GameObject g)
		{
			g.m_SceneHandle = s_LoadingScene;
			s_Live.Add(g);
		}
		internal static GameObject[] LiveObjects() { return s_Live.Where(g => !g.m_Destroyed).ToArray(); }

		static void Each(GameObject g, Action<GameObject> action)
		{
			action(g);
			foreach (Transform c in g.transform.m_Children.ToArray()) Each(c.gameObject, action);
		}

		internal static void AdoptClone(GameObject root)
		{
			Transform p = root.transform.parent;
			if (!root.m_IsAsset || (p != null && p.gameObject.m_IsAsset)) return;
			Each(root, g => { g.m_IsAsset = false; Register(g); });
			if (!Building) Activate(root);
		}

		internal static void Reparented(GameObject g, bool wasActive)
		{
			Transform p = g.transform.parent;
			if (p != null && p.gameObject.m_IsAsset && !g.m_IsAsset) {
				if (wasActive) Deactivate(g);
				Each(g, x => { x.m_IsAsset = true; s_Live.Remove(x); });
				return;
			}
			if (g.m_IsAsset) {
				if (p != null && !p.gameObject.m_IsAsset) AdoptClone(g);
				return;
			}
			bool now = g.activeInHierarchy;
			if (Building) return;
			if (now && !wasActive) Activate(g);
			else if (!now && wasActive) Deactivate(g);
		}

		internal static void Awaken(Behaviour b)
		{
			if (Building) return;
			if (!b.m_Awoken) { b.m_Awoken = true; CallIfAny(b, "Awake"); }
			if (b.enabled && !b.m_OnEnableCalled && !b.m_Destroyed && b.gameObject.activeInHierarchy) {
				b.m_OnEnableCalled = true;
				CallIfAny(b, "OnEnable");
			}
		}

		internal static void Activate(GameObject g)
		{
			if (Building || g.m_Destroyed || !g.activeInHierarchy) return;
			foreach (Component c in g.m_Components.ToArray())
				if (c is Behaviour b && !c.m_Destroyed && g.activeInHierarchy) Awaken(b);
			foreach (Transform child in g.transform.m_Children.ToArray()) Activate(child.gameObject);
		}

		internal static void Deactivate(GameObject g)
		{
			if (Building) return;
			foreach (Component c in g.m_Components.ToArray())
				if (c is Behaviour b) DisableBehaviour(b);
			foreach (Transform child in g.transform.m_Children.ToArray())
				if (child.gameObject.m_ActiveSelf) Deactivate(child.gameObject);
		}

		internal static void EnableBehaviour(Behaviour b) { Awaken(b); }

		internal static void DisableBehaviour(Behaviour b)
		{
			if (b.m_OnEnableCalled) {
				b.m_OnEnableCalled = false;
				CallIfAny(b, "OnDisable");
			}
			if (b is MonoBehaviour m && !b.gameObject.activeInHierarchy) StopCoroutines(m, c => true);
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 5; pass++) {
				bool any = false;
				foreach (GameObject g in LiveObjects()) {
					foreach (Component c in g.m_Components.ToArray()) {
						if (c is Behaviour b && !b.m_Started && b.m_Awoken && b.enabled && !b.m_Destroyed && g.activeInHierarchy) {
							b.m_Started = true;
							any = true;
							CallIfAny(b, "Start");
						}
					}
				}
				if (!any) break;
			}
		}

		static void CallAll(string method)
		{
			foreach (GameObject g in LiveObjects()) {
				foreach (Component c in g.m_Components.ToArray()) {
					if (c is Behaviour b && b.m_Started && b.enabled && !b.m_Destroyed && g.activeInHierarchy && !g.m_Destroyed)
						CallIfAny(b, method);
				}
			}
		}

		static void CallIfAny(Component c, string method)
		{
			MethodInfo m = FindMethod(c.GetType(), method, 0);
			if (m != null) Call(c, m, null);
		}

		/// <summary>Finds a method by name and parameter count on the type or its bases, public or private.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			string key = type.FullName + "." + name + "/" + parameters;
			if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition);
				if (found != null) break;
			}
			return s_Methods[key] = found;
		}

		internal static object Call(Component c, MethodInfo m, object[] args)
		{
			try {
				object r = m.Invoke(c, args);
				// An IEnumerator Start runs as a coroutine, as in Unity, but an IEnumerator Awake
				// or OnEnable also runs as one here, where Unity cannot run those messages as
				// coroutines.
				if (r is IEnumerator e && c is MonoBehaviour mb && m.ReturnType == typeof(IEnumerator)
					&& (m.Name == "Start" || m.Name == "Awake" || m.Name == "OnEnable")) StartCoroutine(mb, e, m.Name);
				return r;
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void ProcessDestroys()
		{
			foreach (var d in s_Destroys.ToArray()) {
				if (d.Value > Time.time + 1E-05f) continue;
				s_Destroys.Remove(d);
				DestroyNow(d.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
			if (obj is GameObject g) {
				if (g.activeInHierarchy && !g.m_IsAsset) Deactivate(g);
				DestroyTree(g);
				g.transform.m_Parent?.m_Children.Remove(g.transform);
				g.transform.m_Parent = null;
			} else if (obj is Transform t) {
				// Destroying a Transform destroys its whole game object in this stub; Unity
				// refuses it, logs an error and leaves the object in place.
				DestroyNow(t.gameObject);
			} else if (obj is Component c) {
				if (c is Behaviour b) {
					DisableBehaviour(b);
					if (b.m_Awoken) CallIfAny(b, "OnDestroy");
					if (b is MonoBehaviour m) { StopCoroutines(m, x => true); CancelInvoke(m); }
				}
				c.gameObject.m_Components.Remove(c);
				c.m_Destroyed = true;
			} else {
				obj.m_Destroyed = true;
			}
		}

		static void DestroyTree(GameObject g)
		{
			foreach (Component c in g.m_Components.ToArray()) {
				if (c is Behaviour b && b.m_Awoken) CallIfAny(b, "OnDestroy");
				if (c is MonoBehaviour m) { StopCoroutines(m, x => true); CancelInvoke(m); }
			}
			foreach (Transform child in g.transform.m_Children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in g.m_Components) c.m_Destroyed = true;
			g.m_Destroyed = true;
			s_Live.Remove(g);
		}

		static void ProcessLoads()
		{
			while (s_PendingLoads.Count > 0) {
				var load = s_PendingLoads[0];
				s_PendingLoads.RemoveAt(0);
				if (load.mode == LoadSceneMode.Single) {
					foreach (GameObject g in LiveObjects())
						if (g.transform.parent == null && !g.m_DontDestroyOnLoad) DestroyNow(g);
				}
				s_LoadingScene = load.index + 1;
				try { s_Scenes[load.index].Value(); }
				finally { s_LoadingScene = 0; }
				foreach (GameObject g in LiveObjects())
					if (g.m_SceneHandle == load.index + 1 && (g.transform.parent == null || g.transform.parent.gameObject.m_SceneHandle != g.m_SceneHandle)) Activate(g);
				load.operation.isDone = true;
				SceneManager.RaiseSceneLoaded(new Scene(load.index + 1), load.mode);
			}
		}

		// ---- coroutines and invokes ------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { m_Owner = owner, m_MethodName = methodName };
			c.m_Stack.Push(routine);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine c in s_Coroutines.ToArray()) {
				if (c.m_Owner == (object)owner && match(c)) { c.m_Done = true; s_Coroutines.Remove(c); }
			}
		}

		static void Advance(Coroutine c)
		{
			while (!c.m_Done) {
				if (c.m_Stack.Count == 0) { c.m_Done = true; s_Coroutines.Remove(c); return; }
				IEnumerator top = c.m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.m_Done = true; s_Coroutines.Remove(c); return; }
				if (c.m_Done) return;
				if (!more) { c.m_Stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
				c.m_Wait = y;
				c.m_MinFrame = Time.frameCount + 1;
				if (y is WaitForEndOfFrame) c.m_MinFrame = s_EndOfFramePhase ? Time.frameCount + 1 : Time.frameCount;
				if (y is WaitForSeconds ws) c.m_ResumeAt = Time.time + ws.m_Seconds;
				if (y is WaitForSecondsRealtime wr) c.m_ResumeAt = Time.realtimeSinceStartup + wr.m_Seconds;
				return;
			}
		}

		static bool Ready(Coroutine c)
		{
			if (c.m_Done || Time.frameCount < c.m_MinFrame) return false;
			object w = c.m_Wait;
			if (w is WaitForEndOfFrame) return s_EndOfFramePhase;
			if (s_EndOfFramePhase) return false;
			if (w is WaitForSeconds) return Time.time + 1E-05f >= c.m_ResumeAt;
			if (w is WaitForSecondsRealtime) return Time.realtimeSinceStartup + 1E-05f >= c.m_ResumeAt;
			if (w is Coroutine other) return other.m_Done;
			if (w is AsyncOperation op) return op.isDone;
			// WaitForFixedUpdate has no case of its own, so it resumes in the next frame's
			// coroutine pass after Update; Unity resumes it right after the next FixedUpdate.
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (Ready(c)) Advance(c);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			s_Invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time });
		}
		internal static void CancelInvoke(MonoBehaviour owner)
		{
			s_Invokes.RemoveAll(i => i.owner == (object)owner);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry i in s_Invokes.ToArray()) {
				if (i.time > Time.time + 1E-05f || !s_Invokes.Contains(i)) continue;
				s_Invokes.Remove(i);
				if (i.owner.m_Destroyed) continue;
				MethodInfo m = FindMethod(i.owner.GetType(), i.method, 0);
				// A target method that cannot be found is skipped without a message here, while
				// Unity logs an error that the invoked method couldn't be called.
				if (m != null) Call(i.owner, m, null);
			}
		}

		sealed class PendingLoad
		{
			public int index;
			public LoadSceneMode mode;
			public AsyncOperation operation;
		}

		sealed class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal string m_MethodName;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal int m_MinFrame;
		internal float m_ResumeAt;
		internal bool m_Done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSecondsRealtime(float time) { m_Seconds = time; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress jumps straight from 0 to 1 in this stub; Unity reports intermediate values
		/// while a scene loads, reaching 0.9 before activation.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}
}
