using System.Windows.Forms.Integration;

namespace MVDgl {
    partial class MVFormParameterFunction {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.labelName = new System.Windows.Forms.Label();
            this.comboBoxName = new System.Windows.Forms.ComboBox();
            this.labelFctXt = new System.Windows.Forms.Label();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.labelVariable = new System.Windows.Forms.Label();
            this.labelMin = new System.Windows.Forms.Label();
            this.textBoxMin = new System.Windows.Forms.TextBox();
            this.labelMax = new System.Windows.Forms.Label();
            this.textBoxMax = new System.Windows.Forms.TextBox();
            this.labelSteps = new System.Windows.Forms.Label();
            this.textBoxSteps = new System.Windows.Forms.TextBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.checkBoxVisible = new System.Windows.Forms.CheckBox();
            this.buttonCalculator = new System.Windows.Forms.Button();
            this.buttonGraphics = new System.Windows.Forms.Button();
            this.labelFctYt = new System.Windows.Forms.Label();
            this.groupBoxXStyle = new System.Windows.Forms.GroupBox();
            this.radioButtonTlog = new System.Windows.Forms.RadioButton();
            this.radioButtonTlinear = new System.Windows.Forms.RadioButton();
            this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
            this.textBoxFctYtGreek = new MVDgl.MVControlTextBoxGreek();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.textBoxVariableGreek = new MVDgl.MVControlTextBoxGreek();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.textBoxFctXtGreek = new MVDgl.MVControlTextBoxGreek();
            this.groupBoxXStyle.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(32, 32);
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
            this.comboBoxName.Size = new System.Drawing.Size(185, 21);
            this.comboBoxName.TabIndex = 1;
            this.comboBoxName.SelectedIndexChanged += new System.EventHandler(this.comboBoxName_SelectedIndexChanged);
            // 
            // labelFctXt
            // 
            this.labelFctXt.AutoSize = true;
            this.labelFctXt.Location = new System.Drawing.Point(32, 201);
            this.labelFctXt.Name = "labelFctXt";
            this.labelFctXt.Size = new System.Drawing.Size(36, 13);
            this.labelFctXt.TabIndex = 4;
            this.labelFctXt.Text = "x( t ) =";
            // 
            // buttonAdd
            // 
            this.buttonAdd.Location = new System.Drawing.Point(323, 29);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(93, 23);
            this.buttonAdd.TabIndex = 19;
            this.buttonAdd.Text = "setzen";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Location = new System.Drawing.Point(323, 58);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(93, 23);
            this.buttonDelete.TabIndex = 20;
            this.buttonDelete.Text = "löschen";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // labelVariable
            // 
            this.labelVariable.AutoSize = true;
            this.labelVariable.Location = new System.Drawing.Point(32, 334);
            this.labelVariable.Name = "labelVariable";
            this.labelVariable.Size = new System.Drawing.Size(48, 13);
            this.labelVariable.TabIndex = 6;
            this.labelVariable.Text = "Variable:";
            // 
            // labelMin
            // 
            this.labelMin.AutoSize = true;
            this.labelMin.Location = new System.Drawing.Point(32, 368);
            this.labelMin.Name = "labelMin";
            this.labelMin.Size = new System.Drawing.Size(26, 13);
            this.labelMin.TabIndex = 8;
            this.labelMin.Text = "min:";
            // 
            // textBoxMin
            // 
            this.textBoxMin.Location = new System.Drawing.Point(97, 365);
            this.textBoxMin.MaxLength = 64;
            this.textBoxMin.Name = "textBoxMin";
            this.textBoxMin.Size = new System.Drawing.Size(68, 20);
            this.textBoxMin.TabIndex = 9;
            // 
            // labelMax
            // 
            this.labelMax.AutoSize = true;
            this.labelMax.Location = new System.Drawing.Point(32, 402);
            this.labelMax.Name = "labelMax";
            this.labelMax.Size = new System.Drawing.Size(29, 13);
            this.labelMax.TabIndex = 10;
            this.labelMax.Text = "max:";
            // 
            // textBoxMax
            // 
            this.textBoxMax.Location = new System.Drawing.Point(97, 399);
            this.textBoxMax.MaxLength = 64;
            this.textBoxMax.Name = "textBoxMax";
            this.textBoxMax.Size = new System.Drawing.Size(68, 20);
            this.textBoxMax.TabIndex = 11;
            // 
            // labelSteps
            // 
            this.labelSteps.AutoSize = true;
            this.labelSteps.Location = new System.Drawing.Point(236, 334);
            this.labelSteps.Name = "labelSteps";
            this.labelSteps.Size = new System.Drawing.Size(46, 13);
            this.labelSteps.TabIndex = 12;
            this.labelSteps.Text = "Schritte:";
            // 
            // textBoxSteps
            // 
            this.textBoxSteps.Location = new System.Drawing.Point(297, 331);
            this.textBoxSteps.MaxLength = 64;
            this.textBoxSteps.Name = "textBoxSteps";
            this.textBoxSteps.Size = new System.Drawing.Size(93, 20);
            this.textBoxSteps.TabIndex = 13;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(62, 479);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(130, 23);
            this.buttonCancel.TabIndex = 21;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(277, 479);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(130, 23);
            this.buttonOk.TabIndex = 22;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // checkBoxVisible
            // 
            this.checkBoxVisible.AutoSize = true;
            this.checkBoxVisible.Checked = true;
            this.checkBoxVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxVisible.Location = new System.Drawing.Point(239, 439);
            this.checkBoxVisible.Name = "checkBoxVisible";
            this.checkBoxVisible.Size = new System.Drawing.Size(56, 17);
            this.checkBoxVisible.TabIndex = 17;
            this.checkBoxVisible.Text = "Visible";
            this.checkBoxVisible.UseVisualStyleBackColor = true;
            // 
            // buttonCalculator
            // 
            this.buttonCalculator.Location = new System.Drawing.Point(297, 295);
            this.buttonCalculator.Name = "buttonCalculator";
            this.buttonCalculator.Size = new System.Drawing.Size(93, 23);
            this.buttonCalculator.TabIndex = 12;
            this.buttonCalculator.Text = "Rechner...";
            this.buttonCalculator.UseVisualStyleBackColor = true;
            this.buttonCalculator.Click += new System.EventHandler(this.buttonCalculator_Click);
            // 
            // buttonGraphics
            // 
            this.buttonGraphics.Location = new System.Drawing.Point(297, 435);
            this.buttonGraphics.Name = "buttonGraphics";
            this.buttonGraphics.Size = new System.Drawing.Size(93, 23);
            this.buttonGraphics.TabIndex = 18;
            this.buttonGraphics.Text = "in Grafiken...";
            this.buttonGraphics.UseVisualStyleBackColor = true;
            this.buttonGraphics.Click += new System.EventHandler(this.buttonGraphics_Click);
            // 
            // labelFctYt
            // 
            this.labelFctYt.AutoSize = true;
            this.labelFctYt.Location = new System.Drawing.Point(32, 112);
            this.labelFctYt.Name = "labelFctYt";
            this.labelFctYt.Size = new System.Drawing.Size(36, 13);
            this.labelFctYt.TabIndex = 2;
            this.labelFctYt.Text = "y( t ) =";
            // 
            // groupBoxXStyle
            // 
            this.groupBoxXStyle.Controls.Add(this.radioButtonTlog);
            this.groupBoxXStyle.Controls.Add(this.radioButtonTlinear);
            this.groupBoxXStyle.Location = new System.Drawing.Point(299, 357);
            this.groupBoxXStyle.Name = "groupBoxXStyle";
            this.groupBoxXStyle.Size = new System.Drawing.Size(91, 60);
            this.groupBoxXStyle.TabIndex = 14;
            this.groupBoxXStyle.TabStop = false;
            // 
            // radioButtonTlog
            // 
            this.radioButtonTlog.AutoSize = true;
            this.radioButtonTlog.Location = new System.Drawing.Point(35, 36);
            this.radioButtonTlog.Name = "radioButtonTlog";
            this.radioButtonTlog.Size = new System.Drawing.Size(39, 17);
            this.radioButtonTlog.TabIndex = 16;
            this.radioButtonTlog.Text = "log";
            this.radioButtonTlog.UseVisualStyleBackColor = true;
            // 
            // radioButtonTlinear
            // 
            this.radioButtonTlinear.AutoSize = true;
            this.radioButtonTlinear.Checked = true;
            this.radioButtonTlinear.Location = new System.Drawing.Point(35, 13);
            this.radioButtonTlinear.Name = "radioButtonTlinear";
            this.radioButtonTlinear.Size = new System.Drawing.Size(50, 17);
            this.radioButtonTlinear.TabIndex = 15;
            this.radioButtonTlinear.TabStop = true;
            this.radioButtonTlinear.Text = "linear";
            this.radioButtonTlinear.UseVisualStyleBackColor = true;
            // 
            // elementHost3
            // 
            this.elementHost3.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.elementHost3.Location = new System.Drawing.Point(97, 108);
            this.elementHost3.Name = "elementHost3";
            this.elementHost3.Size = new System.Drawing.Size(319, 70);
            this.elementHost3.TabIndex = 3;
            this.elementHost3.Text = "elementHost3";
            this.elementHost3.Child = this.textBoxFctYtGreek;
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(97, 331);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(108, 23);
            this.elementHost2.TabIndex = 7;
            this.elementHost2.Text = "elementHost2";
            this.elementHost2.Child = this.textBoxVariableGreek;
            // 
            // elementHost1
            // 
            this.elementHost1.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.elementHost1.Location = new System.Drawing.Point(97, 197);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(319, 70);
            this.elementHost1.TabIndex = 5;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.textBoxFctXtGreek;
            // 
            // MVFormParameterFunction
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(464, 536);
            this.Controls.Add(this.groupBoxXStyle);
            this.Controls.Add(this.labelFctYt);
            this.Controls.Add(this.elementHost3);
            this.Controls.Add(this.elementHost2);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.buttonGraphics);
            this.Controls.Add(this.buttonCalculator);
            this.Controls.Add(this.checkBoxVisible);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.textBoxSteps);
            this.Controls.Add(this.labelSteps);
            this.Controls.Add(this.textBoxMax);
            this.Controls.Add(this.labelMax);
            this.Controls.Add(this.textBoxMin);
            this.Controls.Add(this.labelMin);
            this.Controls.Add(this.labelVariable);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.labelFctXt);
            this.Controls.Add(this.comboBoxName);
            this.Controls.Add(this.labelName);
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(480, 575);
            this.MinimumSize = new System.Drawing.Size(480, 575);
            this.Name = "MVFormParameterFunction";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Parameterfunktionen";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFunctionForm_KeyDown);
            this.groupBoxXStyle.ResumeLayout(false);
            this.groupBoxXStyle.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.ComboBox comboBoxName;
		private System.Windows.Forms.Label labelFctXt;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Label labelVariable;
		private System.Windows.Forms.Label labelMin;
		private System.Windows.Forms.TextBox textBoxMin;
		private System.Windows.Forms.Label labelMax;
		private System.Windows.Forms.TextBox textBoxMax;
		private System.Windows.Forms.Label labelSteps;
		private System.Windows.Forms.TextBox textBoxSteps;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.CheckBox checkBoxVisible;
		private System.Windows.Forms.Button buttonCalculator;
		private System.Windows.Forms.Button buttonGraphics;
		private MVControlTextBoxGreek textBoxVariableGreek;
		private MVControlTextBoxGreek textBoxFctXtGreek;
		private ElementHost elementHost1;
		private ElementHost elementHost2;
		private MVControlTextBoxGreek textBoxFctYtGreek;
		private ElementHost elementHost3;
		private System.Windows.Forms.Label labelFctYt;
		private System.Windows.Forms.GroupBox groupBoxXStyle;
		private System.Windows.Forms.RadioButton radioButtonTlog;
		private System.Windows.Forms.RadioButton radioButtonTlinear;
	}
}
