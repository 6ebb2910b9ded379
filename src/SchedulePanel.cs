using UnityEngine;
using TMPro;

/// <summary>
/// Shows one schedule item on the life screen (the one just set, the next one, or one that was
/// cancelled) until it is hidden.
/// </summary>
public class SchedulePanel : MonoBehaviour
{
    [SerializeField]
    private TMP_Text textName;
    [SerializeField]
    private TMP_Text textTime;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Show(ScheduleItem scheduleItem)
    {
        textName.text = scheduleItem.GetNameText();
        textTime.text = scheduleItem.GetRangeText();
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
