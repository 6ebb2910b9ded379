using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One entry in the recent-behavior list. A click passes its behavior back to the BehaviorUI that
/// created it.
/// </summary>
public class HistoryItem : MonoBehaviour
{
    [SerializeField]
    private TMP_Text textTitle = null;
    [SerializeField]
    private Image imageIcon = null;

    Behavior behavior = null;
    BehaviorUI behaviorUI = null;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Show(Behavior behavior_, BehaviorUI behaviorUI_)
    {
        behavior = behavior_;
        behaviorUI = behaviorUI_;

        textTitle.text = behavior.name;
        imageIcon.sprite = behavior.icon;
    }

    public void OnClick()
    {
        behaviorUI.SelectBehaviour(behavior);
    }
}
