using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Rankings and received messages as the servers sent them. The answer counters let KakaoManager
/// see that a new ranking has arrived.
/// </summary>
public class KakaoLeaderBoard {

	static KakaoLeaderBoard instance;
	public static KakaoLeaderBoard Instance {
		get {
			if (instance == null)
				instance = new KakaoLeaderBoard();
			return instance;
		}
	}

	public class RankingItem {
		public string id;
		public int score;
		public int rank;
	}

	public List<RankingItem> worldRanking = new List<RankingItem>();
	public List<RankingItem> friendsRanking = new List<RankingItem>();
	public string worldRankingText = string.Empty;
	public string friendsRankingText = string.Empty;
	public int worldRankingCount;
	public int friendsRankingCount;

	// Each message is a JSON object with at least "MessageIndex".
	public List<JSONNode> reciveMessages = new List<JSONNode>();

	// {"result":true,"ranking":[{"id","score","rank"}...]}
	public void setWorldRankingData(string json)
	{
		worldRanking = ParseRanking(json);
		worldRankingText = json;
		worldRankingCount++;
	}

	public void setFriendsRankingData(string json)
	{
		friendsRanking = ParseRanking(json);
		friendsRankingText = json;
		friendsRankingCount++;
	}

	// The message.php envelope; its "data" is the message array as JSON text.
	public void setReciveMessages(string json)
	{
		JSONArray list = JSON.Parse(JSON.Parse(json)["data"].Value).AsArray;
		reciveMessages = new List<JSONNode>();
		for (int i = 0; i < list.Count; i++)
			reciveMessages.Add(list[i]);
	}

	List<RankingItem> ParseRanking(string json)
	{
		JSONArray list = JSON.Parse(json)["ranking"].AsArray;
		List<RankingItem> items = new List<RankingItem>();
		for (int i = 0; i < list.Count; i++)
		{
			RankingItem item = new RankingItem();
			item.id = list[i]["id"].Value;
			item.score = list[i]["score"].AsInt;
			item.rank = list[i]["rank"].AsInt;
			items.Add(item);
		}
		return items;
	}
}
