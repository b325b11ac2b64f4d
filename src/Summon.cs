/// <summary>
/// Summons by their index in UserInfo.SummonList.
/// </summary>
public enum Summon
{
	Lion,
}
