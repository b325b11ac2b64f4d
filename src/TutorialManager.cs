/*
 * Runs the tutorial scene: it reads the player's character and weapon from user data, spawns the
 * matching character prefab, and starts the tutorial UI, whose completion callback picks the next
 * scene. Game flow is a small state machine in which each state is a coroutine named exactly like
 * its GameState value. A state coroutine waits while gameState is unchanged and then starts the
 * coroutine named after the new value. Ready and StartWithItem advance on their own to Playing,
 * and GameOver starts no further state.
 */
using UnityEngine;
using System.Collections;

public class TutorialManager : PopupDelegate {
	//==============================================================================
	// Game State
	//==============================================================================
	public enum GameState { Initialize, Ready, StartWithItem, Playing, ReviveReady, Restart, FinalBlast, GameOver }
	[HideInInspector]
	public GameState gameState;

	//==============================================================================
	// Private & Public Fields
	//==============================================================================
	
	public GameObject tutorialUI;
	private GameUITutorial gameUITutorial;

	// UI
	public UIButton pauseButton, jumpButton, fireButton;

	// Setting Value
	private float gameSpeed = 1.8f;
	private float gameSpeedUpSeconds = 15f;
	private float gameSpeedUpIncrease = 0.2f;
	private float gameSpeedMax = 3f;
	private float boosterSpeed = 5f;
	private float characterPositionX = .2f;
	private float characterPositionY = .32f;
	private int characterNum = 1;
	private int characterLevel = 2;
	private int weaponNum;
	private float weaponDelay = .5f;
	private float weaponDemage = 20f;
	private float bulletSpeed = 3f;
	private int[] weaponDamageList = new int[7]{ 100, 100, 100, 100, 100, 100, 100  };
	private int weaponLevel =1;

	
	//캐릭터 레벨에 따른 체력 MAX값
	private float characterMaxHealth = 200f;
	private float characterCurrentHealth;
		
	// Trap Control
	private int stageLevel = 1;
	
	private float[] trapScore = new float[8] { 25f, 100f, 100f, 50f, 200f, 150f, 300f, 200f };
	private float[] enemyScore = new float[3] { 100f, 200f, 500f };
	private float[] bossScore = new float[3] { 2000f, 2500f, 3000f };
	
	// Others
	private bool isGameOver = false;
	private bool isBooster = false;
	
	// Main Character
	private GameObject mainCharacterObject;
	private GameObject mainCharacterResource;
	
	// ScreenSize
	private float screenSizeWidth;
	private float screenSizeHeight;

	// MainCharacter Script
	private MainCharacter mainCharacter;
	
	// Coin
	private int coin;
	private int distance;
	private float score;
	
	// Items
	private int[] itemGetCount = new int[10];

	private DHCameraShake _cameraShakeScript;


	void OnTutorialComplete() {
		// The first completion stores the flag and loads the Loading scene; once the flag is
		// stored, completion loads Ranking asynchronously behind the loading popup.
		if ( PlayerPrefs.GetInt("GameUITutorial", 0 ) == 1) {
			StartCoroutine( StartLoad ( "Ranking" ) );
		} else {
			PlayerPrefs.SetInt("GameUITutorial", 1);
			Application.LoadLevel( "Loading" );
		}
	}
	
	private IEnumerator StartLoad( string strSceneName ){
		Managers.Popup.ShowLoading( true );
		
		AsyncOperation asyncSceneLoad = Application.LoadLevelAsync( strSceneName );
		
		yield return asyncSceneLoad;
		
		Managers.Popup.ShowLoading( false );
	}
	
	
	void SyncUserData() {
		if (Managers.UserData != null) {
			// CurrentCharacter is zero-based and the prefab path uses a one-based level, so 0
			// gives Char_1_1; without user data the defaults give Char_1_2.
			characterLevel = Managers.UserData.CurrentCharacter +1;
			characterMaxHealth = Managers.UserData.CurrentHealth;
			weaponDamageList = Managers.Balance.WeaponDamage.WeaponInitDamageList;
			
			weaponNum = Managers.UserData.CurrentWeapon;
			// weaponNum is a zero-based index into WeaponLevelList here and into weaponDamageList
			// in setMainCharacter.
			weaponLevel = Managers.UserData.WeaponLevelList[weaponNum];
		}
	}

	void Awake () {

		if ( Managers.Popup != null )
			Managers.Popup.ShowLoading ( false );

		Application.targetFrameRate = 60;
		SyncUserData();

		// Set ScreenSize
		screenSizeHeight = 2f * Camera.main.orthographicSize;
		screenSizeWidth = screenSizeHeight * Camera.main.aspect;

		// getHealth
		characterCurrentHealth = characterMaxHealth;
		mainCharacterResource = Resources.Load("Prefabs/Character/Char_" + characterNum + "_" + characterLevel) as GameObject;
		_cameraShakeScript = GetComponent<DHCameraShake> ();

		GameObject tmp = (GameObject)Instantiate ( tutorialUI );
		gameUITutorial = tmp.GetComponent<GameUITutorial>();
		gameUITutorial.OnCompleteDelegate += OnTutorialComplete;
	}

	// Use this for initialization
	void Start () {

		Managers.Popup.HidePopupBoxOpen (  );

		pauseButton.isEnabled = false;
		jumpButton.isEnabled = false;
		fireButton.isEnabled = false;

		// StartCoroutine with a string starts the method of that name, so renaming a state method
		// or enum value without the other breaks the chain; unless set beforehand, gameState holds
		// its default, Initialize.
		StartCoroutine (gameState.ToString ());

		StartCoroutine (gameUITutorial.StartTutorial ());
	}


	void setMainCharacter() {


		// The spawn point is measured from the world origin. With the camera centred there and a
		// 10 by 17.78 view, x is -17.78 × 0.3 ≈ -5.33 and y is -10 × 0.18 = -1.8, which is 20% of
		// the width from the left edge and 32% of the height from the bottom.
		mainCharacterObject = (GameObject)Instantiate(mainCharacterResource, new Vector3(-screenSizeWidth * (0.5f - characterPositionX), -screenSizeHeight * (0.5f - characterPositionY), 0), Quaternion.identity);
		mainCharacter = mainCharacterObject.GetComponent<MainCharacter>();
		mainCharacter.CharacterNum = characterNum;
		mainCharacter.CharacterLevel = characterLevel;
		mainCharacter.WeaponLevel = weaponLevel;
		// MainCharacter takes a one-based weapon number, while the damage list is indexed from
		// zero.
		mainCharacter.WeaponNum = weaponNum + 1;
		
		mainCharacter.WeaponDelay = weaponDelay;
		mainCharacter.WeaponDamage = weaponDamageList[weaponNum];

		mainCharacter.BulletSpeed = bulletSpeed;
		mainCharacter.TutorialInit();

		mainCharacter.characterState = MainCharacter.CharacterState.Run;

		StartCoroutine ( LevelControl() );
	}	
	


	//==============================================================================
	// Methods
	//==============================================================================
	private void UpdateDistance( int _distance ){
		if(gameState != GameState.GameOver)
			distance = _distance;
	}

	void OnStateDelegate(MainCharacter.CharacterState state)
	{
		if (state == MainCharacter.CharacterState.DeadAir) 
		{
			
		} 
		else if (state == MainCharacter.CharacterState.DeadGround)
		{
			// Only a ground death ends the game; DeadAir changes no state here.
			gameState = GameState.GameOver;
		}
	}
	
	void OnCoinComplete(int _coinIndex) {
		
	}
	void OnItemComplete(int _itemIndex) {
	}
	private IEnumerator SetItemClear(int _itemIndex) {
		yield return null;
	}
	
	void OnCharacterDamage(float _Damage) {

	}

	void Update () {

	}

	IEnumerator LevelControl () {
		yield return null;

	}








	//==============================================================================
	// Game State
	//==============================================================================
	private IEnumerator Initialize() {
		setMainCharacter ();
		yield return null;

		mainCharacter.characterState = MainCharacter.CharacterState.CharacterIntro;
		// Initialize holds until gameState is changed elsewhere, and then the coroutine for the
		// new state takes over.
		while (gameState == GameState.Initialize) {
			yield return null;
		}
		StartCoroutine (gameState.ToString ());

	}
	
	private IEnumerator Ready() {

		yield return null;
		while (gameState == GameState.Ready) {
			// Ready and StartWithItem set the next state inside their own loops, so each passes on
			// after a couple of frames.
			gameState = GameState.StartWithItem;
			yield return null;
		}
		StartCoroutine(gameState.ToString());
	}

	private IEnumerator StartWithItem() {

		if ( Managers.Audio != null )
			Managers.Audio.PlayBGMSound (AudioManager.BGM_SOUND.BGM_GAMEPLAY, true);

		yield return null;
		while (gameState == GameState.StartWithItem) {
			gameState = GameState.Playing;
			yield return null;
		}
		StartCoroutine(gameState.ToString());
	}

	private IEnumerator Playing() {

		yield return null;
		while (gameState == GameState.Playing) {
			yield return null;
		}
		StartCoroutine(gameState.ToString());
	}
	
	private IEnumerator ReviveReady() {

		yield return null;
		while (gameState == GameState.ReviveReady) {
			yield return null;
		}
		StartCoroutine(gameState.ToString());
	}
	
	private IEnumerator Restart() {

		yield return null;

		while (gameState == GameState.Restart) {
			yield return null;
		}
		StartCoroutine(gameState.ToString());
	}
	
	private IEnumerator FinalBlast() {

		yield return null;
		
		while (gameState == GameState.FinalBlast) {
			yield return null;
		}
		StartCoroutine(gameState.ToString());
	}
	
	private IEnumerator GameOver() {

		yield return null;

		// GameOver has no successor and simply waits while the state stays GameOver.
		while (gameState == GameState.GameOver) {
			yield return null;					
		}

	}

	private bool IsGamePaused() {
		// Pause is judged only by Time.timeScale being zero.
		return Time.timeScale == 0f;
	}
}
