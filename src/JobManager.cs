using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 仕事（アルバイト・内職）の受注状況を管理する。
/// acceptedJobs の要素は退職後も残り(isAccepted=false)、採用歴として実績が読む。
/// </summary>
public class JobManager : MonoBehaviour
{
	public Job[] jobs;
	public List<JobInfo> acceptedJobs = new List<JobInfo>();

	// Start is called before the first frame update
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// Returns the first match, or null when no job has that type.
	/// </summary>
	public Job GetJob( Job.TYPE type )
	{
		foreach( Job i in jobs )
		{
			if( i.type==type ) return i;
		}
		return null;
	}
	public Job GetJobByID( string ID )
	{
		foreach( Job i in jobs )
		{
			if( i.ID.Equals(ID) ) return i;
		}
		return null;
	}

	public JobInfo GetJobInfo( Job job )
	{
		foreach( JobInfo i in acceptedJobs )
		{
			if( i.jobType==job.type ) return i;
		}
		return null;
	}

	public bool IsJobAccepted( Job job )
	{
		JobInfo info = GetJobInfo(job);
		return info != null && info.isAccepted;
	}

	/// <summary>
	/// 採用。アルバイトは固定の日課（ロック付き）を追加し、最初の出勤のシリアライズ時刻を返す。
	/// 内職は現在時刻を返す（呼び出し側は使わない）。採用済み・出勤日なしは -1。
	/// </summary>
	public int AcceptJob( Job job )
	{
		GameController gameController = GameController.Instance;
		JobInfo info = GetJobInfo(job);
		if( info != null && info.isAccepted )
		{
			return -1;
		}

		int firstTime = gameController.totalTime;
		if( job.category == Job.CATEGORY.ARBEIT )
		{
			firstTime = GetFirstShiftTime(job);
			if( firstTime < 0 )
			{
				return -1;
			}
			// 日課(曜日固定・退職するまで変更不可)
			DailySchedule dailySchedule = new DailySchedule();
			dailySchedule.startTime = job.startTime;
			// End is inclusive and wraps past midnight, e.g. start 44 and duration 8 end at 3.
			dailySchedule.endTime = (job.startTime + job.duration - 1) % GameController.TIMECELLS_IN_DAY;
			dailySchedule.weekDays = (bool[])job.workDays.Clone();
			dailySchedule.priority = ScheduleItem.MAX_PRIORITY;
			dailySchedule.behaviorType = Behavior.TYPE.JOB;
			dailySchedule.additionalText = job.ID;
			dailySchedule.isLocked = true;
			gameController.scheduleManager.AddDailySchedule(dailySchedule);
		}

		if( info == null )
		{
			acceptedJobs.Add(new JobInfo(job, gameController.totalDay));
		}
		else
		{
			// 再採用：記録を新しくする
			info.job = job;
			info.isAccepted = true;
			info.achieved = false;
			info.workingTime = 0;
			info.penalty = 0;
			info.acceptedDay = gameController.totalDay;
		}
		return firstTime;
	}

	/// <summary>
	/// The first serialized time day*48+startTime at or after now that falls on a work day
	/// (weekday index totalDay%7, 0 = Monday), or -1 when the job has no work day.
	/// </summary>
	private int GetFirstShiftTime( Job job )
	{
		GameController gameController = GameController.Instance;
		for( int i = 0; i <= 7; i++ )
		{
			int day = gameController.totalDay + i;
			if( !job.workDays[day % 7] ) continue;
			int time = GameController.GetSerializedTime(day, job.startTime);
			if( time >= gameController.totalTime )
			{
				return time;
			}
		}
		return -1;
	}

	/// <summary>
	/// 退職。その仕事の日課と、これから先の予定を取り除く。
	/// </summary>
	public void QuitJob( Job job )
	{
		JobInfo info = GetJobInfo(job);
		if( info != null )
		{
			info.isAccepted = false;
		}

		ScheduleManager scheduleManager = GameController.Instance.scheduleManager;
		foreach( DailySchedule dailySchedule in scheduleManager.GetDailySchedules().ToArray() )
		{
			if( dailySchedule.behaviorType == Behavior.TYPE.JOB && job.ID.Equals(dailySchedule.additionalText) )
			{
				scheduleManager.RemoveDailySchedule(dailySchedule);
			}
		}
		// 内職の予定や、日課から作られた先の出勤も
		int now = GameController.Instance.totalTime;
		scheduleManager.items.RemoveAll( i => i.behaviorType == Behavior.TYPE.JOB
			&& job.ID.Equals(i.additionalText) && i.GetSerializedStartTime() > now );
	}

	public void ClearAcceptedJobs()
	{
		acceptedJobs.Clear();
	}

	/// <summary>
	/// 働いたコマ数を加算。今日のノルマ(job.quota コマ)に届いたら achieved。
	/// </summary>
	public void AddWorkingTime( Job job, int cells )
	{
		JobInfo info = GetJobInfo(job);
		if( info == null || !info.isAccepted )
		{
			return;
		}
		info.workingTime += cells;
		if( info.workingTime >= job.quota )
		{
			info.achieved = true;
		}
	}

	/// <summary>
	/// 一日の終わり(day は終わった日)。ノルマのある内職でノルマ未達成のものを返し、全員の今日の記録を戻す。
	/// その日に採用された仕事はまだ数えない。
	/// </summary>
	public Job.TYPE[] ResetQuota( int day )
	{
		List<Job.TYPE> notAchieved = new List<Job.TYPE>();
		foreach( JobInfo info in acceptedJobs )
		{
			if( !info.isAccepted ) continue;
			if( info.job.category == Job.CATEGORY.HOMEWORK && info.acceptedDay < day
				&& info.workingTime < info.job.quota )
			{
				notAchieved.Add(info.job.type);
			}
			info.workingTime = 0;
			info.achieved = false;
		}
		return notAchieved.ToArray();
	}

	/// <summary>
	/// ペナルティを加算。job.level の上限(LEVEL1/2/3_MAX_PENALTY)に達したら退職させて true(解雇)。
	/// </summary>
	public bool AddPenalty( Job job )
	{
		JobInfo info = GetJobInfo(job);
		if( info == null || !info.isAccepted )
		{
			return false;
		}
		info.penalty++;
		if( info.penalty >= GetMaxPenalty(job.level) )
		{
			QuitJob(job);
			return true;
		}
		return false;
	}

	public static int GetMaxPenalty( int level )
	{
		switch( level )
		{
			case 3:
				return Job.LEVEL3_MAX_PENALTY;
			case 2:
				return Job.LEVEL2_MAX_PENALTY;
			default:
				return Job.LEVEL1_MAX_PENALTY;
		}
	}
}
