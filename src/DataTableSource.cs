using System.ComponentModel;
using System.Data;

/// <summary>
/// Row layout taken from a DataTable's columns (DataRowRecord's rows of a table).
/// </summary>
public class DataTableSource : RowSource
{
	private readonly DataTable table;

	public DataTableSource(DataTable table)
	{
		this.table = table;
	}

	public override int GetFieldCount()
	{
		return table.Columns.Count;
	}

	public override int GetFieldIndex(string name)
	{
		return table.Columns.IndexOf(name);
	}
}

/// <summary>
/// Row layout taken from the properties of bound objects (DataRowRecord's rows of an object).
/// </summary>
public class DescriptorSource : RowSource
{
	private readonly PropertyDescriptorCollection properties;

	public DescriptorSource(PropertyDescriptorCollection properties)
	{
		this.properties = properties;
	}

	public PropertyDescriptorCollection GetItemProperties()
	{
		return properties;
	}

	public override int GetFieldCount()
	{
		return properties.Count;
	}

	public override int GetFieldIndex(string name)
	{
		return properties.IndexOf(properties.Find(name, true));
	}
}
