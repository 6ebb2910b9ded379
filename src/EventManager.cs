using UnityEngine;

/// <summary>
/// シナリオイベント（予定に入る時間帯つきのイベント）のアセット。
/// </summary>
public class EventManager : MonoBehaviour
{
	public ScenarioEvent[] events;

	/// <summary>
	/// Returns the first match, or null when no event has that type.
	/// </summary>
	public ScenarioEvent GetEvent( ScenarioEvent.TYPE type )
	{
		foreach( ScenarioEvent i in events )
		{
			if( i.type==type ) return i;
		}
		return null;
	}
	public ScenarioEvent GetEventByID( string ID )
	{
		foreach( ScenarioEvent i in events )
		{
			if( i.ID.Equals(ID) ) return i;
		}
		return null;
	}
}
