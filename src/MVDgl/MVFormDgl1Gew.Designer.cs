namespace MVDgl
{
    partial class MVFormDgl1Gew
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelName = new System.Windows.Forms.Label();
            this.comboBoxName = new System.Windows.Forms.ComboBox();
            this.labelDglFct = new System.Windows.Forms.Label();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.labelVariable = new System.Windows.Forms.Label();
            this.labelXMin = new System.Windows.Forms.Label();
            this.textBox_xmin = new System.Windows.Forms.TextBox();
            this.labelXMax = new System.Windows.Forms.Label();
            this.textBox_xmax = new System.Windows.Forms.TextBox();
            this.labelX0 = new System.Windows.Forms.Label();
            this.textBox_x0 = new System.Windows.Forms.TextBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.checkBoxVisible = new System.Windows.Forms.CheckBox();
            this.buttonCalculator = new System.Windows.Forms.Button();
            this.buttonGraphics = new System.Windows.Forms.Button();
            this.labelFunction = new System.Windows.Forms.Label();
            this.textBox_h = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox_y0 = new System.Windows.Forms.TextBox();
            this.labelY0 = new System.Windows.Forms.Label();
            this.buttonMethods = new System.Windows.Forms.Button();
            this.textBoxSteps = new System.Windows.Forms.TextBox();
            this.labelSteps = new System.Windows.Forms.Label();
            this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
            this.textBoxFunctionYGreek = new MVDgl.MVControlTextBoxGreek();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.textBoxVariableXGreek = new MVDgl.MVControlTextBoxGreek();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.textBoxDglFctGreek = new MVDgl.MVControlTextBoxGreek();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(30, 32);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(38, 13);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Name:";
            // 
            // comboBoxName
            // 
            this.comboBoxName.FormattingEnabled = true;
            this.comboBoxName.Location = new System.Drawing.Point(97, 29);
            this.comboBoxName.MaxLength = 48;
            this.comboBoxName.Name = "comboBoxName";
            this.comboBoxName.Size = new System.Drawing.Size(224, 21);
            this.comboBoxName.TabIndex = 1;
            this.comboBoxName.SelectedIndexChanged += new System.EventHandler(this.comboBoxName_SelectedIndexChanged);
            // 
            // labelDglFct
            // 
            this.labelDglFct.AutoSize = true;
            this.labelDglFct.Location = new System.Drawing.Point(30, 113);
            this.labelDglFct.MaximumSize = new System.Drawing.Size(51, 0);
            this.labelDglFct.Name = "labelDglFct";
            this.labelDglFct.Size = new System.Drawing.Size(48, 13);
            this.labelDglFct.TabIndex = 2;
            this.labelDglFct.Text = "y\'=f(x,y)=";
            // 
            // buttonAdd
            // 
            this.buttonAdd.Location = new System.Drawing.Point(368, 29);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(75, 23);
            this.buttonAdd.TabIndex = 24;
            this.buttonAdd.Text = "setzen";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Location = new System.Drawing.Point(368, 58);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(75, 23);
            this.buttonDelete.TabIndex = 25;
            this.buttonDelete.Text = "löschen";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // labelVariable
            // 
            this.labelVariable.AutoSize = true;
            this.labelVariable.Location = new System.Drawing.Point(30, 248);
            this.labelVariable.Name = "labelVariable";
            this.labelVariable.Size = new System.Drawing.Size(56, 13);
            this.labelVariable.TabIndex = 6;
            this.labelVariable.Text = "Variable x:";
            // 
            // labelXMin
            // 
            this.labelXMin.AutoSize = true;
            this.labelXMin.Location = new System.Drawing.Point(30, 294);
            this.labelXMin.Name = "labelXMin";
            this.labelXMin.Size = new System.Drawing.Size(37, 13);
            this.labelXMin.TabIndex = 8;
            this.labelXMin.Text = "x_min:";
            // 
            // textBox_xmin
            // 
            this.textBox_xmin.Location = new System.Drawing.Point(97, 291);
            this.textBox_xmin.MaxLength = 64;
            this.textBox_xmin.Name = "textBox_xmin";
            this.textBox_xmin.Size = new System.Drawing.Size(108, 20);
            this.textBox_xmin.TabIndex = 9;
            this.textBox_xmin.TextChanged += new System.EventHandler(this.textBoxXMinXMaxHOrX0_TextChanged);
            // 
            // labelXMax
            // 
            this.labelXMax.AutoSize = true;
            this.labelXMax.Location = new System.Drawing.Point(30, 326);
            this.labelXMax.Name = "labelXMax";
            this.labelXMax.Size = new System.Drawing.Size(40, 13);
            this.labelXMax.TabIndex = 10;
            this.labelXMax.Text = "x_max:";
            // 
            // textBox_xmax
            // 
            this.textBox_xmax.Location = new System.Drawing.Point(97, 323);
            this.textBox_xmax.MaxLength = 64;
            this.textBox_xmax.Name = "textBox_xmax";
            this.textBox_xmax.Size = new System.Drawing.Size(108, 20);
            this.textBox_xmax.TabIndex = 11;
            this.textBox_xmax.TextChanged += new System.EventHandler(this.textBoxXMinXMaxHOrX0_TextChanged);
            // 
            // labelX0
            // 
            this.labelX0.AutoSize = true;
            this.labelX0.Location = new System.Drawing.Point(284, 295);
            this.labelX0.Name = "labelX0";
            this.labelX0.Size = new System.Drawing.Size(21, 13);
            this.labelX0.TabIndex = 15;
            this.labelX0.Text = "x0:";
            // 
            // textBox_x0
            // 
            this.textBox_x0.Location = new System.Drawing.Point(320, 291);
            this.textBox_x0.MaxLength = 64;
            this.textBox_x0.Name = "textBox_x0";
            this.textBox_x0.Size = new System.Drawing.Size(108, 20);
            this.textBox_x0.TabIndex = 16;
            this.textBox_x0.TextChanged += new System.EventHandler(this.textBoxXMinXMaxHOrX0_TextChanged);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(50, 466);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(140, 23);
            this.buttonCancel.TabIndex = 26;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(303, 466);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(140, 23);
            this.buttonOk.TabIndex = 27;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // checkBoxVisible
            // 
            this.checkBoxVisible.AutoSize = true;
            this.checkBoxVisible.Checked = true;
            this.checkBoxVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxVisible.Location = new System.Drawing.Point(318, 398);
            this.checkBoxVisible.Name = "checkBoxVisible";
            this.checkBoxVisible.Size = new System.Drawing.Size(56, 17);
            this.checkBoxVisible.TabIndex = 22;
            this.checkBoxVisible.Text = "Visible";
            this.checkBoxVisible.UseVisualStyleBackColor = true;
            // 
            // buttonCalculator
            // 
            this.buttonCalculator.Location = new System.Drawing.Point(353, 242);
            this.buttonCalculator.Name = "buttonCalculator";
            this.buttonCalculator.Size = new System.Drawing.Size(75, 23);
            this.buttonCalculator.TabIndex = 14;
            this.buttonCalculator.Text = "Rechner...";
            this.buttonCalculator.UseVisualStyleBackColor = true;
            this.buttonCalculator.Click += new System.EventHandler(this.buttonCalculator_Click);
            // 
            // buttonGraphics
            // 
            this.buttonGraphics.Location = new System.Drawing.Point(318, 421);
            this.buttonGraphics.Name = "buttonGraphics";
            this.buttonGraphics.Size = new System.Drawing.Size(110, 23);
            this.buttonGraphics.TabIndex = 23;
            this.buttonGraphics.Text = "in Grafiken...";
            this.buttonGraphics.UseVisualStyleBackColor = true;
            this.buttonGraphics.Click += new System.EventHandler(this.buttonGraphics_Click);
            // 
            // labelFunction
            // 
            this.labelFunction.AutoSize = true;
            this.labelFunction.Location = new System.Drawing.Point(30, 215);
            this.labelFunction.Name = "labelFunction";
            this.labelFunction.Size = new System.Drawing.Size(59, 13);
            this.labelFunction.TabIndex = 4;
            this.labelFunction.Text = "Funktion y:";
            // 
            // textBox_h
            // 
            this.textBox_h.Location = new System.Drawing.Point(97, 355);
            this.textBox_h.MaxLength = 64;
            this.textBox_h.Name = "textBox_h";
            this.textBox_h.Size = new System.Drawing.Size(108, 20);
            this.textBox_h.TabIndex = 13;
            this.textBox_h.TextChanged += new System.EventHandler(this.textBoxXMinXMaxHOrX0_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(30, 358);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(16, 13);
            this.label1.TabIndex = 12;
            this.label1.Text = "h:";
            // 
            // textBox_y0
            // 
            this.textBox_y0.Location = new System.Drawing.Point(320, 323);
            this.textBox_y0.MaxLength = 64;
            this.textBox_y0.Name = "textBox_y0";
            this.textBox_y0.Size = new System.Drawing.Size(108, 20);
            this.textBox_y0.TabIndex = 18;
            // 
            // labelY0
            // 
            this.labelY0.AutoSize = true;
            this.labelY0.Location = new System.Drawing.Point(273, 327);
            this.labelY0.Name = "labelY0";
            this.labelY0.Size = new System.Drawing.Size(32, 13);
            this.labelY0.TabIndex = 17;
            this.labelY0.Text = "y(x0):";
            // 
            // buttonMethods
            // 
            this.buttonMethods.Location = new System.Drawing.Point(65, 421);
            this.buttonMethods.Name = "buttonMethods";
            this.buttonMethods.Size = new System.Drawing.Size(110, 23);
            this.buttonMethods.TabIndex = 21;
            this.buttonMethods.Text = "Verfahren...";
            this.buttonMethods.UseVisualStyleBackColor = true;
            this.buttonMethods.Click += new System.EventHandler(this.buttonMethods_Click);
            // 
            // textBoxSteps
            // 
            this.textBoxSteps.Enabled = false;
            this.textBoxSteps.Location = new System.Drawing.Point(320, 355);
            this.textBoxSteps.MaxLength = 64;
            this.textBoxSteps.Name = "textBoxSteps";
            this.textBoxSteps.Size = new System.Drawing.Size(108, 20);
            this.textBoxSteps.TabIndex = 20;
            // 
            // labelSteps
            // 
            this.labelSteps.AutoSize = true;
            this.labelSteps.Location = new System.Drawing.Point(259, 359);
            this.labelSteps.Name = "labelSteps";
            this.labelSteps.Size = new System.Drawing.Size(46, 13);
            this.labelSteps.TabIndex = 19;
            this.labelSteps.Text = "Schritte:";
            // 
            // elementHost3
            // 
            this.elementHost3.Location = new System.Drawing.Point(97, 211);
            this.elementHost3.Name = "elementHost3";
            this.elementHost3.Size = new System.Drawing.Size(148, 23);
            this.elementHost3.TabIndex = 5;
            this.elementHost3.Text = "elementHost3";
            this.elementHost3.Child = this.textBoxFunctionYGreek;
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(97, 244);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(148, 23);
            this.elementHost2.TabIndex = 7;
            this.elementHost2.Text = "elementHost2";
            this.elementHost2.Child = this.textBoxVariableXGreek;
            // 
            // elementHost1
            // 
            this.elementHost1.Font = new System.Drawing.Font("Courier New", 9.75F);
            this.elementHost1.Location = new System.Drawing.Point(97, 108);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(346, 84);
            this.elementHost1.TabIndex = 3;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.textBoxDglFctGreek;
            // 
            // MVFormDgl1Gew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(487, 515);
            this.Controls.Add(this.textBoxSteps);
            this.Controls.Add(this.labelSteps);
            this.Controls.Add(this.buttonMethods);
            this.Controls.Add(this.textBox_y0);
            this.Controls.Add(this.labelY0);
            this.Controls.Add(this.textBox_h);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.elementHost3);
            this.Controls.Add(this.labelFunction);
            this.Controls.Add(this.elementHost2);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.buttonGraphics);
            this.Controls.Add(this.buttonCalculator);
            this.Controls.Add(this.checkBoxVisible);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.textBox_x0);
            this.Controls.Add(this.labelX0);
            this.Controls.Add(this.textBox_xmax);
            this.Controls.Add(this.labelXMax);
            this.Controls.Add(this.textBox_xmin);
            this.Controls.Add(this.labelXMin);
            this.Controls.Add(this.labelVariable);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.labelDglFct);
            this.Controls.Add(this.comboBoxName);
            this.Controls.Add(this.labelName);
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(503, 554);
            this.MinimumSize = new System.Drawing.Size(503, 554);
            this.Name = "MVFormDgl1Gew";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Gewöhnliche Dgl. 1.Ordnung";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVDgl1GewForm_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.ComboBox comboBoxName;
        private System.Windows.Forms.Label labelDglFct;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Label labelVariable;
        private System.Windows.Forms.Label labelXMin;
        private System.Windows.Forms.TextBox textBox_xmin;
        private System.Windows.Forms.Label labelXMax;
        private System.Windows.Forms.TextBox textBox_xmax;
        private System.Windows.Forms.Label labelX0;
        private System.Windows.Forms.TextBox textBox_x0;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.CheckBox checkBoxVisible;
        private System.Windows.Forms.Button buttonCalculator;
        private System.Windows.Forms.Button buttonGraphics;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private MVControlTextBoxGreek textBoxDglFctGreek;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private MVControlTextBoxGreek textBoxVariableXGreek;
        private System.Windows.Forms.Integration.ElementHost elementHost3;
        private MVControlTextBoxGreek textBoxFunctionYGreek;
        private System.Windows.Forms.Label labelFunction;
        private System.Windows.Forms.TextBox textBox_h;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox_y0;
        private System.Windows.Forms.Label labelY0;
        private System.Windows.Forms.Button buttonMethods;
        private System.Windows.Forms.TextBox textBoxSteps;
        private System.Windows.Forms.Label labelSteps;
    }
}
