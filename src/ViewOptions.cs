/// <summary>
/// Holds a ViewKind fixed at construction and a settable flag that starts false. CreateDefault
/// returns a new Vertical instance and CreateAlternate a new Horizontal one.
/// </summary>
public sealed class ViewOptions
{
    private ViewKind direction;
    private bool isDrawn;

    public ViewOptions(ViewKind fillmode)
    {
        this.direction = fillmode;
        this.isDrawn = false;
    }

    public ViewKind GetKind()
    {
        return this.direction;
    }

    public bool IsActive()
    {
        return this.isDrawn;
    }

    public void SetActive(bool value)
    {
        this.isDrawn = value;
    }

    public static ViewOptions CreateDefault()
    {
        return new ViewOptions(ViewKind.Vertical);
    }

    public static ViewOptions CreateAlternate()
    {
        return new ViewOptions(ViewKind.Horizontal);
    }
}
