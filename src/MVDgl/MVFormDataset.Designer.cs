namespace MVDgl
{
    partial class MVFormDataset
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
            this.labelFile = new System.Windows.Forms.Label();
            this.buttonSelect = new System.Windows.Forms.Button();
            this.labelColumnNr = new System.Windows.Forms.Label();
            this.textBoxColumns = new System.Windows.Forms.TextBox();
            this.labelXColumn = new System.Windows.Forms.Label();
            this.textBoxXColumn = new System.Windows.Forms.TextBox();
            this.labelYColumn = new System.Windows.Forms.Label();
            this.textBoxYColumn = new System.Windows.Forms.TextBox();
            this.labelSeparator = new System.Windows.Forms.Label();
            this.textBoxSeparator = new System.Windows.Forms.TextBox();
            this.comboBoxName = new System.Windows.Forms.ComboBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxFilename = new System.Windows.Forms.TextBox();
            this.checkBoxVisible = new System.Windows.Forms.CheckBox();
            this.openFileDialogDataset = new System.Windows.Forms.OpenFileDialog();
            this.buttonGraphics = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelFile
            // 
            this.labelFile.AutoSize = true;
            this.labelFile.Location = new System.Drawing.Point(44, 115);
            this.labelFile.Name = "labelFile";
            this.labelFile.Size = new System.Drawing.Size(35, 13);
            this.labelFile.TabIndex = 3;
            this.labelFile.Text = "Datei:";
            // 
            // buttonSelect
            // 
            this.buttonSelect.Location = new System.Drawing.Point(332, 110);
            this.buttonSelect.Name = "buttonSelect";
            this.buttonSelect.Size = new System.Drawing.Size(75, 23);
            this.buttonSelect.TabIndex = 5;
            this.buttonSelect.Text = "Auswahl";
            this.buttonSelect.UseVisualStyleBackColor = true;
            this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
            // 
            // labelColumnNr
            // 
            this.labelColumnNr.AutoSize = true;
            this.labelColumnNr.Location = new System.Drawing.Point(44, 152);
            this.labelColumnNr.Name = "labelColumnNr";
            this.labelColumnNr.Size = new System.Drawing.Size(108, 13);
            this.labelColumnNr.TabIndex = 6;
            this.labelColumnNr.Text = "gesamte Spaltenzahl:";
            // 
            // textBoxColumns
            // 
            this.textBoxColumns.Location = new System.Drawing.Point(155, 149);
            this.textBoxColumns.MaxLength = 3;
            this.textBoxColumns.Name = "textBoxColumns";
            this.textBoxColumns.Size = new System.Drawing.Size(57, 20);
            this.textBoxColumns.TabIndex = 7;
            // 
            // labelXColumn
            // 
            this.labelXColumn.AutoSize = true;
            this.labelXColumn.Location = new System.Drawing.Point(44, 189);
            this.labelXColumn.Name = "labelXColumn";
            this.labelXColumn.Size = new System.Drawing.Size(63, 13);
            this.labelXColumn.TabIndex = 8;
            this.labelXColumn.Text = "Spalte x( t ):";
            // 
            // textBoxXColumn
            // 
            this.textBoxXColumn.Location = new System.Drawing.Point(155, 186);
            this.textBoxXColumn.MaxLength = 3;
            this.textBoxXColumn.Name = "textBoxXColumn";
            this.textBoxXColumn.Size = new System.Drawing.Size(57, 20);
            this.textBoxXColumn.TabIndex = 9;
            // 
            // labelYColumn
            // 
            this.labelYColumn.AutoSize = true;
            this.labelYColumn.Location = new System.Drawing.Point(44, 226);
            this.labelYColumn.Name = "labelYColumn";
            this.labelYColumn.Size = new System.Drawing.Size(63, 13);
            this.labelYColumn.TabIndex = 10;
            this.labelYColumn.Text = "Spalte y( t ):";
            // 
            // textBoxYColumn
            // 
            this.textBoxYColumn.Location = new System.Drawing.Point(155, 223);
            this.textBoxYColumn.MaxLength = 3;
            this.textBoxYColumn.Name = "textBoxYColumn";
            this.textBoxYColumn.Size = new System.Drawing.Size(57, 20);
            this.textBoxYColumn.TabIndex = 11;
            // 
            // labelSeparator
            // 
            this.labelSeparator.AutoSize = true;
            this.labelSeparator.Location = new System.Drawing.Point(270, 152);
            this.labelSeparator.Name = "labelSeparator";
            this.labelSeparator.Size = new System.Drawing.Size(56, 13);
            this.labelSeparator.TabIndex = 12;
            this.labelSeparator.Text = "Separator:";
            // 
            // textBoxSeparator
            // 
            this.textBoxSeparator.Enabled = false;
            this.textBoxSeparator.Location = new System.Drawing.Point(332, 149);
            this.textBoxSeparator.MaxLength = 16;
            this.textBoxSeparator.Name = "textBoxSeparator";
            this.textBoxSeparator.Size = new System.Drawing.Size(57, 20);
            this.textBoxSeparator.TabIndex = 13;
            // 
            // comboBoxName
            // 
            this.comboBoxName.FormattingEnabled = true;
            this.comboBoxName.Location = new System.Drawing.Point(126, 42);
            this.comboBoxName.MaxLength = 48;
            this.comboBoxName.Name = "comboBoxName";
            this.comboBoxName.Size = new System.Drawing.Size(186, 21);
            this.comboBoxName.TabIndex = 2;
            this.comboBoxName.SelectedIndexChanged += new System.EventHandler(this.comboBoxName_SelectedIndexChanged);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(47, 294);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(150, 23);
            this.buttonCancel.TabIndex = 18;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(257, 294);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(150, 23);
            this.buttonOk.TabIndex = 19;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonAdd
            // 
            this.buttonAdd.Location = new System.Drawing.Point(332, 40);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(75, 23);
            this.buttonAdd.TabIndex = 16;
            this.buttonAdd.Text = "setzen";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.Location = new System.Drawing.Point(332, 69);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(75, 23);
            this.buttonDelete.TabIndex = 17;
            this.buttonDelete.Text = "löschen";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(44, 45);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(38, 13);
            this.labelName.TabIndex = 1;
            this.labelName.Text = "Name:";
            // 
            // textBoxFilename
            // 
            this.textBoxFilename.Location = new System.Drawing.Point(126, 112);
            this.textBoxFilename.MaxLength = 1024;
            this.textBoxFilename.Name = "textBoxFilename";
            this.textBoxFilename.Size = new System.Drawing.Size(186, 20);
            this.textBoxFilename.TabIndex = 4;
            // 
            // checkBoxVisible
            // 
            this.checkBoxVisible.AutoSize = true;
            this.checkBoxVisible.Checked = true;
            this.checkBoxVisible.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxVisible.Location = new System.Drawing.Point(273, 225);
            this.checkBoxVisible.Name = "checkBoxVisible";
            this.checkBoxVisible.Size = new System.Drawing.Size(56, 17);
            this.checkBoxVisible.TabIndex = 14;
            this.checkBoxVisible.Text = "Visible";
            this.checkBoxVisible.UseVisualStyleBackColor = true;
            // 
            // buttonGraphics
            // 
            this.buttonGraphics.Location = new System.Drawing.Point(332, 221);
            this.buttonGraphics.Name = "buttonGraphics";
            this.buttonGraphics.Size = new System.Drawing.Size(75, 23);
            this.buttonGraphics.TabIndex = 15;
            this.buttonGraphics.Text = "in Grafiken...";
            this.buttonGraphics.UseVisualStyleBackColor = true;
            this.buttonGraphics.Click += new System.EventHandler(this.buttonGraphics_Click);
            // 
            // MVFormDataset
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(455, 361);
            this.Controls.Add(this.buttonGraphics);
            this.Controls.Add(this.checkBoxVisible);
            this.Controls.Add(this.textBoxFilename);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.comboBoxName);
            this.Controls.Add(this.textBoxSeparator);
            this.Controls.Add(this.labelSeparator);
            this.Controls.Add(this.textBoxYColumn);
            this.Controls.Add(this.labelYColumn);
            this.Controls.Add(this.textBoxXColumn);
            this.Controls.Add(this.labelXColumn);
            this.Controls.Add(this.textBoxColumns);
            this.Controls.Add(this.labelColumnNr);
            this.Controls.Add(this.buttonSelect);
            this.Controls.Add(this.labelFile);
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(471, 400);
            this.MinimumSize = new System.Drawing.Size(471, 400);
            this.Name = "MVFormDataset";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Definition Datenreihen";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVDatasetForm_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label labelFile;
        private System.Windows.Forms.Button buttonSelect;
        private System.Windows.Forms.Label labelColumnNr;
        private System.Windows.Forms.TextBox textBoxColumns;
        private System.Windows.Forms.Label labelXColumn;
        private System.Windows.Forms.TextBox textBoxXColumn;
        private System.Windows.Forms.Label labelYColumn;
        private System.Windows.Forms.TextBox textBoxYColumn;
        private System.Windows.Forms.Label labelSeparator;
        private System.Windows.Forms.TextBox textBoxSeparator;
        private System.Windows.Forms.ComboBox comboBoxName;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxFilename;
        private System.Windows.Forms.CheckBox checkBoxVisible;
        private System.Windows.Forms.OpenFileDialog openFileDialogDataset;
        private System.Windows.Forms.Button buttonGraphics;
    }
}
