/*
 * Singleton holding the input type and the external-controller switch. Only the input type can be
 * set from code, and each set notifies every InputChangedListeners subscriber.
 */
using UnityEngine;

/// <summary>
/// Singleton with the player's input settings.
/// </summary>
public class Settings : MonoBehaviour {

	public enum InputTypes { Touch, Analog, Buttons }

	public delegate void OnInputChanged (InputTypes inputType);

	public static event OnInputChanged InputChangedListeners;
	public static Settings instance;

	[SerializeField]
	private InputTypes inputType;

	[SerializeField]
	private bool externalControllerEnabled;

	/// <summary>
	/// A second Settings destroys its whole GameObject, not just this component.
	/// </summary>
	void Awake () {
		if (instance == null) {
			instance = this;
		}
		else if (instance != this) {
			Destroy (gameObject);
		}
	}

	public InputTypes InputType {
		get { return inputType; }
		set {
			inputType = value;
			// Listeners are notified even when the value is unchanged. A value written straight
			// into the field, as GameScene.Set does, raises no event.
			if (InputChangedListeners != null) {
				InputChangedListeners (inputType);
			}
		}
	}

	public bool ExternalControllerEnabled {
		get { return externalControllerEnabled; }
	}
}
