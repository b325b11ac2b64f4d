/// <summary>
/// Six values, numbered 0 (IsUserLogin) to 5 (WorldRankingData) in declaration order.
/// </summary>
public enum eKakaoActionType {
	IsUserLogin,
	Login,
	LoadGameMe,
	LoadGameFriends,
	FriendsRankingData,
	WorldRankingData,
}
