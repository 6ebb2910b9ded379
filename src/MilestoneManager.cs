using UnityEngine;

/// <summary>
/// 目標（マイルストーン）。今の目標は GameController.curMilestone が持つ。
/// startTime（開始時の totalTime）と isCompleted（達成済みの印）はセーブ対象。
/// </summary>
public class MilestoneManager : MonoBehaviour
{
	public Milestone[] milestones;
	public int startTime;
	public bool isCompleted;

	/// <summary>
	/// Returns the first match, or null when no milestone has that type.
	/// </summary>
	public Milestone GetMilestone( Milestone.TYPE type )
	{
		foreach( Milestone i in milestones )
		{
			if( i.type==type ) return i;
		}
		return null;
	}

	/// <summary>
	/// Starts counting from now. The caller stores the result in GameController.curMilestone.
	/// </summary>
	public Milestone StartMilestone( Milestone.TYPE type )
	{
		Milestone milestone = GetMilestone(type);
		if( milestone != null )
		{
			startTime = GameController.Instance.totalTime;
			isCompleted = false;
		}
		return milestone;
	}

	/// <summary>
	/// True while the current milestone's goal is reached and its completion not yet shown
	/// (LifeScene.OnCompleteMilestone sets isCompleted). TIME counts hours (2 cells each) since
	/// StartMilestone; MONEY compares curMoney.
	/// </summary>
	public bool UpdateProgress()
	{
		GameController gameController = GameController.Instance;
		Milestone milestone = gameController.curMilestone;
		if( milestone == null || isCompleted )
		{
			return false;
		}

		bool reached = false;
		switch( milestone.category )
		{
			case Milestone.CATEGORY.TIME:
				reached = (gameController.totalTime - startTime) >= milestone.goal * GameController.TIMECELLS_IN_HOUR;
				break;
			case Milestone.CATEGORY.MONEY:
				reached = gameController.curMoney >= milestone.goal;
				break;
		}
		return reached;
	}

	public void ClearMilestone()
	{
		GameController.Instance.curMilestone = null;
	}
}
