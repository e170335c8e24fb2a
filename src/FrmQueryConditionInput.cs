/*
 * Dialog base for query conditions. On Load it builds its input controls from the Control rows of
 * InputControlsStylesCode. CreateQueryConditionString walks the same rows to check required fields
 * and to collect one Name/Value row per control into QueryCondition. InputControlResume writes
 * each row's Default back into its control.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// 查询条件窗体的基类：按 InputControlsStylesCode 生成录入控件，确定时生成查询条件。
	/// </summary>
	public class FrmQueryConditionInput : FrmBaseInput
	{
		protected System.Windows.Forms.Button OkButton;
		protected System.Windows.Forms.Button DefaultButton;
		protected System.Windows.Forms.Button CancelOperationButton;
		private DataSet _QueryCondition;

		public FrmQueryConditionInput()
		{
			this.OkButton = new System.Windows.Forms.Button();
			this.DefaultButton = new System.Windows.Forms.Button();
			this.CancelOperationButton = new System.Windows.Forms.Button();
			this.OkButton.Text = "确定";
			this.OkButton.Location = new System.Drawing.Point(90, 190);
			this.DefaultButton.Text = "默认";
			this.DefaultButton.Location = new System.Drawing.Point(170, 190);
			this.CancelOperationButton.Text = "取消";
			this.CancelOperationButton.Location = new System.Drawing.Point(250, 190);
			this.Controls.Add(this.OkButton);
			this.Controls.Add(this.DefaultButton);
			this.Controls.Add(this.CancelOperationButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			// Controls are built at Load, so InputControlsStylesCode must be set before the form
			// is shown. The later methods find the controls by name.
			this.Load += new System.EventHandler(this.FrmQueryConditionInput_Load);
		}

		/// <summary>录入控件组的外观编码。</summary>
		public string InputControlsStylesCode { get; set; }

		/// <summary>查询条件：QueryCondition 表（Name, Value），每个录入控件一行；确定成功前为 null。</summary>
		public DataSet QueryCondition
		{
			get { return this._QueryCondition; }
		}

		private void FrmQueryConditionInput_Load(object sender, System.EventArgs e)
		{
			this.CommonlyInputInitialize(this.InputControlsStylesCode, 0);
		}

		/// <summary>
		/// 必录项为空时提示并返回 false；否则生成 QueryCondition 并返回 true。
		/// </summary>
		public bool CreateQueryConditionString()
		{
			DataTable vDataTable = new DataTable("QueryCondition");
			vDataTable.Columns.Add("Name");
			vDataTable.Columns.Add("Value");
			foreach (DataRow vRow in StylesRows("Control", this.InputControlsStylesCode))
			{
				Control vControl = CommonFunction.FindControl(this, vRow["Name"].ToString());
				// Only the exact text True marks a field as required, and text made only of spaces
				// counts as empty.
				if (vRow["Required"].ToString() == "True" && vControl.Text.Trim() == "")
				{
					// A trailing full-width colon is cut from the caption, so it does not stand
					// before the message.
					MessageWindow.Show(vRow["Caption"].ToString().TrimEnd('：') + "不能为空！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
					vControl.Focus();
					// Checking stops at the first empty required field. QueryCondition keeps
					// whatever value it had before.
					return false;
				}
				// Values are stored trimmed, in the order of the Control rows.
				vDataTable.Rows.Add(new object[] { vRow["Name"], vControl.Text.Trim() });
			}
			this._QueryCondition = new DataSet();
			this._QueryCondition.Tables.Add(vDataTable);
			return true;
		}

		/// <summary>
		/// 各录入控件恢复为默认值。
		/// </summary>
		public void InputControlResume()
		{
			foreach (DataRow vRow in StylesRows("Control", this.InputControlsStylesCode))
				CommonFunction.FindControl(this, vRow["Name"].ToString()).Text = vRow["Default"].ToString();
		}
	}
}
