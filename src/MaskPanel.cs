using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen panel that blocks input during the tutorial, between the steps the scenario
/// highlights with UIMask.
/// </summary>
public class MaskPanel : MonoBehaviour
{
    [SerializeField]
    private Image panelImage;

    [SerializeField]
    private Color opaqueColor = new Color(0f, 0f, 0f, 0.5f);

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetOpaque()
    {
        panelImage.color = opaqueColor;
    }

    public void SetTransparent()
    {
        panelImage.color = Color.clear;
    }
}
