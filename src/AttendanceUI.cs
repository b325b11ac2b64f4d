using UnityEngine;

/// <summary>
/// Attendance window of the title: shows how many days the player has attended.
/// </summary>
public class AttendanceUI : MonoBehaviour {

	public UILabel dayLabel;

	public void SetDisplay() {
		gameObject.SetActive(true);
		dayLabel.text = Managers.Balance.UserDataExtend.AttendanceData.Day.ToString();
	}
}
