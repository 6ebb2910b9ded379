/*
 * Displays a button with an icon, a title and an optional arrow, and lets callers tint the icon or
 * switch the button's interactivity.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class IconButton : MonoBehaviour
{
    [SerializeField]
    private Image icon = null;
    [SerializeField]
    private TMP_Text textTitle = null;

    [SerializeField]
    private GameObject arrow = null;

    bool isInteractable = false;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Show(string title, Sprite iconSprite, bool showArrow)
    {
        textTitle.text = title;
        icon.sprite = iconSprite;
        arrow.SetActive(showArrow);
    }

    public void SetIconColor(Color color)
    {
        icon.color = color;
    }

    /// <summary>
    /// The flag is always stored. The Button component is updated only when the object has one.
    /// </summary>
    public void SetInteractable(bool value)
    {
        isInteractable = value;

        Button button = gameObject.GetComponent<Button>();
        if (button == null)
        {
            return;
        }

        button.interactable = value;
    }
}
