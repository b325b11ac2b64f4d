// Stand-in for the Unity engine (UnityEngine): application, time, input, screen, logging, device info,
// resources and small value types. Only the members the game calls.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { Android }
	public enum KeyCode { None, Escape }

	public static class Application
	{
		/// <summary>
		/// platform always answers Android in this stub, unlike Unity, which reports the platform
		/// the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate = -1;
		public static string loadedLevelName { get; internal set; } = string.Empty;
		public static void LoadLevel(string name) { EngineHost.RequestLoad(name, false); }
		public static void LoadLevelAdditive(string name) { EngineHost.RequestLoad(name, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return EngineHost.RequestLoad(name, false); }
		public static void OpenURL(string url) { EngineHost.Print("open url " + url); }
		public static void Quit() { EngineHost.Print("application quit"); EngineHost.QuitRequested = true; }
	}

	public static class Screen
	{
		public static bool fullScreen;
	}

	public static class Input
	{
		/// <summary>The key went down since the last frame.</summary>
		public static bool GetKeyDown(KeyCode key) { return EngineHost.keysDown.Contains(key); }
	}

	/// <summary>Game time advances by a fixed step each frame, scaled by timeScale.</summary>
	public static class Time
	{
		public static float timeScale = 1f;
		public static float time { get; private set; }
		/// <summary>
		/// deltaTime is the fixed FrameStep times timeScale here, whereas Unity measures the real
		/// length of the last frame; smoothDeltaTime below is this same value, with no smoothing.
		/// </summary>
		public static float deltaTime { get { return EngineHost.FrameStep * timeScale; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		internal static void Advance(float step) { time += step * timeScale; }
		internal static void Reset() { time = 0; timeScale = 1f; }
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Print("log: " + (message ?? "Null")); }
		public static void LogError(object message) { EngineHost.Print("error: " + (message ?? "Null")); }
	}

	/// <summary>Values of this machine.</summary>
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
		}
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
		public static string deviceModel { get { return Environment.MachineName; } }
	}

	public static class Resources
	{
		public static Object Load(string path) { return EngineHost.Load(path); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public static Quaternion identity { get { return new Quaternion { w = 1f }; } }
	}
}
