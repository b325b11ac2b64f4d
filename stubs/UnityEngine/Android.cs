// Stand-in for the device behind the Unity engine's Android bridge (AndroidJavaClass, AndroidJavaObject,
// AndroidJNI). The current activity answers GetNativeCountryCode with this machine's region; its T store
// payment calls answer unpaid.
using System;
using System.Globalization;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		// The T store SDK's code for a payment that did not go through.
		const int Unpaid = -1;
		readonly string className;

		public AndroidJavaObject(string className) { this.className = className; }

		public T Call<T>(string methodName, params object[] args)
		{
			object result;
			switch (methodName)
			{
				case "GetNativeCountryCode":
					string region = RegionInfo.CurrentRegion.TwoLetterISORegionName;
					result = region == "IV" ? "US" : region;
					break;
				case "PaymentRequest":
				case "CommandRequest":
					EngineHost.Print("tstore " + methodName + " " + string.Join(" ", args) + ": unpaid");
					result = Unpaid;
					break;
				default:
					throw new InvalidOperationException("No method " + methodName + " on " + className);
			}
			return (T)result;
		}

		public override string ToString() { return className; }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
		public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
		{
			return (T)new AndroidJavaObject(fieldName);
		}
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return 0; }
	}
}
