using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The variable parts of one portrait figure (ConversationChara builds one from its prefab). Part
/// arrays may be empty: a figure without art runs every call and changes nothing.
/// </summary>
public class ConversationFigure : MonoBehaviour
{
    // 並びはScenarioManagerのIDテーブル(0001～)の順
    public enum PARTS_TYPE
    {
        BODY,
        HEAD,
        EYEBROW,
        EYE,
        NOSE,
        MOUTH,
        BACK_HAIR,
        FACE,
        OTHER
    }

    public enum EYE_TYPE
    {
        NORMAL,
        SURPRISED,
        LAUGH,
        HALF_CLOSE,
        CLOSE,
        CRY,
        JITO,
        SHOBO,
        ERO,
        SMARTPHONE,
        GURUGURU,
        SOB,
        CAMERA,
        AMAZED = SURPRISED
    }

    public enum EYEBROW_TYPE
    {
        NORMAL,
        ANGRY,
        SAD,
        SURPRISED,
        OTHER,
        AMAZED = SURPRISED
    }

    public enum MOUTH_TYPE
    {
        NORMAL,
        SMILE,
        LAUGH,
        ANGRY,
        SURPRISED,
        ERO,
        STYLISH,
        AMAZED = SURPRISED
    }

    public enum POSE_TYPE
    {
        NORMAL,
        SMARTPHONE
    }

    public enum CLOTH_TYPE
    {
        NUDE,
        NORMAL,
        FORMAL,
        FASIONABLE,
        OFFICE,
        SUITS,
        BREAD_FACTORY,
        WAREHOUSE,
        BUILD_CLEANING,
        COMBINIENCE,
        SUPER_MARKET,
        CAFE,
        PUB,
        BUNNY,
        SM
    }

    public enum POSITION_TYPE
    {
        NORMAL,
        UP
    }

    /// <summary>
    /// The variants of one part: SetParts shows one of them, ShowParts switches one on or off.
    /// </summary>
    [System.Serializable]
    public class PartsSet
    {
        public PARTS_TYPE type;
        public GameObject[] parts = new GameObject[0];
    }

    public ConversationChara.FIGURE_TYPE figureType;

    [SerializeField]
    private PartsSet[] partsSets = new PartsSet[0];
    // 口はFigureMouseのtypeで探す
    [SerializeField]
    private FigureMouse[] mouths = new FigureMouse[0];
    // CLOTH_TYPEの順
    [SerializeField]
    private ClothSet[] clothSets = new ClothSet[0];
    // POSE_TYPEの順
    [SerializeField]
    private PoseSet[] poseSets = new PoseSet[0];
    // ConversationChara.SIZEの順
    [SerializeField]
    private PosScale[] posScales = new PosScale[0];

    private FigureMouse curMouth;
    private bool isTalking;
    private bool isTalkPaused;

    /// <summary>
    /// Right after the figure is made: the face back to NORMAL, the mouth closed.
    /// </summary>
    public void ResetParts()
    {
        isTalking = false;
        isTalkPaused = false;
        SetParts(PARTS_TYPE.EYEBROW, (int)EYEBROW_TYPE.NORMAL);
        SetParts(PARTS_TYPE.EYE, (int)EYE_TYPE.NORMAL);
        SetParts(PARTS_TYPE.MOUTH, (int)MOUTH_TYPE.NORMAL);
    }

    public void SetSize(ConversationChara.SIZE size)
    {
        int index = (int)size;
        if (index >= posScales.Length)
        {
            return;
        }

        PosScale posScale = posScales[index];
        transform.localPosition = new Vector3(0, posScale.posY, 0);
        transform.localScale = new Vector3(posScale.scale, posScale.scale, 1f);
    }

    /// <summary>
    /// Shows only the variant at index (an EYEBROW/EYE/MOUTH_TYPE value for the face).
    /// </summary>
    public void SetParts(PARTS_TYPE type, int index)
    {
        if (type == PARTS_TYPE.MOUTH)
        {
            curMouth = null;
            foreach (FigureMouse mouth in mouths)
            {
                bool selected = (int)mouth.type == index;
                mouth.baseObject.SetActive(selected);
                if (selected)
                {
                    curMouth = mouth;
                }
            }
            if (curMouth != null)
            {
                curMouth.SetType(FigureMouse.PARTS_TYPE.NORMAL);
            }
            return;
        }

        foreach (PartsSet set in partsSets)
        {
            if (set.type != type)
            {
                continue;
            }
            for (int i = 0; i < set.parts.Length; i++)
            {
                set.parts[i].SetActive(i == index);
            }
        }
    }

    /// <summary>
    /// Switches the variant at index on or off, leaving the others.
    /// </summary>
    public void ShowParts(PARTS_TYPE type, int index, bool value)
    {
        if (type == PARTS_TYPE.MOUTH)
        {
            foreach (FigureMouse mouth in mouths)
            {
                if ((int)mouth.type == index)
                {
                    mouth.baseObject.SetActive(value);
                }
            }
            return;
        }

        foreach (PartsSet set in partsSets)
        {
            if (set.type == type && index < set.parts.Length)
            {
                set.parts[index].SetActive(value);
            }
        }
    }

    public void ShowCloth(CLOTH_TYPE type)
    {
        // 全部脱いでから着る(共通のパーツは着た側で戻る)
        foreach (ClothSet clothSet in clothSets)
        {
            clothSet.Hide();
        }
        if ((int)type < clothSets.Length)
        {
            clothSets[(int)type].Show();
        }
    }

    public void ShowPose(POSE_TYPE type)
    {
        if ((int)type < poseSets.Length)
        {
            poseSets[(int)type].Show();
        }
    }

    /// <summary>
    /// One flap of the talking mouth (ConversationChara picks it every TALK_FRAME).
    /// </summary>
    public void SetMouthOpen(FigureMouse.PARTS_TYPE type)
    {
        if (!isTalking || isTalkPaused || curMouth == null)
        {
            return;
        }
        curMouth.SetType(type);
    }

    public void StartTalking()
    {
        isTalking = true;
        isTalkPaused = false;
    }

    public void StopTalking()
    {
        isTalking = false;
        CloseMouth();
    }

    public void PauseTalking()
    {
        isTalkPaused = true;
        CloseMouth();
    }

    public void ResumeTalking()
    {
        isTalkPaused = false;
    }

    /// <summary>
    /// Tints every image of the figure (white: speaking, gray: listening).
    /// </summary>
    public void SetColor(Color color)
    {
        foreach (Image image in GetComponentsInChildren<Image>(true))
        {
            image.color = color;
        }
    }

    private void CloseMouth()
    {
        if (curMouth != null)
        {
            curMouth.SetType(FigureMouse.PARTS_TYPE.NORMAL);
        }
    }
}
