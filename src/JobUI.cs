using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// RECRUIT: the job board, to apply for a job or retire from one. HOMEWORK: picks one accepted
/// home job to schedule. JobUI itself neither accepts nor quits; the caller does, from the result.
/// </summary>
public class JobUI : MonoBehaviour
{
    public enum MODE
    {
        RECRUIT,
        HOMEWORK
    }

    public enum RESULT
    {
        ACCEPT,
        RETIRE
    }

    /// <summary>
    /// job is null when the screen was closed without a choice.
    /// </summary>
    public delegate void JobCallback(Job job, RESULT result);

    [SerializeField]
    private PopupWindow popupWindow;

    [SerializeField]
    private TMP_Text textTitle;

    [SerializeField]
    private Transform listBase;

    [SerializeField]
    private GameObject jobItemPrefab;

    private MODE mode;
    private JobCallback callback;
    // Kept in step with the rows, so a row index maps back to its job.
    private List<Job> jobs = new List<Job>();

    public void Show(MODE mode_, JobCallback callback_)
    {
        mode = mode_;
        callback = callback_;

        popupWindow.SetHidden();

        JobManager jobManager = GameController.Instance.jobManager;
        jobs.Clear();
        if (mode == MODE.RECRUIT)
        {
            textTitle.text = "求人";
            jobs.AddRange(jobManager.jobs);
        }
        else
        {
            textTitle.text = "内職を選ぶ";
            foreach (JobInfo jobInfo in jobManager.acceptedJobs)
            {
                if (jobInfo.isAccepted && jobInfo.job.category == Job.CATEGORY.HOMEWORK)
                {
                    jobs.Add(jobInfo.job);
                }
            }
        }

        ListRows.Clear(listBase);
        for (int i = 0; i < jobs.Count; i++)
        {
            ListRows.AddText(jobItemPrefab, listBase, string.Format("JobItem{0:D2}", i), JobText(jobs[i]));
        }

        gameObject.SetActive(true);
        popupWindow.Show();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Name and pay, hours and work days, requirements (each marked when not met) and whether the
    /// job is taken or why it cannot be.
    /// </summary>
    private string JobText(Job job)
    {
        string text = string.Format("{0}  時給￥{1:#,0}\n", job.name, job.payment);
        if (job.category == Job.CATEGORY.ARBEIT)
        {
            text += job.ArbeitTimeText();
        }
        else
        {
            text += "在宅 " + job.HomeworkTimeText();
        }

        List<string> needs = new List<string>();
        for (int i = 0; i < job.RequiredParameterCount(); i++)
        {
            needs.Add(job.ParamText(i) + (job.HasRequiredParam(i) ? "" : "(不足)"));
        }
        for (int i = 0; i < job.RequiredSkillCount(); i++)
        {
            needs.Add(job.SkillText(i) + (job.HasRequiredSkill(i) ? "" : "(未習得)"));
        }
        text += "\n必要: " + (needs.Count > 0 ? string.Join(", ", needs) : "特になし");

        if (GameController.Instance.jobManager.IsJobAccepted(job))
        {
            text += "\n採用済み";
        }
        else
        {
            string reason = RefusalReason(job);
            if (reason != null)
            {
                text += "\n" + reason;
            }
        }
        return text;
    }

    /// <summary>
    /// Why a job not yet taken cannot be applied for, or null. Job.IsAvailable decides skills and
    /// the demo; the parameter requirements are checked after it.
    /// </summary>
    private string RefusalReason(Job job)
    {
        if (!job.IsAvailable())
        {
            if (GameController.IS_DEMO && !job.availableInDemo)
            {
                return "この仕事は体験版では応募できません";
            }
            return "必要なスキルを習得していません";
        }
        for (int i = 0; i < job.RequiredParameterCount(); i++)
        {
            if (!job.HasRequiredParam(i))
            {
                return job.ParamText(i) + "が必要です";
            }
        }
        return null;
    }

    /// <summary>
    /// RECRUIT: applies for the job, or for a home job already taken, picks it to schedule work.
    /// HOMEWORK: picks the job.
    /// </summary>
    public void OnAccept(int index)
    {
        if (index >= jobs.Count) return;

        Job job = jobs[index];
        if (mode == MODE.RECRUIT)
        {
            string reason;
            if (GameController.Instance.jobManager.IsJobAccepted(job))
            {
                reason = job.category == Job.CATEGORY.ARBEIT ? "すでに採用されています" : null;
            }
            else
            {
                reason = RefusalReason(job);
            }
            if (reason != null)
            {
                SoundManager.PlayNegativeSE();
                GameController.Instance.uiManager.ShowMessageWindow(reason);
                return;
            }
        }

        SoundManager.PlaySelectButtonSE();
        Close(job, RESULT.ACCEPT);
    }

    public void OnRetire(int index)
    {
        if (mode != MODE.RECRUIT || index >= jobs.Count) return;

        Job job = jobs[index];
        if (!GameController.Instance.jobManager.IsJobAccepted(job))
        {
            SoundManager.PlayNegativeSE();
            return;
        }

        SoundManager.PlaySelectButtonSE();
        Close(job, RESULT.RETIRE);
    }

    public void OnCancel()
    {
        SoundManager.PlayNegativeSE();
        Close(null, RESULT.ACCEPT);
    }

    private void Close(Job job, RESULT result)
    {
        JobCallback cb = callback;
        callback = null;
        if (cb == null) return;

        popupWindow.Hide(delegate {
            Hide();
            cb(job, result);
        });
    }
}
