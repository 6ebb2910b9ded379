using UnityEngine;
using TMPro;

public class AchievementItem : MonoBehaviour
{
    [SerializeField]
    private TMP_Text textTitle;

    [SerializeField]
    private TMP_Text textXP;

    [SerializeField]
    private TMP_Text textValue;

    [SerializeField]
    private GameObject check;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Show(string title, string xp, string value, bool isCompleted)
    {
        textTitle.text = title;
        textXP.text = xp;
        textValue.text = value;
        check.SetActive(isCompleted);
    }
}
