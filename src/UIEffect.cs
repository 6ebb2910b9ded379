using UnityEngine;

/// <summary>
/// Screen effects over the UI, one object per EX_TYPE, switched on and off by type. Positions are
/// in this layer's space (UIManager.PositionFromCanvas).
/// </summary>
public class UIEffect : MonoBehaviour
{
    /// <summary>
    /// Indexes effects, so the array must follow this order.
    /// </summary>
    public enum EX_TYPE
    {
        TIMEMETER,          // 時間スキップ中のゲージの先端
        BONUS,              // ボーナス
        MILESTONE,          // マイルストーン
        MILESTONECOMPLETE,  // マイルストーン達成
        GETSKILL,           // スキル獲得
        SMOKE,              // 行動の中断
        CONTINUEBUBBLE,     // 継続の吹き出し
    }

    [SerializeField]
    private GameObject[] effects;

    public void Show(EX_TYPE type)
    {
        effects[(int)type].SetActive(true);
    }

    public void Hide(EX_TYPE type)
    {
        effects[(int)type].SetActive(false);
    }

    // 全部消す
    public void Hide()
    {
        foreach (GameObject effect in effects)
        {
            effect.SetActive(false);
        }
    }

    public void SetEffectPos(EX_TYPE type, Vector3 pos)
    {
        effects[(int)type].transform.localPosition = pos;
    }
}
