using UnityEngine;

/// <summary>
/// A plane in the shop: locked until bought for its price.
/// </summary>
public class PlaneShopItem : MonoBehaviour {

	public bool available;
	public int price;

	[SerializeField]
	private GameObject lockedView, unlockedView;

	/// <summary>
	/// Shows the item as unlocked or locked.
	/// </summary>
	public void Refresh () {
		lockedView.SetActive (!available);
		unlockedView.SetActive (available);
	}
}
