using UnityEngine;
using System.Collections;

/// <summary>
/// Tutorial overlay: shows each step's text and waits for the player's tap before the next, then
/// reports completion.
/// </summary>
public class GameUITutorial : MonoBehaviour {

	public delegate void CompleteDelegate();
	public event CompleteDelegate OnCompleteDelegate;

	public UILabel stepLabel;

	const int STEP_COUNT = 3;
	bool isNext;

	public IEnumerator StartTutorial() {
		for(int i = 1; i <= STEP_COUNT; i++) {
			stepLabel.text = Managers.Language.GetTextValue("Tutorial.Step" + i);
			isNext = false;
			while(!isNext)
				yield return null;
		}

		if(OnCompleteDelegate != null)
			OnCompleteDelegate();
	}

	public void OnClickNext() {
		isNext = true;
	}
}
