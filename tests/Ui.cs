using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Client.Cwzz;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cwzz.Tests
{
	/// <summary>
	/// Drives the program as Program.Main joins it, on the test's thread. Modal dialogs and message
	/// boxes are answered by WinForms timers started before they open.
	/// </summary>
	static class Ui
	{
		/// <summary>Starts the window and answers the query dialog that its first activation opens.</summary>
		public static Cwzz_BankBookListEdit Start(Action<Cwzz_BankBookListEditQc> answerQuery)
		{
			StaticVariable.OperationUserCode = "tester";
			StaticVariable.sZENLEREXWebService = new WebService();
			Cwzz_BankBookListEdit vForm = new Cwzz_BankBookListEdit();
			bool vAnswered = false;
			Answer<Cwzz_BankBookListEditQc>(f => { answerQuery(f); vAnswered = true; });
			vForm.Show();
			Pump(() => vAnswered);
			return vForm;
		}

		/// <summary>Starts the window and queries account 100201 in the given period.</summary>
		public static Cwzz_BankBookListEdit Query(string kjYearPeriod)
		{
			return Start(f => { Input(f, "KjYearPeriod", kjYearPeriod); Click(f, "OkButton"); });
		}

		public static void Pump(Func<bool> done)
		{
			DateTime vUntil = DateTime.Now.AddSeconds(20);
			while (!done())
			{
				Assert.True(DateTime.Now < vUntil, "timed out");
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
		}

		/// <summary>Runs act on the next open form of type T, once it shows.</summary>
		public static void Answer<T>(Action<T> act) where T : Form
		{
			Answer(f => f is T, f => act((T)f));
		}

		public static void Answer(Func<Form, bool> which, Action<Form> act)
		{
			Timer vTimer = new Timer();
			vTimer.Interval = 50;
			vTimer.Tick += delegate
			{
				Form vForm = Application.OpenForms.Cast<Form>().LastOrDefault(which);
				if (vForm == null || !vForm.Visible)
					return;
				vTimer.Stop();
				vTimer.Dispose();
				act(vForm);
				// A dialog that act should have closed but did not is closed, so the test fails instead of hanging.
				Timer vWatch = new Timer();
				vWatch.Interval = 2000;
				vWatch.Tick += delegate
				{
					vWatch.Dispose();
					if (vForm.Visible && vForm.Modal)
						vForm.Close();
				};
				vWatch.Start();
			};
			vTimer.Start();
		}

		/// <summary>Answers the next message box with result and records its text.</summary>
		public static void AnswerMessage(List<string> texts, DialogResult result = DialogResult.OK)
		{
			Answer(f => f.GetType().Name == "MessageBoxForm", f =>
			{
				texts.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
				f.DialogResult = result;
			});
		}

		public static void Input(Form form, string name, string text)
		{
			CommonFunction.FindControl(form, name).Text = text;
		}

		public static string Text(Form form, string name)
		{
			return CommonFunction.FindControl(form, name).Text;
		}

		public static void Click(Form form, string name)
		{
			((Button)CommonFunction.FindControl(form, name)).PerformClick();
		}

		/// <summary>Clicks the toolbar button whose Tag is tag.</summary>
		public static void Tool(Cwzz_BankBookListEdit form, string tag)
		{
			ToolBarButton vButton = form.toolBarBase.Buttons.Cast<ToolBarButton>().First(b => tag.Equals(b.Tag));
			typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(form.toolBarBase, new object[] { new ToolBarButtonClickEventArgs(vButton) });
			Application.DoEvents();
		}

		public static GridInput Grid(Form form)
		{
			return (GridInput)CommonFunction.FindControl(form, "gridInputAddRow");
		}

		/// <summary>The grid's rows that have a digest.</summary>
		public static List<string> Digests(Form form)
		{
			GridInput vGrid = Grid(form);
			List<string> vDigests = new List<string>();
			for (int i = vGrid.Rows.Fixed; i < vGrid.Rows.Count; i++)
				if (vGrid[i, "Digest"] != null)
					vDigests.Add(vGrid[i, "Digest"].ToString());
			return vDigests;
		}

		/// <summary>Types text into a cell as a user does; false when the grid refuses the edit.</summary>
		public static bool Type(Form form, int row, string column, string text)
		{
			GridInput vGrid = Grid(form);
			vGrid.CurrentCell = ((DataGridView)vGrid)[column, row - vGrid.Rows.Fixed];
			if (!vGrid.BeginEdit(true))
				return false;
			vGrid.EditingControl.Text = text;
			vGrid.EndEdit();
			return true;
		}
	}
}
