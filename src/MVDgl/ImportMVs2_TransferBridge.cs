/*
 * Imports an MVs2 model into the current MVModel as one new graphics page. It checks the page
 * limit, copies display settings and the coordinate system, and picks a free numbered page name.
 * It then carries over function plots, dataset plots, constants and the comment. The public
 * transfer method drives this flow and calls one private transfer overload per object kind; each
 * overload fills a freshly made target object from its MVs2 counterpart and returns an
 * ImportMVs2Error. Function strings pass through replaceFunctionsCaseSensitives so that symbol
 * spelling matches the constants, the variable and the application symbols. The caller's
 * droppedObjectsCounter array carries three running tallies: dropped constants, dropped plots and
 * refused graphics pages.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SelvaVel;

namespace MVDgl
{
    public static class ImportMVs2_TransferBridge
    {
        /// <summary>
        /// Result of each transfer step; the public transfer stops at the first value other than
        /// NO_ERROR and hands it back to the caller.
        /// </summary>
        public enum ImportMVs2Error
        {
            EXCEPTION = -1,
            NO_ERROR = 0,
            MAX_GRAPHICS_COUNT_REACHED,
        };

        /// <summary>
        /// Prefix for generated page names; a number from 1 to 200 is appended to it, giving for
        /// example MVs2Grafik_3.
        /// </summary>
        private const string Const_DefaultNumberedMVs2GraphicsName = "MVs2Grafik_";
        /// <summary>
        /// droppedObjectsCounter must hold at least three entries (constants, plots, graphics
        /// pages); they are copied into locals and stored back only when the run reaches its end.
        /// With toReplace set, plots and constants whose names already exist in mvModel are
        /// overwritten; without it they are left untouched and are not listed on the new page.
        /// rcStr carries a user-facing message only for the page-limit cases.
        /// </summary>
        public static ImportMVs2Error transfer(MVModel mvModel, MVs2.MVModel mvs2Model, bool toReplace, int[] droppedObjectsCounter, out string rcStr)
        {
            ImportMVs2Error rc = ImportMVs2Error.NO_ERROR;
            string debugStr = string.Empty;
            rcStr = string.Empty;

            int droppedMCConstantsCounter = droppedObjectsCounter[0];
            int droppedMVPlotsCounter = droppedObjectsCounter[1];
            int droppedMaximumGraphicsCounter = droppedObjectsCounter[2];

            // Refuse before anything is built when the model already holds Const_MaxGraphicsCount
            // pages.
            if (mvModel.mvGraphicsList.Count >= MVModel.Const_MaxGraphicsCount)
            {
                droppedMaximumGraphicsCounter++;
                rcStr = @"Die maximale Anzahl von [" + MVModel.Const_MaxGraphicsCount.ToString() + @"] Grafikseiten ist bereits erreicht!";

                return ImportMVs2Error.MAX_GRAPHICS_COUNT_REACHED;
            }
            MVGraphics mvGraphics = new MVGraphics();

            rc = transfer(mvGraphics.mvSettings, mvs2Model.mvSettings);
            if (rc != ImportMVs2Error.NO_ERROR) return rc;

            rc = transfer(mvGraphics.cs, mvs2Model.cs);
            if (rc != ImportMVs2Error.NO_ERROR) return rc;

            // finding name in demanded numbering scheme for MVs2 - graphics names
            for (int pos = 1; pos <= 200; pos++)
            {
                // Tries MVs2Grafik_1, MVs2Grafik_2 and so on, taking the first name that no
                // existing page uses; with pages _1 and _2 present, the new page becomes
                // MVs2Grafik_3.
                debugStr = Const_DefaultNumberedMVs2GraphicsName + pos.ToString();
                if (mvModel.mvGraphicsList.Find(x => string.Compare(x.name, debugStr) == 0) == null)
                {
                    mvGraphics.name = debugStr;
                    break;
                }
            }
            // A name still of length zero here means no free name among the 200 numbered
            // candidates was assigned.
            if (mvGraphics.name.Length == 0)
            {
                droppedMaximumGraphicsCounter++;
                rcStr = @"Die maximale Anzahl [ " + 200.ToString() + @" ] von Grafiken wurde erreicht oder überschritten!";

                return ImportMVs2Error.MAX_GRAPHICS_COUNT_REACHED;
            }

            // The new page becomes the current one and is added before any plots are attached, so
            // the loops below fill its mvPlotNamesList in place.
            mvModel.mvGraphics = mvGraphics;
            mvModel.mvGraphicsList.Add(mvGraphics);

            // visible MV2s fct- and dataset-plots which cant be hold together in one namespace
            foreach (MVs2.MVFctDefinition mvs2FctDef in mvs2Model.mvFctList)
            {
                // When a function and a dataset in the MVs2 model share a name, both are renamed
                // on the source model itself, so f becomes f_fct and f_dr, because the target
                // keeps both kinds in one plot list looked up by name.
                MVs2.MVDatasetDefinition mvs2DatasetDef = mvs2Model.mvDatasetList.Find(x => string.Compare(x.name, mvs2FctDef.name) == 0);
                if (mvs2DatasetDef != null)
                {
                    mvs2FctDef.name += @"_fct";
                    mvs2DatasetDef.name += @"_dr";
                }
            }

            // Each function is converted before the lookup, so the lookup uses the prepared target
            // name rather than the raw MVs2 name.
            foreach (MVs2.MVFctDefinition mvs2FctDef in mvs2Model.mvFctList)
            {
                MVFctDefinition mvFctDef = new MVFctDefinition();
                rc = transfer(mvFctDef, mvs2FctDef, mvs2Model.mvConstList);
                if (rc != ImportMVs2Error.NO_ERROR) return rc;

                MVSinglePlot mvPlotL;
                // The name match is case-sensitive. A new name is added to the model and listed on
                // the page while the model holds fewer than Const_MaxPlotsCount plots; beyond that
                // the plot is only counted as dropped.
                if ((mvPlotL = mvModel.mvSinglePlotList.Find(x => string.Compare(x.name, mvFctDef.name) == 0)) == null)
                {
                    if (mvModel.mvSinglePlotList.Count < MVModel.Const_MaxPlotsCount)
                    {
                        mvModel.mvSinglePlotList.Add(mvFctDef);
                        mvGraphics.mvPlotNamesList.Add(mvFctDef.name);
                    }
                    else
                    {
                        droppedMVPlotsCounter++;
                    }
                }
                else if (toReplace)
                {
                    // An existing function keeps its object and receives the new values through
                    // copyTo, so other references to it see the update; a plot of another kind
                    // with the same name is removed and replaced by the new function.
                    if (mvPlotL.isFunction())
                    {
                        mvFctDef.copyTo((MVFctDefinition)mvPlotL);
                    }
                    else
                    {
                        mvModel.mvSinglePlotList.Remove(mvPlotL);
                        mvModel.mvSinglePlotList.Add(mvFctDef);
                    }
                    mvGraphics.mvPlotNamesList.Add(mvFctDef.name);
                }
            }

            // Datasets follow the same add, drop or replace rules as the functions above, with
            // isDataset deciding between copying in place and swapping the object.
            foreach (MVs2.MVDatasetDefinition mvs2DatasetDef in mvs2Model.mvDatasetList)
            {
                MVDatasetDefinition mvDatasetDef = new MVDatasetDefinition();

                rc = transfer(mvDatasetDef, mvs2DatasetDef);
                if (rc != ImportMVs2Error.NO_ERROR) return rc;

                MVSinglePlot mvPlotL;
                if ((mvPlotL = mvModel.mvSinglePlotList.Find(x => string.Compare(x.name, mvDatasetDef.name) == 0)) == null)
                {
                    if (mvModel.mvSinglePlotList.Count < MVModel.Const_MaxPlotsCount)
                    {
                        mvModel.mvSinglePlotList.Add(mvDatasetDef);
                        mvGraphics.mvPlotNamesList.Add(mvDatasetDef.name);
                    }
                    else
                    {
                        droppedMVPlotsCounter++;
                    }
                }
                else if (toReplace)
                {
                    if (mvPlotL.isDataset())
                    {
                        mvDatasetDef.copyTo((MVDatasetDefinition)mvPlotL);
                    }
                    else
                    {
                        mvModel.mvSinglePlotList.Remove(mvPlotL);
                        mvModel.mvSinglePlotList.Add(mvDatasetDef);
                    }
                    mvGraphics.mvPlotNamesList.Add(mvDatasetDef.name);
                }
            }

            foreach (MVs2.MVConstDefinition mvs2ConstDef in mvs2Model.mvConstList)
            {
                // Each MVs2 constant becomes an INTERMEDIATE scalar holding its d_value; it is
                // added while the list is below Const_MaxConstantsCount, counted as dropped beyond
                // that, or copied into an existing scalar of the same name when toReplace is set.
                MCScalar mcScalar = new MCScalar(mvs2ConstDef.name, mvs2ConstDef.d_value, MCScalar.MCScalarType.INTERMEDIATE);

                MCScalar mcScalarL;
                if ((mcScalarL = mvModel.mcScalarList.Find(x => string.Compare(x.name, mvs2ConstDef.name) == 0)) == null)
                {
                    if (mvModel.mcScalarList.Count < MVModel.Const_MaxConstantsCount)
                    {
                        mvModel.mcScalarList.Add(mcScalar);
                    }
                    else
                    {
                        droppedMCConstantsCounter++;
                    }
                }
                else if (toReplace)
                {
                    mcScalar.copyTo(mcScalarL);
                }
            }

            // The imported comment is appended to the model's existing text rather than replacing
            // it; see MVComment.extendBy.
            MVComment mvLoadedComment = new MVComment();

            rc = transfer(mvLoadedComment, mvs2Model.mvComment);
            if (rc != ImportMVs2Error.NO_ERROR) return rc;

            mvModel.mvComment.extendBy(mvLoadedComment);

            // Write the updated tallies back so the caller can accumulate them across several
            // imports.
            droppedObjectsCounter[0] = droppedMCConstantsCounter;
            droppedObjectsCounter[1] = droppedMVPlotsCounter;
            droppedObjectsCounter[2] = droppedMaximumGraphicsCounter;

            return rc;
        }

        /// <summary>
        /// Only the two legend flags are carried over; every other setting keeps the value of the
        /// freshly made MVGraphics.
        /// </summary>
        private static ImportMVs2Error transfer(MVSettings mvSettings, MVs2.MVSettings mvs2Settings)
        {
            ImportMVs2Error rc = ImportMVs2Error.NO_ERROR;

            mvSettings.legendVisible = mvs2Settings.legendVisible;
            mvSettings.legendFrameDraw = mvs2Settings.legendFrameDraw;

            return rc;
        }

        private static ImportMVs2Error transfer(MVCoordSys mvCs, MVs2.MVCoordSys mvs2Cs)
        {
            ImportMVs2Error rc = ImportMVs2Error.NO_ERROR;

            mvCs.xmin = mvs2Cs.xmin;
            mvCs.ymin = mvs2Cs.ymin;
            mvCs.xmax = mvs2Cs.xmax;
            mvCs.ymax = mvs2Cs.ymax;
            // x0 is written element by element, so the target array must already exist with at
            // least two entries.
            mvCs.x0[0] = mvs2Cs.x0[0];
            mvCs.x0[1] = mvs2Cs.x0[1];
            mvCs.grid_xstart = mvs2Cs.grid_xstart;
            mvCs.grid_ystart = mvs2Cs.grid_ystart;
            mvCs.grid_xdelta = mvs2Cs.grid_xdelta;
            mvCs.grid_ydelta = mvs2Cs.grid_ydelta;
            mvCs.grid_LinesVisible = mvs2Cs.grid_LinesVisible;

            // Axis styles are mapped from one enum to the other; any MVs2 style other than LINEAR
            // or LOGARITHM falls back to LINEAR, and the y axis below uses the same rule.
            switch (mvs2Cs.xStyle)
            {
                case MVs2.MVCoordSys.mvCSStyle.LINEAR:
                    mvCs.xStyle = MVCoordSys.mvCSStyle.LINEAR;
                    break;
                case MVs2.MVCoordSys.mvCSStyle.LOGARITHM:
                    mvCs.xStyle = MVCoordSys.mvCSStyle.LOGARITHM;
                    break;
                default:
                    mvCs.xStyle = MVCoordSys.mvCSStyle.LINEAR;
                    break;
            }
            switch (mvs2Cs.yStyle)
            {
                case MVs2.MVCoordSys.mvCSStyle.LINEAR:
                    mvCs.yStyle = MVCoordSys.mvCSStyle.LINEAR;
                    break;
                case MVs2.MVCoordSys.mvCSStyle.LOGARITHM:
                    mvCs.yStyle = MVCoordSys.mvCSStyle.LOGARITHM;
                    break;
                default:
                    mvCs.yStyle = MVCoordSys.mvCSStyle.LINEAR;
                    break;
            }

            mvCs.labelx = mvs2Cs.labelx;
            mvCs.labely = mvs2Cs.labely;

            return rc;
        }

        /// <summary>
        /// The name is normalised by getPreparedPlotNameString, and the formula text has its symbol
        /// spelling corrected against the MVs2 constants and the function's own variable before it
        /// is stored.
        /// </summary>
        private static ImportMVs2Error transfer(MVFctDefinition mvFctDef, MVs2.MVFctDefinition mvs2FctDef, List<MVs2.MVConstDefinition> mvs2ConstList)
        {
            ImportMVs2Error rc = ImportMVs2Error.NO_ERROR;

            mvFctDef.name = MVExpression.getPreparedPlotNameString(mvs2FctDef.name);
            mvFctDef.visible = mvs2FctDef.visible;
            mvFctDef.mcFct.fctStr = replaceFunctionsCaseSensitives(mvs2FctDef.fctStr, mvs2ConstList, mvs2FctDef.variable);
            mvFctDef.variable = mvs2FctDef.variable;
            mvFctDef.xmin = mvs2FctDef.xmin;
            mvFctDef.xmax = mvs2FctDef.xmax;
            mvFctDef.steps = mvs2FctDef.steps;

            rc = transfer(mvFctDef.mvPen, mvs2FctDef.mvPen);
            if (rc != ImportMVs2Error.NO_ERROR) return rc;

            // The legend is only reached when the pen transfer returned NO_ERROR.
            rc = transfer(mvFctDef.mvLegend, mvs2FctDef.mvLegend);

            return rc;
        }

        private static ImportMVs2Error transfer(MVPen mvPen, MVs2.MVPen mvs2Pen)
        {
            ImportMVs2Error rc = ImportMVs2Error.NO_ERROR;

            // Colour, width and dash style are copied as they are; only the curve style needs
            // mapping between the two enums, with MVLINEAR for any unlisted value.
            mvPen.color = mvs2Pen.color;
            mvPen.width = mvs2Pen.width;
            mvPen.dashStyle = mvs2Pen.dashStyle;

            switch (mvs2Pen.curveStyle)
            {
                case MVs2.MVPen.MVCurveStyle.MVLINEAR:
                    mvPen.curveStyle = MVPen.MVCurveStyle.MVLINEAR;
                    break;
                case MVs2.MVPen.MVCurveStyle.MVSTAIRS:
                    mvPen.curveStyle = MVPen.MVCurveStyle.MVSTAIRS;
                    break;
                case MVs2.MVPen.MVCurveStyle.MVCROSSES:
                    mvPen.curveStyle = MVPen.MVCurveStyle.MVCROSSES;
                    break;
                case MVs2.MVPen.MVCurveStyle.MVCIRCLES:
                    mvPen.curveStyle = MVPen.MVCurveStyle.MVCIRCLES;
                    break;
                case MVs2.MVPen.MVCurveStyle.MVBARS_VERTICAL:
                    mvPen.curveStyle = MVPen.MVCurveStyle.MVBARS_VERTICAL;
                    break;
                default:
                    mvPen.curveStyle = MVPen.MVCurveStyle.MVLINEAR;
                    break;
            }

            return rc;
        }

        private static ImportMVs2Error transfer(MVLegendData mvLegend, MVs2.MVLegendData mvs2Legend)
        {
            ImportMVs2Error rc = ImportMVs2Error.NO_ERROR;

            mvLegend.active = mvs2Legend.active;
            mvLegend.text = mvs2Legend.text;
            mvLegend.position = mvs2Legend.position;

            return rc;
        }

        /// <summary>
        /// File path, separator and column indices are taken unchanged, the name is prepared like a
        /// function name, and then pen and legend follow with the same early return.
        /// </summary>
        private static ImportMVs2Error transfer(MVDatasetDefinition mvDatasetDef, MVs2.MVDatasetDefinition mvs2DatasetDef)
        {
            ImportMVs2Error rc = ImportMVs2Error.NO_ERROR;

            mvDatasetDef.name = MVExpression.getPreparedPlotNameString(mvs2DatasetDef.name);
            mvDatasetDef.visible = mvs2DatasetDef.visible;
            mvDatasetDef.path = mvs2DatasetDef.path;
            mvDatasetDef.separator = mvs2DatasetDef.separator;
            mvDatasetDef.x_column = mvs2DatasetDef.x_column;
            mvDatasetDef.y_column = mvs2DatasetDef.y_column;
            mvDatasetDef.total_columns = mvs2DatasetDef.total_columns;

            rc = transfer(mvDatasetDef.mvPen, mvs2DatasetDef.mvPen);
            if (rc != ImportMVs2Error.NO_ERROR) return rc;

            rc = transfer(mvDatasetDef.mvLegend, mvs2DatasetDef.mvLegend);

            return rc;
        }

        /// <summary>
        /// Fills the fresh comment object that the public transfer later appends to the model's
        /// comment.
        /// </summary>
        private static ImportMVs2Error transfer(MVComment mvComment, MVs2.MVComment mvs2Comment)
        {
            ImportMVs2Error rc = ImportMVs2Error.NO_ERROR;

            mvComment.commentsText = mvs2Comment.commentsText;
            mvComment.openCommentDialogAtLoad = mvs2Comment.openCommentDialogAtLoad;

            return rc;
        }

        /// <summary>
        /// Rewrites the formula so that each symbol found by rxSymbolOrNumber matches the spelling
        /// the target expects. A match equal to the function variable ignoring case takes the
        /// variable's spelling, a match equal to a constant name ignoring case takes that
        /// constant's spelling, and an application symbol is lowercased; anything else stays.
        /// Example with variable x and constant Alpha: X*ALPHA+SIN(x) becomes x*Alpha+sin(x),
        /// provided isApplicationSymbol knows sin and no constant is spelled exactly X or ALPHA.
        /// </summary>
        private static string replaceFunctionsCaseSensitives(string fctStr, List<MVs2.MVConstDefinition> mvs2ConstList, string mvs2FctVariable)
        {
            MatchCollection mColl = SelvaVel.MCExpression.rxSymbolOrNumber.Matches(fctStr);
            // Walking backwards keeps the Index of every earlier match valid, even if a
            // replacement changed the string length.
            for (int i = mColl.Count - 1; i >= 0; i--)
            {   // iterate in reverse order so we can savely replace from right to left
                if (char.IsDigit(mColl[i].Value[0]))
                    continue;  // we dont have to check numbers here

                // The case-insensitive test decides the symbol's role; the exact test below
                // decides whether its spelling has to change.
                if (string.Compare(mvs2FctVariable.ToLower(), mColl[i].Value.ToLower()) == 0)
                {   // the variable of this fct is concerned here
                    if (string.Compare(mvs2FctVariable, mColl[i].Value) != 0)
                    {   // incorrect case for function variable
                        if (mvs2ConstList.Find(x => string.Compare(x.name, mColl[i].Value) == 0) == null)
                        {  // ensure we are not having one varible with equal name that is still not renamed
                            fctStr = fctStr.Substring(0, mColl[i].Index) + mvs2FctVariable + fctStr.Substring(mColl[i].Index + mColl[i].Length);
                        }
                    }
                    continue;
                }

                // Constant names are compared ignoring case, and the first match in list order
                // supplies the spelling.
                MVs2.MVConstDefinition mvs2ConstDef = mvs2ConstList.Find(x => string.Compare(x.name.ToLower(), mColl[i].Value.ToLower()) == 0);
                if (mvs2ConstDef != null)
                {   // the symbol is a constant
                    if (string.Compare(mvs2ConstDef.name, mColl[i].Value) != 0)
                    {   // incorrect case for constant 
                        if (mvs2ConstList.Find(x => string.Compare(x.name, mColl[i].Value) == 0) == null)
                        {   // ensure we are not having one varible with equal name that is still not renamed
                            fctStr = fctStr.Substring(0, mColl[i].Index) + mvs2ConstDef.name + fctStr.Substring(mColl[i].Index + mColl[i].Length);
                        }
                    }
                    continue;
                }

                // The lookup uses the lowercased symbol, so SIN, Sin and sin all qualify and are
                // all rewritten to sin.
                if (SelvaVel.MCExpression.isApplicationSymbol(mColl[i].Value.ToLower()) != null)
                {  // the symbol is no variable but an application-symbol
                    if (string.Compare(mColl[i].Value, mColl[i].Value.ToLower()) != 0)
                    {  // incorrect case for a standard-app symbol
                        fctStr = fctStr.Substring(0, mColl[i].Index) + mColl[i].Value.ToLower() + fctStr.Substring(mColl[i].Index + mColl[i].Length);
                    }
                    continue;
                }
                else
                {
                    continue;  // symbol remains unchanged
                }
            }

            return fctStr;
        }
    }
}
