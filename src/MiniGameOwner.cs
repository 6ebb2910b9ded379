using UnityEngine;

/// <summary>
/// What a mini-game needs from the scene it runs in (LifeScene).
/// </summary>
public interface MiniGameOwner
{
    // 時刻飛ばし開始
    void OnSkipTime();
    // 時刻飛ばし終了
    void StopSkipTime();
    // ミニゲームが非表示になった
    void OnMiniGameClosed();
    // 閉じたミニゲームの行き先（ミニゲームボタンの位置）
    Vector3 GetClosePosition();
    // ミニゲームの表示位置
    Vector3 GetMinigamePosition();
    bool IsPaused();
    // ヘルプ表示中はポーズ
    void OnHelpShown();
    void OnHelpHidden();
}
