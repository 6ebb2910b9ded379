/*
 * Displays one behavior as a button in the behavior list. Show receives the list position, the
 * behavior and the owning BehaviorList, and fills in the title and category-coloured icon. The
 * button's click and description handlers then pass these values back to that list. Availability
 * is checked once per Show, and the result is both used for the icon alpha and passed on click.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// BehaviorListのボタンのタイトル表示を制御するクラス
/// </summary>
public class BehaviorListButton : MonoBehaviour
{
    [SerializeField]
    private TMP_Text textTitle;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Color colorNormal;
    [SerializeField]
    private Color colorDisabled;
    private Behavior behavior;
    private int index;
    private BehaviorList behaviorList;
    private bool isAvailable;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Show(int index_, Behavior behavior_, BehaviorList behaviorList_)
    {
        index = index_;
        behavior = behavior_;
        behaviorList = behaviorList_;
        textTitle.text = behavior.name;
        icon.sprite = behavior.icon;
        // The category colour is copied into a local, so halving its alpha for an unavailable
        // behavior leaves the shared categoryColors entry unchanged.
        Color color = GameController.categoryColors[(int)behavior.category];
        isAvailable = SingletonMonoBehaviour<GameController>.Instance.IsBehaviorAvailable(behavior);
        if (!isAvailable)
        {
            color.a = 0.5f;
        }
        icon.color = color;
    }

    public void OnClicked()
    {
        // The button stays clickable even when unavailable; the list receives isAvailable and
        // decides what to do. The flag is the value cached at the last Show.
        behaviorList.SelectBehavior(index, behavior, isAvailable);
    }

    public void ShowDescription()
    {
        behaviorList.ShowDescription(behavior);
    }

    public void HideDescription()
    {
        behaviorList.HideDescription();
    }
}
