/*
 * Parses ranking table text into top-user rows and competitor rows. The text has three parts split
 * by "[part]": a count, the top-user list and the competitor list. Users are split by ",,," and
 * fields by "---".
 */
using UnityEngine;

public class Ranking {
	const string TOP_AND_CURRENT_SEPARATOR = "[part]";
	const string USER_SEPARATOR = ",,,";
	const string FIELD_SEPARATOR = "---";
	
	public static void OnRankingTableReceived(string rawString, out RankingUserDetail[] topUsersDetails, out RankingUserDetail[] competitorsDetails)
	{
		string[] tableString = rawString.Split(new string[]{TOP_AND_CURRENT_SEPARATOR}, System.StringSplitOptions.RemoveEmptyEntries);
		int numberTopUser = int.Parse(tableString[0]);
		// User not in top will switch place with top
		int competitorIndex = 0;
		// The count is taken as the number of players ranked above the local user, so the local
		// rank is one more.
		GameManager.CurrentRank = numberTopUser + 1;
		
		//1. Get top user
		string[] topUserString = FromListUserStringToArray(tableString[1]);
		topUsersDetails = new RankingUserDetail[topUserString.Length];
		for (int i=0; i<topUserString.Length; ++i)
		{
			topUsersDetails[i] = FromUserStringToUserDetail(i+1, topUserString[i]);
		}
		
		//2. Get competitors
		string[] competitorsString = FromListUserStringToArray(tableString[2]);
		competitorsDetails = new RankingUserDetail[competitorsString.Length];
		for (int i=0; i<competitorsString.Length; ++i)
		{
			competitorsDetails[i] = FromUserStringToUserDetail(i+1, competitorsString[i]);
			if (competitorsDetails[i].displayName == GameManager.UserName)
				competitorIndex = i;
		}
		// Competitors start ranked 1 to n and are shifted so that the local user's row equals
		// CurrentRank. Example: with a count of 10 and three competitors, the user at index 1,
		// ranks 1,2,3 become 10,11,12. If the name is not found, index 0 is used.
		for (int i=0; i<competitorsDetails.Length; ++i)
		{
			competitorsDetails[i].rank += numberTopUser - competitorIndex;
		}
	}
	
	static string[] FromListUserStringToArray(string listString)
	{
		return listString.Split(new string[]{USER_SEPARATOR}, System.StringSplitOptions.RemoveEmptyEntries);
	}
	
	static RankingUserDetail FromUserStringToUserDetail(int rank, string userString)
	{
		// Field 0 is not read; the name is field 1 and the score is field 2. With fewer than three
		// fields an error is logged and a default detail is returned.
		string[] fields = userString.Split(new string[]{FIELD_SEPARATOR}, System.StringSplitOptions.RemoveEmptyEntries);
		if (fields.Length < 3)
		{
			Debug.LogError("Wrong format: " + userString);
			return new RankingUserDetail();
		}
		
		RankingUserDetail userDetail = new RankingUserDetail();
		userDetail.rank = rank;
		userDetail.displayName =  fields[1];
		userDetail.score = int.Parse(fields[2]);
		
		return userDetail;
	}
}
