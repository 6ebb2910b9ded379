using System.IO;
using UnityEngine;

/// <summary>
/// Settings and the slot table, shared by every game. Written as JSON under persistentDataPath.
/// </summary>
[System.Serializable]
public class UserData
{
	public int version = GameController.VERSION_NUMBER;
	public SettingsData settingsData = new SettingsData();
	public SlotData[] slotDatas;
	public int maxGameRank = 0;

	public void UpdateFromParam(GameController gameController)
	{
		version = GameController.VERSION_NUMBER;
		settingsData = gameController.settingsData;
		slotDatas = gameController.slotDatas;
		maxGameRank = gameController.maxGameRank;
	}

	public void ReflectToParam(GameController gameController)
	{
		gameController.settingsData = settingsData;
		// スロット数は変えない
		for (int i = 0; i < gameController.slotDatas.Length && slotDatas != null && i < slotDatas.Length; i++)
		{
			gameController.slotDatas[i] = slotDatas[i];
		}
		gameController.maxGameRank = maxGameRank;
	}

	public void Save(string path)
	{
		File.WriteAllText(path, JsonUtility.ToJson(this));
	}

	/// <summary>
	/// Returns null when the file is missing, unreadable or of an unknown version.
	/// </summary>
	public static UserData Load(string path)
	{
		if (!File.Exists(path))
		{
			return null;
		}
		try
		{
			UserData userData = JsonUtility.FromJson<UserData>(File.ReadAllText(path));
			if (userData == null || !GameController.CheckVersion(userData.version))
			{
				return null;
			}
			return userData;
		}
		catch (System.Exception)
		{
			return null;
		}
	}
}
