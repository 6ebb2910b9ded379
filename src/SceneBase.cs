using UnityEngine;

/// <summary>
/// Base of the scene root objects (TopScene, ConversationScene, LifeScene). A scene registers itself
/// with GameController.SetCurScene in Start, which calls InitScene; StartScene, AboutToExitScene and
/// ExitScene then only set the flags that GameController reads.
/// </summary>
public class SceneBase : MonoBehaviour
{
    // インスペクタで設定(TOP / CONVERSATION / LIFE)。SetCurSceneがcurSceneTypeに写す
    public GameController.SCENE_TYPE sceneType;

    private bool isStarted;
    private bool isExiting;
    private bool isEnded;

    protected virtual void Start()
    {
    }

    /// <summary>
    /// Called on registration; clears the flags, so the scene can start again.
    /// </summary>
    public virtual void InitScene()
    {
        isStarted = false;
        isExiting = false;
        isEnded = false;
    }

    public virtual void StartScene()
    {
        isStarted = true;
    }

    /// <summary>
    /// The scene is about to be left (a fade-out is running).
    /// </summary>
    public virtual void AboutToExitScene()
    {
        isExiting = true;
    }

    public virtual void ExitScene()
    {
        isEnded = true;
    }

    public bool IsStarted()
    {
        return isStarted;
    }

    public bool IsExiting()
    {
        return isExiting;
    }

    public bool IsEnded()
    {
        return isEnded;
    }
}
