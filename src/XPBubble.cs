using UnityEngine;

/// <summary>
/// A bubble showing experience gained ("+5 XP"). It rises and fades like a parameter bubble, then
/// calls its callback once; LifeUI destroys it in that callback.
/// </summary>
public class XPBubble : ParameterBubble
{
    public void Show(int xp, GeneralCallback callback_)
    {
        Show(xp > 0 ? string.Format("+{0} XP", xp) : string.Format("{0} XP", xp), callback_);
    }
}
