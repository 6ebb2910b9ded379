/*
 * Shows at most one tutorial guide object at a time, chosen by index. Three guides are moved onto
 * live UI elements each time they are shown: the XP gauge, the job icon and the sleep icon.
 */
using UnityEngine;

public class GuideUI : MonoBehaviour
{
    /// <summary>
    /// Guide indices whose position follows a UI element rather than a fixed layout.
    /// </summary>
    private const int GUIDE_XP_GAGE = 20;
    private const int GUIDE_JOB_ICON = 22;
    private const int GUIDE_SLEEP_ICON = 23;

    [SerializeField]
    private GameObject[] guides = null;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Activates only guides[index] and deactivates the rest. A negative index turns every guide
    /// off and hides the whole UI.
    /// </summary>
    public void ShowGuide(int index)
    {
        for (int i = 0; i < guides.Length; i++)
        {
            guides[i].SetActive(i == index);
        }

        if (index < 0)
        {
            Hide();
            return;
        }
        else
        {
            Show();
        }

        // These guides are repositioned on every call, so they track the icons' current positions.
        switch (index)
        {
            case GUIDE_XP_GAGE:
                guides[GUIDE_XP_GAGE].transform.position = SingletonMonoBehaviour<GameController>.Instance.uiManager.lifeUI.GetXpBasePos();
                break;
            case GUIDE_SLEEP_ICON:
                {
                    TimeBandIcon timeBandIcon = SingletonMonoBehaviour<GameController>.Instance.uiManager.timeUI.GetScheduleIconByBehavior(Behavior.TYPE.SLEEPING);
                    guides[GUIDE_SLEEP_ICON].transform.position = timeBandIcon.transform.position;
                }
                break;
            case GUIDE_JOB_ICON:
                {
                    TimeBandIcon timeBandIcon = SingletonMonoBehaviour<GameController>.Instance.uiManager.timeUI.GetScheduleIconByBehavior(Behavior.TYPE.JOB);
                    guides[GUIDE_JOB_ICON].transform.position = timeBandIcon.transform.position;
                }
                    break;
        }
    }
}
