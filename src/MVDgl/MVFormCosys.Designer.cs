namespace MVDgl {
    partial class MVFormCosys {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.labelAxis = new System.Windows.Forms.Label();
            this.labelX0x = new System.Windows.Forms.Label();
            this.textBoxX0x = new System.Windows.Forms.TextBox();
            this.labelX0y = new System.Windows.Forms.Label();
            this.textBoxX0y = new System.Windows.Forms.TextBox();
            this.labelRange = new System.Windows.Forms.Label();
            this.labelXmin = new System.Windows.Forms.Label();
            this.textBoxXmin = new System.Windows.Forms.TextBox();
            this.labelXmax = new System.Windows.Forms.Label();
            this.textBoxXmax = new System.Windows.Forms.TextBox();
            this.labelYmin = new System.Windows.Forms.Label();
            this.textBoxYmin = new System.Windows.Forms.TextBox();
            this.labelYmax = new System.Windows.Forms.Label();
            this.textBoxYmax = new System.Windows.Forms.TextBox();
            this.labelStyle = new System.Windows.Forms.Label();
            this.radioButtonXlinear = new System.Windows.Forms.RadioButton();
            this.radioButtonXlog = new System.Windows.Forms.RadioButton();
            this.radioButtonYlinear = new System.Windows.Forms.RadioButton();
            this.radioButtonYlog = new System.Windows.Forms.RadioButton();
            this.labelGrid = new System.Windows.Forms.Label();
            this.labelXstart = new System.Windows.Forms.Label();
            this.textBoxXstart = new System.Windows.Forms.TextBox();
            this.labelXdelta = new System.Windows.Forms.Label();
            this.textBoxXdelta = new System.Windows.Forms.TextBox();
            this.labelYstart = new System.Windows.Forms.Label();
            this.textBoxYstart = new System.Windows.Forms.TextBox();
            this.labelYdelta = new System.Windows.Forms.Label();
            this.textBoxYdelta = new System.Windows.Forms.TextBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.groupBoxYStyle = new System.Windows.Forms.GroupBox();
            this.checkBoxYdB = new System.Windows.Forms.CheckBox();
            this.groupBoxXStyle = new System.Windows.Forms.GroupBox();
            this.labelx = new System.Windows.Forms.Label();
            this.labely = new System.Windows.Forms.Label();
            this.checkBoxGridLines = new System.Windows.Forms.CheckBox();
            this.buttonGraphics = new System.Windows.Forms.Button();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.textBoxLabelxGreek = new MVDgl.MVControlTextBoxGreek();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.textBoxLabelyGreek = new MVDgl.MVControlTextBoxGreek();
            this.groupBoxYStyle.SuspendLayout();
            this.groupBoxXStyle.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelAxis
            // 
            this.labelAxis.AutoSize = true;
            this.labelAxis.Location = new System.Drawing.Point(36, 32);
            this.labelAxis.Name = "labelAxis";
            this.labelAxis.Size = new System.Drawing.Size(46, 13);
            this.labelAxis.TabIndex = 0;
            this.labelAxis.Text = "Achsen:";
            // 
            // labelX0x
            // 
            this.labelX0x.AutoSize = true;
            this.labelX0x.Location = new System.Drawing.Point(92, 32);
            this.labelX0x.Name = "labelX0x";
            this.labelX0x.Size = new System.Drawing.Size(29, 13);
            this.labelX0x.TabIndex = 1;
            this.labelX0x.Text = "x0.x:";
            // 
            // textBoxX0x
            // 
            this.textBoxX0x.Location = new System.Drawing.Point(143, 29);
            this.textBoxX0x.MaxLength = 64;
            this.textBoxX0x.Name = "textBoxX0x";
            this.textBoxX0x.Size = new System.Drawing.Size(64, 20);
            this.textBoxX0x.TabIndex = 1;
            // 
            // labelX0y
            // 
            this.labelX0y.AutoSize = true;
            this.labelX0y.Location = new System.Drawing.Point(260, 32);
            this.labelX0y.Name = "labelX0y";
            this.labelX0y.Size = new System.Drawing.Size(29, 13);
            this.labelX0y.TabIndex = 3;
            this.labelX0y.Text = "x0.y:";
            // 
            // textBoxX0y
            // 
            this.textBoxX0y.Location = new System.Drawing.Point(311, 29);
            this.textBoxX0y.MaxLength = 64;
            this.textBoxX0y.Name = "textBoxX0y";
            this.textBoxX0y.Size = new System.Drawing.Size(64, 20);
            this.textBoxX0y.TabIndex = 11;
            // 
            // labelRange
            // 
            this.labelRange.AutoSize = true;
            this.labelRange.Location = new System.Drawing.Point(36, 113);
            this.labelRange.Name = "labelRange";
            this.labelRange.Size = new System.Drawing.Size(46, 13);
            this.labelRange.TabIndex = 5;
            this.labelRange.Text = "Bereich:";
            // 
            // labelXmin
            // 
            this.labelXmin.AutoSize = true;
            this.labelXmin.Location = new System.Drawing.Point(92, 113);
            this.labelXmin.Name = "labelXmin";
            this.labelXmin.Size = new System.Drawing.Size(37, 13);
            this.labelXmin.TabIndex = 6;
            this.labelXmin.Text = "x_min:";
            // 
            // textBoxXmin
            // 
            this.textBoxXmin.Location = new System.Drawing.Point(143, 110);
            this.textBoxXmin.MaxLength = 64;
            this.textBoxXmin.Name = "textBoxXmin";
            this.textBoxXmin.Size = new System.Drawing.Size(64, 20);
            this.textBoxXmin.TabIndex = 3;
            // 
            // labelXmax
            // 
            this.labelXmax.AutoSize = true;
            this.labelXmax.Location = new System.Drawing.Point(92, 148);
            this.labelXmax.Name = "labelXmax";
            this.labelXmax.Size = new System.Drawing.Size(40, 13);
            this.labelXmax.TabIndex = 8;
            this.labelXmax.Text = "x_max:";
            // 
            // textBoxXmax
            // 
            this.textBoxXmax.Location = new System.Drawing.Point(143, 145);
            this.textBoxXmax.MaxLength = 64;
            this.textBoxXmax.Name = "textBoxXmax";
            this.textBoxXmax.Size = new System.Drawing.Size(64, 20);
            this.textBoxXmax.TabIndex = 4;
            // 
            // labelYmin
            // 
            this.labelYmin.AutoSize = true;
            this.labelYmin.Location = new System.Drawing.Point(260, 113);
            this.labelYmin.Name = "labelYmin";
            this.labelYmin.Size = new System.Drawing.Size(37, 13);
            this.labelYmin.TabIndex = 10;
            this.labelYmin.Text = "y_min:";
            // 
            // textBoxYmin
            // 
            this.textBoxYmin.Location = new System.Drawing.Point(311, 110);
            this.textBoxYmin.MaxLength = 64;
            this.textBoxYmin.Name = "textBoxYmin";
            this.textBoxYmin.Size = new System.Drawing.Size(64, 20);
            this.textBoxYmin.TabIndex = 13;
            // 
            // labelYmax
            // 
            this.labelYmax.AutoSize = true;
            this.labelYmax.Location = new System.Drawing.Point(260, 148);
            this.labelYmax.Name = "labelYmax";
            this.labelYmax.Size = new System.Drawing.Size(40, 13);
            this.labelYmax.TabIndex = 12;
            this.labelYmax.Text = "y_max:";
            // 
            // textBoxYmax
            // 
            this.textBoxYmax.Location = new System.Drawing.Point(311, 145);
            this.textBoxYmax.MaxLength = 64;
            this.textBoxYmax.Name = "textBoxYmax";
            this.textBoxYmax.Size = new System.Drawing.Size(64, 20);
            this.textBoxYmax.TabIndex = 14;
            // 
            // labelStyle
            // 
            this.labelStyle.AutoSize = true;
            this.labelStyle.Location = new System.Drawing.Point(36, 194);
            this.labelStyle.Name = "labelStyle";
            this.labelStyle.Size = new System.Drawing.Size(37, 13);
            this.labelStyle.TabIndex = 14;
            this.labelStyle.Text = "Skala:";
            // 
            // radioButtonXlinear
            // 
            this.radioButtonXlinear.AutoSize = true;
            this.radioButtonXlinear.Checked = true;
            this.radioButtonXlinear.Location = new System.Drawing.Point(48, 21);
            this.radioButtonXlinear.Name = "radioButtonXlinear";
            this.radioButtonXlinear.Size = new System.Drawing.Size(50, 17);
            this.radioButtonXlinear.TabIndex = 6;
            this.radioButtonXlinear.TabStop = true;
            this.radioButtonXlinear.Text = "linear";
            this.radioButtonXlinear.UseVisualStyleBackColor = true;
            // 
            // radioButtonXlog
            // 
            this.radioButtonXlog.AutoSize = true;
            this.radioButtonXlog.Location = new System.Drawing.Point(48, 44);
            this.radioButtonXlog.Name = "radioButtonXlog";
            this.radioButtonXlog.Size = new System.Drawing.Size(39, 17);
            this.radioButtonXlog.TabIndex = 7;
            this.radioButtonXlog.Text = "log";
            this.radioButtonXlog.UseVisualStyleBackColor = true;
            // 
            // radioButtonYlinear
            // 
            this.radioButtonYlinear.AutoSize = true;
            this.radioButtonYlinear.Checked = true;
            this.radioButtonYlinear.Location = new System.Drawing.Point(48, 21);
            this.radioButtonYlinear.Name = "radioButtonYlinear";
            this.radioButtonYlinear.Size = new System.Drawing.Size(50, 17);
            this.radioButtonYlinear.TabIndex = 15;
            this.radioButtonYlinear.TabStop = true;
            this.radioButtonYlinear.Text = "linear";
            this.radioButtonYlinear.UseVisualStyleBackColor = true;
            this.radioButtonYlinear.CheckedChanged += new System.EventHandler(this.radioButtonYlinear_CheckedChanged);
            // 
            // radioButtonYlog
            // 
            this.radioButtonYlog.AutoSize = true;
            this.radioButtonYlog.Location = new System.Drawing.Point(48, 44);
            this.radioButtonYlog.Name = "radioButtonYlog";
            this.radioButtonYlog.Size = new System.Drawing.Size(39, 17);
            this.radioButtonYlog.TabIndex = 16;
            this.radioButtonYlog.Text = "log";
            this.radioButtonYlog.UseVisualStyleBackColor = true;
            // 
            // labelGrid
            // 
            this.labelGrid.AutoSize = true;
            this.labelGrid.Location = new System.Drawing.Point(36, 260);
            this.labelGrid.Name = "labelGrid";
            this.labelGrid.Size = new System.Drawing.Size(35, 13);
            this.labelGrid.TabIndex = 19;
            this.labelGrid.Text = "Gitter:";
            // 
            // labelXstart
            // 
            this.labelXstart.AutoSize = true;
            this.labelXstart.Location = new System.Drawing.Point(92, 260);
            this.labelXstart.Name = "labelXstart";
            this.labelXstart.Size = new System.Drawing.Size(41, 13);
            this.labelXstart.TabIndex = 20;
            this.labelXstart.Text = "x_start:";
            // 
            // textBoxXstart
            // 
            this.textBoxXstart.Location = new System.Drawing.Point(143, 257);
            this.textBoxXstart.MaxLength = 64;
            this.textBoxXstart.Name = "textBoxXstart";
            this.textBoxXstart.Size = new System.Drawing.Size(64, 20);
            this.textBoxXstart.TabIndex = 8;
            // 
            // labelXdelta
            // 
            this.labelXdelta.AutoSize = true;
            this.labelXdelta.Location = new System.Drawing.Point(92, 295);
            this.labelXdelta.Name = "labelXdelta";
            this.labelXdelta.Size = new System.Drawing.Size(33, 13);
            this.labelXdelta.TabIndex = 22;
            this.labelXdelta.Text = "delta:";
            // 
            // textBoxXdelta
            // 
            this.textBoxXdelta.Location = new System.Drawing.Point(143, 292);
            this.textBoxXdelta.MaxLength = 64;
            this.textBoxXdelta.Name = "textBoxXdelta";
            this.textBoxXdelta.Size = new System.Drawing.Size(64, 20);
            this.textBoxXdelta.TabIndex = 9;
            // 
            // labelYstart
            // 
            this.labelYstart.AutoSize = true;
            this.labelYstart.Location = new System.Drawing.Point(260, 260);
            this.labelYstart.Name = "labelYstart";
            this.labelYstart.Size = new System.Drawing.Size(41, 13);
            this.labelYstart.TabIndex = 24;
            this.labelYstart.Text = "y_start:";
            // 
            // textBoxYstart
            // 
            this.textBoxYstart.Location = new System.Drawing.Point(311, 257);
            this.textBoxYstart.MaxLength = 64;
            this.textBoxYstart.Name = "textBoxYstart";
            this.textBoxYstart.Size = new System.Drawing.Size(64, 20);
            this.textBoxYstart.TabIndex = 18;
            // 
            // labelYdelta
            // 
            this.labelYdelta.AutoSize = true;
            this.labelYdelta.Location = new System.Drawing.Point(260, 295);
            this.labelYdelta.Name = "labelYdelta";
            this.labelYdelta.Size = new System.Drawing.Size(33, 13);
            this.labelYdelta.TabIndex = 26;
            this.labelYdelta.Text = "delta:";
            // 
            // textBoxYdelta
            // 
            this.textBoxYdelta.Location = new System.Drawing.Point(311, 292);
            this.textBoxYdelta.MaxLength = 64;
            this.textBoxYdelta.Name = "textBoxYdelta";
            this.textBoxYdelta.Size = new System.Drawing.Size(64, 20);
            this.textBoxYdelta.TabIndex = 19;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(61, 375);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(130, 23);
            this.buttonCancel.TabIndex = 21;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(263, 375);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(130, 23);
            this.buttonOk.TabIndex = 22;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // groupBoxYStyle
            // 
            this.groupBoxYStyle.Controls.Add(this.checkBoxYdB);
            this.groupBoxYStyle.Controls.Add(this.radioButtonYlinear);
            this.groupBoxYStyle.Controls.Add(this.radioButtonYlog);
            this.groupBoxYStyle.Location = new System.Drawing.Point(263, 171);
            this.groupBoxYStyle.Name = "groupBoxYStyle";
            this.groupBoxYStyle.Size = new System.Drawing.Size(143, 80);
            this.groupBoxYStyle.TabIndex = 16;
            this.groupBoxYStyle.TabStop = false;
            // 
            // checkBoxYdB
            // 
            this.checkBoxYdB.AutoSize = true;
            this.checkBoxYdB.Location = new System.Drawing.Point(98, 45);
            this.checkBoxYdB.Name = "checkBoxYdB";
            this.checkBoxYdB.Size = new System.Drawing.Size(39, 17);
            this.checkBoxYdB.TabIndex = 17;
            this.checkBoxYdB.Text = "dB";
            this.checkBoxYdB.UseVisualStyleBackColor = true;
            // 
            // groupBoxXStyle
            // 
            this.groupBoxXStyle.Controls.Add(this.radioButtonXlog);
            this.groupBoxXStyle.Controls.Add(this.radioButtonXlinear);
            this.groupBoxXStyle.Location = new System.Drawing.Point(95, 171);
            this.groupBoxXStyle.Name = "groupBoxXStyle";
            this.groupBoxXStyle.Size = new System.Drawing.Size(112, 80);
            this.groupBoxXStyle.TabIndex = 5;
            this.groupBoxXStyle.TabStop = false;
            // 
            // labelx
            // 
            this.labelx.AutoSize = true;
            this.labelx.Location = new System.Drawing.Point(92, 67);
            this.labelx.Name = "labelx";
            this.labelx.Size = new System.Drawing.Size(44, 13);
            this.labelx.TabIndex = 5;
            this.labelx.Text = "Label x:";
            // 
            // labely
            // 
            this.labely.AutoSize = true;
            this.labely.Location = new System.Drawing.Point(260, 67);
            this.labely.Name = "labely";
            this.labely.Size = new System.Drawing.Size(44, 13);
            this.labely.TabIndex = 6;
            this.labely.Text = "Label y:";
            // 
            // checkBoxGridLines
            // 
            this.checkBoxGridLines.AutoSize = true;
            this.checkBoxGridLines.Checked = true;
            this.checkBoxGridLines.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxGridLines.Location = new System.Drawing.Point(39, 294);
            this.checkBoxGridLines.Name = "checkBoxGridLines";
            this.checkBoxGridLines.Size = new System.Drawing.Size(54, 17);
            this.checkBoxGridLines.TabIndex = 10;
            this.checkBoxGridLines.Text = "Linien";
            this.checkBoxGridLines.UseVisualStyleBackColor = true;
            // 
            // buttonGraphics
            // 
            this.buttonGraphics.Location = new System.Drawing.Point(263, 337);
            this.buttonGraphics.Name = "buttonGraphics";
            this.buttonGraphics.Size = new System.Drawing.Size(130, 23);
            this.buttonGraphics.TabIndex = 20;
            this.buttonGraphics.Text = "in Grafiken...";
            this.buttonGraphics.UseVisualStyleBackColor = true;
            this.buttonGraphics.Click += new System.EventHandler(this.buttonGraphics_Click);
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(143, 64);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(95, 23);
            this.elementHost1.TabIndex = 2;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.textBoxLabelxGreek;
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(311, 64);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(95, 23);
            this.elementHost2.TabIndex = 12;
            this.elementHost2.Text = "elementHost2";
            this.elementHost2.Child = this.textBoxLabelyGreek;
            // 
            // MVFormCosys
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(445, 425);
            this.Controls.Add(this.elementHost2);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.buttonGraphics);
            this.Controls.Add(this.checkBoxGridLines);
            this.Controls.Add(this.labely);
            this.Controls.Add(this.labelx);
            this.Controls.Add(this.groupBoxXStyle);
            this.Controls.Add(this.groupBoxYStyle);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.textBoxYdelta);
            this.Controls.Add(this.labelYdelta);
            this.Controls.Add(this.textBoxYstart);
            this.Controls.Add(this.labelYstart);
            this.Controls.Add(this.textBoxXdelta);
            this.Controls.Add(this.labelXdelta);
            this.Controls.Add(this.textBoxXstart);
            this.Controls.Add(this.labelXstart);
            this.Controls.Add(this.labelGrid);
            this.Controls.Add(this.labelStyle);
            this.Controls.Add(this.textBoxYmax);
            this.Controls.Add(this.labelYmax);
            this.Controls.Add(this.textBoxYmin);
            this.Controls.Add(this.labelYmin);
            this.Controls.Add(this.textBoxXmax);
            this.Controls.Add(this.labelXmax);
            this.Controls.Add(this.textBoxXmin);
            this.Controls.Add(this.labelXmin);
            this.Controls.Add(this.labelRange);
            this.Controls.Add(this.textBoxX0y);
            this.Controls.Add(this.labelX0y);
            this.Controls.Add(this.textBoxX0x);
            this.Controls.Add(this.labelX0x);
            this.Controls.Add(this.labelAxis);
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(461, 464);
            this.MinimumSize = new System.Drawing.Size(461, 464);
            this.Name = "MVFormCosys";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Koordinatensystem";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVCosysForm_KeyDown);
            this.groupBoxYStyle.ResumeLayout(false);
            this.groupBoxYStyle.PerformLayout();
            this.groupBoxXStyle.ResumeLayout(false);
            this.groupBoxXStyle.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelAxis;
        private System.Windows.Forms.Label labelX0x;
        private System.Windows.Forms.TextBox textBoxX0x;
        private System.Windows.Forms.Label labelX0y;
        private System.Windows.Forms.TextBox textBoxX0y;
        private System.Windows.Forms.Label labelRange;
        private System.Windows.Forms.Label labelXmin;
        private System.Windows.Forms.TextBox textBoxXmin;
        private System.Windows.Forms.Label labelXmax;
        private System.Windows.Forms.TextBox textBoxXmax;
        private System.Windows.Forms.Label labelYmin;
        private System.Windows.Forms.TextBox textBoxYmin;
        private System.Windows.Forms.Label labelYmax;
        private System.Windows.Forms.TextBox textBoxYmax;
        private System.Windows.Forms.Label labelStyle;
        private System.Windows.Forms.RadioButton radioButtonXlinear;
        private System.Windows.Forms.RadioButton radioButtonXlog;
        private System.Windows.Forms.RadioButton radioButtonYlinear;
        private System.Windows.Forms.RadioButton radioButtonYlog;
        private System.Windows.Forms.Label labelGrid;
        private System.Windows.Forms.Label labelXstart;
        private System.Windows.Forms.TextBox textBoxXstart;
        private System.Windows.Forms.Label labelXdelta;
        private System.Windows.Forms.TextBox textBoxXdelta;
        private System.Windows.Forms.Label labelYstart;
        private System.Windows.Forms.TextBox textBoxYstart;
        private System.Windows.Forms.Label labelYdelta;
        private System.Windows.Forms.TextBox textBoxYdelta;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.GroupBox groupBoxYStyle;
        private System.Windows.Forms.GroupBox groupBoxXStyle;
        private System.Windows.Forms.Label labelx;
        private System.Windows.Forms.Label labely;
        private System.Windows.Forms.CheckBox checkBoxGridLines;
        private System.Windows.Forms.Button buttonGraphics;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private MVControlTextBoxGreek textBoxLabelyGreek;
        private MVControlTextBoxGreek textBoxLabelxGreek;
        private System.Windows.Forms.CheckBox checkBoxYdB;
    }
}
