/*
 * Runs the life scene's pause menu. Show fills the sliders and toggles from the shared settings
 * data, and each control handler writes its change straight back to that data. The save, cancel,
 * title and skip-tutorial handlers play the popup's hide, deactivate the object and then call the
 * stored callback. Save and cancel pass false; title and skip pass true and then go on to a scene
 * change or to waiting. Show must run first, because the handlers call the callback it stores.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The life scene's system menu: save, settings, back to the title and skipping the tutorial.
/// The callback's result is true when the menu started something that keeps the scene paused
/// (a scene change), false when the scene can resume.
/// </summary>
public class SystemMenu : MonoBehaviour
{
    [SerializeField]
    private PopupWindow popupWindow;

    [SerializeField]
    private Slider bgmSlider;

    [SerializeField]
    private Slider seSlider;

    [SerializeField]
    private Slider environmentSlider;

    [SerializeField]
    private Slider voiceSlider;

    [SerializeField]
    private Toggle fullscreenToggle;

    [SerializeField]
    private Toggle parameterToggle;

    [SerializeField]
    private Toggle scheduleToggle;

    [SerializeField]
    private GameObject skipTutorialButton;

    /// <summary>
    /// Stored by Show and called only after the popup's hide has finished.
    /// </summary>
    private ResultCallback callback;

    public void Show(ResultCallback callback_)
    {
        callback = callback_;

        // The window is put into its hidden state before the controls are filled and the object
        // activated, so Show at the end opens it from there.
        popupWindow.SetHidden();

        SettingsData settingsData = GameController.Instance.settingsData;
        bgmSlider.value = settingsData.bgmVolume;
        seSlider.value = settingsData.seVolume;
        environmentSlider.value = settingsData.environmentVolume;
        voiceSlider.value = settingsData.voiceVolume;
        fullscreenToggle.isOn = settingsData.isFullscreen;
        parameterToggle.isOn = settingsData.showParameter;
        scheduleToggle.isOn = settingsData.showSchedule;

        // The skip button is visible only while a tutorial runs; OnSkipTutorial checks this again
        // itself.
        skipTutorialButton.SetActive(GameController.Instance.isTutorial);

        gameObject.SetActive(true);
        popupWindow.Show();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Close(bool result)
    {
        // The result is captured by the delegate, so the menu is deactivated and the callback runs
        // only once the hide animation is over.
        popupWindow.Hide(delegate {
            Hide();
            callback(result);
        });
    }

    public void OnSave()
    {
        SoundManager.PlayPushButtonSE();

        // The menu closes after the save reports back; the save's result is not used, and the
        // scene resumes either way.
        GameController.Instance.SaveScene((bool res) => {
            Close(false);
        });
    }

    // 設定はすぐに反映・保存
    public void OnBgmVolume(float value)
    {
        // Writing the value back to the slider does not loop when the call comes from that slider,
        // because a Unity Slider set to its current value raises no change event.
        GameController.Instance.settingsData.bgmVolume = bgmSlider.value = value;
        GameController.Instance.OnSettingsUpdated();
    }

    public void OnSeVolume(float value)
    {
        GameController.Instance.settingsData.seVolume = seSlider.value = value;
        GameController.Instance.OnSettingsUpdated();
    }

    public void OnEnvironmentVolume(float value)
    {
        GameController.Instance.settingsData.environmentVolume = environmentSlider.value = value;
        GameController.Instance.OnSettingsUpdated();
    }

    public void OnVoiceVolume(float value)
    {
        GameController.Instance.settingsData.voiceVolume = voiceSlider.value = value;
        GameController.Instance.OnSettingsUpdated();
    }

    public void OnFullscreen(bool value)
    {
        GameController.Instance.settingsData.isFullscreen = fullscreenToggle.isOn = value;
        GameController.Instance.OnSettingsUpdated();
    }

    public void OnShowParameter(bool value)
    {
        GameController.Instance.settingsData.showParameter = parameterToggle.isOn = value;
        GameController.Instance.OnSettingsUpdated();
    }

    public void OnShowSchedule(bool value)
    {
        GameController.Instance.settingsData.showSchedule = scheduleToggle.isOn = value;
        GameController.Instance.OnSettingsUpdated();
    }

    public void OnTitle()
    {
        SoundManager.PlayPushButtonSE();

        // The callback runs before the scenario is aborted and the scene is changed, so the caller
        // has already handled the true result when the title loads.
        popupWindow.Hide(delegate {
            Hide();
            callback(true);
            // A tutorial (or other scenario) left running would keep the next game's scene paused;
            // ending it also ends the tutorial.
            if (GameController.Instance.IsScenarioOngoing()) GameController.Instance.scenarioManager.AbortScenario();
            GameController.Instance.ChangeSceneTo(GameController.SCENE_TYPE.TOP);
        });
    }

    public void OnSkipTutorial()
    {
        GameController gameController = GameController.Instance;
        // Returns with no sound when no tutorial is running.
        if (!gameController.isTutorial) return;

        SoundManager.PlayPushButtonSE();

        // 残りのチュートリアル(シナリオ)を飛ばす
        gameController.OnSkipTutorial();
        // The conversation window is hidden before the scenario is skipped, so no line of the
        // skipped scenario stays on screen.
        gameController.uiManager.conversationUI.Hide();
        gameController.scenarioManager.SkipScenario();
        // The skipped scenario's StartLifeScene is not carried out: the scene waits for a command.
        popupWindow.Hide(delegate {
            Hide();
            callback(true);
            GameController.FindLifeScene().StartWaiting();
        });
    }

    public void OnCancel()
    {
        SoundManager.PlayNegativeSE();
        // Resumes the scene without saving anything.
        Close(false);
    }
}
