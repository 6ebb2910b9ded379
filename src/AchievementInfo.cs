/*
 * Holds one achievement's saved progress: its type, the last counted value, and whether it has
 * been unlocked.
 */
using UnityEngine;

/// <summary>
/// 実績の進み具合。curValue は Achievement.target と比べる値。
/// </summary>
[System.Serializable]
public class AchievementInfo
{
	public Achievement.TYPE type;
	public int curValue;
	public bool isCompleted;

	public AchievementInfo(){}
	public AchievementInfo( Achievement.TYPE type_ )
	{
		type = type_;
		curValue = 0;
		isCompleted = false;
	}
}
