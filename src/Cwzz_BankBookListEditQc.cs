/*
 * A query-condition dialog built on FrmQueryConditionInput. It attaches handlers to the three
 * inherited buttons, sets InputControlsStylesCode to its own class name and uses the caption 查询条件.
 * OK builds the condition string and closes only if that succeeds, Cancel closes without building
 * it, and Default calls the base InputControlResume.
 */
namespace ZENLEREX.Client.Cwzz
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using ZENLEREX.Win.Frm;

    /// <summary>
    /// Summary description for Cwzz_BankBookListEditQc.
    /// </summary>
    public class Cwzz_BankBookListEditQc : FrmQueryConditionInput
    {
        /// <summary>
        /// Stays null because InitializeComponent adds nothing to it, so Dispose skips it and only
        /// the base disposal runs.
        /// </summary>
        private Container components = null;

        public Cwzz_BankBookListEditQc()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // OkButton
            // 
            this.OkButton.Name = "OkButton";
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);

            // 
            // DefaultButton
            // 
            this.DefaultButton.Name = "DefaultButton";
            this.DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);

            // 
            // CancelOperationButton
            // 
            this.CancelOperationButton.Name = "CancelOperationButton";
            this.CancelOperationButton.Click += new System.EventHandler(this.CancelOperationButton_Click);

            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(346, 229);
            this.InputControlsStylesCode = "Cwzz_BankBookListEditQc";
            this.Name = "Cwzz_BankBookListEditQc";

            this.StateExplain = false;

            this.Text = "查询条件";
        }
        #endregion

        private void OkButton_Click(object sender, System.EventArgs e)
        {
            // When CreateQueryConditionString returns false the dialog stays open, so the user can
            // correct the input and press OK again.
            if (this.CreateQueryConditionString())
                this.Close();
        }

        private void CancelOperationButton_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void DefaultButton_Click(object sender, System.EventArgs e)
        {
            base.InputControlResume(); 
        }
    }
}
