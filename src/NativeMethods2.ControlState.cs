internal sealed partial class NativeMethods2
{
    /// <summary>
    /// The input mode SetNativeFlags sets on an edit control (EM_SETINPUTMODE): spelled text, or
    /// numbers while a value is being typed.
    /// </summary>
    internal enum ControlState
    {
        Normal = 0,
        Editing = 2
    }
}
