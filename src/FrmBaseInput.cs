/*
 * Base for entry forms driven by StylesData.xml. CommonlyInputInitialize reads the Window and
 * Control rows of one styles code to set the title and build a caption and an input control per
 * Control row, then hands the styles data to each GridInput child. Grid BeforeInsertRow events are
 * relayed through InputGridBeforeInsertRow, and F1 help shows the Window row's Help text. The
 * print methods render a grid's visible columns with page settings kept per print code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// 录入窗体的基类：按外观编码设置标题和表头控件，提供打印和帮助。
	/// </summary>
	public class FrmBaseInput : System.Windows.Forms.Form
	{
		/// <summary>
		/// Loaded once on first use, then shared by every form in the process, so later changes to
		/// the file are not seen.
		/// </summary>
		private static DataSet stylesData;
		/// <summary>
		/// Page settings live for the whole process, keyed by print code, so a page setup made once
		/// applies to later previews and prints with that code on any form.
		/// </summary>
		private static Dictionary<string, PageSettings> pageSettings = new Dictionary<string, PageSettings>();
		private string stylesCode = string.Empty;

		public FrmBaseInput()
		{
			this.HelpRequested += new HelpEventHandler(this.FrmBaseInput_HelpRequested);
		}

		public bool StateExplain { get; set; }

		public event GridInput.RowEventHandler InputGridBeforeInsertRow;

		/// <summary>
		/// 外观数据，随程序发布的 StylesData.xml。
		/// </summary>
		protected static DataSet StylesData
		{
			get
			{
				if (stylesData == null)
				{
					stylesData = new DataSet();
					stylesData.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StylesData.xml"));
				}
				return stylesData;
			}
		}

		/// <summary>
		/// 外观编码下的各行：table 为 Window、Control 或 Column。
		/// </summary>
		protected static List<DataRow> StylesRows(string table, string code)
		{
			List<DataRow> vRows = new List<DataRow>();
			foreach (DataRow vRow in StylesData.Tables[table].Rows)
				if (vRow["Code"].ToString() == code)
					vRows.Add(vRow);
			return vRows;
		}

		/// <summary>
		/// 按外观编码设置窗体标题，生成表头控件，并把外观数据交给网格。
		/// </summary>
		public void CommonlyInputInitialize(string stylesCode, int type)
		{
			this.stylesCode = stylesCode;
			foreach (DataRow vRow in StylesRows("Window", stylesCode))
				this.Text = vRow["Title"].ToString();
			foreach (DataRow vRow in StylesRows("Control", stylesCode))
			{
				int vX = int.Parse(vRow["X"].ToString());
				int vY = int.Parse(vRow["Y"].ToString());
				// Only the exact text False hides the pair; an empty or any other value shows it.
				bool vVisible = vRow["Visible"].ToString() != "False";
				Label vCaption = new Label();
				vCaption.Text = vRow["Caption"].ToString();
				// The caption is 80 wide and sits 2 lower than the control, which starts at X+80.
				// For example, X=10, Y=20 puts the caption at (10,22) and the control at (90,20).
				vCaption.Location = new Point(vX, vY + 2);
				vCaption.Size = new Size(80, 18);
				vCaption.Visible = vVisible;
				Control vControl = vRow["Type"].ToString() == "TextBox" ? (Control)new TextBox() : new Label();
				vControl.Name = vRow["Name"].ToString();
				vControl.Text = vRow["Default"].ToString();
				vControl.Location = new Point(vX + 80, vY);
				vControl.Size = new Size(int.Parse(vRow["Width"].ToString()), 18);
				vControl.Visible = vVisible;
				this.Controls.Add(vCaption);
				this.Controls.Add(vControl);
			}
			// Only the form's direct children are checked, so a GridInput inside a container gets
			// no styles or handler here.
			foreach (Control vControl in this.Controls)
			{
				GridInput vGrid = vControl as GridInput;
				if (vGrid == null)
					continue;
				vGrid.StylesData = StylesData;
				// A code already set on the grid is kept; an empty one takes the form's code.
				if (vGrid.GridStylesCode == "")
					vGrid.GridStylesCode = stylesCode;
				// The same args object is passed on, so a Cancel set by the form's subscriber
				// reaches GridInput.InsertRow.
				vGrid.BeforeInsertRow += new GridInput.RowEventHandler(this.InputGrid_BeforeInsertRow);
			}
		}

		private void InputGrid_BeforeInsertRow(object sender, GridInput.RowChangeEventArgs e)
		{
			if (this.InputGridBeforeInsertRow != null)
				this.InputGridBeforeInsertRow(sender, e);
		}

		private void FrmBaseInput_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			foreach (DataRow vRow in StylesRows("Window", this.stylesCode))
				MessageWindow.Show(vRow["Help"].ToString(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
			hlpevent.Handled = true;
		}

		#region 打印
		private PageSettings GetPageSettings(string code)
		{
			if (!pageSettings.ContainsKey(code))
				pageSettings[code] = new PageSettings();
			return pageSettings[code];
		}

		public void PrintSetupOperation(string code)
		{
			PageSetupDialog vDialog = new PageSetupDialog();
			vDialog.PageSettings = this.GetPageSettings(code);
			vDialog.ShowDialog();
		}

		public void PrintViewOperation(string code, Control grid)
		{
			PrintPreviewDialog vDialog = new PrintPreviewDialog();
			vDialog.Document = this.CreatePrintDocument(code, (GridInput)grid);
			vDialog.ShowDialog();
		}

		public void PrintOperation(string code, Control grid)
		{
			this.CreatePrintDocument(code, (GridInput)grid).Print();
		}

		/// <summary>
		/// 打印文档：首页画窗体标题，每页画显示列的标题和尽量多的数据行，空行不打印。
		/// </summary>
		private PrintDocument CreatePrintDocument(string code, GridInput grid)
		{
			PrintDocument vDocument = new PrintDocument();
			vDocument.DocumentName = this.Text;
			vDocument.DefaultPageSettings = this.GetPageSettings(code);
			List<DataGridViewColumn> vColumns = new List<DataGridViewColumn>();
			foreach (DataGridViewColumn vColumn in grid.Columns)
				if (vColumn.Visible)
					vColumns.Add(vColumn);
			List<int> vRows = new List<int>();
			// Rows start after the fixed rows. Only rows with a non-null value in some visible
			// column are printed.
			for (int i = grid.Rows.Fixed; i < grid.Rows.Count; i++)
				if (vColumns.Exists(vColumn => grid[i, vColumn.Name] != null))
					vRows.Add(i);
			// vNext indexes vRows. BeginPrint resets it, so each print run of this document, such
			// as printing from the preview, starts again at the first row.
			int vNext = 0;
			Font vFont = new Font(this.Font.FontFamily, 10);
			vDocument.BeginPrint += delegate { vNext = 0; };
			vDocument.PrintPage += delegate(object sender, PrintPageEventArgs e)
			{
				// 页边距以 1/100 英寸计，按磅（1/72 英寸）绘制。
				e.Graphics.PageUnit = GraphicsUnit.Point;
				// For example, a left margin of 100 hundredths of an inch becomes 72 points.
				RectangleF vBounds = new RectangleF(e.MarginBounds.X * 0.72f, e.MarginBounds.Y * 0.72f, e.MarginBounds.Width * 0.72f, e.MarginBounds.Height * 0.72f);
				float vY = vBounds.Top;
				float vHeight = vFont.GetHeight(e.Graphics) + 4;
				// Columns share the width equally; Max keeps the division defined when no column
				// is visible.
				float vWidth = vBounds.Width / Math.Max(vColumns.Count, 1);
				if (vNext == 0)
				{
					e.Graphics.DrawString(this.Text, new Font(vFont.FontFamily, 16), Brushes.Black, vBounds.Left, vY);
					vY += vHeight * 2;
				}
				// 每页先画列标题（行号 -1），再画数据行。
				for (int i = -1; i < 0 || (vNext < vRows.Count && vY + vHeight <= vBounds.Bottom); i++)
				{
					for (int j = 0; j < vColumns.Count; j++)
					{
						object vValue = i < 0 ? vColumns[j].HeaderText : grid[vRows[vNext], vColumns[j].Name];
						e.Graphics.DrawString(Convert.ToString(vValue), vFont, Brushes.Black, new RectangleF(vBounds.Left + j * vWidth, vY, vWidth, vHeight));
					}
					vY += vHeight;
					if (i >= 0)
						vNext++;
				}
				e.HasMorePages = vNext < vRows.Count;
			};
			return vDocument;
		}
		#endregion
	}
}
