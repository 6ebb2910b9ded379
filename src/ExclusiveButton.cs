using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Weekday header button: a left click calls OnWeekday with false and a right click with true.
/// Other buttons are ignored.
/// </summary>
public class ExclusiveButton : MonoBehaviour
{
    [SerializeField]
    int index = 0;

    [SerializeField]
    TimeTableUI timeTableUI = null;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnClick(BaseEventData eventData)
    {
        // Assumes the event data is a PointerEventData; any other type throws here.
        switch (((PointerEventData)eventData).button)
        {
            case PointerEventData.InputButton.Left:
                timeTableUI.OnWeekday(index, false);
                break;
            case PointerEventData.InputButton.Right:
                timeTableUI.OnWeekday(index, true);
                break;
        }
    }
}
