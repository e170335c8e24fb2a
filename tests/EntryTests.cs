/*
 * xUnit tests of row entry on Cwzz_BankBookListEdit. Each test starts from Edit and changes grid
 * cells, then sets the grid's Row to 1 so GridInput raises LeaveRow for the edited row. It then
 * checks the stored ID, the cursor, any refusal messages, cell values and the end balance.
 */
using System.Collections.Generic;
using Xunit;
using ZENLEREX.Client.Cwzz;
using ZENLEREX.Win.UserControl;

namespace Cwzz.Tests
{
	public class EntryTests
	{
		/// <summary>Queries 2026.12 (rows 1 to 3 saved, row 4 blank) and turns Edit on.</summary>
		static Cwzz_BankBookListEdit Edit()
		{
			Cwzz_BankBookListEdit vForm = Ui.Query("2026.12");
			Ui.Tool(vForm, "EditButton");
			return vForm;
		}

		[Fact]
		public void NewRowIsInsertedWhenLeft()
		{
			Cwzz_BankBookListEdit vForm = Edit();
			GridInput vGrid = Ui.Grid(vForm);
			Ui.Type(vForm, 4, "BillDate", "2026-12-18");
			Ui.Type(vForm, 4, "Digest", "收到利息");
			Ui.Type(vForm, 4, "FMoneyDR", "100");
			// Setting Row moves the cursor off row 4, the edited row, so its leave check runs. The
			// test expects BankBookID 6 for the new row and the cursor on row 5.
			vGrid.Row = 1;
			Assert.Equal("6", vGrid[4, "BankBookID"]);
			Assert.Equal(5, vGrid.Row);
			Ui.Tool(vForm, "BalanceButton");
			Assert.Contains("收到利息", Ui.Digests(vForm));
			// The 100 debit adds to the 66,799.50 that the three saved rows give in the refusal
			// test, making 66,899.50.
			Assert.Equal("66,899.50", Ui.Text(vForm, "BalanceEnd"));
			vForm.Close();
		}

		[Fact]
		public void ChangedRowIsUpdatedWhenLeft()
		{
			Cwzz_BankBookListEdit vForm = Edit();
			Ui.Type(vForm, 2, "FMoneyCR", "1000");
			Ui.Grid(vForm).Row = 1;
			Ui.Tool(vForm, "BalanceButton");
			Assert.Equal("1000", Ui.Grid(vForm)[2, "FMoneyCR"]);
			Assert.Equal("67,000.00", Ui.Text(vForm, "BalanceEnd"));
			vForm.Close();
		}

		[Fact]
		public void RowWithoutAmountOrOutsideThePeriodIsRefused()
		{
			Cwzz_BankBookListEdit vForm = Edit();
			GridInput vGrid = Ui.Grid(vForm);
			List<string> vMessages = new List<string>();
			Ui.Type(vForm, 4, "BillDate", "2026-12-18");
			Ui.AnswerMessage(vMessages);
			vGrid.Row = 1;
			// A refused row keeps the cursor on row 4.
			Assert.Equal(4, vGrid.Row);
			Ui.Type(vForm, 4, "FMoneyDR", "0");
			Ui.AnswerMessage(vMessages);
			vGrid.Row = 1;
			Assert.Equal(4, vGrid.Row);
			Ui.Type(vForm, 4, "FMoneyDR", "50");
			Ui.Type(vForm, 4, "BillDate", "2026-11-30");
			Ui.AnswerMessage(vMessages);
			vGrid.Row = 1;
			// The first two leaves give the same message, once for no amount and once for a zero
			// debit. The third is refused for a November date in period 2026.12.
			Assert.Equal(new[] { "第(4)行借贷方不能同时没有数据！", "第(4)行借贷方不能同时没有数据！", "日期（2026-11-30）不在会计期间2026.12内！" }, vMessages);
			Assert.Null(vGrid[4, "BankBookID"]);
			Ui.Tool(vForm, "BalanceButton");
			Assert.Equal(3, Ui.Digests(vForm).Count);
			Assert.Equal("66,799.50", Ui.Text(vForm, "BalanceEnd"));
			vForm.Close();
		}

		[Fact]
		public void TypingOneAmountClearsTheOther()
		{
			Cwzz_BankBookListEdit vForm = Edit();
			GridInput vGrid = Ui.Grid(vForm);
			Ui.Type(vForm, 2, "FMoneyDR", "300");
			Assert.Null(vGrid[2, "FMoneyCR"]);
			Ui.Type(vForm, 2, "FMoneyCR", "400");
			Assert.Null(vGrid[2, "FMoneyDR"]);
			vForm.Close();
		}

		[Fact]
		public void TickedOrCarriedForwardRowsCannotBeEdited()
		{
			Cwzz_BankBookListEdit vForm = Edit();
			Assert.False(Ui.Type(vForm, 1, "Digest", "x"));
			// Row 1 is expected to refuse editing as loaded, and row 2 only after its TranFlag is
			// set in the grid.
			Ui.Grid(vForm)[2, "TranFlag"] = "True";
			Assert.False(Ui.Type(vForm, 2, "Digest", "x"));
			Assert.True(Ui.Type(vForm, 3, "Digest", "x"));
			vForm.Close();
		}
	}
}
