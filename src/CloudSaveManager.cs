using System;
using UnityEngine;

/// <summary>
/// Reads, writes and deletes the profile's save in the platform's cloud saved games.
/// </summary>
public class CloudSaveManager : MonoBehaviour {

	private Action<byte[]> loadedCallback;

	public void Initialize (Action<byte[]> loadedCallback) {
		this.loadedCallback = loadedCallback;
	}

	/// <summary>
	/// The callback gets the stored bytes, or an empty array when nothing is stored.
	/// </summary>
	public void Load () {
		loadedCallback (SavedGames.CloudStorage.Read ());
	}

	public void Save (byte[] data) {
		SavedGames.CloudStorage.Write (data);
	}

	public void Delete () {
		SavedGames.CloudStorage.Delete ();
	}
}
