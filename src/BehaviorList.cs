/*
 * Popup for choosing a behavior for one parameter. The header shows the parameter's name,
 * description, value and icon, and only the ParameterSet of that type is shown. Each behavior gets
 * a button, and the buttons call back into SelectBehavior, ShowDescription and HideDescription.
 * SelectBehavior closes the popup and reports the behavior type as an int; OnClose reports -1.
 * During the tutorial, tutorial flags are cleared at fixed step indices when the popup finishes
 * opening and when a behavior is picked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BehaviorList : MonoBehaviour
{
    [SerializeField]
    private PopupWindow popupWindow;

    // Header
    [SerializeField]
    private TMP_Text parameterTitle;
    [SerializeField]
    private TMP_Text parameterDesc;
    [SerializeField]
    private TMP_Text parameterValue;
    [SerializeField]
    private TMP_Text listTitle;
    [SerializeField]
    private Image parameterIcon;

    // Description
    [SerializeField]
    private BehaviorDescription description;

    // List
    [SerializeField]
    private Transform listBase;
    [SerializeField]
    private GameObject buttonPrefab;

    [SerializeField]
    private ParameterSet[] parameterSets;

    /// <summary>
    /// Behaviors being listed; Show sets them before ShowList reads them.
    /// </summary>
    private Behavior[] curBehaviors;

    private ListCallback callback;

    void Start()
    {
    }

    void Update()
    {
    }

    
    public void Show(Parameter parameter, Behavior[] behaviors, string title, ListCallback callback_)
    {
        GameController gameController = GameController.Instance;

        callback = callback_;

        curBehaviors = behaviors;

        // Hide(false) stops the description at once, so no fade left from an earlier opening
        // carries on.
        description.Hide(false);

        // Header
        parameterTitle.text = parameter.name;
        parameterDesc.text = parameter.description;
        parameterValue.text = gameController.parameterManager.GetParamValueDetailedText(parameter.type);
        parameterIcon.sprite = parameter.icon;
        ShowParameterSet(parameter.type);
        listTitle.text = title;

        // List
        ClearList();
        ShowList();

        // The open-completion callback advances only tutorial steps 6 and 9. The return statements
        // just end the callback.
        popupWindow.Show(delegate {

            // チュートリアル再生中なら…
            if (gameController.isTutorial)
            {
                if (gameController.tutorialFlagIndex == 6)
                {
                    gameController.ClearTutorialFlag(6);
                    return;
                }
                else if (gameController.tutorialFlagIndex == 9)
                {
                    gameController.ClearTutorialFlag(9);
                    return;
                }
            }
        });
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnClose()
    {
        SoundManager.PlayNegativeSE();

        popupWindow.Hide(delegate {
            Hide();
            callback(-1);
        });
    }

    /// <summary>
    /// Closes the popup without deactivating the object and without calling the Show callback. The
    /// caller's callback runs once the popup has hidden.
    /// </summary>
    public void ClosePopup(GeneralCallback callback_)
    {
        popupWindow.Hide(delegate {
            callback_();
        });
    }

    public void SelectBehavior(int index, Behavior behavior, bool isAvailable)
    {
        SoundManager.PlaySelectButtonSE();

        GameController gameController = GameController.Instance;

        // チュートリアル中なら…
        if (gameController.isTutorial)
        {
            // In the tutorial the availability check is skipped. Step 7 swaps the UI mask for the
            // mask panel, step 10 only removes the mask, and then the behavior is reported as
            // chosen.
            if (gameController.tutorialFlagIndex == 7)
            {
                gameController.ClearTutorialFlag(7);
                gameController.uiManager.HideUIMask();
                gameController.uiManager.ShowMaskPanel();
            }
            else if(gameController.tutorialFlagIndex == 10)
            {
                gameController.uiManager.HideUIMask();
                gameController.ClearTutorialFlag(10);
            }
        }
        else
        {
            // チュートリアル以外だったら…
            if (!isAvailable)
            {
                // 不可能な行動はキャンセル扱い
                BehaviorManager behaviorManager = gameController.behaviorManager;
                // Outside the tutorial, an unavailable behavior only shows the reason it cannot be
                // done. The popup stays open and nothing is reported.
                behaviorManager.ShowConditionMessage(behaviorManager.IsBehaviorAvailable(behavior), delegate {});
                return;
            }
        }

        popupWindow.Hide(delegate {
            Hide();
            // The behavior type reaches the Show callback as an int, after the popup has hidden
            // and the object has been deactivated.
            callback((int)behavior.type);
        });
    }

    public void ShowDescription(Behavior behavior)
    {
        description.Show(behavior);
    }

    public void HideDescription()
    {
        description.Hide(true);
    }

    /**
     * リストを表示する
     * 
     * behavior コマンドリスト
     */
    private void ShowList()
    {
        // An empty behavior array leaves the list empty.
        if (curBehaviors.Length == 0) return;

        for (int i = 0;i < curBehaviors.Length; ++i)
        {
            var behavior = curBehaviors[i];

            var buttonObject = GameObject.Instantiate(buttonPrefab);
            buttonObject.transform.SetParent(listBase, false);
            buttonObject.name = string.Format("BehaviorListButton{0:D2}", i);

            // Each button gets its index, its behavior and this list, so it can call
            // SelectBehavior and the description methods.
            buttonObject.GetComponent<BehaviorListButton>().Show(i, behavior, this);
        }
    }

    /**
     * リストの子供のUIItem全部削除
     */
    private void ClearList()
    {
        while (listBase.childCount > 0)
        {
            var child = listBase.GetChild(0);
            // Detaching before the deferred Destroy lowers childCount now, so the loop can end.
            child.SetParent(null);
            Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Shows each ParameterSet whose type matches and hides the rest. If none matches, all of them
    /// are hidden.
    /// </summary>
    private void ShowParameterSet(Parameter.TYPE paramType)
    {
        foreach (var paramSet in parameterSets)
        {
            if (paramSet.paramType == paramType)
            {
                paramSet.Show();                
            }
            else
            {
                paramSet.Hide();
            }
        }
    }
}
