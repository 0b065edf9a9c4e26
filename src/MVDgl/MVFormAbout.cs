/*
 * Shows a fixed-size information dialog with two read-only text boxes and a single OK button. The
 * constructor builds the designer layout, then loads the icon and fills both texts. The only
 * actions are closing the form or opening the help file. KeyPreview is set in InitializeComponent,
 * so the form-level KeyDown handler receives Escape, Enter and F1 whichever control has focus.
 */
using System;
using System.Windows.Forms;

namespace MVDgl
{
    public class MVFormAbout : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox textBoxAbout;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.TextBox textBox2;

        public MVFormAbout()
        {
            InitializeComponent();
            this.Icon = new System.Drawing.Icon(this.GetType(), "MVDgl_Icon17.ico");
            // The version part of the text is read at run time from MVUpwardPortables rather than
            // written into the string.
            this.textBoxAbout.Text = "\r\nMathVisualizer 2.0 (Dgl. Edition)\r\nVersion " + MVUpwardPortables.mvVersionNumber_currentCode.getVersionString() + "\r\nvon\r\nKarl Beispiel, Deutschland";
            this.textBox2.Text = "\r\nfeaturing:\t- Differentialgleichungen\r\n\t- Differentialgleichungssysteme\r\n\t- Parameterfunktionen\r\n\t- allg. Funktionen und Datenreihen\r\n\t- lineare u. logarithmische Skalierung\r\n\t- Online-Rechner\r\netc.";
        }
        //
        // der OK-Button wird gedrückt
        //
        private void buttonOk_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void MVFormAbout_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Über");
            }
            else if (e.KeyCode == Keys.Escape)
            {
                this.buttonOk_Click(sender, null);
            }
            else if ((e.KeyCode == Keys.Return) && (e.Modifiers == Keys.None))
            {
                this.buttonOk_Click(sender, null);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region code by windows form designer

        private void InitializeComponent()
        {
            this.textBoxAbout = new System.Windows.Forms.TextBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBoxAbout
            // 
            this.textBoxAbout.Enabled = false;
            this.textBoxAbout.Location = new System.Drawing.Point(54, 26);
            this.textBoxAbout.Multiline = true;
            this.textBoxAbout.Name = "textBoxAbout";
            this.textBoxAbout.ReadOnly = true;
            this.textBoxAbout.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxAbout.Size = new System.Drawing.Size(292, 84);
            this.textBoxAbout.TabIndex = 1;
            this.textBoxAbout.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(165, 264);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(76, 23);
            this.buttonOk.TabIndex = 3;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // textBox2
            // 
            this.textBox2.Enabled = false;
            this.textBox2.Location = new System.Drawing.Point(54, 133);
            this.textBox2.Multiline = true;
            this.textBox2.Name = "textBox2";
            this.textBox2.ReadOnly = true;
            this.textBox2.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox2.Size = new System.Drawing.Size(292, 115);
            this.textBox2.TabIndex = 2;
            // 
            // MVFormAbout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(403, 306);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.textBoxAbout);
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(419, 345);
            this.MinimumSize = new System.Drawing.Size(419, 345);
            this.Name = "MVFormAbout";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Über";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFormAbout_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }//ende class
}
