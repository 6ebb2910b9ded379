/*
 * Tracks achievement progress by recounting a current value from the game state for each
 * achievement not yet completed, and unlocking it once that value reaches the achievement's
 * target. UpdateAchievementInfo drives each pass: it creates a progress record when none exists
 * yet, then calls GetCurrentValue. GetCurrentValue picks a count by category, reading
 * GameController's managers or ownedItems. The static mappers turn an achievement type into the
 * job, parameter, behavior or item category it measures. ownedItems only grows through
 * AddOwnedItem, so the item-based categories depend on those calls.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 実績。カテゴリごとに今の値(curValue)を数え、Achievement.target に届いたら解除する。
/// achievementInfos と ownedItems はセーブ対象。
/// </summary>
public class AchievementManager : MonoBehaviour
{
	public Achievement[] achievements;
	/// <summary>
	/// UpdateAchievementInfo adds a record for a type only when GetAchievementInfo finds none.
	/// </summary>
	public List<AchievementInfo> achievementInfos = new List<AchievementInfo>();
	// これまでに所有したことのあるアイテムの種類(重複なし)
	public List<Item.TYPE> ownedItems = new List<Item.TYPE>();

	/// <summary>
	/// null means no progress recorded yet.
	/// </summary>
	public AchievementInfo GetAchievementInfo( Achievement.TYPE type )
	{
		// A linear search that returns the first record with a matching type.
		foreach( AchievementInfo i in achievementInfos )
		{
			if( i.type==type ) return i;
		}
		return null;
	}

	/// <summary>
	/// Re-evaluates every achievement not yet completed and returns those completed by this call
	/// (each only once). Never null.
	/// </summary>
	public Achievement[] UpdateAchievementInfo()
	{
		List<Achievement> completed = new List<Achievement>();
		foreach( Achievement achievement in achievements )
		{
			AchievementInfo info = GetAchievementInfo(achievement.type);
			if( info == null )
			{
				info = new AchievementInfo(achievement.type);
				achievementInfos.Add(info);
			}
			// A completed record is frozen, so a later drop, such as money being spent, neither
			// re-locks the achievement nor reports it again.
			if( info.isCompleted ) continue;

			info.curValue = GetCurrentValue(achievement);
			// Example: with a target of 10000 and curMoney of 12000, the record is marked
			// completed and the achievement is returned by this call only.
			if( info.curValue >= achievement.target )
			{
				info.isCompleted = true;
				completed.Add(achievement);
			}
		}
		return completed.ToArray();
	}

	public void AddOwnedItem( Item.TYPE type )
	{
		// Keeps ownedItems free of duplicates, so CountOwnedItems counts kinds of item, not
		// copies.
		if( !ownedItems.Contains(type) )
		{
			ownedItems.Add(type);
		}
	}

	public void ClearAll()
	{
		// After this, the next UpdateAchievementInfo rebuilds the records from zero and reports
		// again every achievement the current state already meets.
		achievementInfos.Clear();
		ownedItems.Clear();
	}

	/// <summary>
	/// The value compared with target, by category.
	/// </summary>
	private int GetCurrentValue( Achievement achievement )
	{
		GameController gameController = GameController.Instance;
		switch( achievement.category )
		{
			case Achievement.CATEGORY.EARN_MONEY:
				// 所持金
				return gameController.curMoney;
			case Achievement.CATEGORY.SKILL_COUNT:
				return gameController.skillManager.GetOpenedSkillCount();
			case Achievement.CATEGORY.JOB_LEVEL:
				// そのレベル以上の仕事に採用されたことのある数
				return CountHiredJobs(GetJobCategory(achievement.type), GetJobLevel(achievement.type));
			case Achievement.CATEGORY.JOB_COUNT:
				// 採用されたことのある仕事の数
				return CountHiredJobs(GetJobCategory(achievement.type), 0);
			case Achievement.CATEGORY.PARAMETER_FULL:
				{
					// 最大値に対する割合(%)。満タンで100
					Parameter.TYPE paramType = GetParameterType(achievement.type);
					int max = gameController.parameterManager.GetMaxValue(paramType);
					// Guards against division by zero. Integer division truncates, so a current
					// value of 99 against a max of 100 gives 99, and only a full value reaches
					// 100.
					if( max <= 0 ) return 0;
					return gameController.parameterManager.GetCurValue(paramType) * 100 / max;
				}
			case Achievement.CATEGORY.COMPLETE_BEHAVIOR:
				{
					// そのカテゴリの行動のうち、やったことのある種類の数
					Behavior.CATEGORY category = GetBehaviorCategory(achievement.type);
					int num = 0;
					foreach( Behavior.TYPE type in gameController.behaviorHistory )
					{
						Behavior behavior = gameController.behaviorManager.GetBehavior(type);
						// Behaviors that GetBehavior cannot resolve are skipped rather than
						// counted.
						if( behavior != null && behavior.category == category ) ++num;
					}
					return num;
				}
			case Achievement.CATEGORY.COOK_COUNT:
				// 持ったことのある料理の種類
				return CountOwnedItems(Item.CATEGORY.DISH);
			case Achievement.CATEGORY.COMPLETE_ITEM:
				return CountOwnedItems(GetItemCategory(achievement.type));
		}
		// Categories not handled above give 0.
		return 0;
	}

	private int CountHiredJobs( Job.CATEGORY category, int level )
	{
		int num = 0;
		foreach( JobInfo info in GameController.Instance.jobManager.acceptedJobs )
		{
			if( info.job.category == category && info.job.level >= level ) ++num;
		}
		return num;
	}

	private int CountOwnedItems( Item.CATEGORY category )
	{
		int num = 0;
		foreach( Item.TYPE type in ownedItems )
		{
			Item item = GameController.Instance.itemManager.GetItem(type);
			if( item != null && item.category == category ) ++num;
		}
		return num;
	}

	private static Job.CATEGORY GetJobCategory( Achievement.TYPE type )
	{
		switch( type )
		{
			case Achievement.TYPE.HIRED_NOVICE_ARBEIT:
			case Achievement.TYPE.HIRED_MEDIUM_ARBEIT:
			case Achievement.TYPE.HIRED_UPPER_ARBEIT:
			case Achievement.TYPE.HIRED_ALL_ARBEIT:
				return Job.CATEGORY.ARBEIT;
			default:
				// Any type not listed above maps to HOMEWORK.
				return Job.CATEGORY.HOMEWORK;
		}
	}

	// NOVICE/MEDIUM/UPPER are job levels 1/2/3
	private static int GetJobLevel( Achievement.TYPE type )
	{
		switch( type )
		{
			case Achievement.TYPE.HIRED_UPPER_ARBEIT:
			case Achievement.TYPE.HIRED_UPPER_HOMEWORK:
				return 3;
			case Achievement.TYPE.HIRED_MEDIUM_ARBEIT:
			case Achievement.TYPE.HIRED_MEDIUM_HOMEWORK:
				return 2;
			default:
				// Any type not listed above gives level 1.
				return 1;
		}
	}

	private static Parameter.TYPE GetParameterType( Achievement.TYPE type )
	{
		switch( type )
		{
			case Achievement.TYPE.MENTAL_FULL:
				return Parameter.TYPE.MENTAL;
			case Achievement.TYPE.PHYSICAL_FULL:
				return Parameter.TYPE.PHYSICAL;
			case Achievement.TYPE.MOTIVATION_FULL:
				return Parameter.TYPE.MOTIVATION;
			default:
				// Any type not listed above maps to VISUAL.
				return Parameter.TYPE.VISUAL;
		}
	}

	private static Behavior.CATEGORY GetBehaviorCategory( Achievement.TYPE type )
	{
		switch( type )
		{
			case Achievement.TYPE.COMPLETE_HOUSEHOLD:
				return Behavior.CATEGORY.HOUSEHOLD;
			case Achievement.TYPE.COMPLETE_IMPROVEMENT:
				return Behavior.CATEGORY.IMPROVEMENT;
			default:
				// Any type not listed above maps to ENTERTAINMENT.
				return Behavior.CATEGORY.ENTERTAINMENT;
		}
	}

	private static Item.CATEGORY GetItemCategory( Achievement.TYPE type )
	{
		switch( type )
		{
			case Achievement.TYPE.COMPLETE_SEXTOY:
				return Item.CATEGORY.SEX_TOY;
			default:
				// Any type not listed above maps to ANIME_GOODS.
				return Item.CATEGORY.ANIME_GOODS;
		}
	}
}
