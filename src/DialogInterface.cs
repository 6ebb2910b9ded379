/// <summary>
/// A scene that shows the scenario's lines and choices itself (GameController.FindDialogInterface).
/// Without one, ScenarioManager types lines into the conversation UI's DialogBox and choices are not
/// shown.
/// </summary>
public interface DialogInterface
{
    void ShowDescription(Description description, bool wait);
    void ShowDialog(Dialog dialog, bool wait);
    void ShowSelection(Selections selections);
}
