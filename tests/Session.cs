using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One run of the game as the example hosts it: a fresh engine, the game server stand-in on a loopback
/// port, the example's scene layouts, and a listener for ConnectDataManager's results.
/// </summary>
public sealed class Session : IDisposable
{
	public readonly Stubs.GameServer Server = new Stubs.GameServer();

	public Session(string account = null)
	{
		EngineHost.Echo = false;
		EngineHost.Reset();
		KakaoMyInfo.Instance.myInfo = new KakaoMyInfo.MyInfo();
		Server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Url);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", null);
		Environment.SetEnvironmentVariable("SIGNIN_ACCOUNT", account);
		Layouts.Register();
	}

	/// <summary>Boots from the first scene; a returning player (intro seen) reaches the title.</summary>
	public Session Boot(bool returning = true)
	{
		if (returning) PlayerPrefs.SetInt("GameIntro", 1);
		Application.LoadLevel(Layouts.FirstScene);
		EngineHost.Settle();
		return this;
	}

	public void Tap(string objectName, string method, string argument = null)
	{
		GameObject.Find(objectName).SendMessage(method, argument);
		EngineHost.Settle();
	}

	public static bool Saw(string line) { return EngineHost.Lines.Contains(line); }
	public static int Index(string line) { return EngineHost.Lines.IndexOf(line); }
	public static string Text(string key) { return Managers.Language.GetTextValue(key); }
	/// <summary>The line a common popup shows for this text key.</summary>
	public static string Popup(string key, string detail = null) { return "label PopupCommonOk: " + Text(key) + (detail == null ? "" : " " + detail); }

	/// <summary>Runs single frames until the line shows (bounded).</summary>
	public static void RunUntil(string line)
	{
		for (int i = 0; i < 600 && !Saw(line); i++) EngineHost.Frame();
	}

	public void Dispose() { Server.Dispose(); }
}

/// <summary>Records what ConnectDataManager reports, as a screen that set its delegate would.</summary>
public class Listener : ConnectDelegate
{
	public readonly List<string> Results = new List<string>();
	public static Listener Attach()
	{
		Listener listener = new GameObject("Listener").AddComponent<Listener>();
		listener.setConnectDelegate(Managers.ConnectData);
		return listener;
	}
	protected override void DataStreamManagerEventMethod(string sendMode, int state) { Results.Add(sendMode + " " + state); }
	protected override void DataStreamManagerErrorEventMethod(string sendMode, int state) { Results.Add(sendMode + " error " + state); }
	protected override void DataStreamIAPManagerEventMethod(string sendMode, int state) { Results.Add(sendMode + " iap " + state); }
	protected override void DataStreamIAPManageErrorEventMethod(string sendMode, int state, GooglePurchase purchase) { Results.Add(sendMode + " iap error " + state); }
}

/// <summary>Passes every request on to the server and spoils the checksum of its answer, as a tampered line would.</summary>
public sealed class TamperingProxy : IDisposable
{
	readonly System.Net.HttpListener listener = new System.Net.HttpListener();
	readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
	public readonly string Url;

	public TamperingProxy(string target)
	{
		var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		Url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		listener.Prefixes.Add(Url + "/");
		listener.Start();
		System.Threading.Tasks.Task.Run(async () => {
			while (listener.IsListening)
			{
				System.Net.HttpListenerContext context;
				try { context = await listener.GetContextAsync(); } catch { return; }
				string body = new System.IO.StreamReader(context.Request.InputStream).ReadToEnd();
				var content = new System.Net.Http.StringContent(body, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
				string answer = await (await client.PostAsync(target + context.Request.Url.PathAndQuery, content)).Content.ReadAsStringAsync();
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes(System.Text.RegularExpressions.Regex.Replace(answer, "\"check\":\"\\w*\"", "\"check\":\"0\""));
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		});
	}

	public void Dispose() { listener.Close(); }
}
