using System;
using System.Windows.Forms;
using SelvaVel;

namespace MVDgl
{
    /// <summary>
    /// Dialog for the initial conditions y(x0), y'(x0), ... of an equation of order n or of a
    /// system. The caller's array is written only on OK, and only when every value could be read.
    /// </summary>
    public class MVFormDglNGewInitialConditions : Form
    {
        private MVModel pOrgModel;

        /// <summary>
        /// The caller's array, one scalar per start value. On OK each element is replaced by a
        /// scalar of the same name that holds the new value.
        /// </summary>
        private MCScalar[] pOrgY0;

        private MCExpressionEval mcExpressionEval;

        private Label labelInfo;
        private Panel panelValues;
        private Label[] labelY0;
        private TextBox[] textBoxY0;
        private Button buttonCancel;
        private Button buttonOk;

        /// <summary>
        /// xNameAndValue names the initial point in the labels, e.g. "x=0" gives "y(x=0):".
        /// </summary>
        public MVFormDglNGewInitialConditions(MVModel pOM, MCScalar[] pOY0, String xNameAndValue)
        {
            this.pOrgModel = pOM;
            this.pOrgY0 = pOY0;

            // Values may be expressions over the model's constants, e.g. "g*sqrt(3)/2".
            this.mcExpressionEval = new MCExpressionEval(this.pOrgModel.mcScalarList, null, null);

            InitializeComponent(xNameAndValue);

            this.Icon = new System.Drawing.Icon(this.GetType(), "MVDgl_Icon17.ico");
        }

        /// <summary>
        /// Reads one value per start value, in the order of the array. Errors of all fields are
        /// collected in rc_Str; then nothing is written. Otherwise the array's elements are
        /// replaced by scalars of the same names with the new values.
        /// </summary>
        private Boolean setInitialConditions(String[] valueStrs, out String rc_Str)
        {
            rc_Str = String.Empty;
            Double[] values = new Double[valueStrs.Length];
            MVExpression.RCDouble rc;
            for (Int32 i = 0; i < values.Length; i++)
            {
                if ((rc = MVExpression.getDoubleFromStringWithErrorCode(valueStrs[i], out values[i], this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
                    rc_Str += "- " + this.pOrgY0[i].name + " \t- ErrorCode [" + rc.ToString() + "]\r\n";
            }
            if (rc_Str.Length > 0)
            {
                rc_Str = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n" + rc_Str;
                return false;
            }

            for (Int32 i = 0; i < values.Length; i++)
            {
                MCScalar old = this.pOrgY0[i];
                this.pOrgY0[i] = new MCScalar(old.name, values[i], old.scalarType);
            }
            return true;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Kein DialogResult.OK...
            this.Close();
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                String[] valueStrs = new String[this.textBoxY0.Length];
                for (Int32 i = 0; i < valueStrs.Length; i++) valueStrs[i] = this.textBoxY0[i].Text;

                if (!this.setInitialConditions(valueStrs, out String rc_Str))
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                    return;
                }
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception er)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + er.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// KeyPreview is set, so F1 and Escape work from every field.
        /// </summary>
        private void MVFormDglNGewInitialConditions_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
                Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Anfangsbedingungen");
            else if (e.KeyCode == Keys.Escape)
                this.buttonCancel_Click(sender, null);
        }

        /// <summary>
        /// One row of label and text box per start value. More than ten rows scroll.
        /// </summary>
        private void InitializeComponent(String xNameAndValue)
        {
            const Int32 rowHeight = 26;
            Int32 n = this.pOrgY0.Length;

            this.labelInfo = new Label();
            this.panelValues = new Panel();
            this.labelY0 = new Label[n];
            this.textBoxY0 = new TextBox[n];
            this.buttonCancel = new Button();
            this.buttonOk = new Button();
            this.SuspendLayout();

            this.labelInfo.AutoSize = true;
            this.labelInfo.Location = new System.Drawing.Point(20, 15);
            this.labelInfo.Text = "Anfangsbedingungen an der Stelle " + xNameAndValue + ":";

            this.panelValues.Location = new System.Drawing.Point(20, 40);
            this.panelValues.Size = new System.Drawing.Size(300, Math.Min(Math.Max(n, 1), 10) * rowHeight + 4);
            this.panelValues.AutoScroll = true;

            for (Int32 i = 0; i < n; i++)
            {
                this.labelY0[i] = new Label();
                this.labelY0[i].AutoSize = true;
                this.labelY0[i].Location = new System.Drawing.Point(0, i * rowHeight + 4);
                this.labelY0[i].Text = this.pOrgY0[i].name + "(" + xNameAndValue + "):";

                this.textBoxY0[i] = new TextBox();
                this.textBoxY0[i].Location = new System.Drawing.Point(150, i * rowHeight);
                this.textBoxY0[i].MaxLength = 64;
                this.textBoxY0[i].Size = new System.Drawing.Size(120, 20);
                this.textBoxY0[i].TabIndex = i;
                this.textBoxY0[i].Text = this.pOrgY0[i] == null ? String.Empty : MVExpression.getValueString(this.pOrgY0[i]);

                this.panelValues.Controls.Add(this.labelY0[i]);
                this.panelValues.Controls.Add(this.textBoxY0[i]);
            }

            Int32 yButtons = this.panelValues.Bottom + 15;

            this.buttonCancel.Location = new System.Drawing.Point(20, yButtons);
            this.buttonCancel.Size = new System.Drawing.Size(110, 23);
            this.buttonCancel.TabIndex = n;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);

            this.buttonOk.Location = new System.Drawing.Point(210, yButtons);
            this.buttonOk.Size = new System.Drawing.Size(110, 23);
            this.buttonOk.TabIndex = n + 1;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(340, yButtons + 40);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.panelValues);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.KeyPreview = true;
            this.Name = "MVFormDglNGewInitialConditions";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Anfangsbedingungen";
            this.KeyDown += new KeyEventHandler(this.MVFormDglNGewInitialConditions_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
