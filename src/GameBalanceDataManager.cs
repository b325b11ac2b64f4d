using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Balance data from the game server, and the extra user data ("extend") that comes with
/// ReadUserData. All of it is parsed with LitJson from the shapes these classes have; each starts
/// with defaults so screens can read it before the server answers.
/// </summary>
public class GameBalanceDataManager : MonoBehaviour {

	public class WeaponDamageData {
		public int[] WeaponInitDamageList = new int[8] { 100, 100, 100, 100, 100, 100, 100, 100 };
	}

	public class BalanceData {
		public WeaponDamageData WeaponDamage = new WeaponDamageData();
		public double ServerStamp;
	}

	public class BalanceSubData {
		public double ServerStamp;
	}

	public class ReceiveMessageItem {
		public int MessageIndex;
	}

	public class ReceiveMessage {
		public bool isInitialize;
		public List<ReceiveMessageItem> ReceiveMessageItemList = new List<ReceiveMessageItem>();
	}

	public class Attendance {
		public bool IsInitialize;
		public int Day;
	}

	public class UserDataExtendData {
		public ReceiveMessage ReceiveMessageData = new ReceiveMessage();
		public Attendance AttendanceData = new Attendance();
	}

	public class Summoner {
		public int Type;
		public int Grade;
		public int Index;
	}

	public class PopupItem {
		public int PopUpIndex;
		public string ImageURL;
		public string LinkURL;
	}

	public BalanceData Balance = new BalanceData();
	public BalanceSubData BalanceSub = new BalanceSubData();
	public UserDataExtendData UserDataExtend = new UserDataExtendData();

	public WeaponDamageData WeaponDamage {
		get { return Balance.WeaponDamage; }
	}

	public void SetBalanceData(string json) {
		Balance = JsonMapper.ToObject<BalanceData>(json);
	}

	public void SetBalanceSubData(string json) {
		BalanceSub = JsonMapper.ToObject<BalanceSubData>(json);
	}

	public void SetUserDataExtend(string json) {
		UserDataExtend = JsonMapper.ToObject<UserDataExtendData>(json);
	}
}
