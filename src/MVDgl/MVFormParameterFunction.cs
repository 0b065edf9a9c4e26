/*
 * Edits the parameter functions (x(t), y(t) over a variable range) held in a model's plot list.
 * The constructor passes each scalar and plot through getCopy into local lists, and every edit
 * (set, delete) changes only those local lists. Ok moves the local entries into the caller's list;
 * Cancel drops them. Choosing a name fills the fields through fillData, and buttonAdd_Click reads
 * them back through getDataItem and validationCheck. checkedGraphicsList holds the graphics-page
 * names for the function being edited and is shared by fillData, the graphics dialog and
 * buttonAdd_Click.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SelvaVel;

namespace MVDgl {
	public partial class MVFormParameterFunction : Form {
		private MVModel pOrgModel;
		private List<MVSinglePlot> pOrgPlotList;
		private List<MCScalar> pOrgScalarList;
		private List<MVSinglePlot> localPlotList;
		private List<MCScalar> localScalarList;
		/// <summary>
		/// Set by delete and by a successful set; Ok returns DialogResult.OK only when this is
		/// true.
		/// </summary>
		private bool dialogDataChanged;
		/// <summary>
		/// The same list instance is handed to MVFormPlotGraphics, so whatever that dialog leaves
		/// in it is what getDataItem copies into the function.
		/// </summary>
		private List<string> checkedGraphicsList;
		/// <summary>
		/// Evaluator over the model's scalar list, used to turn the min, max and steps fields into
		/// numbers.
		/// </summary>
		private MCExpressionEval mcExpressionEval;
		/// <summary>
		/// Inclusive bounds for the step count checked in validationCheck, e.g. 0 or 5001 is
		/// rejected.
		/// </summary>
		private const int MVSTEPS_MAX = 5000;
		private const int MVSTEPS_MIN = 1;

		/// <summary>
		/// plotName, when given, preselects that entry. Otherwise the first entry is chosen unless
		/// it is the separator, which means no parameter function is on the current page. For
		/// example, items ["--------------------", "P1"] select index 1.
		/// </summary>
		public MVFormParameterFunction(object sender, MVModel pOM, List<MVSinglePlot> pOSPL, string plotName = null) {
			InitializeComponent();

			Icon = new Icon(GetType(), "MVDgl_Icon17.ico");

			comboBoxName.MaxLength = 48;

			pOrgModel = pOM;
			pOrgPlotList = pOSPL;
			// pOM is dereferenced here without a check; the null checks below only cover its
			// scalar list and the passed plot list.
			pOrgScalarList = pOrgModel.mcScalarList;

			localPlotList = new List<MVSinglePlot>();
			localScalarList = new List<MCScalar>();

			dialogDataChanged = false;

			mcExpressionEval = new MCExpressionEval(pOrgModel.mcScalarList, null, null);

			if (pOrgScalarList != null) {
				foreach (MCScalar mcScal in pOrgScalarList) {
					localScalarList.Add(mcScal.getCopy());
				}
			}

			if (pOrgPlotList != null) {
				foreach (MVSinglePlot mvSPL in pOrgPlotList) {
					localPlotList.Add(mvSPL.getCopy());
				}
			}

			// Both expression boxes get the small and capital Greek letter sets, allow up to 32767
			// characters and wrap, while the variable box is limited to 16 characters.
			this.textBoxFctXtGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
			this.textBoxFctXtGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
			this.textBoxFctXtGreek.MaxLength = 32767;
			this.textBoxFctXtGreek.TextWrapping = System.Windows.TextWrapping.Wrap;
			this.textBoxFctXtGreek.KeyDown += greekUserControl_KeyDown;

			this.textBoxFctYtGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
			this.textBoxFctYtGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
			this.textBoxFctYtGreek.MaxLength = 32767;
			this.textBoxFctYtGreek.TextWrapping = System.Windows.TextWrapping.Wrap;
			this.textBoxFctYtGreek.KeyDown += greekUserControl_KeyDown;

			this.textBoxVariableGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
			this.textBoxVariableGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
			this.textBoxVariableGreek.MaxLength = 16;
			// Keeps the x( ) and y( ) labels in step with the variable name as it is typed.
			this.textBoxVariableGreek.textBox.TextChanged += textBoxVariableGreek_TextChanged;
			this.textBoxVariableGreek.KeyDown += greekUserControl_KeyDown;

			// Default page list is only the current graphics page; fillData replaces it when an
			// existing function is selected.
			checkedGraphicsList = new List<string> { pOrgModel.mvGraphics.name };

			updateComboBoxName();
			// The separator is always added by updateComboBoxName, so this count is at least 1.
			// Setting the selection fires comboBoxName_SelectedIndexChanged, which fills the
			// fields.
			if (comboBoxName.Items.Count > 0) {
				if (plotName?.Length > 0) {
					comboBoxName.SelectedItem = plotName;
				} else {
					if (String.Compare(comboBoxName.Items[0].ToString(), "--------------------") != 0) {
						comboBoxName.SelectedIndex = 0;
					} else {
						if (comboBoxName.Items.Count > 1) {
							comboBoxName.SelectedIndex = 1;
						}
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the list in two groups split by a separator: parameter functions shown on the
		/// current graphics page, then those that are not. It then restores the previous selection
		/// by its text, which can refire SelectedIndexChanged and refill the fields.
		/// </summary>
		private void updateComboBoxName() {
			string prevCBString = (string)comboBoxName.SelectedItem;

			comboBoxName.Items.Clear();
			foreach (MVSinglePlot mvSPL in localPlotList) {
				if (mvSPL.isParameterFct() && mvSPL.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name)) {
					comboBoxName.Items.Add(mvSPL.name);
				}
			}
			comboBoxName.Items.Add("--------------------");
			foreach (MVSinglePlot mvSPL in localPlotList) {
				if (mvSPL.isParameterFct() && !mvSPL.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name)) {
					comboBoxName.Items.Add(mvSPL.name);
				}
			}

			comboBoxName.SelectedItem = prevCBString;
		}
		/// <summary>
		/// Copies a stored function into the fields. Any style other than LOGARITHM shows as
		/// linear, and the page list is copied so later edits do not touch the stored function.
		/// </summary>
		private void fillData(MVParameterFct mvFctDef) {
			textBoxFctXtGreek.Text = mvFctDef.mcFctXt.fctStr;
			textBoxFctYtGreek.Text = mvFctDef.mcFctYt.fctStr;
			textBoxVariableGreek.Text = mvFctDef.variable_t;

			textBoxMin.Text = MVExpression.getValueString(mvFctDef.tmin);
			textBoxMax.Text = MVExpression.getValueString(mvFctDef.tmax);
			textBoxSteps.Text = mvFctDef.steps.ToString();
			checkBoxVisible.Checked = mvFctDef.visible;
			if (mvFctDef.tStyle == MVParameterFct.MVtStyle.LOGARITHM) {
				radioButtonTlog.Checked = true;
			} else {
				radioButtonTlinear.Checked = true;
			}

			checkedGraphicsList = new List<string>(mvFctDef.mvGraphicNamesList);
		}
		/// <summary>
		/// Reads all fields into a new function and gathers every parse error into rc_Str instead
		/// of stopping at the first. The object is returned even when errors occur, so the caller
		/// must check rc_Str before using it.
		/// </summary>
		private MVParameterFct getDataItem(out string rc_Str) {
			MVParameterFct mvFctDef = new MVParameterFct();
			MVExpression.RCDouble ret;
			double tmp;
			string errStr = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";
			rc_Str = String.Empty;
			mvFctDef.name = MVExpression.getPreparedPlotNameString(comboBoxName.Text);
			mvFctDef.mcFctXt.fctStr = MVExpression.prepareForProcessing(textBoxFctXtGreek.Text);
			mvFctDef.mcFctYt.fctStr = MVExpression.prepareForProcessing(textBoxFctYtGreek.Text);
			mvFctDef.variable_t = MVExpression.getPreparedNameString(textBoxVariableGreek.Text);
			if ((ret = MVExpression.getDoubleFromStringWithErrorCode(textBoxMin.Text, out mvFctDef.tmin, mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR) {
				rc_Str += "- tMin \t\t- ErrorCode [" + ret.ToString() + "]\r\n";
			}
			if ((ret = MVExpression.getDoubleFromStringWithErrorCode(textBoxMax.Text, out mvFctDef.tmax, mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR) {
				rc_Str += "- tMax \t\t- ErrorCode [" + ret.ToString() + "]\r\n";
			}
			if ((ret = MVExpression.getDoubleFromStringWithErrorCode(textBoxSteps.Text, out tmp, mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR) {
				rc_Str += "- Schritte \t- ErrorCode [" + ret.ToString() + "]\r\n";
			}
			// Steps is parsed as a double and truncated by the cast, e.g. "12.9" becomes 12.
			mvFctDef.steps = (int)tmp;
			mvFctDef.tStyle = radioButtonTlog.Checked ? MVParameterFct.MVtStyle.LOGARITHM : MVParameterFct.MVtStyle.LINEAR;
			mvFctDef.visible = checkBoxVisible.Checked;
			mvFctDef.mvGraphicNamesList = new List<string>(checkedGraphicsList);
			if (rc_Str.Length > 0) {
				rc_Str = errStr + rc_Str;
			}
			return mvFctDef;
		}
		/// <summary>
		/// Builds two throwaway definitions named x(t) and y(t) for the calculator, sharing one
		/// variable and start value. The variable falls back to "t" when the field is empty, and a
		/// failed min parse is ignored here.
		/// </summary>
		private List<MVSinglePlot> getOnlyNecessaryDataForCalculator() {
			List<MVSinglePlot> tmpList = new List<MVSinglePlot>();
			MVFctDefinition mvFctDefX = new MVFctDefinition();
			mvFctDefX.name = "x(t)";
			mvFctDefX.mcFct.fctStr = MVExpression.prepareForProcessing(textBoxFctXtGreek.Text);
			mvFctDefX.variable = (MVExpression.getPreparedNameString(textBoxVariableGreek.Text).Length > 0 ? MVExpression.getPreparedNameString(textBoxVariableGreek.Text) : "t");
			MVExpression.getDoubleFromStringWithErrorCode(textBoxMin.Text, out mvFctDefX.xmin, mcExpressionEval);
			MVFctDefinition mvFctDefY = new MVFctDefinition();
			mvFctDefY.name = "y(t)";
			mvFctDefY.mcFct.fctStr = MVExpression.prepareForProcessing(textBoxFctYtGreek.Text);
			mvFctDefY.variable = mvFctDefX.variable;
			mvFctDefY.xmin = mvFctDefX.xmin;
			tmpList.Add(mvFctDefX);
			tmpList.Add(mvFctDefY);
			return tmpList;
		}

		/// <summary>
		/// Collects every rule violation into one message and returns false if there is any. It
		/// then warns when the variable name matches an existing scalar, and only a Yes answer lets
		/// the function be stored.
		/// </summary>
		private bool validationCheck(MVParameterFct mvFctDef, out string rc_Str) {
			bool rcFlag = true;

			rc_Str = String.Empty;
			MVExpression.isValidPlotName(mvFctDef.name, ref rc_Str);
			if (mvFctDef.mcFctXt.fctStr.Length == 0) {
				rc_Str += "- Keine Funktion x(t)!\r\n";
			}
			if (mvFctDef.mcFctYt.fctStr.Length == 0) {
				rc_Str += "- Keine Funktion y(t)!\r\n";
			}
			MVExpression.isValidName(mvFctDef.variable_t, ref rc_Str, "Variable");
			// Equal min and max pass this check.
			if (mvFctDef.tmin > mvFctDef.tmax) {
				rc_Str += "- Minimum größer als Maximum!\r\n";
			}
			// A logarithmic range needs a strictly positive start, e.g. tmin = 0 is rejected.
			if ((mvFctDef.tStyle == MVParameterFct.MVtStyle.LOGARITHM) && !(mvFctDef.tmin > 0.0)) {
				rc_Str += "- t logarithmisch und t_min kleiner oder gleich 0!\r\n";
			}
			if ((mvFctDef.steps < MVSTEPS_MIN) || (mvFctDef.steps > MVSTEPS_MAX)) {
				rc_Str += "- Schritte nicht im gültigen Bereich [" + MVSTEPS_MIN.ToString() + ", " + MVSTEPS_MAX.ToString() + "]!\r\n";
			}
			if (mvFctDef.mvGraphicNamesList == null) {
				rc_Str += "- Grafik-Seiten-Objekt nicht definiert!\r\n";
			}
			if (rc_Str.Length > 0) {
				MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
				return !rcFlag;
			}

			// A scalar is built only to be compared against localScalarList by Contains, so the
			// match depends on MCScalar's equality.
			MCScalar tmpScal = new MCScalar(mvFctDef.variable_t, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
			if (localScalarList.Contains(tmpScal)) {
				System.Windows.Forms.DialogResult dr = MessageBox.Show("Die Variable [" + tmpScal.name + "] ist bereits als Konstante definiert. Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen führen!\r\n\r\nSoll die Parameterfunktion dennoch mit dieser Variablen definiert werden?", "Warnung", System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question);
				if (dr != System.Windows.Forms.DialogResult.Yes) {
					return !rcFlag;
				}
			}

			return rcFlag;
		}
		#region Event-Handling
		private void textBoxVariableGreek_TextChanged(object sender, EventArgs e) {
			try {
				labelFctXt.Text = "x( " + textBoxVariableGreek.Text + " ) =";
				labelFctYt.Text = "y( " + textBoxVariableGreek.Text + " ) =";
			} catch (Exception ex) {
				MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
			}
		}
		/// <summary>
		/// The name must match an entry that is also a parameter function before the cast.
		/// Selecting the separator finds nothing and is skipped silently; any other miss is
		/// reported.
		/// </summary>
		private void comboBoxName_SelectedIndexChanged(object sender, EventArgs e) {
			try {
				string tmpStr = comboBoxName.SelectedItem?.ToString() ?? string.Empty;
				MVParameterFct mvFctDef = (MVParameterFct)localPlotList.Find(x => (String.Compare(x.name, tmpStr) == 0) && x.isParameterFct());
				if (mvFctDef != null) {
					fillData(mvFctDef);
				} else if (String.Compare(tmpStr, "--------------------") != 0) {
					MessageBox.Show("Ausgewählte Daten konnten nicht gefunden werden!");
				}
			} catch (Exception ex) {
				MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
			}
		}
		private void buttonGraphics_Click(object sender, EventArgs e) {
			try {
				string tmpStr = MVExpression.getPreparedPlotNameString(comboBoxName.Text);
				MVFormPlotGraphics FormPlotGraphics = new MVFormPlotGraphics(pOrgModel.mvGraphicsList, tmpStr, checkedGraphicsList);
				FormPlotGraphics.ShowDialog();
			} catch (Exception ex) {
				MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
			}
		}
		/// <summary>
		/// Removal matches a new MVSinglePlot built from the selected name, so it depends on
		/// MVSinglePlot's equality. The changed flag is set even when nothing was removed.
		/// </summary>
		private void buttonDelete_Click(object sender, EventArgs e) {
			try {
				if (comboBoxName.SelectedItem == null) {
					return;
				}
				string optCompName = comboBoxName.SelectedItem.ToString();
				localPlotList.Remove(new MVSinglePlot(optCompName));
				updateComboBoxName();
				dialogDataChanged = true;
			} catch (Exception ex) {
				MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
			}
		}
		/// <summary>
		/// Stores the edited function in the local list under its name. If a parameter function
		/// with that name exists, its pen and legend are kept and the rest is overwritten in place.
		/// A same-named plot of another kind is replaced without the count limit; a brand-new name
		/// is refused once Const_MaxPlotsCount plots exist.
		/// </summary>
		private void buttonAdd_Click(object sender, EventArgs e) {
			MVParameterFct mvFctDef;
			MVSinglePlot foundSPL = null;
			try {
				string rc_Str;
				mvFctDef = getDataItem(out rc_Str);
				if (rc_Str.Length > 0) {
					MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
					return;
				}
				if (validationCheck(mvFctDef, out rc_Str)) {
					foundSPL = localPlotList.Find(x => String.Compare(x.name, mvFctDef.name) == 0);
					// The existing pen and legend are first copied into the new definition, so the
					// copy back into the found plot keeps them.
					if ((foundSPL != null) && (foundSPL.isParameterFct())) {	// Plot war bereits vorhanden, nur ändern (PEN, LEGEND müssen ersetzt werden)
						foundSPL.mvPen.copyTo(mvFctDef.mvPen);
						foundSPL.mvLegend.copyTo(mvFctDef.mvLegend);
						mvFctDef.copyTo((MVParameterFct)foundSPL);
					} else {									// Plot war neu, muss erstellt werden
						if (foundSPL != null) {
							localPlotList.Remove(foundSPL);
						} else {
							if (localPlotList.Count >= MVModel.Const_MaxPlotsCount) {
								MessageBox.Show("Die maximale Anzahl [" + MVModel.Const_MaxPlotsCount.ToString() + "] von Plots ist bereits erreicht! Die Parameterfunktion kann nicht in die Liste aufgenommen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
								return;
							}
						}
						// New functions are placed only on the current page, which overrides any
						// pages chosen through the graphics dialog before setting.
						checkedGraphicsList = new List<string> { pOrgModel.mvGraphics.name };
						mvFctDef.mvGraphicNamesList = new List<string>(checkedGraphicsList);
						localPlotList.Add(mvFctDef);
					}
					updateComboBoxName();

					dialogDataChanged = true;
				}
			} catch (Exception ex) {
				MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\nMessage: [" + ex.Message + "]", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
			}
		}
		private void buttonCalculator_Click(object sender, EventArgs e) {
			try {
				List<MVSinglePlot> tmpPlotList = getOnlyNecessaryDataForCalculator();
				// The local scalar list itself is passed, not a copy.
				MVFormCalculator FormCalculator = new MVFormCalculator(this, pOrgModel, localScalarList, tmpPlotList);
				FormCalculator.ShowDialog();
				tmpPlotList.Clear(); 
				tmpPlotList = null;
			} catch (Exception ex) {
				MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! Ein Fehler ist aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
			}
		}
		/// <summary>
		/// The caller's plot list is left as it was; the dialog result stays at whatever Close
		/// assigns by default.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e) {
			try {
				localPlotList.Clear();
				this.Close();
			} catch (Exception ex) {
				MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
			}
		}
		/// <summary>
		/// Replaces the caller's list contents with the local entries, including plots that are not
		/// parameter functions, since the local list was built from all of them. OK is returned
		/// only if something was set or deleted.
		/// </summary>
		private void buttonOk_Click(object sender, EventArgs e) {
			try {
				pOrgPlotList.Clear();
				foreach (MVSinglePlot mvSPL in localPlotList) {
					pOrgPlotList.Add(mvSPL);
				}
				localPlotList.Clear();
				if (dialogDataChanged) {
					this.DialogResult = DialogResult.OK;
				}
				this.Close();
			} catch (Exception ex) {
				MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
			}
		}
		/// <summary>
		/// KeyPreview is on, so F1 opens the help index and Escape cancels even while a WinForms
		/// child control has focus.
		/// </summary>
		private void MVFunctionForm_KeyDown(object sender, KeyEventArgs e) {
			if (e.KeyCode == Keys.F1) {
				Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Parameterfunktionen");
			} else if (e.KeyCode == Keys.Escape) {
				buttonCancel_Click(sender, null);
			}
		}
		/// <summary>
		/// The hosted WPF text boxes raise WPF key events, so the same F1 and Escape handling is
		/// repeated with WPF key codes.
		/// </summary>
		private void greekUserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
			if (e.Key == System.Windows.Input.Key.F1) {
				Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "Parameterfunktionen");
			} else if (e.Key == System.Windows.Input.Key.Escape) {
				buttonCancel_Click(sender, null);
			}
		}
		#endregion
	}
}
