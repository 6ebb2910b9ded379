/*
 * One mouth variant of a figure; SetType activates only the parts entry at the frame's index,
 * NORMAL 0, HALF 1, OPEN 2, and does nothing unless animationAvaileble is set.
 */
using UnityEngine;

[System.Serializable]
public class FigureMouse
{
    public ConversationFigure.MOUTH_TYPE type;
    public bool animationAvaileble;
    public GameObject baseObject;
    public GameObject[] parts;

    public enum PARTS_TYPE
    {
        NORMAL = 0,
        HALF,
        OPEN,
    }

    public void SetType(PARTS_TYPE type)
    {
        if (!animationAvaileble)
        {
            return;
        }

        int typeInt = (int)type;

        for (int i = 0; i < parts.Length; i++)
        {
            parts[i].SetActive(i == typeInt);
        }
    }
}
