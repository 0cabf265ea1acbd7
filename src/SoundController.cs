/*
 * Singleton exposing a read-only sound switch, on unless its serialized field says otherwise.
 */
using UnityEngine;

/// <summary>
/// Singleton with the sound settings.
/// </summary>
public class SoundController : MonoBehaviour {

	public static SoundController instance;

	[SerializeField]
	private bool gameSoundEnabled = true;

	void Awake () {
		if (instance == null) {
			instance = this;
		}
		else if (instance != this) {
			Destroy (gameObject);
		}
	}

	public bool GameSoundEnabled {
		get { return gameSoundEnabled; }
	}
}
