/// <summary>
/// A bool kept salted in memory, so that its plain value is not stored.
/// </summary>
public class SaltedBool {
	private readonly SaltedInt saltedValue;

	public SaltedBool (bool value, int salt) {
		saltedValue = new SaltedInt (value ? 1 : 0, salt);
	}

	public bool Value {
		get { return saltedValue.Value != 0; }
		set { saltedValue.Value = value ? 1 : 0; }
	}

	public static explicit operator bool (SaltedBool saltedBool) {
		return saltedBool.Value;
	}
}
