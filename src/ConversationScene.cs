using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The conversation scene (root object "ConversationScene", sceneType CONVERSATION): a background,
/// the conversation UI over it, the scenario's animations and effects, and the choices. Lines and
/// choices of the running scenario come here (DialogInterface).
/// </summary>
public class ConversationScene : SceneBase, DialogInterface
{
    /// <summary>
    /// Scenario 0050/0051: ID 0001 is the first member.
    /// </summary>
    public enum EFFECT_TYPE
    {
        SPARKLE,        // 0001 キラキラ
        FOCUS_LINES,    // 0002 集中線
        SHOCK,          // 0003 ガーン
        RAIN            // 0004 雨
    }

    private readonly string BACKGROUND_PATH = "Background/";

    // LoadAnimationで読み込んだアニメーション
    public AnimationClip curAnimationClip;

    [SerializeField]
    private Image background;
    [SerializeField]
    private GameObject selectionPanel;
    [SerializeField]
    private Transform optionBase;
    // 選択肢一つ分(TMP_Textを持つ)
    [SerializeField]
    private GameObject optionPrefab;
    [SerializeField]
    private Transform animationBase;
    // LoadAnimationで名前から探すAnimationClipのプレハブ
    [SerializeField]
    private GameObject[] animationPrefabs = new GameObject[0];
    // EFFECT_TYPEの順
    [SerializeField]
    private GameObject[] effects = new GameObject[0];

    private int optionCount;
    private bool isBackgroundFading;
    private float backgroundDuration;
    private float backgroundTimer;

    protected override void Start()
    {
        base.Start();

        if (SingletonMonoBehaviour<GameController>.Instance != null)
        {
            SingletonMonoBehaviour<GameController>.Instance.SetCurScene(this);
        }

        if (!IsStarted())
        {
            StartScene();
        }
    }

    void Update()
    {
        if (isBackgroundFading)
        {
            backgroundTimer += Time.deltaTime;
            if (backgroundTimer >= backgroundDuration)
            {
                SetBackgroundAlpha(1f);
                isBackgroundFading = false;
            }
            else
            {
                SetBackgroundAlpha(backgroundTimer / backgroundDuration);
            }
        }
    }

    public override void StartScene()
    {
        if (IsStarted()) return;
        base.StartScene();

        GameController.Instance.uiManager.ShowConversationUI();
    }

    public override void ExitScene()
    {
        // 最後のセリフを次のシーンに残さない
        GameController.Instance.uiManager.conversationUI.dialogBox.Hide();
        base.ExitScene();
    }

    public void ShowDescription(Description description, bool wait)
    {
        GameController.Instance.uiManager.conversationUI.dialogBox.ShowDescription(description, wait);
    }

    public void ShowDialog(Dialog dialog, bool wait)
    {
        GameController.Instance.uiManager.conversationUI.SetSpeaker(dialog.chara);
        GameController.Instance.uiManager.conversationUI.dialogBox.ShowDialog(dialog, wait);
    }

    /// <summary>
    /// One option per entry (named Option00, Option01, ... with its label); the scenario waits
    /// until OnOption.
    /// </summary>
    public void ShowSelection(Selections selections)
    {
        ClearOptions();
        for (int i = 0; i < selections.options.Count; i++)
        {
            GameObject optionObj = Instantiate(optionPrefab);
            optionObj.transform.SetParent(optionBase, false);
            optionObj.name = string.Format("Option{0:D2}", i);
            optionObj.GetComponentInChildren<TMP_Text>(true).text = selections.options[i].value;
            optionObj.SetActive(true);
        }
        optionCount = selections.options.Count;
        selectionPanel.SetActive(true);

        // 選ぶまでシナリオを止めておく(OptionSelectedで再開)
        GameController.Instance.scenarioManager.PauseScenario(true);
    }

    /// <summary>
    /// 選択肢のクリック: index from 0, as the options are named.
    /// </summary>
    public void OnOption(int index)
    {
        if (index < 0 || index >= optionCount)
        {
            return;
        }
        SoundManager.PlaySelectButtonSE();

        HideSelection();
        GameController.Instance.scenarioManager.OptionSelected(index);
    }

    public void HideSelection()
    {
        ClearOptions();
        selectionPanel.SetActive(false);
    }

    public void ShowCharacter(GameController.DIRECTION2D direction, CharaParam.TYPE type, ConversationChara.BASE_TYPE baseType,
        ConversationChara.EXPRESSION expression, ConversationChara.SIZE size, bool immediate, GeneralCallback callback)
    {
        // このシーンのキャラは会話UIの上に出る
        ConversationUI conversationUI = GameController.Instance.uiManager.conversationUI;
        conversationUI.Show();
        conversationUI.ShowCharacter(direction, type, baseType, expression, size, immediate, callback);
    }

    public void HideCharacter(CharaParam.TYPE type, bool immediate, GeneralCallback callback)
    {
        GameController.Instance.uiManager.conversationUI.HideCharacter(type, immediate, callback);
    }

    public void SetCharaExpression(CharaParam.TYPE type, ConversationChara.EXPRESSION expression)
    {
        GameController.Instance.uiManager.conversationUI.SetCharaExpression(type, expression);
    }

    /// <summary>
    /// The new background fades in over seconds (0: at once). The scenario does not wait.
    /// </summary>
    public void SetBackgroundImage(string name, float seconds)
    {
        background.sprite = Resources.Load<Sprite>(BACKGROUND_PATH + name);
        backgroundDuration = seconds;
        backgroundTimer = 0;
        isBackgroundFading = seconds > 0;
        SetBackgroundAlpha(isBackgroundFading ? 0f : 1f);
    }

    /// <summary>
    /// The AnimationClip prefab of that name, made under the scene; null when there is none (the
    /// caller skips it). The previous one is removed.
    /// </summary>
    public AnimationClip LoadAnimation(string name)
    {
        ClearAnimation();
        foreach (GameObject prefab in animationPrefabs)
        {
            if (prefab.name == name)
            {
                GameObject clone = Instantiate(prefab);
                clone.transform.SetParent(animationBase, false);
                curAnimationClip = clone.GetComponent<AnimationClip>();
                break;
            }
        }
        return curAnimationClip;
    }

    public void ClearAnimation()
    {
        if (curAnimationClip == null) return;
        curAnimationClip.transform.SetParent(null);
        Destroy(curAnimationClip.gameObject);
        curAnimationClip = null;
    }

    public void ShowEffect(EFFECT_TYPE type, bool value)
    {
        // 用意のないエフェクトは何もしない
        if ((int)type >= effects.Length)
        {
            return;
        }
        effects[(int)type].SetActive(value);
    }

    private void ClearOptions()
    {
        while (optionBase.childCount > 0)
        {
            Transform child = optionBase.GetChild(0);
            // Destroy is deferred, so the child is detached first for childCount to fall.
            child.SetParent(null);
            Destroy(child.gameObject);
        }
        optionCount = 0;
    }

    private void SetBackgroundAlpha(float alpha)
    {
        Color color = background.color;
        color.a = alpha;
        background.color = color;
    }
}
