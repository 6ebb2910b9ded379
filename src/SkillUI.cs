/*
 * Show lists every skill from the skill manager as one text row built by SkillText. RefusalReason
 * decides whether a skill may be studied. Both the row text and OnSelect use it, so what a row
 * says matches what selecting it does. OnSelect either refuses with a sound and a message or
 * closes with the skill's type. OnCancel closes with -1, and Close reports only after the hide
 * animation.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Skill picker for study: each skill with its progress and what it requires. The callback gets
/// (int)Skill.TYPE, or -1 when closed.
/// </summary>
public class SkillUI : MonoBehaviour
{
    [SerializeField]
    private PopupWindow popupWindow;

    [SerializeField]
    private Transform listBase;

    [SerializeField]
    private GameObject skillItemPrefab;

    private ListCallback callback;

    public void Show(ListCallback callback_)
    {
        callback = callback_;

        popupWindow.SetHidden();

        Skill[] skills = GameController.Instance.skillManager.skills;
        ListRows.Clear(listBase);
        for (int i = 0; i < skills.Length; i++)
        {
            ListRows.AddText(skillItemPrefab, listBase, string.Format("SkillItem{0:D2}", i), SkillText(skills[i]));
        }

        gameObject.SetActive(true);
        popupWindow.Show();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private string SkillText(Skill skill)
    {
        SkillManager skillManager = GameController.Instance.skillManager;
        // With progress 3 and required time 10, the line ends in 3/10.
        string text = string.Format("{0}  {1}/{2}", skill.name, skillManager.GetSkillProgress(skill.type), skill.GetRequiredTime());
        List<string> needs = new List<string>();
        foreach (Skill.TYPE type in skill.requiredSkills)
        {
            // Each required skill is listed by name and marked when not yet learned.
            needs.Add(skillManager.GetSkill(type).name + (skillManager.IsSkillOpened(type) ? "" : "(未習得)"));
        }
        // Skills with no requirements get no second line.
        if (needs.Count > 0)
        {
            text += "\n必要: " + string.Join(", ", needs);
        }
        string reason = RefusalReason(skill);
        if (reason != null)
        {
            text += "\n" + reason;
        }
        return text;
    }

    /// <summary>
    /// Why the skill cannot be studied, or null.
    /// </summary>
    private string RefusalReason(Skill skill)
    {
        SkillManager skillManager = GameController.Instance.skillManager;
        // Checks run in order and the first failure wins: a learned skill reports as learned even
        // if it is demo-locked or lacks requirements.
        if (skillManager.IsSkillOpened(skill.type))
        {
            return skill.name + "は習得済みです";
        }
        // @demo
        if (GameController.IS_DEMO && !skill.availableInDemo)
        {
            return "このスキルは体験版では学べません";
        }
        foreach (Skill.TYPE type in skill.requiredSkills)
        {
            if (!skillManager.IsSkillOpened(type))
            {
                return "必要なスキルを習得していません";
            }
        }
        return null;
    }

    public void OnSelect(int index)
    {
        Skill[] skills = GameController.Instance.skillManager.skills;
        // Indices at or past the skill count are ignored.
        if (index >= skills.Length) return;

        Skill skill = skills[index];
        string reason = RefusalReason(skill);
        if (reason != null)
        {
            SoundManager.PlayNegativeSE();
            GameController.Instance.uiManager.ShowMessageWindow(reason);
            return;
        }

        SoundManager.PlaySelectButtonSE();
        Close((int)skill.type);
    }

    public void OnCancel()
    {
        SoundManager.PlayNegativeSE();
        Close(-1);
    }

    private void Close(int result)
    {
        // Cleared before the animation, so repeated presses return early and the callback runs
        // once.
        ListCallback cb = callback;
        callback = null;
        if (cb == null) return;

        popupWindow.Hide(delegate {
            Hide();
            cb(result);
        });
    }
}
