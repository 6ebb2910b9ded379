using UnityEngine;

/// <summary>
/// The animation of a behavior or job in the life scene (Behavior.animation and the transport
/// animations are prefabs holding one). LifeScene slides it in and out; this plays its looping
/// environment sound and shows the variant of the item in use.
/// </summary>
public class BehaviorAnimation : MonoBehaviour
{
    private readonly float SOUND_FADE_DURATION = 0.5f;

    // 同じアニメーションかどうかの判定に使う(LifeScene.IsSameAnimation)
    public string ID = "";
    public SoundManager.ENVIRONMENT_TYPE environmentType;

    [SerializeField]
    private Animator animator;
    // 食べ物・飲み物の種類ごとの差分。showExclusiveで一つだけ表示
    [SerializeField]
    private GameObject[] variations = new GameObject[0];

    public void showExclusive(int index)
    {
        for (int i = 0; i < variations.Length; i++)
        {
            variations[i].SetActive(i == index);
        }
    }

    /// <summary>
    /// "return": the backward motion (the item is put back).
    /// </summary>
    public void SetBool(string name, bool value)
    {
        animator.SetBool(name, value);
    }

    public void PlaySound()
    {
        // NONEは鳴らさない(SoundManager側で判定)
        SingletonMonoBehaviour<GameController>.Instance.soundManager.PlayEnvironment(environmentType);
    }

    public void StopSound()
    {
        // 鳴らしていないときは他の環境音を止めない
        if (environmentType == SoundManager.ENVIRONMENT_TYPE.NONE)
        {
            return;
        }
        SingletonMonoBehaviour<GameController>.Instance.soundManager.StopEnvironment(SOUND_FADE_DURATION);
    }

    /// <summary>
    /// Stops the motion while the life scene is paused (LifeScene pauses the sound itself).
    /// </summary>
    public void Pause(bool value)
    {
        // 止めている間はAnimatorを動かさない
        animator.enabled = !value;
    }
}
