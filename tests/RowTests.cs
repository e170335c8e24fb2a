/*
 * Tests inserting and deleting grid rows from the toolbar. Both actions need edit mode, and the
 * tests check the messages shown, the row counts and, after BalanceButton queries again, what the
 * server kept.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Client.Cwzz;
using ZENLEREX.Win.UserControl;

namespace Cwzz.Tests
{
	public class RowTests
	{
		[Fact]
		public void InsertPutsABlankRowAboveTheSavedRowInEditOnly()
		{
			Cwzz_BankBookListEdit vForm = Ui.Query("2026.12");
			GridInput vGrid = Ui.Grid(vForm);
			int vCount = vGrid.Rows.Count;
			List<string> vMessages = new List<string>();
			// Row 2 is the second data row, the one holding "支付办公费".
			vGrid.Row = 2;
			Ui.AnswerMessage(vMessages);
			// Outside edit mode the insert is refused with a message and no row is added.
			Ui.Tool(vForm, "InsertButton");
			Assert.Equal(new[] { "非编辑状态,不能执行插行！" }, vMessages);
			Assert.Equal(vCount, vGrid.Rows.Count);

			Ui.Tool(vForm, "EditButton");
			// The blank row goes in above the current row, so "支付办公费" moves down to row 3.
			Ui.Tool(vForm, "InsertButton");
			Assert.Equal(vCount + 1, vGrid.Rows.Count);
			Assert.Null(vGrid[2, "Digest"]);
			Assert.Equal("支付办公费", vGrid[3, "Digest"]);
			// Type fills the cells through the editing control, the way a user would.
			Ui.Type(vForm, 2, "BillDate", "2026-12-05");
			Ui.Type(vForm, 2, "FMoneyCR", "20");
			// Leaving the row saves it, after which it carries the ID the server assigned.
			vGrid.Row = 1;
			Assert.Equal("6", vGrid[2, "BankBookID"]);
			vForm.Close();
		}

		[Fact]
		public void DeleteDropsUnsavedRowsRefusesLockedOnesAndAsksForSavedOnes()
		{
			Cwzz_BankBookListEdit vForm = Ui.Query("2026.12");
			GridInput vGrid = Ui.Grid(vForm);
			Ui.Tool(vForm, "EditButton");
			int vCount = vGrid.Rows.Count;
			// Row 4 is past the saved rows, so it is dropped without a message.
			vGrid.Row = 4;
			Ui.Tool(vForm, "DelButton");
			Assert.Equal(vCount - 1, vGrid.Rows.Count);

			List<string> vMessages = new List<string>();
			vGrid.Row = 1;
			Ui.AnswerMessage(vMessages);
			Ui.Tool(vForm, "DelButton");
			// TranFlag is set only in the grid, and that is enough to refuse the delete.
			vGrid[3, "TranFlag"] = "True";
			vGrid.Row = 3;
			Ui.AnswerMessage(vMessages);
			Ui.Tool(vForm, "DelButton");
			vGrid.Row = 2;
			// Answering No keeps the row, so the count is unchanged.
			Ui.AnswerMessage(vMessages, DialogResult.No);
			Ui.Tool(vForm, "DelButton");
			Assert.Equal(vCount - 1, vGrid.Rows.Count);
			Ui.AnswerMessage(vMessages, DialogResult.Yes);
			Ui.Tool(vForm, "DelButton");
			Assert.Equal(new[] { "当前记录已经勾对,不能删除！", "当前记录已转至下期,不能删除！", "请确认是否删除当前记录！", "请确认是否删除当前记录！" }, vMessages);

			// Querying again shows that only "支付办公费" was removed on the server, and the end
			// balance moves from 66,799.50 to 68,000.00.
			Ui.Tool(vForm, "BalanceButton");
			Assert.Equal(new[] { "收到销售款", "提取备用金" }, Ui.Digests(vForm));
			Assert.Equal("68,000.00", Ui.Text(vForm, "BalanceEnd"));
			vForm.Close();
		}
	}
}
