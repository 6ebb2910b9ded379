/*
 * Horizontal progress bar; SetValue scales its fill along x. Between StartSkip and EndSkip it also
 * keeps a shared UI effect placed at the bar from GetValuePosition, and each SetValue moves the
 * effect.
 */
using UnityEngine;

public class BehaviorGuage : MonoBehaviour
{
    [SerializeField]
    private Transform guageValue;

    private bool isSkipping = false;

    private float curValue = 0.0f;

    private float guageWidth;

    // Start is called before the first frame update
    void Start()
    {
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        // The width is read once here; GetValuePosition uses it to offset the effect.
        guageWidth = rectTransform.sizeDelta.x;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetValue(float value)
    {
        curValue = value;

        // Only x is scaled, so the value acts as the fill fraction; 0.5 makes the fill half its
        // full width.
        guageValue.localScale = new Vector3(curValue, 1, 1);

        if (isSkipping)
        {
            GameController.Instance.uiManager.uiEffect.SetEffectPos(UIEffect.EX_TYPE.TIMEMETER, GetValuePosition());
        }
    }

    public void StartSkip()
    {
        isSkipping = true;
        GameController.Instance.uiManager.uiEffect.SetEffectPos(UIEffect.EX_TYPE.TIMEMETER, GetValuePosition());
        GameController.Instance.uiManager.uiEffect.Show(UIEffect.EX_TYPE.TIMEMETER);
    }

    public void EndSkip()
    {
        isSkipping = false;
        GameController.Instance.uiManager.uiEffect.Hide(UIEffect.EX_TYPE.TIMEMETER);
    }

    private Vector3 GetValuePosition()
    {
        Vector3 pos = GameController.Instance.uiManager.PositionFromCanvas(transform.position);
        // The offset is measured from the bar's centre. With a width of 200, value 0 gives +100,
        // 0.5 gives 0 and 1 gives -100.
        pos.x += guageWidth * (0.5f - curValue);

        return pos;
    }
}
