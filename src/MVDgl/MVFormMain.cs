/*
 * Hosts the main window of an MVDgl session: it holds the current MVModel with its plots and
 * graphics pages, shows one PictureBox per page in tabControlMain, and reads and writes the model
 * as streams of int32 field ids with payloads, ended by FID_END. A click on a box, a tab change, a
 * load or a drop starts a background task (startCalculationActionWorkerTask) that prepares plot
 * data in parallel in calcDataForPlots. The result object is then posted back with BeginInvoke to
 * a continuation chosen by its purpose, which draws to the screen, into an EMF file or onto the
 * clipboard. While a task runs, dialogIsEnabled(false) disables the tab control and sets the wait
 * cursor, and most handlers call questionForCancellation first and stop when it returns true. Tab
 * pages, picture boxes and graphics objects are tied together by name, and savedFlag rebuilds the
 * window title on every assignment.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.IO;


using SelvaVel;

namespace MVDgl
{
    public partial class MVFormMain : Form
    {

        //----------------- local types, models and controls  -------------------------------
        private MVModel _mvModel;
        /// <summary>
        /// The picture box that screen drawing, EMF export and clipboard copy render into.
        /// tabControlAddGraphicsPage sets it to the first page's box when the tab control is empty,
        /// and tabControlMain_SelectedIndexChanged replaces it with the box of the selected page.
        /// </summary>
        private PictureBox pBoxMain;
        /// <summary>
        /// Tab page of the current picture box. After a rebuild it holds the last page added, and
        /// the selection handler updates it. EditCopyEmfMenuItem_Click_Continued uses its handle as
        /// one of the clipboard owner candidates.
        /// </summary>
        private TabPage tabPageMain;
        /// <summary>
        /// True while tabControlBuildModelGraphics or the MVs2 import adds pages. Clearing and
        /// adding pages can raise Paint, Resize and SelectedIndexChanged for pages whose model and
        /// box are not yet matched, so the paint, resize and click handlers return early and the
        /// selection handler suppresses its "not found" message while it is set.
        /// </summary>
        private bool tabBuildInProgress;
        //----------------------- local variables -------------------------------------------
        private string fPath;
        /// <summary>
        /// Rebuilt by every drawingSetup call from mvModel.mvGraphics and pBoxMain. All draw*
        /// wrappers go through it, so drawingSetup must run before them within a drawing pass;
        /// until the first call it is null.
        /// </summary>
        private MVFormGraphics mvFormGraphics;

        /// <summary>
        /// The last started calculation task, null until the first start. questionForCancellation
        /// and MCTask.waitForTask receive it to decide whether a calculation is still pending.
        /// </summary>
        private Task calculationActionWorker_Task;
        /// <summary>
        /// Full path of the drag-and-drop temp file: Path.GetTempPath() plus a fixed name.
        /// dragMVModel writes it, a drop reads it through the file list, and MVMainForm_FormClosing
        /// deletes it. Static, so every form and the static drag helpers share one path.
        /// </summary>
        private static readonly string mvDglDragAndDropTmpFilePath = Path.GetTempPath() + Const_DragAndDropTmpFileName;

        /// <summary>
        /// One calculation request that travels from the UI thread to the worker and back. The
        /// purpose set here selects the continuation in dataCalculationActionWorker; the inherited
        /// mvPlotList, rc, excStr and fileName carry the plot list, the result code, the collected
        /// messages and the EMF target between the two threads.
        /// </summary>
        private class MVCalculationObjPassed : MVFormGraphics.MVCalculationObjPassed_Base
        {
            public MVCalculationObjPassed(MVModel pOrgModel,
                                          MVCalcPurpose purposeParam) : base(purposeParam)
            {
                // The calculation parameters are built when the request is created on the UI
                // thread, from the model and the graphics page selected at that moment.
                mvCalcParams = new MVSinglePlot.MVCalcParams(pOrgModel, pOrgModel.mvGraphics);
            }
        }

        /// <summary>
        /// Field ids of the SelvaVel drag-and-drop stream. Negative ids are header records,
        /// positive ids are payload, and 999 ends the stream. The values are part of the byte
        /// format, so renumbering breaks reading data that already exists.
        /// </summary>
        public enum SelvaVelFileFid : int
        {
            FID_MVCT_DRAGANDDROP_VERSION = -3,
            FID_MCANA_CODE_VERSION = -2,
            FID_MCANA_FILE_VERSION = -1,
            /// <summary>
            /// Of the payload ids only FID_MCANA_ANALYTICS_MODEL is read by
            /// dragAndDrop_MCAnaFileLoad; a stream that contains FID_MCANA_INPUT_RTB,
            /// FID_MCANA_OUTPUT_RTB or FID_MCANA_FILE_VERSION reaches its default case and the drop
            /// is refused.
            /// </summary>
            FID_MCANA_ANALYTICS_MODEL = 1,
            FID_MCANA_INPUT_RTB = 2,
            FID_MCANA_OUTPUT_RTB = 3,
            FID_END = 999,
        }

        /// <summary>
        /// Field ids of the .mvdgl file and of the drag-and-drop temp file. FID_END (999) must be
        /// the last record, because every reader loops until it sees it.
        /// FID_MVCT_DRAGANDDROP_VERSION has the same value (-3) as in SelvaVelFileFid, which is
        /// how a dropped stream's origin is told apart.
        /// </summary>
        private enum MVDglFileFid : int
        {
            FID_MVCT_DRAGANDDROP_VERSION = -3,
            FID_MVDGL_CODE_VERSION = -2,
            /// <summary>
            /// The drop reader handles -3, -2 and 1, while the Open and Load readers handle -1, -2
            /// and 1. So a .mvdgl file that holds a -3 record is rejected by Open and Load, and a
            /// drop file holding a -1 record is rejected by the drop reader, both through their
            /// default cases.
            /// </summary>
            FID_MVDGL_FILE_VERSION = -1,
            FID_MVDGL_MODEL = 1,
            FID_END = 999,
        }

        /// <summary>
        /// Field ids of .mvs2 files, read only by FileImportMVs2MenuItem_Click. The layout matches
        /// MVDglFileFid apart from the missing drag-and-drop record; FID_END (999) ends the record
        /// loop.
        /// </summary>
        private enum MVs2FileFid : int
        {
            FID_MVS2_CODE_VERSION = -2,
            FID_MVS2_FILE_VERSION = -1,
            FID_MVS2_MODEL = 1,
            FID_END = 999,
        }

        /// <summary>
        /// Cursor captured in the constructor; dialogIsEnabled(true) restores it after a
        /// calculation has shown the wait cursor.
        /// </summary>
        private Cursor orgCursor;

        /// <summary>
        /// Used with BeginInvoke to post FileCommentMenuItem_Click, so that the comment dialog
        /// opens after the current open, load or import handler has returned and closed its reader.
        /// </summary>
        private delegate void MenuItem_Click_Delegate(object sender, EventArgs e);

        /// <summary>
        /// Signature of the UI-thread continuations that dataCalculationActionWorker posts with
        /// BeginInvoke, each taking the finished request object.
        /// </summary>
        private delegate void actionWorkerResultContinueDelegate(MVCalculationObjPassed objPassed);


        //------------------------ local types and properties ------------------------------
        private MVModel mvModel 
        {
            get { return _mvModel; }
            // Setting a model also installs its option objects as the main options of
            // SelvaVel.MCOptions and MVOptions. Code that reads MVOptions.getMainOptionElement(),
            // such as Load and the MVs2 import, therefore sees the options of whichever model was
            // assigned last. Assigning null stores null and leaves the previously installed
            // options in place.
            set
            {
                _mvModel = value;
                if (_mvModel == null) return;
 
                SelvaVel.MCOptions.setMainOptionElement(_mvModel.mcOptions);
                MVOptions.setMainOptionElement(_mvModel.mvOptions);
            }
        }

        private bool _savedFlag;

        /// <summary>
        /// Every assignment rebuilds the title from defaultTitle, an asterisk when unsaved, and the
        /// path. Example: savedFlag = false with fPath "a.mvdgl" gives "MVDgl* - a.mvdgl". Changing
        /// fPath alone does not touch the title, which is why Open and New set savedFlag after
        /// fPath.
        /// </summary>
        private bool savedFlag {
            get { return _savedFlag; }

            set {
                _savedFlag = value;
                Text = defaultTitle;
                if (!_savedFlag) Text += "*";
                if (fPath != null)
                {
                    Text += " - " + fPath;
                }
            }
        }
        private const string defaultTitle = "MVDgl";


        /// <summary>
        /// Cap on the plot errors that calcDataForPlots spells out in excStr; further errors are
        /// only counted and reported in one summary line.
        /// </summary>
        private const int Const_MaxPlotErrorsToShow = 5;


        public const int Const_ComboBoxName_MaxLength = 48;

        public const int Const_greekFormula_maxLength = 32767;

        /// <summary>
        /// Resource name passed to Icon(Type, string), which looks up an embedded manifest resource
        /// in the namespace of this form's type; the constructor throws if it is absent.
        /// </summary>
        public const string Const_MVDglDialogIcon = "MVDgl_Icon17.ico";

        /// <summary>
        /// Fixed file name, so consecutive drags overwrite the same temp file instead of leaving
        /// new ones behind.
        /// </summary>
        private const string Const_DragAndDropTmpFileName = "gdf94rz84nksxa84trnf.tmp";

        /// <summary>
        /// Upper bound, 12.5 seconds, that the open, load and import handlers give
        /// MCTask.waitForTask for the redraw they just started before they show the comment dialog
        /// or the info box.
        /// </summary>
        private const int Const_CalculationTaskWaitTimeout_ms = 12500;

        //--------------------------- constructor -------------------------------------------
        public MVFormMain()
        {
            // Controls must exist before anything else touches them. fPath is cleared before
            // savedFlag so the first title has no path, and the model is created before
            // tabControlBuildModelGraphics because that method walks mvModel.mvGraphicsList.
            InitializeComponent();

            Icon = new Icon(this.GetType(), Const_MVDglDialogIcon);

            fPath = null;
            // Through the setter, this sets the title to plain "MVDgl".
            savedFlag = true;
            mvModel = new MVModel();

            // Gives the new model a graphics page before the tabs are built, as the drop, open and
            // management paths also do when mvGraphicsList is empty.
            mvModel.initMVGraphics();
            calculationActionWorker_Task = null;
            // Must be captured before any calculation switches the cursor to the wait cursor, or
            // dialogIsEnabled(true) would restore the wrong one.
            orgCursor = Cursor;
            // The rebuild returns the last page added, which becomes the selected tab.
            tabControlMain.SelectedTab  = tabControlBuildModelGraphics();
        }

         private void MVMainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A pending calculation is resolved first: when questionForCancellation returns true,
            // closing is cancelled and nothing else happens.
            if (questionForCancellation())
            {
                e.Cancel = true;
                return;
            }

            // The question repeats while the model stays unsaved. Yes runs Save As, which clears
            // the flag only after a written file; if its dialog is cancelled, the flag stays false
            // and the question comes back. No breaks out and closes without saving, and Cancel
            // stops the close. FileExitMenuItem_Click sets savedFlag to true beforehand, so this
            // loop is skipped on that path.
            while (!savedFlag)
            {
                DialogResult dialogResult = MessageBox.Show("Datei noch nicht gespeichert! Speichern?", "Beenden", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (dialogResult == DialogResult.Yes)
                {
                    FileSaveAsMenuItem_Click(sender, e);
                }
                else if (dialogResult == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else
                {
                    break;
                }
            }

            // The drag-and-drop temp file is removed on every close that gets this far, whether or
            // not a drag took place in this session.
            if (File.Exists(mvDglDragAndDropTmpFilePath))
                File.Delete(mvDglDragAndDropTmpFilePath);

        }


        /// <summary>
        /// Configures the four file dialogs before any menu item can use them: openFileDialog1 and
        /// saveFileDialog1 for .mvdgl files, saveFileDialog2 for EMF export, openFileDialog2 for
        /// the MVs2 import. OverwritePrompt makes the save dialogs ask before replacing a file.
        /// </summary>
        private void MVMainForm_Load(object sender, EventArgs e)
        {
            openFileDialog1.DefaultExt = "mvdgl";
            openFileDialog1.Filter =
                "MVDgl Konfiguration (*.mvdgl)|*.mvdgl|Alle Dateien (*.*)|*.*";
            openFileDialog1.CheckFileExists = true;
            openFileDialog1.Title = "Öffnen Konfigurationsdatei";


            saveFileDialog1.DefaultExt = "mvdgl";
            saveFileDialog1.Filter =
                "MVDgl Konfiguration (*.mvdgl)|*.mvdgl|Alle Dateien (*.*)|*.*";

            saveFileDialog1.AddExtension = true;
            saveFileDialog1.OverwritePrompt = true;
            saveFileDialog1.ValidateNames = true;
            saveFileDialog1.Title = "Speichern Konfigurationsdatei";


            saveFileDialog2.DefaultExt = "emf";
            saveFileDialog2.Filter =
                "EnhancedMetaFiles (*.emf)|*.emf|Alle Dateien (*.*)|*.*";

            saveFileDialog2.AddExtension = true;
            saveFileDialog2.OverwritePrompt = true;
            saveFileDialog2.ValidateNames = true;
            saveFileDialog2.Title = "Export Enhanced Meta File";

            openFileDialog2.DefaultExt = "mvs2";

            openFileDialog2.Filter =
                "MVs2Konfiguration (*.mvs2)|*.mvs2|Alle Dateien (*.*)|*.*";
            openFileDialog2.CheckFileExists = true;
            openFileDialog2.Title = "Import Konfigurationsdatei";

        }

        /// <summary>
        /// Shared Paint handler of every page's picture box. It redraws only the background and the
        /// coordinate system; plots and the legend come from pBoxMain_PaintOnClick_Continued after
        /// a calculation, so they are not part of this repaint. drawingSetup sizes the drawing from
        /// pBoxMain and the current mvGraphics, whichever box raised the event.
        /// </summary>
        private void pBoxMain_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // While the tabs are being rebuilt, pBoxMain and mvGraphics may not belong
                // together, so nothing is drawn.
                if (tabBuildInProgress) return;

                Graphics g = e.Graphics;

                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(Color.White);

                drawingSetup(g);
                drawCoordinateSystem(g);

                g.Flush();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fehler beim Berechnen und Zeichnen!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Fehler!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Asynchronous first half of a screen redraw, wired to every box's Click and called by the
        /// selection handler. It returns as soon as the worker task is started; drawing happens
        /// later in pBoxMain_PaintOnClick_Continued on the UI thread.
        /// </summary>
        private void pBoxMain_PaintOnClick_Start(object sender, EventArgs e)
        {
            string excStr = string.Empty;

            try
            {
                if (tabBuildInProgress) return;

                // If a calculation is still pending and questionForCancellation returns true, no
                // second task is started.
                if (questionForCancellation())
                {
                    return;
                }

                MVCalculationObjPassed mvObj = new MVCalculationObjPassed(mvModel,
                                                                          MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.DRAW_PICTUREBOX);

                startCalculationActionWorkerTask(mvObj);
            }
            catch (Exception ex)
            {

                // startCalculationActionWorkerTask disables the tab control and sets the wait
                // cursor before starting the task; if anything throws after that, this call is
                // what gives the user a usable window back.
                dialogIsEnabled(true);

                MessageBox.Show("Fehler beim Berechnen und Zeichnen!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Fehler!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }
            if (excStr.Length > 0)
            {
                MessageBox.Show(excStr,
                                "Fehler",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Continuation for DRAW_PICTUREBOX, posted by the worker and also called at the end of the
        /// EMF export and clipboard copy continuations to refresh the screen. It re-enables the UI
        /// first so that a drawing error still leaves the window usable, then clears the box and
        /// draws axes, plots and legend.
        /// </summary>
        private void pBoxMain_PaintOnClick_Continued(MVCalculationObjPassed mvObj)
        {
            string excStr = mvObj.excStr;
            try
            {
                dialogIsEnabled(true);

                Graphics g = pBoxMain.CreateGraphics();

                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(Color.White);
                drawingSetup(g);
                drawCoordinateSystem(g);

                // After a user cancellation the box is left with the coordinate system only, since
                // the plot list may hold half-prepared entries.
                if (mvObj.rc != MVSinglePlot.MVSinglePlotError.CANCELLED_BY_USER)
                {
                    drawPlots(g, mvObj.mvPlotList);
                    drawLegend(g, mvObj.mvPlotList);
                }
                g.Flush();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fehler nach der Datenübernahme beim Zeichnen der einzelnen Plots!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Fehler!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }
            // excStr carries the per-plot messages from calcDataForPlots and any exception text
            // added by the worker; it is shown after drawing so the user sees the plots that did
            // succeed.
            if (excStr.Length > 0)
            {
                MessageBox.Show(excStr,
                                "Fehler",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Resize handler of every page's box: like Paint, it redraws background and coordinate
        /// system only, with the current box size read by drawingSetup.
        /// </summary>
        private void pBoxMain_PaintOnResize(object sender, EventArgs e)
        {
            try
            {
                if (tabBuildInProgress) return;

                Graphics g = pBoxMain.CreateGraphics();

                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(Color.White);

                drawingSetup(g);
                drawCoordinateSystem(g);

                g.Flush();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fehler beim Berechnen und Zeichnen!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Fehler!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }

        }


        /// <summary>
        /// A fresh MVFormGraphics is built for every drawing pass, so changes to the current
        /// graphics page or the box size since the last pass take effect. The Graphics argument is
        /// not used; the menu strip height is passed on to the setup.
        /// </summary>
        private void drawingSetup(Graphics g)
        {
            mvFormGraphics = new MVFormGraphics(mvModel.mvGraphics, pBoxMain);
            mvFormGraphics.drawingSetup(menuStrip1.Height);
        }

        /// <summary>
        /// Dispatches each prepared plot by kind: first-order ODE plots whose method is
        /// DIRECTION_FIELD go to direction-field drawing, ODE systems to system drawing, and all
        /// others, including first-order plots with other methods, to drawSinglePlot. ODE plots
        /// with additional functions then have those drawn too. A plot whose preparation failed has
        /// hasDrawableData false and is skipped, together with its additional functions.
        /// </summary>
        private void drawPlots(Graphics g,
                               List<MVSinglePlot> mvPlotList)
        {
            foreach (MVSinglePlot mvPlot in mvPlotList)
            {
                if (mvPlot.hasDrawableData)
                {
                    if (mvPlot.isDgl1Gew() &&
                        ((MVDgl1Gew)mvPlot).mvMethodType == MVDglMethod.MVMethodType.DIRECTION_FIELD)
                    {
                        drawSinglePlot_DirectionField(g, (MVDgl1Gew)mvPlot);
                    }
                    else if (mvPlot.isDglSysGew())
                    {
                        drawSinglePlot_DglSystem(g, (MVDglSysGew)mvPlot);
                    }
                    else
                    {
                        drawSinglePlot(g, mvPlot);
                    }
                    if (mvPlot.isDglGew())
                    {
                        // With the null-conditional, a null list yields null, and null > 0 is
                        // false, so no additional functions are drawn.
                        if (((MVDglGew)mvPlot).mvAddFctList?.Count > 0)
                        {
                            drawAddFctPlots(g, (MVDglGew)mvPlot);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// These wrappers forward to the MVFormGraphics created by the latest drawingSetup; each
        /// caller runs drawingSetup earlier in the same pass.
        /// </summary>
        private void drawSinglePlot(Graphics g,
                                    MVSinglePlot mvPlot)
        {
            mvFormGraphics.drawSinglePlot(g, mvPlot);
        }
        private void drawSinglePlot_DirectionField(Graphics g,
                                                   MVDgl1Gew mvPlot)
        {
            mvFormGraphics.drawSinglePlot_DirectionField(g, mvPlot);
        }
        private void drawSinglePlot_DglSystem(Graphics g,
                                              MVDglSysGew mvPlot)
        {
            mvFormGraphics.drawSinglePlot_DglSystem(g, mvPlot);
        }
        private void drawAddFctPlots(Graphics g,
                                     MVDglGew mvPlot)
        {
            mvFormGraphics.drawAddFctPlots(g, mvPlot);
        }

        private void drawLegend(Graphics g,
                                List<MVSinglePlot> mvPlotList)
        {
            mvFormGraphics.drawLegend(g, mvPlotList);
        }

        private void drawCoordinateSystem(Graphics g)
        {
            mvFormGraphics.drawCoordinateSystem(g);
        }



        /// <summary>
        /// Rebuilds every tab from mvGraphicsList in list order, one page per graphics object,
        /// named after it. Returns the last page added, or null for an empty list. Example:
        /// graphics A, B, C give pages A, B, C; pBoxMain becomes A's box (the control collection is
        /// empty when A is added), and callers that assign the returned page select C.
        /// </summary>
        private TabPage tabControlBuildModelGraphics()
        {
            tabBuildInProgress = true;
            tabPageMain = null;
            // Removing all pages can raise SelectedIndexChanged; tabBuildInProgress, set just
            // above, keeps that handler quiet about pages it cannot match.
            tabControlMain.Controls.Clear();
            foreach (MVGraphics mvG in mvModel.mvGraphicsList)
            {
                tabPageMain = tabControlAddGraphicsPage(mvG);
            }
            tabBuildInProgress = false;
            return tabPageMain;
        }

        /// <summary>
        /// Creates a page and its picture box for one graphics object. Box name and tab text are
        /// both mvG.name, and tabControlMain_SelectedIndexChanged finds the graphics object and the
        /// box through exactly that name, so names must be unique; with duplicates the first match
        /// wins.
        /// </summary>
        private TabPage tabControlAddGraphicsPage(MVGraphics mvG)
        {
            PictureBox actPict = new PictureBox() ;
            // Only the first page added to an empty tab control sets pBoxMain here; later pages
            // become current only through tab selection.
            if (tabControlMain.Controls.Count == 0)
            {
                pBoxMain = actPict;
            }

            actPict.Name = mvG.name;
            actPict.Dock = DockStyle.Fill;
            actPict.BackColor = Color.White;

            actPict.Click += new EventHandler(pBoxMain_PaintOnClick_Start);
            actPict.Resize += new EventHandler(pBoxMain_PaintOnResize);
            actPict.Paint += new PaintEventHandler(pBoxMain_Paint);

            // All boxes share one context menu, whose items are routed by
            // contextMenuItemMainWindow_Click.
            actPict.ContextMenuStrip = contextMenuStripMainWindow;

            TabPage tabPage = new TabPage(mvG.name);
            tabPage.Controls.Add(actPict);
            tabControlMain.Controls.Add(tabPage);
            return tabPage;
        }

        /// <summary>
        /// Maps the selected tab back to the model by its text: sets mvModel.mvGraphics, pBoxMain
        /// and tabPageMain, then starts a redraw calculation. Other handlers call it directly with
        /// null arguments after a rebuild or merge, to bring the current graphics, the current box
        /// and the screen in line with the selected tab.
        /// </summary>
        private void tabControlMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                TabPage tabP = tabControlMain.SelectedTab;
                if (tabP == null) return;

                string tabName = tabP.Text;
                // string.Compare with no options is case-sensitive and culture-aware; Find returns
                // the first graphics object whose name matches.
                MVGraphics mvG = mvModel.mvGraphicsList.Find(x => string.Compare(x.name, tabName) == 0);
                if (mvG != null)
                {
                    mvModel.mvGraphics = mvG;
                }
                else
                {
                    // When no graphics object matches, the handler returns before starting any
                    // calculation; the error is shown only outside a rebuild.
                    if (!tabBuildInProgress)
                    {
                        MessageBox.Show("Fehler beim Selektieren der Reiterkarte [" + tabName + "]!\r\n\r\nGrafik-Objekt nicht gefunden!\r\n",
                                        "Fehler!",
                                        MessageBoxButtons.OKCancel,
                                        MessageBoxIcon.Warning);
                    }
                    return;
                }

                // Controls.Find with false searches only the page's direct children by Name, which
                // tabControlAddGraphicsPage set to the graphics name. If no box matches, the
                // message is shown and the redraw below runs on the previous pBoxMain.
                var control = tabP.Controls?.Find(tabName, false);
                if (control != null && control.Length > 0)
                {
                    pBoxMain = (PictureBox)control[0];
                    tabPageMain = tabP;
                }
                else
                {
                    MessageBox.Show("Fehler beim Selektieren einer Reiterkarte!\r\n\r\nGrafik-Box nicht gefunden!\r\n",
                                    "Fehler!",
                                    MessageBoxButtons.OKCancel,
                                    MessageBoxIcon.Warning);
                }

                // Every successful tab change leads to a recalculation of the newly selected page.
                pBoxMain_PaintOnClick_Start(pBoxMain, null);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fehler beim Selektieren einer Grafik-Reiterkarte!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Fehler!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }

        }


        /// <summary>
        /// Disables or re-enables only the tab control and swaps the cursor; menu items stay
        /// usable, and their handlers call questionForCancellation instead. MCTask.resetCtsAndToken
        /// runs on both calls, so startCalculationActionWorkerTask reads MCTask.cancellationToken
        /// only after the reset.
        /// </summary>
        private void dialogIsEnabled(bool isEn)
        {
            tabControlMain.Enabled = isEn;
            Cursor = isEn ? orgCursor : Cursors.WaitCursor;
            MCTask.resetCtsAndToken();
        }

        /// <summary>
        /// Builds the work list for the current graphics page from the names in mvPlotNamesList;
        /// names without a matching plot are skipped. A visible ODE plot yields one copy per entry
        /// of its mvMethodList, and each visible additional function that is a symbolic user
        /// function or a full solution adds one more entry, even when the ODE plot itself is
        /// hidden. Example: a visible ODE plot with two methods and one visible full-solution
        /// function gives three entries. Other visible plots are added as the model's own
        /// instances.
        /// </summary>
        private void createLocalPlotList(MVCalculationObjPassed mvObj)
        {
            List<MVSinglePlot> mvPlotList = mvObj.mvPlotList;
            MVSinglePlot plot;
            foreach (string plotName in mvModel.mvGraphics.mvPlotNamesList)
            {
                plot = mvModel.mvSinglePlotList.Find(x => string.Compare(x.name, plotName) == 0);
                if (plot == null) continue;

                // ODE plots are copied per method, so each method gets its own object whose dataPt
                // the parallel tasks can fill independently.
                if (plot.isDglGew())
                {
                    if (plot.visible)
                    {
                        foreach (MVDglMethod mvMethod in ((MVDglGew)plot).mvMethodList)
                        {
                            if (plot.isDgl1Gew())
                            {
                                mvPlotList.Add(new MVDgl1Gew((MVDgl1Gew)plot, mvMethod.mvMethodType));
                            }
                            else if (plot.isDgl2Gew())
                            {
                                mvPlotList.Add(new MVDgl2Gew((MVDgl2Gew)plot, mvMethod.mvMethodType));
                            }
                            else if (plot.isDglNGew())
                            {
                                mvPlotList.Add(new MVDglNGew((MVDglNGew)plot, mvMethod.mvMethodType));
                            }
                            else if (plot.isDglSysGew())
                            {
                                mvPlotList.Add(new MVDglSysGew((MVDglSysGew)plot, mvMethod.mvMethodType));
                            }
                        }
                    }
                    foreach (MVAddDglFct mvAddFct in ((MVDglGew)plot).mvAddFctList)
                    {
                        if (mvAddFct.visible)
                        {
                            if (mvAddFct.isSymbolicUserFct() || mvAddFct.isFullSolution())
                            {
                                mvPlotList.Add(new MVDglGew((MVDglGew)plot, mvAddFct));
                            }
                        }
                    }
                }
                else
                {
                    // Non-ODE plots go into the list by reference, so the calculation writes
                    // dataPt and hasDrawableData on the model's plot objects.
                    if (plot.visible)
                    {
                        mvPlotList.Add(plot);
                    }
                }
            }
        }

        private void setMVCalcParams(MVCalculationObjPassed mvObj)
        {
        }


        /// <summary>
        /// Runs on the worker thread: builds the plot list, starts min(cores, plots) tasks that
        /// share the list, and collects their error messages into mvObj.excStr. Each task loops
        /// claiming the lowest untreated index at or after its current position under
        /// lockObjectForAdjusting, so each plot is prepared by exactly one task. Example: 2 cores
        /// and 5 plots start 2 tasks that claim 0 and 1; whichever finishes first claims 2, and so
        /// on until a task finds no untreated index and ends.
        /// </summary>
        private void calcDataForPlots(MVCalculationObjPassed mvObj)
        {
            string excStr = string.Empty;

            int counter = 0;
            


            this.createLocalPlotList(mvObj);


            int nrOfPlots = mvObj.mvPlotList.Count;
            // With an empty list, nothing is calculated; excStr stays empty and rc stays NO_ERROR,
            // so the continuation draws the axes and an empty plot list.
            if (nrOfPlots == 0) return;

 
            setMVCalcParams(mvObj);



            Task[] tasks;
            // The number of tasks is bounded by both the core count reported by MCVarious and the
            // number of plots, so no task starts without a plot to claim.
            int maxPrParCeNr = Math.Min(MCVarious.nrOfProcessorCores, nrOfPlots);

            tasks = new Task[maxPrParCeNr];
            for (int i = 0; i < tasks.Length; ++i) tasks[i] = null;

            // lockObjectForAdjusting guards plotTreated; lockObjectForErrorInfoStr guards the
            // shared counter and excStr.
            object lockObjectForAdjusting = new object();
            object lockObjectForErrorInfoStr = new object();

            // One result per plot, indexed like mvObj.mvPlotList, all starting as UNDEF; each slot
            // is written only by the task that claimed that index.
            MVSinglePlot.MVSinglePlotError[] rcPlot = new MVSinglePlot.MVSinglePlotError[nrOfPlots];
            bool[] plotTreated = new bool[nrOfPlots];

            for (int plotNr = 0; plotNr < nrOfPlots; ++plotNr)
            {
                rcPlot[plotNr] = MVSinglePlot.MVSinglePlotError.UNDEF;
                plotTreated[plotNr] = false;
            }

            for (int parCeNr = 0; parCeNr < maxPrParCeNr; parCeNr++)
            {
                // A pending cancellation stops the starting of further tasks by throwing, which
                // dataCalculationActionWorker turns into CANCELLED_BY_USER.
                MCTask.throwIfCancellationRequested();

                // Every task runs the same body; parCeNr is not used inside, so which task
                // prepares which plot is decided only by the claim loop. The tasks share
                // plotTreated, rcPlot, counter, excStr and mvObj.
                tasks[parCeNr] = Task.Factory.StartNew(() =>
                {
                    try
                    {
                        for (int plotNr = 0; plotNr < nrOfPlots; plotNr++)
                        {
                            MVSinglePlot plot = null;

                            // Claims happen in index order under the lock, so every index below
                            // the one just claimed is already taken; the outer loop then continues
                            // the search from the next index.
                            lock (lockObjectForAdjusting)
                            {
                                for (int i = plotNr; i < nrOfPlots; i++)
                                {
                                    if (plotTreated[i] == false)
                                    {
                                        plotNr = i;
                                        plotTreated[plotNr] = true;

                                        plot = mvObj.mvPlotList[plotNr];
                                        break;
                                    }
                                }
                            }
                            // No untreated plot remains, so this task ends.
                            if (plot == null) return;


                            // Previous results are cleared before preparing, so a failed
                            // preparation leaves the plot without drawable data and drawPlots
                            // skips it.
                            plot.dataPt = null;
                            plot.hasDrawableData = false;
                            rcPlot[plotNr] = plot.prepareSinglePlot(mvObj.mvCalcParams, out string locExcStr);


                            // A plot counts as failed when its result is not NO_ERROR or when it
                            // returned a message despite NO_ERROR.
                            if (rcPlot[plotNr] != MVSinglePlot.MVSinglePlotError.NO_ERROR ||
                                locExcStr.Length > 0)
                            {

                                // A user cancellation ends this task without adding a message; the
                                // cancellation is reported once by the worker.
                                if (rcPlot[plotNr] == MVSinglePlot.MVSinglePlotError.CANCELLED_BY_USER) return;

                                // counter is raised for every error, but only the first
                                // Const_MaxPlotErrorsToShow are written out. Example: 7 failed
                                // plots give 5 detailed messages and, after waitAll, one summary
                                // line counting the other 2.
                                Monitor.Enter(lockObjectForErrorInfoStr);

                                if (++counter <= Const_MaxPlotErrorsToShow)
                                {
                                    excStr += "Fehler [" + rcPlot[plotNr].ToString() + "] in ";
                                    if (plot.isDglGew())
                                    {
                                        // ODE entries name their method as well, since one ODE
                                        // plot produces one entry per method and the plot name
                                        // alone would not tell them apart.
                                        excStr += "Dgl.-Plot [" + plot.name + "] dem Verfahren [" + ((MVDglGew)plot).mvMethodType.ToString() + "]:\r\n" + locExcStr + "\r\n\r\n";
                                    }
                                    else
                                    {
                                        excStr += "Plot [" + plot.name + "]:\r\n" + locExcStr + "\r\n\r\n";
                                    }
                                }
                                Monitor.Exit(lockObjectForErrorInfoStr);

                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception in a task, a cancellation included, ends that task; it is
                        // recorded under the same lock and the same cap as plot errors.
                        Monitor.Enter(lockObjectForErrorInfoStr);
                        if (++counter <= Const_MaxPlotErrorsToShow)
                        {
                            if (MCTask.isOperationCanceledException(ex))
                            {
                                excStr += "Exception [" + MVSinglePlot.MVSinglePlotError.CANCELLED_BY_USER.ToString() + "] in Task!\r\n\r\n";
                            }
                            else
                            {
                                excStr += "Exception [" + ex.Message + "] in Task!\r\n\r\n";
                            }
                        }
                        Monitor.Exit(lockObjectForErrorInfoStr);
                    }

                }, MCTask.cancellationToken);


            }


            // Waits for the started tasks before counter and excStr are read, since the tasks
            // still write them until they end.
            MCTask.waitAll(tasks);


            if (counter > Const_MaxPlotErrorsToShow)
            {
                // Example: counter 7 appends "[2]" as the number of messages not shown.
                excStr += "... ... ... insgesamt noch [" + (counter - Const_MaxPlotErrorsToShow).ToString() + "] nicht angezeigte Fehler!";
            }
            // excStr is stored before the cancellation check below, so when that check throws, the
            // worker's catch prepends its message to the collected plot errors rather than losing
            // them.
            mvObj.excStr = excStr;



            MCTask.throwIfCancellationRequested();
        }


        /// <summary>
        /// Asks MCTask about the current calculation task; the handlers treat true as "stop here"
        /// and return without doing their work.
        /// </summary>
        private bool questionForCancellation()
        {
            return MCTask.questionForCancellation(calculationActionWorker_Task, string.Empty);
        }


        /// <summary>
        /// dialogIsEnabled(false) runs first: it disables the UI and resets MCTask's cancellation
        /// source, and only then is MCTask.cancellationToken read for the new task. The stored task
        /// is what later questionForCancellation and waitForTask calls look at.
        /// </summary>
        private void startCalculationActionWorkerTask(MVCalculationObjPassed mvObjPassed)
        {
            dialogIsEnabled(false);
            calculationActionWorker_Task = Task.Factory.StartNew(() => dataCalculationActionWorker(mvObjPassed),
                                                                                     MCTask.cancellationToken);
        }
        /// <summary>
        /// Body of the background task. It never touches controls itself; every path ends by
        /// posting exactly one continuation with BeginInvoke, so the UI is re-enabled on the UI
        /// thread even after a failure.
        /// </summary>
        private void dataCalculationActionWorker(object obj_para)
        {
            MVCalculationObjPassed objPassed = (MVCalculationObjPassed)obj_para;

            try
            {
                // Preset to NO_ERROR, so only the catch below can change it during the
                // calculation.
                objPassed.rc = MVSinglePlot.MVSinglePlotError.NO_ERROR;

                calcDataForPlots(objPassed);
            }
            catch (Exception ex)
            {
                // Cancellation maps to CANCELLED_BY_USER, any other exception to EXCEPTION; the
                // message goes in front of the plot errors already in excStr.
                objPassed.rc = MCTask.isOperationCanceledException(ex) ? MVSinglePlot.MVSinglePlotError.CANCELLED_BY_USER :
                                                                         MVSinglePlot.MVSinglePlotError.EXCEPTION;
                objPassed.excStr = "[" + objPassed.rc.ToString() + "]:\r\n" + ex.Message + "\r\n\r\n" + objPassed.excStr;
            }

            // The purpose set when the request was created chooses the continuation: screen, EMF
            // file or clipboard. An unknown purpose is marked UNDEF and reported by
            // cancelledThread_Continued, which only re-enables the UI and shows a message.
            switch (objPassed.purpose)
            {
                case MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.DRAW_PICTUREBOX:
                    this.BeginInvoke(new actionWorkerResultContinueDelegate(pBoxMain_PaintOnClick_Continued), objPassed);
                    break;
                case MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.DRAW_EMFFILE:
                    this.BeginInvoke(new actionWorkerResultContinueDelegate(EditExportEmfMenuItem_Click_Continued), objPassed);
                    break;
                case MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.DRAW_EMFCLIPBOARD:
                    this.BeginInvoke(new actionWorkerResultContinueDelegate(EditCopyEmfMenuItem_Click_Continued), objPassed);
                    break;
                default:
                    objPassed.rc = MVSinglePlot.MVSinglePlotError.UNDEF;
                    objPassed.excStr = "[" + objPassed.rc.ToString() + "]:\nUnvorhergesehener Fall aufgetreten! - keine der Berechnung anschließende Methode!\r\n\r\n" +
                                       objPassed.excStr;
                    this.BeginInvoke(new actionWorkerResultContinueDelegate(cancelledThread_Continued), objPassed);
                    break;
            }
        }


        /// <summary>
        /// Re-enables the UI and shows at most one message chosen by rc: none for NO_ERROR; the
        /// code alone for CANCELLED_BY_USER; purpose and code when excStr is empty; otherwise the
        /// text, with different wording for EXCEPTION and other codes. Example: the worker's
        /// default case sets rc UNDEF with a non-empty excStr, which lands in the third branch.
        /// </summary>
        private void cancelledThread_Continued(MVCalculationObjPassed mvObj)
        {
               try
               {
                    dialogIsEnabled(true);


                    MVSinglePlot.MVSinglePlotError rc = mvObj.rc;
                    string excStr = mvObj.excStr;
                    MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose purpose = mvObj.purpose;

                    if (rc != MVSinglePlot.MVSinglePlotError.NO_ERROR)
                    {
                        if (rc == MVSinglePlot.MVSinglePlotError.CANCELLED_BY_USER)
                        {
                            MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n[ rc = " + rc.ToString() +
                                            "]",
                                            "Fehler aufgetreten!",
                                            MessageBoxButtons.OKCancel,
                                            MessageBoxIcon.Warning);
                        }
                        else if (excStr.Length == 0)
                        {
                            MessageBox.Show("Berechnung [" + purpose.ToString() + "] kehrt mit Fehlercode zurück!\r\n[ rc = " + rc.ToString() + "]",
                                            "Fehler aufgetreten!",
                                            MessageBoxButtons.OKCancel,
                                            MessageBoxIcon.Warning);
                        }
                        else if (rc != MVSinglePlot.MVSinglePlotError.EXCEPTION)
                        {
                            MessageBox.Show("Exception mit Fehler [ rc = " + rc.ToString() + "] aufgetreten!\r\n\r\n[" + excStr + "]",
                                            "Fehler",
                                            MessageBoxButtons.OKCancel,
                                            MessageBoxIcon.Warning);
                        }
                        else
                        {
                         MessageBox.Show("Exception [ rc = " + rc.ToString() + "] aufgetreten!\r\n\r\n[" + excStr + "]",
                                            "Fehler",
                                            MessageBoxButtons.OKCancel,
                                            MessageBoxIcon.Warning);
                        }

                    }
               }
               catch (Exception ex)
               {
                    MessageBox.Show("Exception aufgetreten!\r\n\r\n[" + ex.Message + "]",
                                    "Fehler",
                                    MessageBoxButtons.OKCancel,
                                    MessageBoxIcon.Warning);
               }


        }


        //----------------------------------------------------
        //         drop and drag handling - begin 
        //----------------------------------------------------
        public static bool dragMVModel(Control dragControl,
                                       MVModel tmpMVDglModel)
        {
            // Public and static so that other forms can drag a model out of the application: the
            // model is written to the shared temp file, and the path is offered as FileDrop data
            // with Copy only. The result reflects dragAndDrop_FileSave, not what the drop target
            // did with the file.
            bool effectOk = true;

 
            if (dragAndDrop_FileSave(mvDglDragAndDropTmpFilePath, tmpMVDglModel))
            {
                DataObject dragData = new DataObject(DataFormats.FileDrop,
                                                     new string[1] {mvDglDragAndDropTmpFilePath});
                // DoDragDrop runs a modal drag loop and returns only after the drop or its
                // cancellation; the effect it returns is discarded.
                dragControl.DoDragDrop(dragData, DragDropEffects.Copy);
                return effectOk;
            }
            else
            {
                return !effectOk;
            }
        }

        /// <summary>
        /// Writes the drop stream in this record order: -3 with the drag-and-drop format version,
        /// -2 with the code version, 1 with the model via writeToTempFileForDragAndDrop, then 999.
        /// The -3 record comes first so that dragAndDrop_FileLoad checks the origin and format
        /// before reading any model data. FileMode.Create truncates an existing temp file.
        /// </summary>
        private static bool dragAndDrop_FileSave(string fPath_writeTo,
                                                 MVModel tmpMVDglModel)
        {
            BinaryWriter binWriter = null;

            bool effectOk = true;

            try
            {
                binWriter = new BinaryWriter(new FileStream(fPath_writeTo,
                                                            FileMode.Create,
                                                            FileAccess.Write));


                binWriter.Write((int)MVDglFileFid.FID_MVCT_DRAGANDDROP_VERSION);
                MVUpwardPortables.mvctVersionNumber_currentDragAndDropFormat.writeToFile(binWriter);

                binWriter.Write((int)MVDglFileFid.FID_MVDGL_CODE_VERSION);
                MVUpwardPortables.mvVersionNumber_currentCode.writeToFile(binWriter);

                binWriter.Write((int)MVDglFileFid.FID_MVDGL_MODEL);
                tmpMVDglModel.writeToTempFileForDragAndDrop(binWriter);
                binWriter.Write((int)MVDglFileFid.FID_END);
                binWriter.Flush();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fehler beim Speichern!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Fehler!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }
            finally
            {
                // Closing the writer closes the FileStream as well, so the file is released before
                // DoDragDrop offers its path to the drop target.
                if (binWriter != null) binWriter.Close();
                binWriter = null;
            }

            return effectOk;
        }

        /// <summary>
        /// Public and static so other forms can reuse it. The effect starts as None and becomes
        /// Copy only when the last form in Application.OpenForms has the name of mvForm and the
        /// data holds at least one dropped file path. The file content is checked later, at the
        /// drop.
        /// </summary>
        public static void dragOver(Form mvForm,
                                    DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;

            // Example: with a dialog opened after the main form, Count - 1 points at that dialog,
            // the names differ, and the drop is refused over the main form.
            int eDum = Application.OpenForms.Count - 1;
            if (string.Compare(Application.OpenForms[eDum].Name, mvForm.Name) != 0) return;

            if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
            {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, true);
                if (files.Length > 0) e.Effect = DragDropEffects.Copy;
            }
        }


        /// <summary>
        /// Reads a dropped temp file into a new model and returns whether it holds anything to
        /// merge. A stream whose drag-and-drop version record comes from SelvaVel is handed to
        /// the SelvaVel reader and converted. Data from MTu, from other applications or in a
        /// newer format is refused. droppedObjectsCounter has 3 entries, filled by the model reader
        /// for the later info text.
        /// </summary>
        public static bool dragAndDrop_FileLoad(string fPath_loadFrom,
                                                MVGraphics mvGraphics,
                                                out MVModel mvModelReadIn,
                                                out int[] droppedObjectsCounter)
        {
            BinaryReader binReader = null;

            bool effectOk = true;

            // A new model is returned even when reading fails, so callers always receive a
            // non-null out value.
            mvModelReadIn = new MVModel();

            // Three counters, zeroed here and filled by the model reader;
            // MVModel.getReadInfoStringAboutDroppedObjects later turns them into the info text.
            droppedObjectsCounter = new int[3];
            for (int i = 0; i < droppedObjectsCounter.Length; i++)
                droppedObjectsCounter[i] = 0;

            try
            {
                FileStream fs = new FileStream(fPath_loadFrom,
                                               FileMode.OpenOrCreate,
                                               FileAccess.Read);

                binReader = new BinaryReader(fs);

                // An empty file is refused; the finally block still closes the reader on this
                // early return.
                if (fs.Length <= 0) return !effectOk;

                // Reads one int32 id per record and lets each case consume its payload, until
                // FID_END. Any unknown id stops the read. A stream that ends without FID_END makes
                // ReadInt32 throw; the catch shows the message, and the result then depends on
                // what the model holds so far.
                MVDglFileFid fid = (MVDglFileFid)(binReader.ReadInt32());
                while (fid != MVDglFileFid.FID_END)
                {
                    switch (fid)
                    {
                        case MVDglFileFid.FID_END: break;

                        case MVDglFileFid.FID_MVCT_DRAGANDDROP_VERSION:

                            MVVersionNumber mvctEmbeddedCodeVersionNo = new MVVersionNumber();
                            // The version record tells which application wrote the stream, so it
                            // is decoded before any branch on origin.
                            if (!mvctEmbeddedCodeVersionNo.readFromFile(binReader))
                            {
                                MessageBox.Show("Fehler beim Auswerten der Daten! - Datenformat unbekannt!",
                                                "Fehler",
                                                MessageBoxButtons.OKCancel,
                                                MessageBoxIcon.Warning);
                                return !effectOk;
                            }

                            // The SelvaVel branch reads the rest of the stream itself and
                            // returns directly. No further MVDgl records are expected after it.
                            if (mvctEmbeddedCodeVersionNo.isMCAnaApplication())
                            {
                                // A SelvaVel stream whose drag-and-drop format is newer than the
                                // one this build knows is refused; equal or older formats are
                                // read.
                                if (MVVersionNumber.VersionCompare(mvctEmbeddedCodeVersionNo,
                                                                   MVUpwardPortables.mvctVersionNumber_currentDragAndDropFormat)
                                    > 0)
                                {
                                    MessageBox.Show("Fehler beim Auswerten der Daten aus SelvaVel!\r\n\nDas Datenformat ist von einer neueren, höheren Version und kann nicht ausgewertet werden. Installieren Sie zuerst eine neuere Version von MVDgl, um diese Daten von SelvaVel hierher nach MVDgl transferieren zu können.",
                                                    "Fehler",
                                                    MessageBoxButtons.OKCancel,
                                                    MessageBoxIcon.Information);
                                    return !effectOk;
                                }

                                SelvaVel.MCAnaModel mcModelReadIn;
                                // dragAndDrop_MCAnaFileLoad reads the rest of the stream.
                                // ImportMCAna_TransferBridge.transfer then converts the SelvaVel
                                // model into mvModelReadIn for the given graphics page. The
                                // transfer result is returned directly, so the final
                                // hasDragAndDropData check is not used on this path.
                                effectOk = dragAndDrop_MCAnaFileLoad(binReader,
                                                                     out mcModelReadIn);
                                if (effectOk)
                                {
                                    ImportMCAna_TransferBridge.ImportMCAnaError rc;

                                    rc = ImportMCAna_TransferBridge.transfer (mvGraphics,
                                                                              mvModelReadIn,
                                                                              mcModelReadIn,
                                                                              out string errorString);
                                    effectOk = (rc == ImportMCAna_TransferBridge.ImportMCAnaError.NO_ERROR);
                                    if (!effectOk)
                                    {
                                        MessageBox.Show("Transferfehler [" + rc.ToString() + "] aufgetreten!\r\n\n" + errorString,
                                                        "Hinweis",
                                                        MessageBoxButtons.OKCancel,
                                                        MessageBoxIcon.Warning);
                                    }
                                }

                                return effectOk;
                            }
                            else if (mvctEmbeddedCodeVersionNo.isMTuApplication())
                            {
                                MessageBox.Show("Eine Drag & Drop-Datenannahme aus MTu ist in dieser Version von MVDgl noch nicht möglich! Wann und mit welcher Version genau eine Datenannahme möglich sein wird, ist in dieser Version noch nicht vorherzusehen. Evtl. schafft aber schon eine aktuelle (die aktuellste) MVDgl-Version Abhilfe!",
                                                "Fehler",
                                                MessageBoxButtons.OKCancel,
                                                MessageBoxIcon.Information);
                                return !effectOk;
                            }
                            else if (!mvctEmbeddedCodeVersionNo.isThisApplication())
                            {
                                MessageBox.Show("Fehler beim Auswerten der Daten!\r\n\nDie Daten sind nicht für diese Anwendung!",
                                                "Fehler",
                                                MessageBoxButtons.OKCancel,
                                                MessageBoxIcon.Warning);
                                return !effectOk;
                            }
                            else if (MVVersionNumber.VersionCompare(mvctEmbeddedCodeVersionNo,
                                                                    MVUpwardPortables.mvctVersionNumber_currentDragAndDropFormat)
                                     > 0)
                            {
                                MessageBox.Show("Fehler beim Auswerten der Daten!\r\n\nDas Datenformat ist von einer neueren, höheren Version und kann nicht ausgewertet werden. Installieren Sie zuerst eine neuere Version von MVDgl, um diese Daten hierher transferieren zu können.",
                                                "Fehler",
                                                MessageBoxButtons.OKCancel,
                                                MessageBoxIcon.Information);
                                return !effectOk;
                            }
                            break;

                        // The code version is read to move past its payload; its value is not
                        // compared.
                        case MVDglFileFid.FID_MVDGL_CODE_VERSION:
                            MVVersionNumber mvdglCodeVersionNo = new MVVersionNumber();
                            if (!mvdglCodeVersionNo.readFromFile(binReader))
                            {
                                MessageBox.Show("Fehler beim Auswerten der Daten! - Datenformat unbekannt!",
                                                "Fehler",
                                                MessageBoxButtons.OKCancel,
                                                MessageBoxIcon.Warning);
                                return !effectOk;
                            }
                            break;

                        case MVDglFileFid.FID_MVDGL_MODEL:

                            // The model reader also fills droppedObjectsCounter for the info text
                            // shown after the merge.
                            if (!mvModelReadIn.readFromFile(binReader,
                                                           droppedObjectsCounter))
                            {
                                MessageBox.Show("Fehler beim Auswerten der Daten! - Datenformat unbekannt!",
                                                "Fehler",
                                                MessageBoxButtons.OKCancel,
                                                MessageBoxIcon.Warning);
                                return !effectOk;
                            }
                            break;

                        default:
                            MessageBox.Show("Fehler beim Auswerten der Daten!\r\nUnbekanntes Datenelement!",
                                            "Fehler",
                                            MessageBoxButtons.OKCancel,
                                            MessageBoxIcon.Warning);
                            return !effectOk;
                    }
                    fid = (MVDglFileFid)(binReader.ReadInt32());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fehler beim Datentransfer!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Fehler!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }

            finally
            {
                if (binReader != null) binReader.Close();
                binReader = null;
            }

            // The result says whether the read model holds drop data, so a stream with only
            // version records returns false and the drop handler changes nothing.
            return mvModelReadIn.hasDragAndDropData();
        }

        /// <summary>
        /// Reads the rest of an SelvaVel drag-and-drop stream, up to its FID_END. A repeated
        /// drag-and-drop version id is ignored. The result is whether the read model holds
        /// drag-and-drop data.
        /// </summary>
        private static bool dragAndDrop_MCAnaFileLoad(BinaryReader binReader,
                                                      out SelvaVel.MCAnaModel mcModelReadIn)
        {
            bool effectOk = true;
            mcModelReadIn = new SelvaVel.MCAnaModel();

            // Same loop shape as the MVDgl reader: one int32 id per record until FID_END; an
            // unknown id stops the read with a message.
            SelvaVelFileFid fid = (SelvaVelFileFid)(binReader.ReadInt32());
            while (fid != SelvaVelFileFid.FID_END)
            {
                switch (fid)
                {
                    // A -3 id here is skipped as the id alone, without reading a payload.
                    case SelvaVelFileFid.FID_MVCT_DRAGANDDROP_VERSION:  break;
                    case SelvaVelFileFid.FID_END:                       break;
                    case SelvaVelFileFid.FID_MCANA_CODE_VERSION:

                        SelvaVel.MCVersionNumber mcCodeVersionNo = new SelvaVel.MCVersionNumber();
                        if (!mcCodeVersionNo.readFromFile(binReader))
                        {
                            MessageBox.Show("Fehler beim Auswerten der Daten aus SelvaVel! - Datenformat unbekannt!",
                                            "Fehler",
                                            MessageBoxButtons.OKCancel,
                                            MessageBoxIcon.Warning);
                            return !effectOk;
                        }
                        break;

                    case SelvaVelFileFid.FID_MCANA_ANALYTICS_MODEL:

                        // A failed read of the SelvaVel model stops the transfer before
                        // ImportMCAna_TransferBridge is called.
                        if (!mcModelReadIn.readFromFile(binReader))
                        {
                            MessageBox.Show("Fehler beim Auswerten der Daten aus SelvaVel! - Datenformat unbekannt!",
                                            "Fehler",
                                            MessageBoxButtons.OKCancel,
                                            MessageBoxIcon.Warning);
                            return !effectOk;
                        }
                        break;

                    default:
                        MessageBox.Show("Fehler beim Auswerten der Daten aus SelvaVel!\r\nUnbekanntes Datenelement!",
                                        "Fehler",
                                        MessageBoxButtons.OKCancel,
                                        MessageBoxIcon.Warning);
                        return !effectOk;
                }
                fid = (SelvaVelFileFid)(binReader.ReadInt32());
            }

            // With only version records and no model, the result is false and the caller runs no
            // transfer.
            return mcModelReadIn.hasDragAndDropData();
        }


        private void MVFormMain_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                // The effect is set to None first, so every early return and every exception
                // refuses the drop.
                e.Effect = DragDropEffects.None;

                // No drops are accepted while questionForCancellation reports a pending
                // calculation.
                if (questionForCancellation())
                {
                    return;
                }

                dragOver(this, e);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Exception!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Only the first dropped file is read. On success the model is marked unsaved, a dropped
        /// additional function is paired with its function, the data is merged into the current
        /// model, and the tabs are rebuilt or the current page is redrawn. Any exception, including
        /// the one thrown below, aborts before the merge and is shown in the catch.
        /// </summary>
        private void MVFormMain_DragDrop(object sender, DragEventArgs e)
        {
            try
            {

                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, true);

                if (files.Length <= 0) return;

                MVModel tmpModel;
                int[] counter;
                if (dragAndDrop_FileLoad(files[0],
                                         mvModel.mvGraphics,
                                         out tmpModel,
                                         out counter))
                {
                    savedFlag = false;

                    // A dropped DGLADDFCT plot must come with a FUNCTION plot: the function takes
                    // the additional function's name and the DGLADDFCT entry is removed, so the
                    // merge receives an ordinary function. Only the first plot of each type is
                    // paired. Without a function, the exception below cancels the whole drop.
                    if (tmpModel.hasAddFct())
                    {
                        MVSinglePlot pl2 = tmpModel.mvSinglePlotList.Find(x => x.getSinglePlotType() == MVSinglePlot.MVSinglePlotType.DGLADDFCT);
                        MVSinglePlot pl1 = tmpModel.mvSinglePlotList.Find(x => x.getSinglePlotType() == MVSinglePlot.MVSinglePlotType.FUNCTION);
                        if (pl2 != null && pl1 != null)
                        {
                            int ind = tmpModel.mvSinglePlotList.IndexOf(pl2);
                            pl1.name = pl2.name;
                            tmpModel.mvSinglePlotList.RemoveAt(ind);
                        }
                        else
                        {
                            throw new Exception("Interner Datenfehler! Es liegt nur eine MVDgl-Zusatzfunktion allein vor, - ohne Funktion!");
                        }
                    }
                    // The same counter array filled by the reader is passed to the merge and then
                    // to the info text below.
                    mvModel.AddMergeAndCheckForDragAndDrop(tmpModel, counter, true);
                    mvModel.adjustPlotsGraphicsNames();
                    // If the merge leaves no graphics page, one is created so that a tab can
                    // exist.
                    if (mvModel.mvGraphicsList.Count == 0)
                    {
                        MessageBox.Show("Nach dem Drop-Vorgang liegt im Datenmodell keine Grafik mehr vor!\r\nEs wird automatisch eine neue Grafik generiert!",
                                        "Fehler",
                                        MessageBoxButtons.OKCancel,
                                        MessageBoxIcon.Warning);
                        mvModel.initMVGraphics();
                    }

                    // A full tab rebuild happens only when there are several pages and the drop
                    // brought graphics of its own. Otherwise the existing tabs stay, and the
                    // selection handler is called directly to sync mvGraphics and pBoxMain and to
                    // redraw. Example: one page plus a drop of plots only leads to a redraw
                    // without a rebuild.
                    if (mvModel.mvGraphicsList.Count > 1 && tmpModel.hasGraphics())
                    {
                        tabControlMain.SelectedTab = tabControlBuildModelGraphics();
                    }
                    else
                    {
                        tabControlMain_SelectedIndexChanged(null, null);
                    }

                    // The text is built from the counters that reader and merge filled; an empty
                    // text means no notes and no box.
                    string readInfoStr = MVModel.getReadInfoStringAboutDroppedObjects(counter);
                    if (readInfoStr.Length > 0)
                    {
                        MessageBox.Show("Folgende Hinweise zum durchgeführten Drop-Vorgang:\r\n\n" + readInfoStr,
                                        "Hinweis!",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Information);
                    }

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Exception!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }
        }
        //----------------------------------------------------
        //              drop handling - end
        //----------------------------------------------------

        private void FileOpenMenuItem_Click(object sender, EventArgs e)
        {
            // Replaces the whole model with the contents of a .mvdgl file. The records are parsed
            // in file order; the version records are checked before the model, since
            // FileSaveMenuItem_Click writes them first. The model and fPath switch as soon as the
            // model record has been read, and the title, tabs and redraw follow after FID_END.
            BinaryReader binReader = null;
            try
            {
                if (questionForCancellation())
                {
                    return;
                }

                // Unsaved changes are lost only after an explicit Yes; any other answer leaves the
                // current model untouched.
                if (!savedFlag)
                {
                    DialogResult dialogResult = MessageBox.Show("Datei noch nicht gespeichert! Fortfahren?", "Backup", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (dialogResult != DialogResult.Yes)
                        return;
                }

                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    FileStream fs = new FileStream(openFileDialog1.FileName,
                                                   FileMode.OpenOrCreate,
                                                   FileAccess.Read);

                    binReader = new BinaryReader(fs);

                    MVModel tmpMVDglModel = new MVModel();

                    // Three counters for objects the model reader reports; they feed the info text
                    // after loading.
                    int[] failCounter = new int[3];
                    for (int i = 0; i < failCounter.Length; i++) failCounter[i] = 0;

                    if (fs.Length > 0)
                    {
                        MVDglFileFid fid = (MVDglFileFid)(binReader.ReadInt32());
                        while (fid != MVDglFileFid.FID_END)
                        {
                            switch (fid)
                            {
                                case MVDglFileFid.FID_END: break;

                                // A file-format record is accepted only for this application and
                                // only when it is not newer than the format this build writes;
                                // otherwise the open stops with a message before any model data is
                                // read.
                                case MVDglFileFid.FID_MVDGL_FILE_VERSION:

                                    MVVersionNumber mvDglFileVersionNoOfFile = new MVVersionNumber();
                                    if (!mvDglFileVersionNoOfFile.readFromFile(binReader))
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei! - Datenformat unbekannt!",
                                                        "Fehler",
                                                        MessageBoxButtons.OKCancel,
                                                        MessageBoxIcon.Warning);
                                        return;
                                    }

                                    if (!mvDglFileVersionNoOfFile.isThisApplication())
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei!\r\n\r\nDie Datei ist nicht für diese Anwendung!",
                                                        "Fehler",
                                                        MessageBoxButtons.OKCancel,
                                                        MessageBoxIcon.Warning);
                                        return;
                                    }

                                    // VersionCompare above 0 means the file's format is newer than
                                    // mvVersionNumber_currentFileFormat.
                                    if (MVVersionNumber.VersionCompare(mvDglFileVersionNoOfFile,
                                                                       MVUpwardPortables.mvVersionNumber_currentFileFormat) > 0)
                                    {
                                       MessageBox.Show("Fehler beim Lesen der Datei!\r\n\nDas Dateiformat ist von einer neueren, höheren Version und kann nicht eingelesen werden. Installieren Sie zuerst eine neuere Version von MVDgl, mindestens aber " + mvDglFileVersionNoOfFile.getVersionString()+ ", um diese Datei lesen zu können.",
                                                          "Fehler",
                                                          MessageBoxButtons.OKCancel,
                                                          MessageBoxIcon.Information);
                                        return;
                                    }
                                    break;

                                case MVDglFileFid.FID_MVDGL_CODE_VERSION:
                                    MVVersionNumber mvDglCodeVersionNoOfFile = new MVVersionNumber();
                                    if (!mvDglCodeVersionNoOfFile.readFromFile(binReader))
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei! - Datenformat unbekannt!",
                                                        "Fehler",
                                                        MessageBoxButtons.OKCancel,
                                                        MessageBoxIcon.Warning);
                                        return;
                                    }

                                    break;

                                case MVDglFileFid.FID_MVDGL_MODEL:
                                    if (!tmpMVDglModel.readFromFile(binReader, failCounter))
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei! - unbekanntes Datenformat!",
                                                        "Fehler",
                                                        MessageBoxButtons.OKCancel,
                                                        MessageBoxIcon.Warning);
                                        return;
                                    }

                                    // The mvModel setter installs the loaded model's options
                                    // globally. fPath is set here so that the savedFlag assignment
                                    // after the loop puts the new path into the title.
                                    mvModel = tmpMVDglModel;
                                    fPath = openFileDialog1.FileName;

                                    break;

                                default:
                                    MessageBox.Show("Fehler beim Lesen der Datei!\r\nUnbekanntes Datenelement!",
                                                    "Fehler",
                                                    MessageBoxButtons.OKCancel,
                                                    MessageBoxIcon.Warning);
                                    return;
                            }
                            fid = (MVDglFileFid)(binReader.ReadInt32());
                        }

                        savedFlag = true;

                        // A file without graphics pages still needs one page for the tab control.
                        if (mvModel.mvGraphicsList.Count == 0)
                        {
                            mvModel.initMVGraphics();
                        }

                        mvModel.adjustPlotsGraphicsNames();


                        // The tabs are rebuilt and index 0 is selected. Setting SelectedIndex to
                        // the index already selected need not raise SelectedIndexChanged, so the
                        // handler is called directly to bind mvGraphics and pBoxMain to the first
                        // page and to start its redraw.
                        tabControlBuildModelGraphics();
                        tabControlMain.SelectedIndex = 0;

                        tabControlMain_SelectedIndexChanged(null, null);


                        string readInfoStr = MVModel.getReadInfoStringAboutDroppedObjects(failCounter);
                        if (mvModel.mvComment.openCommentDialogAtLoad ||
                            readInfoStr.Length > 0 )
                        {
                            // Waits up to Const_CalculationTaskWaitTimeout_ms for the redraw just
                            // started before showing anything modal. The comment dialog is posted
                            // with BeginInvoke, so it opens after this handler and its finally
                            // block have run.
                            MCTask.waitForTask(calculationActionWorker_Task, Const_CalculationTaskWaitTimeout_ms);
                            if (mvModel.mvComment.openCommentDialogAtLoad)
                            {
                                MenuItem_Click_Delegate a = new MenuItem_Click_Delegate(FileCommentMenuItem_Click);
                                this.BeginInvoke(a, new object[] { sender, e });
                            }
                            if (readInfoStr.Length > 0)
                            {
                                MessageBox.Show("Folgende Hinweise zum durchgeführten Lesevorgang:\r\n\n" + readInfoStr,
                                                "Hinweis!",
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Information);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fehler beim Öffnen der Datei!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Fehler!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }

            finally
            {

                if (binReader != null) binReader.Close();
                binReader = null;
            }
        }

        /// <summary>
        /// Pre-fills the dialog with the current path. After OK, fPath is updated and
        /// FileSaveMenuItem_Click writes the file; after Cancel, fPath and savedFlag stay as they
        /// were, which the close loop relies on to ask again.
        /// </summary>
        private void FileSaveAsMenuItem_Click(object sender, EventArgs e)
        {
            if (questionForCancellation())
            {
                return;
            }

            saveFileDialog1.FileName = fPath;

            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                fPath = saveFileDialog1.FileName;
                FileSaveMenuItem_Click(sender, e);
            }
        }

        /// <summary>
        /// Starts over with an empty model that has one graphics page. fPath is cleared before
        /// savedFlag so the title loses the old path.
        /// </summary>
        private void FileNewMenuItem_Click(object sender, EventArgs e)
        {
            try
            {

                if (questionForCancellation())
                {
                    return;
                }

                if (!savedFlag)
                {
                    DialogResult dialogResult = MessageBox.Show("Datei noch nicht gespeichert! Fortfahren?", "Backup", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (dialogResult != DialogResult.Yes)
                        return;
                }
                // The old model is cleared before the field is replaced by the new one.
                mvModel.Clear();
                mvModel = new MVModel();
                mvModel.initMVGraphics();

                tabControlMain.SelectedTab = tabControlBuildModelGraphics();

                fPath = null;
                savedFlag = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fehler beim Anlegen eines neuen Modells!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Fehler!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Writes the model to fPath in the record order -1 file-format version, -2 code version, 1
        /// model, 999 end. FileMode.Create truncates an existing file first, and savedFlag turns
        /// true only after every record has been written; an exception shows the message and leaves
        /// the flag false.
        /// </summary>
        private void FileSaveMenuItem_Click(object sender, EventArgs e)
        {
            BinaryWriter binWriter = null;
            try
            {

                if (questionForCancellation())
                {
                    return;
                }

                if (fPath != null)
                {
                    binWriter = new BinaryWriter(new FileStream(fPath,
                                                                FileMode.Create,
                                                                FileAccess.Write));

                    binWriter.Write((int)MVDglFileFid.FID_MVDGL_FILE_VERSION);
                    MVUpwardPortables.mvVersionNumber_currentFileFormat.writeToFile(binWriter);

                    binWriter.Write((int)MVDglFileFid.FID_MVDGL_CODE_VERSION);
                    MVUpwardPortables.mvVersionNumber_currentCode.writeToFile(binWriter);

                    binWriter.Write((int)MVDglFileFid.FID_MVDGL_MODEL);
                    mvModel.writeToFile(binWriter);

                    binWriter.Write((int)MVDglFileFid.FID_END);
                    binWriter.Flush();
                    savedFlag = true;
                }
                else
                {
                    // Without a path, Save As asks for one and calls back into this method with
                    // fPath set, so the detour happens at most once per save.
                    FileSaveAsMenuItem_Click(sender, e);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fehler beim Speichern!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Fehler!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }

            finally
            {
                if (binWriter != null) binWriter.Close();
                binWriter = null;
            }
        }

        /// <summary>
        /// After a confirmation, savedFlag is set to true so that MVMainForm_FormClosing does not
        /// ask about saving a second time; FormClosing still runs its own questionForCancellation
        /// check. Application.Exit follows Close.
        /// </summary>
        private void FileExitMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }

                if (!savedFlag)
                {
                    DialogResult dialogResult = MessageBox.Show("Datei noch nicht gespeichert! Fortfahren?", "Backup", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (dialogResult != DialogResult.Yes)
                        return;
                }

                savedFlag = true;

                Close();
                Application.Exit();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Exception!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Merges a .mvdgl file into the current model instead of replacing it. It parses the same
        /// records as FileOpenMenuItem_Click but does not ask about unsaved changes, keeps fPath,
        /// and marks the model unsaved. AddAndMerge uses replaceElementsAtLoad from the current
        /// main options, which belong to the current model since the loaded model is never assigned
        /// to mvModel.
        /// </summary>
        private void FileLoadMenuItem_Click(object sender, EventArgs e)
        {
            BinaryReader binReader = null;
            try
            {

                if (questionForCancellation())
                {
                    return;
                }

                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {

                    FileStream fs = new FileStream(openFileDialog1.FileName,
                                                   FileMode.OpenOrCreate,
                                                   FileAccess.Read);

                    binReader = new BinaryReader(fs);

                    MVModel tmpMVDglModel = new MVModel();

                    int[] failCounter = new int[3];
                    for (int i = 0; i < failCounter.Length; i++) failCounter[i] = 0;

                    if (fs.Length > 0)
                    {
                        MVDglFileFid fid = (MVDglFileFid)(binReader.ReadInt32());
                        while (fid != MVDglFileFid.FID_END)
                        {
                            switch (fid)
                            {
                                case MVDglFileFid.FID_END: break;

                                case MVDglFileFid.FID_MVDGL_FILE_VERSION:

                                    MVVersionNumber mvDglFileVersionNoOfFile = new MVVersionNumber();
                                    if (!mvDglFileVersionNoOfFile.readFromFile(binReader))
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei! - Datenformat unbekannt!",
                                                        "Fehler",
                                                        MessageBoxButtons.OKCancel,
                                                        MessageBoxIcon.Warning);
                                        return;
                                    }

                                    if (!mvDglFileVersionNoOfFile.isThisApplication())
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei!\r\n\r\nDie Datei ist nicht für diese Anwendung!",
                                                        "Fehler",
                                                        MessageBoxButtons.OKCancel,
                                                        MessageBoxIcon.Warning);
                                        return;
                                    }

                                    if (MVVersionNumber.VersionCompare(mvDglFileVersionNoOfFile,
                                                                       MVUpwardPortables.mvVersionNumber_currentFileFormat) > 0)
                                    {
                                       MessageBox.Show("Fehler beim Lesen der Datei!\r\n\nDas Dateiformat ist von einer neueren, höheren Version und kann nicht eingelesen werden. Installieren Sie zuerst eine neuere Version von MVDgl, mindestens aber " + mvDglFileVersionNoOfFile.getVersionString() + ", um diese Datei lesen zu können.",
                                                          "Fehler",
                                                          MessageBoxButtons.OKCancel,
                                                          MessageBoxIcon.Information);
                                        return;
                                    }
                                    break;

                                case MVDglFileFid.FID_MVDGL_CODE_VERSION:
                                    MVVersionNumber mvDglCodeVersionNoOfFile = new MVVersionNumber();
                                    if (!mvDglCodeVersionNoOfFile.readFromFile(binReader))
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei! - Datenformat unbekannt!",
                                                        "Fehler",
                                                        MessageBoxButtons.OKCancel,
                                                        MessageBoxIcon.Warning);
                                        return;
                                    }

                                    break;

                                case MVDglFileFid.FID_MVDGL_MODEL:
                                    // The model record is read into a separate model, so a failed
                                    // read leaves the current model unchanged.
                                    if (!tmpMVDglModel.readFromFile(binReader, failCounter))
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei! - unbekanntes Datenformat!",
                                                        "Fehler",
                                                        MessageBoxButtons.OKCancel,
                                                        MessageBoxIcon.Warning);
                                        return;
                                    }
                                    break;

                                default:
                                    MessageBox.Show("Fehler beim Lesen der Datei!\r\nUnbekanntes Datenelement!",
                                                    "Fehler",
                                                    MessageBoxButtons.OKCancel,
                                                    MessageBoxIcon.Warning);
                                    return;
                            }
                            fid = (MVDglFileFid)(binReader.ReadInt32());
                        }

                        savedFlag = false;

                        mvModel.AddAndMerge(tmpMVDglModel,
                                            failCounter,
                                            MVOptions.getMainOptionElement().replaceElementsAtLoad);
                        mvModel.adjustPlotsGraphicsNames();

                        // After the merge the tabs are rebuilt and the last page added becomes the
                        // selected tab.
                        tabControlMain.SelectedTab =  tabControlBuildModelGraphics();

                        string readInfoStr = MVModel.getReadInfoStringAboutDroppedObjects(failCounter);
                        // The comment dialog opens when the loaded file asks for it, not when the
                        // current model does.
                        if (tmpMVDglModel.mvComment.openCommentDialogAtLoad ||
                            readInfoStr.Length > 0 )
                        {
                            MCTask.waitForTask(calculationActionWorker_Task, Const_CalculationTaskWaitTimeout_ms);
                            if (tmpMVDglModel.mvComment.openCommentDialogAtLoad)
                            {
                                MenuItem_Click_Delegate a = new MenuItem_Click_Delegate(FileCommentMenuItem_Click);
                                this.BeginInvoke(a, new object[] { sender, e });
                            }
                            if (readInfoStr.Length > 0)
                            {
                                MessageBox.Show("Folgende Hinweise zum Ladevorgang:\r\n\n" + readInfoStr,
                                                "Hinweis!",
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Information);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fehler beim Laden zusätzlicher Daten!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Fehler!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }

            finally
            {
                if (binReader != null) binReader.Close();
                binReader = null;
            }
        }

        /// <summary>
        /// Runs in two phases: the first try parses the .mvs2 records into an MVs2 model and closes
        /// the reader in its finally block; the second try transfers that model into the current
        /// one. A parse error or an early return leaves mvs2Model null, and the transfer is
        /// skipped.
        /// </summary>
        private void FileImportMVs2MenuItem_Click(object sender, EventArgs e)
        {
            MVs2.MVModel mvs2Model = null;
            BinaryReader binReader = null;
            try
            {
                if (questionForCancellation())
                {
                    return;
                }

                if (openFileDialog2.ShowDialog() == DialogResult.OK)
                {
                    FileStream fs = new FileStream(openFileDialog2.FileName,
                                                   FileMode.OpenOrCreate,
                                                   FileAccess.Read);

                    binReader = new BinaryReader(fs);

                    MVs2.MVModel tmpMVs2Model = new MVs2.MVModel();

                    if (fs.Length > 0)
                    {
                        MVs2FileFid fid = (MVs2FileFid)(binReader.ReadInt32());
                        while (fid != MVs2FileFid.FID_END)
                        {
                            switch (fid)
                            {
                                case MVs2FileFid.FID_END: break;

                                // The same checks as for .mvdgl files, but against the MVs2 types:
                                // the file must belong to MVs2 and must not have a newer format
                                // than MVs2.MVUpwardPortables declares.
                                case MVs2FileFid.FID_MVS2_FILE_VERSION:
                                    MVs2.MVVersionNumber mvs2FileVersionNoOfFile = new MVs2.MVVersionNumber();
                                    if (!mvs2FileVersionNoOfFile.readFromFile(binReader))
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei! - Datenformat unbekannt!",
                                                        "Fehler",
                                                        MessageBoxButtons.OKCancel,
                                                        MessageBoxIcon.Warning);
                                        return;
                                    }

                                    if (!mvs2FileVersionNoOfFile.isThisApplication())
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei!\r\n\r\nDie Datei ist nicht für die Anwendung MVs2!",
                                                        "Fehler",
                                                        MessageBoxButtons.OKCancel,
                                                        MessageBoxIcon.Warning);
                                        return;
                                    }

                                    if (MVs2.MVVersionNumber.VersionCompare(mvs2FileVersionNoOfFile,
                                                                            MVs2.MVUpwardPortables.mvVersionNumber_currentFileFormat) > 0)
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei!\r\n\nDas Dateiformat ist von einer neueren, höheren Version und kann nicht eingelesen werden. Installieren Sie zuerst eine neuere Version von MVDgl, mindestens aber eine, die die Version " + mvs2FileVersionNoOfFile.getVersionString()+ " von MVs2 lesen kann.",
                                                          "Fehler",
                                                          MessageBoxButtons.OKCancel,
                                                          MessageBoxIcon.Information);
                                        return;
                                    }


                                    break;

                                case MVs2FileFid.FID_MVS2_CODE_VERSION:
                                    MVs2.MVVersionNumber mvs2CodeVersionNoOfFile = new MVs2.MVVersionNumber();
                                    if (!mvs2CodeVersionNoOfFile.readFromFile(binReader))
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei! - Datenformat unbekannt!",
                                                        "Fehler",
                                                        MessageBoxButtons.OKCancel,
                                                        MessageBoxIcon.Warning);
                                        return;
                                    }

                                    break;

                                case MVs2FileFid.FID_MVS2_MODEL:
                                    if (!tmpMVs2Model.readFromFile(binReader))
                                    {
                                        MessageBox.Show("Fehler beim Lesen der Datei! - unbekanntes Datenformat!",
                                                        "Fehler",
                                                        MessageBoxButtons.OKCancel,
                                                        MessageBoxIcon.Warning);
                                        return;
                                    }

                                    // The model is kept only after its record has been read
                                    // without failure.
                                    mvs2Model = tmpMVs2Model;

                                    break;

                                default:
                                    MessageBox.Show("Fehler beim Lesen der Datei!\r\nUnbekanntes Datenelement!",
                                                    "Fehler",
                                                    MessageBoxButtons.OKCancel,
                                                    MessageBoxIcon.Warning);
                                    return;
                            }
                            fid = (MVs2FileFid)(binReader.ReadInt32());
                        }

                        Invalidate(true);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fehler beim Importieren der Datei!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Fehler!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
                // Returning here keeps the transfer phase from running after a failed parse.
                return;
            }

            finally
            {

                if (binReader != null) binReader.Close();
                binReader = null;
            }

            if (mvs2Model == null) return;

            try
            {
                //     now transfer the data
                bool replaceFlag = MVOptions.getMainOptionElement().replaceElementsAtImport;

                int[] failCounter = new int[3];
                for (int j = 0; j < failCounter.Length; j++) failCounter[j] = 0;

                ImportMVs2_TransferBridge.ImportMVs2Error rc;
                string errorString;

                // Copies the MVs2 model into the current model; failCounter collects notes on
                // objects for the info text, and errorString describes a failed transfer.
                rc = ImportMVs2_TransferBridge.transfer(mvModel,
                                                        mvs2Model,
                                                        replaceFlag,
                                                        failCounter,
                                                        out errorString);

                if (rc == ImportMVs2_TransferBridge.ImportMVs2Error.NO_ERROR)
                {
                    savedFlag = false;
                    mvModel.adjustPlotsGraphicsNames();

                    // Only one page is added, for mvModel.mvGraphics as it stands after the
                    // transfer; the flag keeps the paint and selection handlers quiet during the
                    // add. Selecting that page then raises SelectedIndexChanged, which binds the
                    // box and starts the redraw.
                    tabBuildInProgress = true;
                    TabPage addedTabPage = tabControlAddGraphicsPage(mvModel.mvGraphics);
                    tabBuildInProgress = false;
                    tabControlMain.SelectedTab = addedTabPage;
                    
                    errorString = MVModel.getReadInfoStringAboutDroppedObjects(failCounter);
                    if (errorString.Length > 0)
                    {
                        MessageBox.Show("Folgende Hinweise zum durchgeführten Import:\r\n\n" + errorString,
                                        "Hinweis!",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Information);
                    }

                    // The comment dialog waits for the redraw started by the tab selection and is
                    // posted so it opens after this handler returns.
                    if (mvs2Model.mvComment.openCommentDialogAtLoad)
                    {
                        MCTask.waitForTask(calculationActionWorker_Task, Const_CalculationTaskWaitTimeout_ms);
                        MenuItem_Click_Delegate a = new MenuItem_Click_Delegate(FileCommentMenuItem_Click);
                        this.BeginInvoke(a, new object[] { sender, e });
                    }
                }
                else if (errorString.Length > 0)
                {
                    MessageBox.Show("Folgende Fehlermeldung beim Importieren der MVs2-Datei:\r\n\r\n[" + rc.ToString() + "]:\r\n" + errorString ,
                                    "Fehler!",
                                    MessageBoxButtons.OKCancel,
                                    MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fehler bei der Datenübernahme!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Fehler!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }
        }

        private void FileCommentMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }

                // The dialog edits mvModel.mvComment; an OK marks the model unsaved.
                Form dlgComment = newMVFormComment();
                if (dlgComment.ShowDialog() == DialogResult.OK)
                {
                    savedFlag = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Exception!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }
        }

        // Dialogs that host WPF are built in methods of their own: Mono compiles a method as a whole,
        // and a type it cannot load would fail the whole handler before its try.
        private Form newMVFormComment()
        {
            return new MVFormComment(this, mvModel.mvComment);
        }

        /// <summary>
        /// First half of the EMF export: the target file is chosen before the calculation, so
        /// cancelling the dialog starts nothing. The path rides along in the request, and
        /// EditExportEmfMenuItem_Click_Continued writes the file on the UI thread.
        /// </summary>
        private void EditExportEmfMenuItem_Click_Start(object sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }

                if (saveFileDialog2.ShowDialog() != DialogResult.OK) return;

                MVCalculationObjPassed mvObj = new MVCalculationObjPassed(mvModel,
                                                                          MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.DRAW_EMFFILE);
                mvObj.fileName = saveFileDialog2.FileName;
                startCalculationActionWorkerTask(mvObj);

            }
            catch (Exception ex)
            {
                // Re-enables the UI in case startCalculationActionWorkerTask disabled it before
                // throwing.
                dialogIsEnabled(true);
                MessageBox.Show("Fehler beim Exportieren!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Fehler!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Writes the EMF file on the UI thread with the same drawing sequence as the screen, then
        /// refreshes the screen through pBoxMain_PaintOnClick_Continued, which also shows the
        /// collected messages. After a user cancellation no file is written.
        /// </summary>
        private void EditExportEmfMenuItem_Click_Continued(MVCalculationObjPassed mvObj)
        {
            try
            {
                dialogIsEnabled(true);
                if (mvObj.rc != MVSinglePlot.MVSinglePlotError.CANCELLED_BY_USER)
                {
                    IntPtr hdc;
                    Graphics g = pBoxMain.CreateGraphics();

                    hdc = g.GetHdc();

                    // The metafile refers to pBoxMain's screen device context for resolution,
                    // takes the box's client rectangle in pixels as its frame, and is created at
                    // mvObj.fileName; EmfPlusDual stores both EMF+ and plain EMF records.
                    Metafile mf = new Metafile(mvObj.fileName,
                                               hdc,
                                               pBoxMain.ClientRectangle,
                                               MetafileFrameUnit.Pixel,
                                               EmfType.EmfPlusDual,
                                               "MVGraphics_2.0");

                    Graphics g1 = Graphics.FromImage(mf);


                    g1.SmoothingMode = SmoothingMode.AntiAlias;
                    g1.Clear(Color.White);
                    drawingSetup(g1);
                    drawCoordinateSystem(g1);
                    drawPlots(g1, mvObj.mvPlotList);
                    drawLegend(g1, mvObj.mvPlotList);

                    // The recording Graphics is disposed before the device context is released and
                    // the metafile disposed, so recording ends before the file is closed.
                    g1.Dispose();
                    g.ReleaseHdc(hdc);
                    g.Dispose();

                    mf.Dispose();
                }

                pBoxMain_PaintOnClick_Continued(mvObj);

            }
            catch (Exception ex)
            {

                MessageBox.Show("Fehler beim Exportieren!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Fehler!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);

                // This message is shown here because an exception can occur before
                // pBoxMain_PaintOnClick_Continued gets to show it.
                if (mvObj.excStr.Length > 0)
                {
                    MessageBox.Show(mvObj.excStr,
                                    "Fehler",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                }
            }
        }


        /// <summary>
        /// First half of copying the picture to the clipboard as EMF; the copy itself happens in
        /// EditCopyEmfMenuItem_Click_Continued.
        /// </summary>
        private void EditCopyEmfMenuItem_Click_Start(object sender, EventArgs e)
        {
            try
            {

                if (questionForCancellation())
                {
                    return;
                }

                MVCalculationObjPassed mvObj = new MVCalculationObjPassed(mvModel,
                                                                          MVFormGraphics.MVCalculationObjPassed_Base.MVCalcPurpose.DRAW_EMFCLIPBOARD);
                startCalculationActionWorkerTask(mvObj);
            }
            catch (Exception ex)
            {
                dialogIsEnabled(true);
                MessageBox.Show("Fehler beim Kopieren!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Fehler!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Renders the picture into an in-memory metafile and places its handle on the clipboard
        /// through NativeMethods, whose calls take 32-bit handles. The owner window is the first of
        /// form, box, tab page and tab control whose handle passes
        /// isCompatible32BitClipboardHandle; the tab control is used without that check. Afterwards
        /// the screen is refreshed through pBoxMain_PaintOnClick_Continued.
        /// </summary>
        private void EditCopyEmfMenuItem_Click_Continued(MVCalculationObjPassed mvObj)
        {
            try
            {
                dialogIsEnabled(true);
                if (mvObj.rc != MVSinglePlot.MVSinglePlotError.CANCELLED_BY_USER)
                {
                    // IntPtr.ToInt32 throws an OverflowException for a handle value outside the
                    // int range; the catch below reports it as a copy error.
                    UInt32 curOpenHandle = (UInt32)this.Handle.ToInt32();
                    if (!NativeMethods.isCompatible32BitClipboardHandle(curOpenHandle))
                    {
                        curOpenHandle = (UInt32)pBoxMain.Handle.ToInt32();
                        if (!NativeMethods.isCompatible32BitClipboardHandle(curOpenHandle))
                        {
                            curOpenHandle = (UInt32)tabPageMain.Handle.ToInt32();
                            if (!NativeMethods.isCompatible32BitClipboardHandle(curOpenHandle))
                            {
                                curOpenHandle = (UInt32)tabControlMain.Handle.ToInt32();
                            }
                        }
                    }





                    // Renders up to maxTimes metafiles until the EMF handle passes
                    // isCompatible32BitClipboardHandle; a failed attempt is disposed at the start
                    // of the next one. Example: the third attempt passes, times is 2, and the copy
                    // goes ahead; if all 10 fail, times reaches 10 and the exception below is
                    // thrown.
                    Metafile mf = null;
                    UInt32 hEmfTo = 0;
                    int times = 0;
                    const int maxTimes = 10;
                    do
                    {
                        if (mf != null) mf.Dispose();
                        IntPtr hdc;
                        Graphics g = pBoxMain.CreateGraphics();
                        hdc = g.GetHdc();

                        mf = new Metafile(hdc,
                                          EmfType.EmfPlusDual);

                        Graphics g1 = Graphics.FromImage(mf);

                        g1.SmoothingMode = SmoothingMode.AntiAlias;
                        g1.Clear(Color.White);
                        drawingSetup(g1);
                        drawCoordinateSystem(g1);
                        drawPlots(g1, mvObj.mvPlotList);
                        drawLegend(g1, mvObj.mvPlotList);
                        g1.Dispose();
                        g.ReleaseHdc(hdc);
                        g.Dispose();



                        hEmfTo = (UInt32)mf.GetHenhmetafile().ToInt32();
                        if (NativeMethods.isCompatible32BitClipboardHandle(hEmfTo)) break;
                    } while (++times < maxTimes);


                    if (times < maxTimes)
                    {
                        // Open, empty, set and close, in this order; the format id comes from
                        // DataFormats.EnhancedMetafile, so readers see the data as an enhanced
                        // metafile.
                        NativeMethods.OpenClipboard(curOpenHandle);
                        NativeMethods.EmptyClipboard();
                        NativeMethods.SetClipboardData((uint)DataFormats.GetFormat(DataFormats.EnhancedMetafile).Id, hEmfTo);
                        NativeMethods.CloseClipboard();
                    }
                    else
                    {
                        mf.Dispose();
                        throw new Exception("\r\nDatenfehler beim Transfer in die Zwischenablage!\r\nAbhilfe schafft evtl. ein nochmaliger Kopier-Versuch!\r\n");
                    }
                    mf.Dispose();
                }

                pBoxMain_PaintOnClick_Continued(mvObj);

            }
            catch (Exception ex)
            {
                MessageBox.Show("Fehler beim Kopieren!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Fehler!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);

                if (mvObj.excStr.Length > 0)
                {
                    MessageBox.Show(mvObj.excStr,
                                    "Fehler",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                }
            }
        }


        /// <summary>
        /// Opens the global constants dialog on the model's plot and scalar lists; an OK marks the
        /// model unsaved and repaints, which redraws only the axes until the next calculation.
        /// </summary>
        private void DefConstantsMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }
                MVFormConstantsGlobal dlgMVDefConstGlobal = new MVFormConstantsGlobal(this,
                                                                                      mvModel,
                                                                                      mvModel.mvSinglePlotList,
                                                                                      mvModel.mcScalarList);
                if (dlgMVDefConstGlobal.ShowDialog() == DialogResult.OK)
                {
                    savedFlag = false;
                    Invalidate(true);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Exception!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// One handler for all plot definition items and the context menu's plot overview. The
        /// dialog is chosen by comparing sender with the menu items; an unknown sender leaves
        /// dialog null, the null-conditional yields null, and nothing happens. After an OK the
        /// graphics pages' plot names are adjusted, the model is marked unsaved and the window
        /// repaints.
        /// </summary>
        private void DefPlotMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }

                Form dialog = null;
                if (sender == defFunctionsMenuItem)
                {
                    dialog = newMVFormFunction();
                }
                else if (sender == defParameterFctMenuItem)
                {
                    dialog = newMVFormParameterFunction();
                }
                else if (sender == defDatasetsMenuItem)
                {
                    dialog = new MVFormDataset(this,
                                               mvModel,
                                               mvModel.mvSinglePlotList,
                                               null);
                }
                else if (sender == defOrdinaryDgl1OrderMenuItem)
                {
                    dialog = newMVFormDgl1Gew();
                }
                else if (sender == defOrdinaryDgl2OrderMenuItem)
                {
                    dialog = new MVFormDgl2Gew(this,
                                               mvModel,
                                               mvModel.mvSinglePlotList,
                                               null);
                }
                else if (sender == defOrdinaryDglnOrderMenuItem)
                {
                    dialog = newMVFormDglNGew();
                }
                else if (sender == defOrdinaryDglSystemMenuItem)
                {
                    dialog = newMVFormDglSystemGew();
                }
                else if (sender == defPlotOverviewMenuItem || sender == contextMenuItemPlotOverview)
                {
                    dialog = new MVFormPlotOverview(this,
                                                    mvModel,
                                                    mvModel.mvSinglePlotList);
                }

                // adjustGraphicsPlotNames runs before the next calculation reads mvPlotNamesList,
                // so the pages refer to the plots as they are after the dialog.
                if (dialog?.ShowDialog() == DialogResult.OK)
                {
                    mvModel.adjustGraphicsPlotNames();
                    savedFlag = false;
                    Invalidate(true);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Exception!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Like newMVFormComment, these helpers build each dialog in a method of its own, so a
        /// branch in DefPlotMenuItem_Click loads only the dialog type it needs.
        /// </summary>
        private Form newMVFormFunction()
        {
            return new MVFormFunction(this, mvModel, mvModel.mvSinglePlotList, null);
        }

        private Form newMVFormParameterFunction()
        {
            return new MVFormParameterFunction(this, mvModel, mvModel.mvSinglePlotList, null);
        }

        private Form newMVFormDgl1Gew()
        {
            return new MVFormDgl1Gew(this, mvModel, mvModel.mvSinglePlotList, null);
        }

        private Form newMVFormDglNGew()
        {
            return new MVFormDglNGew(this, mvModel, mvModel.mvSinglePlotList, null);
        }

        private Form newMVFormDglSystemGew()
        {
            return new MVFormDglSystemGew(this, mvModel, mvModel.mvSinglePlotList, null);
        }

        /// <summary>
        /// The data and export table dialog works on the model's plot list; an OK adjusts the
        /// graphics pages' plot names, marks the model unsaved and repaints, as the plot
        /// definitions do.
        /// </summary>
        private void CalcDataAndExportMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }
                MVFormPlotDataAndExportTable dlgMvPlotDataExport = new MVFormPlotDataAndExportTable(this,
                                                                                                    mvModel,
                                                                                                    mvModel.mvSinglePlotList,
                                                                                                    null);
                if (dlgMvPlotDataExport.ShowDialog() == DialogResult.OK)
                {
                    mvModel.adjustGraphicsPlotNames();
                    savedFlag = false;
                    Invalidate(true);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Exception!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// The calculator's dialog result is ignored, so using it neither marks the model unsaved
        /// nor repaints.
        /// </summary>
        private void CalcCalculatorMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }
                Form dlgMVCalc = newMVFormCalculator();
                dlgMVCalc.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Exception!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }
        }

        private Form newMVFormCalculator()
        {
            return new MVFormCalculator(this, mvModel, mvModel.mcScalarList, mvModel.mvSinglePlotList);
        }

        /// <summary>
        /// Shared by the appearance, legend and coordinate system items of the menu and the context
        /// menu; sender decides which dialog opens, and an OK marks the model unsaved and repaints.
        /// </summary>
        private void GraphicsSomeMenuItems_Click(object sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }

                Form dialog = null;
                if (sender == graphicsLegendMenuItem || sender == contextMenuItemLegend)
                {
                    dialog = newMVFormLegend();
                }
                else if (sender == graphicsApperanceMenuItem || sender == contextMenuItemAppearance)
                {
                    dialog = new MVFormAppearance(this,
                                                  mvModel);
                }
                else if (sender == graphicsCosysMenuItem || sender == contextMenuItemCoordSys)
                {
                    dialog = newMVFormCosys();
                }

                if (dialog?.ShowDialog() == DialogResult.OK)
                {
                    savedFlag = false;
                    Invalidate(true);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Exception!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }
        }

        private Form newMVFormLegend()
        {
            return new MVFormLegend(this, mvModel);
        }

        private Form newMVFormCosys()
        {
            return new MVFormCosys(this, mvModel);
        }


        /// <summary>
        /// After an OK, the name of the current graphics page is remembered, the pages are rebuilt,
        /// and the page with that name is selected again; if no page has it, the last page added is
        /// selected. Example: pages A, B, C with B current and B deleted leaves A, C, and C is
        /// selected.
        /// </summary>
        private void GraphicsManagementMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }

                MVFormGraphicsAdmin dlgMVGraphicsAdmin = new MVFormGraphicsAdmin(this,
                                                                                 mvModel);
                if (dlgMVGraphicsAdmin.ShowDialog() == DialogResult.OK)
                {
                    string tabName = mvModel.mvGraphics.name;
                    savedFlag = false;
                    mvModel.adjustPlotsGraphicsNames();
                    // The dialog may have removed every page; one is created so that the rebuild
                    // yields at least one tab.
                    if (mvModel.mvGraphicsList.Count == 0)
                    {
                        mvModel.initMVGraphics();
                    }

                    TabPage tabPage = tabControlBuildModelGraphics();
                    bool fl = false;
                    foreach (TabPage page in tabControlMain.TabPages)
                    {
                        if (string.Compare(page.Text, tabName) == 0)
                        {
                            tabControlMain.SelectedTab = page;
                            fl = true;
                            break;
                        }
                    }
                    if (!fl) tabControlMain.SelectedTab = tabPage;
                    // When the selection ends at index 0, assigning it may not raise
                    // SelectedIndexChanged, so the handler is called directly to bind the page and
                    // redraw; other indices raised the event through the assignment above.
                    if (tabControlMain.SelectedIndex == 0)
                    {
                        tabControlMain_SelectedIndexChanged(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Exception!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }
       }

        /// <summary>
        /// Has no questionForCancellation check, so help also opens while a calculation runs; the
        /// help file is given by name only.
        /// </summary>
        private void HelpHelpMenuItem_Click(object sende, EventArgs e)
        {
            try
            {
                Help.ShowHelp(this, "MVDglHelp.chm");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Exception!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }
        }

        private void HelpAboutMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (questionForCancellation())
                {
                    return;
                }
                var dlgRAbout = new MVFormAbout();
                dlgRAbout.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unbekannter, unerwarteter Fehler aufgetreten!\r\n\r\nMessage: [" + ex.Message + "]\r\n",
                                "Exception!",
                                MessageBoxButtons.OKCancel,
                                MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Routes the context menu items to the same handlers the main menu uses, passing the item
        /// itself as sender, because those handlers choose their dialog by comparing sender with
        /// the context items.
        /// </summary>
        private void contextMenuItemMainWindow_Click(object sender, EventArgs e)
        {
            if (sender == contextMenuItemPlotOverview)
            {
                DefPlotMenuItem_Click(sender, e);
            } 
             else if (sender == contextMenuItemAppearance)
            {
                GraphicsSomeMenuItems_Click(sender, e);
            }
            else if (sender == contextMenuItemLegend)
            {
                GraphicsSomeMenuItems_Click(sender, e);
            }
            else if (sender == contextMenuItemCoordSys)
            {
                GraphicsSomeMenuItems_Click(sender, e);
            }
            else if (sender == contextMenuItemGraphicsAdmin)
            {
                GraphicsManagementMenuItem_Click(sender, e);
            }
        }


    }
}
