using System.Windows.Forms;

namespace MVDgl
{
    partial class MVFormAddConstLocal
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds designer-created non-control components; the hosted controls are
            // disposed by base.Dispose via the Controls collection.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Designer-Unterstützung - Diese Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelName       = new System.Windows.Forms.Label();
            this.labelValue      = new System.Windows.Forms.Label();
            this.buttonCancel    = new System.Windows.Forms.Button();
            this.buttonOk        = new System.Windows.Forms.Button();
            this.elementHost1    = new System.Windows.Forms.Integration.ElementHost();
            this.textBoxNameGreek = new MVControlTextBoxGreek();
            this.elementHost2    = new System.Windows.Forms.Integration.ElementHost();
            this.textBoxValueGreek = new MVControlTextBoxGreek();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(43, 40);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(38, 13);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Name:";
            // 
            // labelValue
            // 
            this.labelValue.AutoSize = true;
            this.labelValue.Location = new System.Drawing.Point(43, 74);
            this.labelValue.Name = "labelValue";
            this.labelValue.Size = new System.Drawing.Size(33, 13);
            this.labelValue.TabIndex = 1;
            this.labelValue.Text = "Wert:";
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(46, 116);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(91, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(181, 116);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(91, 23);
            this.buttonOk.TabIndex = 5;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(112, 37);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(160, 23);
            this.elementHost1.TabIndex = 2;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.textBoxNameGreek;
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(112, 71);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(160, 23);
            this.elementHost2.TabIndex = 3;
            this.elementHost2.Text = "elementHost2";
            this.elementHost2.Child = this.textBoxValueGreek;
            // 
            // MVFormAddConstLocal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(324, 177);
            this.Controls.Add(this.elementHost2);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.labelValue);
            this.Controls.Add(this.labelName);
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(340, 216);
            this.MinimumSize = new System.Drawing.Size(340, 216);
            this.Name = "MVAddConstForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Konstanten definieren";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVAddConstForm_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label labelName;
        private Label labelValue;
        private Button buttonCancel;
        private Button buttonOk;
        /// <summary>
        /// Each ElementHost embeds a WPF MVControlTextBoxGreek in this Windows Forms dialog; the
        /// hosted text box is reached through its textBox member for focus.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private MVControlTextBoxGreek textBoxNameGreek;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private MVControlTextBoxGreek textBoxValueGreek;

        #endregion Vom Windows Form-Designer generierter Code
    }
}
