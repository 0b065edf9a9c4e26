/*
 * A modal WinForms dialog that lets the user pick which numerical methods are run for an ordinary
 * differential equation and, for a first-order equation, the x and y grid counts of the direction
 * field. The constructor loads the current method list and counts into check boxes and text boxes
 * through fillData. On OK, getDataItem reads the controls into a scratch MVDglGew and a fresh
 * method list, and validationCheck range-checks the counts. Only when both pass are the list and
 * counts written back to the caller's equation and the dialog closed with DialogResult.OK;
 * otherwise the caller's objects stay untouched.
 */
using System.Collections.Generic;
using System;
using System.Windows.Forms;

using SelvaVel;

namespace MVDgl
{
    /// <summary>
    /// Summary description for MVFormDglGewVerfahren.
    /// </summary>
    public class MVFormDglGewVerfahren : System.Windows.Forms.Form {
        /// <summary>
        /// The caller's model, equation and current method list. The form writes to pOrgDgl only in
        /// buttonOk_Click after every check has passed, and reads pOrgDglMethods so that methods
        /// that stay checked keep their existing instances.
        /// </summary>
        private MVModel pOrgModel = null;
        private MVDglGew pOrgDgl = null;
        private List<MVDglMethod> pOrgDglMethods = null;

        /// <summary>
        /// Evaluator handed to the text-to-number conversion of the step fields. Only the model's
        /// scalar list is supplied; matrices and functions are passed as null.
        /// </summary>
        private MCExpressionEval mcExpressionEval;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBoxGraphic;
        private System.Windows.Forms.CheckBox checkBoxRichtungsfeld;
        private System.Windows.Forms.GroupBox groupBoxSinglestep;
        private System.Windows.Forms.CheckBox checkBoxRungeKutta;
        private System.Windows.Forms.CheckBox checkBoxEulerImproved;
        private System.Windows.Forms.CheckBox checkBoxHeun;
        private System.Windows.Forms.CheckBox checkBoxEuler;
        private System.Windows.Forms.GroupBox groupBoxMultistep;
        private System.Windows.Forms.CheckBox checkBoxMilneSimpson;
        private System.Windows.Forms.CheckBox checkBoxAdamsBashforth;
        private System.Windows.Forms.CheckBox checkBoxMidPoint;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelYSteps;
        /// <summary>
        /// Both step fields accept at most four characters (MaxLength 4 in InitializeComponent)
        /// before their text is parsed in getDataItem.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxRichtungsFeldYSteps;
        private System.Windows.Forms.TextBox textBoxRichtungsFeldXSteps;
        private System.Windows.Forms.Label labelXSteps;
        
        /// <summary>
        /// InitializeComponent must run first, because fillData and the Enabled change below touch
        /// controls it creates.
        /// </summary>
        public MVFormDglGewVerfahren(MVModel pOM, MVDglGew pOD, List<MVDglMethod> pOML) {
            InitializeComponent();

            // Loads the icon as an embedded resource located relative to this form's type.
            this.Icon = new System.Drawing.Icon(this.GetType(), "MVDgl_Icon17.ico");

            pOrgModel = pOM; 
            pOrgDgl = pOD;   
            pOrgDglMethods = pOML;

            // Built after pOrgModel is assigned, since it reads that model's scalar list.
            mcExpressionEval = new MCExpressionEval(pOrgModel.mcScalarList, (List<MCMat>)null, (List<MCFct>)null);

            // For any equation that is not first order, the whole direction-field group stays
            // disabled, and fillData leaves its controls unfilled.
            if (!pOrgDgl.isDgl1Gew()) {
                groupBoxGraphic.Enabled = false;
            }

            fillData(pOrgDgl, pOrgDglMethods);
        }

        /// <summary>
        /// Checks a box whenever the list holds at least one method matching that box's predicate,
        /// so duplicates or the list's order make no difference. The step fields show the
        /// equation's current counts as plain integers.
        /// </summary>
        private void fillData(MVDglGew mvDglDef, List<MVDglMethod> mvMethodList) {
            
            // ein Verfahren (z.B. richtungsfeld) ist nur vorhanden, wenn die
            // gewöhnliche Dgl 1.Ordnung vorhanden ist
            if (mvDglDef.isDgl1Gew()) {
                // welche Verfahren
                //
                checkBoxRichtungsfeld.Checked  = mvMethodList.Find(x => x.isDirectionField()) != null;

                // welche Schrittweite
                //
                textBoxRichtungsFeldXSteps.Text = mvDglDef.nrOfDirFieldX.ToString();
                textBoxRichtungsFeldYSteps.Text = mvDglDef.nrOfDirFieldY.ToString();
            }

            checkBoxEuler.Checked        = mvMethodList.Find(x => x.isEuler()) != null;
            checkBoxEulerImproved.Checked= mvMethodList.Find(x => x.isEulerImproved()) != null;
            checkBoxHeun.Checked         = mvMethodList.Find(x => x.isHeun()) != null;
            checkBoxRungeKutta.Checked   = mvMethodList.Find(x => x.isRungeKutta()) != null;
            
            checkBoxMidPoint.Checked     = mvMethodList.Find(x => x.isMidPoint()) != null;
            checkBoxMilneSimpson.Checked = mvMethodList.Find(x => x.isMilneSipson()) != null;
            checkBoxAdamsBashforth.Checked=mvMethodList.Find(x => x.isAdamsBashforth()) != null;
        }

        /// <summary>
        /// Rebuilds the method list in a fixed order: direction field, Euler, improved Euler, Heun,
        /// Runge-Kutta, midpoint, Milne-Simpson, Adams-Bashforth, whatever order the original list
        /// had. Each checked method reuses the matching object from the original list, which keeps
        /// its settings. Otherwise it takes a copy from the template list in MVVarious. Parse
        /// failures are collected in rc_Str rather than thrown.
        /// </summary>
        private List<MVDglMethod> getDataItem(MVDglGew mvDglDef, out string rc_Str) {
            List<MVDglMethod> lRetList = new List<MVDglMethod>();
            MVDglMethod lMethod = null;
            MVExpression.RCDouble errorCode;
            string errString = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";
            rc_Str= string.Empty;

            // ein Verfahren (z.B. richtungsfeld) ist nur vorhanden, wenn die
            // gewöhnliche Dgl 1.Ordnung vorhanden ist
            if (pOrgDgl.isDgl1Gew()) {
                // welches Verfahren
                //
                if (checkBoxRichtungsfeld.Checked) {
                    // Reusing the existing instance instead of a template copy keeps any settings
                    // the user made earlier on that method.
                    lMethod = pOrgDglMethods.Find(x => x.isDirectionField());
                    if (lMethod != null) {
                        lRetList.Add(lMethod);
                    } else {
                        lRetList.Add( MVVarious.mvDglMethodList.Find(x => x.isDirectionField())?.getCopy() );
                    }
                }

                // welche Schrittweite
                //
                double value;
                // x-Schrittweite - test auch, wenn das direction-field nicht ausgwählt wird
                if ((errorCode = MVExpression.getDoubleFromStringWithErrorCode(textBoxRichtungsFeldXSteps.Text, out value, mcExpressionEval)) != default(MVExpression.RCDouble)) {
                    rc_Str += "- x-Schritte im Richtungsfeld \t- ErrorCode [" + errorCode.ToString() + "]\r\n";
                }
                // The parsed double is truncated toward zero, so an entry evaluating to 12.7
                // stores 12. The assignment happens even after a parse error, but the caller then
                // rejects the data because rc_Str is non-empty.
                mvDglDef.nrOfDirFieldX = (int)value;

                // y-Schrittweite - test auch, wenn das direction-field nicht ausgwählt wird
                if ((errorCode = MVExpression.getDoubleFromStringWithErrorCode(textBoxRichtungsFeldYSteps.Text, out value, mcExpressionEval)) != default(MVExpression.RCDouble)) {
                    rc_Str += "- y-Schritte im Richtungsfeld \t- ErrorCode [" + errorCode.ToString() + "]\r\n";
                }
                // Same truncation as for x. Both counts go into the scratch object passed by the
                // caller, not into pOrgDgl.
                mvDglDef.nrOfDirFieldY = (int)value;
            }

            // welches Verfahren
            //
            
            if (checkBoxEuler.Checked) {
                lMethod = pOrgDglMethods.Find(x => x.isEuler());
                if (lMethod != null) {
                    lRetList.Add(lMethod);
                } else {
                    lRetList.Add(MVVarious.mvDglMethodList.Find(x => x.isEuler())?.getCopy());
                }
            }
            
            if (checkBoxEulerImproved.Checked) {
                lMethod = pOrgDglMethods.Find(x => x.isEulerImproved());
                if (lMethod != null) {
                    lRetList.Add(lMethod);
                } else {
                   lRetList.Add( MVVarious.mvDglMethodList.Find(x => x.isEulerImproved())?.getCopy() );
                }
            }
            
            if (checkBoxHeun.Checked) {
                lMethod = pOrgDglMethods.Find(x => x.isHeun());
                if (lMethod != null) {
                    lRetList.Add(lMethod);
                } else {
                    lRetList.Add(MVVarious.mvDglMethodList.Find(x => x.isHeun())?.getCopy());
                }
            }
            
            if (checkBoxRungeKutta.Checked) {
                lMethod = pOrgDglMethods.Find(x => x.isRungeKutta());
                if (lMethod != null) {
                    lRetList.Add(lMethod);
                } else {
                    lRetList.Add(MVVarious.mvDglMethodList.Find(x => x.isRungeKutta())?.getCopy());
                }
            }

            if (checkBoxMidPoint.Checked) {
                lMethod = pOrgDglMethods.Find(x => x.isMidPoint());
                if (lMethod != null) {
                    lRetList.Add(lMethod);
                } else {
                    lRetList.Add(MVVarious.mvDglMethodList.Find(x => x.isMidPoint())?.getCopy());
                }
            }
            
            if (checkBoxMilneSimpson.Checked) {
                lMethod = pOrgDglMethods.Find(x => x.isMilneSipson());
                if (lMethod != null) {
                    lRetList.Add(lMethod);
                } else {
                    lRetList.Add(MVVarious.mvDglMethodList.Find(x => x.isMilneSipson())?.getCopy());
                }
            }
            
            if (checkBoxAdamsBashforth.Checked) {
                lMethod = pOrgDglMethods.Find(x => x.isAdamsBashforth());
                if (lMethod != null) {
                    lRetList.Add(lMethod);
                } else {
                    lRetList.Add(MVVarious.mvDglMethodList.Find(x => x.isAdamsBashforth())?.getCopy());
                }
            }

            // The header is added only when at least one error was collected, so an empty rc_Str
            // is the caller's signal that every field parsed.
            if (rc_Str.Length > 0) {
                rc_Str = errString + rc_Str;
            }

            return lRetList;
        }

        /// <summary>
        /// Accepts counts from 2 to 100 inclusive. For example, 1 or 101 fails and 2 or 100 passes.
        /// Counts are checked only for a first-order equation; otherwise the result is always true.
        /// The method shows its own message box on failure and returns true exactly when no message
        /// was built.
        /// </summary>
        private bool validationCheck(MVDglGew mvDglDef, List<MVDglMethod> mvMethodList, out string rc_Str) {
            rc_Str=string.Empty;

            // überprüfe die schrittweiten des richtungsfeldes
            //
            if (pOrgDgl.isDgl1Gew()) {
                if (mvDglDef.nrOfDirFieldX < 2 || mvDglDef.nrOfDirFieldX > 100) {
                    rc_Str += "- Richtungsfeld-Schritte (x-Schritte) nicht im gültigen Bereich [" + 2.ToString() + ", " + 100.ToString() + "]!\r\n";
                }

                if (mvDglDef.nrOfDirFieldY < 2 || mvDglDef.nrOfDirFieldY > 100) {
                    rc_Str += "- Richtungsfeld-Schritte (y-Schritte) nicht im gültigen Bereich [" + 2.ToString() + ", " + 100.ToString() + "]!\r\n";
                }
            }

            if (rc_Str.Length > 0) {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
            }

            return rc_Str.Length == 0;
        }

        #region Control events
        #region button
        /// <summary>
        /// Closes without setting DialogResult, so the caller's objects keep their previous state.
        /// </summary>
        private void buttonCancel_Click(object sender, System.EventArgs e) {
            try {
                this.Close();
            } catch(Exception excpt) {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + excpt.Message + "]\r\n", "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }
        #endregion

        /// <summary>
        /// Works on a fresh MVDglGew so that neither parse errors nor out-of-range counts can leave
        /// pOrgDgl partly changed. Parse errors are reported and stop here before the range check
        /// runs.
        /// </summary>
        private void buttonOk_Click(object sender, System.EventArgs e) {
            try {
                MVDglGew lDefinedDgl = new MVDglGew();
                List<MVDglMethod> lMethodList = this.getDataItem(lDefinedDgl, out string lDataItemStr);
                if (lDataItemStr.Length > 0) {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + lDataItemStr, "Fehler");

                    return;
                }
                if (validationCheck(lDefinedDgl, lMethodList, out lDataItemStr)) {
                    // Replaces the list as a whole, so any method whose box is unchecked is
                    // dropped from the equation.
                    pOrgDgl.mvMethodList = lMethodList;

                    // die Schrittweiten beim Richtungsfeld werden nur gesetzt, 
                    // wenn die Dgl auch existiert
                    if (pOrgDgl.isDgl1Gew()) {
                        // Copied only for a first-order equation, since only then did getDataItem
                        // fill the scratch counts.
                        pOrgDgl.nrOfDirFieldX = lDefinedDgl.nrOfDirFieldX;
                        pOrgDgl.nrOfDirFieldY = lDefinedDgl.nrOfDirFieldY;
                    }

                    // Set before Close so that the code which showed the dialog sees OK.
                    DialogResult = DialogResult.OK;
                    this.Close();
                }
            } catch(Exception excpt) {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\nMessage: [" + excpt.Message + "]", "Fehler", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// The form has KeyPreview set, so it receives F1 and Escape before the focused control
        /// does. F1 opens the help file's keyword index at the numerical-methods entry, and Escape
        /// behaves like the cancel button.
        /// </summary>
        private void MVFormDglGewVerfahren_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            if (e.KeyCode == Keys.F1) {
                Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "numerische Verfahren");
            } else if (e.KeyCode == Keys.Escape) {
                this.buttonCancel_Click(sender, null);
            }
        }

        /// <summary>
        /// Gives the same F1 and Escape handling for key events of the System.Windows.Input kind.
        /// </summary>
        private void greekUserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if (e.Key == System.Windows.Input.Key.F1) {
                Help.ShowHelp(this, "MVDglHelp.chm", HelpNavigator.KeywordIndex, "numerische Verfahren");
            } else if (e.Key == System.Windows.Input.Key.Escape) {
                this.buttonCancel_Click(sender, null);
            }
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // Only managed designer components are released, and only when called with disposing
            // true.
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.groupBoxGraphic = new System.Windows.Forms.GroupBox();
            this.labelYSteps = new System.Windows.Forms.Label();
            this.textBoxRichtungsFeldYSteps = new System.Windows.Forms.TextBox();
            this.textBoxRichtungsFeldXSteps = new System.Windows.Forms.TextBox();
            this.labelXSteps = new System.Windows.Forms.Label();
            this.checkBoxRichtungsfeld = new System.Windows.Forms.CheckBox();
            this.groupBoxSinglestep = new System.Windows.Forms.GroupBox();
            this.checkBoxRungeKutta = new System.Windows.Forms.CheckBox();
            this.checkBoxEulerImproved = new System.Windows.Forms.CheckBox();
            this.checkBoxHeun = new System.Windows.Forms.CheckBox();
            this.checkBoxEuler = new System.Windows.Forms.CheckBox();
            this.groupBoxMultistep = new System.Windows.Forms.GroupBox();
            this.checkBoxMilneSimpson = new System.Windows.Forms.CheckBox();
            this.checkBoxAdamsBashforth = new System.Windows.Forms.CheckBox();
            this.checkBoxMidPoint = new System.Windows.Forms.CheckBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxGraphic.SuspendLayout();
            this.groupBoxSinglestep.SuspendLayout();
            this.groupBoxMultistep.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxGraphic
            // 
            this.groupBoxGraphic.Controls.Add(this.labelYSteps);
            this.groupBoxGraphic.Controls.Add(this.textBoxRichtungsFeldYSteps);
            this.groupBoxGraphic.Controls.Add(this.textBoxRichtungsFeldXSteps);
            this.groupBoxGraphic.Controls.Add(this.labelXSteps);
            this.groupBoxGraphic.Controls.Add(this.checkBoxRichtungsfeld);
            this.groupBoxGraphic.Location = new System.Drawing.Point(44, 28);
            this.groupBoxGraphic.Name = "groupBoxGraphic";
            this.groupBoxGraphic.Size = new System.Drawing.Size(375, 50);
            this.groupBoxGraphic.TabIndex = 1;
            this.groupBoxGraphic.TabStop = false;
            this.groupBoxGraphic.Text = "grafisches Verfahren";
            // 
            // labelYSteps
            // 
            this.labelYSteps.AutoSize = true;
            this.labelYSteps.Location = new System.Drawing.Point(264, 20);
            this.labelYSteps.Name = "labelYSteps";
            this.labelYSteps.Size = new System.Drawing.Size(60, 13);
            this.labelYSteps.TabIndex = 6;
            this.labelYSteps.Text = "y-Schritten ";
            // 
            // textBoxRichtungsFeldYSteps
            // 
            this.textBoxRichtungsFeldYSteps.Location = new System.Drawing.Point(217, 16);
            this.textBoxRichtungsFeldYSteps.MaxLength = 4;
            this.textBoxRichtungsFeldYSteps.Name = "textBoxRichtungsFeldYSteps";
            this.textBoxRichtungsFeldYSteps.Size = new System.Drawing.Size(40, 20);
            this.textBoxRichtungsFeldYSteps.TabIndex = 5;
            // 
            // textBoxRichtungsFeldXSteps
            // 
            this.textBoxRichtungsFeldXSteps.Location = new System.Drawing.Point(130, 16);
            this.textBoxRichtungsFeldXSteps.MaxLength = 4;
            this.textBoxRichtungsFeldXSteps.Name = "textBoxRichtungsFeldXSteps";
            this.textBoxRichtungsFeldXSteps.Size = new System.Drawing.Size(40, 20);
            this.textBoxRichtungsFeldXSteps.TabIndex = 3;
            // 
            // labelXSteps
            // 
            this.labelXSteps.AutoSize = true;
            this.labelXSteps.Location = new System.Drawing.Point(176, 20);
            this.labelXSteps.Name = "labelXSteps";
            this.labelXSteps.Size = new System.Drawing.Size(39, 13);
            this.labelXSteps.TabIndex = 4;
            this.labelXSteps.Text = "x- und ";
            // 
            // checkBoxRichtungsfeld
            // 
            this.checkBoxRichtungsfeld.AutoSize = true;
            this.checkBoxRichtungsfeld.Location = new System.Drawing.Point(17, 19);
            this.checkBoxRichtungsfeld.Name = "checkBoxRichtungsfeld";
            this.checkBoxRichtungsfeld.Size = new System.Drawing.Size(107, 17);
            this.checkBoxRichtungsfeld.TabIndex = 2;
            this.checkBoxRichtungsfeld.Text = "Richtungsfeld mit";
            this.checkBoxRichtungsfeld.UseVisualStyleBackColor = true;
            // 
            // groupBoxSinglestep
            // 
            this.groupBoxSinglestep.Controls.Add(this.checkBoxRungeKutta);
            this.groupBoxSinglestep.Controls.Add(this.checkBoxEulerImproved);
            this.groupBoxSinglestep.Controls.Add(this.checkBoxHeun);
            this.groupBoxSinglestep.Controls.Add(this.checkBoxEuler);
            this.groupBoxSinglestep.Location = new System.Drawing.Point(44, 96);
            this.groupBoxSinglestep.Name = "groupBoxSinglestep";
            this.groupBoxSinglestep.Size = new System.Drawing.Size(375, 75);
            this.groupBoxSinglestep.TabIndex = 7;
            this.groupBoxSinglestep.TabStop = false;
            this.groupBoxSinglestep.Text = "Einschritt-Verfahren";
            // 
            // checkBoxRungeKutta
            // 
            this.checkBoxRungeKutta.AutoSize = true;
            this.checkBoxRungeKutta.Location = new System.Drawing.Point(183, 44);
            this.checkBoxRungeKutta.Name = "checkBoxRungeKutta";
            this.checkBoxRungeKutta.Size = new System.Drawing.Size(143, 17);
            this.checkBoxRungeKutta.TabIndex = 11;
            this.checkBoxRungeKutta.Text = "klassisches Runge-Kutta";
            this.checkBoxRungeKutta.UseVisualStyleBackColor = true;
            // 
            // checkBoxEulerImproved
            // 
            this.checkBoxEulerImproved.AutoSize = true;
            this.checkBoxEulerImproved.Location = new System.Drawing.Point(183, 20);
            this.checkBoxEulerImproved.Name = "checkBoxEulerImproved";
            this.checkBoxEulerImproved.Size = new System.Drawing.Size(113, 17);
            this.checkBoxEulerImproved.TabIndex = 9;
            this.checkBoxEulerImproved.Text = "verbessertes Euler";
            this.checkBoxEulerImproved.UseVisualStyleBackColor = true;
            // 
            // checkBoxHeun
            // 
            this.checkBoxHeun.AutoSize = true;
            this.checkBoxHeun.Location = new System.Drawing.Point(17, 44);
            this.checkBoxHeun.Name = "checkBoxHeun";
            this.checkBoxHeun.Size = new System.Drawing.Size(52, 17);
            this.checkBoxHeun.TabIndex = 10;
            this.checkBoxHeun.Text = "Heun";
            this.checkBoxHeun.UseVisualStyleBackColor = true;
            // 
            // checkBoxEuler
            // 
            this.checkBoxEuler.AutoSize = true;
            this.checkBoxEuler.Location = new System.Drawing.Point(17, 20);
            this.checkBoxEuler.Name = "checkBoxEuler";
            this.checkBoxEuler.Size = new System.Drawing.Size(136, 17);
            this.checkBoxEuler.TabIndex = 8;
            this.checkBoxEuler.Text = "Eulersches Polygonzug";
            this.checkBoxEuler.UseVisualStyleBackColor = true;
            // 
            // groupBoxMultistep
            // 
            this.groupBoxMultistep.Controls.Add(this.checkBoxMilneSimpson);
            this.groupBoxMultistep.Controls.Add(this.checkBoxAdamsBashforth);
            this.groupBoxMultistep.Controls.Add(this.checkBoxMidPoint);
            this.groupBoxMultistep.Location = new System.Drawing.Point(44, 189);
            this.groupBoxMultistep.Name = "groupBoxMultistep";
            this.groupBoxMultistep.Size = new System.Drawing.Size(375, 75);
            this.groupBoxMultistep.TabIndex = 12;
            this.groupBoxMultistep.TabStop = false;
            this.groupBoxMultistep.Text = "Mehrschritt-Verfahren";
            // 
            // checkBoxMilneSimpson
            // 
            this.checkBoxMilneSimpson.AutoSize = true;
            this.checkBoxMilneSimpson.Location = new System.Drawing.Point(183, 20);
            this.checkBoxMilneSimpson.Name = "checkBoxMilneSimpson";
            this.checkBoxMilneSimpson.Size = new System.Drawing.Size(94, 17);
            this.checkBoxMilneSimpson.TabIndex = 14;
            this.checkBoxMilneSimpson.Text = "Milne-Simpson";
            this.checkBoxMilneSimpson.UseVisualStyleBackColor = true;
            // 
            // checkBoxAdamsBashforth
            // 
            this.checkBoxAdamsBashforth.AutoSize = true;
            this.checkBoxAdamsBashforth.Location = new System.Drawing.Point(17, 44);
            this.checkBoxAdamsBashforth.Name = "checkBoxAdamsBashforth";
            this.checkBoxAdamsBashforth.Size = new System.Drawing.Size(106, 17);
            this.checkBoxAdamsBashforth.TabIndex = 15;
            this.checkBoxAdamsBashforth.Text = "Adams-Bashforth";
            this.checkBoxAdamsBashforth.UseVisualStyleBackColor = true;
            // 
            // checkBoxMidPoint
            // 
            this.checkBoxMidPoint.AutoSize = true;
            this.checkBoxMidPoint.Location = new System.Drawing.Point(17, 20);
            this.checkBoxMidPoint.Name = "checkBoxMidPoint";
            this.checkBoxMidPoint.Size = new System.Drawing.Size(114, 17);
            this.checkBoxMidPoint.TabIndex = 13;
            this.checkBoxMidPoint.Text = "Mittelpunkts-Regel";
            this.checkBoxMidPoint.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(261, 295);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(140, 29);
            this.buttonOk.TabIndex = 22;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(61, 295);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(140, 29);
            this.buttonCancel.TabIndex = 21;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // MVFormDglGewVerfahren
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(466, 351);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.groupBoxMultistep);
            this.Controls.Add(this.groupBoxSinglestep);
            this.Controls.Add(this.groupBoxGraphic);
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(482, 390);
            this.MinimumSize = new System.Drawing.Size(482, 390);
            this.Name = "MVFormDglGewVerfahren";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Verfahren zur Dgl.-Berechnung";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFormDglGewVerfahren_KeyDown);
            this.groupBoxGraphic.ResumeLayout(false);
            this.groupBoxGraphic.PerformLayout();
            this.groupBoxSinglestep.ResumeLayout(false);
            this.groupBoxSinglestep.PerformLayout();
            this.groupBoxMultistep.ResumeLayout(false);
            this.groupBoxMultistep.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
