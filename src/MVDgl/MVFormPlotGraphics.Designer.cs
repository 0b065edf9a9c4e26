namespace MVDgl
{
   partial class MVFormPlotGraphics
   {
      private System.ComponentModel.IContainer components = null;

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         this.dataGridView = new System.Windows.Forms.DataGridView();
         this.ColumnCheckBox = new System.Windows.Forms.DataGridViewCheckBoxColumn();
         this.ColumnGraphicsName = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.buttonCancel = new System.Windows.Forms.Button();
         this.buttonOk = new System.Windows.Forms.Button();
         ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
         this.SuspendLayout();
         // 
         // dataGridView
         // 
         this.dataGridView.AllowUserToAddRows = false;
         this.dataGridView.AllowUserToDeleteRows = false;
         this.dataGridView.AllowUserToResizeColumns = false;
         this.dataGridView.AllowUserToResizeRows = false;
         this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
         this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnCheckBox,
            this.ColumnGraphicsName});
         this.dataGridView.Location = new System.Drawing.Point(12, 12);
         this.dataGridView.MultiSelect = false;
         this.dataGridView.Name = "dataGridView";
         this.dataGridView.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.LightSteelBlue;
         this.dataGridView.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
         this.dataGridView.RowTemplate.Height = 19;
         this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
         this.dataGridView.Size = new System.Drawing.Size(360, 330);
         this.dataGridView.TabIndex = 1;
         // 
         // ColumnCheckBox
         // 
         this.ColumnCheckBox.FillWeight = 47.71574F;
         this.ColumnCheckBox.HeaderText = "Anzeige";
         this.ColumnCheckBox.MinimumWidth = 55;
         this.ColumnCheckBox.Name = "ColumnCheckBox";
         this.ColumnCheckBox.Resizable = System.Windows.Forms.DataGridViewTriState.False;
         this.ColumnCheckBox.Width = 76;
         // 
         // ColumnGraphicsName
         // 
         this.ColumnGraphicsName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
         this.ColumnGraphicsName.FillWeight = 152.2843F;
         this.ColumnGraphicsName.HeaderText = "... in Grafik";
         this.ColumnGraphicsName.MaxInputLength = 64;
         this.ColumnGraphicsName.MinimumWidth = 150;
         this.ColumnGraphicsName.Name = "ColumnGraphicsName";
         this.ColumnGraphicsName.ReadOnly = true;
         this.ColumnGraphicsName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
         this.ColumnGraphicsName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
         // 
         // buttonCancel
         // 
         this.buttonCancel.Location = new System.Drawing.Point(50, 367);
         this.buttonCancel.Name = "buttonCancel";
         this.buttonCancel.Size = new System.Drawing.Size(100, 23);
         this.buttonCancel.TabIndex = 2;
         this.buttonCancel.Text = "abbrechen";
         this.buttonCancel.UseVisualStyleBackColor = true;
         this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
         // 
         // buttonOk
         // 
         this.buttonOk.Location = new System.Drawing.Point(230, 367);
         this.buttonOk.Name = "buttonOk";
         this.buttonOk.Size = new System.Drawing.Size(100, 23);
         this.buttonOk.TabIndex = 3;
         this.buttonOk.Text = "ok";
         this.buttonOk.UseVisualStyleBackColor = true;
         this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
         // 
         // MVFormPlotGraphics
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(384, 411);
         this.Controls.Add(this.buttonOk);
         this.Controls.Add(this.buttonCancel);
         this.Controls.Add(this.dataGridView);
         this.KeyPreview = true;
         this.MaximumSize = new System.Drawing.Size(400, 450);
         this.MinimumSize = new System.Drawing.Size(400, 450);
         this.Name = "MVFormPlotGraphics";
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
         this.Text = "Plot in Grafiken";
         this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFormPlotGraphics_KeyDown);
         ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
         this.ResumeLayout(false);
      }

      private System.Windows.Forms.DataGridView dataGridView;
      private System.Windows.Forms.Button buttonCancel;
      private System.Windows.Forms.Button buttonOk;
      private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnCheckBox;
      private System.Windows.Forms.DataGridViewTextBoxColumn ColumnGraphicsName;
   }
}
