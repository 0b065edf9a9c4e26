/*
 * A user control that pairs a text box with a Greek-symbol drop-down docked on its right, and
 * inserts the chosen symbol at the text box caret. The drop-down list is built from the MCAnalysis
 * Greek symbol array, in the order chosen through mvGreekLetterOrder, whose setter clears and
 * refills it. Width, Height, Size and Visible hide the base members so the two inner controls
 * resize and show together, and Height switches the text box between single-line and multiline.
 * These hiding members only run when called through an MVTextBoxGreek reference, not through a
 * Control reference. Both the double-click and the selection-change events go through
 * transferGreekSymbol, and errors are shown by a shared message helper.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace MVDgl {
    /// <summary>
    /// Class implementing a simple textbox with a paired greek symbol combo box
    /// alpha, beta, etc. directly to the right
    /// </summary>
    public class MVTextBoxGreek : UserControl {
        /// <summary>
        /// Decides whether small or capital letters come first in the drop-down list.
        /// </summary>
        public enum MVGreekLetterOrder { smallFirst, capitalFirst };
        /// <summary>
        /// The Height setter treats exactly this value as a request for a single-line box.
        /// </summary>
        public const int Const_defaultSingleLineHeight = 21;
        /// <summary>
        /// The inner text box is given this height whenever the control is in single-line mode.
        /// </summary>
        const int Const_onlyPossibleSingleLineHeight = 20;
        const int Const_TextBoxMinWidth = 20;
        MVGreekLetterOrder _mvGreekLetterOrder;

        private IContainer components = null;
        public ComboBox comboBoxGreekSymbol;
        public TextBox textBox;

        public new int Width {
            get {
                return base.Width;
            }
            set {
                // Leaves at least 20 px for the text box; with a 32 px combo, a request of 40
                // becomes 52, and the text box is then sized to end where the docked combo begins.
                base.Width = Math.Max(value, comboBoxGreekSymbol.Width + Const_TextBoxMinWidth);
                textBox.Width = comboBoxGreekSymbol.Left;
            }
        }
        // new stuff 220210 to keep boxes together in dynamic resize
        public new int Height {
            get {
                return base.Height;
            }
            set {
                // Values below 1.5 times the combo height collapse to the combo height; with a 21
                // px combo, 30 becomes 21 while 32 is kept.
                int heightAdjusted = value < 1.5 * comboBoxGreekSymbol.Height ? comboBoxGreekSymbol.Height : value;
                // Only the exact value 21 takes the single-line path; 25 is still made multiline
                // even though it is collapsed to the combo height.
                if (value == Const_defaultSingleLineHeight) {
                    base.Height = heightAdjusted + 2;
                    textBox.Multiline = false;        // must set multi line false for single line boxes
                    textBox.Height = Const_onlyPossibleSingleLineHeight;
                } else {
                    base.Height = heightAdjusted;
                    textBox.Multiline = true;        // multi line for taller boxes
                    textBox.Height = heightAdjusted - 2;
                }
            }
        }
        public new Size Size {
            get {
                return base.Size;
            }
            set {
                // Width and Height are applied again through the hiding setters, so their clamping
                // and multiline switch also apply and the final size can differ from the value.
                base.Size = value;
                Width = value.Width;
                Height = value.Height;
            }
        }
        /// <summary>
        /// Reads and writes the inner text box, not the control's own Text.
        /// </summary>
        public new String Text {
            get {
                return textBox.Text;
            }
            set {
                textBox.Text = value;
            }
        }
        [Category("MVUserControlProperty")]
        public MVGreekLetterOrder mvGreekLetterOrder {
            get {
                return _mvGreekLetterOrder;
            }
            set {
                // The list is always cleared and rebuilt, even for an unchanged value, so entries
                // are never duplicated but the current selection is lost.
                comboBoxGreekSymbol.Items.Clear();      // clear making way for rehashing
                if (value == MVGreekLetterOrder.smallFirst) {
                    fillGreek(MCAnalysis.MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);  // fill the combo box with small greek
                    fillGreek(MCAnalysis.MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);   // fill the combo box with capital greek
                } else if (value == MVGreekLetterOrder.capitalFirst) {
                    fillGreek(MCAnalysis.MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);  // fill the combo box with capital greek
                    fillGreek(MCAnalysis.MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);   // fill the combo box with small greek
                }
                _mvGreekLetterOrder = value;
            }
        }
        [Category("MVUserControlProperty")]
        public bool IsReadOnly {
            get {
                return textBox.ReadOnly;
            }
            set {
                textBox.ReadOnly = value;
                // A read-only box also disables the combo, so no symbol can be inserted.
                comboBoxGreekSymbol.Enabled = !value;
            }
        }

        [Category("MVUserControlProperty")]
        public int MaxLength {
            get {
                return textBox.MaxLength;
            }
            set {
                textBox.MaxLength = value;
            }
        }
        [Category("MVUserControlProperty")]
        public bool WordWrap {
            get {
                return textBox.WordWrap;
            }
            set {
                textBox.WordWrap = value;
            }
        }
        [Category("MVUserControlProperty")]
        public ScrollBars ScrollBars {
            get {
                return textBox.ScrollBars;
            }
            set {
                textBox.ScrollBars = value;
            }
        }
        [Category("MVUserControlProperty")]
        public new bool Visible {
            get {
                return base.Visible;
            }
            set {
                base.Visible = value;
                textBox.Visible = value;
                comboBoxGreekSymbol.Visible = value;
            }
        }
        [Category("MVUserControlProperty")]
        public bool AcceptsReturn {
            get {
                return textBox.AcceptsReturn;
            }
            set {
                textBox.AcceptsReturn = value;
            }
        }
        [Category("MVUserControlProperty")]
        public bool AcceptsTab {
            get {
                return textBox.AcceptsTab;
            }
            set {
                textBox.AcceptsTab = value;
            }
        }
        public MVTextBoxGreek() {
            InitializeComponent();
        }
        void showStdExceptionMessage(Exception exc, String msgFirst = "") {
            // Passes the exception and the optional leading text on to the shared helper.
            MVVarious.showStdExceptionMessage(exc, msgFirst);
        }

        // sets the font and layout used for formula boxes
        public void setStyleToFormulaBox() {
            this.Font = new Font("Courier New", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            comboBoxGreekSymbol.DropDownWidth = 155;    // set the expandable (drop down) width of the Greek box
            // Only boxes taller than 42 px get vertical scrolling, word wrap and a single border;
            // the check uses Height at call time, so size the box before calling this.
            if (Height > Const_defaultSingleLineHeight+21) {             // adjust scroll bars vertically if box absorbs an extra line
                ScrollBars = ScrollBars.Vertical;
                WordWrap = true;
                this.textBox.BorderStyle = BorderStyle.FixedSingle;
            }
        }
        // add the greek strings to the combobox
        public void fillGreek(MCAnalysis.MCExpression.MCGreekSymbolLetter.MCGreekLetterType letterType) {
            // Appends matching entries in array order and does not clear the list first, so
            // callers clear it themselves.
            foreach (MCAnalysis.MCExpression.MCGreekSymbolLetter mcGreek in MCAnalysis.MCExpression.mcGreekSymbolArray) {
                if (mcGreek.mcGreekLetterType == letterType) {
                    comboBoxGreekSymbol.Items.Add(mcGreek.getEntryString());
                }
            }
        }
        // take selected Greek string and transfer result to formula textBox
        private void transferGreekSymbol() {
            if (comboBoxGreekSymbol.SelectedItem != null) {
                // A MaxLength of 0 means no limit; with MaxLength 10 and 10 characters already
                // typed, nothing is inserted.
                if ((textBox.Text.Length < textBox.MaxLength) || (textBox.MaxLength == 0)) {
                    // The displayed entry string is turned back into the bare symbol before
                    // insertion.
                    String greekEntryStringSelected = MCAnalysis.MCExpression.MCGreekSymbolLetter.getSymbolFromEntryString(comboBoxGreekSymbol.SelectedItem.ToString());       // avoids Unicode conversion errors

                    // place the symbol in the formula box
                    textBox.SelectedText = greekEntryStringSelected;
                }
            }
        }
        /// <summary>
        /// A double-click lets the user insert the same symbol again, which a selection-change
        /// event alone would not allow.
        /// </summary>
        private void comboBoxGreekSymbol_MouseDoubleClick(object sender, MouseEventArgs e) {
            try {
                transferGreekSymbol();
            } catch (Exception exc) {
                showStdExceptionMessage(exc);
            }
        }
        // use event catching for both mouse double click and key versions, this one for key versions
        private void comboBoxGreekSymbol_SelectedValueChanged(object sender, EventArgs e) {
            // Any change of selection, by key or by mouse, inserts the symbol at once.
            try {
                transferGreekSymbol();

            } catch (Exception exc) {
                showStdExceptionMessage(exc);
            }

        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds both children and wires their events; the final Size assignment goes through this
        /// class's own Size setter, so the 132 px width is kept and a height of 21 puts the text
        /// box in single-line mode at 20 px, with the control two pixels taller than the combo.
        /// </summary>
        private void InitializeComponent() {
            this.textBox = new TextBox();
            this.comboBoxGreekSymbol = new ComboBox();
            this.SuspendLayout();
            // 
            // textBox
            // 
            this.textBox.Location = new Point(0, 1);
            this.textBox.Margin = new Padding(0);
            this.textBox.Multiline = true;
            this.textBox.Name = "textBox";
            this.textBox.Size = new Size(100, Const_defaultSingleLineHeight);
            this.textBox.TabIndex = 0;
            this.textBox.WordWrap = false;
            // 
            // comboBoxGreekSymbol
            // 
            this.comboBoxGreekSymbol.BackColor = SystemColors.Control;
            this.comboBoxGreekSymbol.Dock = DockStyle.Right;
            this.comboBoxGreekSymbol.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxGreekSymbol.DropDownWidth = 95;
            this.comboBoxGreekSymbol.Location = new Point(100, 0);
            this.comboBoxGreekSymbol.Margin = new Padding(0);
            this.comboBoxGreekSymbol.Name = "comboBoxGreekSymbol";
            this.comboBoxGreekSymbol.RightToLeft = RightToLeft.No;
            this.comboBoxGreekSymbol.Size = new Size(32, Const_defaultSingleLineHeight);
            this.comboBoxGreekSymbol.TabIndex = 1;
            this.comboBoxGreekSymbol.SelectedValueChanged += new EventHandler(this.comboBoxGreekSymbol_SelectedValueChanged);
            this.comboBoxGreekSymbol.MouseDoubleClick += new MouseEventHandler(this.comboBoxGreekSymbol_MouseDoubleClick);
            // 
            // MVTextBoxGreek
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.comboBoxGreekSymbol);
            this.Controls.Add(this.textBox);
            this.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.ImeMode = ImeMode.NoControl;
            this.Margin = new Padding(0);
            this.Name = "MVTextBoxGreek";
            this.Size = new Size(132, Const_defaultSingleLineHeight);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
