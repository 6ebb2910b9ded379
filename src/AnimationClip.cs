using UnityEngine;

public delegate void OnAnimationClipEnded();

/// <summary>
/// The game's own animation clip (not the engine's): a prefab that ConversationScene.LoadAnimation
/// puts into the conversation scene and the scenario plays (0021-0023, 0058, 0059). Play and each
/// trigger run for duration seconds, then the callback given fires once.
/// </summary>
public class AnimationClip : MonoBehaviour
{
    private readonly float FADE_DURATION = 0.5f;

    // 再生・トリガー後の動きの長さ(秒)
    [SerializeField]
    private float duration = 1.0f;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private CanvasGroup canvasGroup;

    private OnAnimationClipEnded endCallback;
    private bool isPlaying;
    private float timer;
    private float fadeTimer;

    void Update()
    {
        // startFadeのときは自分でフェードインする
        if (fadeTimer > 0)
        {
            fadeTimer -= Time.deltaTime;
            canvasGroup.alpha = 1f - Mathf.Clamp01(fadeTimer / FADE_DURATION);
        }

        if (!isPlaying)
        {
            return;
        }

        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            isPlaying = false;
            // Cleared before the call, so a callback that sets a new trigger keeps its own one.
            OnAnimationClipEnded callback = endCallback;
            endCallback = null;
            if (callback != null)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// startFade: the clip fades itself in and nobody waits for it (the caller passes no callback).
    /// </summary>
    public void Play(bool startFade, OnAnimationClipEnded callback)
    {
        gameObject.SetActive(true);
        if (startFade)
        {
            fadeTimer = FADE_DURATION;
            canvasGroup.alpha = 0f;
        }
        else
        {
            fadeTimer = 0;
            canvasGroup.alpha = 1f;
        }
        StartMotion(callback);
    }

    /// <summary>
    /// endSync: the scenario goes on at once (no callback); otherwise the callback fires when the
    /// triggered motion ends.
    /// </summary>
    public void SetTrigger(string trigger, bool endSync, OnAnimationClipEnded callback)
    {
        animator.SetTrigger(trigger);
        StartMotion(callback);
    }

    /// <summary>
    /// Switches a direct child object of the clip by name.
    /// </summary>
    public void SetSubObjectEnabled(string name, bool value)
    {
        Transform sub = transform.Find(name);
        if (sub != null)
        {
            sub.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// アニメーションに渡す特別な処理の指示(Animatorのbool)
    /// </summary>
    public void SetFlag(string name, bool value)
    {
        animator.SetBool(name, value);
    }

    private void StartMotion(OnAnimationClipEnded callback)
    {
        endCallback = callback;
        timer = duration;
        isPlaying = true;
    }
}
