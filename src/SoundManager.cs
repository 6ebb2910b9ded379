using System.Collections;
using UnityEngine;

/// <summary>
/// BGM・効果音・環境音・ボイスの再生。クリップは Resources から種類名・ラベル名で読む
/// (例: "Sound/BGM/LOUNGE2", "Sound/SE/CLOUD")。
/// 各 AudioSource の音量 = 設定の音量 × フェード(× BGM はミュート)。
/// </summary>
public class SoundManager : MonoBehaviour
{
	public enum BGM_TYPE
	{
		NONE,
		LOUNGE2,
		CLAVINET,
		FUNK,
	}

	/// <summary>
	/// Alphabetical. Also a serialized field (BlinkIcon.soundType), so append new members at the
	/// end only.
	/// </summary>
	public enum SE_TYPE
	{
		BAD2,
		BONUS,
		CLICK,
		CLOUD,
		EXPLOSION,
		INFO_A,
		MILESTONE,
		NEWDAY,
		PEW,
		PEW2,
		POP3,
		SUCCESS,
		SWING,
		WARP,
	}

	/// <summary>
	/// In the order of the scenario IDs 0001..0031 (ScenarioManager.miniVoiceTypeParams).
	/// </summary>
	public enum MINI_VOICE_TYPE
	{
		SURPRISE_S,
		SURPRISE_L,
		CONFUSED,
		WORRY,
		DETERMIN,
		SATISFY_S,
		SATISFY_L,
		FUNNY,
		PROUDLY,
		CHUCKLE,
		DISCONTENT,
		ANGRY_S,
		ANGRY_L,
		GIVE_UP1,
		GIVE_UP2,
		NOT_SATISFY,
		SIGH,
		WEAK,
		YAWN,
		ENDURE,
		REGRET,
		EXHAUSTED,
		ABOUT_TO_CRY,
		CRY_S,
		CRY_L,
		IDEA,
		CONSENT,
		ADMIRE,
		WONDERFUL,
		PUT_OFF,
		SUCCESS,
	}

	// 限界時のボイス(ChibiChara)
	public enum LIMIT_VOICE_TYPE
	{
		NONE,
		DESIRE,
		THIRST,
		HUNGRY,
		DEFECATE,
		SLEEPINESS,
		BOREDOM,
	}

	// 行動アニメーションの環境音(BehaviorAnimation.environmentType)
	public enum ENVIRONMENT_TYPE
	{
		NONE,
	}

	private static readonly string BGM_PATH = "Sound/BGM/";
	private static readonly string SE_PATH = "Sound/SE/";
	private static readonly string ENVIRONMENT_PATH = "Sound/Environment/";
	private static readonly string MINI_VOICE_PATH = "Sound/Voice/Mini/";
	private static readonly string LIMIT_VOICE_PATH = "Sound/Voice/Limit/";

	// ボタン操作音のラベル
	private static readonly string SE_NEGATIVE = "NEGATIVE";
	private static readonly string SE_POSITIVE = "POSITIVE";
	private static readonly string SE_PUSH_BUTTON = "PUSH_BUTTON";
	private static readonly string SE_SELECT_BUTTON = "SELECT_BUTTON";

	// MuteBGM の後、BGM が元の音量に戻るまでの秒数
	private static readonly float UNMUTE_DURATION = 0.5f;

	[SerializeField]
	private AudioSource bgmSource;
	[SerializeField]
	private AudioSource seSource;
	[SerializeField]
	private AudioSource environmentSource;
	[SerializeField]
	private AudioSource voiceSource;

	// 設定の音量(0～1)
	public float bgmVolume = 1f;
	public float seVolume = 1f;
	public float environmentVolume = 1f;
	public float voiceVolume = 1f;

	/// <summary>
	/// A volume factor moving from one value to another over some seconds of frames.
	/// </summary>
	private class VolumeFade
	{
		public float value = 1f;
		public bool stopAtEnd;
		private float from;
		private float to;
		private float duration;
		private float time;
		private bool isFading;

		public void Start(float from_, float to_, float duration_, bool stopAtEnd_)
		{
			from = from_;
			to = to_;
			duration = duration_;
			time = 0f;
			stopAtEnd = stopAtEnd_;
			isFading = duration > 0f;
			value = isFading ? from : to;
		}

		public void Set(float value_)
		{
			value = value_;
			isFading = false;
			stopAtEnd = false;
		}

		// True on the frame the fade ends.
		public bool Step(float deltaTime)
		{
			if (!isFading)
			{
				return false;
			}
			time += deltaTime;
			if (time >= duration)
			{
				value = to;
				isFading = false;
				return true;
			}
			value = Mathf.Lerp(from, to, time / duration);
			return false;
		}
	}

	private VolumeFade bgmFade = new VolumeFade();
	private VolumeFade bgmMute = new VolumeFade();
	private float muteTimer = 0f;
	private VolumeFade environmentFade = new VolumeFade();
	private bool environmentPaused = false;

	// Update is called once per frame
	void Update()
	{
		float deltaTime = Time.deltaTime;

		if (bgmFade.Step(deltaTime) && bgmFade.stopAtEnd)
		{
			bgmSource.Stop();
			bgmFade.Set(1f);
		}

		// ミュートの時間が過ぎたら元の音量に戻す
		if (muteTimer > 0f)
		{
			muteTimer -= deltaTime;
			if (muteTimer <= 0f)
			{
				muteTimer = 0f;
				bgmMute.Start(0f, 1f, UNMUTE_DURATION, false);
			}
		}
		bgmMute.Step(deltaTime);

		// 一時停止中の環境音はフェードも止まる
		if (!environmentPaused && environmentFade.Step(deltaTime) && environmentFade.stopAtEnd)
		{
			environmentSource.Stop();
			environmentFade.Set(1f);
		}

		ApplyVolumes();
	}

	private void ApplyVolumes()
	{
		bgmSource.volume = bgmVolume * bgmFade.value * bgmMute.value;
		seSource.volume = seVolume;
		environmentSource.volume = environmentVolume * environmentFade.value;
		voiceSource.volume = voiceVolume;
	}

	//-------------------------
	//　音量
	//-------------------------

	/// <summary>
	/// Back to the defaults of a first start (SettingsData's initial values).
	/// </summary>
	public void ResetVolume()
	{
		SettingsData defaults = new SettingsData();
		bgmVolume = defaults.bgmVolume;
		seVolume = defaults.seVolume;
		environmentVolume = defaults.environmentVolume;
		voiceVolume = defaults.voiceVolume;
		ApplyVolumes();
	}

	public void SetBGMVolume(float volume)
	{
		bgmVolume = volume;
		ApplyVolumes();
	}

	public void SetSEVolume(float volume)
	{
		seVolume = volume;
		ApplyVolumes();
	}

	public void SetEnvVolume(float volume)
	{
		environmentVolume = volume;
		ApplyVolumes();
	}

	public void SetVoiceVolume(float volume)
	{
		voiceVolume = volume;
		ApplyVolumes();
	}

	//-------------------------
	//　BGM
	//-------------------------

	public void PlayBGM(BGM_TYPE type, float fade)
	{
		if (type == BGM_TYPE.NONE)
		{
			StopBGM(fade);
			return;
		}
		PlayBGM(type.ToString(), fade);
	}

	/// <summary>
	/// Starts the BGM at once and fades it in over fade seconds (0: full volume at once). The BGM
	/// already playing continues, fading back in if it was fading out.
	/// </summary>
	public void PlayBGM(string label, float fade)
	{
		AudioClip clip = Resources.Load<AudioClip>(BGM_PATH + label);
		if (bgmSource.isPlaying && bgmSource.clip == clip)
		{
			bgmFade.Start(bgmFade.value, 1f, fade, false);
			ApplyVolumes();
			return;
		}
		bgmSource.clip = clip;
		bgmSource.loop = true;
		bgmFade.Start(0f, 1f, fade, false);
		ApplyVolumes();
		bgmSource.Play();
	}

	/// <summary>
	/// Fades the BGM out over fade seconds, then stops it (0: at once).
	/// </summary>
	public void StopBGM(float fade)
	{
		if (!bgmSource.isPlaying)
		{
			return;
		}
		if (fade <= 0f)
		{
			bgmSource.Stop();
			bgmFade.Set(1f);
			ApplyVolumes();
			return;
		}
		bgmFade.Start(bgmFade.value, 0f, fade, true);
	}

	/// <summary>
	/// Silences the BGM for the given seconds (under a jingle), then brings it back.
	/// </summary>
	public void MuteBGM(float duration)
	{
		muteTimer = Mathf.Max(muteTimer, duration);
		bgmMute.Set(0f);
		ApplyVolumes();
	}

	//-------------------------
	//　効果音
	//-------------------------

	public static void PlaySE(SE_TYPE type)
	{
		GameController.Instance.soundManager.PlaySEByType(type);
	}

	public static void PlayClickSE()
	{
		PlaySE(SE_TYPE.CLICK);
	}

	public static void PlayNegativeSE()
	{
		GameController.Instance.soundManager.PlayOneShotSE(SE_NEGATIVE);
	}

	public static void PlayPositiveSE()
	{
		GameController.Instance.soundManager.PlayOneShotSE(SE_POSITIVE);
	}

	public static void PlayPushButtonSE()
	{
		GameController.Instance.soundManager.PlayOneShotSE(SE_PUSH_BUTTON);
	}

	public static void PlaySelectButtonSE()
	{
		GameController.Instance.soundManager.PlayOneShotSE(SE_SELECT_BUTTON);
	}

	/// <summary>
	/// Short effects overlap as one-shots on the SE source.
	/// </summary>
	public void PlaySEByType(SE_TYPE type)
	{
		PlayOneShotSE(type.ToString());
	}

	private void PlayOneShotSE(string label)
	{
		seSource.PlayOneShot(Resources.Load<AudioClip>(SE_PATH + label));
	}

	/// <summary>
	/// A scenario's SE plays as the SE source's clip, so StopSE can stop it by its label.
	/// </summary>
	public void PlaySE(string label)
	{
		seSource.clip = Resources.Load<AudioClip>(SE_PATH + label);
		seSource.loop = false;
		seSource.Play();
	}

	public void PlaySE(string label, float delay)
	{
		if (delay <= 0f)
		{
			PlaySE(label);
			return;
		}
		StartCoroutine(DelayedSE(label, delay));
	}

	private IEnumerator DelayedSE(string label, float delay)
	{
		yield return new WaitForSeconds(delay);
		PlaySE(label);
	}

	public void StopSE(string label)
	{
		if (seSource.clip != null && seSource.clip.name == label)
		{
			seSource.Stop();
		}
	}

	//-------------------------
	//　環境音(ループ)
	//-------------------------

	public void PlayEnvironment(ENVIRONMENT_TYPE type)
	{
		if (type == ENVIRONMENT_TYPE.NONE)
		{
			return;
		}
		PlayEnvironmentByID(type.ToString());
	}

	public void PlayEnvironmentByID(string ID)
	{
		environmentSource.clip = Resources.Load<AudioClip>(ENVIRONMENT_PATH + ID);
		environmentSource.loop = true;
		environmentFade.Set(1f);
		environmentPaused = false;
		ApplyVolumes();
		environmentSource.Play();
	}

	/// <summary>
	/// Fades the environment sound out over fade seconds, then stops it (0: at once).
	/// </summary>
	public void StopEnvironment(float fade = 0f)
	{
		// A paused sound does not fade, so it stops at once.
		if (fade <= 0f || environmentPaused)
		{
			environmentSource.Stop();
			environmentPaused = false;
			environmentFade.Set(1f);
			ApplyVolumes();
			return;
		}
		environmentFade.Start(environmentFade.value, 0f, fade, true);
	}

	public void PauseEnvironment()
	{
		if (environmentSource.isPlaying)
		{
			environmentSource.Pause();
			environmentPaused = true;
		}
	}

	public void ResumeEnvironment()
	{
		if (environmentPaused)
		{
			environmentSource.UnPause();
			environmentPaused = false;
		}
	}

	public bool IsEnvironmentPlaying()
	{
		return environmentSource.isPlaying;
	}

	public bool IsEnvironmentPaused()
	{
		return environmentPaused;
	}

	//-------------------------
	//　ボイス
	//-------------------------

	public void PlayMiniVoice(MINI_VOICE_TYPE type)
	{
		PlayVoice(MINI_VOICE_PATH + type.ToString());
	}

	public void PlayLimitVoice(LIMIT_VOICE_TYPE type)
	{
		if (type == LIMIT_VOICE_TYPE.NONE)
		{
			return;
		}
		PlayVoice(LIMIT_VOICE_PATH + type.ToString());
	}

	// 新しいボイスは前のボイスを止める
	private void PlayVoice(string path)
	{
		voiceSource.clip = Resources.Load<AudioClip>(path);
		voiceSource.loop = false;
		voiceSource.Play();
	}
}
