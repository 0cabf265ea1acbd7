/// <summary>
/// A serializable pair of int bounds, stored as given, unchecked.
/// </summary>
[System.Serializable]
public class IntRange {
	public int min, max;

	public IntRange (int min, int max) {
		this.min = min;
		this.max = max;
	}
}
