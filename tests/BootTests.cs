/*
 * Boots the game through Session and checks the recorded output lines, PlayerPrefs and scene
 * state. A first launch heads for the intro and a later launch reaches the title. On the title the
 * back key asks to quit.
 */
using System;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void FirstLaunchGoesToTheIntroAndLaterOnesToTheTitle()
	{
		using (var session = new Session())
		{
			session.Boot(returning: false);
			Assert.True(Session.Saw("push registered " + GCM.GetRegistrationId()));
			Assert.True(Session.Index("scene ManagerInitialize loaded") < Session.Index("scene Common Popup loaded"));
			Assert.True(Managers.UserData.IsGameLoad);
			Assert.NotNull(GameObject.Find("UI_common_pop_up"));
			Assert.True(Session.Saw("error: Level 'GameIntro' (-1) couldn't be loaded because it has not been added to the build settings."));
			Assert.Equal(1, PlayerPrefs.GetInt("GameIntro"));

			// Clearing the lines lets the checks below see only the second boot, which now has
			// GameIntro at 1 and loads the title.
			EngineHost.Lines.Clear();
			Application.LoadLevel(Layouts.FirstScene);
			EngineHost.Settle();
			Assert.True(Session.Saw("scene MainTitle loaded"));
			Assert.Equal("MainTitle", Application.loadedLevelName);
		}
	}

	[Fact]
	public void BackKeyOnTheTitleAsksToQuitAndPauseBeforeLoadShowsInvalidGame()
	{
		using (var session = new Session().Boot())
		{
			EngineHost.PressKey(KeyCode.Escape);
			EngineHost.Frame();
			EngineHost.PressKey(KeyCode.Escape, false);
			Assert.True(Session.Saw("label PopupCommonOkCancel: " + Session.Text("Popup.Quit")));
			session.Tap("PopupCommonOkCancel", "OnClickOk");
			Assert.True(EngineHost.QuitRequested);

			// With IsGameLoad false, a pause message sent to Managers is expected to show the
			// invalid game popup.
			Managers.UserData.IsGameLoad = false;
			session.Tap("Managers", "OnApplicationPause", "true");
			Assert.True(Session.Saw(Session.Popup("Popup.invalidGame")));
		}
	}
}
