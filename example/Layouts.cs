// The scene layouts the engine would load from the game's scene files: the objects each scene holds, with
// the components and widgets its scripts bind. Scenes whose scripts are not in this code (GameIntro, Loading,
// Ranking, MainGame) have none, so loading them is refused as the engine refuses a scene not in the build.
using UnityEngine;

public static class Layouts
{
	public const string FirstScene = "Splash";

	public static void Register()
	{
		EngineHost.RegisterScene(FirstScene, () => new GameObject("SplashManager").AddComponent<SplashManager>());
		EngineHost.RegisterScene("ManagerInitialize", ManagerInitialize);
		EngineHost.RegisterScene("Common Popup", CommonPopup);
		EngineHost.RegisterScene("MainTitle", MainTitle);
		EngineHost.RegisterScene("GameTutorial", GameTutorial);
		for (int level = 1; level <= Constants.MAX_CHARACTER_NUMBER; level++)
		{
			GameObject character = EngineHost.CreatePrefab("Char_1_" + level);
			character.AddComponent<MainCharacter>();
			EngineHost.RegisterResource("Prefabs/Character/Char_1_" + level, character);
		}
	}

	/// <summary>An object holding one component, shown or hidden.</summary>
	public static T Widget<T>(string name, bool active = true) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(active);
		return go.AddComponent<T>();
	}

	static void ManagerInitialize()
	{
		var managers = new GameObject("Managers");
		managers.AddComponent<KakaoManager>();
		managers.AddComponent<Managers>();
		new GameObject("ManagerInitializeManager").AddComponent<ManagerInitializeManager>();
	}

	static void CommonPopup()
	{
		PopupManager popup = new GameObject("UI_common_pop_up").AddComponent<PopupManager>();
		popup.loading = new GameObject("Loading");
		popup.loading.SetActive(false);
		popup.popupCommonOk = Widget<PopupCommonOk>("PopupCommonOk", false);
		popup.popupCommonOk.textLabel = popup.popupCommonOk.gameObject.AddComponent<UILabel>();
		popup.popupCommonOkCancel = Widget<PopupCommonOkCancel>("PopupCommonOkCancel", false);
		popup.popupCommonOkCancel.textLabel = popup.popupCommonOkCancel.gameObject.AddComponent<UILabel>();
	}

	static void MainTitle()
	{
		MainTitleUIManager title = new GameObject("MainTitle").AddComponent<MainTitleUIManager>();
		title.loadingPanel = new GameObject("LoadingPanel");
		title.loadingText = Widget<UILabel>("LoadingText");
		title.userInfomation = new GameObject("UserInfomation");
		title.playButton = new GameObject("PlayButton");
		title.connectButton = new GameObject("ConnectButton");
		title.hubButton = new GameObject("HubButton");
		title.info1 = Widget<UIToggle>("Info1");
		title.info2 = Widget<UIToggle>("Info2");
		title.attendanceUI = Widget<AttendanceUI>("Attendance", false);
		title.attendanceUI.dayLabel = title.attendanceUI.gameObject.AddComponent<UILabel>();
		title.popupNoticeImage = Widget<PopupNoticeImage>("PopupNotice", false);
		title.popupNoticeImage.imageLabel = title.popupNoticeImage.gameObject.AddComponent<UILabel>();
		title.popupBanner = Widget<PopupBanner>("PopupBanner", false);
		title.popupBanner.imageLabel = title.popupBanner.gameObject.AddComponent<UILabel>();
		title.popupNoticeFullImage = Widget<PopupNoticeFullImage>("PopupFullNotice", false);
		title.popupNoticeFullImage.imageLabel = title.popupNoticeFullImage.gameObject.AddComponent<UILabel>();
	}

	static void GameTutorial()
	{
		new GameObject("Main Camera").AddComponent<Camera>();
		TutorialManager tutorial = new GameObject("TutorialManager").AddComponent<TutorialManager>();
		tutorial.gameObject.AddComponent<DHCameraShake>();
		tutorial.pauseButton = Widget<UIButton>("PauseButton");
		tutorial.jumpButton = Widget<UIButton>("JumpButton");
		tutorial.fireButton = Widget<UIButton>("FireButton");
		tutorial.tutorialUI = EngineHost.CreatePrefab("GameUITutorial");
		tutorial.tutorialUI.AddComponent<GameUITutorial>().stepLabel = tutorial.tutorialUI.AddComponent<UILabel>();
	}
}
