/// <summary>
/// An int kept salted in memory, so that its plain value is not stored.
/// </summary>
public class SaltedInt {
	private readonly int salt;
	private int saltedValue;

	public SaltedInt (int value, int salt) {
		this.salt = salt;
		Value = value;
	}

	public int Value {
		get { return saltedValue ^ salt; }
		set { saltedValue = value ^ salt; }
	}

	public static explicit operator int (SaltedInt saltedInt) {
		return saltedInt.Value;
	}
}
