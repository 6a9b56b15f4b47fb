using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LeaderboardsManager : MonoBehaviour
{
	// one entry per leaderboard row, top to bottom
	public List<Text> rankTexts;
	public List<Text> nameTexts;
	public List<Text> scoreTexts;
	public List<RawImage> avatarImages;

	public void SetLeaderboardEntry(int row, string rank, string userName, string score, Texture2D avatar)
	{
		rankTexts[row].text = rank;
		nameTexts[row].text = userName;
		scoreTexts[row].text = score;

		// keep the row's default picture when the player has no avatar
		if (avatar != null)
			avatarImages[row].texture = avatar;
	}
}
