using UnityEngine;

/// <summary>
/// ちょっとしたお知らせを吹き出し(LifeUI.ShowInfoBubble)で出す。
/// </summary>
public class InfoManager : MonoBehaviour
{
	public enum INFO_TYPE
	{
		VISUAL_GOOUT,		// 見た目がいい状態で外出した
		CONTINUE_SLEEP,		// 睡眠の延長
		CONTINUE_BEHAVIOR,	// 行動の延長
		NO_FOOD,			// 食べ物がない
		DRINK_IN_JOB,		// 仕事中に水分補給
		NO_DRINK,			// 飲み物がない
		TOILET_IN_JOB,		// 仕事中にトイレ
		PARAM_LIMIT,		// パラメータが限界
		STOMACHACHE,		// 腹痛
		BONUS_MOTIVATION,	// やる気ボーナス
	}

	// INFO_TYPE の順。一つのタイプに複数の言い方があるものは random で選ぶ
	private string[][] messages = {
		new string[] { "見た目に自信が持てて、前向きな気分になった！" },
		new string[] { "もう少し寝ます…", "まだ寝ていたい…", "二度寝します…" },
		new string[] { "もうちょっと続けます", "このまま続けます", "まだやめられない…" },
		new string[] { "食べ物がありません" },
		new string[] { "仕事の合間に水を飲みました" },
		new string[] { "飲み物がありません" },
		new string[] { "仕事の合間にトイレを済ませました" },
		new string[] { "もう限界！" },
		new string[] { "お腹が痛くなってきた…" },
		new string[] { "やる気が認められてボーナスが出ました！" },
	};

	/// <summary>
	/// With random set, one of the type's texts is picked at random (the CONTINUE_* calls);
	/// otherwise the first is shown.
	/// </summary>
	public void ShowMessage( INFO_TYPE type, bool random = false )
	{
		string[] texts = messages[(int)type];
		string message = random ? texts[Random.Range(0, texts.Length)] : texts[0];
		GameController.Instance.uiManager.lifeUI.ShowInfoBubble(message);
	}
}
