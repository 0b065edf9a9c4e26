namespace MVDgl
{
    partial class MVFormLegend
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">true, wenn verwaltete Ressourcen gelöscht werden sollen</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonSet = new System.Windows.Forms.Button();
            this.comboBoxName = new System.Windows.Forms.ComboBox();
            this.labelText = new System.Windows.Forms.Label();
            this.labelPlot = new System.Windows.Forms.Label();
            this.labelActive = new System.Windows.Forms.Label();
            this.checkBoxActive = new System.Windows.Forms.CheckBox();
            this.textBoxPosition = new System.Windows.Forms.TextBox();
            this.labelPosition = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.textBoxTextGreek = new MVControlTextBoxGreek();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.buttonGraphics = new System.Windows.Forms.Button();
            this.checkBoxFrame = new System.Windows.Forms.CheckBox();
            this.labelVisible = new System.Windows.Forms.Label();
            this.labelFrame = new System.Windows.Forms.Label();
            this.checkBoxLegendVisible = new System.Windows.Forms.CheckBox();
            this.comboBoxMethod = new System.Windows.Forms.ComboBox();
            this.labelMethod = new System.Windows.Forms.Label();
            this.labelAddFctType = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(298, 349);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(160, 23);
            this.buttonOk.TabIndex = 20;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(67, 349);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(160, 23);
            this.buttonCancel.TabIndex = 19;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonSet
            // 
            this.buttonSet.Location = new System.Drawing.Point(396, 124);
            this.buttonSet.Name = "buttonSet";
            this.buttonSet.Size = new System.Drawing.Size(75, 21);
            this.buttonSet.TabIndex = 18;
            this.buttonSet.Text = "setzen";
            this.buttonSet.UseVisualStyleBackColor = true;
            this.buttonSet.Click += new System.EventHandler(this.buttonSet_Click);
            // 
            // comboBoxName
            // 
            this.comboBoxName.FormattingEnabled = true;
            this.comboBoxName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.comboBoxName.Location = new System.Drawing.Point(151, 124);
            this.comboBoxName.MaxLength = 48;
            this.comboBoxName.Name = "comboBoxName";
            this.comboBoxName.Size = new System.Drawing.Size(198, 21);
            this.comboBoxName.TabIndex = 8;
            this.comboBoxName.SelectedIndexChanged += new System.EventHandler(this.comboBoxName_SelectedIndexChanged);
            // 
            // labelText
            // 
            this.labelText.AutoSize = true;
            this.labelText.Location = new System.Drawing.Point(9, 58);
            this.labelText.Name = "labelText";
            this.labelText.Size = new System.Drawing.Size(31, 13);
            this.labelText.TabIndex = 14;
            this.labelText.Text = "Text:";
            // 
            // labelPlot
            // 
            this.labelPlot.AutoSize = true;
            this.labelPlot.Location = new System.Drawing.Point(58, 127);
            this.labelPlot.Name = "labelPlot";
            this.labelPlot.Size = new System.Drawing.Size(28, 13);
            this.labelPlot.TabIndex = 7;
            this.labelPlot.Text = "Plot:";
            // 
            // labelActive
            // 
            this.labelActive.AutoSize = true;
            this.labelActive.Location = new System.Drawing.Point(9, 28);
            this.labelActive.Name = "labelActive";
            this.labelActive.Size = new System.Drawing.Size(33, 13);
            this.labelActive.TabIndex = 12;
            this.labelActive.Text = "aktiv:";
            // 
            // checkBoxActive
            // 
            this.checkBoxActive.AutoSize = true;
            this.checkBoxActive.Location = new System.Drawing.Point(102, 28);
            this.checkBoxActive.Name = "checkBoxActive";
            this.checkBoxActive.Size = new System.Drawing.Size(15, 14);
            this.checkBoxActive.TabIndex = 13;
            this.checkBoxActive.UseVisualStyleBackColor = true;
            // 
            // textBoxPosition
            // 
            this.textBoxPosition.Location = new System.Drawing.Point(102, 85);
            this.textBoxPosition.MaxLength = 3;
            this.textBoxPosition.Name = "textBoxPosition";
            this.textBoxPosition.Size = new System.Drawing.Size(58, 20);
            this.textBoxPosition.TabIndex = 17;
            // 
            // labelPosition
            // 
            this.labelPosition.AutoSize = true;
            this.labelPosition.Location = new System.Drawing.Point(9, 88);
            this.labelPosition.Name = "labelPosition";
            this.labelPosition.Size = new System.Drawing.Size(47, 13);
            this.labelPosition.TabIndex = 16;
            this.labelPosition.Text = "Position:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.elementHost1);
            this.groupBox1.Controls.Add(this.labelActive);
            this.groupBox1.Controls.Add(this.labelText);
            this.groupBox1.Controls.Add(this.checkBoxActive);
            this.groupBox1.Controls.Add(this.labelPosition);
            this.groupBox1.Controls.Add(this.textBoxPosition);
            this.groupBox1.Location = new System.Drawing.Point(51, 197);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(322, 127);
            this.groupBox1.TabIndex = 11;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Legendeneintrag";
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(102, 52);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(172, 23);
            this.elementHost1.TabIndex = 15;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.textBoxTextGreek;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.buttonGraphics);
            this.groupBox2.Controls.Add(this.checkBoxFrame);
            this.groupBox2.Controls.Add(this.labelVisible);
            this.groupBox2.Controls.Add(this.labelFrame);
            this.groupBox2.Controls.Add(this.checkBoxLegendVisible);
            this.groupBox2.Location = new System.Drawing.Point(51, 9);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(322, 91);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Allgemein";
            // 
            // buttonGraphics
            // 
            this.buttonGraphics.Location = new System.Drawing.Point(168, 22);
            this.buttonGraphics.Name = "buttonGraphics";
            this.buttonGraphics.Size = new System.Drawing.Size(130, 23);
            this.buttonGraphics.TabIndex = 4;
            this.buttonGraphics.Text = "in Grafiken...";
            this.buttonGraphics.UseVisualStyleBackColor = true;
            this.buttonGraphics.Click += new System.EventHandler(this.buttonGraphics_Click);
            // 
            // checkBoxFrame
            // 
            this.checkBoxFrame.AutoSize = true;
            this.checkBoxFrame.Location = new System.Drawing.Point(102, 57);
            this.checkBoxFrame.Name = "checkBoxFrame";
            this.checkBoxFrame.Size = new System.Drawing.Size(15, 14);
            this.checkBoxFrame.TabIndex = 6;
            this.checkBoxFrame.UseVisualStyleBackColor = true;
            // 
            // labelVisible
            // 
            this.labelVisible.AutoSize = true;
            this.labelVisible.Location = new System.Drawing.Point(9, 27);
            this.labelVisible.Name = "labelVisible";
            this.labelVisible.Size = new System.Drawing.Size(92, 13);
            this.labelVisible.TabIndex = 2;
            this.labelVisible.Text = "Legende sichtbar:";
            // 
            // labelFrame
            // 
            this.labelFrame.AutoSize = true;
            this.labelFrame.Location = new System.Drawing.Point(9, 57);
            this.labelFrame.Name = "labelFrame";
            this.labelFrame.Size = new System.Drawing.Size(50, 13);
            this.labelFrame.TabIndex = 5;
            this.labelFrame.Text = "Rahmen:";
            // 
            // checkBoxLegendVisible
            // 
            this.checkBoxLegendVisible.AutoSize = true;
            this.checkBoxLegendVisible.Location = new System.Drawing.Point(102, 28);
            this.checkBoxLegendVisible.Name = "checkBoxLegendVisible";
            this.checkBoxLegendVisible.Size = new System.Drawing.Size(15, 14);
            this.checkBoxLegendVisible.TabIndex = 3;
            this.checkBoxLegendVisible.UseVisualStyleBackColor = true;
            // 
            // comboBoxMethod
            // 
            this.comboBoxMethod.FormattingEnabled = true;
            this.comboBoxMethod.Location = new System.Drawing.Point(210, 160);
            this.comboBoxMethod.MaxLength = 48;
            this.comboBoxMethod.Name = "comboBoxMethod";
            this.comboBoxMethod.Size = new System.Drawing.Size(139, 21);
            this.comboBoxMethod.TabIndex = 10;
            this.comboBoxMethod.SelectedIndexChanged += new System.EventHandler(this.comboBoxMethod_SelectedIndexChanged);
            // 
            // labelMethod
            // 
            this.labelMethod.AutoSize = true;
            this.labelMethod.Location = new System.Drawing.Point(148, 163);
            this.labelMethod.Name = "labelMethod";
            this.labelMethod.Size = new System.Drawing.Size(56, 13);
            this.labelMethod.TabIndex = 9;
            this.labelMethod.Text = "Verfahren:";
            // 
            // labelAddFctType
            // 
            this.labelAddFctType.AutoSize = true;
            this.labelAddFctType.Location = new System.Drawing.Point(366, 163);
            this.labelAddFctType.Name = "labelAddFctType";
            this.labelAddFctType.Size = new System.Drawing.Size(67, 13);
            this.labelAddFctType.TabIndex = 21;
            this.labelAddFctType.Text = "addFct-Type";
            // 
            // MVFormLegend
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(529, 401);
            this.Controls.Add(this.labelAddFctType);
            this.Controls.Add(this.comboBoxMethod);
            this.Controls.Add(this.labelMethod);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonSet);
            this.Controls.Add(this.comboBoxName);
            this.Controls.Add(this.labelPlot);
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(545, 440);
            this.MinimumSize = new System.Drawing.Size(545, 440);
            this.Name = "MVFormLegend";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Legende";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVLegendForm_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonSet;
        private System.Windows.Forms.ComboBox comboBoxName;
        private System.Windows.Forms.Label labelText;
        private System.Windows.Forms.Label labelPlot;
        private System.Windows.Forms.Label labelActive;
        private System.Windows.Forms.CheckBox checkBoxActive;
        private System.Windows.Forms.TextBox textBoxPosition;
        private System.Windows.Forms.Label labelPosition;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button buttonGraphics;
        private System.Windows.Forms.CheckBox checkBoxFrame;
        private System.Windows.Forms.Label labelVisible;
        private System.Windows.Forms.Label labelFrame;
        private System.Windows.Forms.CheckBox checkBoxLegendVisible;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private MVControlTextBoxGreek textBoxTextGreek;
        private System.Windows.Forms.ComboBox comboBoxMethod;
        private System.Windows.Forms.Label labelMethod;
        private System.Windows.Forms.Label labelAddFctType;
    }
}
