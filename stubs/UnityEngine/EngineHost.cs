// Stand-in for the Unity engine's player loop (not a Unity API): the host part that loads scenes, calls the
// behaviours' life cycle, runs coroutines frame by frame and prints what the screen would show. Used by the
// example program and the tests; the game's code never calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameStep = 1f / 60f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Action> posted = new List<Action>();
		static readonly List<(string scene, bool additive, AsyncOperation op)> loads = new List<(string, bool, AsyncOperation)>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		internal static readonly List<WWW> requests = new List<WWW>();
		static List<MonoBehaviour> building;
		static int frame;

		/// <summary>Every line the screen shows; also written to standard output when Echo is on.</summary>
		public static readonly List<string> Lines = new List<string>();
		public static bool Echo = true;
		public static bool QuitRequested;
		public static event Action Resetting;

		public static void Print(string line)
		{
			lock (Lines) Lines.Add(line);
			if (Echo) Console.WriteLine(line);
		}

		public static void Post(Action action) { lock (posted) posted.Add(action); }
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
		internal static Object Load(string path) { return resources.TryGetValue(path, out Object o) ? o : null; }
		/// <summary>An object kept out of the scene (a prefab): no life cycle until it is instantiated.</summary>
		public static GameObject CreatePrefab(string name) { return new GameObject(name, true); }
		public static void PressKey(KeyCode key, bool down = true) { if (!down) keys.Remove(key); else if (keys.Add(key)) keysDown.Add(key); }
		/// <summary>The object of that name, shown or hidden (a shown one first): where the host's input lines go.</summary>
		public static GameObject Named(string name) { return objects.Where(go => !go.destroyed && go.name == name).OrderBy(go => !go.activeSelf).FirstOrDefault(); }

		/// <summary>Destroys every object and clears time, prefs, keys and the stand-ins' state.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList()) DestroyNow(go);
			objects.Clear(); coroutines.Clear(); loads.Clear(); keys.Clear(); keysDown.Clear(); Lines.Clear();
			lock (posted) posted.Clear();
			lock (requests) requests.Clear();
			Time.Reset();
			PlayerPrefs.Unload();
			Application.loadedLevelName = string.Empty;
			QuitRequested = false;
			Resetting?.Invoke();
		}

		public static void RunFrames(int count) { for (int i = 0; i < count; i++) Frame(); }

		/// <summary>Runs frames until no request, scene load, posted call or timed wait has been pending for ten
		/// frames in a row, or until maxSeconds of frames have run.</summary>
		public static void Settle(float maxSeconds = 10f)
		{
			int idle = 0;
			for (int i = 0; i < maxSeconds / FrameStep && idle < 10; i++)
			{
				Frame();
				bool busy;
				lock (requests) busy = requests.Count > 0;
				lock (posted) busy |= posted.Count > 0;
				busy |= loads.Count > 0 || coroutines.Any(c => !c.done && c.waiting != null);
				idle = busy ? 0 : idle + 1;
			}
		}

		public static void Frame()
		{
			frame++;
			// Requests in flight are awaited here, so each run takes the same frames whatever the network's speed.
			WWW[] inFlight;
			lock (requests) inFlight = requests.ToArray();
			foreach (WWW w in inFlight) w.Wait();
			lock (requests) requests.RemoveAll(w => w.isDone);

			List<Action> calls;
			lock (posted) { calls = posted.ToList(); posted.Clear(); }
			foreach (Action a in calls) Guard(a);

			// Scenes asked for since the last frame load before it starts.
			while (loads.Count > 0)
			{
				var (scene, additive, op) = loads[0];
				loads.RemoveAt(0);
				LoadNow(scene, additive);
				op.isDone = true;
			}

			foreach (MonoBehaviour mb in Live().Where(b => !b.started).ToList())
			{
				if (!Runs(mb) || mb.started) continue;
				mb.started = true;
				if (Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e);
			}
			foreach (MonoBehaviour mb in Live().Where(b => b.started).ToList())
				if (Runs(mb)) Call(mb, "Update");

			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done || co.frame == frame) continue;
				if (co.owner == null || !co.owner.gameObject.activeSelf) { co.done = true; continue; }
				if (Ready(co.waiting)) Step(co);
			}
			coroutines.RemoveAll(c => c.done);
			keysDown.Clear();

			Time.Advance(FrameStep);
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return objects.Where(go => !go.destroyed).SelectMany(go => go.components.OfType<MonoBehaviour>());
		}
		static bool Runs(MonoBehaviour mb) { return mb.awoken && mb.enabled && !mb.destroyed && mb.gameObject.activeSelf && !mb.gameObject.destroyed; }

		internal static AsyncOperation RequestLoad(string scene, bool additive)
		{
			var op = new AsyncOperation();
			if (!scenes.ContainsKey(scene))
			{
				Debug.LogError("Level '" + scene + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				op.isDone = true;
				return op;
			}
			loads.Add((scene, additive, op));
			return op;
		}

		static void LoadNow(string scene, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject go in objects.Where(o => !o.persistent).ToList()) DestroyNow(go);
				Application.loadedLevelName = scene;
			}
			Print("scene " + scene + " loaded");
			building = new List<MonoBehaviour>();
			try { scenes[scene](); }
			finally
			{
				List<MonoBehaviour> built = building;
				building = null;
				foreach (MonoBehaviour mb in built) Awaken(mb);
			}
		}

		internal static void Awaken(MonoBehaviour mb)
		{
			if (mb.gameObject.asset) return;
			if (building != null) { building.Add(mb); return; }
			if (!mb.gameObject.activeSelf) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeSelf) Call(mb, "OnEnable");
		}

		internal static Object Clone(Object original, Vector3? position)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return null;
			var copy = new GameObject(source.name + "(Clone)");
			copy.SetActiveQuiet(false);
			var map = new Dictionary<Object, Object> { { source, copy }, { source.transform, copy.transform } };
			foreach (Component c in source.components)
			{
				// MemberwiseClone copies every field of the component, private and unserialized
				// ones too, and the copy shares lists and arrays with the original, whereas
				// Unity's Instantiate copies only serialized fields and gives the clone its own
				// lists.
				var clone = (Component)c.ShallowCopy();
				clone.gameObject = copy;
				if (clone is MonoBehaviour mb) { mb.awoken = false; mb.started = false; }
				copy.components.Add(clone);
				map[c] = clone;
			}
			foreach (Component c in copy.components)
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
			if (position.HasValue) copy.transform.position = position.Value;
			copy.SetActiveQuiet(source.activeSelf);
			foreach (MonoBehaviour mb in copy.components.OfType<MonoBehaviour>().ToList()) Awaken(mb);
			return original is GameObject ? copy : map[original];
		}

		static void DestroyNow(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Component c in go.components.ToList()) Finish(c);
			go.destroyed = true;
			go.transform.destroyed = true;
			objects.Remove(go);
		}

		static void Finish(Component c)
		{
			if (c is MonoBehaviour mb && mb.awoken)
			{
				if (mb.enabled && mb.gameObject.activeSelf) Call(mb, "OnDisable");
				Call(mb, "OnDestroy");
			}
			c.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner)) co.done = true;
		}

		static bool Ready(object waiting)
		{
			switch (waiting)
			{
				case WaitForSeconds w: return Time.time >= w.until;
				case WWW w: return w.isDone;
				case AsyncOperation a: return a.isDone;
				case Coroutine c: return c.done;
				default: return true;
			}
		}

		// Runs the coroutine to its next yield; a nested IEnumerator runs inside it. An exception ends it.
		static void Step(Coroutine co)
		{
			co.frame = frame;
			co.waiting = null;
			while (!co.done && co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { LogException(e); co.done = true; return; }
				if (co.done) return;
				if (!moved) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (y is WaitForSeconds w) w.until = Time.time + w.seconds;
				co.waiting = y;
				return;
			}
			co.done = true;
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			var key = (type, name, parameters);
			if (methods.TryGetValue(key, out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
			return methods[key] = m;
		}

		/// <summary>Calls a life-cycle or message method by name, if the behaviour has one.</summary>
		public static object Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
			return m == null ? null : Invoke(mb, m, args.Length == 0 ? null : args);
		}

		internal static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
		}

		static void Guard(Action a)
		{
			try { a(); } catch (Exception e) { LogException(e); }
		}

		// As the engine does: the exception is logged and the frame loop goes on.
		static void LogException(Exception e) { Print(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal object waiting;
		internal bool done;
		internal int frame;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		internal float until;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
