using UnityEngine;

/// <summary>
/// 受注した仕事の状況。退職後も isAccepted=false のまま残り、採用歴（実績）になる。
/// jobType は保存用（セーブはアセット参照ではなく値を持つ）。
/// </summary>
[System.Serializable]
public class JobInfo
{
	public Job job;
	public Job.TYPE jobType;
	public bool isAccepted;
	public bool achieved;		// 今日のノルマ達成済み
	public int workingTime;		// 今日働いたコマ数
	public int penalty;			// ノルマ未達成の回数
	public int acceptedDay;		// 採用された日(totalDay)

	public JobInfo(){}
	public JobInfo( Job job_, int day )
	{
		job = job_;
		jobType = job_.type;
		acceptedDay = day;
		isAccepted = true;
		achieved = false;
		workingTime = 0;
		penalty = 0;
	}
}
