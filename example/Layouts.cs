// The scene layouts the engine would load from the game's scene files: the objects each scene holds, with
// the components and widgets its scripts bind. Scenes whose scripts are not in this code (GameIntro, Loading,
// Ranking, MainGame) have none, so loading them is refused as the engine refuses a scene not in the build.
using UnityEngine;

public static class Layouts
{
	/// <summary>
	/// Program loads this scene when it is given no argument, and Register binds it to a layout
	/// with one object carrying SplashManager.
	/// </summary>
	public const string FirstScene = "Splash";

	/// <summary>
	/// Every scene name and character prefab must be registered here before Application.LoadLevel
	/// runs, since loading an unregistered name is refused.
	/// </summary>
	public static void Register()
	{
		EngineHost.RegisterScene(FirstScene, () => new GameObject("SplashManager").AddComponent<SplashManager>());
		EngineHost.RegisterScene("ManagerInitialize", ManagerInitialize);
		EngineHost.RegisterScene("Common Popup", CommonPopup);
		EngineHost.RegisterScene("MainTitle", MainTitle);
		EngineHost.RegisterScene("GameTutorial", GameTutorial);
		// The bounds are inclusive: a maximum of 3 would register Char_1_1, Char_1_2 and Char_1_3,
		// and a maximum below 1 registers none.
		for (int level = 1; level <= Constants.MAX_CHARACTER_NUMBER; level++)
		{
			GameObject character = EngineHost.CreatePrefab("Char_1_" + level);
			character.AddComponent<MainCharacter>();
			// The resource path ends in the same name the prefab was created with, so a load of
			// Prefabs/Character/Char_1_2 returns the object named Char_1_2, which carries
			// MainCharacter.
			EngineHost.RegisterResource("Prefabs/Character/Char_1_" + level, character);
		}
	}

	/// <summary>An object holding one component, shown or hidden.</summary>
	public static T Widget<T>(string name, bool active = true) where T : Component
	{
		// The object's state is set before the component is added, so a hidden widget's component
		// starts out on an inactive object.
		var go = new GameObject(name);
		go.SetActive(active);
		return go.AddComponent<T>();
	}

	static void ManagerInitialize()
	{
		// The Managers object is built before ManagerInitializeManager exists.
		ManagersObject();
		new GameObject("ManagerInitializeManager").AddComponent<ManagerInitializeManager>();
	}

	/// <summary>The Managers object with KakaoManager beside the components it requires.</summary>
	public static void ManagersObject()
	{
		var managers = new GameObject("Managers");
		// KakaoManager is added before Managers, so it is already on the object when Managers is
		// added beside it.
		managers.AddComponent<KakaoManager>();
		managers.AddComponent<Managers>();
	}

	static void CommonPopup()
	{
		PopupManager popup = new GameObject("UI_common_pop_up").AddComponent<PopupManager>();
		popup.loading = new GameObject("Loading");
		popup.loading.SetActive(false);
		popup.popupCommonOk = Widget<PopupCommonOk>("PopupCommonOk", false);
		// The label sits on the popup's own object, so Show writes the text and then activates
		// that same object.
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
		// The four popups start hidden. Each one gets an imageLabel on its own object, into which
		// Show writes the image URL. PopupBanner inherits that field from PopupNoticeImage.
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
		// StartTutorial writes each step's language text into this label, which sits on the same
		// prefab object as GameUITutorial.
		tutorial.tutorialUI.AddComponent<GameUITutorial>().stepLabel = tutorial.tutorialUI.AddComponent<UILabel>();
	}

	/// <summary>Labels named prefix0, prefix1, ...</summary>
	static UILabel[] Labels(string prefix, int count)
	{
		var labels = new UILabel[count];
		// Labels("TabLabel", 3) yields TabLabel0, TabLabel1 and TabLabel2, all shown. A count of 0
		// yields an empty array.
		for (int i = 0; i < count; i++) labels[i] = Widget<UILabel>(prefix + i);
		return labels;
	}

	static GameObject[] Objects(string prefix, int count)
	{
		var objects = new GameObject[count];
		// These are bare objects with no component, used only to be shown or hidden.
		for (int i = 0; i < count; i++) objects[i] = new GameObject(prefix + i);
		return objects;
	}

	/// <summary>The shop with its jewel, coin and free-charge tabs, as the lobby (not in this code) holds it;
	/// the free-charge tab is the Tnk reward's object. OpenShop opens it.</summary>
	public static ShopMainManager Shop()
	{
		var go = new GameObject("Shop");
		// The shop stays inactive while its references are filled and is activated at the end. Its
		// component therefore sees a complete layout once the object is shown.
		go.SetActive(false);
		ShopMainManager shop = go.AddComponent<ShopMainManager>();
		shop.shopAnchor = go.AddComponent<UIAnchor>();
		shop.uiCamera = new GameObject("ShopCamera");
		shop.tap3TopButtonSelectedList = Objects("TabSelected", 3);
		shop.tap3TopButtonList = Objects("Tab", 3);
		// The order is fixed: jewel at 0, coin at 1 and the TnkManager object at 2, and the code
		// below reads TnkManager back from index 2.
		shop.shopRootList = new[] { Widget<ShopJewelManager>("ShopJewel").gameObject, Widget<ShopCoinManager>("ShopCoin").gameObject,
			Widget<TnkManager>("TnkManager").gameObject };
		shop.topLabelSelectedList = Labels("TabSelectedLabel", 3);
		shop.topLabelButtonList = Labels("TabLabel", 3);
		shop.coinLabel = Widget<UILabel>("Coin");
		shop.jewelLabel = Widget<UILabel>("Jewel");
		shop.localization_ShopTitleSprite = Widget<UISprite>("ShopTitle");
		shop.localization_onoffTabLabelList = Labels("TabName", 12);
		shop.localization_JewelBonusLabelList = Labels("JewelBonusName", 6);
		shop.localization_CoinBonusLabelList = Labels("CoinBonusName", 6);
		shop.localization_coinLabelList = Labels("CoinName", 6);
		shop.localization_JewelLabelList = Labels("JewelName", 6);
		shop.jewelBaseLabelList = Labels("JewelBase", 6);
		shop.jewelBonusLabelList = Labels("JewelBonus", 6);
		shop.jewelPriceLabelList = Labels("JewelPrice", 6);
		shop.coinBaseLabelList = Labels("CoinBase", 6);
		shop.coinBonusLabelList = Labels("CoinBonus", 6);
		shop.coinPriceLabelList = Labels("CoinPrice", 6);
		TnkManager tnk = shop.shopRootList[2].GetComponent<TnkManager>();
		tnk.coinLabel = Widget<UILabel>("TnkCoin");
		tnk.jewelLabel = Widget<UILabel>("TnkJewel");
		tnk.boxLabel = Widget<UILabel>("TnkBox");
		tnk.pointLabel = Widget<UILabel>("TnkPoint");
		go.SetActive(true);
		return shop;
	}

	/// <summary>Opens the shop as the lobby would: its Popup handed in, then SetDisplay.</summary>
	public static ShopMainManager OpenShop()
	{
		// Popup is handed in before SetDisplay. Program calls this only once the boot has reached
		// MainTitle, which is when Managers.Popup is read.
		ShopMainManager shop = Shop();
		shop.Popup = Managers.Popup;
		shop.SetDisplay();
		return shop;
	}
}
