/// <summary>
/// A serializable pair of float bounds. Spread gives max − min, and + and * build a new range with
/// both ends shifted or scaled, leaving the original unchanged.
/// </summary>
[System.Serializable]
public class FloatRange {
	public float min, max;

	public FloatRange (float min, float max) {
		this.min = min;
		this.max = max;
	}

	public float Spread () {
		return max - min;
	}

	public static FloatRange operator + (FloatRange range, float offset) {
		return new FloatRange (range.min + offset, range.max + offset);
	}

	public static FloatRange operator * (FloatRange range, float multiplier) {
		return new FloatRange (range.min * multiplier, range.max * multiplier);
	}
}
