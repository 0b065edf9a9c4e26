/*
 * A dialog edits an MVComment's text and its show-when-opening flag. The Load handler copies both
 * values into the controls. OK writes back only the fields that differ and sets DialogResult.OK
 * only if at least one changed. Cancel, Escape and Reset never touch the comment object. Reset
 * only clears the text box, so its effect is kept only if OK is pressed afterwards. Every handler
 * catches exceptions and shows their message.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SelvaVel;

namespace MVDgl
{
    public class MVFormComment : Form
    {
        /// <summary>
        /// This object is edited in place by buttonOk_Click; no copy is made.
        /// </summary>
        private MVComment pOrgComment;

        private const int Const_maxGreekTextLength = 16;
        private IContainer components = (IContainer)null;
        private Button buttonOk;
        private Button buttonCancel;
        private CheckBox checkBoxShowWhenOpen;
        private Button buttonReset;
        private TextBox textBoxComment;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private MVControlTextBoxGreek mvGreekTextBoxTransfer;

        public MVFormComment(Object sender, MVComment pOC)
        {
            InitializeComponent();
            this.Icon = new System.Drawing.Icon(this.GetType(), "MVDgl_Icon17.ico");

            // The hosted Greek box gets small and capital letters and a 16-character limit, and
            // forwards F1 and Escape to greekUserControl_KeyDown.
            this.mvGreekTextBoxTransfer.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            this.mvGreekTextBoxTransfer.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            this.mvGreekTextBoxTransfer.MaxLength = 16;

            this.mvGreekTextBoxTransfer.KeyDown += new System.Windows.Input.KeyEventHandler(greekUserControl_KeyDown);

            this.pOrgComment = pOC;
        }

        private void MVFormComment_Load(object sender, EventArgs e)
        {
            try
            {
                this.checkBoxShowWhenOpen.Checked = this.pOrgComment.openCommentDialogAtLoad;
                this.textBoxComment.Text = this.pOrgComment.commentsText;
                // Places the caret at the start so the loaded text does not appear selected.
                this.textBoxComment.Select(0, 0);
            }
            catch (Exception er)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [ " + er.Message + " ]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            }

        }

        private void buttonReset_Click(object sender, EventArgs e)
        {
            try
            {
                this.textBoxComment.Clear();
            }
            catch (Exception er)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [ " + er.Message + " ]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception er)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [ " + er.Message + " ]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            }

        }

        /// <summary>
        /// Each field is compared separately before it is written. If nothing changed, DialogResult
        /// stays unset, so a caller using ShowDialog receives Cancel even though OK was pressed.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            bool changed = false;

            try
            {
                if (this.pOrgComment.openCommentDialogAtLoad != this.checkBoxShowWhenOpen.Checked)
                {
                    changed = true;
                    this.pOrgComment.openCommentDialogAtLoad = this.checkBoxShowWhenOpen.Checked;
                }

                if (String.Compare(this.pOrgComment.commentsText, this.textBoxComment.Text) != 0)
                {
                    changed = true;
                    this.pOrgComment.commentsText = this.textBoxComment.Text;
                }
                if (changed)
                {
                    this.DialogResult = DialogResult.OK;
                }

                this.Close();
            }
            catch (Exception er)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [ " + er.Message + " ]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// The hosted WPF box reports keys through its own KeyDown: F1 opens the help index at the
        /// comments keyword, and Escape acts like the cancel button.
        /// </summary>
        private void greekUserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F1)
            {
                Help.ShowHelp((Control)this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, (object)"Kommentare und Notizen");
            }
            else if (e.Key == System.Windows.Input.Key.Escape)
            {
                this.buttonCancel_Click(sender, null);
            }
        }

        /// <summary>
        /// Works on the form level because KeyPreview is true, so these keys are handled whichever
        /// WinForms control has focus.
        /// </summary>
        private void MVFormComment_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                Help.ShowHelp((Control)this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, (object)"Kommentare und Notizen");
            }
            else if (e.KeyCode == Keys.Escape)
            {
                this.buttonCancel_Click(sender, null);
            }
        }
        /// <summary>
        /// Klasse überschreibt das Löschen - Event des Fensters
        /// </summary>
        /// <param name="disposing">true, wenn gelöscht wird</param>
        #region public_ConstDest
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))        // Datamembers und sonstige Löschroutinen
                this.components.Dispose();
            base.Dispose(disposing);
        }
        #endregion public_ConstDest

        #region Vom Windows Form Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.checkBoxShowWhenOpen = new System.Windows.Forms.CheckBox();
            this.buttonReset = new System.Windows.Forms.Button();
            this.textBoxComment = new System.Windows.Forms.TextBox();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.mvGreekTextBoxTransfer = new MVDgl.MVControlTextBoxGreek();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(422, 366);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(100, 23);
            this.buttonOk.TabIndex = 6;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(316, 366);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(100, 23);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // checkBoxShowWhenOpen
            // 
            this.checkBoxShowWhenOpen.AutoSize = true;
            this.checkBoxShowWhenOpen.Location = new System.Drawing.Point(347, 333);
            this.checkBoxShowWhenOpen.Name = "checkBoxShowWhenOpen";
            this.checkBoxShowWhenOpen.Size = new System.Drawing.Size(175, 17);
            this.checkBoxShowWhenOpen.TabIndex = 3;
            this.checkBoxShowWhenOpen.Text = "anzeigen beim Öffnen der Datei";
            this.checkBoxShowWhenOpen.UseVisualStyleBackColor = true;
            // 
            // buttonReset
            // 
            this.buttonReset.Location = new System.Drawing.Point(27, 366);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(107, 23);
            this.buttonReset.TabIndex = 4;
            this.buttonReset.Text = "zurücksetzen";
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
            // 
            // textBoxComment
            // 
            this.textBoxComment.AcceptsReturn = true;
            this.textBoxComment.AcceptsTab = true;
            this.textBoxComment.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxComment.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxComment.Location = new System.Drawing.Point(12, 12);
            this.textBoxComment.Multiline = true;
            this.textBoxComment.Name = "textBoxComment";
            this.textBoxComment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxComment.Size = new System.Drawing.Size(510, 302);
            this.textBoxComment.TabIndex = 1;
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(27, 328);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(107, 23);
            this.elementHost1.TabIndex = 2;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.mvGreekTextBoxTransfer;
            // 
            // MVFormComment
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(534, 401);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.textBoxComment);
            this.Controls.Add(this.buttonReset);
            this.Controls.Add(this.checkBoxShowWhenOpen);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(550, 440);
            this.MinimumSize = new System.Drawing.Size(550, 440);
            this.Name = "MVFormComment";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Kommentare und Notizen";
            this.Load += new System.EventHandler(this.MVFormComment_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFormComment_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
