// Stand-in for the social sign-in SDK (Facebook's part): init, signed-in state, login, my profile, my friends.
// Login signs in the device account that the setting SIGNIN_ACCOUNT names ("id", "id:Nickname" or
// "id:Nickname:friend1,friend2"), signed in from the SDK's init on; with none a login answers cancelled. Answers arrive on the next frame, as on a device.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public static class FB
	{
		static string userId;
		static string userName;
		static List<string> friendIds;

		static FB()
		{
			EngineHost.Resetting += () => { userId = null; userName = null; friendIds = null; };
		}

		public static bool IsLoggedIn { get { return userId != null; } }

		// The device's account, when the setting names one, is signed in from the start.
		public static void Init(Action onInit)
		{
			SignIn();
			EngineHost.Post(onInit);
		}

		public static void Login(Action<bool> result)
		{
			SignIn();
			bool signedIn = IsLoggedIn;
			EngineHost.Post(() => result(signedIn));
		}

		static void SignIn()
		{
			string account = Environment.GetEnvironmentVariable("SIGNIN_ACCOUNT");
			if (string.IsNullOrEmpty(account)) return;
			string[] parts = account.Split(':');
			userId = parts[0];
			userName = parts.Length > 1 ? parts[1] : string.Empty;
			friendIds = new List<string>();
			if (parts.Length > 2)
			{
				foreach (string id in parts[2].Split(','))
					if (id.Length > 0) friendIds.Add(id);
			}
		}

		public static void Me(Action<string, string> result)
		{
			string id = userId ?? string.Empty;
			string name = userName ?? string.Empty;
			EngineHost.Post(() => result(id, name));
		}

		public static void Friends(Action<List<string>> result)
		{
			List<string> ids = friendIds == null ? new List<string>() : new List<string>(friendIds);
			EngineHost.Post(() => result(ids));
		}
	}
}
