using UnityEngine;
using TMPro;

/// <summary>
/// One quota slot of the life screen: an accepted homework job and how much of today's quota is
/// worked. An active object means the slot is in use.
/// </summary>
public class QuotaInfo : MonoBehaviour
{
    [SerializeField]
    private TMP_Text textName;
    [SerializeField]
    private TMP_Text textQuota;

    public JobInfo jobInfo;
    public bool isAchieved = false;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Show(JobInfo jobInfo_)
    {
        jobInfo = jobInfo_;
        textName.text = jobInfo.job.name;
        UpdateInfo();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the time worked today against the quota and returns whether the quota is met.
    /// </summary>
    public bool UpdateInfo()
    {
        textQuota.text = GameController.DurationToStrings(jobInfo.workingTime) + "/" + GameController.DurationToStrings(jobInfo.job.quota);
        isAchieved = jobInfo.achieved;
        return isAchieved;
    }

    /// <summary>
    /// Frees the slot, so a click on it does nothing.
    /// </summary>
    public void Hide()
    {
        jobInfo = null;
        isAchieved = false;
        gameObject.SetActive(false);
    }
}
