using UnityEngine;

/// <summary>
/// 会話に出るキャラクターの表示パラメータ（名前・色）。
/// </summary>
public class CharaManager : MonoBehaviour
{
	public CharaParam[] charaParams;

	/// <summary>
	/// Returns the first match, or null when no chara has that type.
	/// </summary>
	public CharaParam GetCharaParamByType( CharaParam.TYPE type )
	{
		foreach( CharaParam i in charaParams )
		{
			if( i.type==type ) return i;
		}
		return null;
	}
}
