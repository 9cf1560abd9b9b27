public sealed partial class ItemListView
{
	public sealed partial class ItemCollection
	{
		public int Add(CellBase cell)
		{
			return List.Add(cell);
		}

		public int IndexOf(CellBase cell)
		{
			return List.IndexOf(cell);
		}

		public CellBase GetItem(int index)
		{
			return (CellBase)List[index];
		}

		/// <summary>
		/// The first cell with the name, or null.
		/// </summary>
		public CellBase GetItem(string name)
		{
			foreach (CellBase cell in List)
			{
				if (cell.GetName() == name)
					return cell;
			}
			return null;
		}

		public void SetItem(int index, CellBase cell)
		{
			List[index] = cell;
		}

		public void SetItem(string name, CellBase cell)
		{
			List[IndexOf(GetItem(name))] = cell;
		}
	}
}
