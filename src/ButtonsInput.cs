using UnityEngine;

/// <summary>
/// The on-screen left and right turn buttons, children of this object. Their press and release
/// events call Press and Release.
/// </summary>
public class ButtonsInput : MonoBehaviour {

	/// <summary>
	/// 1 while the left button is held, -1 while the right one is, else 0.
	/// </summary>
	public int NormalizedTurn { get; private set; }

	public void Press (int turn) {
		NormalizedTurn = turn;
	}

	public void Release () {
		NormalizedTurn = 0;
	}

	public void Enable () {
		gameObject.SetActive (true);
	}

	public void Disable () {
		gameObject.SetActive (false);
	}
}
