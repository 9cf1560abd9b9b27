using System;
using System.Collections;
using System.ComponentModel;
using System.Data;

internal sealed class DataRowRecord : DrawContext
{
	private object item;

	private PropertyDescriptorCollection properties;

	public DataRowRecord(int rowIndex, int columnIndex, DataRow dataRow, RowSource source)
		: base(rowIndex, columnIndex, source)
	{
		item = dataRow;
		// Columns are described through the table's default view, so Count and by-name lookup
		// follow the view's property set rather than the raw columns.
		properties = ((ITypedList)dataRow.Table.DefaultView).GetItemProperties(null);
	}

	public DataRowRecord(int rowIndex, int columnIndex, DataRow dataRow)
		: this(rowIndex, columnIndex, dataRow, new DataTableSource(dataRow.Table))
	{
	}

	public DataRowRecord(DataRow dataRow)
		: this(0, 0, dataRow, new DataTableSource(dataRow.Table))
	{
	}

	public DataRowRecord(int rowIndex, int columnIndex, object item, DescriptorSource source)
		: base(rowIndex, columnIndex, 0)
	{
		Schema(source);
		this.item = item;
		properties = source.GetItemProperties();
	}

	public override void LoadFromCollection(ICollection values)
	{
		if (!(item is DataRow))
		{
			throw new NotSupportedException();
		}
		// ItemArray is replaced whole, so the value count must equal GetValueCount(); a shorter set is
		// rejected rather than partially applied.
		if (values.Count != GetValueCount())
		{
			throw new ArgumentException(ResourceStrings.GetString(410344498));
		}
		object[] array = new object[values.Count];
		values.CopyTo(array, 0);
		(item as DataRow).ItemArray = array;
		OnValuesChanged();
	}

	public override void LoadFromRecord(IDataRecord record)
	{
		if (!(item is DataRow))
		{
			throw new NotSupportedException();
		}
		if (record.FieldCount != GetValueCount())
		{
			throw new ArgumentException(ResourceStrings.GetString(410344498));
		}
		object[] array = new object[record.FieldCount];
		record.GetValues(array);
		(item as DataRow).ItemArray = array;
		OnValuesChanged();
	}

	/// <summary>
	/// The DataRow path copies the row's current values out into the caller's
	/// array without checking its length, while the bound-item path requires exactly GetValueCount() slots
	/// and overwrites them.
	/// </summary>
	public override void CopyValuesTo(object[] values)
	{
		if (item is DataRow)
		{
			(item as DataRow).ItemArray.CopyTo(values, 0);
		}
		else
		{
			int count = GetValueCount();
			if (values.Length != count)
			{
				throw new ArgumentException(ResourceStrings.GetString(410344498));
			}
			for (int i = 0; i < count; i++)
			{
				values[i] = properties[i].GetValue(item);
			}
		}
	}

	public override void CopyTo(Array array, int index)
	{
		if (item is DataRow)
		{
			(item as DataRow).ItemArray.CopyTo(array, index);
			return;
		}
		int count = GetValueCount();
		object[] values = new object[count];
		for (int num = 0; num < count; num++)
		{
			values[num] = properties[num].GetValue(item);
		}
		values.CopyTo(array, index);
	}

	public override IEnumerator GetEnumerator()
	{
		if (item is DataRow)
		{
			return (item as DataRow).ItemArray.GetEnumerator();
		}
		int count = GetValueCount();
		object[] values = new object[count];
		for (int i = 0; i < count; i++)
		{
			values[i] = properties[i].GetValue(item);
		}
		return values.GetEnumerator();
	}

	public override int GetValueCount()
	{
		return properties.Count;
	}

	public DataRow GetDataRow()
	{
		if (item is DataRow)
		{
			return item as DataRow;
		}
		if (item is DataRowView)
		{
			return (item as DataRowView).Row;
		}
		// A plain bound object has no backing row.
		return null;
	}

	public object GetSource()
	{
		return item;
	}

	public override object GetValue(int index)
	{
		{
			// Any read failure maps to null, so a null result cannot tell a missing column from a
			// stored null.
			try
			{
				if (index >= GetValueCount())
				{
					return null;
				}
				if (item is DataRow)
				{
					return (item as DataRow)[index];
				}
				return properties[index].GetValue(item);
			}
			catch
			{
				return null;
			}
		}
	}

	public override void SetValue(int index, object value)
	{
		{
			try
			{
				// Comparison is by reference, so a boxed value equal to the current one still
				// counts as a change and fires OnValuesChanged. A failed read yields null, and an index
				// at or past Count is silently ignored.
				if (index < GetValueCount() && GetValue(index) != value)
				{
					if (item is DataRow)
					{
						(item as DataRow)[index] = value;
					}
					else
					{
						properties[index].SetValue(item, value);
					}
					OnValuesChanged();
				}
			}
			catch
			{
			}
		}
	}

	public override object GetValue(string name)
	{
		{
			try
			{
				PropertyDescriptor descriptor = properties.Find(name, true);
				if (descriptor != null)
				{
					if (item is DataRow)
					{
						return (item as DataRow)[name];
					}
					return descriptor.GetValue(item);
				}
				return null;
			}
			catch
			{
				return null;
			}
		}
	}

	public override void SetValue(string name, object value)
	{
		{
			try
			{
				// Unlike the indexed setter there is no Count check; an unknown name makes
				// properties[name] null on the non-row path, and the catch swallows the failure
				// without raising OnValuesChanged.
				if (GetValue(name) != value)
				{
					if (item is DataRow)
					{
						(item as DataRow)[name] = value;
					}
					else
					{
						properties[name].SetValue(item, value);
					}
					OnValuesChanged();
				}
			}
			catch
			{
			}
		}
	}
}
