/*
 * Tests the bank ledger window: start-up, the query dialog's validation, cancel and defaults, a
 * server error, re-querying balances after another client's insert, edit locking by period, and
 * exit. Each test starts through Ui.Start or Ui.Query, which answer the query dialog opened on the
 * first activation, then reads controls by name.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Client.Cwzz;
using ZENLEREX.Win.Common;

namespace Cwzz.Tests
{
	public class QueryTests
	{
		[Fact]
		public void StartShowsHeaderAndToolbarThenOpensTheQueryDialog()
		{
			bool vClosed = false;
			// Cancelling the first dialog must hide it. vClosed records that, and the window then
			// stays empty.
			Cwzz_BankBookListEdit vForm = Ui.Start(f => { Ui.Click(f, "CancelOperationButton"); vClosed = !f.Visible; });
			Assert.True(vClosed);
			Assert.Equal("银行日记帐", vForm.Text);
			Assert.Equal(15, vForm.toolBarBase.Buttons.Count);
			Assert.True(CommonFunction.FindControl(vForm, "BalanceEnd").Visible);
			// The account shows only in the header label on the main window; the AccCode field
			// stays hidden.
			Assert.False(CommonFunction.FindControl(vForm, "AccCode").Visible);
			Assert.Empty(Ui.Digests(vForm));
			vForm.Close();
		}

		[Fact]
		public void QueryFillsGridHeaderAndBalances()
		{
			Cwzz_BankBookListEdit vForm = Ui.Query("2026.12");
			Assert.Equal(new[] { "收到销售款", "支付办公费", "提取备用金" }, Ui.Digests(vForm));
			Assert.Equal("100201 工商银行", Ui.Text(vForm, "lblAccCodeName"));
			Assert.Equal("2026.12", Ui.Text(vForm, "KjYearPeriod"));
			// Balances are shown with thousands separators and two decimals.
			Assert.Equal("62,000.00", Ui.Text(vForm, "BalanceStart"));
			Assert.Equal("66,799.50", Ui.Text(vForm, "BalanceEnd"));
			Assert.Equal("摘要", Ui.Grid(vForm).Columns["Digest"].HeaderText);
			Assert.False(Ui.Grid(vForm).Columns["BankBookID"].Visible);
			vForm.Close();
		}

		[Fact]
		public void EmptyRequiredInputKeepsTheDialogOpenAndDefaultRestoresIt()
		{
			List<string> vMessages = new List<string>();
			bool vStayedOpen = false;
			Cwzz_BankBookListEdit vForm = Ui.Start(f =>
			{
				Ui.Input(f, "AccCode", "");
				Ui.AnswerMessage(vMessages);
				Ui.Click(f, "OkButton");
				// After a refused OK the dialog must stay visible with no query condition set.
				vStayedOpen = f.Visible && f.QueryCondition == null;
				// DefaultButton fills the account back in, so the second OK succeeds without any
				// message.
				Ui.Click(f, "DefaultButton");
				Ui.Click(f, "OkButton");
			});
			Assert.Equal(new[] { "银行账户不能为空！" }, vMessages);
			Assert.True(vStayedOpen);
			Assert.Equal("100201 工商银行", Ui.Text(vForm, "lblAccCodeName"));
			vForm.Close();
		}

		[Fact]
		public void CancelOrCloseKeepsTheDataShown()
		{
			Cwzz_BankBookListEdit vForm = Ui.Query("2026.12");
			bool vClosed = false;
			// Cancelling and closing the dialog are both checked, and neither may clear the rows
			// or the period shown.
			Ui.Answer<Cwzz_BankBookListEditQc>(f => { Ui.Click(f, "CancelOperationButton"); vClosed = !f.Visible; });
			Ui.Tool(vForm, "QueryButton");
			Assert.True(vClosed);
			Ui.Answer<Cwzz_BankBookListEditQc>(f => f.Close());
			Ui.Tool(vForm, "QueryButton");
			Assert.Equal(3, Ui.Digests(vForm).Count);
			Assert.Equal("2026.12", Ui.Text(vForm, "KjYearPeriod"));
			vForm.Close();
		}

		[Fact]
		public void UnknownAccountShowsTheServersMessage()
		{
			List<string> vMessages = new List<string>();
			Cwzz_BankBookListEdit vForm = Ui.Start(f =>
			{
				// An account that does not exist gets the server's message, and the grid stays
				// empty.
				Ui.Input(f, "AccCode", "999999");
				Ui.AnswerMessage(vMessages);
				Ui.Click(f, "OkButton");
			});
			Assert.Equal(new[] { "银行账户（999999）不存在！" }, vMessages);
			Assert.Empty(Ui.Digests(vForm));
			vForm.Close();
		}

		[Fact]
		public void BalanceQueriesAgainAndFollowsTheRows()
		{
			Cwzz_BankBookListEdit vForm = Ui.Query("2026.12");
			// Another client stores a row of this period.
			DataSet vIn = new AccessDataSet().CreatInDataSet("Cwzz_BankBookListEdit_Insert");
			DataTable vRow = new DataTable();
			foreach (string vName in new[] { "AccCode", "KjYear", "Period", "BillDate", "Digest", "FMoneyDR", "FMoneyCR" })
				vRow.Columns.Add(vName);
			// A debit of 500 should lift the end balance from 66,799.50 to 67,299.50 once
			// BalanceButton queries again.
			vRow.Rows.Add("100201", "2026", "12", "2026-12-20", "收到退款", "500", "");
			vIn.Tables.Add(vRow);
			DataSet vOut = null;
			Assert.True(StaticVariable.sZENLEREXWebService.Execute(vIn, ref vOut));
			Ui.Tool(vForm, "BalanceButton");
			Assert.Equal("67,299.50", Ui.Text(vForm, "BalanceEnd"));
			Assert.Contains("收到退款", Ui.Digests(vForm));
			vForm.Close();
		}

		[Fact]
		public void EditUnlocksAnOpenPeriodOnly()
		{
			Cwzz_BankBookListEdit vForm = Ui.Query("2026.12");
			// A queried grid is read-only until EditButton is clicked.
			Assert.False(Ui.Grid(vForm).AllowEditing);
			Ui.Tool(vForm, "EditButton");
			Assert.True(Ui.Grid(vForm).AllowEditing);
			// A later query that fails leaves no flag of the earlier period behind.
			List<string> vMessages = new List<string>();
			// Querying 2027.01 fails with one message. Edit must then stay locked, because the
			// failed query clears the open-period state of 2026.12.
			Ui.Answer<Cwzz_BankBookListEditQc>(f => { Ui.Input(f, "KjYearPeriod", "2027.01"); Ui.AnswerMessage(vMessages); Ui.Click(f, "OkButton"); });
			Ui.Tool(vForm, "QueryButton");
			Assert.Single(vMessages);
			Ui.Tool(vForm, "EditButton");
			Assert.False(Ui.Grid(vForm).AllowEditing);
			vForm.Close();

			// Period 2026.11 is not unlocked by EditButton.
			vForm = Ui.Query("2026.11");
			Ui.Tool(vForm, "EditButton");
			Assert.False(Ui.Grid(vForm).AllowEditing);
			vForm.Close();
		}

		[Fact]
		public void ExitClosesTheWindow()
		{
			Cwzz_BankBookListEdit vForm = Ui.Query("2026.12");
			Ui.Tool(vForm, "ExitButton");
			// ExitButton disposes the form, not just hides it.
			Assert.True(vForm.IsDisposed);
		}
	}
}
