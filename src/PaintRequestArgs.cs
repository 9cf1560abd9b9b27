/// <summary>
/// Carries a paint request's graphics surface, clip rectangle, display options and erase flag as
/// event data, each set once in the constructor and read through getter methods.
/// </summary>
internal sealed class PaintRequestArgs : System.EventArgs {
    private System.Drawing.Graphics graphics;
    private System.Drawing.Rectangle clipBounds;
    private DisplayOptions context;
    private bool eraseBackground;
    private int extraValue;
    /// <summary>
    /// Arguments are stored without null checks, so a null graphics or context is returned
    /// unchanged by the getters.
    /// </summary>
    public PaintRequestArgs(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, DisplayOptions context, bool eraseBackground, int extraValue) {
        this.graphics = graphics;
        this.clipBounds = clipBounds;
        this.context = context;
        this.eraseBackground = eraseBackground;
        this.extraValue = extraValue;
    }
    /// <summary>
    /// Rectangle is a struct, so callers receive a copy and changing it leaves the stored bounds
    /// untouched.
    /// </summary>
    public System.Drawing.Rectangle GetClipBounds() {
        return clipBounds;
    }
    public System.Drawing.Graphics GetGraphics() {
        return graphics;
    }
    public DisplayOptions GetContext() {
        return context;
    }
    public bool GetEraseBackground() {
        return eraseBackground;
    }
}
