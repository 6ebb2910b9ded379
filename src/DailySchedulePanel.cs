/*
 * Fills a panel with a daily routine's name, start and end times and active weekdays, then fades
 * in the shared description panel unless the tutorial is running.
 */
using TMPro;
using UnityEngine;

public class DailySchedulePanel : MonoBehaviour
{
    [SerializeField]
    private TMP_Text textName = null;
    [SerializeField]
    private TMP_Text textStart = null;
    [SerializeField]
    private TMP_Text textEnd = null;
    [SerializeField]
    private TMP_Text textWeekday = null;
    
    [SerializeField]
    private DescriptionPanel descriptionPanel = null;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ShowDailySchedule(DailySchedule dailySchedule)
    {
        textName.text = dailySchedule.GetNameText();
        textStart.text = GameController.TimeToStrings(dailySchedule.startTime);
        // The shown end is the cell after endTime, wrapped to the day's start. An endTime of
        // TIMECELLS_IN_DAY - 1 shows as time 0.
        int e = dailySchedule.endTime + 1;
        if(e >= GameController.TIMECELLS_IN_DAY)
        {
            e -= GameController.TIMECELLS_IN_DAY;
        }
        textEnd.text= GameController.TimeToStrings(e);

        // Joins the names of the active days with commas. With no day active, the text is empty.
        string strWeekday = "";
        for (int i = 0; i < 7; i++)
        {
            if (dailySchedule.weekDays[i])
            {
                if(strWeekday.Length > 0)
                {
                    strWeekday += ",";
                }
                strWeekday += GameController.WEEKDAY_NAMES[i];
            }
        }
        textWeekday.text = strWeekday;

        if (!GameController.IsTutorial())
        {
            descriptionPanel.Show();
        }
    }

    public void Hide()
    {
        descriptionPanel.Hide();
    }
}
