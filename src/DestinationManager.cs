using UnityEngine;

/// <summary>
/// 行き先と、その開放状況（Destination.TYPE の順。セーブ対象）。
/// </summary>
public class DestinationManager : MonoBehaviour
{
	public Destination[] destinations;
	public bool[] destinationOpened = new bool[11];

	// Start is called before the first frame update
	void Start()
	{
		InitOpened();
	}

	/// <summary>
	/// Every destination starts as its related behavior starts (openedInitial); OpenBehavior opens
	/// SUPERMARKET, RESTAURANT and ANIMESHOP later. One with no behavior (a workplace) starts open.
	/// </summary>
	public void InitOpened()
	{
		destinationOpened = new bool[11];
		foreach( Destination i in destinations )
		{
			destinationOpened[(int)i.type] = i.relatedBehavior != null ? i.relatedBehavior.openedInitial : true;
		}
	}

	/// <summary>
	/// Returns the first match, or null when no destination has that type.
	/// </summary>
	public Destination GetDestination( Destination.TYPE type )
	{
		foreach( Destination i in destinations )
		{
			if( i.type==type ) return i;
		}
		return null;
	}

	public void OpenDestination( Destination.TYPE type )
	{
		destinationOpened[(int)type] = true;
	}

	public bool IsDestinationOpened( Destination.TYPE type )
	{
		return destinationOpened[(int)type];
	}
}
