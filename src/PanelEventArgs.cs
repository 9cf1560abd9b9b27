/*
 * Small event-argument carriers: an index with a value, an index with old and new values, and a
 * selection start, length and mode; Placeholder holds no state.
 */
using System;

internal sealed class Placeholder {
	#region Constructors
	public Placeholder() {
	}
	#endregion
}

internal sealed class ValueEventArgs : EventArgs {
	public int Index;
	public object Value;

	public ValueEventArgs(int value, object item) {
		Index = value;
		Value = item;
	}
}

internal sealed class ValuePairEventArgs : EventArgs{
	public int Index;
	public object OldValue;
	public object NewValue;

	public ValuePairEventArgs(int value, object item, object value2) {
		Index = value;
		OldValue = item;
		NewValue = value2;
	}
}

internal sealed partial class SelectionEventArgs : EventArgs {
	#region Private Variables
	private int startIndex;
	private int length;
	private SelectionMode mode;
	#endregion

	/// <summary>
	/// Leaves mode at the default value of SelectionMode.
	/// </summary>
	public SelectionEventArgs(int newTop, int heightDifference) {
		startIndex = newTop;
		length = heightDifference;
	}

	public SelectionEventArgs(int newTop, int heightDifference, SelectionMode id) {
		startIndex = newTop;
		length = heightDifference;
		mode = id;
	}

	public SelectionMode GetMode() {
		return mode;
	}

	public int GetStartIndex() {
		return startIndex;
	}

	public int GetLength() {
		return length;
	}
}
