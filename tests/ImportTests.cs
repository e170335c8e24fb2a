/*
 * Tests that importing bank entries into an open period adds them to the grid only once and moves
 * the end balance. The Import helper registers an answer for the import dialog before clicking the
 * toolbar's GetButton, because that dialog is modal and would block the call. With an empty
 * account, OK is refused with a message, so the helper restores the default account and confirms
 * again.
 */
using System.Collections.Generic;
using Xunit;
using ZENLEREX.Client.Cwzz;

namespace Cwzz.Tests
{
	public class ImportTests
	{
		static void Import(Cwzz_BankBookListEdit form, List<string> messages, string accCode)
		{
			// Answer must be registered before Tool opens the modal dialog; otherwise nothing
			// closes it and Tool never returns.
			Ui.Answer<Cwzz_BankBookListGetQc>(f =>
			{
				Ui.Input(f, "AccCode", accCode);
				Ui.AnswerMessage(messages);
				Ui.Click(f, "OkButton");
				// The empty account is refused with the first message. DefaultButton fills the
				// account back in, and a second AnswerMessage records the success message.
				if (accCode == "")
				{
					Ui.Click(f, "DefaultButton");
					Ui.AnswerMessage(messages);
					Ui.Click(f, "OkButton");
				}
			});
			Ui.Tool(form, "GetButton");
		}

		[Fact]
		public void ImportCopiesTheLedgerEntriesOnce()
		{
			Cwzz_BankBookListEdit vForm = Ui.Query("2026.12");
			List<string> vMessages = new List<string>();
			Import(vForm, vMessages, "");
			Assert.Equal(new[] { "银行账户不能为空！", "成功引入银行日记帐！" }, vMessages);
			Assert.Equal(new[] { "收到销售款", "支付办公费", "提取备用金", "收到存款利息", "支付电费" }, Ui.Digests(vForm));
			Assert.Equal("66,269.50", Ui.Text(vForm, "BalanceEnd"));
			// Grid index 4 is the first row past the three the query returned, so it is an
			// imported entry.
			Assert.Equal("02", Ui.Grid(vForm)[4, "BillSource"]);

			// A second import with the account given leaves the count and balance unchanged, so
			// entries already imported are not added again.
			Import(vForm, vMessages, "100201");
			Assert.Equal(5, Ui.Digests(vForm).Count);
			Assert.Equal("66,269.50", Ui.Text(vForm, "BalanceEnd"));
			vForm.Close();
		}
	}
}
