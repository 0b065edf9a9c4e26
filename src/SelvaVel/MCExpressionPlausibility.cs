/*
 * Builds a static table of symbols with plausibility data: an inverse function name, a symmetry
 * kind and, for many one-argument functions, known values at the arguments 0, 1 and -1. The static
 * constructor checks this table by name and count against the base class table mcSymTabStartArray
 * and reports every mismatch in one message box. checkConfiguration evaluates each one-argument
 * function at those three points with MCExpressionEval and compares the result with the stored
 * values. Each instance keeps its own list of feature overrides, set from a purpose chosen at
 * construction. The equality checks accept two expressions only when getEqualWithFactor yields a
 * factor of exactly 1 or -1.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Windows.Forms;
using static SelvaVel.MCExpressionPlausibility.MCPlbFeatureData;

namespace SelvaVel
{
    public partial class MCExpressionPlausibility : MCExpression
    {
        /// <summary>
        /// Per-instance feature overrides. The field stays null until the first non-DEFAULT
        /// activation. actOrDeactivate updates an existing entry rather than adding a second one,
        /// so each MCFeature appears here at most once.
        /// </summary>
        private List<MCPlbFeatureData> mcPlbFeatureList;

        private const double Const_deltaPrecisionOfTrigResult = 0.0001;

        private const int Const_MaxRecursiveLoopsForEqualFactor = 50;


        /// <summary>
        /// Built once by the static constructor and shared by all instances. The getter returns
        /// this same array instance, not a copy.
        /// </summary>
        private static MCPlbSymTab[] mcPlbSymTabStartArray;
        public static MCPlbSymTab[] getPlbSymTabStartArray()
        {
            return mcPlbSymTabStartArray;
        }

        static MCExpressionPlausibility()
        {
            // The last three scalars of an entry, where given, are the values checkConfiguration
            // reads as Value0, Value1 and ValueNeg1: the function's results at 0, 1 and -1. For
            // example, sqr lists 0, 1, 1 and exp lists 1, e, 1/e. Entries with null in a slot are
            // simply not checked at that argument.
            mcPlbSymTabStartArray = new MCPlbSymTab[]
            {
              new MCPlbSymTab("pi", MCPlbSymTab.MCPlbExprId.MCConst),
              new MCPlbSymTab("i", MCPlbSymTab.MCPlbExprId.MCConst),
              new MCPlbSymTab("j", MCPlbSymTab.MCPlbExprId.MCConst),
              new MCPlbSymTab("sin", MCPlbSymTab.MCPlbExprId.MCFct1, "asin", MCPlbSymTab.MCPlbSymmetry.MCODD,  MCPlbSymTab.mcScalar0, null,  null),
              new MCPlbSymTab("cos", MCPlbSymTab.MCPlbExprId.MCFct1, "acos", MCPlbSymTab.MCPlbSymmetry.MCEVEN, MCPlbSymTab.mcScalar1, null, null),
              new MCPlbSymTab("pow", MCPlbSymTab.MCPlbExprId.MCFct2, "",  MCPlbSymTab.MCPlbSymmetry.MCNONE, null, null, null),
              new MCPlbSymTab("sqr", MCPlbSymTab.MCPlbExprId.MCFct1, "", MCPlbSymTab.MCPlbSymmetry.MCEVEN, MCPlbSymTab.mcScalar0, MCPlbSymTab.mcScalar1, MCPlbSymTab.mcScalar1),
              new MCPlbSymTab("sqrt", MCPlbSymTab.MCPlbExprId.MCFct1, "", MCPlbSymTab.MCPlbSymmetry.MCNONE, MCPlbSymTab.mcScalar0, MCPlbSymTab.mcScalar1, new MCScalar("i", System.Numerics.Complex.ImaginaryOne, MCScalar.MCScalarType.INTERMEDIATE)),
              new MCPlbSymTab("ln", MCPlbSymTab.MCPlbExprId.MCFct1, "exp", MCPlbSymTab.MCPlbSymmetry.MCUNDEF, null, MCPlbSymTab.mcScalar0, null),
              new MCPlbSymTab("log", MCPlbSymTab.MCPlbExprId.MCFct1, "exp", MCPlbSymTab.MCPlbSymmetry.MCUNDEF, null, MCPlbSymTab.mcScalar0, null),
              new MCPlbSymTab("exp", MCPlbSymTab.MCPlbExprId.MCFct1, "log", MCPlbSymTab.MCPlbSymmetry.MCNONE, MCPlbSymTab.mcScalar1, new MCScalar("e", 2.7182818284590452354, MCScalar.MCScalarType.INTERMEDIATE),  new MCScalar("1/e", 0.36787944117144232159, MCScalar.MCScalarType.INTERMEDIATE)),
              new MCPlbSymTab("tan", MCPlbSymTab.MCPlbExprId.MCFct1, "atan", MCPlbSymTab.MCPlbSymmetry.MCODD, MCPlbSymTab.mcScalar0, null, null),
              new MCPlbSymTab("cot", MCPlbSymTab.MCPlbExprId.MCFct1, "acot", MCPlbSymTab.MCPlbSymmetry.MCODD, null, null, null),
              new MCPlbSymTab(MCExpression.mcInf_SysStr, MCPlbSymTab.MCPlbExprId.MCConst),
              new MCPlbSymTab(mcInf_Str, MCPlbSymTab.MCPlbExprId.MCConst),
              new MCPlbSymTab("π", MCPlbSymTab.MCPlbExprId.MCConst),
              new MCPlbSymTab("e", MCPlbSymTab.MCPlbExprId.MCConst),
              new MCPlbSymTab("Value", MCPlbSymTab.MCPlbExprId.MCFct1, "", MCPlbSymTab.MCPlbSymmetry.MCODD, MCPlbSymTab.mcScalar0, MCPlbSymTab.mcScalar1, MCPlbSymTab.mcScalarNeg1),
              new MCPlbSymTab("Diff", MCPlbSymTab.MCPlbExprId.MCFct2, "", MCPlbSymTab.MCPlbSymmetry.MCODD, MCPlbSymTab.mcScalar0, MCPlbSymTab.mcScalar0, MCPlbSymTab.mcScalar0),
              new MCPlbSymTab("Diff2", MCPlbSymTab.MCPlbExprId.MCFct3, "", MCPlbSymTab.MCPlbSymmetry.MCODD, MCPlbSymTab.mcScalar0, MCPlbSymTab.mcScalar0, MCPlbSymTab.mcScalar0),
              new MCPlbSymTab("DiffN", MCPlbSymTab.MCPlbExprId.MCFct3, "", MCPlbSymTab.MCPlbSymmetry.MCODD, MCPlbSymTab.mcScalar0, MCPlbSymTab.mcScalar0, MCPlbSymTab.mcScalar0),
              new MCPlbSymTab("Int", MCPlbSymTab.MCPlbExprId.MCFct2, "", MCPlbSymTab.MCPlbSymmetry.MCODD, null, null , null),
              new MCPlbSymTab("log10", MCPlbSymTab.MCPlbExprId.MCFct1, "pow(10,)", MCPlbSymTab.MCPlbSymmetry.MCUNDEF, null, MCPlbSymTab.mcScalar0, null),
              new MCPlbSymTab("sec", MCPlbSymTab.MCPlbExprId.MCFct1, "asec", MCPlbSymTab.MCPlbSymmetry.MCEVEN, MCPlbSymTab.mcScalar1, null, null),
              new MCPlbSymTab("cosec", MCPlbSymTab.MCPlbExprId.MCFct1, "acosec", MCPlbSymTab.MCPlbSymmetry.MCODD, null, null, null),
              new MCPlbSymTab("sinh", MCPlbSymTab.MCPlbExprId.MCFct1, "arsinh", MCPlbSymTab.MCPlbSymmetry.MCODD, MCPlbSymTab.mcScalar0, null, null),
              new MCPlbSymTab("cosh", MCPlbSymTab.MCPlbExprId.MCFct1, "arcosh", MCPlbSymTab.MCPlbSymmetry.MCEVEN, MCPlbSymTab.mcScalar1, null, null),
              new MCPlbSymTab("tanh", MCPlbSymTab.MCPlbExprId.MCFct1, "artanh", MCPlbSymTab.MCPlbSymmetry.MCODD, MCPlbSymTab.mcScalar0, null, null),
              new MCPlbSymTab("coth", MCPlbSymTab.MCPlbExprId.MCFct1, "arcoth", MCPlbSymTab.MCPlbSymmetry.MCODD, null, null, null),
              new MCPlbSymTab("sech", MCPlbSymTab.MCPlbExprId.MCFct1, "arsech", MCPlbSymTab.MCPlbSymmetry.MCEVEN, null, null, null),
              new MCPlbSymTab("cosech", MCPlbSymTab.MCPlbExprId.MCFct1, "arcosech", MCPlbSymTab.MCPlbSymmetry.MCODD, null, null, null),
              new MCPlbSymTab("asin", MCPlbSymTab.MCPlbExprId.MCFct1, "sin", MCPlbSymTab.MCPlbSymmetry.MCODD, MCPlbSymTab.mcScalar0, new MCScalar("pi/2", 1.57079632679489661923, MCScalar.MCScalarType.INTERMEDIATE), new MCScalar("-pi/2", -1.57079632679489661923, MCScalar.MCScalarType.INTERMEDIATE)),
              new MCPlbSymTab("acos", MCPlbSymTab.MCPlbExprId.MCFct1, "cos", MCPlbSymTab.MCPlbSymmetry.MCNONE, new MCScalar("pi/2", 1.57079632679489661923, MCScalar.MCScalarType.INTERMEDIATE), MCPlbSymTab.mcScalar0, new MCScalar("pi", 3.1415926535897932384, MCScalar.MCScalarType.INTERMEDIATE)),
              new MCPlbSymTab("atan", MCPlbSymTab.MCPlbExprId.MCFct1, "tan", MCPlbSymTab.MCPlbSymmetry.MCODD, MCPlbSymTab.mcScalar0, new MCScalar("pi/4", 0.78539816339744830962, MCScalar.MCScalarType.INTERMEDIATE), new MCScalar("-pi/4", -0.78539816339744830962, MCScalar.MCScalarType.INTERMEDIATE)),
              new MCPlbSymTab("acot", MCPlbSymTab.MCPlbExprId.MCFct1, "cot", MCPlbSymTab.MCPlbSymmetry.MCNONE, new MCScalar("pi/2", 1.57079632679489661923, MCScalar.MCScalarType.INTERMEDIATE), new MCScalar("pi/4", 0.78539816339744830962, MCScalar.MCScalarType.INTERMEDIATE), new MCScalar("3*pi/4", 2.35619449019234492885, MCScalar.MCScalarType.INTERMEDIATE)),
              new MCPlbSymTab("asec", MCPlbSymTab.MCPlbExprId.MCFct1, "sec", MCPlbSymTab.MCPlbSymmetry.MCNONE, null, MCPlbSymTab.mcScalar0, new MCScalar("pi", 3.1415926535897932384, MCScalar.MCScalarType.INTERMEDIATE)),
              new MCPlbSymTab("acosec", MCPlbSymTab.MCPlbExprId.MCFct1, "cosec", MCPlbSymTab.MCPlbSymmetry.MCODD, null, new MCScalar("pi/2", 1.57079632679489661923, MCScalar.MCScalarType.INTERMEDIATE), new MCScalar("-pi/2", -1.57079632679489661923, MCScalar.MCScalarType.INTERMEDIATE)),
              new MCPlbSymTab("arsinh", MCPlbSymTab.MCPlbExprId.MCFct1, "sinh", MCPlbSymTab.MCPlbSymmetry.MCODD, MCPlbSymTab.mcScalar0, null, null),
              new MCPlbSymTab("arcosh", MCPlbSymTab.MCPlbExprId.MCFct1, "cosh", MCPlbSymTab.MCPlbSymmetry.MCUNDEF, null, MCPlbSymTab.mcScalar0, null),
              new MCPlbSymTab("artanh", MCPlbSymTab.MCPlbExprId.MCFct1, "tanh", MCPlbSymTab.MCPlbSymmetry.MCODD, MCPlbSymTab.mcScalar0, null, null),
              new MCPlbSymTab("arcoth", MCPlbSymTab.MCPlbExprId.MCFct1, "coth", MCPlbSymTab.MCPlbSymmetry.MCODD, null, null, null),
              new MCPlbSymTab("arsech", MCPlbSymTab.MCPlbExprId.MCFct1, "sech", MCPlbSymTab.MCPlbSymmetry.MCNONE, null, MCPlbSymTab.mcScalar0, null),
              new MCPlbSymTab("arcosech", MCPlbSymTab.MCPlbExprId.MCFct1, "cosech", MCPlbSymTab.MCPlbSymmetry.MCODD, null, null, null),
              new MCPlbSymTab("abs", MCPlbSymTab.MCPlbExprId.MCFct1, "", MCPlbSymTab.MCPlbSymmetry.MCEVEN, MCPlbSymTab.mcScalar0, MCPlbSymTab.mcScalar1, MCPlbSymTab.mcScalar1),
              new MCPlbSymTab("arg", MCPlbSymTab.MCPlbExprId.MCFct1, "", MCPlbSymTab.MCPlbSymmetry.MCNONE, null, MCPlbSymTab.mcScalar0, new MCScalar("pi", 3.1415926535897932384, MCScalar.MCScalarType.INTERMEDIATE)),
              new MCPlbSymTab("Re", MCPlbSymTab.MCPlbExprId.MCFct1, "", MCPlbSymTab.MCPlbSymmetry.MCODD, MCPlbSymTab.mcScalar0, MCPlbSymTab.mcScalar1, MCPlbSymTab.mcScalarNeg1),
              new MCPlbSymTab("Im", MCPlbSymTab.MCPlbExprId.MCFct1, "", MCPlbSymTab.MCPlbSymmetry.MCODD, MCPlbSymTab.mcScalar0, MCPlbSymTab.mcScalar0, MCPlbSymTab.mcScalar0),
              new MCPlbSymTab("atan2", MCPlbSymTab.MCPlbExprId.MCFct2, "", MCPlbSymTab.MCPlbSymmetry.MCNONE, null, null, null),
              new MCPlbSymTab("ceiling", MCPlbSymTab.MCPlbExprId.MCFct1),
              new MCPlbSymTab("conj", MCPlbSymTab.MCPlbExprId.MCFct1),
              new MCPlbSymTab("floor", MCPlbSymTab.MCPlbExprId.MCFct1),
              new MCPlbSymTab("fmod", MCPlbSymTab.MCPlbExprId.MCFct2),
              new MCPlbSymTab("max", MCPlbSymTab.MCPlbExprId.MCFct2),
              new MCPlbSymTab("min", MCPlbSymTab.MCPlbExprId.MCFct2),
              new MCPlbSymTab("round", MCPlbSymTab.MCPlbExprId.MCFct1),
              new MCPlbSymTab("sign", MCPlbSymTab.MCPlbExprId.MCFct1),
              new MCPlbSymTab("truncate", MCPlbSymTab.MCPlbExprId.MCFct1),
              new MCPlbSymTab("fact", MCPlbSymTab.MCPlbExprId.MCFct1, "", MCPlbSymTab.MCPlbSymmetry.MCNONE, MCPlbSymTab.mcScalar1, MCPlbSymTab.mcScalar1, null),
              new MCPlbSymTab("Gamma", MCPlbSymTab.MCPlbExprId.MCFct1, "", MCPlbSymTab.MCPlbSymmetry.MCNONE, null, MCPlbSymTab.mcScalar1, null),
              new MCPlbSymTab("nOverk", MCPlbSymTab.MCPlbExprId.MCFct2),
              new MCPlbSymTab("Product", MCPlbSymTab.MCPlbExprId.MCFct2),
              new MCPlbSymTab("Sum", MCPlbSymTab.MCPlbExprId.MCFct2),
              new MCPlbSymTab("Inv", MCPlbSymTab.MCPlbExprId.MCFct1),
              new MCPlbSymTab("RightInv", MCPlbSymTab.MCPlbExprId.MCFct2),
              new MCPlbSymTab("LeftInv", MCPlbSymTab.MCPlbExprId.MCFct1),
              new MCPlbSymTab("PseudoInv", MCPlbSymTab.MCPlbExprId.MCFct1),
              new MCPlbSymTab("Det", MCPlbSymTab.MCPlbExprId.MCFct1),
              new MCPlbSymTab("Tp", MCPlbSymTab.MCPlbExprId.MCFct1),
              new MCPlbSymTab("Conj", MCPlbSymTab.MCPlbExprId.MCFct1),
              new MCPlbSymTab("Trace", MCPlbSymTab.MCPlbExprId.MCFct1),
              new MCPlbSymTab("Len", MCPlbSymTab.MCPlbExprId.MCFct1),
              new MCPlbSymTab("cross", MCPlbSymTab.MCPlbExprId.MCFct2),
              new MCPlbSymTab("E", MCPlbSymTab.MCPlbExprId.MCFct1),
              new MCPlbSymTab(mcCeulerConst, MCPlbSymTab.MCPlbExprId.MCConst),
              new MCPlbSymTab("Si", MCPlbSymTab.MCPlbExprId.MCFct1, "", MCPlbSymTab.MCPlbSymmetry.MCODD, MCPlbSymTab.mcScalar0, null , null),
              new MCPlbSymTab("Ci", MCPlbSymTab.MCPlbExprId.MCFct1),
              new MCPlbSymTab("si", MCPlbSymTab.MCPlbExprId.MCFct1, "",  MCPlbSymTab.MCPlbSymmetry.MCNONE, null, null , null),
              new MCPlbSymTab("Jn", MCPlbSymTab.MCPlbExprId.MCFct2, "",  MCPlbSymTab.MCPlbSymmetry.MCNONE, null, null , null),
              new MCPlbSymTab("In", MCPlbSymTab.MCPlbExprId.MCFct2, "",  MCPlbSymTab.MCPlbSymmetry.MCNONE, null, null , null),
              new MCPlbSymTab("Nn", MCPlbSymTab.MCPlbExprId.MCFct2, "",  MCPlbSymTab.MCPlbSymmetry.MCNONE, null, null , null),
              new MCPlbSymTab("Kn", MCPlbSymTab.MCPlbExprId.MCFct2, "",  MCPlbSymTab.MCPlbSymmetry.MCNONE, null, null , null)
            };

            // Errors are collected in excStr across all three passes, so one message lists every
            // inconsistency instead of stopping at the first.
            bool   foundEntry;
            string excStr = string.Empty;
            // Pass one: each plausibility entry must have a base entry with the same name.
            // string.Compare is case-sensitive here, so "conj" and "Conj" match separate base
            // symbols, as do "Si" and "si".
            foreach (MCPlbSymTab item in mcPlbSymTabStartArray)
            {
                foundEntry = false;
                foreach (MCSymTab symTab in mcSymTabStartArray)
                {
                    if (string.Compare(item.name, symTab.name) == 0)
                    {
                        // The matching base entry's copyTo receives the plausibility item. The
                        // inner loop then stops at the first name match.
                        symTab.copyTo(item);
                        foundEntry = true;
                        break;
                    }
                }
                if (!foundEntry)
                {
                    excStr += "- Nr.[1] im Aufbau des Plausibilitäts-Arrays bei Symbol [" + item.name + "]!\r\n";
                }
            }
            // The name passes alone cannot detect duplicates. If "sin" appeared twice here but
            // once in the base table, passes one and three would both succeed, yet the lengths
            // would differ by one and this check would report it.
            if (mcPlbSymTabStartArray.Length  != mcSymTabStartArray.Length)
            {
                excStr += "- Nr.[2] im Aufbau des Plausibilitäts-Arrays! ["  + mcPlbSymTabStartArray.Length + 
                                                                       "] != [" + mcSymTabStartArray.Length + "]\r\n" ;
            }
            // Pass three is the reverse direction: it flags each base symbol that has no
            // plausibility entry, so a newly added base function without a row here is reported.
            foreach (MCSymTab symTab in mcSymTabStartArray)
            {
                foundEntry = false;
                foreach (MCPlbSymTab item in mcPlbSymTabStartArray)
                {
                    if (string.Compare(item.name, symTab.name) == 0)
                    {
                        foundEntry = true;
                        break;
                    }
                }
                if (!foundEntry)
                {
                    excStr += "- Nr.[3] im Aufbau des Plausibilitäts-Arrays bei Symbol [" + symTab.name + "]!\r\n";
                }
            }
            // The errors are shown rather than thrown, so type initialization still completes and
            // the table stays usable even when it is inconsistent.
            if ( excStr.Length > 0)
            {
                MessageBox.Show(excStr, "Interner Programmfehler:", MessageBoxButtons.OK, MessageBoxIcon.Hand );
            }
        }
        
        /// <summary>
        /// Returns true only when no discrepancy was found; excStr then stays empty. Only MCFct1
        /// entries are tested, and constants and the two- and three-argument functions pass through
        /// untouched. Each entry has its own try/catch, so an exception from one function is
        /// recorded and the loop goes on with the next.
        /// </summary>
        public static bool checkConfiguration(double minPrecision, out string excStr)
        {
            excStr               = string.Empty;
            // These strings are appended to the function name to build the call text, e.g. "sqrt"
            // + "(-1)" gives "sqrt(-1)", whose stored value is the scalar named "i".
            string Const_0       = "(0)";
            string Const_1       = "(1)";
            string Const_Minus_1 = "(-1)";

            // A single evaluator is reused for every call in the loop.
            MCExpressionEval ep = new MCExpressionEval();
            MCSymTab  localArg0;
            foreach (MCPlbSymTab item in mcPlbSymTabStartArray)
            {
                try
                {
                    if (item.plbId == MCPlbSymTab.MCPlbExprId.MCFct1)
                    {
                        // j = 0, 1, 2 stands for the arguments 0, 1 and -1. A slot with no stored
                        // value is skipped by the continue, so cos, which lists only a value at 0,
                        // is checked once.
                        for (int j=0; j<3; j++)
                        {
                            MCScalar value;
                            string   fct;
                            if (      j == 0 && item.Value0   != null)
                            {
                                 value = item.Value0;
                                 fct   = item.name + Const_0;
                            }
                            else if ( j == 1 && item.Value1   != null)
                            {
                                 value = item.Value1;
                                 fct   = item.name + Const_1;
                            }
                            else if ( j == 2 && item.ValueNeg1 != null)
                            {
                                 value = item.ValueNeg1;
                                 fct   = item.name + Const_Minus_1;
                            }
                            else
                            {
                                continue;
                            }
                            // A non-scalar result cannot be compared numerically, so it is
                            // reported and the name check for this slot is skipped.
                            MCSymTab localRes = ep.eval(fct, 0);
                            if (!localRes.isScalar())
                            {
                                excStr += fct + " ergibt keinen Skalar!\r\n\r\n";
                            }
                            else
                            {
                                // The stored scalar's name is itself evaluated, e.g. "3*pi/4" for
                                // acot(-1) or "1/e" for exp(-1). This catches a name that
                                // disagrees with the result even when the numeric literal is
                                // right.
                                localArg0 = ep.eval(value.name, 0);
                                if (!localArg0.isScalar())
                                {
                                    excStr += "Bei " + fct + " ergibt [" + value.name + "] keinen Skalar!\r\n\r\n";
                                }
                                else
                                {
                                    // A true result from deltaPrecision is treated as a deviation
                                    // beyond minPrecision between the calculated result and the
                                    // configured numeric value.
                                    if (MCVarious.deltaPrecision(localRes.mcScalar, value, minPrecision))
                                    {
                                        excStr += "Abweichung bei " + fct + " dem numerischen Wert:\r\n" +
                                                  "konf.: [" + value.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "] und\r\n" +
                                                  "calc.: [" + localRes.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "]\r\n\r\n";
                                    }
                                    // A second comparison is made against the value obtained by
                                    // evaluating the symbolic name. Both reports can appear for
                                    // the same call.
                                    if (MCVarious.deltaPrecision(localRes.mcScalar, localArg0.mcScalar, minPrecision))
                                    {
                                        excStr += "Abweichung bei " + fct +
                                                  " dem symbolischen Namen:\r\n" +
                                                  "konf.: [" + localArg0.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "] und\r\n" +
                                                  "calc.: [" + localRes.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "]\r\n\r\n";
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // The message names the entry but not the argument slot, since the whole
                    // entry's three evaluations share this try block.
                    excStr += "Exception bei Plb-Symbol [" + item.name + "]:\r\n" +
                              "[" + e.Message  + "]\r\n\r\n";
                }
            }    
            // An empty excStr is the only success condition. A caught exception also counts as a
            // failure because it appends text.
            return excStr.Length == 0;
        }

        /// <summary>
        /// Every constructor first lets the base class initialize and then applies the purpose.
        /// With the default NOT_SPECIAL, mcPlbFeatureList stays null.
        /// </summary>
        public MCExpressionPlausibility(MCPlbPurpose mcPurpose = MCPlbPurpose.NOT_SPECIAL) : base()
        {
          actOrDeactivate(mcPurpose);
        }

        /// <summary>
        /// Same purpose handling as above, after the base class is initialized from an existing
        /// expression.
        /// </summary>
        public MCExpressionPlausibility(MCExpression     mcExpr, 
                                        MCPlbPurpose     mcPurpose = MCPlbPurpose.NOT_SPECIAL) : base(mcExpr)
        {
          actOrDeactivate(mcPurpose);
        }

        /// <summary>
        /// Same purpose handling, after base initialization from a symbol list.
        /// </summary>
        public MCExpressionPlausibility(List<MCSymTab>   list,
                                        MCPlbPurpose     mcPurpose = MCPlbPurpose.NOT_SPECIAL) : base(list)
        {
          actOrDeactivate(mcPurpose);
        }

        /// <summary>
        /// Same purpose handling, after base initialization from scalar, matrix and function lists.
        /// </summary>
        public MCExpressionPlausibility(List<MCScalar>   pOSL,
                                        List<MCMat>      pOML,
                                        List<MCFct>      pOFL,
                                        MCPlbPurpose     mcPurpose = MCPlbPurpose.NOT_SPECIAL) : base(pOSL, pOML, pOFL)
        {
          actOrDeactivate(mcPurpose);
        }

        /// <summary>
        /// Maps a purpose onto feature overrides. INTEGRATION, SOLVING_EQUATION and NO_TRIGCHECK
        /// all switch off the same two trigonometric rewrites, and NOT_SPECIAL changes nothing. Any
        /// other enum value throws, so adding a new purpose requires a case here.
        /// </summary>
        private void actOrDeactivate(MCPlbPurpose mcPurpose)
        {
            switch (mcPurpose)
            {
                case MCPlbPurpose.NOT_SPECIAL:                                 
                    break;
                case MCPlbPurpose.INTEGRATION:
                case MCPlbPurpose.SOLVING_EQUATION:
                case MCPlbPurpose.NO_TRIGCHECK:
                    actOrDeactivate(new MCPlbFeatureData(MCFeature.TRIGS_PRODUCT_TO_SUM_OF_ANGLES, MCActivation.OFF));
                    actOrDeactivate(new MCPlbFeatureData(MCFeature.TRIGS_SQR_TO_2A, MCActivation.OFF));
                    break;          
                default:
                    throw new Exception("Initialisierung der Plausibility mit einem unbekannten Purpose [" + mcPurpose.ToString() + "]!");
            }
        }

        /// <summary>
        /// Applies one override. DEFAULT removes the feature's entry, and the null-conditional call
        /// makes that a no-op while the list was never created. Any other activation either creates
        /// the list, updates the existing entry in place, or adds the passed object itself. For
        /// example, OFF and then DEFAULT for TRIGS_SQR_TO_2A leaves an empty list rather than null.
        /// </summary>
        private void actOrDeactivate(MCPlbFeatureData mcPlbFeatureData)
        {
            if (mcPlbFeatureData.mcActivation == MCActivation.DEFAULT)
            {
                mcPlbFeatureList?.RemoveAll(x => x.mcFeature == mcPlbFeatureData.mcFeature);
            } 
            else if (mcPlbFeatureList == null)
            {
                mcPlbFeatureList = new List<MCPlbFeatureData>() { mcPlbFeatureData };
            }
            else
            {
                MCPlbFeatureData found;
                if ((found = mcPlbFeatureList.Find(x => x.mcFeature == mcPlbFeatureData.mcFeature)) != null)
                {
                    // Only the activation is copied into the stored entry. The passed object is
                    // discarded, so each feature keeps a single entry.
                    found.mcActivation = mcPlbFeatureData.mcActivation;
                }
                else
                {
                    mcPlbFeatureList.Add(mcPlbFeatureData);
                }
            }
        }

        /// <summary>
        /// Public entry point that starts at level 0. A negated match, where ab = -bc, counts as
        /// not equal here.
        /// </summary>
        public bool isEqualMathExpression(string ab, string bc)
        {                              // Definition: Gleichheit mathematisch => ab = fak * bc, wobei fak = 1
            bool neg;
            return isEqualOrNegativeMathExpression(ab, bc, out neg, 0) && !neg;
        }
        /// <summary>
        /// Same check as above, but a match with factor -1 is also accepted and reported through
        /// neg.
        /// </summary>
        public bool isEqualOrNegativeMathExpression(string ab, string bc, out bool  neg)
        {
            return isEqualOrNegativeMathExpression(ab, bc, out neg, 0);
        }

        /// <summary>
        /// Variant that passes on the caller's level instead of starting at 0.
        /// </summary>
        private bool isEqualMathExpression(         string ab, string bc, int level)
        {                              // Definition: Gleichheit mathematisch => ab = fak * bc, wobei fak = 1
            bool neg;
            return isEqualOrNegativeMathExpression(ab, bc, out neg, level) && !neg;
        }
        /// <summary>
        /// Core test. getEqualWithFactor must succeed, and then both eqExprRes1 and restEqStr must
        /// parse as single numbers. The pairs 1/1 give equal and 1/-1 or -1/1 give negated;
        /// anything else, such as 2 and 1, returns false. neg is assigned first so the out
        /// parameter is set on every path, including failures.
        /// </summary>
        private bool isEqualOrNegativeMathExpression(string ab, string bc, out bool neg, int level)
        {
            neg = false;
            try
            {
                string eqExprRes1;
                string eqExprRes2;
                string restEqStr;
                if (getEqualWithFactor(ab, bc, out eqExprRes1, out eqExprRes2, out restEqStr, level))
                {
                    double value1;
                    double value2;
                    if (MCExpression.isSingleNumber(eqExprRes1, out value1)  &&
                        MCExpression.isSingleNumber(restEqStr, out value2))
                    {
                        // The comparisons are exact doubles, so a factor such as 0.9999 from
                        // rounding is not accepted as 1.
                        if (value1 == 1 && value2 == 1)
                        {
                            neg = false;
                            return true;
                        }
                        else if ((value1 == 1 && value2 == -1) || (value1 == -1 && value2 == 1))
                        {
                            neg = true;
                            return true;
                        }
                    }
                }
            }
            catch
            {
            }
            // Reached when getEqualWithFactor fails, when a factor is not a single number or is
            // not ±1, or when an exception was swallowed by the empty catch. In each case neg
            // stays false.
            return false;
        }
    }
}
