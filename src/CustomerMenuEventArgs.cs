/*
 * Event arguments that carry a range of a SizedListBase, with each subclass adding data resolved
 * in its constructor: the middle class fetches the value at an index from a ValueSource, and the
 * sealed class turns that value into a label through the same provider.
 */
using System;
using System.Text;

internal class ValueEventArgs : System.EventArgs
{
    public SizedListBase Source;
    public int Start;
    public int End;

    public ValueEventArgs(SizedListBase What, int First, int Last)
    {
        Source = What;
        Start = First;
        End = Last;
    }
}

internal class ResolvedValueEventArgs : ValueEventArgs
{
    public ValueSource Provider;
    public int Index;
    public object Value;

    public ResolvedValueEventArgs(SizedListBase What, ValueSource ValueProvider, int First, int ValueIndex, int Last) : base(What, First, Last)
    {
        Index = ValueIndex;
        Provider = ValueProvider;

        // A null provider is allowed here and leaves Value null.
        if (ValueProvider != null)
            Value = ValueProvider.GetValue(What, ValueIndex);
        else
            Value = null;
    }
}

internal sealed class NamedValueEventArgs : ResolvedValueEventArgs
{
    public string Label;

    public NamedValueEventArgs(SizedListBase What, ValueSource ValueProvider, int First, int ValueIndex, int Last) : base(What, ValueProvider, First, ValueIndex, Last)
    {
        // Provider must be a NameResolver, so a null provider or any other ValueSource makes this
        // line throw.
        Label = ((NameResolver)Provider).GetString(Value);
    }
}
