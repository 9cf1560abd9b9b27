using System.Collections;

/// <summary>
/// GroupedListControl's sections, in item order; each one is a BarItemList closed by its TabStrip2.
/// </summary>
public sealed class SectionList : IEnumerable
{
    private BarItemList[] sections;

    public SectionList(BarItemList[] sections)
    {
        this.sections = sections;
    }

    public int Count
    {
        get { return sections.Length; }
    }

    public BarItemList GetAt(int index)
    {
        return sections[index];
    }

    public int IndexOf(BarItemList section)
    {
        return System.Array.IndexOf(sections, section);
    }

    /// <summary>
    /// The section holding the item, or null.
    /// </summary>
    public BarItemList GetSectionOf(BarItem item)
    {
        foreach (BarItemList section in sections)
        {
            if (section.Contains(item))
                return section;
        }
        return null;
    }

    public IEnumerator GetEnumerator()
    {
        return sections.GetEnumerator();
    }
}

public delegate void SelectionChangingHandler(object sender, IndexChangingEventArgs e);
