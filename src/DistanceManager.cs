/*
 * Counts distance during play and shows it on a label, keeping the value only in encoded form
 * through LoadingWindows. Each DistanceState has a coroutine of the same name, started by name. A
 * state loop runs until distanceState changes, then starts the coroutine for the new state. Init
 * or a Speed change starts Playing, which adds one per step and reports the total to the single
 * UpdateDistance handler.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Distance manager.
/// </summary>
public class DistanceManager : MonoBehaviour {
	//**넘어간 거리
	private string distance = LoadingWindows.NextE(0, Constants.DefalutAppName);
	/// <summary>
	/// The distance.
	/// </summary>
	public int Distance{
		set{ distance = LoadingWindows.NextE(value, Constants.DefalutAppName);}
		get{ return LoadingWindows.NextDint(distance, Constants.DefalutAppName);}
	}
	
	//**1거리씩 늘어나는시간
	private float secondPerDistance=1f;
	
	//**게임스피드
	private float speed = 1f;
	public float Speed{
		set{ 
			speed = value; 
			
			// Stops the running state loop before restarting Playing, so a speed change never
			// leaves two loops counting. It also resumes play from Pause.
			StopAllCoroutines();
			
			distanceState = DistanceState.Playing;
			StartCoroutine(distanceState.ToString());
		}
		get{ return speed;}
	}
	
	
	public delegate void DelegateParam1 (int _value);
	private DelegateParam1 updateDistance;
	public event DelegateParam1 UpdateDistance{
		// Only the first subscriber is kept; later adds are ignored while one is attached.
		add{ if(updateDistance == null) updateDistance += value;}
		remove{ updateDistance -= value;}
	}
	
	void Awake(){
		
	}
	
	void Start(){
		
	}
	
	public UILabel distanceLabel;
	
	[HideInInspector]
	public enum DistanceState{
		Ready,
		Playing,
		Restart,
		Replay,
		Pause,
		Dead,
		Gameover
	}
	
	
	[HideInInspector]
	public DistanceState distanceState;

	
	public void Init(){
		distanceState = DistanceState.Playing;
		StartCoroutine(distanceState.ToString());
	}
	
	
	/// <summary>
	/// Sets the init distance.
	/// </summary>
	/// <param name="_distance">Distance.</param>
	void SetInitDistance(int _distance){
		distanceLabel.text = _distance.ToString("#,#");
	}
	
	/// <summary>
	/// Ready this instance.
	/// </summary>
	/// <returns>The ready.</returns>
	IEnumerator Ready(){
		yield return null;
		
		//준비상태
		for(;;){
			if(distanceState != DistanceState.Ready)
				break;
			yield return null;
		}
		
		StartCoroutine(distanceState.ToString());
		
	}
	
	
	IEnumerator Playing(){
		yield return null;
		
		//간다.
		while(distanceState == DistanceState.Playing){
			
			
			// Step time is 1 / Speed / 6 seconds. Speed 2 gives about 0.083 s, or twelve steps a
			// second; zero or negative speed falls back to one second.
			if(Speed > 0){
				secondPerDistance = 1f / Speed / 6f;
			}else{
				secondPerDistance = 1f;
			}
			
			yield return new WaitForSeconds(secondPerDistance);
			// The state is checked again after the wait, since it may change during it, and a
			// paused or ended run must not gain a step.
			if(distanceState == DistanceState.Playing){
				int count = Distance + 1;
				Distance = count;
				SetInitDistance(count);
				
				if(updateDistance != null)
					updateDistance(Distance);
			}
		}
		StartCoroutine(distanceState.ToString());
	}
	
	IEnumerator Pause(){
		yield return null;
		
		for(;;){
			if(distanceState != DistanceState.Pause)
				break;
			
			yield return null;
		}
		
		StartCoroutine(distanceState.ToString());
	}
	
	/// <summary>
	/// Gameover this instance.
	/// </summary>
	/// <returns>The gameover.</returns>
	IEnumerator Gameover(){
		yield return null;
		
		for(;;){
			if(distanceState != DistanceState.Playing)
				break;
			
			yield return null;
		}
	}
}
