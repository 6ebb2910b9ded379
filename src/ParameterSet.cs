using UnityEngine;
using TMPro;

/// <summary>
/// Buttons in the behavior list's header for the parameters related to one parameter (e.g. each
/// room's mess under the room mess). A click opens the list of behaviors for that parameter.
/// </summary>
public class ParameterSet : MonoBehaviour
{
    public Parameter.TYPE paramType;

    [SerializeField]
    private Parameter.TYPE[] paramTypes;
    [SerializeField]
    private TMP_Text[] textNames;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Show()
    {
        ParameterManager parameterManager = GameController.Instance.parameterManager;
        for (int i = 0; i < textNames.Length; i++)
        {
            textNames[i].text = parameterManager.GetParameterName(paramTypes[i]);
        }
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    // パラメーターボタン（index は paramTypes の位置）
    public void OnClick(int index)
    {
        GameController.Instance.uiManager.behaviorUI.OnParameterClick(paramTypes[index]);
    }
}
