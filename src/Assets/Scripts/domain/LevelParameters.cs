/*
 * Plain holder of a level's scoring and timing numbers; the constructor sets all but MaxItems,
 * which starts at zero.
 */
using UnityEngine;

namespace timetrap.domain{
public class LevelParameters
{
	public LevelParameters (int baseScore, int baseTime, int itemScore, int itemsToFind)
	{
		BaseScore = baseScore;
		ItemScore = itemScore;
		BaseTime = baseTime;
		ItemsToFind = itemsToFind;
	}

	public int BaseScore { get; set; }
	public int ItemScore { get; set; }
	public int BaseTime { get; set; }
	public int MaxItems { get; set; }
	public int ItemsToFind { get; set; }
}
}
