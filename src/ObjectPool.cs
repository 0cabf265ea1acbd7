using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out inactive copies of a prefab, reusing the ones that were put away (made inactive).
/// </summary>
public class ObjectPool : MonoBehaviour {

	[SerializeField]
	private GameObject prefab;

	private List<GameObject> objects = new List<GameObject> ();

	public GameObject Obtain () {
		foreach (GameObject pooled in objects) {
			if (!pooled.activeSelf) {
				return pooled;
			}
		}
		GameObject created = Instantiate (prefab);
		created.SetActive (false);
		objects.Add (created);
		return created;
	}
}
