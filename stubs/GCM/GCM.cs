// Stand-in for the GCM push plug-in (Google Cloud Messaging for Unity): Register makes a registration id from its input.
// The id is kept at once; the registered callback gets it on the next frame, as on a device.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class GCM
{
	static string registrationId;
	static Action<string> onError, onRegistered, onUnregistered;
	static Action<Dictionary<string, object>> onMessage;
	static Action<int> onDeleteMessages;

	static GCM()
	{
		EngineHost.Resetting += () => {
			registrationId = null;
			onError = null; onRegistered = null; onUnregistered = null; onMessage = null; onDeleteMessages = null;
		};
	}

	public static void Initialize() {}

	public static void SetErrorCallback(Action<string> callback) { onError = callback; }
	public static void SetMessageCallback(Action<Dictionary<string, object>> callback) { onMessage = callback; }
	public static void SetRegisteredCallback(Action<string> callback) { onRegistered = callback; }
	public static void SetUnregisteredCallback(Action<string> callback) { onUnregistered = callback; }
	public static void SetDeleteMessagesCallback(Action<int> callback) { onDeleteMessages = callback; }

	public static void Register(string[] senderIds)
	{
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(string.Join(",", senderIds) + "|" + SystemInfo.deviceUniqueIdentifier));
		string id = "gcm-" + Convert.ToHexString(hash, 0, 16).ToLowerInvariant();
		registrationId = id;
		EngineHost.Print("push registered " + id);
		Action<string> callback = onRegistered;
		EngineHost.Post(() => { if (callback != null) callback(id); });
	}

	public static string GetRegistrationId()
	{
		return registrationId;
	}
}
