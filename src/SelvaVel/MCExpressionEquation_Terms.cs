using System;

namespace SelvaVel
{
    public partial class MCExpressionEquation : MCExpression
    {
        /// <summary>This is the term type representing functions in the EquationTerm class.
        /// </summary>
        public partial class MCEquTermFunction : MCEquTerm
        {
            /// <summary>The main access function for checking for logarithmic functions and including all their necessary checks to preserve equivalence condition of term and result.
            /// Includes concerned branches of the equation.</summary>
            /// <returns>Function term that checks for Logarithmic functions.</returns>
            public override MCEquLogCheckResult logCheck()
            {
                /*Returned result*/
                MCEquLogCheckResult result = new MCEquLogCheckResult();

                /*Der aktuelle x_n-Wert als eindeutiger Kernbezeichner wird hier gebraucht*/
                string xn = mcEqu.getXnName();

                /*The Strings involved*/
                string str1 = string.Empty;
                // Each argument string is parsed into its own term and log-checked on its own, so
                // a rewrite deep inside an argument is counted here as well.
                string arg1 = string.Empty, arg2 = string.Empty, arg3 = string.Empty;

                /*Helper Variables that allow to determine and retrieve the dependency upon the variable x_n or not.*/
                MCEquLogCheckResult fRes1 = null, fRes2 = null, fRes3 = null;

                MCEquTerm aT1;
                // A null result from any argument is passed straight up, so one failed check
                // anywhere in the tree makes the whole function term fail. Only the one-, two- and
                // three-argument kinds are handled; any other equId throws.
                switch (fct.equId)
                {
                    case MCEquSymTab.MCEquExprId.MCFct1:
                        str1 = getFirstFctArg(fct, arg, out arg1);
                        aT1 = T.getTermTypeData(mcEqu, arg1, xn);
                        fRes1 = aT1.logCheck();
                        if (fRes1 == null)
                        {
                            return null;
                        }
                        break;
                    case MCEquSymTab.MCEquExprId.MCFct2:
                        str1 = getFirstAndSecondFctArg(fct, arg, out arg1, out arg2);
                        aT1 = T.getTermTypeData(mcEqu, arg1, xn);
                        fRes1 = aT1.logCheck();
                        if (fRes1 == null)
                        {
                            return null;
                        }
                        aT1 = T.getTermTypeData(mcEqu, arg2, xn);
                        fRes2 = aT1.logCheck();
                        if (fRes2 == null)
                        {
                            return null;
                        }
                        break;
                    case MCEquSymTab.MCEquExprId.MCFct3:
                        str1 = getFirstToThirdFctArg(fct, arg, out arg1, out arg2, out arg3);
                        aT1 = T.getTermTypeData(mcEqu, arg1, xn);
                        fRes1 = aT1.logCheck();
                        if (fRes1 == null)
                        {
                            return null;
                        }
                        aT1 = T.getTermTypeData(mcEqu, arg2, xn);
                        fRes2 = aT1.logCheck();
                        if (fRes2 == null)
                        {
                            return null;
                        }
                        aT1 = T.getTermTypeData(mcEqu, arg3, xn);
                        fRes3 = aT1.logCheck();
                        if (fRes3 == null)
                        {
                            return null;
                        }
                        break;
                    default:
                        throw new Exception("Fehlgeleitetes Objekt [" + fct.name + "] mit der equId=[" + fct.equId.ToString() + "] in EquTermFunction!\r\nDas Objekt kann hier nicht bearbeitet werden!");
                }


                // Only a single-argument exp() whose argument becomes a log, or a sum holding
                // logs, is rewritten. All other functions are rebuilt as name(args) using the
                // checked argument strings.
                if (fct.equId == MCEquSymTab.MCEquExprId.MCFct1)
                {
                    result.str = fct.name + "(" + fRes1.str + ")";
                    result.changesMade = fRes1.changesMade;
                    /*Exponential functions on Logs at the top-level*/
                    if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCexp)
                    {
                        // The argument is parsed again from the already checked string, so logs
                        // exposed by rewrites inside the argument are also resolved here.
                        aT1 = T.getTermTypeData(mcEqu, fRes1.str, xn);
                        if (aT1.getTermType() == MCEquTermType.FUNCTION && ((MCEquTermFunction)aT1).fct.isLogFunction())
                        {
                            string deBracedExpression;
                            // The outer brackets of the log argument are removed first, so the
                            // result can stand as a base or as a bare expression.
                            deBracedExpression = deBraceExpression(((MCEquTermFunction)aT1).arg);
                            if (((MCEquTermFunction)aT1).fct.isLog10Function())
                            {
                                string tlh, trh;
                                /*Only x^b as exponential term shall be used. e^b would be unchanged, but can only be*/
                                T.isSinglePowerFunction(deBracedExpression, out tlh, out trh, true);
                                // The exponent is divided by log(10), and the result is built
                                // again as a power with base tlh. For example, a log10 argument of
                                // x^2 gives the new exponent 2/log(10).
                                doOperation(out trh, MCExprSymbolicOp.MCOP_DIV, trh, "log(10)");
                                /*exp(log10(x)) = x^(b/log(10))*/
                                result.str = getPowerFunctionString(tlh, trh, 0.0001);
                            }
                            else
                            {
                                /*exp(ln(x)) = x because of equivalence of ln(x) and ln(E^ln(x)):*/
                                result.str = deBracedExpression;
                            }
                            // A negative log maps to the reciprocal, because exp(-u) = 1/exp(u).
                            if (aT1.negative)
                            {
                                /*exp(-ln(x)) = 1/x*/
                                doOperation(out result.str, MCExprSymbolicOp.MCOP_DIV, "1", result.str);
                            }
                            // Each resolved log counts as one change. Callers use changesMade to
                            // see that the string differs from the input.
                            result.changesMade++;
                        }
                        else if (aT1.getTermType() == MCEquTermType.SUM)
                        {
                            // This works because exp(a+b) = exp(a)*exp(b). Summands that are logs
                            // become factors in prefactor, and the rest collect in the exponent of
                            // e. For example, exp(ln(x)+2) becomes x*e^2.
                            string prefactor = "1";
                            string newExponent = "0";
                            /*Wir gehen durch die möglichen einzelnen Logarithmus-Funktionen und lösen alle auf, wie in Fct1 gesehen. Alle übrigen Summanden werden zu einem neuen tmpExponent-Ausdruck hinzugefügt!*/
                            for (int i = 0; i < ((MCEquTermSum)aT1).sumList.Count; i++)
                            {
                                // Summands that have a denominator are never treated as a log.
                                // They go to the exponent in the second loop.
                                if (!((MCEquTermSum)aT1).sumList[i].hasDenominator())
                                {
                                    MCEquTerm aT2 = T.getTermTypeData(mcEqu, ((MCEquTermSum)aT1).sumList[i].numerator, xn);
                                    if (aT2.getTermType() == MCEquTermType.FUNCTION && ((MCEquTermFunction)aT2).fct.isLogFunction())
                                    {
                                        string pfString = string.Empty;
                                        string deBracedExpression = deBraceExpression(((MCEquTermFunction)aT2).arg);
                                        if (((MCEquTermFunction)aT2).fct.isLog10Function())
                                        {
                                            string tlh, trh;
                                            T.isSinglePowerFunction(deBracedExpression, out tlh, out trh, true);
                                            doOperation(out trh, MCExprSymbolicOp.MCOP_DIV, trh, "log(10)");
                                            pfString = getPowerFunctionString(tlh, trh, 0.0001);
                                        }
                                        else
                                        {
                                            pfString = deBracedExpression;
                                        }
                                        if (aT2.negative)
                                        {
                                            doOperation(out prefactor, MCExprSymbolicOp.MCOP_DIV, prefactor, pfString);
                                        }
                                        else
                                        {
                                            doOperation(out prefactor, MCExprSymbolicOp.MCOP_MUL, prefactor, pfString);
                                        }
                                        // RemoveAt(i--) keeps the index on the element that moved
                                        // into the freed slot, so no summand is skipped. This
                                        // changes the sumList of aT1, which was parsed just for
                                        // this step.
                                        result.changesMade++;
                                        ((MCEquTermSum)aT1).sumList.RemoveAt(i--);
                                    }
                                }
                            }
                            /*Jetzt all die anderen übrig gebliebenen Summanden der Summe übernehmen!*/
                            for (int i = 0; i < ((MCEquTermSum)aT1).sumList.Count; i++)
                            {
                                // A fractional summand is turned into one quotient before it is
                                // added to the exponent.
                                if (((MCEquTermSum)aT1).sumList[i].hasDenominator())
                                {
                                    string tmpStr;
                                    doOperation(out tmpStr, MCExprSymbolicOp.MCOP_DIV, ((MCEquTermSum)aT1).sumList[i].numerator, ((MCEquTermSum)aT1).sumList[i].denominator);
                                    doOperation(out newExponent, MCExprSymbolicOp.MCOP_PLUS, newExponent, tmpStr);
                                }
                                else
                                {
                                    doOperation(out newExponent, MCExprSymbolicOp.MCOP_PLUS, newExponent, ((MCEquTermSum)aT1).sumList[i].numerator);
                                }
                            }
                            // If no summand is left, newExponent stays "0" and the result is
                            // prefactor*e^0.
                            doOperation(out result.str, MCExprSymbolicOp.MCOP_MUL, prefactor, getPowerFunctionString("e", newExponent, 0.0001));
                        }


                    }
                }
                else if (fct.equId == MCEquSymTab.MCEquExprId.MCFct2)
                {
                    result.str = fct.name + "(" + fRes1.str + "," + fRes2.str + ")";
                    result.changesMade = fRes1.changesMade + fRes2.changesMade;

                    /*Look for additional brackets*/
                    if (fct.isBorderableFunction())
                    {
                        // Borders follow only when something comes after the closing bracket of
                        // the two arguments and the character at that point is '['. str1 appears
                        // to be the text the two arguments took up.
                        if (arg.Length - str1.Length > 2 && arg[str1.Length + 2] == '[')
                        {
                            /* Nach unbedingt notwendigen Argumenten kommt noch etwas Abgetrenntes*/
                            string build;
                            string backup;
                            // The bracket text is split into two parts, build and backup. Each is
                            // log-checked like an argument, and the two are written back as [a,b].
                            getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.FUNCTION_BORDERS, fct.name, arg.Substring(str1.Length + 2), out build, out int rows1, out backup);

                            aT1 = T.getTermTypeData(mcEqu, build, xn);
                            // This overwrites fRes2. Its change count was already added to result
                            // above, so no count is lost.
                            if ((fRes2 = aT1.logCheck()) == null)
                            {
                                return null;
                            }
                            aT1 = T.getTermTypeData(mcEqu, backup, xn);
                            if ((fRes3 = aT1.logCheck()) == null)
                            {
                                return null;
                            }
                            /*Formatieren wir das Ergebnis wieder zurück in das Ursprungsformat!*/
                            result.str += "[" + fRes2.str + "," + fRes3.str + "]";
                            result.changesMade += fRes2.changesMade + fRes3.changesMade;
                        }
                        else
                        {
                            /*Ist kein Inhalt in den Klammern vorhanden, dann ist eine neue Eingabe notwendig, denn die Summe soll ja ausgerechnet werden!*/
                            if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCInt)
                            {
                                throw new Exception("Für eine weitere Verarbeitung des Integrals [" + limitedOnEPSL(fct.name + arg) + "] fehlt hier in der Bearbeitung von Gleichungen die Angabe von Grenzen!");
                            }
                            else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCProduct)
                            {
                                throw new Exception("Für eine weitere Verarbeitung des Produkts [" + limitedOnEPSL(fct.name + arg) + "] fehlt hier in der Bearbeitung von Gleichungen die Angabe von Grenzen!");
                            }
                            else if (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSum)
                            {
                                throw new Exception("Für eine weitere Verarbeitung der Summe [" + limitedOnEPSL(fct.name + arg) + "] fehlt hier in der Bearbeitung von Gleichungen die Angabe von Grenzen!");
                            }
                        }
                    }
                }
                else if (fct.equId == MCEquSymTab.MCEquExprId.MCFct3)
                {
                    result.str = fct.name + "(" + fRes1.str + "," + fRes2.str + "," + fRes3.str + ")";
                    result.changesMade = fRes1.changesMade + fRes2.changesMade + fRes3.changesMade;
                }

                // An empty string here means no branch produced output. This is reported instead
                // of returning an empty term.
                if (result.str.Length == 0)
                {
                    throw new Exception("Am Ende der Funktion liegen keine Daten vor. Die Funktion [" + fct.name + "] wurde nicht oder gar nicht bearbeitet!\r\n[" + limitedOnEPSL(fct.name + arg) + "]");
                }
                // The sign of the whole function is put on only after all the rewrites, so the
                // inner logic always sees an unsigned function.
                if (negative)
                {
                    doOperation(out result.str, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, result.str);
                }
                return result;
            }
            /// <summary>This function determines the subclass type from the abstract representation. This way there is no need to use C#'s own object extraction methods. This method is implemented for every subclass of this abstract class.</summary>
            /// <returns>The subclass / term type that is present in the object.</returns>
            public override MCEquTermType getTermType()
            {
                return MCEquTermType.FUNCTION;
            }
        }    /*class MCEquTermFunction ends here*/

        /// <summary>This is one of the helper classes for the new iterative MCEquation syntax tree branch (MCEquBranch...i.e. the unpacking and analyzep part in the system).
        /// This class defines a term as a user-defined function.</summary>
        public class MCEquTermUserFunction : MCEquTerm
        {
            /// <summary>This is the user-defined function that was given as part of the source reference for the MCEquation.</summary>
            public MCEquSymTab fct;

            /// <summary>Initialization of an MCEquTerm functions with the preset symbol values of the branch analysis.</summary>
            /// <param name="mcTEE">The expression term the equation is part of.</param>
            /// <param name="mcEquation">The source equation for the program.</param>
            /// <param name="mcEquSymTab">The user-defined mapping function.</param>
            /// <param name="negativeFlag">Preset of the negative flag.</param>
            public MCEquTermUserFunction(MCExpressionEquation mcTEE, MCEquation mcEquation, MCEquSymTab mcEquSymTab, bool negativeFlag)
                : base(mcTEE, mcEquation, negativeFlag)
            {
                fct = mcEquSymTab;
            }
            /// <summary>This function member tells, whether the term contains dependency on the variable x_n.</summary>
            /// <param name="xn">The variables</param>
            public override bool containsX(string xn)
            {
                // Dependence comes from the stored function definition, not from the name, so a
                // user function that only calls x_n indirectly still counts.
                return fct.mcFct.dependsReallyOn(T, xn);
            }

            /// <summary>This method returns a string that represents the Functions.</summary>
            /// <returns>The Function as a string.</returns>
            public override string reAssemble()
            {
                string result = fct.name;
                if (negative)
                {
                    doOperation(out result, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, result);
                }
                return result;
            }

            /// <summary>This function normalizes the term.</summary>
            /// <returns>The normalization result.</returns>
            public override MCEquNormalizeResult normalize()
            {
                MCEquNormalizeResult retVal;
                MCFct myFrs = fct.mcFct;
                // A function that does not depend on x_n is kept by its name and never expanded.
                // Only functions that depend on x_n and are marked DO_SUBSTITUTE are replaced by
                // their body.
                if (myFrs.dependsReallyOn(T, mcEqu.getXnName()))
                {
                    if (myFrs.mcFctAbstract == MCFct.MCFctAbstract.DO_SUBSTITUTE)
                    {
                        /*Hier findet die erste, lineare Ersetzung bzw. Rücksubstitution statt, da hier mit Normalisierung angefangen wird.*/
                        retVal = T.getTermTypeData(mcEqu, myFrs.fctStr, mcEqu.getXnName()).normalize();
                    }
                    else if (myFrs.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                    {
                        throw new Exception("Die Funktion [" + myFrs.name + "] ist abstrakt und von der Variablen [" + mcEqu.getXnName() + "] abhängig definiert! Die Gleichung kann nicht gelöst werden, da die Funktion weiter unbekannt ist.");
                    }
                    else
                    {
                        throw new Exception("Die Funktion [" + myFrs.name + "] ist von dem nicht weiter bearbeitbaren Typ [" + myFrs.mcFctAbstract.ToString() + "].");
                    }
                }
                else
                {
                    retVal = new MCEquNormalizeResult(reAssemble());
                    return retVal;
                }

                // Reached only through the substitution branch. The sign of the call is put on the
                // normalized body.
                if (negative)
                {
                    retVal.negate();
                }
                return retVal;
            }

            /// <summary>This function checks whether the present string constant has dependency on some unwanted results after the equation is altered in its structure, that may contain Logarithmic Functions.</summary>
            /// <returns>Logarithm check for potentially dependent constants.</returns>
            public override MCEquLogCheckResult logCheck()
            {
                MCEquLogCheckResult retVal;
                MCFct myFrs = fct.mcFct;
                // This follows the same rules as normalize(). The body is substituted only when it
                // depends on x_n and is marked DO_SUBSTITUTE; abstract or other kinds throw.
                if (myFrs.dependsReallyOn(T, mcEqu.getXnName()))
                {
                    if (myFrs.mcFctAbstract == MCFct.MCFctAbstract.DO_SUBSTITUTE)
                    {
                        /*Hier findet die erste, lineare Ersetzung bzw. Rücksubstitution statt, da hier mit Normalisierung angefangen wird.*/
                        if ((retVal = T.getTermTypeData(mcEqu, myFrs.fctStr, mcEqu.getXnName()).logCheck()) == null)
                        {
                            return null;
                        }
                    }
                    else if (myFrs.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                    {
                        throw new Exception("Die Funktion [" + myFrs.name + "] ist abstrakt und von der Variablen [" + mcEqu.getXnName() + "] abhängig definiert! Die Gleichung kann nicht gelöst werden, da die Funktion weiter unbekannt ist.");
                    }
                    else
                    {
                        throw new Exception("Die Funktion [" + myFrs.name + "] ist von dem nicht weiter bearbeitbaren Typ [" + myFrs.mcFctAbstract.ToString() + "].");
                    }
                }
                else
                {
                    retVal = new MCEquLogCheckResult(reAssemble(), 0);
                    return retVal;
                }

                // The sign is put on after substitution, because the body string carries no sign
                // of its own.
                if (negative)
                {
                    doOperation(out retVal.str, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, retVal.str);
                }
                return retVal;
            }

            /// <summary>This function determines the subclass type from the abstract representation. This way there is no need to use C#'s own object type extraction methods. This method is implemented for every subclass of this abstract class.</summary>
            /// <returns>The subclass / term type that is present in the object.</returns>
            public override MCEquTermType getTermType()
            {
                return MCEquTermType.USER_FUNCTION;
            }
        }    /*class MCEquTermUserFunction ends here*/

        /// <summary>This is one of the helper classes for the new iterative MCEquation syntax tree branch (MCEquBranch...i.e. the unpacking and analyzep part in the system).
        /// This class defines a term as one, that contains the variable x_n.</summary>
        public class MCEquTermVariable : MCEquTerm
        {
            /// <summary>The name of the variable in string form.</summary>
            private string x_str;

            /// <summary>This is the constructor for a class that represents a number expressing variable in the term, that has changing dependence, y = f(x_n).</summary>
            /// <param name="mcTEE">The expression term the equation is part of.</param>
            /// <param name="mcEquation">The source equation for the program.</param>
            /// <param name="str1">The variable in string form.</param>
            /// <param name="negativeFlag">Preset of the negative flag.</param>
            public MCEquTermVariable(MCExpressionEquation mcTEE, MCEquation mcEquation, string str1, bool negativeFlag)
                : base(mcTEE, mcEquation, negativeFlag)
            {
                x_str = str1;
            }
            /// <summary>This function member tells, whether the term contains dependency on the variable x_n.</summary>
            /// <param name="xn">The variables.</param>
            public override bool containsX(string xn)
            {
                /*Da es sich um ein x_n handelt, muss das hier die Antwort sein, dass x_n vorliegt.*/
                return true;
            }

            /// <summary>This method prints the variable into a string.</summary>
            /// <returns>The variable as a string.</returns>
            public override string reAssemble()
            {
                string result = x_str;
                if (negative)
                {
                    doOperation(out result, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, result);
                }
                return result;
            }

            /// <summary>This function normalizes the term.</summary>
            /// <returns>The normalization result.</returns>
            public override MCEquNormalizeResult normalize()
            {
                return new MCEquNormalizeResult(reAssemble());
            }

            /// <summary>This function checks whether the present variable has dependency on some unwanted results after the equation is altered in its structure, that may contain Logarithmic Functions.</summary>
            /// <returns>Logarithmf check for variables.</returns>
            public override MCEquLogCheckResult logCheck()
            {
                /*Return reAssemble in order to kepp negative flag safe:*/
                return new MCEquLogCheckResult(reAssemble(), 0);
            }

            /// <summary>This function determines the subclass type from the abstract representation. This way there is no need to use C#'s own object type extraction methods. This method is implemented for every subclass of this abstract class.</summary>
            /// <returns>The subclass / term type that is present in the object.</returns>
            public override MCEquTermType getTermType()
            {
                return MCEquTermType.VARIABLE;
            }
        }    /*class MCEquTermVariable ends here*/

        /// <summary>This is one of the helper classes for the new iterative MCEquation syntax tree branch (MCEquBranch...i.e. the unpacking and analyzep part in the system).
        /// This class defines a Term as a string constant with unknown numerical value or number <see cref="MCEquTermNumber"/>.
        /// This means a constant that is not dependent upon the variable x_n and does not have a simple numerical value as preset.</summary>
        public class MCEquTermConstant : MCEquTerm
        {
            /// <summary>The constant value in string form.</summary>
            public string a;

            /// <summary>This is the constructor, which must be given a string constant during its preset.</summary>
            /// <param name="mcTEE">The expression term the equation is part of.</param>
            /// <param name="mcEquation">The source equation for the program.</param>
            /// <param name="str1">The constant in string form.</param>
            /// <param name="negativeFlag">Preset of the negative flag.</param>
            public MCEquTermConstant(MCExpressionEquation mcTEE, MCEquation mcEquation, string str1, bool negativeFlag)
                : base(mcTEE, mcEquation, negativeFlag)
            {
                a = str1;
            }

            /// <summary>This function member tells, whether the term contains dependency on the variable x_n.</summary>
            /// <param name="xn">The variables.</param>
            public override bool containsX(string xn)
            {
                return false;
            }

            /// <summary>This method prints the constant into a string.</summary>
            /// <returns>The constant as a string zurück.</returns>
            public override string reAssemble()
            {
                string result = a;
                if (negative)
                {
                    doOperation(out result, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, result);
                }
                return result;
            }

            /// <summary>This function normalizes the term.</summary>
            /// <returns>The normalization result.</returns>
            public override MCEquNormalizeResult normalize()
            {
                return new MCEquNormalizeResult(reAssemble());
            }

            /// <summary>This function checks whether the present string constant has dependency on some unwanted results after the equation is altered in its structure, that may contain Logarithmic Functions.</summary>
            /// <returns>Logarithm check for potentially dependent constants.</returns>
            public override MCEquLogCheckResult logCheck()
            {
                /*Return reAssemble in order to keep negative flag safe:*/
                return new MCEquLogCheckResult(reAssemble(), 0);
            }

            /// <summary>This function determines the subclass type from the abstract representation. This way there is no need to use C#'s own object type extraction methods. This method is implemented for every subclass of this abstract class.</summary>
            /// <returns>The subclass / term type that is present in the object.</returns>
            public override MCEquTermType getTermType()
            {
                return MCEquTermType.CONSTANT;
            }
        }  /*class MCEquTermConstant ends here*/

        /// <summary>This is one of the helper classes for the new iterative MCEquation syntax tree branch (MCEquBranch...i.e. the unpacking and analyzep part in the system).
        /// This class defines a vector or matrix Term belonging to an MCEquSymTab object.</summary>
        public class MCEquTermMatrix : MCEquTerm
        {
            /// <summary>The Matrix symtab-data class representing the according matrix or vector.</summary>
            private MCEquSymTab mcEquSymTab;

            /// <summary>This is the constructor for a matrix or vector term.</summary>
            /// <param name="mcTEE">The expression term the equation is part of.</param>
            /// <param name="mcEquation">The source equation for the program.</param>
            /// <param name="mcEqu">The source matrix/vector assigned matrix data-access-class for the variable.</param>
            /// <param name="negativeFlag">Preset of the negative flag.</param>
            public MCEquTermMatrix(MCExpressionEquation mcTEE, MCEquation mcEquation, MCEquSymTab mcEqu, bool negativeFlag)
                : base(mcTEE, mcEquation, negativeFlag)
            {
                mcEquSymTab = mcEqu;
            }

            /// <summary>This function member tells, whether the term contains dependency on the variable x_n.</summary>
            /// <param name="xn">The variables.</param>
            /// <returns>Dependency (true) or independency (false).</returns>
            public override bool containsX(string xn)
            {
                // Each cell is tested through a temporary MCFct holding the cell's string at high
                // precision. The matrix depends on x_n as soon as any single cell does.
                MCFct mcFct = new MCFct();
                MCMat m = mcEquSymTab.mcMat;
                for (int i = 0; i < m.rows; i++)
                {
                    for (int j = 0; j < m.columns; j++)
                    {
                        mcFct.fctStr = m.m[i, j].getStringValue(MCOptions.MCPrecision.HIGH);
                        if (mcFct.dependsReallyOn(T, xn))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

            /// <summary>This method prints the constant into a string.</summary>
            /// <returns>The constant as a string zurück.</returns>
            public override string reAssemble()
            {
                string result = mcEquSymTab.name;
                if (negative)
                {
                    doOperation(out result, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, result);
                }
                return result;
            }

            /// <summary>Normalizing is not supported for this term type.</summary>
            /// <returns>This function must never be called.</returns>
            public override MCEquNormalizeResult normalize()
            {
                throw new Exception("Unexpected normalizing of Equation Term class [" + getTermType().ToString() + "]");
            }
            /// <summary>The check for logarithmic functions is not supported for this term type.</summary>
            /// <returns>This function must never be called.</returns>
            public override MCEquLogCheckResult logCheck()
            {
                throw new Exception("Unexpected check for Log()-Fcts in Equation Term class [" + getTermType().ToString() + "]");
            }
            /// <summary>This function determines the subclass type from the abstract representation. This way there is no need to use C#'s own object type extraction methods. This method is implemented for every subclass of this abstract class.</summary>
            /// <returns>The subclass / term type that is present in the object.</returns>
            public override MCEquTermType getTermType()
            {
                return MCEquTermType.MATRIX;
            }
        }    /*class MCEquTermMatrix ends here*/

        /// <summary>This is one of the helper classes for the new iterative MCEquation syntax tree branch (MCEquBranch...i.e. the unpacking and analyzep part in the system).
        /// This class defines a vector or matrix Term and its element at a specific row, column belonging to an MCEquSymTab object.</summary>
        public class MCEquTermMatrixElement : MCEquTerm
        {
            /// <summary>The Matrix symtab-data class representing the according matrix or vector.</summary>
            public MCEquSymTab mcEquSymTab;
            public string matStr;
            public string argStr;
            public int row;
            public int column;

            /// <summary>This is the constructor for the representing a matrix element in term form.</summary>
            /// <param name="mcTEE">The expression term the equation is part of.</param>
            /// <param name="mcEquation">The source equation for the program.</param>
            /// <param name="mcEqu">The source matrix/vector assigned matrix data-access-class for the variable.</param>
            /// <param name="mat">The string form of the symbol, a matrix or (row- or column-) vector.</param>
            /// <param name="arg">The additional arguments that define the element in one or two spatial dimension (a scalar has a column =1 and row =1).</param>
            /// <param name="negativeFlag">Preset of the negative flag.</param>
            public MCEquTermMatrixElement(MCExpressionEquation mcTEE, MCEquation mcEquation, MCEquSymTab mcEqu, string mat, string arg, bool negativeFlag)
                : base(mcTEE, mcEquation, negativeFlag)
            {
                mcEquSymTab = mcEqu;
                matStr = mat;
                argStr = arg;
                // -1 marks the row and column as not yet resolved. The element is found through
                // matStr + argStr instead.
                row = column = -1;
            }

            /// <summary>This function member tells, whether the term contains dependency on the variable x_n.</summary>
            /// <param name="xn">The variables.</param>
            public override bool containsX(string xn)
            {
                return !T.isReallyIndependentOf(matStr + argStr, xn);
            }

            /// <summary>This method prints the constant into a string.</summary>
            /// <returns>The constant as a string zurück.</returns>
            public override string reAssemble()
            {
                string result = matStr + argStr;
                if (negative)
                {
                    doOperation(out result, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, result);
                }
                return result;
            }

            /// <summary>
            /// Evaluates the element through the simplifier. Throws if the result is not a scalar,
            /// because a term must stand for a single value.
            /// </summary>
            public string getStringValue(MCExpressionSimplify mcExpressionSimplify)
            {
                string assmbled = reAssemble();
                MCSymTab res = mcExpressionSimplify.simplify(assmbled, 0);
                if (!res.isScalar())
                {
                    throw new Exception("Das Ergebnis des Matrix- oder Vektor-Elements [" + limitedOnEPSL(assmbled) + "] ist kein skalares Ergebnis!");
                }
                return res.simplified_Str;
            }

            /// <summary>This function normalizes the term by way of its simplified scalar value.</summary>
            /// <returns>The normalization result.</returns>
            public override MCEquNormalizeResult normalize()
            {
                string res = getStringValue(new MCExpressionSimplify(T));
                // After simplification the value is parsed again as a term of its own, so its real
                // type (number, function, and so on) decides how it is normalized.
                return T.getTermTypeData(mcEqu, res, mcEqu.getXnName()).normalize();
            }
            /// <summary>This function checks whether the present matrix has dependency on some unwanted results after the equation is altered in its structure, that may contain Logarithmic Functions.</summary>
            /// <returns>Logarithm check for potentially dependent constants.</returns>
            public override MCEquLogCheckResult logCheck()
            {
                MCEquLogCheckResult res;
                string s = getStringValue(new MCExpressionSimplify(T));
                // A null from the check on the parsed value is passed on unchanged.
                if ((res = T.getTermTypeData(mcEqu, s, mcEqu.getXnName()).logCheck()) == null)
                {
                    return null;
                }
                return res;
            }
            /// <summary>This function determines the subclass type from the abstract representation. This way there is no need to use C#'s own object type extraction methods. This method is implemented for every subclass of this abstract class.</summary>
            /// <returns>The subclass / term type that is present in the object.</returns>
            public override MCEquTermType getTermType()
            {
                return MCEquTermType.MATRIX_ELEMENT;
            }
        }    /*class MCEquTermMatrixElement ends here*/

        /// <summary>This is one of the helper classes for the new iterative MCEquation syntax tree branch (MCEquBranch...i.e. the unpacking and analyzep part in the system).
        /// This class defines numerical terms (double floating point numbers) that can be discovered in the equation's data. This class must have numeric interpretability with the &lt;string&gt;.ToDouble() method.</summary>
        public class MCEquTermNumber : MCEquTerm
        {
            /// <summary>The numerical value prior to its use.</summary>
            public double x;
            /// <summary>The internal string-representation in the Term.</summary>
            public string xStr;

            /// <summary>The constructor requires a number-convertible string &lt;string&gt;.ToDouble() to be interpretable, because it precalculates the present number and its sign (positive or negative).</summary>
            /// <param name="mcTEE">Source term.</param>
            /// <param name="mcEquation">The source equation for the program.</param>
            /// <param name="str">The string representing the number.</param>
            /// <param name="negativeFlag">Preset of the negative flag.</param>
            public MCEquTermNumber(MCExpressionEquation mcTEE, MCEquation mcEquation, string str, bool negativeFlag)
                : base(mcTEE, mcEquation, negativeFlag)
            {
                xStr = str;
                // x is worked out once when the term is made. xStr stays the form used for output,
                // and the sign is kept apart in the negative flag.
                getDoubleFromString(str, out x);
            }

            /// <summary>This function member tells, whether the term contains dependency on the variable x_n.</summary>
            /// <param name="xn">The variables.</param>
            public override bool containsX(string xn)
            {
                return false;
            }

            /// <summary>This function returns the reassembled, internally processed number.</summary>
            /// <returns>The number including its sign as a string.</returns>
            public override string reAssemble()
            {
                string retVal = xStr;
                if (negative)
                {
                    doOperation(out retVal, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, retVal);
                }
                return retVal;
            }

            /// <summary>This method redundantly normalizes the term.</summary>
            /// <returns>The normalization result.</returns>
            public override MCEquNormalizeResult normalize()
            {
                return new MCEquNormalizeResult(reAssemble());
            }
            /// <summary>This function checks whether the present number has dependency on some unwanted results after the equation is altered in its structure, that may contain Logarithmic Functions.</summary>
            /// <returns>Logarithm check for potentially dependent constants.</returns>
            public override MCEquLogCheckResult logCheck()
            {
                /*Return reAssemble in order to kepp negative flag safe:*/
                return new MCEquLogCheckResult(reAssemble(), 0);
            }
            /// <summary>This function determines the subclass type from the abstract representation. This way there is no need to use C#'s own object type extraction methods. This method is implemented for every subclass of this abstract class.</summary>
            /// <returns>The subclass / term type that is present in the object.</returns>
            public override MCEquTermType getTermType()
            {
                return MCEquTermType.NUMBER;
            }
        }    /*class MCEquTermNumber ends here*/

        /// <summary>This class is to symbolize an internal problem in the equation analysis.</summary>
        public class MCEquTermUndefined : MCEquTerm
        {
            public string str;
            public MCEquTermUndefined(MCExpressionEquation mcTEE, MCEquation mcEquation, string str1) : base(mcTEE, mcEquation, false)
            {
                str = str1;
            }
            /// <summary>This function member tells, whether the term contains dependency on the variable x_n.</summary>
            /// <param name="xn">The variables.</param>
            public override bool containsX(string xn)
            {
                return false;
            }

            /// <summary>
            /// Undefined terms mark a failed analysis. Turning one back into a string always
            /// throws, so they can never end up silently in an equation.
            /// </summary>
            public override string reAssemble()
            {
                throw new Exception("Fehler! - Es wurde versucht einen undefinierten Term mit der reAssemble()-Methode wieder zusammenzusetzen!");
            }

            /// <summary>This function member tells, that there is no normalization on this term.</summary>
            /// <returns>This function must never be called.</returns>
            public override MCEquNormalizeResult normalize()
            {
                throw new Exception("Unexpected normalizing of Equation Term class [" + getTermType().ToString() + "]");
            }

            /// <summary>This function member tells, that there is no check for logarithmic functions on this term.</summary>
            /// <returns>This function must never be called.</returns>
            public override MCEquLogCheckResult logCheck()
            {
                throw new Exception("Unexpected check for Log()-Fcts in Equation Term class [" + getTermType().ToString() + "]");
            }

            /// <summary>The getTermType() for undefined terms in the equation analysis.</summary>
            /// <returns>MCEquTermUndefined as type.</returns>
            public override MCEquTermType getTermType()
            {
                return MCEquTermType.UNDEFINED;
            }
        }    /*class MCEquTermUndefined ends here*/
    }    /*MCExpressionEquation ends here*/
}    /*namespace ends here*/
