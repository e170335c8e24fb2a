/*
 * A query-condition dialog on FrmQueryConditionInput whose styles code is Cwzz_BankBookListGetQc.
 * Its OK button closes the form only after CreateQueryConditionString succeeds, and Cancel closes
 * it without building a condition. Default hands control to the base InputControlResume.
 */
namespace ZENLEREX.Client.Cwzz
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using ZENLEREX.Win.Frm;

    /// <summary>
    /// Summary description for Cwzz_BankBookListGetQc.
    /// </summary>
    public class Cwzz_BankBookListGetQc : FrmQueryConditionInput
    {
        /// <summary>
        /// Never filled by InitializeComponent, so it remains null and the null check in Dispose
        /// leaves disposal to the base class.
        /// </summary>
        private Container components = null;

        public Cwzz_BankBookListGetQc()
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
            this.InputControlsStylesCode = "Cwzz_BankBookListGetQc";
            this.Name = "Cwzz_BankBookListGetQc";

            this.StateExplain = false;

            this.Text = "查询条件";
        }
        #endregion

        private void OkButton_Click(object sender, System.EventArgs e)
        {
            // A false result keeps the dialog open, so no condition string is produced while the
            // input still fails.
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
