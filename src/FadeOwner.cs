/// <summary>
/// Told when a fade started by it has finished (GameController, ScenarioManager).
/// </summary>
public interface FadeOwner
{
    void OnFadeInEnded();
    void OnFadeOutEnded();
}
