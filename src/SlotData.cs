using UnityEngine;

/// <summary>
/// What the save menu shows of one slot.
/// </summary>
[System.Serializable]
public class SlotData
{
	public bool isSaved = false;
	public string date = "";
	// 保存時の経過日数
	public int day = 0;
}
