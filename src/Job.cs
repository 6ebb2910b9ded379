/*
 * Job asset for a part-time or home-work job: schedule, pay, parameter effects, required
 * parameters and skills, and an optional event. The text methods build display strings for its
 * schedule, skills and requirements, while HasRequiredParam, HasRequiredSkill and IsAvailable
 * check live state through the GameController parameter, skill and job managers. GetDestination
 * maps the job type to a Destination, and DoesUnreadEventExist reads a named flag from the
 * variable manager.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Job", menuName = "CreateJob")]
public class Job : Component {
	public enum CATEGORY {
		ARBEIT=0,
		HOMEWORK
	}
	public enum OUTFIT {
		NOTHING = 0, // 服のテイストなし
		CASUAL,		// カジュアル
		DRESSER, // おしゃれ着
		SOLID,		// かっちり
		UNIFORM,		// 制服支給

	};
	public enum TYPE {
		BREADFACTORY,
	WAREHOUSE,
	BUILDCLEANING,
	CONVENIENCESTAFF,
	SUPERMARKETSTAFF,
	CAFESTAFF,
	PUBWAITER,
	PUBCOOK,
	FOODDELIVER,
	CALLCENTER,
		GIRLSBAR,
		GENERALDUTY,
		ACCOUNTINGDUTY,
		// ホームワーク
		ADDRESSSEAL,
	DATAENTRY,
	DEBUGGER,
	MAILWRITER,
	MOVIEEDITOR,
	WEBPROGRAMER
	}

	public static int LEVEL1_MAX_PENALTY = 4;
	public static int LEVEL2_MAX_PENALTY = 3;
	public static int LEVEL3_MAX_PENALTY = 2;

	public Job.CATEGORY category;
	public TYPE type;
	public int level;
	public int duration;
	public int maxDuration;
	public int startTime;
	public int quota;
	/// <summary>
	/// Seven entries read by ArbeitTimeText with index 0 as Monday; that loop reads exactly seven,
	/// so the array needs at least seven.
	/// </summary>
	public bool[] workDays = new bool[7] { false, false, false, false, false, false, false };

	public ParameterControl[] parameterControls;// 能力にかかる影響
	public ParameterRequirement[] parameterRequirements;// 能力にかかる影響
	public Skill.TYPE[] requiredSkills;	// 必要スキルリスト

	public GameController.TRANFORM_TYPE transformType;
	public Job.OUTFIT outfit;

	public int payment;
	public int xpGain;

	public GameObject animation; // アニメーション
	public GameObject miniGame; // ミニゲーム

	public string firsttimeScenario;
	public string firsttimeFlag;

	public bool eventExists = false;
	public string eventFlag;

	public bool availableInDemo = false; // DEMO付録で利用可能

    public Job() {
        compoType = COMPONENT_TYPE.JOB;
    }

    /// <summary>
    /// Lists the work days joined by commas, then a newline and the start and end times. With
    /// workDays[0] and workDays[2] set, startTime 540 and duration 480, it joins the Monday and
    /// Wednesday labels and formats 540 and 1020 as times.
    /// </summary>
    public string ArbeitTimeText() {
		string[] dayStrings = { "月", "火", "水", "木", "金", "土", "日" };
		string ret = "";
        for (int i = 0; i < 7; i++) {
			if( workDays[i] ) {
				if(ret.Length>0) {
					ret += ",";
				}
				ret += dayStrings[i];
			}
        }
		ret += "\n";
		int endTime = startTime + duration;

		ret += GameController.TimeToStrings(startTime) + "～" + GameController.TimeToStrings(endTime);
        return ret;
	}

	/// <summary>
	/// Shows the range from duration to maxDuration, both formatted by GameController.
	/// </summary>
	public string HomeworkTimeText() {
		string ret = "";
		ret += GameController.DurationToStrings(duration) + "～" + GameController.DurationToStrings(maxDuration);
		return ret;
	}

	/// <summary>
	/// Returns a fixed placeholder label when no skills are needed, otherwise one skill name per
	/// line.
	/// </summary>
	public string SkillText() {
		if( requiredSkills.Length == 0) {
			return "特になし";
		}
        string ret = "";
        foreach ( Skill.TYPE skillType in requiredSkills ) {
			if(ret.Length>0) {
				ret += "\n";
				}
			ret += Skill.SkillName(skillType);
        }
		return ret;
	}

	/// <summary>
	/// Builds the parameter name followed by its value as a minimum percentage; an index past the
	/// end gives an empty string.
	/// </summary>
	public string ParamText(int index) {
		if(index >= parameterRequirements.Length) {
			return "";
		}
		ParameterRequirement pr = parameterRequirements[index];

		return GameController.Instance.parameterManager.GetParameterName(pr.paramType) + string.Format(" {0}%以上",pr.value);
	}
	public string SkillText(int index) {
		if (index >= requiredSkills.Length) {
			return "";
		}
		return Skill.SkillName(requiredSkills[index]);
	}

	public int RequiredSkillCount() {
		return requiredSkills.Length;
	}

	public int RequiredParameterCount() {
		return parameterRequirements.Length;
	}

	/// <summary>
	/// Scales the manager's current-value ratio by 100 to compare with the percentage in pr.value:
	/// a ratio of 0.45 gives 45, which meets 40 but not 50. An index past the end gives false.
	/// </summary>
	public bool HasRequiredParam(int index) {
		if (index >= parameterRequirements.Length) {
			return false;
		}
		ParameterRequirement pr = parameterRequirements[index];
		return  GameController.Instance.parameterManager.GetCurValueRatio(pr.paramType) *100.0f >= pr.value;

	}
	/// <summary>
	/// Checks the skill at index through the skill manager; an index past the end gives false.
	/// </summary>
	public bool HasRequiredSkill(int index) {
		if ( index >= requiredSkills.Length) {
			return false;
		}

		return GameController.Instance.skillManager.IsSkillOpened(requiredSkills[index]);
	}

	/// <summary>
	/// 必要なスキルが全て獲得済みかどうか
	/// </summary>
	public bool IsAvailable() {
		// アルバイトの申し込みをしていないか
		if( GameController.Instance.jobManager.IsJobAccepted(this)) {
			return false;
		}
		// 必要なスキルなし
		if( requiredSkills.Length == 0) {
			// This return comes before the demo check, so a job with no required skills is
			// available in demo builds even when availableInDemo is false.
			return true;
		}
		// @demo
		if(GameController.IS_DEMO && !this.availableInDemo) {
			return false;
		}

		// すべての必要なスキルをチェック
		foreach (Skill.TYPE skillType in requiredSkills) {
			if(!GameController.Instance.skillManager.IsSkillOpened(skillType)) {
				return false;
			}
		}
		// すべての必須スキルを獲得済み
		return true;
	}

	// 行き先を取得する
	public Destination GetDestination() {
		// The home-work types have no case and return null through default; FOODDELIVER maps to
		// WALKING, and four job types share OFFICE.
		switch (type) {
			case TYPE.BREADFACTORY:
				return GameController.Instance.destinationManager.GetDestination(Destination.TYPE.BREADFACTORY);
			case TYPE.WAREHOUSE:
				return GameController.Instance.destinationManager.GetDestination(Destination.TYPE.WAREHOUSE);
			case TYPE.BUILDCLEANING:
				return GameController.Instance.destinationManager.GetDestination(Destination.TYPE.OFFICE);
			case TYPE.CONVENIENCESTAFF:
				return GameController.Instance.destinationManager.GetDestination(Destination.TYPE.CONVENIENCE);
			case TYPE.SUPERMARKETSTAFF:
				return GameController.Instance.destinationManager.GetDestination(Destination.TYPE.SUPERMARKET);
			case TYPE.CAFESTAFF:
				return GameController.Instance.destinationManager.GetDestination(Destination.TYPE.CAFE);
			case TYPE.PUBWAITER:
				return GameController.Instance.destinationManager.GetDestination(Destination.TYPE.PUB);
			case TYPE.PUBCOOK:
				return GameController.Instance.destinationManager.GetDestination(Destination.TYPE.PUB);
			case TYPE.FOODDELIVER:
				return GameController.Instance.destinationManager.GetDestination(Destination.TYPE.WALKING);
			case TYPE.CALLCENTER:
				return GameController.Instance.destinationManager.GetDestination(Destination.TYPE.OFFICE);
			case TYPE.GIRLSBAR:
				return GameController.Instance.destinationManager.GetDestination(Destination.TYPE.GIRLSBAR);
			case TYPE.GENERALDUTY:
					return GameController.Instance.destinationManager.GetDestination(Destination.TYPE.OFFICE);
			case TYPE.ACCOUNTINGDUTY:
				return GameController.Instance.destinationManager.GetDestination(Destination.TYPE.OFFICE);
			default:
			return null;
		}
	}

	/// <summary>
	/// True only outside demo builds, when eventExists is set and the flag named by eventFlag is
	/// still false.
	/// </summary>
	public bool DoesUnreadEventExist() {
		if( GameController.IS_DEMO) {
			return false;
		}
		if( !eventExists) {
			return false;
		}
		if (GameController.Instance.variableManager.GetFlagValueByName(eventFlag) ) {
			return false;
		}
		return true;
	}
	/// <summary>
	/// Five labels indexed by OUTFIT value in declaration order, from NOTHING to UNIFORM.
	/// </summary>
	public static string OutfitText(Job.OUTFIT type) {
		string[] strings = { "なんでも", "カジュアル", "おしゃれ", "かっちり", "制服支給" };
		return strings[(int)type];
	}
}
