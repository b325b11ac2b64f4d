/*
 * Sets up GCM push messaging with empty callbacks and registers the sender ids. One frame later it
 * loads the "ManagerInitialize" scene.
 */
using UnityEngine;
using System.Collections;

public class SplashManager : MonoBehaviour 
{
		private string[] SENDER_IDS = new string[]{ "YOUR_GCM_SENDER_ID" };
	
		// Use this for initialization
		void Start () 
		{
				Debug.Log("SplashManager Start");
				GCM.Initialize();
			
				GCM.SetErrorCallback((string errorId) => {
						});

				GCM.SetMessageCallback((System.Collections.Generic.Dictionary<string, object> table) => {
						});
			
				GCM.SetRegisteredCallback((string registrationId) => {
						});
			
				GCM.SetUnregisteredCallback((string registrationId) => {
						});
			
				GCM.SetDeleteMessagesCallback((int total) => {
						});
			
				GCM.Register(SENDER_IDS);
			
				StartCoroutine(OnFinished());
		}
		
		/// <summary>
		/// Yielding null delays the scene load by one frame, so it runs after Start and the GCM
		/// registration have returned.
		/// </summary>
		IEnumerator OnFinished ()
		{
				yield return null;
				Application.LoadLevel("ManagerInitialize");
		}
}
