using UnityEngine;

/// <summary>
/// アイコンを隠したり表示したりするアニメーションを制御するクラス
/// </summary>
public class BlinkIcon : MonoBehaviour
{
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private SoundManager.SE_TYPE soundType;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 点滅アニメーションを開始する
    /// </summary>
    public void StartBlink()
    {
        // The trigger names must match the Animator controller's transitions.
        animator.SetTrigger("Empty");
    }

    /// <summary>
    /// 点滅を止める
    /// </summary>
    public void StopBlink()
    {
        animator.SetTrigger("NotEmpty");
    }
    public void PlaySound()
    {
        // Meant to be called from an animation event so the sound lines up with the blink.
        SoundManager.PlaySE(soundType);
    }
}
