// Stand-in for the application server behind StaticVariable.sZENLEREXWebService. Execute reads the
// object code from the request DataSet and runs that operation on tables loaded from ServerData.xml
// at first use and then kept in memory (nothing is written back to the file).
using System;
using System.Data;
using System.Globalization;
using System.IO;

namespace ZENLEREX.Win.Common
{
	public class WebService
	{
		private DataSet data;

		public bool Execute(DataSet inDataSet, ref DataSet outDataSet)
		{
			outDataSet = new DataSet();
			try
			{
				if (this.data == null)
				{
					this.data = new DataSet();
					this.data.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerData.xml"));
				}
				DataRow vRequest = inDataSet.Tables[0].Rows[0];
				DataTable vIn = inDataSet.Tables[1];
				switch (vRequest["ObjectCode"].ToString())
				{
					case "Cwzz_BankBookListEdit_QueryAll":
						this.QueryAll(vIn, outDataSet);
						break;
					case "Cwzz_BankBookListEdit_ValiDate":
						this.ValiDate(vIn);
						break;
					case "Cwzz_BankBookListEdit_Insert":
						outDataSet.Tables.Add(Value("CurrentID", this.Insert(vIn.Rows[0], "01", vRequest["OperationUserCode"].ToString())));
						break;
					case "Cwzz_BankBookListEdit_Update":
						DataRow vRow = this.BankBookRow(vIn.Rows[0]["BankBookID"].ToString());
						foreach (DataColumn vColumn in vIn.Columns)
							if (vRow.Table.Columns.Contains(vColumn.ColumnName))
								vRow[vColumn.ColumnName] = vIn.Rows[0][vColumn];
						break;
					case "Cwzz_BankBookListEdit_Delete":
						this.BankBookRow(Param(vIn, "BankBookID")).Delete();
						this.data.Tables["BankBook"].AcceptChanges();
						break;
					case "Cwzz_BankBookListEdit_BankGetBook":
						this.BankGetBook(vIn, vRequest["OperationUserCode"].ToString());
						break;
					default:
						throw new Exception("服务器没有对象：" + vRequest["ObjectCode"]);
				}
				return true;
			}
			catch (Exception ex)
			{
				outDataSet = new DataSet();
				DataTable vException = new DataTable("Exception");
				vException.Columns.Add("Message");
				vException.Rows.Add(new object[] { ex.Message });
				outDataSet.Tables.Add(vException);
				return false;
			}
		}

		private static string Param(DataTable condition, string name)
		{
			foreach (DataRow vRow in condition.Rows)
				if (vRow["Name"].ToString() == name)
					return vRow["Value"].ToString();
			return string.Empty;
		}

		private static DataTable Value(string tableName, object value)
		{
			DataTable vTable = new DataTable(tableName);
			vTable.Columns.Add("Value");
			vTable.Rows.Add(new object[] { value });
			return vTable;
		}

		private static decimal Money(object value)
		{
			return value.ToString() == "" ? 0 : decimal.Parse(value.ToString(), CultureInfo.InvariantCulture);
		}

		private DataRow BankBookRow(string id)
		{
			foreach (DataRow vRow in this.data.Tables["BankBook"].Rows)
				if (vRow["BankBookID"].ToString() == id)
					return vRow;
			throw new Exception("银行日记帐记录（" + id + "）不存在！");
		}

		/// <summary>The account's balance row of that period; an unknown account or period throws.</summary>
		private DataRow Period(string accCode, string kjYear, string period)
		{
			bool vAccount = false;
			foreach (DataRow vRow in this.data.Tables["Account"].Rows)
				vAccount |= vRow["AccCode"].ToString() == accCode;
			if (!vAccount)
				throw new Exception("银行账户（" + accCode + "）不存在！");
			foreach (DataRow vRow in this.data.Tables["Balance"].Rows)
				if (vRow["AccCode"].ToString() == accCode && vRow["KjYear"].ToString() == kjYear && vRow["Period"].ToString() == period)
					return vRow;
			throw new Exception("银行账户（" + accCode + "）没有会计期间" + kjYear + "." + period + "！");
		}

		private void QueryAll(DataTable condition, DataSet result)
		{
			string vAccCode = Param(condition, "AccCode"), vKjYear = Param(condition, "KjYear"), vPeriod = Param(condition, "Period");
			DataRow vPeriodRow = this.Period(vAccCode, vKjYear, vPeriod);
			DataTable vRows = this.data.Tables["BankBook"].Clone();
			vRows.TableName = "BaseSetDataTable";
			decimal vBalanceEnd = Money(vPeriodRow["BalanceStart"]);
			foreach (DataRow vRow in this.data.Tables["BankBook"].Rows)
				if (vRow["AccCode"].ToString() == vAccCode && vRow["KjYear"].ToString() == vKjYear && vRow["Period"].ToString() == vPeriod)
				{
					vRows.ImportRow(vRow);
					vBalanceEnd += Money(vRow["FMoneyDR"]) - Money(vRow["FMoneyCR"]);
				}
			DataTable vBalance = new DataTable("BalanceStart");
			vBalance.Columns.Add("BalanceStart");
			vBalance.Columns.Add("BalanceEnd");
			vBalance.Columns.Add("TranFlag");
			vBalance.Rows.Add(new object[] { vPeriodRow["BalanceStart"], vBalanceEnd, vPeriodRow["TranFlag"] });
			result.Tables.Add(vRows);
			result.Tables.Add(vBalance);
		}

		/// <summary>The bill date must be a date within the period (the month) of that year.</summary>
		private void ValiDate(DataTable condition)
		{
			DateTime vDate;
			string vBillDate = Param(condition, "BillDate").Trim();
			if (vBillDate == "")
				throw new Exception("日期不能为空！");
			if (!DateTime.TryParse(vBillDate, out vDate))
				throw new Exception("日期（" + vBillDate + "）格式不正确！");
			if (vDate.Year.ToString() != Param(condition, "KjYear") || vDate.Month.ToString() != Param(condition, "Period"))
				throw new Exception("日期（" + vBillDate + "）不在会计期间" + Param(condition, "KjYear") + "." + Param(condition, "Period") + "内！");
			this.Period(Param(condition, "AccCode"), vDate.Year.ToString(), vDate.Month.ToString());
		}

		/// <summary>Stores the row under a new BankBookID, unticked and not carried forward.</summary>
		private string Insert(DataRow row, string billSource, string makerCode)
		{
			DataTable vBankBook = this.data.Tables["BankBook"];
			int vID = 0;
			foreach (DataRow vRow in vBankBook.Rows)
				vID = Math.Max(vID, int.Parse(vRow["BankBookID"].ToString()));
			DataRow vNew = vBankBook.NewRow();
			foreach (DataColumn vColumn in row.Table.Columns)
				if (vBankBook.Columns.Contains(vColumn.ColumnName))
					vNew[vColumn.ColumnName] = row[vColumn];
			vNew["BankBookID"] = (vID + 1).ToString();
			vNew["CheckFlag"] = "False";
			vNew["TranFlag"] = "False";
			if (vNew["BillSource"].ToString() == "")
				vNew["BillSource"] = billSource;
			if (vNew["MakerCode"].ToString() == "")
				vNew["MakerCode"] = makerCode;
			vBankBook.Rows.Add(vNew);
			return (vID + 1).ToString();
		}

		/// <summary>Copies the account's ledger entries of that period into the journal, each entry once.</summary>
		private void BankGetBook(DataTable condition, string makerCode)
		{
			string vAccCode = Param(condition, "AccCode"), vKjYear = Param(condition, "KjYear"), vPeriod = Param(condition, "Period");
			this.Period(vAccCode, vKjYear, vPeriod);
			foreach (DataRow vLedger in this.data.Tables["Ledger"].Rows)
			{
				DateTime vDate = DateTime.Parse(vLedger["BillDate"].ToString(), CultureInfo.InvariantCulture);
				if (vLedger["AccCode"].ToString() != vAccCode || vDate.Year.ToString() != vKjYear || vDate.Month.ToString() != vPeriod || vLedger["BankBookID"].ToString() != "")
					continue;
				DataTable vRow = this.data.Tables["BankBook"].Clone();
				vRow.Rows.Add(vRow.NewRow());
				foreach (string vName in new string[] { "AccCode", "BillDate", "Digest", "FMoneyDR", "FMoneyCR" })
					vRow.Rows[0][vName] = vLedger[vName];
				vRow.Rows[0]["KjYear"] = vKjYear;
				vRow.Rows[0]["Period"] = vPeriod;
				vLedger["BankBookID"] = this.Insert(vRow.Rows[0], "02", makerCode);
			}
		}
	}
}
