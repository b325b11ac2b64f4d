using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The player's data. UserInfo is what the game server keeps: DataStream sends it with LitJson and
/// reads it back the same way, so it holds public fields of simple types only.
/// </summary>
public class UserDataManager : MonoBehaviour {

	public struct UserInfo {
		public int Coin;
		public int Jewel;
		public int Ticket;
		public int CurrentCharacter;
		public int CurrentHealth;
		public int CurrentWeapon;
		public int[] WeaponLevelList;
		public int[] SummonList;
		public Int32[] RewardPresentList;
		public List<string> SpecialRewardMessageList;
		public double NewInviteTime;
		public double ServerStamp;
		public bool DailyReward_flag;
		public string DailyRewardMessage;
	}

	public bool IsGameLoad;

	UserInfo userInfo;
	public UserInfo UserInfor {
		get { return userInfo; }
		set { userInfo = value; }
	}

	// Cross-promotion popups from the hub server (GetPopup_info).
	List<GameBalanceDataManager.PopupItem> popupItemList = new List<GameBalanceDataManager.PopupItem>();
	public List<GameBalanceDataManager.PopupItem> PopupItemList {
		get { return popupItemList; }
		set { popupItemList = value; }
	}

	public int Coin { get { return userInfo.Coin; } set { userInfo.Coin = value; } }
	public int Jewel { get { return userInfo.Jewel; } set { userInfo.Jewel = value; } }
	public int Ticket { get { return userInfo.Ticket; } set { userInfo.Ticket = value; } }
	public int CurrentCharacter { get { return userInfo.CurrentCharacter; } set { userInfo.CurrentCharacter = value; } }
	public int CurrentHealth { get { return userInfo.CurrentHealth; } set { userInfo.CurrentHealth = value; } }
	public int CurrentWeapon { get { return userInfo.CurrentWeapon; } set { userInfo.CurrentWeapon = value; } }
	public int[] WeaponLevelList { get { return userInfo.WeaponLevelList; } set { userInfo.WeaponLevelList = value; } }

	void Awake() {
		InitializeLocal();
	}

	/// <summary>
	/// Local start values, so every screen can play before any server data arrives: the first
	/// character and weapon (level 1), full health, nothing else owned.
	/// </summary>
	public void InitializeLocal() {
		UserInfo info = new UserInfo();
		info.CurrentHealth = 200;
		info.WeaponLevelList = new int[Constants.MAX_WEAPON_NUMBER];
		info.WeaponLevelList[0] = 1;
		info.SummonList = new int[Constants.MAX_SUMMON_NUMBER];
		info.RewardPresentList = new Int32[4];
		info.SpecialRewardMessageList = new List<string>();
		info.DailyRewardMessage = string.Empty;
		userInfo = info;
	}
}
