using UnityEngine;

/// <summary>
/// A PopupWindow that can also slide in and out sideways by moving transform.localPosition.x.
/// Moving forward is HideSlideL on the old window and ShowSlideR on the new one; going back is
/// HideSlideR and ShowSlideL. A window slid out stays off-centre until it slides in again.
/// </summary>
public class SlideWindow : PopupWindow
{
    // How far from the centre the window sits when slid out
    [SerializeField]
    private float slideDistance = 1280f;

    /// <summary>
    /// Shows at once, at the centre, with no animation.
    /// </summary>
    public void SetShown()
    {
        Finish();
        gameObject.SetActive(true);
        transform.localScale = Vector3.one;
        Vector3 pos = transform.localPosition;
        pos.x = 0f;
        transform.localPosition = pos;
    }

    // 左から入ってくる
    public void ShowSlideL(GeneralCallback callback_)
    {
        Open(-1, callback_);
    }

    // 右から入ってくる
    public void ShowSlideR(GeneralCallback callback_)
    {
        Open(1, callback_);
    }

    // 左へ出ていく
    public void HideSlideL(GeneralCallback callback_)
    {
        Close(-1, callback_);
    }

    // 右へ出ていく
    public void HideSlideR(GeneralCallback callback_)
    {
        Close(1, callback_);
    }

    protected override void SetPose(int side_, float ratio)
    {
        if (side_ == 0)
        {
            base.SetPose(side_, ratio);
            return;
        }
        // ratio 1 is the centre, 0 is slideDistance out on the given side.
        transform.localScale = Vector3.one;
        Vector3 pos = transform.localPosition;
        pos.x = side_ * slideDistance * (1f - ratio);
        transform.localPosition = pos;
    }
}
