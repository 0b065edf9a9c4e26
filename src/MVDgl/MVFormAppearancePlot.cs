/*
 * Dialog for editing the drawing style of one plot: its colour, dash style, curve style and line
 * width. The constructor takes a one-element plot array and works on a copy of that plot. Picking
 * the plot name fills the method box with the plot's methods or system functions, then a separator
 * row and its drawable addFcts. Each method pick loads that entry's pen into the style controls.
 * "setzen" writes the controls into the selected pen of the copy. "ok" puts the copy back into the
 * caller's array and returns OK only if some pen changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using SelvaVel;

namespace MVDgl {
	public class MVFormAppearancePlot : Form { // public, wegen 'required form' siehe MVPlotDragDropTarget
		/// <summary>
		/// These three lists are shared with MVFormAppearance. The colour, style and curve boxes
		/// are filled in the same order, so a box's SelectedIndex is also an index into its list.
		/// </summary>
		private static readonly string[] plotColors = MVFormAppearance.plotColors;
		private static readonly MVFormAppearance.MVComboDashStyle[] plotStyle = MVFormAppearance.plotStyle;
		private static readonly MVFormAppearance.MVComboCurveStyle[] plotCurve = MVFormAppearance.plotCurve;

		private readonly MVModel pOrgModel;
		private readonly MVSinglePlot localPlot;

		/// <summary>
		/// The caller's array. Its only slot is replaced by localPlot when "ok" is pressed.
		/// </summary>
		private readonly MVSinglePlot[] org_mvSp_Array;
		/// <summary>
		/// Drawable addFcts in the order they appear below the separator in comboBoxMethod. Entry k
		/// sits at method-box index separatorIndex + 1 + k.
		/// </summary>
		private readonly List<MVAddDglFct> localAddFctList;
		/// <summary>
		/// Equals the number of real methods or functions, which is also the method-box index of
		/// the separator row. It is -1 while the box is being rebuilt.
		/// </summary>
		private int separatorIndex;

		/// <summary>
		/// Evaluates the width text using the model's scalar list.
		/// </summary>
		private readonly MCExpressionEval mcExpressionEval;
		/// <summary>
		/// Becomes true only when "setzen" actually changes a pen. It decides whether "ok" returns
		/// DialogResult.OK.
		/// </summary>
		private bool dialogDataChanged;

		/// <summary>
		/// Inclusive bounds checked by validationCheck.
		/// </summary>
		private const float MIN_LINEWIDTH = 0;
		private const float MAX_LINEWIDTH = 25;


		#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components;
		private Label labelPlot;
		private Label labelColor;
		private Label labelStyle;
		private Label labelCurve;
		private Label labelWidth;
		private ComboBox comboBoxName;
		private ComboBox comboBoxColor;
		private ComboBox comboBoxStyle;
		private ComboBox comboBoxCurve;
		private TextBox textBoxWidth;
		private Button buttonSet;
		private Button buttonCancel;
		private Button buttonOk;
		private Label labelMethod;
		private ComboBox comboBoxMethod;
		private Label labelAddFctType;
		/// <summary>
		/// Throws unless exactly one plot is passed. addFctName, when not empty, preselects that
		/// addFct in the method box.
		/// </summary>
		public MVFormAppearancePlot(object sender, MVModel pOM, MVSinglePlot[] pOSP_Array, string addFctName) {
			this.InitializeComponent();
			this.Icon = new System.Drawing.Icon(this.GetType(), "MVDgl_Icon17.ico");
			this.comboBoxName.MaxLength = 48; // Anzahl Zeichen des Plot-Namens

			// Deklarationen
			this.pOrgModel = pOM;
			if (pOSP_Array == null || pOSP_Array.Length != 1) {
				throw new Exception("Interner Fehler in den Übergabeparametern: [Array" + (pOSP_Array == null ? "=null" : (".Length=" + pOSP_Array.Length) + "!=1") + "]!");
			}
			this.org_mvSp_Array = pOSP_Array;
			// All edits go to this copy. The caller's plot is untouched until buttonOk_Click
			// stores the copy into the array.
			this.localPlot			= this.org_mvSp_Array[0].getCopy(); // eine Kopie auf der der Dialog arbeitet, ansonsten müsste man hierzu immer original Plot übergeben
			this.localAddFctList	= new List<MVAddDglFct>();
			this.separatorIndex		= -1; // !!!
			this.mcExpressionEval	= new MCExpressionEval(this.pOrgModel.mcScalarList, null, null);
			this.dialogDataChanged = false;

			for (int i = 0; i < plotColors.Length; i++) { // pOrgModel.iColor - bewusst alle Farben verfügbar - auch wenn nicht gezeichnet
				this.comboBoxColor.Items.Add(plotColors[i]);
			}

			for (int i = 0; i < plotStyle.Length; i++) { // DashStyle
				this.comboBoxStyle.Items.Add(plotStyle[i].name);
			}
			for (int i = 0; i < plotCurve.Length; i++) { // CurveStyle
				this.comboBoxCurve.Items.Add(plotCurve[i].name);
			}
			
			this.labelAddFctType.Text = string.Empty;
			this.updateComboBoxName(); // setzt den Inhalt der ComboBox 'Name' auf den Namen des aktuellen localPlot
			// Must follow updateComboBoxName. Selecting index 0 fires
			// comboBoxName_SelectedIndexChanged, which builds the method box and sets
			// separatorIndex that the loop below relies on.
			this.comboBoxName.SelectedIndex = 0;

			if (this.localPlot.isDglGew() && addFctName.Length > 0) {
				// Only entries after the separator are searched. An entry is found by the same
				// label text getAddFctMethodBoxString produced when the box was filled.
				for (int i = this.separatorIndex + 1; i < this.comboBoxMethod.Items.Count; i++) {
					if (string.Compare(this.comboBoxMethod.Items[i].ToString(), this.getAddFctMethodBoxString(this.localPlot, addFctName)) == 0) {
						this.comboBoxMethod.SelectedIndex = i; // löst ComboBox_SelectedIndexChanged() aus, damit bekommt man auch das aktuellen methodenPen (bzw. addFct) angezeigt
						return;
					}
				}
			}
		}
		/// <summary>
		/// The name box only ever holds the one plot being edited.
		/// </summary>
		private void updateComboBoxName() {
			this.comboBoxName.Items.Clear();
			this.comboBoxName.Items.Add(this.localPlot.name);
		}
		/// <summary>
		/// Finds each pen value in the shared lists by value, not by index; if several entries
		/// match, the last one wins. A value with no match leaves item at -1, which clears that
		/// box's selection. A null pen leaves every control unchanged.
		/// </summary>
		private void fillData(MVPen mvPen) {
			// MVPen und die ComboBox's des Dialoges besitzen jeweils unterschiedliche Indizes - daher nur Namen vergleichen!
			if (mvPen == null) {
				return;
			}

			int i;
			int item = -1, itemDS = -1, itemCS = -1;

			// interner color-name passend zur Werten aus plotColors suchen
			i = 0;
			for (; i < plotColors.Length; i++) {
				if (string.Compare(plotColors[i], mvPen.color) == 0) {
					item = i;
				}
			}
			// interner DashStyle-Wert passend zur Werten aus plotStyle suchen
			i = 0;
			for(; i < plotStyle.Length; i++) {
				if (plotStyle[i].dashStyle == mvPen.dashStyle) {
					itemDS = i;
				}
			}

			// interner CurveStyle-Wert passend zur Werten aus plotCurve suchen
			i = 0;
			for (; i < plotCurve.Length; i++) {
				if (plotCurve[i].curveStyle == mvPen.curveStyle) {
					itemCS = i;
				}
			}

			// selektierter Zeichenstil innerhalb der Eingabebox ausgeben:
			this.comboBoxColor.SelectedIndex	= item;
			this.comboBoxStyle.SelectedIndex	= itemDS;
			this.comboBoxCurve.SelectedIndex	= itemCS;
			// Formats the width with the configured culture so it reads back the same way on
			// parse.
			this.textBoxWidth.Text				= mvPen.width.ToString(MCOptions.getMainOptionElement().cultureProvider);
		}
		/// <summary>
		/// Assumes validationCheck has passed. A box with SelectedIndex -1 would make the list
		/// access throw, and buttonSet_Click turns that exception into an error message.
		/// </summary>
		private MVPen getDataItem(out string rc_Str) {
			MVPen mvPen = new MVPen();
			string okStr = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\n";
			double tmp_d;
			rc_Str = string.Empty;

			// Farbe
			mvPen.color = plotColors[this.comboBoxColor.SelectedIndex];

			// Stile
			mvPen.dashStyle  = plotStyle[this.comboBoxStyle.SelectedIndex].dashStyle;
			mvPen.curveStyle = plotCurve[this.comboBoxCurve.SelectedIndex].curveStyle;

			// Breite
			MVExpression.getDoubleFromStringWithErrorCode(this.textBoxWidth.Text, out tmp_d, this.mcExpressionEval);
			mvPen.width = (float)tmp_d;

			if (rc_Str.Length > 0) {
				rc_Str = okStr + rc_Str;
			}
			return mvPen;
		}
		/// <summary>
		/// Collects every problem into one message rather than stopping at the first. It returns
		/// true only when the message is empty.
		/// </summary>
		private bool validationCheck(out string rc_Str) {
			rc_Str = string.Empty;

			// Farben
			if (this.comboBoxColor.SelectedIndex < 0) {
				rc_Str += "- Keine gültige Farbe!\r\n";
			}

			// Stile
			if (this.comboBoxStyle.SelectedIndex < 0) {
				rc_Str += "- Kein gültiger Stil!\r\n";
			}
			if (this.comboBoxCurve.SelectedIndex < 0) {
				rc_Str += "- Kein gültiger Kurventyp!\r\n";
			}

			// Breite
			float fval;
			MVExpression.RCDouble valRC;
			if ((valRC = MVExpression.getDoubleFromStringWithErrorCode(this.textBoxWidth.Text, out double dval, this.mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR) {
				rc_Str += "- Formatfehler bei der Breite! \t- ErrorCode [" + valRC + "]\r\n";
			}
			fval = (float)dval;
			// Both bounds are inclusive. A width of 0 or 25 passes, while 25.5 or -1 fails.
			if (fval < MIN_LINEWIDTH || fval > MAX_LINEWIDTH) {
				rc_Str += "- Breite nicht im gültigen Bereich [" + MIN_LINEWIDTH + ", " + MAX_LINEWIDTH + "]!\r\n";
			}

			return rc_Str.Length == 0;
		}
		/// <summary>
		/// Adds " (AddFct)" only when an addFct has the same name as a real method or function.
		/// This keeps the two entries apart in the method box. Any other name is returned as is.
		/// </summary>
		private string getAddFctMethodBoxString(MVSinglePlot pt, string addFctName) {
			if (pt.isDglSysGew()) {
				foreach (MVDglSysGew.MVDglSysFct mvSgewFct in ((MVDglSysGew)pt).mvDglSysFctList) {
					if (string.Compare(mvSgewFct.name, addFctName) == 0) {
						return (addFctName + " (AddFct)");
					}
				}
			} else if (pt.isDglGew()) {
				foreach (MVDglMethod mvDglMethod in ((MVDglGew)pt).mvMethodList) {
					if (string.Compare(mvDglMethod.typeName, addFctName) == 0) {
						return (addFctName + " (AddFct)");
					}
				}
			}
			return addFctName;
		}


		private void comboBoxName_SelectedIndexChanged(object sender, EventArgs e) {
			try {
				string selectedComboBoxName = this.comboBoxName.SelectedItem?.ToString() ?? string.Empty;
				MVPen mvPen;
				MVSinglePlot pt = this.localPlot;

				if (pt == null) {
					return;
				}

				mvPen = pt.mvPen;
				  
				// The addFct list and separatorIndex are rebuilt together with the method box.
				this.localAddFctList.Clear();
				// With the index at -1, setting SelectedIndex to -1 below hits the separator check
				// in comboBoxMethod_SelectedIndexChanged. That handler then returns before it
				// indexes the stale addFct list.
				this.separatorIndex = -1;


				if (pt.isDglSysGew()) { // MVDglSysGew
					this.labelMethod.Text = "Funktion:";
					this.comboBoxMethod.SelectedIndex = -1;
					this.comboBoxMethod.Items.Clear();
					foreach (MVDglSysGew.MVDglSysFct mvSgewFct in ((MVDglSysGew)pt).mvDglSysFctList) {
						this.comboBoxMethod.Items.Add(mvSgewFct.name);
					}

					// For example, 3 functions fill indexes 0 to 2. separatorIndex becomes 3, the
					// separator goes at 3, and the first drawable addFct goes at 4.
					this.separatorIndex = this.comboBoxMethod.Items.Count;

					// evlt. Trennzeile und zeichenbare addFct-Zeilen hinzufügen:
					if (((MVDglSysGew)pt).mvAddFctList.Where(x => x.isDrawable()).Count() > 0) {
						this.comboBoxMethod.Items.Add("--------------------");
						foreach (MVAddDglFct addFct in ((MVDglSysGew)pt).mvAddFctList) {
							if (addFct.isDrawable()) {
								this.comboBoxMethod.Items.Add(this.getAddFctMethodBoxString(pt, addFct.name));
								this.localAddFctList.Add(addFct);
							}
						}
					}
					this.comboBoxMethod.SelectedIndex = (this.comboBoxMethod.Items.Count > 0) ? 0 : -1; // löst comboBoxMethod_SelectedIndexChanged() aus
				} else if (pt.isDglGew()) { // MVDglGew
					this.labelMethod.Text = "Verfahren:";
					this.comboBoxMethod.SelectedIndex = -1;
					this.comboBoxMethod.Items.Clear();
					foreach (MVDglMethod mvMethod in ((MVDglGew)pt).mvMethodList) {
						this.comboBoxMethod.Items.Add(mvMethod.typeName);
					}
					this.separatorIndex = this.comboBoxMethod.Items.Count;

					// evlt. Trennzeile und zeichenbare addFct-Zeilen hinzufügen:
					if (((MVDglGew)pt).mvAddFctList.Where(x => x.isDrawable()).Count() > 0) {
						this.comboBoxMethod.Items.Add("--------------------");
						foreach (MVAddDglFct addFct in ((MVDglGew)pt).mvAddFctList) {
							if (addFct.isDrawable()) {
								this.comboBoxMethod.Items.Add(this.getAddFctMethodBoxString(pt, addFct.name));
								this.localAddFctList.Add(addFct);
							}
						}
					}
					this.comboBoxMethod.SelectedIndex = (this.comboBoxMethod.Items.Count > 0) ? 0 : -1; // löst comboBoxMethod_SelectedIndexChanged() aus
				} else { // MVSinglePlot, MVSgew2D, MVSgew2D_Param
					this.labelMethod.Text = "Verfahren:";
					this.comboBoxMethod.SelectedIndex = -1;
					this.comboBoxMethod.Items.Clear();
					this.fillData(mvPen);
				}
			} catch (Exception ex) {
				MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\nMessage: [ " + ex.Message + " ]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
			}
		}
		private void comboBoxMethod_SelectedIndexChanged(object sender, EventArgs e) {
			try {
				string selectedComboBoxName = this.comboBoxName.SelectedItem?.ToString() ?? string.Empty;
				MVPen mvPen;
				MVSinglePlot pt = this.localPlot;

				if (pt == null) {
					return;
				}

				mvPen = pt.mvPen;

				this.labelAddFctType.Text = string.Empty;
				if (pt.isDglSysGew()) {
					// The separator row has no pen, so the current fields stay as they are.
					if (this.comboBoxMethod.SelectedIndex == this.separatorIndex) {
						return;
					}

					if (this.comboBoxMethod.SelectedIndex < this.separatorIndex) { // echte Methode
						string fctName = this.comboBoxMethod.SelectedItem?.ToString() ?? string.Empty;
						// Looks the function up by its shown name; with duplicate names the first
						// match is used. For an empty selection no function is found, and fillData
						// receives null.
						mvPen = ((MVDglSysGew)pt).mvDglSysFctList.Find(x => { return string.Compare(x.name, fctName) == 0; })?.mvPen;
					} else { // addFct
						// Maps the box index to the addFct list. With separatorIndex 3, index 4
						// maps to entry 0 and index 5 to entry 1.
						MVAddDglFct addFct = this.localAddFctList[comboBoxMethod.SelectedIndex - this.separatorIndex - 1]; // indizierte selektierte addFct
						mvPen = addFct.mvPen;
						this.labelAddFctType.Text = addFct.getAddFctTypeInfoString();
					}
				} else if (pt.isDglGew()) {
					if (this.comboBoxMethod.SelectedIndex == this.separatorIndex) {
						return;
					}

					if (this.comboBoxMethod.SelectedIndex < this.separatorIndex) { // echte Methode
						string typeName = this.comboBoxMethod.SelectedItem?.ToString() ?? string.Empty;
						mvPen = ((MVDglGew)pt).mvMethodList.Find(x => { return string.Compare(x.typeName, typeName) == 0; })?.mvPen;
					} else { // addFct
						MVAddDglFct addFct = this.localAddFctList[this.comboBoxMethod.SelectedIndex - this.separatorIndex - 1]; // indizierte selektierte addFct
						mvPen = addFct.mvPen;
						this.labelAddFctType.Text = addFct.getAddFctTypeInfoString();
					}
				}
				this.fillData(mvPen);
			} catch (Exception ex) {
				MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\nMessage: [ " + ex.Message + " ]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// Order matters: the fields are validated first, then a new pen is built from them, then
		/// the pen of the selected entry is found in localPlot. For plots without methods the
		/// plot's own pen is the target.
		/// </summary>
		private void buttonSet_Click(object sender, EventArgs e) {
			try {
				MVDglMethod mvDglMethod = null;
				MVPen mvPen_Org;
				string okStr;
				if (!this.validationCheck(out okStr)) {
					MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\n" + okStr);
					return;
				}
				MVPen mvPen_New = this.getDataItem(out okStr);
				if (okStr.Length > 0) {
					MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\n" + okStr, "Fehler");
					return;
				}

				MVSinglePlot pt = this.localPlot;
				mvPen_Org = pt?.mvPen;				

				if (pt?.isDglSysGew() == true) {
					if (this.comboBoxMethod.SelectedIndex == this.separatorIndex) {
						return;
					}

					if (this.comboBoxMethod.SelectedIndex < this.separatorIndex) {
						// The lookup uses the box's current text, not SelectedItem.
						mvPen_Org = ((MVDglSysGew)pt).mvDglSysFctList.Find(x => { return string.Compare(x.name, this.comboBoxMethod.Text) == 0; })?.mvPen;
					} else {
						mvPen_Org = this.localAddFctList[this.comboBoxMethod.SelectedIndex - this.separatorIndex - 1].mvPen;
					}
				} else if (pt?.isDglGew() == true) {
					if (this.comboBoxMethod.SelectedIndex == this.separatorIndex) {
						return;
					}

					if (this.comboBoxMethod.SelectedIndex < this.separatorIndex) {
						mvDglMethod = ((MVDglGew)pt).mvMethodList.Find(x => { return string.Compare(x.typeName, this.comboBoxMethod.Text) == 0; });
						mvPen_Org = mvDglMethod?.mvPen;
					} else {
						mvPen_Org = this.localAddFctList[this.comboBoxMethod.SelectedIndex - this.separatorIndex - 1].mvPen;
					}
				}

				// This only applies to a real method of an MVDglGew plot that is a direction
				// field. Its curve style is always stored as linear, whatever the curve box shows.
				if (mvDglMethod != null && mvDglMethod.mvMethodType == MVDglMethod.MVMethodType.DIRECTION_FIELD) {
					mvPen_New.curveStyle = MVPen.MVCurveStyle.MVLINEAR; // bei DirectionField wird LINEAR erzwungen!
				}

				// gewählten Zeichenstil mit Objekt MVPen verändern
				if (mvPen_Org != null && mvPen_New.isDifferentFrom(mvPen_Org)) {
					mvPen_New.copyTo(mvPen_Org);
					this.dialogDataChanged = true;
				} else if (mvPen_Org == null) {
					MessageBox.Show("Wählen Sie zuerst eine Funktion, Datenreihe oder Differentialgleichung mit ggf. einem Verfahren aus! Es konnte keine Zeichenstil-Auswahl erkannt werden!");
				}
			} catch (Exception ex) { // falscher Input
				MessageBox.Show("Bitte überprüfen Sie Ihre Eingaben! Daten konnten nicht gelesen werden!\r\nMessage: [" + ex.Message + "]", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
			}
			return;
		}
		/// <summary>
		/// Closes without writing the copy back, so every "setzen" change is discarded.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e) {
			try {
				this.localAddFctList.Clear();
				this.Close();
			} catch (Exception ex) {
				MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\nMessage: [ " + ex.Message + " ]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
			}
		}
		private void buttonOk_Click(object sender, EventArgs e) {
			try {
				// The copy is stored even when nothing changed. The caller sees the stored copy
				// through the same array it passed in.
				this.org_mvSp_Array[0] = this.localPlot;
				this.localAddFctList.Clear();
				if (this.dialogDataChanged) {
					base.DialogResult = System.Windows.Forms.DialogResult.OK;
				}
				this.Close();
			} catch (Exception ex) {
				MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\nMessage: [ " + ex.Message + " ]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
			}
		}
		/// <summary>
		/// This handler receives keys before the focused control because KeyPreview is set in
		/// InitializeComponent. Escape behaves like the cancel button.
		/// </summary>
		private void MVAppearanceForm_KeyDown(object sender, KeyEventArgs e) {
			if (e.KeyCode == Keys.F1) { // displays help for key, index "new-item" with keyword
				Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Zeichenstile");
			} else if(e.KeyCode == Keys.Escape) {
				this.buttonCancel_Click(sender, null);
			}
		}
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Min and max size are equal, so the form cannot be resized. Only the name box, the method
		/// box and the three buttons have handlers. Changes in the colour, style, curve and width
		/// fields take effect only through "setzen".
		/// </summary>
		private void InitializeComponent() {
			this.labelPlot = new System.Windows.Forms.Label();
			this.labelColor = new System.Windows.Forms.Label();
			this.labelStyle = new System.Windows.Forms.Label();
			this.labelCurve = new System.Windows.Forms.Label();
			this.labelWidth = new System.Windows.Forms.Label();
			this.comboBoxName = new System.Windows.Forms.ComboBox();
			this.comboBoxColor = new System.Windows.Forms.ComboBox();
			this.comboBoxStyle = new System.Windows.Forms.ComboBox();
			this.comboBoxCurve = new System.Windows.Forms.ComboBox();
			this.textBoxWidth = new System.Windows.Forms.TextBox();
			this.buttonSet = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.labelMethod = new System.Windows.Forms.Label();
			this.comboBoxMethod = new System.Windows.Forms.ComboBox();
			this.labelAddFctType = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labelPlot
			// 
			this.labelPlot.AutoSize = true;
			this.labelPlot.Location = new System.Drawing.Point(39, 43);
			this.labelPlot.Name = "labelPlot";
			this.labelPlot.Size = new System.Drawing.Size(28, 13);
			this.labelPlot.TabIndex = 0;
			this.labelPlot.Text = "Plot:";
			// 
			// labelColor
			// 
			this.labelColor.AutoSize = true;
			this.labelColor.Location = new System.Drawing.Point(39, 133);
			this.labelColor.Name = "labelColor";
			this.labelColor.Size = new System.Drawing.Size(37, 13);
			this.labelColor.TabIndex = 4;
			this.labelColor.Text = "Farbe:";
			// 
			// labelStyle
			// 
			this.labelStyle.AutoSize = true;
			this.labelStyle.Location = new System.Drawing.Point(39, 169);
			this.labelStyle.Name = "labelStyle";
			this.labelStyle.Size = new System.Drawing.Size(24, 13);
			this.labelStyle.TabIndex = 6;
			this.labelStyle.Text = "Stil:";
			// 
			// labelCurve
			// 
			this.labelCurve.AutoSize = true;
			this.labelCurve.Location = new System.Drawing.Point(39, 205);
			this.labelCurve.Name = "labelCurve";
			this.labelCurve.Size = new System.Drawing.Size(38, 13);
			this.labelCurve.TabIndex = 8;
			this.labelCurve.Text = "Kurve:";
			// 
			// labelWidth
			// 
			this.labelWidth.AutoSize = true;
			this.labelWidth.Location = new System.Drawing.Point(39, 241);
			this.labelWidth.Name = "labelWidth";
			this.labelWidth.Size = new System.Drawing.Size(37, 13);
			this.labelWidth.TabIndex = 10;
			this.labelWidth.Text = "Breite:";
			// 
			// comboBoxName
			// 
			this.comboBoxName.FormattingEnabled = true;
			this.comboBoxName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.comboBoxName.Location = new System.Drawing.Point(132, 40);
			this.comboBoxName.MaxLength = 48;
			this.comboBoxName.Name = "comboBoxName";
			this.comboBoxName.Size = new System.Drawing.Size(198, 21);
			this.comboBoxName.TabIndex = 1;
			this.comboBoxName.SelectedIndexChanged += new System.EventHandler(this.comboBoxName_SelectedIndexChanged);
			// 
			// comboBoxColor
			// 
			this.comboBoxColor.FormattingEnabled = true;
			this.comboBoxColor.Location = new System.Drawing.Point(132, 130);
			this.comboBoxColor.MaxLength = 48;
			this.comboBoxColor.Name = "comboBoxColor";
			this.comboBoxColor.Size = new System.Drawing.Size(121, 21);
			this.comboBoxColor.TabIndex = 5;
			// 
			// comboBoxStyle
			// 
			this.comboBoxStyle.FormattingEnabled = true;
			this.comboBoxStyle.Location = new System.Drawing.Point(132, 166);
			this.comboBoxStyle.MaxLength = 48;
			this.comboBoxStyle.Name = "comboBoxStyle";
			this.comboBoxStyle.Size = new System.Drawing.Size(121, 21);
			this.comboBoxStyle.TabIndex = 7;
			// 
			// comboBoxCurve
			// 
			this.comboBoxCurve.FormattingEnabled = true;
			this.comboBoxCurve.Location = new System.Drawing.Point(132, 202);
			this.comboBoxCurve.MaxLength = 48;
			this.comboBoxCurve.Name = "comboBoxCurve";
			this.comboBoxCurve.Size = new System.Drawing.Size(121, 21);
			this.comboBoxCurve.TabIndex = 9;
			// 
			// textBoxWidth
			// 
			this.textBoxWidth.Location = new System.Drawing.Point(132, 238);
			this.textBoxWidth.MaxLength = 5; 
			this.textBoxWidth.Name = "textBoxWidth";
			this.textBoxWidth.Size = new System.Drawing.Size(63, 20);
			this.textBoxWidth.TabIndex = 11;
			// 
			// buttonSet
			// 
			this.buttonSet.Location = new System.Drawing.Point(377, 40);
			this.buttonSet.Name = "buttonSet";
			this.buttonSet.Size = new System.Drawing.Size(75, 21); 
			this.buttonSet.TabIndex = 12;
			this.buttonSet.Text = "setzen";
			this.buttonSet.UseVisualStyleBackColor = true;
			this.buttonSet.Click += new System.EventHandler(this.buttonSet_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(48, 294);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(160, 23);
			this.buttonCancel.TabIndex = 13;
			this.buttonCancel.Text = "abbrechen";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOk
			// 
			this.buttonOk.Location = new System.Drawing.Point(279, 294);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(160, 23);
			this.buttonOk.TabIndex = 14;
			this.buttonOk.Text = "ok";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// labelMethod
			// 
			this.labelMethod.AutoSize = true;
			this.labelMethod.Location = new System.Drawing.Point(129, 82);
			this.labelMethod.Name = "labelMethod";
			this.labelMethod.Size = new System.Drawing.Size(56, 13);
			this.labelMethod.TabIndex = 2;
			this.labelMethod.Text = "Verfahren:";
			// 
			// comboBoxMethod
			// 
			this.comboBoxMethod.FormattingEnabled = true;
			this.comboBoxMethod.Location = new System.Drawing.Point(191, 79);
			this.comboBoxMethod.MaxLength = 48;
			this.comboBoxMethod.Name = "comboBoxMethod";
			this.comboBoxMethod.Size = new System.Drawing.Size(139, 21);
			this.comboBoxMethod.TabIndex = 3;
			this.comboBoxMethod.SelectedIndexChanged += new System.EventHandler(this.comboBoxMethod_SelectedIndexChanged);
			// 
			// labelAddFctType
			// 
			this.labelAddFctType.AutoSize = true;
			this.labelAddFctType.Location = new System.Drawing.Point(347, 82);
			this.labelAddFctType.Name = "labelAddFctType";
			this.labelAddFctType.Size = new System.Drawing.Size(67, 13);
			this.labelAddFctType.TabIndex = 15;
			this.labelAddFctType.Text = "addFct-Type";
			// 
			// MVFormAppearancePlot
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(499, 348);
			this.Controls.Add(this.labelAddFctType);
			this.Controls.Add(this.comboBoxMethod);
			this.Controls.Add(this.labelMethod);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonSet);
			this.Controls.Add(this.textBoxWidth);
			this.Controls.Add(this.comboBoxCurve);
			this.Controls.Add(this.comboBoxStyle);
			this.Controls.Add(this.comboBoxColor);
			this.Controls.Add(this.comboBoxName);
			this.Controls.Add(this.labelWidth);
			this.Controls.Add(this.labelCurve);
			this.Controls.Add(this.labelStyle);
			this.Controls.Add(this.labelColor);
			this.Controls.Add(this.labelPlot);
            this.KeyPreview = true;
			this.MaximumSize = new System.Drawing.Size(515, 387);
			this.MinimumSize = new System.Drawing.Size(515, 387);
			this.Name = "MVFormAppearancePlot";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Zeichenstile";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVAppearanceForm_KeyDown);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
