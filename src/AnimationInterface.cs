/// <summary>
/// Scenes whose animations a scenario drives (GameController.GetAnimationInterface, which returns
/// none).
/// </summary>
public interface AnimationInterface
{
}
