/*
 * Lets the user create, edit and delete differential-equation plot definitions of order n
 * (MVDglNGew) while working only on copies of the model's plots and scalars. The constructor
 * copies the caller's plot and scalar lists into local lists and fills the name combo box.
 * Choosing a name loads that definition into the fields through fillData. "setzen" reads the
 * fields with getDataItem, checks them with validationCheck, and then replaces or appends the
 * entry in localPlotList. The sub-dialogs for methods, graphics pages and initial conditions store
 * their results in fields that getDataItem copies into the next definition, and OK writes the
 * local list back into the caller's list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using SelvaVel;
using System.Linq;

namespace MVDgl
	{
	public class MVFormDglNGew : Form
		{
		/// <summary>
		/// Set to true by Add and Delete; buttonOk reports DialogResult.OK only when it is true,
		/// though it copies the local list back in every case.
		/// </summary>
		Boolean dialogDataChanged;
		/// <summary>
		/// Additional functions of the loaded definition; fillData fills it and getDataItem copies
		/// it, but buttonAdd empties it again for an entry that is new or that replaces a non-ODE
		/// plot.
		/// </summary>
		List<MVAddDglFct> checkedAddFctList;
		/// <summary>
		/// Names of the graphics pages the definition is drawn on; starts with the current page.
		/// The same list object goes to the graphics dialog, so any change that dialog makes in
		/// place is what getDataItem copies.
		/// </summary>
		List<String> checkedGraphicsList;

		/// <summary>
		/// Caller's objects; pOrgPlotList has its contents replaced in buttonOk, and nothing else
		/// here writes to these.
		/// </summary>
		MVModel pOrgModel;
		List<MVSinglePlot> pOrgPlotList;
		List<MCScalar> pOrgScalarList;

		/// <summary>
		/// Working copies; every edit in this dialog goes here until OK.
		/// </summary>
		List<MVSinglePlot> localPlotList;
		List<MCScalar> localScalarList;

		/// <summary>
		/// One start-value scalar per derivative index 0..n-1. It is null until fillData runs or
		/// the initial-conditions dialog returns OK, and getDataItem rejects the input unless its
		/// length equals order n.
		/// </summary>
		MCScalar[] ydStartValues;

		/// <summary>
		/// Integration methods for the current definition; replaced by fillData or by an OK from
		/// the methods dialog.
		/// </summary>
		List<MVDglMethod> mvMethodList;

		/// <summary>
		/// Evaluates the numeric fields as expressions against the model's own scalar list, not the
		/// local copies.
		/// </summary>
		MCExpressionEval mcExpressionEval;

		MVOptions mvOpt;


		#region defaults
		/// <summary>
		/// Allowed range for the step count that MVDglNGew derives; checked in validationCheck.
		/// </summary>
		const Int32 MVSTEPS_MIN = 1;
		const Int32 MVSTEPS_MAX = 5000;

		/// <summary>
		/// Allowed range for order n, checked in getDataItem, validationCheck and before the
		/// initial-conditions dialog opens.
		/// </summary>
		const Int32 Const_MinOrderN = 1;
		const Int32 Const_MaxOrderN = 10;
		#endregion


		public MVFormDglNGew(Object sender, MVModel pOM,
												 List<MVSinglePlot> pOSPL, String plotName = null)
			{
			InitializeComponent();

			this.Icon = new System.Drawing.Icon(GetType(), "MVDgl_Icon17.ico");  //Icon17

			this.comboBoxName.MaxLength = 48;

			pOrgModel      = pOM;
			pOrgPlotList   = pOSPL;
			pOrgScalarList = pOrgModel.mcScalarList;
			localPlotList  = new List<MVSinglePlot>();
			localScalarList= new List<MCScalar>();

			dialogDataChanged = false;

			// Built before the local copies exist, so expressions in xmin, xmax, h, x0 and n see
			// the original scalars.
			mcExpressionEval = new MCExpressionEval(pOrgModel.mcScalarList, null, null);

			mvOpt = MVOptions.getMainOptionElement();

			// The calculator dialog gets these copies rather than the model's scalars.
			if (pOrgScalarList != null)
				foreach (MCScalar scl in pOrgScalarList)
					localScalarList.Add(scl.getCopy());

			if(pOrgPlotList != null)
				foreach (MVSinglePlot sP in pOrgPlotList)
					localPlotList.Add(sP.getCopy());


			// Each Greek-enabled field gets both lowercase and uppercase letter sets; the y field
			// is limited to 13 characters, the x field to 16.
			this.textBoxFunctionYGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
			this.textBoxFunctionYGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
			this.textBoxFunctionYGreek.MaxLength = 13;
			this.textBoxFunctionYGreek.textBox.TextChanged += textBoxXorYGreek_TextChanged;
			this.textBoxFunctionYGreek.KeyDown += greekUserControl_KeyDown;

			this.textBoxVariableXGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
			this.textBoxVariableXGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
			this.textBoxVariableXGreek.MaxLength = 16;
			this.textBoxVariableXGreek.textBox.TextChanged += textBoxXorYGreek_TextChanged;
			this.textBoxVariableXGreek.KeyDown += greekUserControl_KeyDown;

			this.textBox_DglFctGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
			this.textBox_DglFctGreek.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
			// The equation text may be long, so it wraps and gets the full TextBox length limit.
			this.textBox_DglFctGreek.MaxLength = 32767;
			this.textBox_DglFctGreek.TextWrapping = System.Windows.TextWrapping.Wrap;
			this.textBox_DglFctGreek.KeyDown += greekUserControl_KeyDown;


			checkedAddFctList = new List<MVAddDglFct>();
			// A new definition defaults to appearing only on the graphics page that is currently
			// active in the model.
			checkedGraphicsList = new List<String>() { pOrgModel.mvGraphics.name };

			mvMethodList = new List<MVDglMethod>();

			// The default method comes from the program options; if no known method matches that
			// type, the list stays empty.
			MVDglMethod tMethod = MVVarious.mvDglMethodList.Find(x => x.mvMethodType == mvOpt.mvDglNMethodType);
			if (tMethod != null) mvMethodList.Add(tMethod.getCopy());

			// Must run before a selection is made, because selecting an item fires
			// SelectedIndexChanged, which needs the items in place.
			updateComboBoxName();

			// Defaults for a blank form; if an item is selected below, fillData overwrites them.
			this.textBoxVariableXGreek.Text = "x";
			this.textBoxFunctionYGreek.Text = "y";

			// A named plot wins. Otherwise the first item is chosen unless it is the separator,
			// which means no plot is on the current page, and then index 1 is the first plot from
			// other pages. With no plots at all the list holds only the separator (count 1), so
			// nothing is selected.
			if (comboBoxName.Items.Count > 0)
				{
				if (plotName?.Length>0)
					comboBoxName.SelectedItem = plotName;
				else if (String.Compare(comboBoxName.Items[0].ToString(), "--------------------") != 0)
					comboBoxName.SelectedIndex = 0;
				else 
					if (comboBoxName.Items.Count > 1) comboBoxName.SelectedIndex = 1;
				}
			}

		/// <summary>
		/// update
		/// </summary>
		private void updateComboBoxName()
			{
			// Clearing the items drops the selection, so the chosen name is saved here and
			// restored by value at the end.
			String dataNameSelected = (String)this.comboBoxName.SelectedItem;

			this.comboBoxName.Items.Clear();

			//first level
			foreach (MVSinglePlot sP in localPlotList)
				{
				// Plots on the current graphics page are listed above the separator line and all
				// other ODE plots below it; plots of other types are never listed.
				if (sP.isDglNGew() && sP.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name))
					this.comboBoxName.Items.Add(sP.name);
				}

			this.comboBoxName.Items.Add("--------------------");

			//second level
			foreach (MVSinglePlot sP in localPlotList)
				{
				if (sP.isDglNGew() && !sP.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name))
					this.comboBoxName.Items.Add(sP.name);
				}

			this.comboBoxName.SelectedItem = dataNameSelected;
			}

		/// <summary>
		/// Alle Daten wieder in das Formular schreiben
		/// </summary>
		/// <param name="mvDglNDef"></param>
		private void fillData(MVDglNGew mvDglNDef)
			{
			// The y function and the equation may be missing on a stored definition; they then
			// show as empty fields instead of throwing.
			this.textBoxFunctionYGreek.Text = mvDglNDef.mcYFct?.name??String.Empty;
			this.textBoxVariableXGreek.Text = mvDglNDef.variable;
			this.textBox_DglFctGreek.Text   = mvDglNDef.mcDglFct_F?.fctStr??String.Empty;
			this.textBox_xmin.Text          = MVExpression.getValueString(mvDglNDef.xmin);
			this.textBox_xmax.Text          = MVExpression.getValueString(mvDglNDef.xmax);
			this.textBox_h.Text             = MVExpression.getValueString(mvDglNDef.h);
			this.textBox_x0.Text            = MVExpression.getValueString(mvDglNDef.x0);
			this.textBoxOrderN.Text         = MVExpression.getValueString(mvDglNDef.nth_order);
			
			// Sized by nth_order and filled from y0 by index, so y0 must hold at least nth_order
			// entries. Copies are taken so the initial-conditions dialog cannot change the stored
			// plot before Add.
			this.ydStartValues = new MCScalar[mvDglNDef.nth_order];
			for (Int32 i = 0; i < ydStartValues.Length; i++)
				ydStartValues[i] = mvDglNDef.y0[i]?.getCopy();


			this.checkBoxVisible.Checked = mvDglNDef.visible;

			// Sub-dialog state is replaced with copies from the loaded definition, so a later Add
			// carries its functions, pages and methods.
			this.checkedAddFctList = new List<MVAddDglFct>();
			foreach (MVAddDglFct af in mvDglNDef.mvAddFctList)
				this.checkedAddFctList.Add((MVAddDglFct)af.getCopy());

			this.checkedGraphicsList = new List<String>(mvDglNDef.mvGraphicNamesList);

			this.mvMethodList = new List<MVDglMethod>();
			foreach(MVDglMethod m in mvDglNDef.mvMethodList)
				mvMethodList.Add(m.getCopy());
			}

		/// <summary>
		/// lese und prüfe die Eingaben
		/// </summary>
		/// <param name="rc_Str"></param>
		/// <returns></returns>
		private MVDglNGew getDataItem(out String rc_Str)
			{
			// Every field is read even after an earlier one fails, so all problems appear in one
			// message; the method always returns a new object, and callers go by rc_Str.
			MVExpression.RCDouble rc;
			String fixStr = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";
			rc_Str = String.Empty;
			MVDglNGew mvDglNDef = new MVDglNGew();

			mvDglNDef.name = MVExpression.getPreparedPlotNameString(this.comboBoxName.Text);


			mvDglNDef.mcYFct.name    = MVExpression.getPreparedNameString(this.textBoxFunctionYGreek.Text);
			mvDglNDef.variable       = MVExpression.getPreparedNameString(this.textBoxVariableXGreek.Text);
			mvDglNDef.mcDglFct_F.fctStr = MVExpression.prepareForProcessing(this.textBox_DglFctGreek.Text);

			if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmin.Text, out mvDglNDef.xmin, mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
				rc_Str += "- xMin \t\t- ErrorCode [" + rc.ToString() + "]\r\n";

			if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmax.Text, out mvDglNDef.xmax, mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
				rc_Str += "- xMax \t\t- ErrorCode [" + rc.ToString() + "]\r\n";

			if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_h.Text, out mvDglNDef.h, mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
				rc_Str += "- Schrittweite h \t- ErrorCode [" + rc.ToString() + "]\r\n";

			if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBox_x0.Text, out mvDglNDef.x0, mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
				rc_Str += "- x0 \t\t- ErrorCode [" + rc.ToString() + "]\r\n";

			// n is read as an expression and truncated toward zero, e.g. "2.7" gives order 2.
			if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBoxOrderN.Text, out Double dOrderN, mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
				rc_Str += "- Ordnung n \t- ErrorCode [" + rc.ToString() + "]\r\n";
			mvDglNDef.nth_order = (Int32)dOrderN;

			// y0 - make Object
			if (mvDglNDef.nth_order != this.ydStartValues?.Length)
				rc_Str += "- Die Definition der Anfangsbedingungen.\r\n";
			else
				{
				if (mvDglNDef.nth_order < Const_MinOrderN || mvDglNDef.nth_order > Const_MaxOrderN)
					rc_Str += "- Ordnung n der Dgl. nicht im gültigen Bereich [" + Const_MinOrderN.ToString() + ", " + Const_MaxOrderN.ToString() + "].\r\n";

				else
					{
					// Only the numbers are taken from ydStartValues; names are generated again
					// from the current y name, so renaming y after entering start values is
					// handled.
					mvDglNDef.y0 = new MCScalar[mvDglNDef.nth_order];
					for(Int32 i = 0; i < mvDglNDef.y0.Length; i++)
						mvDglNDef.y0[i] = new MCScalar(mvDglNDef.getDiff_N_name(i), ydStartValues[i].d_value, MCScalar.MCScalarType.INTERMEDIATE);
					}
				}

			mvDglNDef.visible   = this.checkBoxVisible.Checked;
			mvDglNDef.mvAddFctList = new List<MVAddDglFct>();
			foreach (MVAddDglFct af in this.checkedAddFctList)
				mvDglNDef.mvAddFctList.Add((MVAddDglFct)af.getCopy());

			mvDglNDef.mvGraphicNamesList = new List<String>(this.checkedGraphicsList);

			mvDglNDef.mvMethodList = new List<MVDglMethod>();
			foreach (MVDglMethod m in mvMethodList)
				mvDglNDef.mvMethodList.Add(m.getCopy());

			// The header is added only when there are errors; buttonAdd treats any text here as
			// failure.
			if (rc_Str.Length > 0) rc_Str = fixStr + rc_Str;

			return mvDglNDef;
			}

		/// <summary>
		/// lediglich für den MV-Rechner werden Name der Variablen und des Names benötigt
		/// </summary>
		/// <returns></returns>
		private MVFctDefinition getOnlyNecessaryDataForCalculator()
			{
			// Temporary definition for the calculator, with name "tmp" and variable "x" when the
			// fields are empty. The function is empty and a parse error in xmin is ignored.
			MVFctDefinition mvFctDef = new MVFctDefinition();


			mvFctDef.name         = MVExpression.getPreparedPlotNameString(this.comboBoxName.Text).Length > 0 ? 
				                      MVExpression.getPreparedPlotNameString(this.comboBoxName.Text)  : "tmp";
			mvFctDef.mcFct.fctStr = String.Empty;
			mvFctDef.variable     = MVExpression.getPreparedNameString(this.textBoxVariableXGreek.Text).Length > 0 ?
				                      MVExpression.getPreparedNameString(this.textBoxVariableXGreek.Text) : "x";


			MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmin.Text, out mvFctDef.xmin, mcExpressionEval);

			return mvFctDef;
			}

		/// <summary>
		/// lediglich für die Verfahren werden Name der Variablen und des Names benötigt
		/// </summary>
		/// <returns></returns>
		private MVDglNGew getOnlyNecessaryDataForMethods()
			{

			// The nested initializers mcYFct = { ... } and mcDglFct_F = { ... } set members on the
			// objects MVDglNGew already holds instead of creating new ones. Its mvMethodList is
			// what buttonMethods reads back after OK.
			MVDglNGew mvDgl = new MVDglNGew
				{
				name = MVExpression.getPreparedPlotNameString(this.comboBoxName.Text).Length > 0 ?
				MVExpression.getPreparedPlotNameString(this.comboBoxName.Text) : "tmp",

				mcYFct = { name = 
					MVExpression.getPreparedNameString(this.textBoxFunctionYGreek.Text).Length > 0 ?
					MVExpression.getPreparedNameString(this.textBoxFunctionYGreek.Text) : "y"},
				variable = MVExpression.getPreparedNameString(this.textBoxVariableXGreek.Text).Length > 0 ?
				MVExpression.getPreparedNameString(this.textBoxVariableXGreek.Text) : "x",
				
				mcDglFct_F = { fctStr = MVExpression.prepareForProcessing(this.textBox_DglFctGreek.Text) }
				};

			
			return mvDgl;
			}


		/// <summary>
		/// Fails only on order n, because the y name falls back to "y". Example: "0" or "11" fails
		/// the range test, and "abc" fails to parse and then also fails the range test.
		/// </summary>
		private Boolean getOnlyNecessaryDataForInitialConditions(out MVDglNGew cp, out String rc_Str)
			{
			rc_Str = String.Empty;
			cp = new MVDglNGew();

			cp.mcYFct.name = MVExpression.getPreparedNameString(this.textBoxFunctionYGreek.Text).Length > 0 ?
		    MVExpression.getPreparedNameString(this.textBoxFunctionYGreek.Text) : "y";

			MVExpression.RCDouble rc;
			if ((rc = MVExpression.getDoubleFromStringWithErrorCode(this.textBoxOrderN.Text, out Double dOrderN, mcExpressionEval)) != MVExpression.RCDouble.NO_ERROR)
				rc_Str += "- Ordnung n der Dgl. nicht lesbar! \t- ErrorCode [" + rc.ToString() + "]\r\n";
			cp.nth_order = (Int32)dOrderN;

			if (cp.nth_order < Const_MinOrderN || cp.nth_order > Const_MaxOrderN)
				rc_Str += "- Ordnung n der Dgl. nicht im gültigen Bereich [" + Const_MinOrderN.ToString() + ", " + Const_MaxOrderN.ToString() + "]!\r\n";

			return rc_Str.Length == 0;
			}

		/// <summary>
		/// bevor eine Differentialgleichung in die Liste aufgenommen wird, werden die wichtigsten Fehler abgefangen
		/// </summary>
		/// <param name="mvDglNDef"></param>
		/// <param name="rc_Str"></param>
		/// <returns></returns>
		private Boolean validationCheck(MVDglNGew mvDglNDef, out String rc_Str)
			{
			// Runs in two phases. Hard errors are shown and return false. After that, name clashes
			// with existing scalars are only warnings, and the definition is accepted only if the
			// user answers Yes; No and Cancel both return false.
			Boolean returnValue = true;
			rc_Str = String.Empty;
			MCScalar mcScalar;

			MVExpression.isValidPlotName(mvDglNDef.name, ref rc_Str);

			if (mvDglNDef.mcDglFct_F.fctStr.Length == 0)
				rc_Str += "- Keine Differentialgleichungs-Funktion F[x,y,y',...]!\r\n";

			MVExpression.isValidName(mvDglNDef.mcYFct.name, ref rc_Str, "Funktion y");
			MVExpression.isValidName(mvDglNDef.variable, ref rc_Str, "Variable x");

			if (String.Compare(mvDglNDef.mcYFct.name, mvDglNDef.variable) == 0)
				rc_Str += "- Funktions- und Variablen-Name [" + mvDglNDef.variable + "] sind identisch!\r\n";

			// Derivative names for i = 1..n must differ from the variable name; index 0 is covered
			// by the y-versus-x check above.
			for(Int32 i = 1; i < mvDglNDef.nth_order + 1; i++)
				if(String.Compare(mvDglNDef.getDiff_N_name(i), mvDglNDef.variable) == 0)
					rc_Str += "- Ableitungs- und Variablen-Name [" + mvDglNDef.variable + "] sind identisch!\r\n";


			if (mvDglNDef.xmin > mvDglNDef.xmax)
				rc_Str += "- Minimum xmin größer als Maximum xmax!\r\n";

			if (mvDglNDef.h <= 0.0)
				rc_Str += "- Schrittweite h ist negativ oder 0!\r\n";

			if (mvDglNDef.nth_order < Const_MinOrderN || mvDglNDef.nth_order > Const_MaxOrderN)
				rc_Str += "- Ordnung n der Dgl. nicht im gültigen Bereich [" + Const_MinOrderN.ToString() + ", " + Const_MaxOrderN.ToString() + "]!\r\n";
			
			if (mvDglNDef.y0 == null || mvDglNDef.y0.Length != mvDglNDef.nth_order)
				rc_Str += "- Fehlende Anfangsbedingungen!\r\n";

			// steps is derived by MVDglNGew from h, x0, xmin and xmax, so bad values there show up
			// here too.
			if (mvDglNDef.steps < MVSTEPS_MIN || mvDglNDef.steps > MVSTEPS_MAX)
				rc_Str += "- Schritte (mit h, x0, xmin und xmax definiert) nicht im gültigen Bereich [" + MVSTEPS_MIN + ", " + MVSTEPS_MAX + "]!\r\n";

			if (mvDglNDef.mvGraphicNamesList == null)
				rc_Str += "- Grafik-Seiten-Objekt nicht definiert!\r\n";

			if (rc_Str.Length > 0)
				{
				MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
				return !returnValue;
				}

			// stehen schon global definierte Daten im Weg?
			mcScalar = new MCScalar(mvDglNDef.variable, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
			if (localScalarList.Contains(mcScalar))
				rc_Str += "- Die Variable [" + mcScalar.name + "] ist bereits als Konstante definiert. Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen führen!\r\n\r\n";

			// stehen schon global definierte Daten im Weg?
			for (Int32 i = 0; i < mvDglNDef.nth_order + 1; i++)
				{
				mcScalar.name = mvDglNDef.getDiff_N_name(i);
				if (localScalarList.Contains(mcScalar))
					rc_Str += "- Die Dgl.-Funktion oder ihre Ableitung [" + mcScalar.name + "] ist bereits als Konstante definiert. Dieser Namens-Konflikt könnte zu fehlerhaften Berechnungen führen!\r\n\r\n";
				}


			if (rc_Str.Length > 0)
				if (MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str + 
					"Soll die Differentialgleichung dennoch mit dieser Definition angelegt werden?", "Warnung", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
					return !returnValue;



			return returnValue;
			}

		private void textBoxXorYGreek_TextChanged(Object sender, EventArgs e)
			{
			}

		/// <summary>
		/// berechnet bei jeder Eingabe neu die Schrittzahl
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void textBoxXMinXMaxHOrX0_TextChanged(Object sender, EventArgs e)
			{
			// The steps box is cleared first, so it stays blank when any of the four fields cannot
			// be read; order n does not feed this value.
			try
				{
				this.textBoxSteps.Text = String.Empty;

				MVDglNGew mvDglNDef = new MVDglNGew();
				if ((MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmin.Text, out mvDglNDef.xmin, mcExpressionEval) != MVExpression.RCDouble.NO_ERROR))
					return;

				if ((MVExpression.getDoubleFromStringWithErrorCode(this.textBox_xmax.Text, out mvDglNDef.xmax, mcExpressionEval) != MVExpression.RCDouble.NO_ERROR))
					return;

				if ((MVExpression.getDoubleFromStringWithErrorCode(this.textBox_h.Text, out mvDglNDef.h, mcExpressionEval) != MVExpression.RCDouble.NO_ERROR))
					return;

				if ((MVExpression.getDoubleFromStringWithErrorCode(this.textBox_x0.Text, out mvDglNDef.x0, mcExpressionEval) != MVExpression.RCDouble.NO_ERROR))
					return;

				this.textBoxSteps.Text = mvDglNDef.steps.ToString();
				}
			catch (Exception er)
				{
				MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + er.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
				}
			}

		/// <summary>
		/// zeige die Daten zum gewählten Namen an
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void comboBoxName_SelectedIndexChanged(Object sender, EventArgs e)
			{
			try
				{
				// The separator string is not a plot, so selecting it finds nothing and is
				// silently ignored.
				String name = comboBoxName.SelectedItem?.ToString()??String.Empty;

				// The predicate makes sure the match is an ODE plot before the cast.
				MVDglNGew mvDglNDef = (MVDglNGew)localPlotList.Find(x => (String.Compare(x.name, name) == 0 && x.isDglNGew()));

				if (mvDglNDef != null)
					this.fillData(mvDglNDef);
				else if (String.Compare(name, "--------------------") != 0)
					MessageBox.Show("Ausgewählte Daten konnten nicht gefunden werden!");
				}
			catch (Exception er)
				{
				MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + er.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
				}
			}

		/// <summary>
		/// öffnet den Rechner-Dialog
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonCalculator_Click(Object sender, EventArgs e)
			{
			try
				{
				// lese DglDef ein

				MVFctDefinition mvFctDef = getOnlyNecessaryDataForCalculator();
				// The calculator receives a one-entry plot list holding only the temporary
				// definition, plus the local scalar copies.
				List<MVSinglePlot> plotList = new List<MVSinglePlot>{ mvFctDef };

				MVFormCalculator dlg = new MVFormCalculator(this, pOrgModel, localScalarList, plotList);
				dlg.ShowDialog();

				plotList.Clear(); plotList = null;
				}
			catch (Exception er)
				{
				MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! Ein Fehler ist aufgetreten!\r\n\r\nMessage: [" + er.Message + "]", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
				}
			}

		/// <summary>
		/// öffnet den Grafik-Dialog
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonGraphics_Click(Object sender, EventArgs e)
			{
			try
				{
				String plotName = MVExpression.getPreparedPlotNameString(this.comboBoxName.Text);
				// The dialog gets the live checkedGraphicsList, so there is no explicit copy-back
				// after it closes.
				MVFormPlotGraphics dlg = new MVFormPlotGraphics(pOrgModel.mvGraphicsList, plotName, this.checkedGraphicsList);
				dlg.ShowDialog();
				}
			catch (Exception er)
				{
				MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + er.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
				}
			}

		/// <summary>
		/// öffnet den Verfahrens-Dialog
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonMethods_Click(Object sender, EventArgs e)
			{
			try
				{
				// The methods dialog receives the temporary definition together with the current
				// mvMethodList. On OK the field takes the list held by the temporary definition,
				// and on any other result the old list is kept.
				MVDglNGew mvNDGewToCP = getOnlyNecessaryDataForMethods();

				MVFormDglGewVerfahren dlg = new MVFormDglGewVerfahren(pOrgModel, mvNDGewToCP, mvMethodList);
				if (dlg.ShowDialog() == DialogResult.OK)
					{
					this.mvMethodList = mvNDGewToCP.mvMethodList;
					}
				}
			catch (Exception er)
				{
				MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + er.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
				}
			}

		/// <summary>
		/// öffnet den Dialog für die Anfangsbedingungen
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonInitialConditions_Click(Object sender, EventArgs e)
			{
			try
				{
				// Without a readable order in range, the sizes below cannot be set, so the user is
				// told which fields are needed.
				if (!getOnlyNecessaryDataForInitialConditions(out MVDglNGew cp, out String rc_Str))
					{
					rc_Str = "Zur Eingabe der Anfangsbedingungen: Es müssen vorher einige Datenfelder korrekt eingegeben werden! Dazu gehört der" +
						" Funktionsname für y und die Ordnung n der Differentialgleichung.\r\n\n" + rc_Str;

					MessageBox.Show(rc_Str, "Hinweis!", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
					return;
					}

				// Sized to the current order, keeping earlier values by index. Example: two stored
				// values and n now 3 means entries 0 and 1 keep their numbers and entry 2 gets a
				// new real scalar.
				MCScalar[] currYdStartvalues = new MCScalar[cp.nth_order];

				for (Int32 i = 0; i < currYdStartvalues.Length; i++)
					{
					if (i < ydStartValues?.Length)
						currYdStartvalues[i] = new MCScalar(cp.getDiff_N_name(i), ydStartValues[i].d_value, MCScalar.MCScalarType.INTERMEDIATE);
					else
						currYdStartvalues[i] = new MCScalar(cp.getDiff_N_name(i), MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
					}

				// Builds the label for the point of the initial values. With variable t and a
				// readable x0 it is "t=" plus the formatted x0; with no variable name it is "x="
				// plus x0. If x0 is unreadable it is "t0", and with neither it is "x0".
				string yxNameAndValueText = 
					string.Empty;
				string xVarName = MVExpression.getPreparedNameString(this.textBoxVariableXGreek.Text);
				string xx0Value = string.Empty;
				if ((MVExpression.getDoubleFromStringWithErrorCode(this.textBox_x0.Text, out Double x0, mcExpressionEval) ==
					MVExpression.RCDouble.NO_ERROR))
					xx0Value = MVExpression.getValueString(x0);

				if ((xVarName.Length > 0) && (xx0Value.Length > 0))
					yxNameAndValueText = xVarName + "=" + xx0Value;
				else if (xx0Value.Length > 0)
					yxNameAndValueText = "x=" + xx0Value;
				else if (xVarName.Length > 0)
					yxNameAndValueText = xVarName + "0";
				else
					yxNameAndValueText = "x0";

				MVFormDglNGewInitialConditions dlg = 
					new MVFormDglNGewInitialConditions(pOrgModel, currYdStartvalues, yxNameAndValueText);

				// The array handed to the dialog becomes the stored start values only on OK, so
				// edits made to it are dropped on cancel.
				if (dlg.ShowDialog() == DialogResult.OK)
					{
					this.ydStartValues = currYdStartvalues;
					}
				}
			catch (Exception er)
				{
				MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + er.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
				}
			}

		/// <summary>
		/// löscht die ausgewählte Datenreihe
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonDelete_Click(Object sender, EventArgs e)
			{
			try
				{
				if (comboBoxName.SelectedItem == null) return;

				String selectedStr = comboBoxName.SelectedItem.ToString();

				// Removal works through MVSinglePlot equality against a new instance built only
				// from the selected name.
				localPlotList.Remove(new MVSinglePlot(selectedStr));
				updateComboBoxName();
				dialogDataChanged = true;
				}
			catch (Exception er)
				{
				MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + er.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
				}
			}

		/// <summary>
		/// fügt die neue Datenreihe in die Liste ein (mit dem gleichen Namen wird sie ersetzt)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonAdd_Click(Object sender, EventArgs e)
			{
			MVDglNGew mvDglNDef;
			MVSinglePlot findMacroPlot = null;

			try
				{
				if ((mvDglNDef = this.getDataItem(out String rc_Str)) == null)
					return;

				if (rc_Str.Length > 0)
					{
					MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
					return;
					}

				// gibt es schon Einträge dieses Namens?
				if (this.validationCheck(mvDglNDef, out rc_Str))
					{
					// Searches every plot type, because names must be unique across the whole
					// list.
					findMacroPlot = this.localPlotList.Find(x => String.Compare(x.name, mvDglNDef.name) == 0);

					// Replacing an existing ODE plot keeps its pen and legend, and copyTo writes
					// into the existing object, so its position and identity in the list stay the
					// same.
					if (findMacroPlot?.isDglNGew() == true)
						{
						findMacroPlot.mvPen.copyTo(mvDglNDef.mvPen);
						findMacroPlot.mvLegend.copyTo(mvDglNDef.mvLegend);

						mvDglNDef.copyTo((MVDglNGew)findMacroPlot);
						}
					else
						{
						// A plot of another type with the same name is removed and replaced, which
						// leaves the count unchanged; only a truly new name is checked against the
						// plot limit.
						if (findMacroPlot != null) localPlotList.Remove(findMacroPlot);
						else if (this.localPlotList.Count >= MVModel.Const_MaxPlotsCount)
							{
							MessageBox.Show("Die maximale Anzahl [" + MVModel.Const_MaxPlotsCount.ToString() +
								"] von Plots ist bereits erreicht! Die Differentialgleichung kann nicht in die Liste aufgenommen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
							return;
							}

						// A new or replacing entry starts with no additional functions and only
						// the current graphics page; the field is reset too, so the next Add
						// starts from the same default.
						mvDglNDef.mvAddFctList = new List<MVAddDglFct>();
						this.checkedGraphicsList = new List<String>() { pOrgModel.mvGraphics.name };
						mvDglNDef.mvGraphicNamesList = new List<String>(this.checkedGraphicsList);
						
						localPlotList.Add(mvDglNDef);
						}

					updateComboBoxName();
					this.dialogDataChanged = true;
					}
				}
			catch (Exception er)
				{
				MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\nMessage: [" + er.Message + "]", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
				}
			}

		/// <summary>
		/// Dialog beenden, alle Daten verwerfen
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonCancel_Click(Object sender, EventArgs e)
			{
			try
				{
				// pOrgPlotList is left as it was; the caller's data changes only through OK.
				localPlotList.Clear();
				Close();
				}
			catch (Exception er)
				{
				MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + er.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
				}
			}

		/// <summary>
		/// Dialog beenden, alle Daten an die aufrufende Funktion zurück geben
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonOk_Click(Object sender, EventArgs e)
			{
			try
				{
				// The caller's list object is kept but its contents are replaced, so it then holds
				// the copied plot objects from this dialog.
				pOrgPlotList.Clear();
				foreach (MVSinglePlot sP in localPlotList)
					pOrgPlotList.Add(sP);

				localPlotList.Clear();

				// When nothing changed, no result is set; a modal form closed this way reports
				// Cancel.
				if (dialogDataChanged) DialogResult = DialogResult.OK;

				Close();
				}
			catch (Exception er)
				{
				MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + er.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
				}
			}

		/// <summary>
		/// Behandlung von F1 für die Hilfe, ESC Dialog beenden
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MVDglNGewForm_KeyDown(Object sender, KeyEventArgs e)
			{
			// KeyPreview is on, so the form sees these keys before its WinForms child controls;
			// Esc takes the same path as the cancel button.
			if (e.KeyCode == Keys.F1)
				{
				Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "gewöhnliche Dgl. n-ter Ordnung");
				}

			else if (e.KeyCode == Keys.Escape) this.buttonCancel_Click(sender, null);
			}

		/// <summary>
		/// Behandlung von F1 für die Hilfe, ESC Dialog beenden
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void greekUserControl_KeyDown(Object sender, System.Windows.Input.KeyEventArgs e)
			{
			// The hosted Greek text controls raise WPF key events; this handler gives them the
			// same F1 help and Esc behavior as the form.
			if (e.Key == System.Windows.Input.Key.F1)
				{
				Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "gewöhnliche Dgl. n-ter Ordnung");
				}
			else if (e.Key == System.Windows.Input.Key.Escape) this.buttonCancel_Click(sender, null);
			}


		#region designer
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TextBox textBoxSteps;
		private System.Windows.Forms.Label labelSteps;
		private System.Windows.Forms.Button buttonMethods;
		private System.Windows.Forms.TextBox textBox_h;
		private System.Windows.Forms.Label label_h;
		private System.Windows.Forms.Integration.ElementHost elementHost3;
		private MVControlTextBoxGreek textBoxFunctionYGreek;
		private System.Windows.Forms.Label labelFunction;
		private System.Windows.Forms.Integration.ElementHost elementHost2;
		private MVControlTextBoxGreek textBoxVariableXGreek;
		private System.Windows.Forms.Button buttonGraphics;
		private System.Windows.Forms.Button buttonCalculator;
		private System.Windows.Forms.CheckBox checkBoxVisible;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.TextBox textBox_x0;
		private System.Windows.Forms.Label label_x0;
		private System.Windows.Forms.TextBox textBox_xmax;
		private System.Windows.Forms.Label label_xmax;
		private System.Windows.Forms.TextBox textBox_xmin;
		private System.Windows.Forms.Label label_xmin;
		private System.Windows.Forms.Label labelVariable;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.ComboBox comboBoxName;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Integration.ElementHost elementHost1;
		private MVControlTextBoxGreek textBox_DglFctGreek;
		private System.Windows.Forms.Label label_ys0;
		private System.Windows.Forms.Label label_orderN;
		private System.Windows.Forms.TextBox textBoxOrderN;
		private System.Windows.Forms.Button buttonInitialConditions;
		private System.Windows.Forms.PictureBox pictureBox2;

		protected override void Dispose(Boolean disposing)
			{
			if (disposing && (components != null))
				{
				components.Dispose();
				}
			base.Dispose(disposing);
			}

		/// <summary>
		/// Besides layout, this wires the TextChanged events of xmin, xmax, h and x0 to the step
		/// count, and fixes the window size by making the minimum and maximum sizes equal.
		/// </summary>
		private void InitializeComponent()
			{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MVFormDglNGew));
			this.textBoxSteps = new System.Windows.Forms.TextBox();
			this.labelSteps = new System.Windows.Forms.Label();
			this.buttonMethods = new System.Windows.Forms.Button();
			this.textBox_h = new System.Windows.Forms.TextBox();
			this.label_h = new System.Windows.Forms.Label();
			this.labelFunction = new System.Windows.Forms.Label();
			this.buttonGraphics = new System.Windows.Forms.Button();
			this.buttonCalculator = new System.Windows.Forms.Button();
			this.checkBoxVisible = new System.Windows.Forms.CheckBox();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.textBox_x0 = new System.Windows.Forms.TextBox();
			this.label_x0 = new System.Windows.Forms.Label();
			this.textBox_xmax = new System.Windows.Forms.TextBox();
			this.label_xmax = new System.Windows.Forms.Label();
			this.textBox_xmin = new System.Windows.Forms.TextBox();
			this.label_xmin = new System.Windows.Forms.Label();
			this.labelVariable = new System.Windows.Forms.Label();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.comboBoxName = new System.Windows.Forms.ComboBox();
			this.labelName = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
			this.textBoxFunctionYGreek = new MVControlTextBoxGreek();
			this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
			this.textBoxVariableXGreek = new MVControlTextBoxGreek();
			this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
			this.textBox_DglFctGreek = new MVControlTextBoxGreek();
			this.label_ys0 = new System.Windows.Forms.Label();
			this.label_orderN = new System.Windows.Forms.Label();
			this.textBoxOrderN = new System.Windows.Forms.TextBox();
			this.buttonInitialConditions = new System.Windows.Forms.Button();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			this.SuspendLayout();
			// 
			// textBoxSteps
			// 
			this.textBoxSteps.Enabled = false;
			this.textBoxSteps.Location = new System.Drawing.Point(101, 382);
			this.textBoxSteps.MaxLength = 64;
			this.textBoxSteps.Name = "textBoxSteps";
			this.textBoxSteps.Size = new System.Drawing.Size(108, 20);
			this.textBoxSteps.TabIndex = 15;
			// 
			// labelSteps
			// 
			this.labelSteps.AutoSize = true;
			this.labelSteps.Location = new System.Drawing.Point(28, 385);
			this.labelSteps.Name = "labelSteps";
			this.labelSteps.Size = new System.Drawing.Size(46, 13);
			this.labelSteps.TabIndex = 14;
			this.labelSteps.Text = "Schritte:";
			// 
			// buttonMethods
			// 
			this.buttonMethods.Location = new System.Drawing.Point(69, 450);
			this.buttonMethods.Name = "buttonMethods";
			this.buttonMethods.Size = new System.Drawing.Size(110, 23);
			this.buttonMethods.TabIndex = 23;
			this.buttonMethods.Text = "Verfahren...";
			this.buttonMethods.UseVisualStyleBackColor = true;
			this.buttonMethods.Click += new System.EventHandler(this.buttonMethods_Click);
			// 
			// textBox_h
			// 
			this.textBox_h.Location = new System.Drawing.Point(101, 356);
			this.textBox_h.MaxLength = 64;
			this.textBox_h.Name = "textBox_h";
			this.textBox_h.Size = new System.Drawing.Size(108, 20);
			this.textBox_h.TabIndex = 13;
			this.textBox_h.TextChanged += new System.EventHandler(this.textBoxXMinXMaxHOrX0_TextChanged);
			// 
			// label_h
			// 
			this.label_h.AutoSize = true;
			this.label_h.Location = new System.Drawing.Point(28, 359);
			this.label_h.Name = "label_h";
			this.label_h.Size = new System.Drawing.Size(16, 13);
			this.label_h.TabIndex = 12;
			this.label_h.Text = "h:";
			// 
			// labelFunction
			// 
			this.labelFunction.AutoSize = true;
			this.labelFunction.Location = new System.Drawing.Point(28, 129);
			this.labelFunction.Name = "labelFunction";
			this.labelFunction.Size = new System.Drawing.Size(59, 13);
			this.labelFunction.TabIndex = 3;
			this.labelFunction.Text = "Funktion y:";
			// 
			// buttonGraphics
			// 
			this.buttonGraphics.Location = new System.Drawing.Point(322, 450);
			this.buttonGraphics.Name = "buttonGraphics";
			this.buttonGraphics.Size = new System.Drawing.Size(110, 23);
			this.buttonGraphics.TabIndex = 25;
			this.buttonGraphics.Text = "in Grafiken...";
			this.buttonGraphics.UseVisualStyleBackColor = true;
			this.buttonGraphics.Click += new System.EventHandler(this.buttonGraphics_Click);
			// 
			// buttonCalculator
			// 
			this.buttonCalculator.Location = new System.Drawing.Point(357, 302);
			this.buttonCalculator.Name = "buttonCalculator";
			this.buttonCalculator.Size = new System.Drawing.Size(75, 23);
			this.buttonCalculator.TabIndex = 16;
			this.buttonCalculator.Text = "Rechner...";
			this.buttonCalculator.UseVisualStyleBackColor = true;
			this.buttonCalculator.Click += new System.EventHandler(this.buttonCalculator_Click);
			// 
			// checkBoxVisible
			// 
			this.checkBoxVisible.AutoSize = true;
			this.checkBoxVisible.Checked = true;
			this.checkBoxVisible.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxVisible.Location = new System.Drawing.Point(322, 427);
			this.checkBoxVisible.Name = "checkBoxVisible";
			this.checkBoxVisible.Size = new System.Drawing.Size(56, 17);
			this.checkBoxVisible.TabIndex = 24;
			this.checkBoxVisible.Text = "Visible";
			this.checkBoxVisible.UseVisualStyleBackColor = true;
			// 
			// buttonOk
			// 
			this.buttonOk.Location = new System.Drawing.Point(307, 495);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(140, 23);
			this.buttonOk.TabIndex = 29;
			this.buttonOk.Text = "ok";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(54, 495);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(140, 23);
			this.buttonCancel.TabIndex = 28;
			this.buttonCancel.Text = "abbrechen";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// textBox_x0
			// 
			this.textBox_x0.Location = new System.Drawing.Point(345, 356);
			this.textBox_x0.MaxLength = 64;
			this.textBox_x0.Name = "textBox_x0";
			this.textBox_x0.Size = new System.Drawing.Size(87, 20);
			this.textBox_x0.TabIndex = 20;
			this.textBox_x0.TextChanged += new System.EventHandler(this.textBoxXMinXMaxHOrX0_TextChanged);
			// 
			// label_x0
			// 
			this.label_x0.AutoSize = true;
			this.label_x0.Location = new System.Drawing.Point(277, 359);
			this.label_x0.Name = "label_x0";
			this.label_x0.Size = new System.Drawing.Size(21, 13);
			this.label_x0.TabIndex = 19;
			this.label_x0.Text = "x0:";
			// 
			// textBox_xmax
			// 
			this.textBox_xmax.Location = new System.Drawing.Point(101, 330);
			this.textBox_xmax.MaxLength = 64;
			this.textBox_xmax.Name = "textBox_xmax";
			this.textBox_xmax.Size = new System.Drawing.Size(108, 20);
			this.textBox_xmax.TabIndex = 11;
			this.textBox_xmax.TextChanged += new System.EventHandler(this.textBoxXMinXMaxHOrX0_TextChanged);
			// 
			// label_xmax
			// 
			this.label_xmax.AutoSize = true;
			this.label_xmax.Location = new System.Drawing.Point(28, 333);
			this.label_xmax.Name = "label_xmax";
			this.label_xmax.Size = new System.Drawing.Size(40, 13);
			this.label_xmax.TabIndex = 10;
			this.label_xmax.Text = "x_max:";
			// 
			// textBox_xmin
			// 
			this.textBox_xmin.Location = new System.Drawing.Point(101, 304);
			this.textBox_xmin.MaxLength = 64;
			this.textBox_xmin.Name = "textBox_xmin";
			this.textBox_xmin.Size = new System.Drawing.Size(108, 20);
			this.textBox_xmin.TabIndex = 9;
			this.textBox_xmin.TextChanged += new System.EventHandler(this.textBoxXMinXMaxHOrX0_TextChanged);
			// 
			// label_xmin
			// 
			this.label_xmin.AutoSize = true;
			this.label_xmin.Location = new System.Drawing.Point(28, 307);
			this.label_xmin.Name = "label_xmin";
			this.label_xmin.Size = new System.Drawing.Size(37, 13);
			this.label_xmin.TabIndex = 8;
			this.label_xmin.Text = "x_min:";
			// 
			// labelVariable
			// 
			this.labelVariable.AutoSize = true;
			this.labelVariable.Location = new System.Drawing.Point(28, 158);
			this.labelVariable.Name = "labelVariable";
			this.labelVariable.Size = new System.Drawing.Size(56, 13);
			this.labelVariable.TabIndex = 5;
			this.labelVariable.Text = "Variable x:";
			// 
			// buttonDelete
			// 
			this.buttonDelete.Location = new System.Drawing.Point(372, 57);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(75, 23);
			this.buttonDelete.TabIndex = 27;
			this.buttonDelete.Text = "löschen";
			this.buttonDelete.UseVisualStyleBackColor = true;
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonAdd
			// 
			this.buttonAdd.Location = new System.Drawing.Point(372, 28);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(75, 23);
			this.buttonAdd.TabIndex = 26;
			this.buttonAdd.Text = "setzen";
			this.buttonAdd.UseVisualStyleBackColor = true;
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// comboBoxName
			// 
			this.comboBoxName.FormattingEnabled = true;
			this.comboBoxName.Location = new System.Drawing.Point(101, 28);
			this.comboBoxName.MaxLength = 48;
			this.comboBoxName.Name = "comboBoxName";
			this.comboBoxName.Size = new System.Drawing.Size(224, 21);
			this.comboBoxName.TabIndex = 2;
			this.comboBoxName.SelectedIndexChanged += new System.EventHandler(this.comboBoxName_SelectedIndexChanged);
			// 
			// labelName
			// 
			this.labelName.AutoSize = true;
			this.labelName.Location = new System.Drawing.Point(28, 31);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(38, 13);
			this.labelName.TabIndex = 1;
			this.labelName.Text = "Name:";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(101, 77);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(224, 30);
			this.pictureBox1.TabIndex = 56;
			this.pictureBox1.TabStop = false;
			// 
			// elementHost3
			// 
			this.elementHost3.Location = new System.Drawing.Point(101, 125);
			this.elementHost3.Name = "elementHost3";
			this.elementHost3.Size = new System.Drawing.Size(148, 23);
			this.elementHost3.TabIndex = 4;
			this.elementHost3.Text = "elementHost3";
			this.elementHost3.Child = this.textBoxFunctionYGreek;
			// 
			// elementHost2
			// 
			this.elementHost2.Location = new System.Drawing.Point(101, 154);
			this.elementHost2.Name = "elementHost2";
			this.elementHost2.Size = new System.Drawing.Size(148, 23);
			this.elementHost2.TabIndex = 6;
			this.elementHost2.Text = "elementHost2";
			this.elementHost2.Child = this.textBoxVariableXGreek;
			// 
			// elementHost1
			// 
			this.elementHost1.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.elementHost1.Location = new System.Drawing.Point(101, 197);
			this.elementHost1.Name = "elementHost1";
			this.elementHost1.Size = new System.Drawing.Size(346, 87);
			this.elementHost1.TabIndex = 7;
			this.elementHost1.Text = "elementHost1";
			this.elementHost1.Child = this.textBox_DglFctGreek;
			// 
			// label_ys0
			// 
			this.label_ys0.AutoSize = true;
			this.label_ys0.Location = new System.Drawing.Point(277, 385);
			this.label_ys0.Name = "label_ys0";
			this.label_ys0.Size = new System.Drawing.Size(32, 13);
			this.label_ys0.TabIndex = 21;
			this.label_ys0.Text = "y(x0):";
			// 
			// label_orderN
			// 
			this.label_orderN.AutoSize = true;
			this.label_orderN.Location = new System.Drawing.Point(277, 332);
			this.label_orderN.Name = "label_orderN";
			this.label_orderN.Size = new System.Drawing.Size(60, 13);
			this.label_orderN.TabIndex = 17;
			this.label_orderN.Text = "Ordnung n:";
			// 
			// textBoxOrderN
			// 
			this.textBoxOrderN.Location = new System.Drawing.Point(345, 329);
			this.textBoxOrderN.MaxLength = 64;
			this.textBoxOrderN.Name = "textBoxOrderN";
			this.textBoxOrderN.Size = new System.Drawing.Size(87, 20);
			this.textBoxOrderN.TabIndex = 18;
			// 
			// buttonInitialConditions
			// 
			this.buttonInitialConditions.Location = new System.Drawing.Point(345, 380);
			this.buttonInitialConditions.Name = "buttonInitialConditions";
			this.buttonInitialConditions.Size = new System.Drawing.Size(87, 23);
			this.buttonInitialConditions.TabIndex = 22;
			this.buttonInitialConditions.Text = "Anfangsbed.";
			this.buttonInitialConditions.UseVisualStyleBackColor = true;
			this.buttonInitialConditions.Click += new System.EventHandler(this.buttonInitialConditions_Click);
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(31, 197);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(56, 25);
			this.pictureBox2.TabIndex = 68;
			this.pictureBox2.TabStop = false;
			// 
			// MVFormDglNGew
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(487, 545);
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.buttonInitialConditions);
			this.Controls.Add(this.textBoxOrderN);
			this.Controls.Add(this.label_orderN);
			this.Controls.Add(this.label_ys0);
			this.Controls.Add(this.elementHost1);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.textBoxSteps);
			this.Controls.Add(this.labelSteps);
			this.Controls.Add(this.buttonMethods);
			this.Controls.Add(this.textBox_h);
			this.Controls.Add(this.label_h);
			this.Controls.Add(this.elementHost3);
			this.Controls.Add(this.labelFunction);
			this.Controls.Add(this.elementHost2);
			this.Controls.Add(this.buttonGraphics);
			this.Controls.Add(this.buttonCalculator);
			this.Controls.Add(this.checkBoxVisible);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.textBox_x0);
			this.Controls.Add(this.label_x0);
			this.Controls.Add(this.textBox_xmax);
			this.Controls.Add(this.label_xmax);
			this.Controls.Add(this.textBox_xmin);
			this.Controls.Add(this.label_xmin);
			this.Controls.Add(this.labelVariable);
			this.Controls.Add(this.buttonDelete);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.comboBoxName);
			this.Controls.Add(this.labelName);
			this.KeyPreview = true;
			this.MaximumSize = new System.Drawing.Size(503, 584);
			this.MinimumSize = new System.Drawing.Size(503, 584);
			this.Name = "MVFormDglNGew";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Gewöhnliche Dgl. n-ter Ordnung";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVDglNGewForm_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
			}
		#endregion
		}

	}
