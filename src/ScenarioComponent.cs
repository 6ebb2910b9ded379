using UnityEngine;

/// <summary>
/// シナリオの構成要素の基底。JsonReaderが `type` に応じた派生クラスを作る。
/// （データアセットの Component とは別物）
/// </summary>
[System.Serializable]
public class ScenarioComponent
{
    /// <summary>
    /// JSONでは整数で書く（DESCRIPTION=0 ... OPTION=7）。
    /// </summary>
    public enum COMPONENT_TYPE
    {
        DESCRIPTION,    // 地の文
        DIALOG,         // セリフ
        SELECTION,      // 選択肢
        PROCEDUE,       // 定型文（コマンド）
        JUMP,           // ジャンプ
        BRANCH,         // 条件分岐
        EVENT,          // 変数変更イベント
        OPTION          // 選択肢・分岐の項目
    }

    public string ID;
    public COMPONENT_TYPE type;
    public string linkTo;       // 次のコンポーネントのID（空なら終わり）
}
