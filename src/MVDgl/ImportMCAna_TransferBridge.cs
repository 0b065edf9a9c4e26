/*
 * Moves one item dragged over from a SelvaVel analysis model into an MVDgl model, and returns a
 * status code together with a German message for the user. transfer checks what the source model
 * holds in a fixed order: functions, then constants, then datasets, matrices and vector-analysis
 * elements. Only the first kind found is handled. A function becomes a plot definition bound to
 * the current graphics, ranged over its coordinate system's x limits, and its variable is chosen
 * by getMostLikelyVariableFrom. A constant becomes a real intermediate scalar, and the other kinds
 * are rejected with a message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace MVDgl
{
    public static class ImportMCAna_TransferBridge
    {
        /// <summary>
        /// Values start at -1, so NO_ERROR equals 0 and the remaining codes run from 1 to 8.
        /// </summary>
        public enum ImportMCAnaError
        {
            EXCEPTION = -1,
            NO_ERROR,
            MAX_GRAPHICS_COUNT_REACHED,
            MULTIPLE_FCTS_NOT_SUPPORTED,
            ABSTRACT_FCTS_NOT_SUPPORTED,
            MULTIPLE_SCALARS_NOT_SUPPORTED,
            COMPLEX_SCALARS_NOT_SUPPORTED,
            MCANA_DATASETS_NOT_SUPPORTED,
            MCANA_MATRICES_NOT_SUPPORTED,
            MCANA_VAELEMENTS_NOT_SUPPORTED
        }

        /// <summary>
        /// Sampling step count given to every imported function definition.
        /// </summary>
        private const int Const_MVFctImportSteps = 250;
        /// <summary>
        /// Candidate variable names in order of preference; the first entry is also the default
        /// when none of them appears in the function text.
        /// </summary>
        private static readonly string[] Const_MVFctImportVariableArray = { "x", "t", "z" };

        /// <summary>
        /// Error paths return before their item reaches mvModel. If the source holds none of the
        /// checked kinds, the result is NO_ERROR with an empty rcStr and mvModel unchanged.
        /// </summary>
        public static ImportMCAnaError transfer(MVGraphics currentMVGraphics, MVModel mvModel, SelvaVel.MCAnaModel mcAnaModel, out string rcStr)
        {
            ImportMCAnaError rc = ImportMCAnaError.NO_ERROR;
            rcStr = String.Empty;

            if (mcAnaModel.hasFcts())
            {
                // Template for the settings that imported functions share; each function gets its
                // own copy, then its own name, source function and variable.
                MVFctDefinition mvFctDef = new MVFctDefinition();
                mvFctDef.visible = true;
                mvFctDef.variable = Const_MVFctImportVariableArray[0];
                mvFctDef.steps = Const_MVFctImportSteps;
                mvFctDef.xmin = currentMVGraphics.cs.xmin;
                mvFctDef.xmax = currentMVGraphics.cs.xmax;
                // Checked before the loop, so a rejected batch adds nothing to mvModel.
                if (mcAnaModel.mcFctList.Count > 1)
                {
                    rcStr = "Es kann nur eine Funktion pro Vorgang transferiert werden!" + "\r\n\r\n" + "Mehrere (" + mcAnaModel.mcFctList.Count.ToString() + ") Funktionen zu verschieben ist nicht möglich!";
                    return ImportMCAnaError.MULTIPLE_FCTS_NOT_SUPPORTED;
                }
                foreach (SelvaVel.MCFct mcFctDefinition in mcAnaModel.mcFctList)
                {
                    // Only DO_SUBSTITUTE passes; IS_ABSTRACT and any other value are rejected with
                    // different messages but the same code.
                    if (mcFctDefinition.mcFctAbstract == SelvaVel.MCFct.MCFctAbstract.IS_ABSTRACT)
                    {
                        rcStr = "Eine als abstrakt definierte Funktion kann nicht hierher nach MVDgl rüber gezogen werden!";
                        return ImportMCAnaError.ABSTRACT_FCTS_NOT_SUPPORTED;
                    }
                    else if (mcFctDefinition.mcFctAbstract != SelvaVel.MCFct.MCFctAbstract.DO_SUBSTITUTE)
                    {
                        rcStr = "Die Funktion ist hinsichtlich der abstrakten Eigenschaft [" + mcFctDefinition.mcFctAbstract.ToString() + "]" + " undefiniert!" + "\r\n\r\n" +
                                "Eine solche Funktion kann nicht hierher nach MVDgl rüber gezogen werden!";
                        return ImportMCAnaError.ABSTRACT_FCTS_NOT_SUPPORTED;
                    }
                    MVFctDefinition mvFctDefinition = new MVFctDefinition(mvFctDef);
                    mvFctDefinition.name = MVExpression.getPreparedPlotNameString(mcFctDefinition.name);
                    mvFctDefinition.mcFct = mcFctDefinition;
                    // Overrides the template's default variable with the one detected in the
                    // function text, e.g. "t" for "sin(t)".
                    mvFctDefinition.variable = getMostLikelyVariableFrom(mcFctDefinition.fctStr);
                    mvFctDefinition.mvGraphicNamesList.Add(currentMVGraphics.name);
                    mvModel.mvSinglePlotList.Add(mvFctDefinition);
                }
            }
            else if (mcAnaModel.hasConstants())
            {
                if (mcAnaModel.mcScalarList.Count > 1)
                {
                    rcStr = "Es kann nur ein Skalar pro Vorgang transferiert werden!" + "\r\n\r\n" + "Mehrere (" + mcAnaModel.mcScalarList.Count.ToString() + ") Skalare zu verschieben ist nicht möglich!";
                    return ImportMCAnaError.MULTIPLE_SCALARS_NOT_SUPPORTED;
                }
                foreach (SelvaVel.MCScalar mcScalar in mcAnaModel.mcScalarList)
                {
                    // A new scalar with the source's name, typed INTERMEDIATE and REAL, takes over
                    // the numeric value; the realness test afterwards rejects complex values
                    // before anything is added.
                    SelvaVel.MCScalar mvScalar = new SelvaVel.MCScalar(mcScalar.name, SelvaVel.MCScalar.MCScalarType.INTERMEDIATE, SelvaVel.MCScalar.MCScalarValueType.REAL);

                    mvScalar.getNumericValueFrom(mcScalar);

                    if (!mvScalar.isReal())
                    {
                        rcStr = "Hier in MVDgl werden in den Definitionen von Konstanten nur reelle Skalare verwendet!";
                        return ImportMCAnaError.COMPLEX_SCALARS_NOT_SUPPORTED;
                    }
                    mvModel.mcScalarList.Add(mvScalar);
                }
            }
            else if (mcAnaModel.hasDatasets())
            {
                rcStr = "Ein Transfer von Datenreihen aus SelvaVel heraus ist hierher nach MVDgl nicht möglich!";
                return ImportMCAnaError.MCANA_DATASETS_NOT_SUPPORTED;
            }
            else if (mcAnaModel.hasMatrices())
            {
                rcStr = "Ein Transfer von Matrizen aus SelvaVel heraus ist hierher nach MVDgl nicht möglich!";
                return ImportMCAnaError.MCANA_MATRICES_NOT_SUPPORTED;
            }
            else if (mcAnaModel.hasVAElements())
            {
                rcStr = "Ein Transfer von Elementen der Vektoranalysis aus SelvaVel heraus ist hierher nach MVDgl nicht möglich!";
                return ImportMCAnaError.MCANA_VAELEMENTS_NOT_SUPPORTED;
            }

            return rc;
        }

        private static string getMostLikelyVariableFrom(string fctStr)
        {
            // Splits the function text into symbol and number tokens using the shared expression
            // pattern.
            System.Text.RegularExpressions.MatchCollection mc = MVExpression.rxSymbolOrNumber.Matches(fctStr);
            // Candidates form the outer loop and tokens the inner one, so preference beats
            // position in the text. For "z*x+t" the result is "x", and for "sin(t)*z" it is "t".
            // The comparison is exact and case-sensitive, so a token "X" does not match.
            for (int i = 0; i < Const_MVFctImportVariableArray.Length; i++)
            {
                foreach (object o in mc)
                {
                    if (String.Compare(((System.Text.RegularExpressions.Match)o).Value, Const_MVFctImportVariableArray[i]) == 0)
                    {
                        return Const_MVFctImportVariableArray[i];
                    }
                }
            }
            // When no candidate occurs, as in "a*b", the result falls back to "x".
            return Const_MVFctImportVariableArray[0];
        }
    }
}
