/*
 * Converts an imported version-1 model into the current model. It copies graphics settings, the
 * coordinate system, function and dataset plots, constants and the comment into an existing target
 * MVModel. The public transfer drives the steps in order, and each private transfer overload
 * copies fields and maps enum values for one pair of matching types. Every overload returns an
 * ImportMVs21Error, and the caller stops at the first value other than NO_ERROR. Function strings
 * pass through replaceFunctionsCaseSensitives, which makes the spelling of the function variable,
 * constants and application symbols consistent before they are stored.
 */
using System;
using System.Collections.Generic;

namespace MVs2
{
    /// <summary>
    /// All conversion steps share the name transfer and are told apart only by their parameter
    /// types, so a new pair of model types needs its own overload here.
    /// </summary>
    public static class ImportMVs21_TransferBridge 
    {
        /// <summary>
        /// Callers test results against NO_ERROR only, so any other member also counts as failure.
        /// </summary>
        public enum ImportMVs21Error
        {
            EXCEPTION = -1,
            NO_ERROR = 0
        }

        /*****************************************************
				 *  transfer from actual version1 to actual version2 *
				 *****************************************************/
        /// <summary>
        /// Method for the transfer of an actual version1 to an actual version2,
        /// called when an actual MVs21Model is imported    
        /// </summary>
        /// <param Name="mvModel"></param>
        /// <param Name="mvs21_Model"></param>
        /// <param Name="toReplace"></param>
        /// <param Name="rcStr"></param>
        public static ImportMVs21Error transfer(MVModel mvModel, MVs2_Version1.MVModel mvs21_Model,
                               bool toReplace, int[] droppedObjectsCounter, out string rcStr)
        {
            // droppedObjectsCounter must hold at least two elements: index 0 counts dropped
            // scalars and index 1 counts dropped plots. New drops are added to the counts already
            // there.
            ImportMVs21Error rcErr = ImportMVs21Error.NO_ERROR;
            rcStr = string.Empty;
            int nrDroppedScalars = droppedObjectsCounter[0];
            int nrDroppedPlots = droppedObjectsCounter[1];
            // A fresh graphics object is filled and attached only after both settings and
            // coordinate system copied without error, so a failing step leaves mvModel.mvGraphics
            // as it was.
            MVDgl.MVGraphics mvGraphics = new MVDgl.MVGraphics();
            rcErr = ImportMVs21_TransferBridge.transfer(mvGraphics.mvSettings, mvs21_Model.mvSettings);
            if (rcErr != ImportMVs21Error.NO_ERROR) return rcErr;
            rcErr = ImportMVs21_TransferBridge.transfer(mvGraphics.cs, mvs21_Model.cs);
            if (rcErr != ImportMVs21Error.NO_ERROR) return rcErr;
            // From here on the target model is changed step by step, so an error later on leaves a
            // partly merged model and does not write the drop counters back.
            mvModel.mvGraphics = mvGraphics;
            //
            // first change the name of the plot, to fullfill rule, that no
            // plots with identical  names are allowed, no matter which type of plot
            // -------------------------------------------------------------------
            foreach (MVs2_Version1.MVFctDefinition mvs21_FctDef in mvs21_Model.mvFctList)
            {
                // Only the first dataset with the same case-sensitive name is renamed. The source
                // model's own names are changed, for example function "f" and dataset "f" become
                // "f_fct" and "f_dr".
                MVs2_Version1.MVDatasetDefinition mvs21_Dataset = mvs21_Model.mvDatasetList.Find(
                    x => String.Compare(x.name, mvs21_FctDef.name) == 0);
                if (mvs21_Dataset != null)
                {
                    mvs21_FctDef.name += "_fct";
                    mvs21_Dataset.name += "_dr";
                }
            }
            //
            // transfer first, since the legend in the graphical section needs a list of the functions for test
            // -----------------------------------------------------------------------------
            foreach (MVs2_Version1.MVFctDefinition mvs21_FctDef in mvs21_Model.mvFctList)
            {
                // Each function is converted into a new object and then merged by name. The
                // constant list is passed so the function string can be spelled to match the
                // constants.
                MVDgl.MVFctDefinition mvFctDef = new MVDgl.MVFctDefinition();
                rcErr = ImportMVs21_TransferBridge.transfer(mvFctDef, mvs21_FctDef, mvs21_Model.mvConstList);
                if (rcErr != ImportMVs21Error.NO_ERROR) return rcErr;
                // The lookup covers every plot type in the target list, because a function may
                // share its name with an existing dataset.
                MVDgl.MVSinglePlot singlePlot = mvModel.mvSinglePlotList.Find(x => String.Compare(x.name, mvFctDef.name) == 0);
                if (singlePlot == null)
                {
                    // A new plot is added only while the list holds fewer than 300 entries; with
                    // 299 entries one more is added, and every later one only raises
                    // nrDroppedPlots.
                    if (mvModel.mvSinglePlotList.Count < 300)
                    {
                        mvModel.mvSinglePlotList.Add(mvFctDef);
                    }
                    else
                    {
                        nrDroppedPlots++;
                    }
                    // A plot whose name was not present needs no replace handling.
                    continue;
                }
                // Without toReplace, an imported plot whose name already exists is discarded and
                // is not counted as dropped.
                if (toReplace)
                {
                    if (singlePlot.isFunction() == true)
                    {
                        // An existing function is overwritten in place and keeps its list
                        // position. A plot of another type is removed and the new function is
                        // appended at the end.
                        mvFctDef.copyTo((MVDgl.MVFctDefinition) singlePlot);
                    }
                    else
                    {
                        mvModel.mvSinglePlotList.Remove(singlePlot);
                        mvModel.mvSinglePlotList.Add(mvFctDef);
                    }
                }
            }
            //
            // transform datasets, next
            // __________________________
            //
            foreach (MVs2_Version1.MVDatasetDefinition mvs21_Dataset in mvs21_Model.mvDatasetList)
            {
                MVDgl.MVDatasetDefinition mvDataset = new MVDgl.MVDatasetDefinition();
                rcErr = ImportMVs21_TransferBridge.transfer(mvDataset, mvs21_Dataset);
                if (rcErr != ImportMVs21Error.NO_ERROR) return rcErr;
                // Datasets are merged by the same name rule, cap and replace policy as the
                // functions above.
                MVDgl.MVSinglePlot singlePlot = mvModel.mvSinglePlotList.Find(x => String.Compare(x.name, mvDataset.name) == 0);
                if (singlePlot == null)
                {
                    if (mvModel.mvSinglePlotList.Count < 300)
                    {
                        mvModel.mvSinglePlotList.Add(mvDataset);
                    }
                    else
                    {
                        nrDroppedPlots++;
                    }
                    continue;
                }
                if (toReplace)
                {
                    if (singlePlot.isDataset() == true)
                    {
                        // Same-type datasets are updated in place through copyTo, so references to
                        // the existing object stay valid.
                        mvDataset.copyTo((MVDgl.MVDatasetDefinition) singlePlot);
                    }
                    else
                    {
                        //
                        // change type of plot
                        // ___________________
                        //
                        mvModel.mvSinglePlotList.Remove(singlePlot);
                        mvModel.mvSinglePlotList.Add(mvDataset);
                    }
                }
            }
            // ______________________________________________________________________________
            //
            //  read list of consts to vars in mv2 standard  
            // ___________________________________________
            //
            foreach (MVs2_Version1.MVConstDefinition mvs21_ConstDef in mvs21_Model.mvConstList)
            {
                // Every imported constant becomes an INTERMEDIATE scalar with the constant's name
                // and d_value.
                MCAnalysis.MCScalar mv2ConstVariable =
                    new MCAnalysis.MCScalar(mvs21_ConstDef.name, mvs21_ConstDef.d_value, MCAnalysis.MCScalar.MCScalarType.INTERMEDIATE);
                MCAnalysis.MCScalar mvScalar = mvModel.mcScalarList.Find(x => String.Compare(x.name, mvs21_ConstDef.name) == 0);
                if (mvScalar == null)
                {
                    // Scalars use a separate cap of 200 entries, and overflow is counted in
                    // nrDroppedScalars.
                    if (mvModel.mcScalarList.Count < 200)
                    {
                        mvModel.mcScalarList.Add(mv2ConstVariable);
                    }
                    else
                    {
                        nrDroppedScalars++;
                    }
                    continue;
                }
                if (toReplace)
                {
                    // With toReplace the existing scalar object receives the new content through
                    // copyTo rather than being swapped out of the list.
                    mv2ConstVariable.copyTo(mvScalar);
                }
            }
            // The comment is converted last and replaces the target's comment as a whole.
            MVDgl.MVComment mvComment = new MVDgl.MVComment();
            rcErr = ImportMVs21_TransferBridge.transfer(mvComment, mvs21_Model.mvComment);
            if (rcErr != ImportMVs21Error.NO_ERROR) return rcErr;
            mvModel.mvComment = mvComment;
            // The counters are written back only on this successful path.
            droppedObjectsCounter[0] = nrDroppedScalars;
            droppedObjectsCounter[1] = nrDroppedPlots;
            return rcErr;
        }

        /*****************************************
				 *  definition of transfer functions      *
				 *****************************************/
        /// <summary>
        /// definition of transfer 
        /// </summary>
        /// <param Name="mvSettings"></param>
        /// <param Name="mvs21_Settings"></param>
        private static ImportMVs21Error transfer(MVDgl.MVSettings mvSettings, MVs2_Version1.MVSettings mvs21_Settings)
        {
            // Only the two legend flags are copied. All other settings keep the values of the
            // newly created MVSettings.
            ImportMVs21Error success = ImportMVs21Error.NO_ERROR;
            mvSettings.legendVisible = mvs21_Settings.legendVisible;
            mvSettings.legendFrameDraw = mvs21_Settings.legendFrameDraw;
            return success;
        }

        /// <summary>
        /// definition of transfer 
        /// </summary>
        /// <param Name="mvCs"></param>
        /// <param Name="mvs21_Cs"></param>
        private static ImportMVs21Error transfer(MVDgl.MVCoordSys mvCs, MVs2_Version1.MVCoordSys mvs21_Cs)
        {
            ImportMVs21Error success = ImportMVs21Error.NO_ERROR;
            // Bounds, origin and grid are copied one to one. x0 must have at least two elements in
            // both models.
            mvCs.xmin = mvs21_Cs.xmin;
            mvCs.ymin = mvs21_Cs.ymin;
            mvCs.xmax = mvs21_Cs.xmax;
            mvCs.ymax = mvs21_Cs.ymax;
            mvCs.x0[0] = mvs21_Cs.x0[0];
            mvCs.x0[1] = mvs21_Cs.x0[1];
            mvCs.grid_xstart = mvs21_Cs.grid_xstart;
            mvCs.grid_ystart = mvs21_Cs.grid_ystart;
            mvCs.grid_xdelta = mvs21_Cs.grid_xdelta;
            mvCs.grid_ydelta = mvs21_Cs.grid_ydelta;
            mvCs.grid_LinesVisible = mvs21_Cs.grid_LinesVisible;
            //
            switch (mvs21_Cs.xStyle)
            {
                // Style values are mapped by name, and any unknown style falls back to LINEAR. The
                // y axis below uses the same rule.
                case MVs2_Version1.MVCoordSys.mvCSStyle.LINEAR:
                    mvCs.xStyle = MVDgl.MVCoordSys.mvCSStyle.LINEAR;
                    break;
                case MVs2_Version1.MVCoordSys.mvCSStyle.LOGARITHM:
                    mvCs.xStyle = MVDgl.MVCoordSys.mvCSStyle.LOGARITHM;
                    break;
                default:
                    mvCs.xStyle = MVDgl.MVCoordSys.mvCSStyle.LINEAR;
                    break;
            }
            switch (mvs21_Cs.yStyle)
            {
                case MVs2_Version1.MVCoordSys.mvCSStyle.LINEAR:
                    mvCs.yStyle = MVDgl.MVCoordSys.mvCSStyle.LINEAR;
                    break;
                case MVs2_Version1.MVCoordSys.mvCSStyle.LOGARITHM:
                    mvCs.yStyle = MVDgl.MVCoordSys.mvCSStyle.LOGARITHM;
                    break;
                default:
                    mvCs.yStyle = MVDgl.MVCoordSys.mvCSStyle.LINEAR;
                    break;
            }
            mvCs.labelx = mvs21_Cs.labelx;
            mvCs.labely = mvs21_Cs.labely;
            return success;
        }

        /// <summary>
        /// Builds one current function plot from a version-1 function: name, visibility, function
        /// string, variable, range and steps, then pen and legend.
        /// </summary>
        private static ImportMVs21Error transfer(MVDgl.MVFctDefinition mvFctDef, MVs2_Version1.MVFctDefinition mvs21_FctDef,
                                List<MVs2_Version1.MVConstDefinition> mvs2ConstList)
        {
            ImportMVs21Error success = ImportMVs21Error.NO_ERROR;
            // The stored name is the prepared form, so the lookup in the public transfer compares
            // this prepared name and not the raw source name.
            mvFctDef.name = MVExpression.getPreparedPlotNameString(mvs21_FctDef.name);
            mvFctDef.visible = mvs21_FctDef.visible;
            // The string is first prepared for processing and then spelled consistently before it
            // is stored in mcFct.fctStr.
            string fctStr = MVExpression.prepareForProcessing(mvs21_FctDef.fctStr);
            mvFctDef.mcFct.fctStr = replaceFunctionsCaseSensitives(fctStr, mvs2ConstList, mvs21_FctDef.variable);
            mvFctDef.variable = mvs21_FctDef.variable;
            mvFctDef.xmin = mvs21_FctDef.xmin;
            mvFctDef.xmax = mvs21_FctDef.xmax;
            mvFctDef.steps = mvs21_FctDef.steps;
            //
            success = ImportMVs21_TransferBridge.transfer(mvFctDef.mvPen, mvs21_FctDef.mvPen);
            if (success != ImportMVs21Error.NO_ERROR) return success;
            //
            success = ImportMVs21_TransferBridge.transfer(mvFctDef.mvLegend, mvs21_FctDef.mvLegend);
            return success;
        }

        /// <summary>
        /// Color, width and dash style are copied as they are; only the curve style needs an
        /// explicit enum mapping.
        /// </summary>
        private static ImportMVs21Error transfer(MVDgl.MVPen mvPen, MVs2_Version1.MVPen mvs21_Pen)
        {
            ImportMVs21Error success = ImportMVs21Error.NO_ERROR;
            mvPen.color = mvs21_Pen.color;
            mvPen.width = mvs21_Pen.width;
            mvPen.dashStyle = mvs21_Pen.dashStyle;
            // Five curve styles map one to one, and any other value becomes MVLINEAR.
            switch (mvs21_Pen.curveStyle)
            {
                case MVs2_Version1.MVPen.MVCurveStyle.MVLINEAR:
                    mvPen.curveStyle = MVDgl.MVPen.MVCurveStyle.MVLINEAR;
                    break;
                case MVs2_Version1.MVPen.MVCurveStyle.MVSTAIRS:
                    mvPen.curveStyle = MVDgl.MVPen.MVCurveStyle.MVSTAIRS;
                    break;
                case MVs2_Version1.MVPen.MVCurveStyle.MVCROSSES:
                    mvPen.curveStyle = MVDgl.MVPen.MVCurveStyle.MVCROSSES;
                    break;
                case MVs2_Version1.MVPen.MVCurveStyle.MVCIRCLES:
                    mvPen.curveStyle = MVDgl.MVPen.MVCurveStyle.MVCIRCLES;
                    break;
                case MVs2_Version1.MVPen.MVCurveStyle.MVBARS_VERTICAL:
                    mvPen.curveStyle = MVDgl.MVPen.MVCurveStyle.MVBARS_VERTICAL;
                    break;
                default:
                    mvPen.curveStyle = MVDgl.MVPen.MVCurveStyle.MVLINEAR;
                    break;
            }
            return success;
        }

        /// <summary>
        /// Copies the active flag, text and position of a legend entry unchanged.
        /// </summary>
        private static ImportMVs21Error transfer(MVDgl.MVLegendData mvLegend, MVs2_Version1.MVLegendData mvs21_Legend)
        {
            ImportMVs21Error success = ImportMVs21Error.NO_ERROR;
            mvLegend.active = mvs21_Legend.active;
            mvLegend.text = mvs21_Legend.text;
            mvLegend.position = mvs21_Legend.position;
            return success;
        }

        /// <summary>
        /// Builds one current dataset plot: prepared name, visibility, file path, separator and
        /// column indices, then pen and legend in the same order as for functions.
        /// </summary>
        private static ImportMVs21Error transfer(MVDgl.MVDatasetDefinition mvDatasetDef, MVs2_Version1.MVDatasetDefinition mvs21_DatasetDef)
        {
            ImportMVs21Error success = ImportMVs21Error.NO_ERROR;
            mvDatasetDef.name = MVExpression.getPreparedPlotNameString(mvs21_DatasetDef.name);
            mvDatasetDef.visible = mvs21_DatasetDef.visible;
            mvDatasetDef.path = mvs21_DatasetDef.path;
            mvDatasetDef.separator = mvs21_DatasetDef.separator;
            mvDatasetDef.x_column = mvs21_DatasetDef.x_column;
            mvDatasetDef.y_column = mvs21_DatasetDef.y_column;
            mvDatasetDef.total_columns = mvs21_DatasetDef.total_columns;
            //
            success = ImportMVs21_TransferBridge.transfer(mvDatasetDef.mvPen, mvs21_DatasetDef.mvPen);
            if (success != ImportMVs21Error.NO_ERROR) return success;
            //
            success = ImportMVs21_TransferBridge.transfer(mvDatasetDef.mvLegend, mvs21_DatasetDef.mvLegend);
            return success;
        }

        /// <summary>
        /// Copies the comment text and the flag that opens the comment dialog at load.
        /// </summary>
        private static ImportMVs21Error transfer(MVDgl.MVComment mvComment, MVs2_Version1.MVComment mvs21_Comment)
        {
            ImportMVs21Error success = ImportMVs21Error.NO_ERROR;
            mvComment.commentsText = mvs21_Comment.commentsText;
            mvComment.openCommentDialogAtLoad = mvs21_Comment.openCommentDialogAtLoad;
            return success;
        }

        /// <summary>
        /// from a single string fctStr, all discrepancies of writing variables like "Time_h" in a function
        /// are removed away; the final result will be "Time_h", according to the settings in any MCScalar object
        /// </summary>
        /// <param Name="fctStr"></param>
        /// <param Name="mvs21_ConstList"></param>
        /// <param Name="mvs21_FctVariable"></param>
        /// <returns></returns>
        private static string replaceFunctionsCaseSensitives(
            string fctStr, List<MVs2_Version1.MVConstDefinition> mvs21_ConstList, string mvs21_FctVariable)
        {
            //
            // remove all mis-written scalars to the fonctions in the string fctStr
            // the way to do this:
            // write down all symbols and numbers
            // replace all scalars that are not from the correct upper lower case writing, and which are not
            // the variable x
            // --------------------
            System.Text.RegularExpressions.MatchCollection mColl
                = MCAnalysis.MCExpression.rxSymbolOrNumber.Matches(fctStr);
            // Matches are walked from last to first, so a replacement that changes the string
            // length cannot shift the positions of matches not yet handled.
            for (int i = mColl.Count - 1; i >= 0; i--)
            {
                //
                // ignore
                // numbers
                if (char.IsDigit(mColl[i].Value[0]) == true) continue;
                //
                // check, whether lower case variable is 
                // ---------------------------------------
                if (String.Compare(mvs21_FctVariable.ToLower(), mColl[i].Value.ToLower()) == 0)
                {
                    //
                    // the expression is identical with the function variable
                    // -------------------------------------------------------
                    // correct
                    if (String.Compare(mvs21_FctVariable, mColl[i].Value) == 0) continue;
                    //
                    // incorrect
                    //
                    // check additionally, whether a constant with identical writing
                    // exists in the list of scalars
                    // ---------------------------------------
                    MVs2_Version1.MVConstDefinition scalar = mvs21_ConstList.Find(x => String.Compare(x.name, mColl[i].Value) == 0);
                    // A token equal to the variable apart from case, such as "X" for variable "x",
                    // is rewritten to the variable's spelling unless a constant has exactly this
                    // spelling.
                    if (scalar == null)
                    {
                        // The match is replaced by splicing the string before its Index, the new
                        // text and the string after Index plus Length.
                        fctStr = fctStr.Substring(0, mColl[i].Index) + mvs21_FctVariable + fctStr.Substring(mColl[i].Index + mColl[i].Length);
                    }
                    // Tokens recognized as the variable never reach the constant or
                    // application-symbol checks.
                    continue;
                }
                //
                // check upper and lower writing for scalars or applicationsymbols
                // ---------------------------------------------------------------
                // better checking with ToLower() because of the ß problem (maybe 2 cher)
                // e.g. "ß".ToLower() = ß   BUT, "ß".ToUpper() = "SS"  !!!!
                MVs2_Version1.MVConstDefinition mvsScalar = mvs21_ConstList.Find(x => String.Compare(x.name.ToLower(), mColl[i].Value.ToLower()) == 0);
                // The first constant whose name equals the token ignoring case is used. For
                // example, constant "Time_h" and token "TIME_H" yield "Time_h", unless a constant
                // named exactly "TIME_H" exists.
                if (mvsScalar != null)
                {
                    //
                    // variable is known scalar, now test differently written writing
                    // once more check, that no scalar with exactly this writing exists
                    // ---------------------------------------
                    if (String.Compare(mvsScalar.name, mColl[i].Value) != 0)
                    {
                        MVs2_Version1.MVConstDefinition otherCaseScalar = mvs21_ConstList.Find(x => String.Compare(x.name, mColl[i].Value) == 0);
                        // The token is rewritten only when no constant has exactly the token's
                        // spelling.
                        if (otherCaseScalar == null)
                        {
                            // The constant's own spelling replaces the token in place.
                            fctStr = fctStr.Substring(0, mColl[i].Index) + mvsScalar.name + fctStr.Substring(mColl[i].Index + mColl[i].Length);
                        }
                    }
                }
                // correct applicationSymbols to small letters,  like tan(x)
                // ---------------------------------------
                else if (MCAnalysis.MCExpression.isApplicationSymbol(mColl[i].Value.ToLower()) != null
                         && String.Compare(mColl[i].Value, mColl[i].Value.ToLower()) != 0)
                {
                    // Only tokens that match no constant reach this branch. A recognized
                    // application symbol that is not already lower case, such as "TAN", becomes
                    // "tan".
                    fctStr = fctStr.Substring(0, mColl[i].Index) + mColl[i].Value.ToLower() + fctStr.Substring(mColl[i].Index + mColl[i].Length);
                }
            }
            // Number tokens and tokens that fit no rule are left unchanged in the returned string.
            return fctStr;
        }
    }
}
