/*
 * Shows and edits the bank book entries of one account for one accounting period in a grid. On
 * first activation the form opens a query dialog. Its account and year-period values are written
 * into the generated input controls, and QueryOperation then loads the rows and balances from the
 * web service. Every server call builds a condition DataSet from an object code plus Name/Value
 * rows, sends it through StaticVariable.sZENLEREXWebService.Execute, and on failure shows the
 * message in the "Exception" table. Edits are saved row by row when the cursor leaves a row, and
 * only after the Edit button has switched OperationStatus to 1.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Resources;
using C1.Win.C1FlexGrid;
using ZENLEREX.Win.Frm;
using ZENLEREX.Win.UserControl;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client.Cwzz
{
	/// <summary>
	/// Cwzz_BankBookListEdit 的摘要说明。
	/// </summary>
	public class Cwzz_BankBookListEdit : ZENLEREX.Win.Frm.FrmBaseInput
	{
		private System.Windows.Forms.Panel panel1;
		public System.Windows.Forms.ToolBar toolBarBase;
		private System.Windows.Forms.ToolBarButton PrintSetButton;
		private System.Windows.Forms.ToolBarButton PrintButton;
		private System.Windows.Forms.ToolBarButton PrintViewButton;
		private System.Windows.Forms.ToolBarButton toolBarButton;
		private System.Windows.Forms.ToolBarButton QueryButton;
		public System.Windows.Forms.ImageList imageListBase;
		private System.Windows.Forms.ToolBarButton DelButton;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton SysHelpButton;
		private System.Windows.Forms.ToolBarButton ExitButton;
		private ZENLEREX.Win.UserControl.GridInput gridInputAddRow;
		/// <summary>
		/// Current account code, account name and year-period text from the last query or import
		/// dialog; the year and period fields are parsed from the year-period text.
		/// </summary>
		private string sAccCode;
		private string sAccName;
		private string sKjYearPeriod;
		private int iKjYear;
		private int iPeriod;
		/// <summary>
		/// Opening and closing balances, read from the "BalanceStart" table by QueryOperation and
		/// shown by RefreshBalance.
		/// </summary>
		private decimal dBalanceStart;
		private decimal dBalanceEnd;
		private System.Windows.Forms.ToolBarButton EditButton;
		private System.Windows.Forms.ToolBarButton BalanceButton;
		private System.Windows.Forms.ToolBarButton InsertButton;
		private System.Windows.Forms.ToolBarButton GetButton;
		private System.Windows.Forms.ToolBarButton toolBarButton3;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Makes Activated open the query dialog only the first time the form is activated.
		/// </summary>
		private bool IsFirstLoad = true;
		/// <summary>
		/// TranFlag of the loaded period as text. It starts as "True" so the form cannot be made
		/// editable before a query has returned a value.
		/// </summary>
		private string sTranFlag = "True";
	
		public Cwzz_BankBookListEdit()
		{
			// 该调用是 Windows.Forms 设计器所必需的。
			InitializeComponent();
		}

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Cwzz_BankBookListEdit));
			this.panel1 = new System.Windows.Forms.Panel();
			this.toolBarBase = new System.Windows.Forms.ToolBar();
			this.PrintSetButton = new System.Windows.Forms.ToolBarButton();
			this.PrintButton = new System.Windows.Forms.ToolBarButton();
			this.PrintViewButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton = new System.Windows.Forms.ToolBarButton();
			this.GetButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.EditButton = new System.Windows.Forms.ToolBarButton();
			this.InsertButton = new System.Windows.Forms.ToolBarButton();
			this.DelButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
			this.QueryButton = new System.Windows.Forms.ToolBarButton();
			this.BalanceButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
			this.ExitButton = new System.Windows.Forms.ToolBarButton();
			this.imageListBase = new System.Windows.Forms.ImageList(this.components);
			this.gridInputAddRow = new ZENLEREX.Win.UserControl.GridInput();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridInputAddRow)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
			this.panel1.Controls.Add(this.toolBarBase);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(656, 42);
			this.panel1.TabIndex = 13;
			// 
			// toolBarBase
			// 
			this.toolBarBase.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.toolBarBase.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.PrintSetButton,
																						   this.PrintButton,
																						   this.PrintViewButton,
																						   this.toolBarButton,
																						   this.GetButton,
																						   this.toolBarButton2,
																						   this.EditButton,
																						   this.InsertButton,
																						   this.DelButton,
																						   this.toolBarButton3,
																						   this.QueryButton,
																						   this.BalanceButton,
																						   this.toolBarButton1,
																						   this.SysHelpButton,
																						   this.ExitButton});
			this.toolBarBase.ButtonSize = new System.Drawing.Size(37, 39);
			this.toolBarBase.Divider = false;
			this.toolBarBase.Dock = System.Windows.Forms.DockStyle.None;
			this.toolBarBase.DropDownArrows = true;
			this.toolBarBase.ImageList = this.imageListBase;
			this.toolBarBase.Location = new System.Drawing.Point(0, 0);
			this.toolBarBase.Name = "toolBarBase";
			this.toolBarBase.ShowToolTips = true;
			this.toolBarBase.Size = new System.Drawing.Size(657, 43);
			this.toolBarBase.TabIndex = 13;
			this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarBase_ButtonClick);
			// 
			// PrintSetButton
			// 
			this.PrintSetButton.ImageIndex = 1;
			this.PrintSetButton.Tag = "PrintSetButton";
			this.PrintSetButton.Text = "设置";
			this.PrintSetButton.ToolTipText = "打印设置";
			// 
			// PrintButton
			// 
			this.PrintButton.ImageIndex = 0;
			this.PrintButton.Tag = "PrintButton";
			this.PrintButton.Text = "打印";
			this.PrintButton.ToolTipText = "打印当前表格内容(Ctrl+P)";
			// 
			// PrintViewButton
			// 
			this.PrintViewButton.ImageIndex = 2;
			this.PrintViewButton.Tag = "PrintViewButton";
			this.PrintViewButton.Text = "预览";
			this.PrintViewButton.ToolTipText = "打印预览";
			// 
			// toolBarButton
			// 
			this.toolBarButton.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// GetButton
			// 
			this.GetButton.ImageIndex = 13;
			this.GetButton.Tag = "GetButton";
			this.GetButton.Text = "引入";
			this.GetButton.ToolTipText = "引入银行日记帐";
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// EditButton
			// 
			this.EditButton.ImageIndex = 4;
			this.EditButton.Tag = "EditButton";
			this.EditButton.Text = "编辑";
			this.EditButton.ToolTipText = "修改或新增记录";
			// 
			// InsertButton
			// 
			this.InsertButton.ImageIndex = 15;
			this.InsertButton.Tag = "InsertButton";
			this.InsertButton.Text = "插行";
			this.InsertButton.ToolTipText = "插行";
			// 
			// DelButton
			// 
			this.DelButton.ImageIndex = 14;
			this.DelButton.Tag = "DelButton";
			this.DelButton.Text = "删行";
			// 
			// toolBarButton3
			// 
			this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// QueryButton
			// 
			this.QueryButton.ImageIndex = 11;
			this.QueryButton.Tag = "QueryButton";
			this.QueryButton.Text = "查询";
			this.QueryButton.ToolTipText = "录入查询条件";
			// 
			// BalanceButton
			// 
			this.BalanceButton.ImageIndex = 12;
			this.BalanceButton.Tag = "BalanceButton";
			this.BalanceButton.Text = "余额";
			this.BalanceButton.ToolTipText = "刷新期末余额";
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// SysHelpButton
			// 
			this.SysHelpButton.ImageIndex = 9;
			this.SysHelpButton.Tag = "SysHelpButton";
			this.SysHelpButton.Text = "帮助";
			this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
			// 
			// ExitButton
			// 
			this.ExitButton.ImageIndex = 10;
			this.ExitButton.Tag = "ExitButton";
			this.ExitButton.Text = "退出";
			// 
			// imageListBase
			// 
			this.imageListBase.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListBase.ImageSize = new System.Drawing.Size(20, 20);
			this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
			this.imageListBase.TransparentColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(221)), ((System.Byte)(231)));
			// 
			// gridInputAddRow
			// 
			this.gridInputAddRow.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.FixedOnly;
			this.gridInputAddRow.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
			this.gridInputAddRow.BackColor = System.Drawing.SystemColors.Window;
			this.gridInputAddRow.CellButtonImage = ((System.Drawing.Image)(resources.GetObject("gridInputAddRow.CellButtonImage")));
			this.gridInputAddRow.Colmns = null;
			this.gridInputAddRow.ColumnInfo = "5,1,0,0,0,75,Columns:";
			this.gridInputAddRow.CopyOperation = false;
			this.gridInputAddRow.DataRows = 8;
			this.gridInputAddRow.DataTableName = "";
			this.gridInputAddRow.FixedRowHeigth = 21;
			this.gridInputAddRow.GridDataSource = null;
			this.gridInputAddRow.GridStylesCode = "";
			this.gridInputAddRow.KeyActionEnter = C1.Win.C1FlexGrid.KeyActionEnum.None;
			this.gridInputAddRow.Location = new System.Drawing.Point(0, 88);
			this.gridInputAddRow.Name = "gridInputAddRow";
			this.gridInputAddRow.OperationState = 0;
			this.gridInputAddRow.Print = false;
			this.gridInputAddRow.ReferenceDataOperation = false;
			this.gridInputAddRow.Resume = true;
			this.gridInputAddRow.ReturnData = true;
			this.gridInputAddRow.RowHeigth = 21;
			this.gridInputAddRow.Rows.Count = 9;
			this.gridInputAddRow.SelectColumnName = "";
			this.gridInputAddRow.ShowDelete = false;
			this.gridInputAddRow.ShowErrMessage = false;
			this.gridInputAddRow.ShowFixedRowInput = false;
			this.gridInputAddRow.ShowInsert = false;
			this.gridInputAddRow.ShowSelectColumn = false;
			this.gridInputAddRow.ShowSumGrid = false;
			this.gridInputAddRow.Size = new System.Drawing.Size(656, 352);
			this.gridInputAddRow.Styles = new C1.Win.C1FlexGrid.CellStyleCollection("Fixed{BackColor:Control;ForeColor:ControlText;Border:Flat,1,ControlDark,Both;}\tH" +
				"ighlight{BackColor:Highlight;ForeColor:HighlightText;}\tSearch{BackColor:Highlight;" +
				"ForeColor:HighlightText;}\tFrozen{BackColor:Beige;}\tEmptyArea{BackColor:AppWorkspac" +
				"e;Border:Flat,1,ControlDarkDark,Both;}\tGrandTotal{BackColor:Black;ForeColor:Whit" +
				"e;}\tSubtotal0{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal1{BackColor:Co" +
				"ntrolDarkDark;ForeColor:White;}\tSubtotal2{BackColor:ControlDarkDark;ForeColor:Wh" +
				"ite;}\tSubtotal3{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal4{BackColor" +
				":ControlDarkDark;ForeColor:White;}\tSubtotal5{BackColor:ControlDarkDark;ForeColor" +
				":White;}\t");
			this.gridInputAddRow.StylesData = null;
			this.gridInputAddRow.StylesDataColmns = null;
			this.gridInputAddRow.StylesDatas = null;
			this.gridInputAddRow.SumGridBackColor = System.Drawing.Color.Empty;
			this.gridInputAddRow.SumLabel = "";
			this.gridInputAddRow.TabIndex = 16;
			this.gridInputAddRow.RowEditChange += new ZENLEREX.Win.UserControl.GridInput.RowChangeEventHandler(this.gridInputAddRow_RowEditChange);
			this.gridInputAddRow.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.gridInputAddRow_BeforeEdit);
			this.gridInputAddRow.CellEditChange += new ZENLEREX.Win.UserControl.GridInput.RowChangeEventHandler(this.gridInputAddRow_CellEditChange);
			// 
			// Cwzz_BankBookListEdit
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(234)), ((System.Byte)(236)), ((System.Byte)(243)));
			this.ClientSize = new System.Drawing.Size(656, 429);
			this.Controls.Add(this.gridInputAddRow);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Cwzz_BankBookListEdit";
			this.StateExplain = false;
			this.Activated += new System.EventHandler(this.Cwzz_BankBookListEdit_Activated);
			this.Load += new System.EventHandler(this.Cwzz_BankBookListEdit_Load);
			this.InputGridBeforeInsertRow += new ZENLEREX.Win.UserControl.GridInput.RowEventHandler(this.Cwzz_BankBookListEdit_InputGridBeforeInsertRow);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridInputAddRow)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Backing fields for the properties below, all filled in Load; each server call picks its
		/// operation by one of these codes.
		/// </summary>
		private string _InputControlsStylesCode = string.Empty ;
		private string _ServerQueryOperationObjectCode = string.Empty;
		private string _ServerInsertOperationObjectCode = string.Empty;
		private string _ServerUpdateOperationObjectCode = string.Empty;
		private string _ServerDelOperationObjectCode = string.Empty;
		private string _ServerValiOperationObjectCode = string.Empty;
		private string _ServerQueryBalanceOperationObjectCode = string.Empty;
		private string _ServerGetBookOperationObjectCode = string.Empty;
		private string _OperationColumnID = string.Empty;

		/// <summary>
		/// Style code passed to CommonlyInputInitialize and to the print setup, preview and print
		/// operations.
		/// </summary>
		[Category("新增"),Description("控件组外观编码")]
		public string InputControlsStylesCode
		{
			get
			{
				return _InputControlsStylesCode ;
			}
			set
			{
				_InputControlsStylesCode = value ;
			}
		}

		/// <summary>
		/// Grid column that holds the server row ID. A null cell means the row is not yet stored,
		/// so SaveRow inserts it and DeleteRowOperation removes it only locally.
		/// </summary>
		[Category("新增"),Description("操作表唯一ID标识,要求网格列ID与表中ID名称相同")]
		public string OperationColumnID
		{
			get
			{
				return _OperationColumnID ;
			}
			set
			{
				_OperationColumnID = value ;
			}
		}

		/// <summary>
		/// Used by QueryOperation, which is run both by a new query and by the Balance button.
		/// </summary>
		[Category("查询"),Description("Server端进行查询操作的对象代码"
			 )]
		public string ServerQueryOperationObjectCode
		{
			get
			{
				return _ServerQueryOperationObjectCode;
			}
			set
			{
				_ServerQueryOperationObjectCode = value;
			}
		}

		/// <summary>
		/// Used by SaveRow for rows whose ID cell is null; the reply's "CurrentID" table supplies
		/// the new ID.
		/// </summary>
		[Category("新增"),Description("Server端进行插入操作的对象代码"
			 )]
		public string ServerInsertOperationObjectCode
		{
			get
			{
				return _ServerInsertOperationObjectCode;
			}
			set
			{
				_ServerInsertOperationObjectCode = value;
			}
		}

		/// <summary>
		/// Used by SaveRow for rows that already have an ID.
		/// </summary>
		[Category("更新1行"),Description("Server端进行修改操作的对象代码"
			 )]
		public string ServerUpdateOperationObjectCode
		{
			get
			{
				return _ServerUpdateOperationObjectCode;
			}
			set
			{
				_ServerUpdateOperationObjectCode = value;
			}
		}

		[Category("删行"),Description("Server端进行删除操作的对象代码"
			 )]
		public string ServerDelOperationObjectCode
		{
			get
			{
				return _ServerDelOperationObjectCode;
			}
			set
			{
				_ServerDelOperationObjectCode = value;
			}
		}

		/// <summary>
		/// Used by ValiDate, which SaveRow calls before checking debit and credit.
		/// </summary>
		[Category("验证日期等参数有效性"),Description("Server端进行验证操作的对象代码"
			 )]
		public string ServerValiOperationObjectCode
		{
			get
			{
				return _ServerValiOperationObjectCode;
			}
			set
			{
				_ServerValiOperationObjectCode = value;
			}
		}

		[Category("查询最新余额"),Description("Server端进行余额查询的对象代码"
			 )]
		public string ServerQueryBalanceOperationObjectCode
		{
			get
			{
				return _ServerQueryBalanceOperationObjectCode;
			}
			set
			{
				_ServerQueryBalanceOperationObjectCode = value;
			}
		}

		[Category("引入银行帐"),Description("Server端进行引入银行帐的对象代码"
			 )]
		public string ServerGetBookOperationObjectCode
		{
			get
			{
				return _ServerGetBookOperationObjectCode;
			}
			set
			{
				_ServerGetBookOperationObjectCode = value;
			}
		}

		/// <summary>
		/// Only the value 1 is tested, and it allows saving, inserting and deleting rows. Load and
		/// every query or import set 2; Edit sets 0 when the period's TranFlag is not "False".
		/// </summary>
		private int _OperationStatus;
		[Category("编辑"),Description("该单据可编辑状态")]
		public int OperationStatus
		{
			get{return _OperationStatus;}
			set{_OperationStatus = value;}
		}

		private void Cwzz_BankBookListEdit_Load(object sender, System.EventArgs e)
		{
			// These codes must be set before the first query, which Activated starts after Load.
			OperationColumnID       = "BankBookID";
			ServerQueryOperationObjectCode  = "Cwzz_BankBookListEdit_QueryAll";
			ServerUpdateOperationObjectCode = "Cwzz_BankBookListEdit_Update";
			ServerDelOperationObjectCode    = "Cwzz_BankBookListEdit_Delete";
			ServerInsertOperationObjectCode = "Cwzz_BankBookListEdit_Insert";
			ServerValiOperationObjectCode   = "Cwzz_BankBookListEdit_ValiDate";
			ServerQueryBalanceOperationObjectCode = "Cwzz_BankBookListEdit_QueryBalance";
			ServerGetBookOperationObjectCode = "Cwzz_BankBookListEdit_BankGetBook";

			InputControlsStylesCode  = "Cwzz_BankBookListEdit";
			// Controls such as AccCode and BalanceStart are created by this call from the style
			// code, which is why later code finds them by name.
			base.CommonlyInputInitialize(InputControlsStylesCode,0);

			// Because the status is fixed at 2 here, the check below always locks the grid on
			// load.
			OperationStatus = 2;	

			if (OperationStatus == 1)
				this.gridInputAddRow.AllowEditing = true;
			else
				this.gridInputAddRow.AllowEditing = false;
		}

		/// <summary>
		/// Sends AccCode, KjYear and Period as Name/Value rows. On success it binds the
		/// "BaseSetDataTable" table to the grid and reads the balances and TranFlag from the first
		/// row of the "BalanceStart" table.
		/// </summary>
		public void QueryOperation()
		{
			AccessDataSet vDataSet = new AccessDataSet();
			DataSet vCondition = vDataSet.CreatInDataSet(this.ServerQueryOperationObjectCode);

			DataTable vDataTable = new DataTable("QueryCondition");
			vDataTable.Columns.Add("Name");
			vDataTable.Columns.Add("Value");
			DataRow vDataRow = vDataTable.NewRow();
			vDataRow["Name"] = "AccCode";
			vDataRow["Value"] = this.sAccCode;
			vDataTable.Rows.Add(vDataRow);
			vDataRow = vDataTable.NewRow();
			vDataRow["Name"] = "KjYear";
			vDataRow["Value"] = this.iKjYear;
			vDataTable.Rows.Add(vDataRow);
			vDataRow = vDataTable.NewRow();
			vDataRow["Name"] = "Period";
			vDataRow["Value"] = this.iPeriod;
			vDataTable.Rows.Add(vDataRow);
			vCondition.Tables.Add(vDataTable);

			DataSet vdsData = new DataSet();
			if (StaticVariable.sZENLEREXWebService.Execute(vCondition, ref vdsData))
			{
				gridInputAddRow.GridDataSource = vdsData.Tables["BaseSetDataTable"];
				DataTable vBalance=vdsData.Tables["BalanceStart"];
				// The "BalanceStart" table must have at least one row with numeric balance text,
				// or the parse throws.
				this.dBalanceStart=decimal.Parse(vBalance.Rows[0]["BalanceStart"].ToString());
				this.dBalanceEnd=decimal.Parse(vBalance.Rows[0]["BalanceEnd"].ToString());
				// Trimmed because EditButtonOperation compares it exactly with "False".
				this.sTranFlag=vBalance.Rows[0]["TranFlag"].ToString().Trim();
				RefreshBalance();
			}
			else
				MessageWindow.Show(vdsData.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Dispatches on the button's Tag string; separator buttons have no Tag and are ignored.
		/// </summary>
		private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if ( e.Button.Tag == null ) return;

			string sTag = e.Button.Tag.ToString();
			switch (sTag)
			{
				case "PrintSetButton":					
					this.PrintSetButtonOperation();
					break;
				case "PrintButton":					
					this.PrintButtonOperation();
					break;
				case "PrintViewButton":					
					this.PrintViewButtonOperation();
					break;
				case "QueryButton":
					this.QueryButtonOperation();
					break;
				case "GetButton":
					this.GetButtonOperation();
					break;
				case "EditButton":
					this.EditButtonOperation();
					break;
				case "InsertButton":
					this.InsertRowOperation();
					break;
				case "DelButton":
					this.DeleteRowOperation();
					break;
				case "BalanceButton":
					// Re-runs the whole query, so the grid rows are reloaded along with the
					// balances.
					this.QueryOperation();
					break;
				case "SysHelpButton":
					// Raises F1 as a keystroke so the help key handling runs as if the user had
					// pressed it.
					SendKeys.Send("{F1}");
					break;
				case "ExitButton":	
					this.gridInputAddRow.Row = 0;	
					this.Close();		
					break;
				default:
					break;
			}
		}

		private void PrintSetButtonOperation()
		{
			this.PrintSetupOperation(this.InputControlsStylesCode);
		}

		private void PrintViewButtonOperation()
		{
			Control vPrintControl = CommonFunction.FindControl(this, "gridInputAddRow");
			this.PrintViewOperation(this.InputControlsStylesCode, vPrintControl);
		}

		private void PrintButtonOperation()
		{
			Control vPrintControl = CommonFunction.FindControl(this, "gridInputAddRow");
			this.PrintOperation(this.InputControlsStylesCode, vPrintControl);
		}

		/// <summary>
		/// Runs when the cursor leaves an edited row. If saving fails, the move is cancelled and
		/// the cursor stays on the row; if it succeeds, the cursor goes to the next row, e.g. row 3
		/// moves to row 4.
		/// </summary>
		private void gridInputAddRow_RowEditChange(object sender, ZENLEREX.Win.UserControl.GridInput.RowChangeEventArgs e)
		{
			if ( !SaveRow(e.Row)) 
			{
				e.Cancel = true;
				gridInputAddRow.Row = e.Row;
				return;
			}

			gridInputAddRow.Row = e.Row + 1;
		}

		/// <summary>
		/// Returns true only when the server accepts the bill date, the row has a debit or a credit
		/// amount, and the insert or update call succeeds. Each failure has already shown its
		/// message.
		/// </summary>
		private bool SaveRow(int CurrentRow) 
		{
			// Convert.ToString turns an empty cell into an empty string, so a missing date still
			// goes to the server check.
			string vBillDate=Convert.ToString(gridInputAddRow[CurrentRow, "BillDate"]);
			if(!ValiDate(iKjYear,iPeriod,vBillDate,sAccCode)) return false;
			// A side counts as empty when it is null or its trimmed text is exactly "0". For
			// example, debit null with credit "0" is rejected, debit "0" with credit "12.50"
			// passes, and "0.00" is not treated as empty.
			if(gridInputAddRow[CurrentRow, "FMoneyDR"]==null)
			{
				if(gridInputAddRow[CurrentRow, "FMoneyCR"]==null)
				{
					MessageWindow.Show("第("+CurrentRow+")行借贷方不能同时没有数据！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
					return false;				
				}
				else
				{
					if(gridInputAddRow[CurrentRow, "FMoneyCR"].ToString().Trim()=="0")
					{
						MessageWindow.Show("第("+CurrentRow+")行借贷方不能同时没有数据！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
						return false;				
					}
				}

			}
			else
			{
				
				if(gridInputAddRow[CurrentRow, "FMoneyDR"].ToString().Trim()=="0")
				{
					if(gridInputAddRow[CurrentRow, "FMoneyCR"]==null)
					{
						MessageWindow.Show("第("+CurrentRow+")行借贷方不能同时没有数据！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
						return false;				
					}
					else
					{
						
						if(gridInputAddRow[CurrentRow, "FMoneyCR"].ToString().Trim()=="0")
						{
							MessageWindow.Show("第("+CurrentRow+")行借贷方不能同时没有数据！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
							return false;				
						}
					}
					
				}
			}


			// The returned ID is written into the row, so the next save of the same row goes
			// through the update branch instead of inserting again.
			if(gridInputAddRow[CurrentRow,this.OperationColumnID]== null)
			{
				AccessDataSet vDataSet = new AccessDataSet();
				DataSet vCondition = vDataSet.CreatInDataSet(this.ServerInsertOperationObjectCode);

				DataTable dt=this.gridInputAddRow.GetGridRowData(CurrentRow);
				vCondition.Tables.Add(dt);
				DataSet vdsData = new DataSet();
				if (StaticVariable.sZENLEREXWebService.Execute(vCondition, ref vdsData))
				{
					gridInputAddRow[CurrentRow, this.OperationColumnID] 
						= vdsData.Tables["CurrentID"].Rows[0]["Value"].ToString();
					return true;
				}
				else
				{
					MessageWindow.Show(vdsData.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}
			else
			{
				// The update sends the whole grid row, including its ID column.
				AccessDataSet vDataSet = new AccessDataSet();
				DataSet vCondition = vDataSet.CreatInDataSet(this.ServerUpdateOperationObjectCode);

				DataTable dt=this.gridInputAddRow.GetGridRowData(CurrentRow);
				vCondition.Tables.Add(dt);
				DataSet vdsData = new DataSet();
				if (StaticVariable.sZENLEREXWebService.Execute(vCondition, ref vdsData))
				{
					return true;
				}
				else
				{
					MessageWindow.Show(vdsData.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}
		}
				
		/// <summary>
		/// Only works in edit state. Unsaved rows are dropped locally without asking. Checked or
		/// transferred rows are refused, and a stored row is removed from the grid only after the
		/// server delete succeeds.
		/// </summary>
		private void DeleteRowOperation()
		{
			if (this.OperationStatus != 1)
			{
				MessageWindow.Show("非编辑状态,不能执行删行！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// Returns when the grid holds only fixed rows or the cursor is on the last fixed row.
			if(gridInputAddRow.Rows.Count==gridInputAddRow.Rows.Fixed  || gridInputAddRow.Row==gridInputAddRow.Rows.Fixed - 1)
				return;

			
			if(gridInputAddRow[gridInputAddRow.Row,this.OperationColumnID] == null)
			{
				gridInputAddRow.DelRow(gridInputAddRow.Row);
				return;
			}
			if(gridInputAddRow[gridInputAddRow.Row,"CheckFlag"] != null && gridInputAddRow[gridInputAddRow.Row,"CheckFlag"].ToString()=="True")
			{
				MessageWindow.Show("当前记录已经勾对,不能删除！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			if(gridInputAddRow[gridInputAddRow.Row,"TranFlag"] != null && gridInputAddRow[gridInputAddRow.Row,"TranFlag"].ToString()=="True")
			{
				MessageWindow.Show("当前记录已转至下期,不能删除！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			if(MessageWindow.Show("请确认是否删除当前记录！", StaticVariable.MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
				return;
			if(gridInputAddRow[gridInputAddRow.Row,this.OperationColumnID] == null)
			{
				gridInputAddRow.DelRow(gridInputAddRow.Row);
				return;
			}

			//处理删除
			AccessDataSet vDataSet = new AccessDataSet();
			DataSet vCondition = vDataSet.CreatInDataSet(this.ServerDelOperationObjectCode);

			DataTable vDataTable = new DataTable("QueryCondition");
			vDataTable.Columns.Add("Name");
			vDataTable.Columns.Add("Value");
			DataRow vDataRow = vDataTable.NewRow();
			vDataRow["Name"] = this.OperationColumnID;
			vDataRow["Value"] = gridInputAddRow[gridInputAddRow.Row,this.OperationColumnID];
			vDataTable.Rows.Add(vDataRow);
			vCondition.Tables.Add(vDataTable);

			DataSet vdsData = new DataSet();
			if (StaticVariable.sZENLEREXWebService.Execute(vCondition, ref vdsData))
				gridInputAddRow.DelRow(gridInputAddRow.Row);
			else
				MessageWindow.Show(vdsData.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);		
		}

		/// <summary>
		/// Keeps debit and credit mutually exclusive: typing 100 into FMoneyDR clears FMoneyCR, and
		/// typing into FMoneyCR clears FMoneyDR. An empty entry clears nothing.
		/// </summary>
		private void gridInputAddRow_CellEditChange(object sender, ZENLEREX.Win.UserControl.GridInput.RowChangeEventArgs e)
		{

			if (e.ColumnName == "FMoneyDR" && gridInputAddRow[e.Row, "FMoneyDR"] != null && gridInputAddRow[e.Row, "FMoneyDR"].ToString() != "")
				gridInputAddRow[e.Row, "FMoneyCR"] = null;
			if (e.ColumnName == "FMoneyCR" && gridInputAddRow[e.Row, "FMoneyCR"] != null && gridInputAddRow[e.Row, "FMoneyCR"].ToString() != "")
				gridInputAddRow[e.Row, "FMoneyDR"] = null;
		}
	
		/// <summary>
		/// Needs edit state, and the current row must already have a server ID; otherwise nothing
		/// is inserted.
		/// </summary>
		private void InsertRowOperation()
		{			
			if(this.OperationStatus != 1)
			{
				MessageWindow.Show("非编辑状态,不能执行插行！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			if(gridInputAddRow[this.gridInputAddRow.Row,this.OperationColumnID]==null)
				return;
			this.gridInputAddRow.InsertRow(this.gridInputAddRow.Row);
		}
		/// <summary>
		/// A null QueryCondition means the dialog was closed without a query, and the form is left
		/// unchanged.
		/// </summary>
		private void QueryButtonOperation()
		{
			Cwzz_BankBookListEditQc vObject = new Cwzz_BankBookListEditQc();
			vObject.ShowDialog();
			if ( vObject.QueryCondition != null )
			{
				// Each new query returns the form to read-only. Editing must be switched on again
				// with the Edit button, once this query has returned the period's flag.
				this.OperationStatus = 2;
				this.sTranFlag = "True";

				string CNInformation, TabKey;
				DataTable vDataTable = vObject.QueryCondition.Tables["QueryCondition"];
				for ( int i = 0; i < vDataTable.Rows.Count; i++)
				{
					// Each condition row holds the key in column 0 and the value in column 1;
					// unknown keys are skipped.
					CNInformation = vDataTable.Rows[i][1].ToString().Trim();
					TabKey        = vDataTable.Rows[i][0].ToString().Trim();
	
					switch(TabKey)
					{
						case "AccCode":
							this.sAccCode  = CNInformation;
							break;
						case "AccName":
							this.sAccName  = CNInformation;
							break;
						case "KjYearPeriod":
							this.sKjYearPeriod  = CNInformation;
							break;
						default:
							break;
					}
				}
				// The year is the first four characters and the period is the two characters from
				// index 5. The dialog must return a KjYearPeriod row of at least seven characters,
				// or the parse throws.
				this.iKjYear = int.Parse(sKjYearPeriod.Substring(0, 4));
				this.iPeriod = int.Parse(sKjYearPeriod.Substring(5, 2));
				// The header controls are filled before the query, so they show the new account
				// even if the query fails.
				this.RefreshObject();
				QueryOperation();

				// OperationStatus was set to 2 above and QueryOperation does not change it, so the
				// grid stays locked after every query.
				if (OperationStatus == 1)
					this.gridInputAddRow.AllowEditing = true;
				else
					this.gridInputAddRow.AllowEditing = false;
			}
			else
			{
				return;
			}
		}

		/// <summary>
		/// Activated fires on every activation. Refresh paints the form before the modal query
		/// dialog opens over it.
		/// </summary>
		private void Cwzz_BankBookListEdit_Activated(object sender, System.EventArgs e)
		{
			if( this.IsFirstLoad )
			{
				this.Refresh();
				this.IsFirstLoad = false;
				this.QueryButtonOperation();
			}		
		}

		private void EditButtonOperation()
		{
			// Editing is enabled only when the server reported TranFlag exactly "False" for the
			// period. Any other text, including the "True" set before each query or import, puts
			// the form in state 0 with the grid locked.
			if(this.sTranFlag=="False")
			{
				this.OperationStatus=1;
				this.gridInputAddRow.AllowEditing=true;
			}
			else
			{
				this.OperationStatus=0;
				this.gridInputAddRow.AllowEditing=false;
			}
			this.Refresh();
		}

		/// <summary>
		/// Unlike the query dialog, this dialog's condition is read by position: rows 0, 1 and 2 of
		/// its first table, column 1, must be the account code, account name and year-period. The
		/// grid is reloaded only if the import succeeds; otherwise the old rows stay while the
		/// header controls already show the new account and period.
		/// </summary>
		private void GetButtonOperation()
		{
			Cwzz_BankBookListGetQc vObject=new Cwzz_BankBookListGetQc();
			vObject.ShowDialog();
			if ( vObject.QueryCondition != null )
			{
				this.OperationStatus=2;
				this.sTranFlag="True";
				this.sAccCode=vObject.QueryCondition.Tables[0].Rows[0][1].ToString();
				this.sAccName=vObject.QueryCondition.Tables[0].Rows[1][1].ToString();
				this.sKjYearPeriod=vObject.QueryCondition.Tables[0].Rows[2][1].ToString();
				this.iKjYear = int.Parse(sKjYearPeriod.Substring(0, 4));
				this.iPeriod = int.Parse(sKjYearPeriod.Substring(5, 2));
				RefreshObject();
				
				//引入银行记录
				if(GetBankBook())
				{
					QueryOperation();
					if (OperationStatus == 1)
						this.gridInputAddRow.AllowEditing = true;
					else
						this.gridInputAddRow.AllowEditing = false;
				}
			}
			else
			{
				return;
			}
		}

		/// <summary>
		/// The controls are found by name, and the format gives, e.g., 1234567.5 as "1,234,567.50"
		/// and 0 as "0.00".
		/// </summary>
		private void RefreshBalance()
		{
			Control vControl=CommonFunction.FindControl(this,"BalanceStart");
			vControl.Text=this.dBalanceStart.ToString("##,##0.00");
			vControl=CommonFunction.FindControl(this,"BalanceEnd");
			vControl.Text=this.dBalanceEnd.ToString("##,##0.00");
		}

		/// <summary>
		/// Asks the server to import bank entries for the current account, year and period, using
		/// the same three conditions as QueryOperation. Only the outcome is used from the reply.
		/// </summary>
		private bool GetBankBook()
		{
			AccessDataSet vDataSet = new AccessDataSet();
			DataSet vCondition = vDataSet.CreatInDataSet(this.ServerGetBookOperationObjectCode);

			DataTable vDataTable = new DataTable("QueryCondition");
			vDataTable.Columns.Add("Name");
			vDataTable.Columns.Add("Value");
			DataRow vDataRow = vDataTable.NewRow();
			vDataRow["Name"] = "AccCode";
			vDataRow["Value"] = this.sAccCode;
			vDataTable.Rows.Add(vDataRow);
			vDataRow = vDataTable.NewRow();
			vDataRow["Name"] = "KjYear";
			vDataRow["Value"] = this.iKjYear;
			vDataTable.Rows.Add(vDataRow);
			vDataRow = vDataTable.NewRow();
			vDataRow["Name"] = "Period";
			vDataRow["Value"] = this.iPeriod;
			vDataTable.Rows.Add(vDataRow);
			vCondition.Tables.Add(vDataTable);

			DataSet vdsData = new DataSet();
			if (StaticVariable.sZENLEREXWebService.Execute(vCondition, ref vdsData))
			{
				MessageWindow.Show("成功引入银行日记帐！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);	
				return true;
			}
			else
			{
				MessageWindow.Show(vdsData.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		#region 刷新Object
		/// <summary>
		/// Writes the current selection into the controls generated by CommonlyInputInitialize.
		/// BillSource is always set to "01", MakerCode is set to the logged-in user, and the label
		/// shows the code and name joined by a space.
		/// </summary>
		private void RefreshObject()
		{
			Control vControl = CommonFunction.FindControl(this, "AccCode");
			vControl.Text = this.sAccCode;
			vControl = CommonFunction.FindControl(this, "AccName");
			vControl.Text = this.sAccName;
			vControl = CommonFunction.FindControl(this, "KjYear");
			vControl.Text = this.iKjYear.ToString();
			vControl = CommonFunction.FindControl(this, "Period");
			vControl.Text = this.iPeriod.ToString();
			vControl = CommonFunction.FindControl(this, "BillSource");
			vControl.Text = "01";			
			vControl = CommonFunction.FindControl(this, "MakerCode");
			vControl.Text = StaticVariable.OperationUserCode;		
			vControl = CommonFunction.FindControl(this, "lblAccCodeName");
			vControl.Text =this.sAccCode + " " + this.sAccName;
			vControl = CommonFunction.FindControl(this, "KjYearPeriod");
			vControl.Text =this.sKjYearPeriod;
		}

		/// <summary>
		/// The server decides whether the bill date is valid for the account, year and period. On
		/// rejection its message is shown here, so SaveRow only has to return false.
		/// </summary>
		private bool ValiDate(int KjYear,int Period,string BillDate,string AccCode)
		{
			AccessDataSet vDataSet = new AccessDataSet();
			DataSet vCondition = vDataSet.CreatInDataSet(this.ServerValiOperationObjectCode);

			DataTable vDataTable = new DataTable("QueryCondition");
			vDataTable.Columns.Add("Name");
			vDataTable.Columns.Add("Value");
			DataRow vDataRow = vDataTable.NewRow();
			vDataRow["Name"] = "KjYear";
			vDataRow["Value"] = KjYear;
			vDataTable.Rows.Add(vDataRow);
			vDataRow = vDataTable.NewRow();
			vDataRow["Name"] = "Period";
			vDataRow["Value"] = Period;
			vDataTable.Rows.Add(vDataRow);
			vDataRow = vDataTable.NewRow();
			vDataRow["Name"] = "BillDate"; 
			vDataRow["Value"] = BillDate;
			vDataTable.Rows.Add(vDataRow);
			vDataRow = vDataTable.NewRow();
			vDataRow["Name"] = "AccCode"; 
			vDataRow["Value"] = AccCode;
			vDataTable.Rows.Add(vDataRow);
			vCondition.Tables.Add(vDataTable);

			DataSet vdsData = new DataSet();
			if (StaticVariable.sZENLEREXWebService.Execute(vCondition, ref vdsData))
			{
				return true;
			}
			else
			{
				MessageWindow.Show(vdsData.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}
		#endregion

		/// <summary>
		/// Cancels any insert raised through this event unless the form is in edit state 1, in
		/// addition to the check in InsertRowOperation.
		/// </summary>
		private void Cwzz_BankBookListEdit_InputGridBeforeInsertRow(object sender, ZENLEREX.Win.UserControl.GridInput.RowChangeEventArgs e)
		{
			if (OperationStatus != 1)
				e.Cancel = true;
		}

		/// <summary>
		/// Blocks cell edits on rows that are checked or already transferred. CheckFlag is compared
		/// case-insensitively with "TRUE", while TranFlag must be exactly "True".
		/// </summary>
		private void gridInputAddRow_BeforeEdit(object sender, RowColEventArgs e)
		{
			if(gridInputAddRow[e.Row,"CheckFlag"]!=null && gridInputAddRow[e.Row,"CheckFlag"].ToString().ToUpper()=="TRUE")
				e.Cancel=true;
			if(gridInputAddRow[e.Row,"TranFlag"]!=null && gridInputAddRow[e.Row,"TranFlag"].ToString()=="True")
				e.Cancel=true;
		}

	}
}
