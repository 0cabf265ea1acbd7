using UnityEngine;

/// <summary>
/// Singleton on the game camera.
/// </summary>
public class CameraController : MonoBehaviour {

	public static CameraController instance;

	private Camera gameCamera;

	void Awake () {
		if (instance == null) {
			instance = this;
		}
		else if (instance != this) {
			Destroy (gameObject);
		}
		gameCamera = GetComponent<Camera> ();
	}

	/// <summary>
	/// The world height the orthographic camera shows.
	/// </summary>
	public float CameraHeight {
		get { return gameCamera.orthographicSize * 2; }
	}
}
