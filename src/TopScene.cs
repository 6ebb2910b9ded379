using UnityEngine;

/// <summary>
/// The title scene (root object "TopScene", sceneType TOP): a new game or a saved game.
/// </summary>
public class TopScene : SceneBase
{
    protected override void Start()
    {
        base.Start();

        if (SingletonMonoBehaviour<GameController>.Instance != null)
        {
            SingletonMonoBehaviour<GameController>.Instance.SetCurScene(this);
        }

        if (!IsStarted())
        {
            StartScene();
        }
    }

    /// <summary>
    /// はじめから: GameController starts the prologue, which changes the scene.
    /// </summary>
    public void OnNewGame()
    {
        SoundManager.PlayPushButtonSE();
        GameController.Instance.OnNewGame();
    }

    /// <summary>
    /// つづきから: the save menu in load mode; a slot index (0-4) loads that game, -1 stays here.
    /// </summary>
    public void OnContinue()
    {
        SoundManager.PlayPushButtonSE();
        GameController.Instance.uiManager.ShowSaveMenu(SaveMenu.MODE.LOAD, delegate (int result)
        {
            if (result >= 0)
            {
                GameController.Instance.LoadGameData(result);
            }
        });
    }
}
