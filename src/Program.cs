/*
 * Sets the operator to the current user name and creates the server object, then runs
 * Cwzz_BankBookListEdit.
 */
using System;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client.Cwzz
{
	public class Program
	{
		[STAThread]
		public static void Main()
		{
			// 登录未重建：操作员取操作系统用户名。
			StaticVariable.OperationUserCode = Environment.UserName;
			StaticVariable.sZENLEREXWebService = new WebService();
			Application.Run(new Cwzz_BankBookListEdit());
		}
	}
}
