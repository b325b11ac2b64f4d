using UnityEngine;
using System.Collections;

public class ManagerInitializeManager : MonoBehaviour {

	// Use this for initialization
	void Awake () {
	}
	
	void Start () {
		Managers.UserData.IsGameLoad = true;


		StartCoroutine (EndFadeOut ());
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	System.Collections.IEnumerator EndFadeOut()
	{		
		yield return new WaitForSeconds(0.5f);
		
		// On the first launch the intro scene plays; later launches go straight to the title.
		if(PlayerPrefs.GetInt("GameIntro", 0) == 0)
		{
			PlayerPrefs.SetInt("GameIntro", 1);
			Application.LoadLevel("GameIntro");
		}
		else
		{
			Application.LoadLevel("MainTitle");
		}
	}
}
