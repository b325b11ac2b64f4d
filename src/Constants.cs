using UnityEngine;

public class Constants :MonoBehaviour
{
	/// <summary>
	/// Selects the market branches in ConnectDataManager: 3 enables T store payment, and each value
	/// has its own version string.
	/// </summary>
	public static readonly int CURRENT_MARKET = 2;
	public static readonly int CURRENT_OSTYPE = 2;
	
	//캐릭터 총 개수
	public static readonly int MAX_CHARACTER_NUMBER = 6;
	
	//캐릭터 보유 최대 갯수
	public static readonly int MAX_CHARACTERDATA_LIMIT = 7; //일단 7개로..	
	
	//무기 총 개수
	public static readonly int MAX_WEAPON_NUMBER = 8;

	//소환사 총 개수
	public static readonly int MAX_SUMMON_NUMBER = 26;
	
	
	//default APP Name
	public static readonly string DefalutAppName = "orehrepap";
	
	
	//각 캐릭터 국가별 이름
	public static readonly string[] characterNameList = {
		"피터"
		, "꽃청년 피터"
		, "호위기사 피터"
		, "로봇 피터"
		, "스파이 피터"
	};
}
