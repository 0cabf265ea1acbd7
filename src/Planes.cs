/*
 * Keeps the shop's plane items in step with the player profile, using the index in the planes
 * array as the plane id. PlayerProfile pushes unlocked ids in through SetUnlockedPlanes. BuyPlane
 * checks the id range, ownership and price before asking PlayerProfile to charge points. Reset
 * locks every plane except the first.
 */
using System.Collections.Generic;
using UnityEngine;

public class Planes : MonoBehaviour
{
    public PlaneShopItem[] planes;

	public void SetUnlockedPlanes(List<int> unlockedPlaneIds) {
        foreach (int planeId in unlockedPlaneIds) {
            // Ids are used directly as array indices, so each must be below planes.Length.
            planes [planeId].available = true;
            planes [planeId].Refresh ();
        }
    }

    public List<int> GetUnlockedPlaneIds() {
        List<int> unlockedPlaneIds = new List<int> ();
        int numPlanes = planes.Length;
        for (int i = 0; i < numPlanes; i++) {
            if (planes [i].available) {
                unlockedPlaneIds.Add (i);
            }
        }
        return unlockedPlaneIds;
    }

    public bool BuyPlane(int planeId) {
        if (planeId < 0 || planeId > planes.Length - 1) {
            return false;
        }
        PlaneShopItem plane = planes [planeId];
        if (plane.available) {
            return false;
        }
        if (PlayerProfile.instance.Points < plane.price) {
            return false;
        }
        // CanBuyPlane also requires the price to equal its fixed price for planes 1 to 7, so an
        // item priced differently fails here.
        bool bought = PlayerProfile.instance.CanBuyPlane (planeId, plane.price);
        if (bought) {
            plane.available = true;
            plane.Refresh ();
            // The item is marked available before the profile charges the points.
            // PlayerProfile.BuyPlane rechecks the purchase and records the id in the saved list.
            PlayerProfile.instance.BuyPlane (planeId, plane.price);
        }
        return bought;
    }

    public void Reset() {
        int numPlanes = planes.Length;
        // The loop starts at 1, so plane 0 stays available.
        for (int i = 1; i < numPlanes; i++) {
            PlaneShopItem plane = planes [i];
            plane.available = false;
            plane.Refresh ();
        }
    }
}
