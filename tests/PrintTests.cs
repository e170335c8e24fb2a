/*
 * Tests printing, preview and print setup by letting the program print to a cups-pdf printer and
 * reading the new PDF back with pdftotext, or with pdfinfo for page size. NextPdfText snapshots
 * the PDF folder, runs the print action, pumps events until an unseen file appears, then returns
 * the tool's standard output for it. Preview captures the document from the preview dialog so a
 * test can fill the grid and print that document itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Client.Cwzz;
using ZENLEREX.Win.Common;

namespace Cwzz.Tests
{
	public class PrintTests
	{
		/// <summary>The text of the next PDF that the cups-pdf printer writes to ~/PDF.</summary>
		static string NextPdfText(Action print, string tool = "pdftotext", string arguments = " -")
		{
			string vFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
			// Creating the folder first keeps GetFiles from throwing before anything has printed.
			Directory.CreateDirectory(vFolder);
			// The snapshot keeps an older PDF from being taken as the new one.
			string[] vBefore = Directory.GetFiles(vFolder, "*.pdf");
			print();
			string vPdf = null;
			// The loop pumps window messages while it waits, and Pump fails the test after 20
			// seconds.
			Ui.Pump(() => (vPdf = Directory.GetFiles(vFolder, "*.pdf").Except(vBefore).FirstOrDefault()) != null);
			// The file can appear before the printer finishes writing it, so reading waits a
			// second.
			System.Threading.Thread.Sleep(1000);
			// The path is quoted for spaces. The default " -" sends pdftotext's text to standard
			// output, while pdfinfo gets no extra argument.
			Process vText = Process.Start(new ProcessStartInfo(tool, "\"" + vPdf + "\"" + arguments) { RedirectStandardOutput = true, UseShellExecute = false });
			return vText.StandardOutput.ReadToEnd();
		}

		[Fact]
		public void PrintWritesTheTitleAndRows()
		{
			Cwzz_BankBookListEdit vForm = Ui.Query("2026.12");
			string vText = NextPdfText(() => Ui.Tool(vForm, "PrintButton"));
			Assert.Contains("银行日记帐", vText);
			Assert.Contains("支付办公费", vText);
			Assert.Contains("提取备用金", vText);
			vForm.Close();
		}
	

		/// <summary>Opens the preview and returns its document, closing the preview.</summary>
		static PrintDocument Preview(Cwzz_BankBookListEdit form)
		{
			PrintDocument vDocument = null;
			// The document is taken before the dialog is closed, so it stays available after the
			// preview is gone.
			Ui.Answer<PrintPreviewDialog>(f => { vDocument = f.Document; f.Close(); });
			Ui.Tool(form, "PrintViewButton");
			return vDocument;
		}

		[Fact]
		public void PreviewDrawsTheRowsOverAsManyPagesAsTheyNeed()
		{
			Cwzz_BankBookListEdit vForm = Ui.Query("2026.12");
			// Rows 4 to 123 lie past the three queried rows and get numbered digests, so the
			// output has to run over several pages.
			Ui.Grid(vForm).Rows.Count = 124;
			for (int i = 4; i < 124; i++)
				Ui.Grid(vForm)[i, "Digest"] = "摘要" + i;
			PrintDocument vDocument = Preview(vForm);
			// Mono's preview may leave its own controller on the document, which prints to no printer.
			vDocument.PrintController = new StandardPrintController();
			string vText = NextPdfText(() => vDocument.Print());
			Assert.Contains("提取备用金", vText);
			// The trailing newline makes the match exact, so that, for example, "摘要40" cannot
			// satisfy the check for "摘要4".
			Assert.Contains("摘要4\n", vText);
			Assert.Contains("摘要123\n", vText);
			// pdftotext ends each page with a form feed, so more than one form feed means at least
			// two pages.
			Assert.True(vText.Count(c => c == '\f') > 1);
			vForm.Close();
		}

		[Fact]
		public void PrintSetupIsUsedByPreviewAndPrint()
		{
			Cwzz_BankBookListEdit vForm = Ui.Query("2026.12");
			// The setup dialog is matched by its type name and switched to landscape before OK.
			Ui.Answer(f => f.GetType().Name == "DialogForm", f =>
			{
				((RadioButton)CommonFunction.FindControl(f, "radio_landscape")).Checked = true;
				Ui.Click(f, "button_ok");
			});
			Ui.Tool(vForm, "PrintSetButton");
			Assert.True(Preview(vForm).DefaultPageSettings.Landscape);
			// This reads pdfinfo's page size line to confirm that a real print also uses the
			// landscape setting.
			Assert.Contains("841 x 594", NextPdfText(() => Ui.Tool(vForm, "PrintButton"), "pdfinfo", ""));
			vForm.Close();
		}

		[Fact]
		public void F1ShowsTheHelpText()
		{
			Cwzz_BankBookListEdit vForm = Ui.Query("2026.12");
			List<string> vMessages = new List<string>();
			Ui.AnswerMessage(vMessages);
			// Mono raises HelpRequested for no key, so the test raises it as F1 would.
			typeof(Control).GetMethod("OnHelpRequested", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vForm, new object[] { new HelpEventArgs(Point.Empty) });
			// Assert.Single also checks that exactly one message box appeared.
			Assert.StartsWith("银行日记帐：查询选择银行账户和会计期间", Assert.Single(vMessages));
			vForm.Close();
		}
	}
}
