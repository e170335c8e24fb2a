/*
 * A C1FlexGrid subclass that loads a DataTable into columns captioned from the Column rows of its
 * styles code, and tracks row edits. BeforeEdit snapshots a row on its first edit. LeaveRow
 * compares the row with that snapshot and raises RowEditChange only when something differs, and
 * the handler may cancel to keep the cursor there. InsertRow asks BeforeInsertRow first.
 * GetGridRowData builds a one-row table, filling empty cells from form controls of the same name.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// 录入网格：按外观数据显示数据表，行修改后离开时通知窗体保存。
	/// </summary>
	public class GridInput : C1.Win.C1FlexGrid.C1FlexGrid
	{
		public delegate void RowChangeEventHandler(object sender, RowChangeEventArgs e);
		public delegate void RowEventHandler(object sender, RowChangeEventArgs e);

		public class RowChangeEventArgs : EventArgs
		{
			public RowChangeEventArgs(int row, string columnName)
			{
				this.Row = row;
				this.ColumnName = columnName;
			}
			public int Row { get; private set; }
			public string ColumnName { get; private set; }
			/// <summary>
			/// A handler sets this to veto an insert, or to keep the cursor on a row being left.
			/// </summary>
			public bool Cancel { get; set; }
		}

		public event RowChangeEventHandler CellEditChange;
		public event RowChangeEventHandler RowEditChange;
		public event RowEventHandler BeforeInsertRow;

		private DataTable _GridDataSource;
		// 正在编辑的行及其进入编辑前的值，离开该行时据此判断是否修改过。
		private int editRow = -1;
		private object[] editValues;

		public GridInput()
		{
			this.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.GridInput_BeforeEdit);
			this.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.GridInput_AfterEdit);
			this.LeaveRow += new C1.Win.C1FlexGrid.RowColEventHandler(this.GridInput_LeaveRow);
		}

		public DataTable Colmns { get; set; }
		public bool CopyOperation { get; set; }
		/// <summary>至少保留的数据行数，供录入。</summary>
		public int DataRows { get; set; }
		public string DataTableName { get; set; }
		public int FixedRowHeigth { get; set; }
		public string GridStylesCode { get; set; }
		public int OperationState { get; set; }
		public bool Print { get; set; }
		public bool ReferenceDataOperation { get; set; }
		public bool Resume { get; set; }
		public bool ReturnData { get; set; }
		public int RowHeigth { get; set; }
		public string SelectColumnName { get; set; }
		public bool ShowDelete { get; set; }
		public bool ShowErrMessage { get; set; }
		public bool ShowFixedRowInput { get; set; }
		public bool ShowInsert { get; set; }
		public bool ShowSelectColumn { get; set; }
		public bool ShowSumGrid { get; set; }
		/// <summary>外观数据，列标题及显示的列取其 Column 表中 GridStylesCode 的行。</summary>
		public DataSet StylesData { get; set; }
		public DataTable StylesDataColmns { get; set; }
		public DataSet StylesDatas { get; set; }
		public Color SumGridBackColor { get; set; }
		public string SumLabel { get; set; }

		/// <summary>
		/// 数据源：按列名建列（外观数据中没有的列隐藏），再填入各行。
		/// </summary>
		public DataTable GridDataSource
		{
			get { return this._GridDataSource; }
			set
			{
				this._GridDataSource = value;
				// Any snapshot refers to the old rows, so it is dropped.
				this.editRow = -1;
				this.Rows.Count = this.Rows.Fixed;
				this.Columns.Clear();
				if (value == null)
					return;
				foreach (DataColumn vColumn in value.Columns)
				{
					DataRow vStyle = this.ColumnStyle(vColumn.ColumnName);
					// A column without a style row is captioned with its own name and hidden. With
					// no StylesData, every column is hidden.
					this.Columns.Add(vColumn.ColumnName, vStyle == null ? vColumn.ColumnName : vStyle["Caption"].ToString());
					this.Columns[vColumn.ColumnName].Visible = vStyle != null;
				}
				// At least DataRows rows are kept for entry. For example, 3 data rows, DataRows 4
				// and one fixed row give Count 5: rows 1 to 3 are filled and row 4 is blank.
				this.Rows.Count = this.Rows.Fixed + Math.Max(value.Rows.Count, this.DataRows);
				for (int i = 0; i < value.Rows.Count; i++)
					foreach (DataColumn vColumn in value.Columns)
						this[i + this.Rows.Fixed, vColumn.ColumnName] = value.Rows[i][vColumn] is DBNull ? null : value.Rows[i][vColumn];
			}
		}

		private DataRow ColumnStyle(string columnName)
		{
			if (this.StylesData == null)
				return null;
			foreach (DataRow vRow in this.StylesData.Tables["Column"].Rows)
				if (vRow["Code"].ToString() == this.GridStylesCode && vRow["Name"].ToString() == columnName)
					return vRow;
			return null;
		}

		/// <summary>
		/// 一行数据：空单元格取窗体上同名控件的内容。
		/// </summary>
		public DataTable GetGridRowData(int row)
		{
			// Every grid column, hidden ones included, becomes a string column of a table named
			// DataTableName.
			DataTable vDataTable = new DataTable(this.DataTableName);
			foreach (DataGridViewColumn vColumn in this.Columns)
				vDataTable.Columns.Add(vColumn.Name);
			DataRow vDataRow = vDataTable.NewRow();
			foreach (DataGridViewColumn vColumn in this.Columns)
			{
				object vValue = this[row, vColumn.Name];
				// Only an empty cell looks for a form control of the same name. A found control's
				// text wins even when blank; otherwise the cell gives DBNull.
				Control vControl = vValue == null ? CommonFunction.FindControl(this.FindForm(), vColumn.Name) : null;
				vDataRow[vColumn.Name] = vControl != null ? vControl.Text : vValue ?? DBNull.Value;
			}
			vDataTable.Rows.Add(vDataRow);
			return vDataTable;
		}

		public void InsertRow(int row)
		{
			RowChangeEventArgs vArgs = new RowChangeEventArgs(row, null);
			if (this.BeforeInsertRow != null)
				this.BeforeInsertRow(this, vArgs);
			if (vArgs.Cancel)
				return;
			// Row indices shift after the insert, so the snapshot is dropped. As a result, the row
			// the cursor leaves on the next line is not compared.
			this.editRow = -1;
			this.Rows.Insert(row);
			this.Row = row;
		}

		public void DelRow(int row)
		{
			this.editRow = -1;
			this.Rows.Remove(row);
		}

		private object[] RowValues(int row)
		{
			object[] vValues = new object[this.Columns.Count];
			for (int i = 0; i < vValues.Length; i++)
				vValues[i] = this[row, this.Columns[i].Name];
			return vValues;
		}

		private void GridInput_BeforeEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			// Only the first edit in a row takes the snapshot, so edits to several cells are all
			// compared against the row as it was before the first edit.
			if (this.editRow != e.Row)
			{
				this.editRow = e.Row;
				this.editValues = this.RowValues(e.Row);
			}
		}

		private void GridInput_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			if (this.CellEditChange != null)
				this.CellEditChange(this, new RowChangeEventArgs(e.Row, this.Columns[e.Col].Name));
		}

		private void GridInput_LeaveRow(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			if (e.Row != this.editRow)
				return;
			object[] vValues = this.RowValues(e.Row);
			bool vChanged = false;
			for (int i = 0; i < vValues.Length; i++)
				vChanged |= !object.Equals(vValues[i], this.editValues[i]);
			RowChangeEventArgs vArgs = new RowChangeEventArgs(e.Row, null);
			if (vChanged && this.RowEditChange != null)
				this.RowEditChange(this, vArgs);
			// On Cancel the cursor is put back and the snapshot kept, so the next leave compares
			// against it again. Otherwise the row counts as checked.
			if (vArgs.Cancel)
				this.Row = e.Row;
			else
				this.editRow = -1;
		}
	}
}
