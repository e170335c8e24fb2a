// Stand-in for ComponentOne's C1FlexGrid, which NuGet does not serve: only the members that
// Cwzz_BankBookListEdit and GridInput call. Drawing and editing are handed on to WinForms'
// DataGridView; row numbers count the fixed (header) rows as C1FlexGrid does.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
	public enum AllowMergingEnum { None, FixedOnly }
	public enum AllowSortingEnum { None }
	public enum KeyActionEnum { None }

	public delegate void RowColEventHandler(object sender, RowColEventArgs e);

	public class RowColEventArgs : EventArgs
	{
		public RowColEventArgs(int row, int col)
		{
			this.Row = row;
			this.Col = col;
		}
		public int Row { get; private set; }
		public int Col { get; private set; }
		public bool Cancel { get; set; }
	}

	public class CellStyleCollection
	{
		public CellStyleCollection(string styles)
		{
			this.Styles = styles;
		}
		public string Styles { get; private set; }
	}

	public class RowCollection
	{
		private C1FlexGrid grid;

		public RowCollection(C1FlexGrid grid)
		{
			this.grid = grid;
			this.Fixed = 1;
		}

		public int Fixed { get; set; }

		/// <summary>All rows, fixed ones included. Rows can only be held once the grid has columns.</summary>
		public int Count
		{
			get { return this.grid.GridRows.Count + this.Fixed; }
			set
			{
				if (this.grid.ColumnCount == 0)
					return;
				while (this.grid.GridRows.Count > Math.Max(value - this.Fixed, 0))
					this.grid.GridRows.RemoveAt(this.grid.GridRows.Count - 1);
				if (value - this.Fixed > this.grid.GridRows.Count)
					this.grid.GridRows.Add(value - this.Fixed - this.grid.GridRows.Count);
			}
		}

		public void Insert(int row)
		{
			this.grid.GridRows.Insert(row - this.Fixed, 1);
		}

		public void Remove(int row)
		{
			this.grid.GridRows.RemoveAt(row - this.Fixed);
		}
	}

	public class C1FlexGrid : DataGridView
	{
		private RowCollection rows;
		private int lastRow;
		private bool leaving;

		public C1FlexGrid()
		{
			this.rows = new RowCollection(this);
			this.lastRow = this.rows.Fixed - 1;
			this.AllowUserToAddRows = false;
			this.AllowUserToDeleteRows = false;
			this.RowHeadersVisible = false;
		}

		public event RowColEventHandler BeforeEdit;
		public event RowColEventHandler AfterEdit;
		/// <summary>Raised when the cursor has left a data row, by the user or by code setting Row.</summary>
		public event RowColEventHandler LeaveRow;

		public AllowMergingEnum AllowMerging { get; set; }
		public AllowSortingEnum AllowSorting { get; set; }
		public KeyActionEnum KeyActionEnter { get; set; }
		public string ColumnInfo { get; set; }
		public CellStyleCollection Styles { get; set; }
		public Image CellButtonImage { get; set; }

		public new RowCollection Rows
		{
			get { return this.rows; }
		}

		internal DataGridViewRowCollection GridRows
		{
			get { return base.Rows; }
		}

		public bool AllowEditing
		{
			get { return !this.ReadOnly; }
			set { this.ReadOnly = !value; }
		}

		/// <summary>The cursor row; a fixed row when no data cell is current. Past the last row, a blank row is added.</summary>
		public int Row
		{
			get { return this.CurrentCell == null ? this.rows.Fixed - 1 : this.CurrentCell.RowIndex + this.rows.Fixed; }
			set
			{
				if (value < this.rows.Fixed)
				{
					this.CurrentCell = null;
					return;
				}
				if (value >= this.rows.Count)
					this.rows.Count = value + 1;
				int vCol = this.CurrentCell != null ? this.CurrentCell.ColumnIndex : this.Columns.GetFirstColumn(DataGridViewElementStates.Visible).Index;
				this.CurrentCell = base.Rows[value - this.rows.Fixed].Cells[vCol];
			}
		}

		/// <summary>The cell's value; null for an empty cell or a fixed row.</summary>
		public object this[int row, string column]
		{
			get
			{
				if (row < this.rows.Fixed)
					return null;
				object vValue = base.Rows[row - this.rows.Fixed].Cells[column].Value;
				return vValue == null || vValue is DBNull || vValue.ToString() == "" ? null : vValue;
			}
			set { base.Rows[row - this.rows.Fixed].Cells[column].Value = value; }
		}

		protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
		{
			base.OnCellBeginEdit(e);
			RowColEventArgs vArgs = new RowColEventArgs(e.RowIndex + this.rows.Fixed, e.ColumnIndex);
			if (this.BeforeEdit != null)
				this.BeforeEdit(this, vArgs);
			e.Cancel = vArgs.Cancel;
		}

		protected override void OnCellEndEdit(DataGridViewCellEventArgs e)
		{
			base.OnCellEndEdit(e);
			if (this.AfterEdit != null)
				this.AfterEdit(this, new RowColEventArgs(e.RowIndex + this.rows.Fixed, e.ColumnIndex));
		}

		protected override void OnCurrentCellChanged(EventArgs e)
		{
			base.OnCurrentCellChanged(e);
			int vOldRow = this.lastRow;
			if (this.leaving || this.Row == vOldRow)
				return;
			// Moves made by the handlers themselves raise nothing more.
			this.leaving = true;
			try
			{
				if (vOldRow >= this.rows.Fixed && this.LeaveRow != null)
					this.LeaveRow(this, new RowColEventArgs(vOldRow, -1));
			}
			finally
			{
				this.leaving = false;
				this.lastRow = this.Row;
			}
		}
	}
}
