/*
 * Client-wide state and helpers. StaticVariable holds the operator code, the message caption and
 * the server object. AccessDataSet builds the first table of a server request: one AccessObject
 * row that pairs the object code with the operator.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 客户端的全局变量：操作员、消息框标题和应用服务器。
	/// </summary>
	public class StaticVariable
	{
		public static string MessageBoxTitle = "系统提示";
		public static string OperationUserCode = string.Empty;
		public static WebService sZENLEREXWebService;
	}

	/// <summary>
	/// 系统消息框。
	/// </summary>
	public class MessageWindow
	{
		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return MessageBox.Show(text, caption, buttons, icon);
		}
	}

	public class CommonFunction
	{
		/// <summary>
		/// 在父控件下按名称查找控件，找不到时返回 null。
		/// </summary>
		public static Control FindControl(Control parent, string name)
		{
			Control[] vControls = parent.Controls.Find(name, true);
			// Find with true also searches nested containers. When several controls share the
			// name, the first match is returned.
			return vControls.Length > 0 ? vControls[0] : null;
		}
	}

	public class AccessDataSet
	{
		/// <summary>
		/// 生成请求数据集：第一张表写明 Server 端的对象代码和操作员。
		/// </summary>
		public DataSet CreatInDataSet(string objectCode)
		{
			DataTable vDataTable = new DataTable("AccessObject");
			vDataTable.Columns.Add("ObjectCode");
			vDataTable.Columns.Add("OperationUserCode");
			// OperationUserCode is read when this runs, so it must be set before a request is
			// built.
			vDataTable.Rows.Add(new object[] { objectCode, StaticVariable.OperationUserCode });
			DataSet vDataSet = new DataSet("InDataSet");
			vDataSet.Tables.Add(vDataTable);
			return vDataSet;
		}
	}
}
