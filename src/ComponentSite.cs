/// <summary>
/// Gives a component a name through a minimal ISite. It stores the component and a settable name,
/// reports no container and no design mode, and answers every GetService call with null.
/// DesignSerializer.FormatValue attaches one to an ImageList that has no site so the list can be
/// referred to by name.
/// </summary>
internal sealed class ComponentSite : System.ComponentModel.ISite, System.IServiceProvider
{
    private System.ComponentModel.IComponent component;
    private string name;

    public ComponentSite(System.ComponentModel.IComponent component, string name)
    {
        this.component = component;
        this.name = name;
    }

    public System.ComponentModel.IComponent Component
    {
        get
        {
            return this.component;
        }
    }

    public System.ComponentModel.IContainer Container
    {
        get
        {
            return null;
        }
    }

    public bool DesignMode
    {
        get
        {
            return false;
        }
    }

    public string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            this.name = value;
        }
    }

    public object GetService(System.Type serviceType)
    {
        return null;
    }
}
