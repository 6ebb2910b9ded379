using UnityEngine;

/// <summary>
/// User settings, kept in UserData. The initializers are the defaults of a first start.
/// </summary>
[System.Serializable]
public class SettingsData
{
	// 音量(0～1)
	public float bgmVolume = 0.8f;
	public float seVolume = 0.8f;
	public float environmentVolume = 0.8f;
	public float voiceVolume = 0.8f;

	// 画面
	public bool isFullscreen = false;

	// パラメータ・予定の変化を表示
	public bool showParameter = true;
	public bool showSchedule = true;
}
