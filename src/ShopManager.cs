using UnityEngine;

public class ShopManager : MonoBehaviour
{
	public Shop[] shops;

	/// <summary>
	/// Returns the first match, or null when no shop has that type.
	/// </summary>
	public Shop GetShop( Shop.TYPE type )
	{
		foreach( Shop i in shops )
		{
			if( i.type==type ) return i;
		}
		return null;
	}
}
