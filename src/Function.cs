/// <summary>
/// A function of one value, described by serializable parameters: a constant, or a line.
/// </summary>
public class Function {

	public enum Kind { Constant, Linear }

	[System.Serializable]
	public class Parameters {
		public Kind kind;
		[UnityEngine.Tooltip ("The constant, or the line's value at 0")]
		public float value;
		public float slope;
	}

	private readonly Parameters parameters;

	private Function (Parameters parameters) {
		this.parameters = parameters;
	}

	public static Function GetFunction (Parameters parameters) {
		return new Function (parameters);
	}

	public float Value (float x) {
		return parameters.kind == Kind.Linear ? parameters.value + parameters.slope * x : parameters.value;
	}
}
