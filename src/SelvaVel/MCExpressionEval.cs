using System;
using System.Collections.Generic;
using System.Numerics;
using System.Text.RegularExpressions;


namespace SelvaVel
{
    /// <summary>
    /// class MCExpressionEval (derived from class MCExpression)
    /// extra class to evaluate mathematical expressions.
    /// </summary>
    public class MCExpressionEval : MCExpression
    {
        #region definition of a constant
        /// <summary>
        /// if a few locally (i.e. not generally !) defined functions are stored,
        /// these functions must be evaluated in more than one line. Due to this fact the evaluation
        /// which has to be made step by step (line by line) has to be done globally but line after line.
        /// Thus have to store the current values (or results) but thus can store the result line by line.
        /// Warning: the storage of the rsults must be a stack (because a called function can call an other function) !
        /// Also: as an algorithm to evaluate funtionc functions can be called recursively there is necessary
        /// a recusion depth (1,2,3, ... , n):
        /// this depth can be used as an index for a stack with fixed length.
        /// As the depth must not bei too much no explicit overflow management will be done.
        /// Thus the following constant gives the uppermost depth which is expected.
        /// If uprmost depth is exceeded an exception will occure !
        /// </summary>
        private const int Const_MaxRecursiveCallsOfEval = 50;
        #endregion

        #region class MCExpressionEval - constructors
        /// <summary>
        /// constructor MCExpressionEval without parameter
        /// </summary>
        public MCExpressionEval()
        {
        }

        /// <summary>
        /// constructor MCExpressionEval with MCExpression object as parameter
        /// - use it e.g. if you want to copy MCSymTab objects in MCExpression to MCExpressionEval:
        /// </summary>
        /// <param name="mcExpr">MCExpression parameter</param>
        public MCExpressionEval(MCExpression mcExpr) : base(mcExpr)
        {
            //  nix to do here - the base-constructor is doing everything !
        }

        /// <summary>
        /// constructor MCExpressionEval with List of MCSymTab as parameter
        /// </summary>
        /// <param name="list">List of MCSymTab parameter</param>
        public MCExpressionEval(List<MCSymTab> list) : base(list)
        {
            //  nix to do here - the base-constructor is doing everything !
        }

        /// <summary>
        /// constructor MCExpressionEval with 3 Lists of MCScalar, MCMat and MCFct as parameters
        /// </summary>
        /// <param name="pOSL">List of MCScalar parameter</param>
        /// <param name="pOML">List of MCMat parameter</param>
        /// <param name="pOFL">List of MCFct parameter</param>
        public MCExpressionEval(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL) : base(pOSL, pOML, pOFL)
        {
            //  nix to do here - the base-constructor is doing everything !
        }
        #endregion

        #region class MCExpressionEval - compute methods
        /// <summary>
        /// Method MCSymTab eval(MCFct fct, int level = 0)
        /// to evaluate a function
        ///
        /// Parameters:
        /// - [MCFct] mcFct = object to evaluate
        /// - level = recursion depth (beginning level 0)
        /// </summary>
        /// <param name="mcFct">- [MCFct] mcFct = object to evaluate</param>
        /// <param name="level">- level = recursion depth (beginning level 0)</param>
        /// <returns>- [MCSymTab] Returns result (on error: empty= null)</returns>
        public MCSymTab eval(MCFct mcFct, int level = 0)
        {
            // The function string is prepared first and then evaluated at the same level, not at
            // level + 1.
            return eval(prepareForProcessing(mcFct.fctStr), level);
        } //  end of method eval(MCFct fct, int level = 0)

        /// <summary>
        /// Method MCSymTab eval(MCMat A, int level = 0)
        /// to evaluate the values of a matrix
        ///
        /// Parameters:
        /// - [MCMat] A = object to evaluate
        /// - level = recursion depth (beginning level 0)
        /// </summary>
        /// <param name="A">- [MCMat] A = object to evaluate</param>
        /// <param name="level">- level = recursion depth (beginning level 0)</param>
        /// <returns>- [MCSymTab] Returns result (on error: empty= null)</returns>
        public MCSymTab eval(MCMat A, int level = 0)
        {
            // Each cell is evaluated from its high-precision string form. Every cell must give a
            // scalar, or the matrix evaluation fails.
            MCSymTab returnObject = new MCSymTab("ResultMatrixEval");
            MCSymTab resultSymtab = null;
            MCMat resultMat = new MCMat("MatrixEval", A.rows, A.columns, A.is3dVector);

            for(int i = 0; i < A.rows; ++i)
            {
                for(int j = 0; j < A.columns; ++j)
                {
                    resultSymtab = eval(prepareForProcessing(A.m[i, j].getStringValue(MCOptions.MCPrecision.HIGH)), level);
                    if (resultSymtab.id != MCSymTab.MCExprId.MCScalar)
                        throw new System.Exception("Berechnungsfehler in eval()-Matrix:\nFür Matrixelement [" + (i + 1) + "][" + (j + 1) + "] wurde kein skalarer Wert ermittelt (id=[" + resultSymtab.id + "])");
                    // Cell results are copied, so later rounding of the result matrix does not
                    // change the intermediate results.
                    resultMat.m[i, j] = resultSymtab.mcScalar.getCopy();
                }
            }

            returnObject.id = MCSymTab.MCExprId.MCMatrix;
            returnObject.mcMat = resultMat;
            // The result keeps the input matrix's name, while the new cells are kept under a
            // working name.
            returnObject.name = A.name;

            return returnObject;
        } //  end of method eval(MCMat A, int level = 0)

        /// <summary>
        /// MCSymTab eval(string str, int level = 0)
        /// parameters:
        /// - string str = Formelstring
        /// - level = recursion depth (beginning level 0)
        ///
        /// returns object MCSymTab
        /// </summary>
        /// <param name="str">- string str = Formelstring</param>
        /// <param name="level">- level = recursion depth (beginning level 0)</param>
        /// <returns>- [MCSymTab] Returns result (on error: empty= null)</returns>
        public MCSymTab eval(string str, int level = 0)
        {
            #region // cancellation point - if user had invoked the abortion !
            // The cancellation check runs at the start of every recursive call, so a user abort
            // also stops deep evaluations of integrals, sums and products.
            MCTask.throwIfCancellationRequested();
            #endregion

            #region treat recusion depth
            // Each nested call passes level + 1, so more than Const_MaxRecursiveCallsOfEval nested
            // calls end here with an exception instead of a stack overflow.
            if (level >= Const_MaxRecursiveCallsOfEval)
                throw new System.Exception("Maximale Rekursionstiefe wurde erreicht! - Abbruch der Berechnung!");
            #endregion

            #region sanity check of parameters
            // An empty string is rejected here; because of this check, str[0] and the Substring
            // calls below always have at least one character.
            if ((str == null) || (str.Length == 0))
                throw new System.Exception("Berechnung soll auf leeren oder null-String str=[" + limitedOnEPSL(str, 64) + "] angewendet werden!");
            #endregion

            #region explicit list of some used objects
            MCSymTab result;    //  result
            string errorStr;    //  errorStr
            #endregion

            #region get options with worker-specific eval options
            MCOptions options = MCOptions.getMainOptionElement();
            #endregion

            #region start processing
            // The symbol must match at position 0. If it matches later, the string is handled as a
            // sign or bracket case instead.
            Match m = rxSymbolOrNumberAtStart.Match(str);

            result = new MCSymTab();
            if (m.Success && (m.Index == 0))
            {   //  if symbol
                #region symbol has been found in external symbol list
                // The symbol is looked up in the symbol list, and its kind decides how the rest of
                // the string, such as the argument list, is parsed.
                MCSymTab tempSymTab = symLook(m.Value);
                if (tempSymTab != null)
                {   //  copy value from symtab list
                    switch (tempSymTab.id)
                    {
                        #region >>>>>>>>>>>>>>>>>>>>> case. MCScalar:
                        case MCSymTab.MCExprId.MCScalar:
                            result.id = MCSymTab.MCExprId.MCScalar;
                            // The scalar is copied, so the rounding at the end never changes the
                            // stored variable.
                            result.mcScalar = tempSymTab.mcScalar.getCopy();
                            result.name = m.Value;
                            break;							// MCSymTab.MCExprId.MCScalar:
                        #endregion

                        #region >>>>>>>>>>>>>>>>>>>>> case. MCFct1:
                        case MCSymTab.MCExprId.MCFct1:
                        // if symbol is predefined function with one parameter					
                        {
                            string tempArg;
                            string param;

                            // getFirstFctArg returns the raw argument text, tempArg, which is used
                            // to rebuild the consumed name, and the expression to evaluate, param.
                            tempArg = getFirstFctArg(tempSymTab, str.Substring(m.Index + m.Length), out param);

                            #region >>>>> function MCValue
                            if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCValue)
                            {
                                result = eval(param, level + 1);
                                // The name must equal the consumed text, m.Value + "(" + tempArg +
                                // ")". Later steps compare its length with str.
                                result.name = m.Value + "(" + tempArg + ")";
                            } //  end of if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCValue)
                            #endregion
                            else
                            {   //  (tempSymTab.mcTrigFunction != MCSymTab.MCTrigFct.MCValue)
                                MCSymTab param1Symtab = eval(param, level + 1);
                                #region >>>>> single function on normal arguments

                                result.name = m.Value + "(" + tempArg + ")";
                                if (param1Symtab.isScalar())
                                {   //  single function on scalar parameter ...
                                    #region >>>>>>>>>> function MCabs
                                    if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCabs)
                                    {
                                        result.id = MCSymTab.MCExprId.MCScalar;
                                        result.mcScalar = new MCScalar(m.Value + "(" + tempArg + ")",   //  name
                                                                       MCScalar.abs(param1Symtab.mcScalar),
                                                                       MCScalar.MCScalarType.INTERMEDIATE);
                                    }   //  end of  if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCabs)
                                    #endregion
                                    #region >>>>>>>>>> function MCarg
                                    else if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCarg)
                                    {
                                        result.id = MCSymTab.MCExprId.MCScalar;
                                        result.mcScalar = new MCScalar(m.Value + "(" + tempArg + ")",   //  name
                                                                       MCScalar.arg(param1Symtab.mcScalar),
                                                                       MCScalar.MCScalarType.INTERMEDIATE);
                                    }   //  end of  if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCarg)
                                    #endregion
                                    #region >>>>>>>>>> function MCIm
                                    else if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCIm)
                                    {
                                        result.id = MCSymTab.MCExprId.MCScalar;
                                        result.mcScalar = new MCScalar(m.Value + "(" + tempArg + ")",   //  name
                                                                       MCScalar.Im(param1Symtab.mcScalar),
                                                                       MCScalar.MCScalarType.INTERMEDIATE);
                                    }   //  end of  if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCIm)
                                    #endregion
                                    #region >>>>>>>>>> function MCRe
                                    else if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCRe)
                                    {
                                        result.id = MCSymTab.MCExprId.MCScalar;
                                        result.mcScalar = new MCScalar(m.Value + "(" + tempArg + ")",   //  name
                                                                       MCScalar.Re(param1Symtab.mcScalar),
                                                                       MCScalar.MCScalarType.INTERMEDIATE);
                                    }   //  end of  if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCRe)
                                    #endregion
                                    else if (param1Symtab.mcScalar.valueType == MCScalar.MCScalarValueType.REAL)
                                    {   //  other single functions with real parameter
                                        #region >>>>>>>>>> function MCUnitE
                                        if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCUnitE)
                                        {   //  do result MCMat unit matrix:
                                            result.id = MCSymTab.MCExprId.MCMatrix;
                                            // The argument is truncated to an int and used as the
                                            // dimension of a square unit matrix. For example,
                                            // E(3.9) gives a 3x3 matrix.
                                            result.mcMat = new MCMat("E", (int)param1Symtab.mcScalar.d_value, (int)param1Symtab.mcScalar.d_value, false);
                                            MCMat.unitFill(result.mcMat);
                                        }   //  end of  if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCUnitE)
                                        #endregion
                                        #region >>>>>>>>>> function MCconj
                                        else if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCconj)
                                        {   //  do result double matrix
                                            result.id = MCSymTab.MCExprId.MCScalar;
                                            // For a real argument the conjugate equals the value
                                            // itself, so only d_value is copied.
                                            result.mcScalar = new MCScalar(m.Value + "(" + tempArg + ")",   //  name
                                                                           param1Symtab.mcScalar.d_value,
                                                                           MCScalar.MCScalarType.INTERMEDIATE);
                                        }   //  end of  if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCconj)
                                        #endregion
                                        #region >>>>>>>>>> function MCsqrt   (negative values)
                                        else if ((tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCsqrt) && (param1Symtab.mcScalar.d_value < 0.0))
                                        {   //  do (complex valued) result
                                            result.id = MCSymTab.MCExprId.MCScalar;
                                            result.mcScalar = new MCScalar(m.Value + "(" + tempArg + ")",   //  name
                                                                           tempSymTab.funcC1_ptr((Complex)(param1Symtab.mcScalar.d_value)),
                                                                           MCScalar.MCScalarType.INTERMEDIATE);
                                        }   //  end of  if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCsqrt) && (param1Symtab.mcScalar.d_value < 0.0))
                                        #endregion
                                        #region >>>>>>>>>> function MCln(x)   (x < 0 -> e.g. ln(-1) = 0 + 1*i*pi), MCLog(x,a), MCLog10(x)
                                        else if (tempSymTab.isLogFunction() && (param1Symtab.mcScalar.d_value < 0.0))
                                        {   //  do (complex valued) result for ln(x) when x < 0.0
                                            result.id = MCSymTab.MCExprId.MCScalar;
                                            result.mcScalar = new MCScalar(m.Value + "(" + tempArg + ")",   //  name
                                                                           tempSymTab.funcC1_ptr((Complex)(param1Symtab.mcScalar.d_value)),
                                                                           MCScalar.MCScalarType.INTERMEDIATE);
                                        }   //  end of  if (tempSymTab.isLogFunction() && (param1Symtab.mcScalar.d_value < 0.0))
                                        #endregion
                                        else if (tempSymTab.func1_ptr != null)
                                        {   //  general single function with real parameter
                                            result.id = MCSymTab.MCExprId.MCScalar;
                                            result.mcScalar = new MCScalar(m.Value + "(" + tempArg + ")",   //  name
                                                                           tempSymTab.func1_ptr(param1Symtab.mcScalar.d_value),
                                                                           MCScalar.MCScalarType.INTERMEDIATE);
                                        }   //  end of  else if (tempSymTab.func1_ptr != null)
                                        #region >>>>>>>>>> error rc = [ ERROR_UNKNOWN_METHOD ]
                                        else
                                        {   //  error
                                            errorStr = "Fehler bei Auswertung der Skalarfunktion " + m.Value + "() mit reellem Parameter:\r\n" + limitedOnEPSL(result.name, 64) + "\nrc = [ ERROR_UNKNOWN_METHOD ]";
                                            throw new System.Exception(errorStr);
                                        }
                                        #endregion
                                    }
                                    else
                                    {   //  function with complex parameter
                                        if (tempSymTab.funcC1_ptr != null)
                                        {   //  general single function with complex parameter
                                            result.id = MCSymTab.MCExprId.MCScalar;
                                            result.mcScalar = new MCScalar(m.Value + "(" + tempArg + ")",   //  name
                                                                           tempSymTab.funcC1_ptr(param1Symtab.mcScalar.z_value),
                                                                           MCScalar.MCScalarType.INTERMEDIATE);
                                        }   //  end of  if (tempSymTab.funcC1_ptr != null)
                                        #region >>>>>>>>>> error rc = [ ERROR_UNKNOWN_METHOD ]
                                        else
                                        {   //  error
                                            errorStr = "Fehler bei Auswertung der Skalarfunktion " + m.Value + "() mit komplexem Parameter:\r\n" + limitedOnEPSL(result.name, 64) + "\nrc = [ ERROR_UNKNOWN_METHOD ]";
                                            throw new System.Exception(errorStr);
                                        }
                                        #endregion
                                    }
                                }   //  end of  single function on scalar parameter
                                else if (param1Symtab.isMatrix())
                                {   //  only functions on matrices ...
                                    // rcMat starts as ERROR_UNKNOWN_METHOD, so a matrix argument
                                    // given to a function that has no branch below ends in an
                                    // exception.
                                    MCMat.MCMatError rcMat = MCMat.MCMatError.ERROR_UNKNOWN_METHOD;

                                    #region >>>>>>>>>> function MCInv
                                    if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCInv)
                                    {   //  if singe function on matrix parameter is MCInv
                                        result.id = MCSymTab.MCExprId.MCMatrix;
                                        result.mcMat = new MCMat();
                                        rcMat = MCMat.inverse(param1Symtab.mcMat, result.mcMat,
                                                              options.algInverse,
                                                              options.toleranceForInverseCalculation);
                                    }   //  end of  if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCInv)
                                    #endregion
                                    #region >>>>>>>>>> function MCPseudoInv
                                    else if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCPseudoInv)
                                    {   //  if singe function on matrix parameter is MCPseudoInv
                                        result.id = MCSymTab.MCExprId.MCMatrix;
                                        result.mcMat = new MCMat();
                                        rcMat = MCMat.pseudoInverse(param1Symtab.mcMat, result.mcMat,
                                                                    options.algInverse,
                                                                    options.toleranceForInverseCalculation);
                                    }   //  end of  if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCPseudoInv)
                                    #endregion
                                    #region >>>>>>>>>> function MCLeftInv
                                    else if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCLeftInv)
                                    {   //  if singe function on matrix parameter is MCLeftInv
                                        result.id = MCSymTab.MCExprId.MCMatrix;
                                        result.mcMat = new MCMat();
                                        rcMat = MCMat.leftInverse(param1Symtab.mcMat, result.mcMat,
                                                                  options.algInverse,
                                                                  options.toleranceForInverseCalculation);
                                    }   //  end of  if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCLeftInv)
                                    #endregion
                                    #region >>>>>>>>>> function MCDet
                                    else if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCDet)
                                    {   //  if singe function on matrix parameter is MCDet
                                        result.id = MCSymTab.MCExprId.MCScalar;
                                        result.mcScalar = new MCScalar();
                                        // The determinant is always computed with
                                        // DET_TYPE_SMART_NUMERIC and the tolerance from the
                                        // options.
                                        rcMat = MCMat.determinant(param1Symtab.mcMat, ref result.mcScalar,
                                                                  MCMat.MCMatDetAlg.DET_TYPE_SMART_NUMERIC,
                                                                  options.toleranceForDeterminant);
                                    }   //  end of  if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCDet)
                                    #endregion
                                    #region >>>>>>>>>> function MCTp
                                    else if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCTp)
                                    {   //  if singe function on matrix parameter is MCTp
                                        result.id = MCSymTab.MCExprId.MCMatrix;
                                        result.mcMat = new MCMat();
                                        rcMat = MCMat.transpose(param1Symtab.mcMat, result.mcMat);
                                    }   //  end of  if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCTp)
                                    #endregion
                                    #region >>>>>>>>>> function MCTrace
                                    else if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCTrace)
                                    {   //  if singe function on matrix parameter is MCTrace
                                        result.id = MCSymTab.MCExprId.MCScalar;
                                        result.mcScalar = new MCScalar();
                                        rcMat = MCMat.spur(param1Symtab.mcMat, ref result.mcScalar);
                                    }   //  end of  if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCTrace)
                                    #endregion
                                    #region >>>>>>>>>> function MCLen
                                    else if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCLen)
                                    {   //  if singe function on matrix parameter is MCLen: the length of the 3D-Vector
                                        result.id = MCSymTab.MCExprId.MCScalar;
                                        result.mcScalar = new MCScalar();
                                        rcMat = MCMat.length3D(param1Symtab.mcMat, ref result.mcScalar);
                                    }   //  end of  if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCLen)
                                    #endregion
                                    #region function MCConj
                                    else if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCConj)
                                    {   //  if singe function on matrix parameter is MCConj
                                        result.id = MCSymTab.MCExprId.MCMatrix;
                                        result.mcMat = new MCMat();
                                        rcMat = MCMat.conjugate(param1Symtab.mcMat, result.mcMat);
                                    }   //  end of  if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCConj)
                                    #endregion

                                    #region >>>>>>>>>> process errors
                                    if (rcMat != MCMat.MCMatError.NOERROR)
                                    {   //  error
                                        errorStr = "Fehler bei Auswertung der Matrixfunktion " + m.Value + "():\r\n" + limitedOnEPSL(result.name, 64) + " :\nrc = " + rcMat;
                                        throw new System.Exception(errorStr);
                                    }
                                    #endregion
                                }   //  end of  only functions on matrices
                                else
                                {   //  no scalar - no matrix:
                                    //  do nothing: if both conditions are not complied res_symtab.id will remain on MCSymTab.MCExprId.MCUndef
                                    //  and will cause an error afterwards ...
                                }
                                #endregion
                            }   // end of   else // (tempSymTab.mcTrigFunction != MCSymTab.MCTrigFct.MCValue)
                        }   //  end of  if symbol is predefined function with one parameter
                        break;  //  MCSymTab.MCExprId.MCFct1
                        #endregion

                        #region >>>>>>>>>>>>>>>>>>>>> case. MCFct2:
                        case MCSymTab.MCExprId.MCFct2:
                        // if symbol is predefined function with two parameters					
                        {
                            string secondArg;
                            string tempArg;
                            string param1;

                            tempArg = getFirstAndSecondFctArg(tempSymTab, str.Substring(m.Index + m.Length), out param1, out secondArg);

                            #region >>>>> if symbol is MCDiff
                            if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCDiff)
                            {   //  special case: MCDiff
                                // The variable to differentiate by is found by exact,
                                // case-sensitive name comparison in the symbol list.
                                MCSymTab searchedSymTabForX = mcSymTabList.Find(x => String.Compare(x.name, secondArg) == 0);
                                if (searchedSymTabForX == null)
                                {   //  parameter not found in external list
                                    errorStr = "Parameterfehler in Funktion " + tempSymTab.name + "(,)!\r\nZweiter Parameter [" + secondArg + "] nicht eingetragen (unbekannt)!\r\n" + limitedOnEPSL(str, 64);
                                    throw new System.Exception(errorStr);
                                }
                                else //if (searchedSymTabForX != null)
                                {   //  parameter found -> perform differentiation
                                    if (searchedSymTabForX.isScalar())
                                    {   //  only for scalar parameters (cannot differentiate to any matrix)

                                        #region treat tempVariable as scalar
                                        // During differentiation the symbol's scalar is swapped
                                        // for a value-only copy. Then a symbol that also has a
                                        // function string is not expanded while the derivative is
                                        // evaluated.
                                        MCScalar tempVariable = null;   //  must be MCSclar. pointer for stored variable (e.g. named 'x'), if 'x' exists -> 
                                        if (searchedSymTabForX.isScalar())
                                        {   //  generate an exact copy of searchScalar
                                            tempVariable = new MCScalar(searchedSymTabForX.mcScalar.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                            //  do not copy in terms of ...copyNameFrom(searchScalar.name).copyTypeFrom().copyValueFrom();
                                            //  but copy value only (not the content of searchScalar.functionString) where the variable could be used.
                                            //  e.g.: if called like this: MCDerivativeReturnCode rc = mcExprDer.doSymbolicDerivativateOfFunctionTreatingFctString("Diff(p(x),p)", out resultString);
                                            //  where parameter 'p(x)' is a function then copying 'val=p(x)=3*x^2-c4' would replace all corrsponding variables in this string
                                            //  with tempVariable later... as seen in the conditional expression - but we only want the numeric
                                            //  variant replaced, thus copy numeric value only:
                                            tempVariable.getNumericValueFrom(searchedSymTabForX.mcScalar);
                                            //  finally exchange the original with the variable containing the copied value:
                                            exchangeScalars(searchedSymTabForX.mcScalar, tempVariable);
                                        }   //  end of if (searchedSymTabForX.isScalar())
                                        #endregion
                                        // The try/finally makes sure the swapped scalar is swapped
                                        // back even when the derivative throws. Otherwise the
                                        // symbol table would keep the temporary variable.
                                        try
                                        {
                                            // Simplifying first happens only when the argument
                                            // contains a matrix. Otherwise the raw argument text
                                            // is differentiated.
                                            MCSymTab simplifiedSecondArgSymtab = containsMatrix(param1) ? (new MCExpressionSimplify((MCExpression)(this))).simplify(param1, level + 1) : null;
                                            string derivateFunctionString = (simplifiedSecondArgSymtab == null) ? param1 : simplifiedSecondArgSymtab.simplified_Str;

                                            #region differentiate, when first parameter is a matrix
                                            // The option chooses numeric differentiation here or
                                            // symbolic differentiation followed by evaluation. The
                                            // numeric and symbolic branches also handle matrices
                                            // differently.
                                            if (options.numericDiff_applyNumericIn_eval == MCOptions.MCNumericDecision.NUMERIC_IN_EVAL)
                                            {   //  if derivative shall be evaluated numeric
                                                MCNumericDerivativeParameters numDerPars = new MCNumericDerivativeParameters();
                                                //   1) difference when first argument was a matrix
                                                if (simplifiedSecondArgSymtab != null && simplifiedSecondArgSymtab.isMatrix())
                                                {   //  difference when first argument was a matrix
                                                    #region create Derivative Parameters
                                                    numDerPars.n = 1;
                                                    numDerPars.mcMat = simplifiedSecondArgSymtab.mcMat;        //  only the first matrix will be filled with content !
                                                    numDerPars.mcFct = null;

                                                    // Only slot 0 is set for a first derivative, so n =
                                                    // 1 matches one variable.
                                                    numDerPars.m[0].diffVarScalar = tempVariable;   //  only one variable max !
                                                    numDerPars.m[0].diffVarAbFct = null;

                                                    numDerPars.level = level + 1;
                                                    #endregion

                                                    #region execute Derivative Calculation
                                                    MCDerivative.MCDerivativeReturnCode numDerReturnCode = MCDerivative.MCDerivativeReturnCode.UNDEF;
                                                    MCMat resMat;

                                                    numDerReturnCode = MCDerivative.doNumericDerivativeCalculation(this, numDerPars, out resMat);
                                                    if (numDerReturnCode == MCDerivative.MCDerivativeReturnCode.NO_ERROR)
                                                    {
                                                        result.id = MCSymTab.MCExprId.MCMatrix;
                                                        result.mcMat = resMat;
                                                        result.name = m.Value + "(" + tempArg + ")";
                                                    }   //  end of numDerReturnCode = SUCCESSFUL
                                                    else
                                                    {   //  error
                                                        errorStr = "Exception in numerischer Berechnung des Differentials:\r\n\r\n[rc = " + numDerReturnCode + "]\r\n\r\n[str = " + limitedOnEPSL(str, 64) + "]";
                                                        throw new System.Exception(errorStr);
                                                    }   //  end of numDerReturnCode = ERROR
                                                    #endregion
                                                }   //  end of   if (simplifiedSecondArgSymtab.isMatrix())
                                                else if ((simplifiedSecondArgSymtab == null) || simplifiedSecondArgSymtab.isScalar())
                                                {   //  difference when first argument wasn't a matrix: slightly numerical derivative for scalar-valued function
                                                    #region create Derivative Parameters
                                                    numDerPars.n = 1;
                                                    numDerPars.mcFct = new MCFct("FctToDerive", derivateFunctionString);
                                                    numDerPars.mcMat = null;

                                                    numDerPars.m[0].diffVarScalar = tempVariable;   //  only one variable max !
                                                    numDerPars.m[0].diffVarAbFct = null;

                                                    numDerPars.level = level + 1;
                                                    #endregion

                                                    #region execute Derivative Calculation
                                                    MCDerivative.MCDerivativeReturnCode numDerReturnCode = MCDerivative.MCDerivativeReturnCode.UNDEF;
                                                    MCScalar res;

                                                    numDerReturnCode = MCDerivative.doNumericDerivativeCalculation(this, numDerPars, out res);
                                                    if (numDerReturnCode == MCDerivative.MCDerivativeReturnCode.NO_ERROR)
                                                    {
                                                        result.id = MCSymTab.MCExprId.MCScalar;
                                                        result.mcScalar = res;
                                                        result.name = m.Value + "(" + tempArg + ")";
                                                    }   //  end of numDerReturnCode = SUCCESSFUL
                                                    else
                                                    {   //  error
                                                        errorStr = "Exception in numerischer Berechnung des Differentials:\r\n\r\n[rc = " + numDerReturnCode + "]\r\n\r\n[str = " + limitedOnEPSL(str, 64) + "]";
                                                        throw new System.Exception(errorStr);
                                                    }   //  end of numDerReturnCode = ERROR
                                                    #endregion
                                                }   //  end of  else if ((simplifiedSecondArgSymtab == null) || simplifiedSecondArgSymtab.isScalar())
                                            }
                                            else //if (Options.numericDiff_applyNumericIn_eval == MCOptions.MCNumericDecision.NUMERIC_IN_EVAL)
                                            {   //  if derivative shall be evaluated symbolic
                                                #region derive symbolic formular and proceed evaluation, if result is a string or a matrix
                                                MCExpressionDerivative.MCDerResult mcDerResult;

                                                if ((simplifiedSecondArgSymtab == null) || simplifiedSecondArgSymtab.isScalar())
                                                {   //  scalar derivative
                                                    mcDerResult = (new MCExpressionDerivative((MCExpression)(this))).derive(derivateFunctionString, searchedSymTabForX.name, false, true);
                                                }   //  end of   if ((simplifiedSecondArgSymtab == null) || simplifiedSecondArgSymtab.isScalar())
                                                else if ((simplifiedSecondArgSymtab != null) && simplifiedSecondArgSymtab.isMatrix())
                                                {   //  matrix derivative
                                                    mcDerResult = (new MCExpressionDerivative((MCExpression)(this))).derive(simplifiedSecondArgSymtab.mcMat, searchedSymTabForX.name, false, true);
                                                }   //  end of   else if ((simplifiedSecondArgSymtab != null) && simplifiedSecondArgSymtab.isMatrix())
                                                else
                                                {   //  if no line matches none of conditional statements will be executed
                                                    mcDerResult = new MCExpressionDerivative.MCDerResult();
                                                }

                                                if (mcDerResult.isString())
                                                {   //  derivation process resets string to equal strings
                                                    result.name = m.Value + "(" + tempArg + ")";

                                                    // If the symbolic derivative gives back the same
                                                    // text as the call itself, evaluating it again would
                                                    // recurse without end, so that case is reported as
                                                    // an error instead.
                                                    if (String.Compare(result.name, mcDerResult.str) != 0)
                                                    {   //  derivation was successful, call modified function or statement - because if result 'res' is same to old string then an endless recursive loop (run to death) will happen !
                                                        result = eval(mcDerResult.str, level + 1);
                                                        result.name = m.Value + "(" + tempArg + ")";
                                                    } //  end of if (String.Compare(result.name, res) != 0)
																					 
                                                    else
                                                    {   //  derivation was unsuccessful, no modification - error: not equal
                                                        errorStr = "Parameterfehler in Funktion " + tempSymTab.name + "(,)!\r\n\r\nDer Wert des Differentials kann nicht berechnet werden. Möglicherweise fehlt eine Werte-Vorgabe.\r\n\nEvtl. kann aber das Differential numerisch (einzustellen in den Optionen) berechnet werden.";
                                                        throw new System.Exception(errorStr);
                                                    }
                                                }   //  end of   if (mcDerResult.isString())
                                                else if (mcDerResult.isMatrix())
                                                {   //  derivation of matrix was successful
                                                    result = eval(mcDerResult.mcMat, level + 1);
                                                    result.name = m.Value + "(" + tempArg + ")";
                                                }   //  end of   if (mcDerResult.isMatrix())
                                                else
                                                {   //  error, mcDerResult.id is NULL
                                                    errorStr = "Kein oder falsches Ergebnis der Funktion " + tempSymTab.name + "(,)! - weder Skalar noch Matrix!";
                                                    throw new System.Exception(errorStr);
                                                }
                                                #endregion
                                            }   //  end of   else   //  derivative shall be evaluated symbolic
                                            #endregion
                                        }   //  end of try:
                                        finally
                                        {   //  mandatory: exchange tempVariable back with original name of scalar ...
                                            // The restore is guarded by the same isScalar test as
                                            // the swap, so only a swapped scalar is swapped back.
                                            if (searchedSymTabForX.isScalar())
                                            {   //  finally exchange the original with the variable containing the copied value, no differentiation over matrices yet - sorry !
                                                exchangeScalars(tempVariable, searchedSymTabForX.mcScalar);
                                            }   //  end of searchedSymTabForX.isScalar()
                                        }   //  end of finally.
                                    }   //  end if (searchedSymTabForX.isScalar())
                                    else
                                    {   //  parameter found in external list but not as a scalar
                                        #region error Parameterfehler in Funktion " + tempSymTab.name + "(,...
                                        errorStr = "Parameterfehler in Funktion " + tempSymTab.name + "(,)!\r\nZweiter Parameter [" + secondArg + "] nicht als Skalar eingetragen!\r\n";
                                        if (searchedSymTabForX.id == MCSymTab.MCExprId.MCFctUser)
                                        {
                                            errorStr += "\nDer Parameter bezeichnet eine Funktion. Es können zwar Ableitungen nach abstrakten Funktionen durchgeführt werden, dann hier aber nur symbolisch.\nFür die numerische Berechnung mit einer abstrakten Funktion muss im Dialog \"Operationen->FunktionsOp's->Differenzieren\"ein Wert für die abstrakte Funktion vorgegeben werden ( - was hier nicht möglich ist)!\r\n\r\n";
                                        }


                                        errorStr += limitedOnEPSL(str, 64);
                                        throw new System.Exception(errorStr);
                                        #endregion
                                    } // end of ::: else // (searchedSymTabForX.mcSymType != SMcGLSymType.isScalar)
                                }   //  end of else //  (searchedSymTabForX != null)
                            }   //  end of   if symbol is MCDiff
                            #endregion
                            #region >>>>> if symbol is MCInt
                            else if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCInt)
                            {   //  special case: MCInt
                                MCSymTab searchedSymTabForX = mcSymTabList.Find(x => String.Compare(x.name, secondArg) == 0);
                                if (searchedSymTabForX == null)
                                {   //  parameter not found in external list
                                    errorStr = "Parameterfehler in Funktion " + tempSymTab.name + "(,)!\r\nZweiter Parameter [" + secondArg + "] nicht eingetragen (unbekannt)!\r\n" + limitedOnEPSL(str, 64);
                                    throw new System.Exception(errorStr);
                                }
                                else if (searchedSymTabForX.isScalar() || ((searchedSymTabForX.id == MCSymTab.MCExprId.MCFctUser) && (searchedSymTabForX.mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)))
                                {   //  only for scalar parameters or for a predefinite function parameter - as integrating functions is always possible !
                                    //  performe the integration
                                    result.name = m.Value + "(" + tempArg + ")";

                                    #region get Interval out of parameter parsing (...til [a , c])
                                    // Integrals, products and sums need a bracketed interval [a,b]
                                    // directly after the closing ')'. Its text is added to
                                    // result.name, so the consumed length stays right.
                                    if ((result.name.Length < str.Length) && (str[result.name.Length] == '['))
                                    {
                                        string intervallStr;
                                        string bba;
                                        int intervallIndex;
                                        string bbb;
                                        #region intervallStr = getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.FUNCTION_BORDERS, tempSymTab.name, str.Substring(result.name.Length), out bba, out intervallIndex, out bbb);
                                        intervallStr = getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.FUNCTION_BORDERS, tempSymTab.name, str.Substring(result.name.Length), out bba, out intervallIndex, out bbb);
                                        result.name += "[" + intervallStr + "]";
                                        #endregion

                                        MCSymTab undefinedVariable = eval(bba, level + 1);
                                        MCSymTab otherVariable = eval(bbb, level + 1);

                                        // Both limits must evaluate to real scalars, and only
                                        // their d_value is passed on.
                                        if ((undefinedVariable.isRealScalar() && otherVariable.isRealScalar()))
                                        {
                                            MCIntegrationParameters intPars = new MCIntegrationParameters();
                                            #region first: FIX the name of parameter to integrate for
                                            // The integration variable is chosen before the try
                                            // block. A scalar is swapped for a value-only copy,
                                            // and an abstract user function is turned into a
                                            // scalar for the run.
                                            if (searchedSymTabForX.isScalar())
                                            {
                                                intPars.variable = new MCScalar(searchedSymTabForX.mcScalar.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                                intPars.variable.getNumericValueFrom(searchedSymTabForX.mcScalar);
                                                exchangeScalars(searchedSymTabForX.mcScalar, intPars.variable);
                                            }   //  end of if (searchedSymTabForX.isScalar())
                                            else if (searchedSymTabForX.id == MCSymTab.MCExprId.MCFctUser)
                                            {
                                                #region >>>> perform exchange locally as fct and scalar dont exchange their names but only their values !!!
                                                intPars.variable = new MCScalar(searchedSymTabForX.mcFct.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                                changeFctToScalar(searchedSymTabForX.mcFct, intPars.variable);
                                                #endregion
                                            }   //  end of   else if (searchedSymTabForX.id == MCSymTab.MCExprId.MCFctUser)
                                            #endregion

                                            // The finally block undoes the scalar swap or the
                                            // function-to-scalar change, even when the integration
                                            // fails.
                                            try
                                            {
                                                #region proceed numeric integration
                                                intPars.getNumericsFromOptions(options);
                                                intPars.mcFct = new MCFct("IntegrationFct", param1);
                                                intPars.a = new MCScalar(undefinedVariable.mcScalar.d_value);
                                                intPars.b = new MCScalar(otherVariable.mcScalar.d_value);
                                                intPars.level = level + 1;
                                                MCIntegration.MCIntegrationReturnCode rc = MCIntegration.MCIntegrationReturnCode.UNDEF;
                                                double[][,] allIterationsValues;
                                                MCMat resultingMat;

                                                rc = MCIntegration.doNumericIntegration(this, intPars, out allIterationsValues, out resultingMat);
                                                if (rc == MCIntegration.MCIntegrationReturnCode.NO_ERROR)
                                                {
                                                    // An integral result with a single row is returned
                                                    // as a scalar, taken from m[0,0]. Any larger result
                                                    // is returned as a matrix copy.
                                                    if (resultingMat.rows == 1)
                                                    {
                                                        result.id = MCSymTab.MCExprId.MCScalar;
                                                        result.mcScalar = new MCScalar(resultingMat.m[0, 0]);
                                                    }
                                                    else // (resultingMat.rows > 1)
                                                    {
                                                        result.id = MCSymTab.MCExprId.MCMatrix;
                                                        result.mcMat = new MCMat(resultingMat);
                                                    }
                                                }   //  end of if (rc == SUCCESSFUL)
                                                else
                                                {   //  error
                                                    errorStr = "Numerische Integralberechnung kehrt mit Fehlercode zurück!\r\n\r\n[rc = " + rc + "]";
                                                    throw new System.Exception(errorStr);
                                                }   //  end of else (rc != SUCCESSFUL)
                                                #endregion
                                            }
                                            finally
                                            {   //  mandatory: exchange intPars.variable back with original name of scalar ...
                                                #region restore earlier changes
                                                if (searchedSymTabForX.isScalar())
                                                {   //  finally exchange the original with the variable containing the copied value
                                                    exchangeScalars(intPars.variable, searchedSymTabForX.mcScalar);
                                                }   //  end of  if (searchedSymTabForX.isScalar())
                                                else if (searchedSymTabForX.id == MCSymTab.MCExprId.MCFctUser)
                                                {   //  restore it
                                                    changeBackScalarToFct(intPars.variable, searchedSymTabForX.mcFct);
                                                }   //  end of   else if (searchedSymTabForX.id == MCSymTab.MCExprId.MCFctUser)
                                                #endregion
                                            }   //  end of finally.
                                        }   //  end of if ((undefinedVariable.isRealScalar() && otherVariable.isRealScalar()))
                                        #region >>>>> error MCIntegrationParameter --> Grenze a oder b kein Skalar oder nicht reell!
                                        else
                                        {   //  error
                                            errorStr = "IntegralParameter von " + limitedOnEPSL(result.name, 64) + " vom falschen Typ! - Grenze a oder b kein Skalar oder nicht reell!\r\n" + limitedOnEPSL(str, 64);
                                            throw new System.Exception(errorStr);
                                        }
                                        #endregion
                                    }   //  end of  if ((result.name.Length < str.Length) && (str[result.name.Length] == '['))
                                    #endregion
                                    #region >>>>> error MCIntegrationParameter --> Grenze [a,b] fehlt. falschen Typ!
                                    else
                                    {   //  error no valid index [a,b] found
                                        errorStr = "Für die Berechnung des Integral-Wertes fehlt die Angabe der Grenzen: [" + limitedOnEPSL(result.name, 64) + "] !\r\n";
                                        throw new System.Exception(errorStr);
                                    }
                                    #endregion
                                }   //  end of  only for scalar parameters 
                                else
                                {   //  parameter found in external list but not as a scalar
                                    errorStr = "Parameterfehler in Funktion " + tempSymTab.name + "(,)!\r\nZweiter Parameter [" + secondArg + "] nicht als Skalar eingetragen!\r\n";
                                    errorStr += limitedOnEPSL(str, 64);
                                    throw new System.Exception(errorStr);
                                }
                            }   //  end of  if symbol is MCInt
                            #endregion
                            #region >>>>> if symbol is MCProduct
                            else if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCProduct)
                            {   //  special case: MCProduct
                                MCSymTab searchedSymTabForX = mcSymTabList.Find(x => String.Compare(x.name, secondArg) == 0);
                                if (searchedSymTabForX == null)
                                {   //  parameter not found in external list
                                    errorStr = "Parameterfehler in Funktion " + tempSymTab.name + "(,)!\r\nZweiter Parameter [" + secondArg + "] nicht eingetragen (unbekannt)!\r\n" + limitedOnEPSL(str, 64);
                                    throw new System.Exception(errorStr);
                                }
                                else if (searchedSymTabForX.isScalar())
                                {   //  only for scalar parameters

                                    #region performing a product
                                    result.name = m.Value + "(" + tempArg + ")";

                                    #region get Interval out of parameter parsing (...til [a , c])
                                    if ((result.name.Length < str.Length) && (str[result.name.Length] == '['))
                                    {
                                        string intervallStr;
                                        string bba;
                                        int intervallIndex;
                                        string bbb;
                                        intervallStr = getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.FUNCTION_BORDERS, tempSymTab.name, str.Substring(result.name.Length), out bba, out intervallIndex, out bbb);
                                        result.name += "[" + intervallStr + "]";

                                        MCSymTab k0 = eval(bba, level + 1);
                                        MCSymTab n = eval(bbb, level + 1);

                                        if ((k0.isRealScalar() && n.isRealScalar()))
                                        {
                                            MCProductParameters prodPars = new MCProductParameters();
                                            prodPars.isBestimmt = true;
                                            prodPars.method = MCProductParameters.MCProductMethod.numerisch;

                                            prodPars.getOptionParametersFrom(options);
                                            prodPars.mcFct = new MCFct("ProductFct", param1);
                                            // The running index k is the stored symbol's own
                                            // scalar, not a copy. MCProduct gets the live
                                            // variable.
                                            prodPars.k = searchedSymTabForX.mcScalar;
                                            prodPars.k0 = k0.mcScalar;
                                            prodPars.n = n.mcScalar;
                                            prodPars.level = level + 1;

                                            #region perform Product
                                            MCProduct.MCProductError rc = MCProduct.product(this, prodPars);
                                            if (rc == MCProduct.MCProductError.NO_ERROR)
                                            {   //  numeric product has been performed without error
                                                // NOERROR with a null or non-scalar, non-matrix
                                                // result is still treated as an error.
                                                if (prodPars.result?.isScalar() == true)
                                                {   //  product was scalar
                                                    result.id = MCSymTab.MCExprId.MCScalar;
                                                    result.mcScalar = prodPars.result.mcScalar;
                                                } //  end of if (prodPars.result?.isScalar() == true)
                                                else if (prodPars.result?.isMatrix() == true)
                                                {   //  product was matrix
                                                    result.id = MCSymTab.MCExprId.MCMatrix;
                                                    result.mcMat = prodPars.result.mcMat;
                                                }   //  end of if (prodPars.result?.isMatrix() == true)
                                                else
                                                {   //  error
                                                    #region >>>>> error NOERROR but no result
                                                    errorStr = "Numerische Produkt-Berechnung kehrt ohne Ergebnis zurück!\r\n\n[ " + limitedOnEPSL(result.name, 64) + " ]";
                                                    throw new System.Exception(errorStr);
                                                    #endregion
                                                }   //  end of else
                                            }   //  end of if (rc == NOERROR)
                                            else // (rc != NOERROR)
                                            {   //  error
                                                #region >>>>> error rc = numeric error
                                                errorStr = "Numerische Produkt-Berechnung kehrt mit Fehlercode zurück!\r\n\r\nrc = [" + rc + "]";
                                                throw new System.Exception(errorStr);
                                                #endregion
                                            }   //  end if (rc = numeric error)
                                            #endregion
                                        }   //  end of if ((k0.isRealScalar() && n.isRealScalar()))
                                        #region >>>>> error MCProductParameter --> Grenze oder Wert ungültig (kein Skalar, nicht reell, ...)
                                        else
                                        {   //  error
                                            errorStr = "ProduktParameter von " + limitedOnEPSL(result.name, 64) + " vom falschen Typ! - Obere oder untere Grenze kein Skalar oder nicht reell!\r\n" + limitedOnEPSL(str, 64);
                                            throw new System.Exception(errorStr);
                                        }
                                        #endregion
                                    }   //  end of   if ((result.name.Length < str.Length) && (str[result.name.Length] == '['))
                                    #endregion
                                    #region >>>>> error MCProductParameter --> Grenze z.B. [a,b] fehlt
                                    else
                                    {   //  error no valid index [a,b] found
                                        errorStr = "Für die Berechnung des Produkt-Wertes fehlt die Angabe der Grenzen:\r\n\n[" + limitedOnEPSL(result.name, 64) + "] !\r\n";
                                        throw new System.Exception(errorStr);
                                    }
                                    #endregion

                                    #endregion
                                }   //  end of  if (searchedSymTabForX.isScalar())
                                else
                                {   //  parameter found in external list but not as a scalar
                                    errorStr = "Parameterfehler in Funktion " + tempSymTab.name + "(,)!\r\nZweiter Parameter [" + secondArg + "] nicht als Skalar eingetragen!\r\n";
                                    errorStr += limitedOnEPSL(str, 64);
                                    throw new System.Exception(errorStr);
                                }
                            }   //  end of  if symbol is MCProduct
                            #endregion
                            #region >>>>>>>>>> if symbol is MCSum
                            else if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCSum)
                            {   //  special case: MCSum
                                MCSymTab searchedSymTabForX = mcSymTabList.Find(x => String.Compare(x.name, secondArg) == 0);
                                if (searchedSymTabForX == null)
                                {   //  parameter not found in external list
                                    errorStr = "Parameterfehler in Funktion " + tempSymTab.name + "(,)!\r\nZweiter Parameter [" + secondArg + "] nicht eingetragen (unbekannt)!\r\n" + limitedOnEPSL(str, 64);
                                    throw new System.Exception(errorStr);
                                }
                                else if (searchedSymTabForX.isScalar())
                                {   //  only for scalar parameters
                                    #region performing a summation
                                    result.name = m.Value + "(" + tempArg + ")";

                                    #region get Interval out of parameter parsing (...til [a , c])
                                    if ((result.name.Length < str.Length) && (str[result.name.Length] == '['))
                                    {
                                        string intervallStr;
                                        string bba;
                                        int intervallIndex;
                                        string bbb;
                                        intervallStr = getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.FUNCTION_BORDERS, tempSymTab.name, str.Substring(result.name.Length), out bba, out intervallIndex, out bbb);
                                        result.name += "[" + intervallStr + "]";
                                        MCSymTab k0 = eval(bba, level + 1);
                                        MCSymTab n = eval(bbb, level + 1);

                                        if ((k0.isRealScalar() && n.isRealScalar()))
                                        {
                                            MCSigmaParameters sumPars = new MCSigmaParameters();
                                            sumPars.isBestimmt = true;
                                            sumPars.method = MCSigmaParameters.MCSigmaMethod.numerisch;

                                            sumPars.getOptionParametersFrom(options);
                                            sumPars.mcFct = new MCFct("SumFct", param1);
                                            // As with the product, the summation index is the
                                            // symbol's own scalar, passed on directly.
                                            sumPars.k = searchedSymTabForX.mcScalar;
                                            sumPars.k0 = k0.mcScalar;
                                            sumPars.n = n.mcScalar;
                                            sumPars.level = level + 1;

                                            #region perform Sum
                                            MCSigma.MCSigmaError rc = MCSigma.sigmaSum(this, sumPars);
                                            if (rc == MCSigma.MCSigmaError.NO_ERROR)
                                            {   //  numeric summation has been performed without error
                                                if (sumPars.result?.isScalar() == true)
                                                {   //  sum was scalar
                                                    result.id = MCSymTab.MCExprId.MCScalar;
                                                    result.mcScalar = sumPars.result.mcScalar;
                                                } //  end of if (sumPars.result?.isScalar() == true)
                                                else if (sumPars.result?.isMatrix() == true)
                                                {   //  sum was matrix
                                                    result.id = MCSymTab.MCExprId.MCMatrix;
                                                    result.mcMat = sumPars.result.mcMat;
                                                }   //  end of if (sumPars.result?.isMatrix() == true)
                                                else
                                                {   //  error
                                                    #region >>>>> error NOERROR but no result
                                                    errorStr = "Numerische Summen-Berechnung kehrt ohne Ergebnis zurück!\r\n\n[ " + limitedOnEPSL(result.name, 64) + " ]";
                                                    throw new System.Exception(errorStr);
                                                    #endregion
                                                }   //  end of else
                                            }   //  end of if (rc == NOERROR)
                                            else // (rc != NOERROR)
                                            {   //  error
                                                #region >>>>> error rc = numeric error
                                                errorStr = "Numerische Summen-Berechnung kehrt mit Fehlercode zurück!\r\n\r\nrc = [" + rc + "]";
                                                throw new System.Exception(errorStr);
                                                #endregion
                                            }   //  end if (rc = numeric error)
                                            #endregion
                                        }   //  end of if ((k0.isRealScalar() && n.isRealScalar()))
                                        #region >>>>> error MCSumParameter --> Grenze oder Wert ungültig (kein Skalar, nicht reell, ...)
                                        else
                                        {   //  error
                                            errorStr = "SummenParameter von " + limitedOnEPSL(result.name, 64) + " vom falschen Typ! - Obere oder untere Grenze kein Skalar oder nicht reell!\r\n" + limitedOnEPSL(str, 64);
                                            throw new System.Exception(errorStr);
                                        }
                                        #endregion
                                    }   //  end of   if ((result.name.Length < str.Length) && (str[result.name.Length] == '['))
                                    #endregion
                                    #region >>>>> error MCSumParameter --> Grenze z.B. [a,b] fehlt
                                    else
                                    {   //  error no valid index [a,b] found
                                        errorStr = "Für die Berechnung des Summen-Wertes fehlt die Angabe der Grenzen:\r\n\n[" + limitedOnEPSL(result.name, 64) + "] !\r\n";
                                        throw new System.Exception(errorStr);
                                    }
                                    #endregion

                                    #endregion
                                }   //  end of  if (searchedSymTabForX.isScalar())
                                else
                                {   //  parameter found in external list but not as a scalar
                                    errorStr = "Parameterfehler in Funktion " + tempSymTab.name + "(,)!\r\nZweiter Parameter [" + secondArg + "] nicht als Skalar eingetragen!\r\n";
                                    errorStr += limitedOnEPSL(str, 64);
                                    throw new System.Exception(errorStr);
                                }
                            }   //  end of  if symbol is MCSum
                            #endregion
                            #region >>>>>>>>>> performing a bessel function MCBesselJn, MCBesselIn, MCBesselNn, MCBesselKn
                            else if (tempSymTab.isBesselFunction())
                            {   //  do Bessel functions
                                MCSymTab firstArgSymtab, secondArgSymtab;

                                firstArgSymtab = eval(param1, level + 1);
                                secondArgSymtab = eval(secondArg, level + 1);

                                result.name = m.Value + "(" + tempArg + ")";

                                if (firstArgSymtab.isScalar() && secondArgSymtab.isScalar())
                                {   //  single function on scalar parameter ...
                                    result.id = MCSymTab.MCExprId.MCScalar;
                                    #region check if first arg is real
                                    // The order of a Bessel function must be real. A complex
                                    // argument is handled only by the branches below.
                                    if (!firstArgSymtab.mcScalar.isReal())
                                    {   //  real needed
                                        errorStr = "Die Berechnung der Bessel-Funktion [" + tempSymTab.name + "(,)] ist mit einem nicht-reellen n=[" + limitedOnEPSL(param1, 64) + "] nicht möglich:\r\n[" + limitedOnEPSL(result.name, 64) + "] !\r\n";
                                        throw new System.Exception(errorStr);
                                    }   //  end of   if (!firstArgSymtab.mcScalar.isReal())
                                    #endregion

                                    #region >>>>>>>>>> fct MCBesselJn etc. - both double: val powered by complex value:
                                    // If the second argument is real, the general func2_ptr is
                                    // used. Complex second arguments go to the function-specific
                                    // routines.
                                    if (secondArgSymtab.mcScalar.isReal())
                                    {   //  phi first, d1 second: val powers by complex value
                                        result.mcScalar = new MCScalar(tempSymTab.func2_ptr(firstArgSymtab.mcScalar.d_value, secondArgSymtab.mcScalar.d_value));
                                    }   //  end of  (secondArgSymtab.mcScalar.isReal())
                                    else if ((tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselJn) && secondArgSymtab.mcScalar.isComplex())
                                    {   //  exact calculation (not rough-estimation version as in math.net)
                                        result.mcScalar = new MCScalar(mcBesselJn(firstArgSymtab.mcScalar.d_value, secondArgSymtab.mcScalar.z_value));
                                    }   //  end of   else if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselJn) && secondArgSymtab.mcScalar.isComplex())
                                    else if ((tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselIn) && secondArgSymtab.mcScalar.isComplex())
                                    {   //  exact calculation (not rough-estimation version as in math.net)
                                        result.mcScalar = new MCScalar(mcBesselIn(firstArgSymtab.mcScalar.d_value, secondArgSymtab.mcScalar.z_value));
                                    }   //  end of   else if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselIn) && secondArgSymtab.mcScalar.isComplex())
                                    else if ((tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselNn) && secondArgSymtab.mcScalar.isComplex())
                                    {   //  exact calculation (not rough-estimation version as in math.net)
                                        result.mcScalar = new MCScalar(mcBesselNn(firstArgSymtab.mcScalar.d_value, secondArgSymtab.mcScalar.z_value));
                                    }   //  end of   else if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselNn) && secondArgSymtab.mcScalar.isComplex())
                                    else if ((tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselKn) && secondArgSymtab.mcScalar.isComplex())
                                    {   //  exact calculation (not rough-estimation version as in math.net)
                                        result.mcScalar = new MCScalar(mcBesselKn(firstArgSymtab.mcScalar.d_value, secondArgSymtab.mcScalar.z_value));
                                    }   //  end of   else if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCBesselKn) && secondArgSymtab.mcScalar.isComplex())
                                    #region >>>>> error
                                    else
                                    {   //  convert complex to double is not possible
                                        errorStr = "Die Berechnung der Bessel-Funktion [" + tempSymTab.name + "(,)] ist mit diesen 2 Argumenten nicht möglich:\r\n[" + limitedOnEPSL(result.name, 64) + "] !\r\n";
                                        throw new System.Exception(errorStr);
                                    }   //  end of  else
                                    #endregion


                                    #endregion
                                }   //  end of  single function on scalar parameter
                                #region >>>>>>>>>> function cancellation for Bessels
                                else
                                {   //  no scalar - no matrix:   so cancel because Bessel functions are not defined in times of arrays
                                    errorStr = "Die Berechnung der Bessel-Funktion [" + tempSymTab.name + "(,)] ist mit diesen 2 Argumenten nicht möglich! Beide Parameter müssen Skalare sein!\r\n[" + limitedOnEPSL(result.name, 64) + "] !\r\n";
                                    throw new System.Exception(errorStr);
                                }   //  end of  if (secondArgSymtab.isScalar()) //  if single function on scalar parameter
                                #endregion
                            }   //  end of  if (tempSymTab.isBesselFunction())
                            #endregion
                            else
                            {   //  if symbol not is MCDiff, MCInt, MCProduct, MCSum, Bessel... but a general function
                                MCSymTab param1Symtab;
                                MCSymTab param2Symtab;

                                param1Symtab = eval(param1, level + 1);
                                param2Symtab = eval(secondArg, level + 1);

                                result.name = m.Value + "(" + tempArg + ")";

                                #region >>>>> double-functions on normal arguments
                                if (param1Symtab.isScalar() && param2Symtab.isScalar())
                                {   //  double function on scalar parameters:
                                    result.id = MCSymTab.MCExprId.MCScalar;

                                    #region power function of (first, second) parameter
                                    // pow is handled by MCScalar.pow on the full scalars, so it is
                                    // the only two-argument function that takes mixed real and
                                    // complex arguments without func2_ptr or funcC2_ptr.
                                    if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCpow)
                                    {   //  power fct.
                                        result.mcScalar = MCScalar.pow(param1Symtab.mcScalar, param2Symtab.mcScalar);
                                    }   //  end of  if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCpow)
                                    #endregion
                                    #region >>>>>>>>>> fct with phi as first parameter: real powerd by real
                                    else if ((param1Symtab.mcScalar.valueType == MCScalar.MCScalarValueType.REAL) && (param2Symtab.mcScalar.valueType == MCScalar.MCScalarValueType.REAL))
                                    {   //  all other functions, phi first, phi second: powered by real
                                        result.mcScalar = new MCScalar(tempSymTab.func2_ptr(param1Symtab.mcScalar.d_value, param2Symtab.mcScalar.d_value));
                                    }   //  end of  if ((param1Symtab.mcScalar.valueType == ...REAL) && (param2Symtab.mcScalar.valueType == ...REAL))
                                    #endregion
                                    else if (tempSymTab.funcC2_ptr == null)
                                    {   //  function has no ComplexCapability
                                        errorStr = "Die Berechnung der Funktion [" + tempSymTab.name + "(,)] ist mit komplexen Argumenten nicht möglich:\r\n[" + limitedOnEPSL(result.name, 64) + "] !\r\n";
                                        throw new System.Exception(errorStr);
                                    }   //  end ofelse
                                    #region >>>>>>>>>> fct with phi1 as complex and second as real powered by real
                                    else if ((param1Symtab.mcScalar.valueType == MCScalar.MCScalarValueType.COMPLEX) && (param2Symtab.mcScalar.valueType == MCScalar.MCScalarValueType.REAL))
                                    {   //  phi1 first, phi2 second: powered by real
                                        result.mcScalar = new MCScalar(tempSymTab.funcC2_ptr(param1Symtab.mcScalar.z_value, (Complex)(param2Symtab.mcScalar.d_value)));
                                    }   //  end of  else if ((param1Symtab.mcScalar.valueType == ...COMPLEX) && (param2Symtab.mcScalar.valueType == ...REAL))
                                    #endregion
                                    #region >>>>>>>>>> fct with phi1 as real and second as complex powered by real
                                    else if ((param1Symtab.mcScalar.valueType == MCScalar.MCScalarValueType.REAL) && (param2Symtab.mcScalar.valueType == MCScalar.MCScalarValueType.COMPLEX))
                                    {   //  phi1 first, phi2 second: powered by real
                                        result.mcScalar = new MCScalar(tempSymTab.funcC2_ptr((Complex)(param1Symtab.mcScalar.d_value), param2Symtab.mcScalar.z_value));
                                    }   //  end of  else if ((param1Symtab.mcScalar.valueType == ...REAL) && (param2Symtab.mcScalar.valueType == ...COMPLEX))
                                    #endregion
                                    #region >>>>>>>>>> general case: fct with complex both
                                    else //if ((param1Symtab.mcScalar.valueType == ...COMPLEX) && (param2Symtab.mcScalar.valueType == ...COMPLEX))
                                    {   //  phi1 first, phi2 second: both complex
                                        result.mcScalar = new MCScalar(tempSymTab.funcC2_ptr(param1Symtab.mcScalar.z_value, param2Symtab.mcScalar.z_value));
                                    }   //  end of  else ((param1Symtab.mcScalar.valueType == ...COMPLEX) && (param2Symtab.mcScalar.valueType == ...COMPLEX))
                                    #endregion
                                }   //  end of  if (param1Symtab.isScalar() && param2Symtab.isScalar())
                                else if (param1Symtab.isMatrix() && param2Symtab.isMatrix())
                                {   //  only functions on matrices ...
                                    // rc starts as NOERROR, so a two-matrix function other than
                                    // cross or rightInv leaves result.id as MCUndef, which is
                                    // reported as an unexpected start.
                                    MCMat.MCMatError rc = MCMat.MCMatError.NOERROR;

                                    #region >>>>>>>>>> matrix function cross()
                                    if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCcross)
                                    {   //  if double function on matrix parameter is MCCross
                                        result.id = MCSymTab.MCExprId.MCMatrix;
                                        result.mcMat = new MCMat();
                                        rc = MCMat.crossProduct3D(param1Symtab.mcMat, param2Symtab.mcMat, result.mcMat);
                                    }   //  end of  if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCcross)
                                    #endregion
                                    #region >>>>>>>>>> matrix function rightInv()
                                    else if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCRightInv)
                                    {   //  if double function on matrix parameter is MCRightInv
                                        result.id = MCSymTab.MCExprId.MCMatrix;
                                        result.mcMat = new MCMat();
                                        rc = MCMat.rightInverse(param1Symtab.mcMat, param2Symtab.mcMat, result.mcMat,
                                                                options.algInverse,
                                                                options.toleranceForInverseCalculation);
                                    }   //  end of  if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCRightInv)
                                    #endregion

                                    #region >>>>>>>>>> process errors
                                    if (rc != MCMat.MCMatError.NOERROR)
                                    {   //  error
                                        errorStr = "Fehler bei Auswertung der Matrixfunktion " + m.Value + "(,):\r\n" + result.name + " :\nrc = " + rc;
                                        throw new System.Exception(errorStr);
                                    }
                                    #endregion
                                }   //   if (param1Symtab.isMatrix() && param2Symtab.isMatrix())   // only functions on matrices ...
                                else
                                {   //   param1Symtab.isScalar() XOR param2Symtab.isScalar() ...
                                    #region >>>>>>>>>> error: wrong params
                                    errorStr = "Funktionsparameter in " + m.Value + "(,) vom falschen Typ!\r\n" + limitedOnEPSL(str, 64);
                                    throw new System.Exception(errorStr);
                                    #endregion
                                }
                                #endregion

                            }   // end of   else //  general function
                        }   //  end of if symbol is predefined function with two parameters
                        break;  //  MCSymTab.MCExprId.MCFct2
                        #endregion

                        #region >>>>>>>>>>>>>>>>>>>>> case. MCFct3:
                        case MCSymTab.MCExprId.MCFct3:
                        // if symbol is predefined function with three parameters					
                        {   //  parameters will be parsed in getFirstToThirdFctArg
                            string secondArg, thirdArg;
                            string tempArg;
                            string param1;

                            tempArg = getFirstToThirdFctArg(tempSymTab, str.Substring(m.Index + m.Length), out param1, out secondArg, out thirdArg);

                            #region >>>>> if symbol is MCDiff2
                            if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCDiff2)
                            {   //  special case: MCDiff2
                                MCSymTab searchedSymTabForX, searchedSymTabFory;

                                searchedSymTabForX = mcSymTabList.Find(x => String.Compare(x.name, secondArg) == 0);
                                searchedSymTabFory = mcSymTabList.Find(x => String.Compare(x.name, thirdArg) == 0);

                                if (searchedSymTabForX == null || searchedSymTabFory == null)
                                {   //  parameter not found in external list
                                    errorStr = "Parameterfehler in Funktion " + tempSymTab.name + "(,)!\r\nZweiter oder dritter Parameter, [" + secondArg + "] oder [" + thirdArg + "], nicht eingetragen (unbekannt)!\r\n" + limitedOnEPSL(str, 64);
                                    throw new System.Exception(errorStr);
                                }
                                else //if ((searchedSymTabForX != null) && (searchedSymTabFory != null))
                                {   //  parameter found -> perform second differentiation
                                    if ((searchedSymTabForX.isScalar()) && (searchedSymTabFory.isScalar()))
                                    {   //  only for scalar parameters
                                        #region treat tempVariable as scalar
                                        MCScalar tempVariableX = null;   //  must be MCSclar. pointer for stored variable (e.g. named 'x'), if 'x' exists -> 
                                        MCScalar tempVariableY = null;   //  must be MCSclar. pointer for stored variable (e.g. named 'y'), if 'y' exists -> 
                                        if (searchedSymTabForX.isScalar())
                                        {   //  generate an exact copy of searchScalar
                                            tempVariableX = new MCScalar(searchedSymTabForX.mcScalar.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                            //  do not copy in terms of ...copyNameFrom(searchScalar.name).copyTypeFrom().copyValueFrom();
                                            //  but copy value only (not the content of searchScalar.functionString) where the variable could be used.
                                            //  e.g.: if called like this: MCDerivativeReturnCode rc = mcExprDer.doSymbolicDerivativateOfFunctionTreatingFctString("Diff(p(x),p)", out resultString);
                                            //  where parameter 'p(x)' is a function then copying 'val=p(x)=3*x^2-c4' would replace all corrsponding variables in this string
                                            //  with tempVariable later... as seen in the conditional expression - but we only want the numeric
                                            //  variant replaced, thus copy numeric value only:
                                            tempVariableX.getNumericValueFrom(searchedSymTabForX.mcScalar);
                                            //  finally exchange the original with the variable containing the copied value:
                                            exchangeScalars(searchedSymTabForX.mcScalar, tempVariableX);
                                        }   //  end of if (searchedSymTabForX.isScalar())
                                        if (searchedSymTabFory.isScalar())
                                        {   //  generate an exact copy of searchScalar
                                            // If both variables of Diff2 have the same name, one
                                            // temporary scalar serves both, so the symbol is
                                            // swapped only once.
                                            if (String.Compare(searchedSymTabFory.mcScalar.name, searchedSymTabForX.mcScalar.name) == 0)
                                            {
                                                tempVariableY = tempVariableX;
                                            }   //  end of   if (String.Compare(searchedSymTabFory.mcScalar.name, searchedSymTabForX.mcScalar.name) == 0)
                                            else
                                            {
                                                tempVariableY = new MCScalar(searchedSymTabFory.mcScalar.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                                //  do not copy in terms of ...copyNameFrom(searchScalar.name).copyTypeFrom().copyValueFrom();
                                                //  but copy value only (not the content of searchScalar.functionString) where the variable could be used.
                                                //  e.g.: if called like this: MCDerivativeReturnCode rc = mcExprDer.doSymbolicDerivativateOfFunctionTreatingFctString("Diff(p(x),p)", out resultString);
                                                //  where parameter 'p(x)' is a function then copying 'val=p(x)=3*x^2-c4' would replace all corrsponding variables in this string
                                                //  with tempVariable later... as seen in the conditional expression - but we only want the numeric
                                                //  variant replaced, thus copy numeric value only:
                                                tempVariableY.getNumericValueFrom(searchedSymTabFory.mcScalar);
                                                //  finally exchange the original with the variable containing the copied value:
                                                exchangeScalars(searchedSymTabFory.mcScalar, tempVariableY);
                                            }
                                        }   //  end of if (searchedSymTabFory.isScalar())
                                        #endregion
                                        try
                                        {
                                            MCSymTab simplifiedFirstArgSymtab = containsMatrix(param1) ? (new MCExpressionSimplify((MCExpression)(this))).simplify(param1, level + 1) : null;
                                            string derivateFunctionString = (simplifiedFirstArgSymtab == null) ? param1 : simplifiedFirstArgSymtab.simplified_Str;

                                            #region differentiate, when first parameter is a matrix
                                            if (options.numericDiff_applyNumericIn_eval == MCOptions.MCNumericDecision.NUMERIC_IN_EVAL)
                                            {   //  if derivative shall be evaluated numeric
                                                MCNumericDerivativeParameters numDerPars = new MCNumericDerivativeParameters();
                                                //   1) difference when firstArg was a matrix
                                                if (simplifiedFirstArgSymtab != null && simplifiedFirstArgSymtab.isMatrix())
                                                {   //  second differentiation, difference when firstArg was a matrix
                                                    #region create Derivative Parameters
                                                    // A second derivative uses two variable slots, m[0]
                                                    // and m[1], which may hold the same scalar.
                                                    numDerPars.n = 2;
                                                    numDerPars.mcMat = simplifiedFirstArgSymtab.mcMat;        //  only the first matrix will be filled with content !
                                                    numDerPars.mcFct = null;

                                                    numDerPars.m[0].diffVarScalar = tempVariableX;   //  only one variable max !
                                                    numDerPars.m[0].diffVarAbFct = null;

                                                    numDerPars.m[1].diffVarScalar = tempVariableY;   //  only one variable max !
                                                    numDerPars.m[1].diffVarAbFct = null;

                                                    numDerPars.level = level + 1;
                                                    #endregion

                                                    #region execute Derivative Calculation
                                                    MCDerivative.MCDerivativeReturnCode numDerReturnCode = MCDerivative.MCDerivativeReturnCode.UNDEF;
                                                    MCMat resMat;

                                                    numDerReturnCode = MCDerivative.doNumericDerivativeCalculation(this, numDerPars, out resMat);
                                                    if (numDerReturnCode == MCDerivative.MCDerivativeReturnCode.NO_ERROR)
                                                    {
                                                        result.id = MCSymTab.MCExprId.MCMatrix;
                                                        result.mcMat = resMat;
                                                        result.name = m.Value + "(" + tempArg + ")";
                                                    }   //  end of numDerReturnCode = SUCCESSFUL
                                                    else
                                                    {   //  error
                                                        errorStr = "Exception in numerischer Berechnung des Differentials:\r\n\r\n[rc = " + numDerReturnCode + "]\r\n\r\n[str = " + limitedOnEPSL(str, 64) + "]";
                                                        throw new System.Exception(errorStr);
                                                    }   //  end of numDerReturnCode = ERROR
                                                    #endregion
                                                }   //  end of   if (simplifiedFirstArgSymtab.isMatrix())
                                                else if ((simplifiedFirstArgSymtab == null) || simplifiedFirstArgSymtab.isScalar())
                                                {   //  difference when firstArg wasn't a matrix: slightly numerical second derivative for scalar-valued function
                                                    #region create Derivative Parameters
                                                    numDerPars.n = 2;
                                                    numDerPars.mcFct = new MCFct("FctToDerive", derivateFunctionString);

                                                    numDerPars.m[0].diffVarScalar = tempVariableX;   //  only one variable max !
                                                    numDerPars.m[0].diffVarAbFct = null;

                                                    numDerPars.m[1].diffVarScalar = tempVariableY;   //  only one variable max !
                                                    numDerPars.m[1].diffVarAbFct = null;

                                                    numDerPars.level = level + 1;
                                                    #endregion

                                                    #region execute Derivative Calculation
                                                    MCDerivative.MCDerivativeReturnCode numDerReturnCode = MCDerivative.MCDerivativeReturnCode.UNDEF;
                                                    MCScalar res;

                                                    numDerReturnCode = MCDerivative.doNumericDerivativeCalculation(this, numDerPars, out res);
                                                    if (numDerReturnCode == MCDerivative.MCDerivativeReturnCode.NO_ERROR)
                                                    {
                                                        result.id = MCSymTab.MCExprId.MCScalar;
                                                        result.mcScalar = res;
                                                        result.name = m.Value + "(" + tempArg + ")";
                                                    }   //  end of numDerReturnCode = SUCCESSFUL
                                                    else
                                                    {   //  error
                                                        errorStr = "Exception in numerischer Berechnung des Differentials:\r\n\r\n[rc = " + numDerReturnCode + "]\r\n\r\n[str = " + limitedOnEPSL(str, 64) + "]";
                                                        throw new System.Exception(errorStr);
                                                    }   //  end of numDerReturnCode = ERROR
                                                    #endregion
                                                }   //  end of  else if ((simplifiedFirstArgSymtab == null) || simplifiedFirstArgSymtab.isScalar())
                                            }
                                            else //if (Options.numericDiff_applyNumericIn_eval == MCOptions.MCNumericDecision.NUMERIC_IN_EVAL)
                                            {   //  if derivative shall be evaluated symbolic
                                                #region derive symbolic formular and proceed evaluation, if result is a string or a matrix
                                                MCExpressionDerivative.MCDerResult mcDerResult;

                                                if ((simplifiedFirstArgSymtab == null) || simplifiedFirstArgSymtab.isScalar())
                                                {   //  scalar derivative
                                                    mcDerResult = (new MCExpressionDerivative((MCExpression)(this))).deriveTwice(derivateFunctionString, searchedSymTabForX.name, searchedSymTabFory.name, true, true);
                                                }   //  end of   if ((simplifiedFirstArgSymtab == null) || simplifiedFirstArgSymtab.isScalar())
                                                else if ((simplifiedFirstArgSymtab != null) && simplifiedFirstArgSymtab.isMatrix())
                                                {   //  matrix derivative
                                                    mcDerResult = (new MCExpressionDerivative((MCExpression)(this))).deriveTwice(simplifiedFirstArgSymtab.mcMat, searchedSymTabForX.name, searchedSymTabFory.name, true, true);
                                                }   //  end of   else if ((simplifiedFirstArgSymtab != null) && simplifiedFirstArgSymtab.isMatrix())
                                                else
                                                {   //  if no line matches none of conditional statements will be executed
                                                    mcDerResult = new MCExpressionDerivative.MCDerResult();
                                                }

                                                if (mcDerResult.isString())
                                                {   //  derivation process resets string to equal strings
                                                    result.name = m.Value + "(" + tempArg + ")";

                                                    if (String.Compare(result.name, mcDerResult.str) != 0)
                                                    {   //  derivation was successful, call modified function or statement - because if result 'res' is same to old string then an endless recursive loop (run to death) will happen !
                                                        result = eval(mcDerResult.str, level + 1);
                                                        result.name = m.Value + "(" + tempArg + ")";
                                                    } //  end of if (String.Compare(result.name, res) != 0)
                                                    else
                                                    {   //  derivation was unsuccessful, no modification - error: not equal
                                                        errorStr = "Parameterfehler in Funktion " + tempSymTab.name + "(,)!\r\n\r\nDer Wert des Differentials kann nicht berechnet werden. Möglicherweise fehlt eine Werte-Vorgabe.\r\n\nEvtl. kann aber das Differential symbolisch berechnet werden.";
                                                        throw new System.Exception(errorStr);
                                                    }
                                                }   //  end of   if (mcDerResult.isString())
                                                else if (mcDerResult.isMatrix())
                                                {   //  derivation of matrix was successful
                                                    result = eval(mcDerResult.mcMat, level + 1);
                                                    result.name = m.Value + "(" + tempArg + ")";
                                                }   //  end of   if (mcDerResult.isMatrix())
                                                else
                                                {   //  error, mcDerResult.id is NULL
                                                    errorStr = "Kein oder falsches Ergebnis der Funktion " + tempSymTab.name + "(,,)! - weder Skalar noch Matrix!";
                                                    throw new System.Exception(errorStr);
                                                }
                                                #endregion
                                            }   //  end of   else   //  derivative shall be evaluated symbolic
                                            #endregion
                                        }   //  end of try:
                                        finally
                                        {   //  mandatory: exchange tempVariable back with original name of scalar ...
                                            // The y-variable is swapped back only when it was
                                            // swapped separately, that is when its name differs
                                            // from x. Restoring it twice would undo the x restore.
                                            if ((searchedSymTabFory.isScalar()) && (String.Compare(searchedSymTabFory.mcScalar.name, searchedSymTabForX.mcScalar.name) != 0))
                                            {   //  finally exchange the original with the variable containing the copied value, only if symbol was changed to new tempVariable (if 'x' and 'y' == 'x' dont exchange !)
                                                exchangeScalars(tempVariableY, searchedSymTabFory.mcScalar);
                                            }   //  end of   if ((searchedSymTabFory.isScalar()) && (String.Compare(searchedSymTabFory.mcScalar.name, searchedSymTabForX.mcScalar.name) != 0))
                                            // x is restored after y, which reverses the order in
                                            // which they were swapped.
                                            if (searchedSymTabForX.isScalar())
                                            {   //  finally exchange the original with the variable containing the copied value, no differentiation over matrices yet - sorry !
                                                exchangeScalars(tempVariableX, searchedSymTabForX.mcScalar);
                                            }   //  end of searchedSymTabForX.isScalar()
                                        }   //  end of finally.
                                    }   //  end if ((searchedSymTabForX.isScalar()) && (searchedSymTabFory.isScalar()))
                                    else
                                    {   //  parameter found in external list but not as a scalar
                                        #region error Parameterfehler in Funktion " + tempSymTab.name + "(,...
                                        errorStr = "Parameterfehler in Funktion " + tempSymTab.name + "(,)!\r\n\r\nZweiter Parameter [" + secondArg + "] oder dritter Parameter [" + thirdArg + "] nicht als Skalar eingetragen!\r\nEs können Ableitungen nur nach abstrakten Funktionen und dann auch nur symbolisch durchgeführt werden.\r\n" + limitedOnEPSL(str, 64);
                                        throw new System.Exception(errorStr);
                                        #endregion
                                    } // end of ::: else // ((searchedSymTabForX.mcSymType != SMcGLSymType.isScalar) || (searchedSymTabFory.mcSymType != SMcGLSymType.isScalar))
                                }   //  end of else //  (searchedSymTabForX != null) && (searchedSymTabFory != null)
                            }   //  end of   if symbol is MCDiff2
                            #endregion
                            #region >>>>> if symbol is MCDiffn
                            else if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCDiffN)
                            {   //  special case: MCDiffn
                                MCSymTab searchedSymTabForX = mcSymTabList.Find(x => String.Compare(x.name, secondArg) == 0);
                                if (searchedSymTabForX == null)
                                {   //  parameter not found in external list
                                    errorStr = "Parameterfehler in Funktion " + tempSymTab.name + "(,)!\r\nZweiter Parameter [" + secondArg + "] nicht eingetragen (unbekannt)!\r\n" + limitedOnEPSL(str, 64);
                                    throw new System.Exception(errorStr);
                                }

                                // The order is checked before any variable is swapped, so an
                                // invalid order leaves the symbol table unchanged.
                                MCSymTab typeChecker = eval(thirdArg, level + 1);
                                // The order of DiffN must be a real whole number of 0 or more. It
                                // is later cast to int.
                                if (!(typeChecker.isRealScalar() && MCScalar.isGanzZahl(typeChecker.mcScalar.d_value) && (typeChecker.mcScalar.d_value >= 0)))
                                {   //  not a valid integer that is able to be a derivative order
                                    errorStr = "3. Parameter in " + m.Value + "(,,) vom falschen Typ! - keine positive ganze Zahl, die eine Ableitungsordnung darstellen könnte!\r\n" + limitedOnEPSL(str, 64);
                                    throw new System.Exception(errorStr);
                                }

                                if (searchedSymTabForX.isScalar())
                                {   //  parameter found -> perform n-th differentiation
                                    #region treat tempVariable as scalar
                                    MCScalar tempVariable = null;   //  must be MCSclar. pointer for stored variable (e.g. named 'x'), if 'x' exists -> 
                                    if (searchedSymTabForX.isScalar())
                                    {   //  generate an exact copy of searchScalar
                                        tempVariable = new MCScalar(searchedSymTabForX.mcScalar.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                        //  do not copy in terms of ...copyNameFrom(searchScalar.name).copyTypeFrom().copyValueFrom();
                                        //  but copy value only (not the content of searchScalar.functionString) where the variable could be used.
                                        //  e.g.: if called like this: MCDerivativeReturnCode rc = mcExprDer.doSymbolicDerivativateOfFunctionTreatingFctString("Diff(p(x),p)", out resultString);
                                        //  where parameter 'p(x)' is a function then copying 'val=p(x)=3*x^2-c4' would replace all corrsponding variables in this string
                                        //  with tempVariable later... as seen in the conditional expression - but we only want the numeric
                                        //  variant replaced, thus copy numeric value only:
                                        tempVariable.getNumericValueFrom(searchedSymTabForX.mcScalar);
                                        //  finally exchange the original with the variable containing the copied value:
                                        exchangeScalars(searchedSymTabForX.mcScalar, tempVariable);
                                    }   //  end of if (searchedSymTabForX.isScalar())
                                    #endregion
                                    try
                                    {
                                        MCSymTab simplifiedFirstArgSymtab = containsMatrix(param1) ? (new MCExpressionSimplify((MCExpression)(this))).simplify(param1, level + 1) : null;
                                        string derivateFunctionString = (simplifiedFirstArgSymtab == null) ? param1 : simplifiedFirstArgSymtab.simplified_Str;

                                        #region differentiate, when first parameter is a matrix
                                        if (options.numericDiff_applyNumericIn_eval == MCOptions.MCNumericDecision.NUMERIC_IN_EVAL)
                                        {   //  if derivative shall be evaluated numeric
                                            MCNumericDerivativeParameters numDerPars = new MCNumericDerivativeParameters();
                                            //   1) difference when firstArg was a matrix
                                            if (simplifiedFirstArgSymtab != null && simplifiedFirstArgSymtab.isMatrix())
                                            {   //  difference when firstArg was a matrix
                                                #region create Derivative Parameters
                                                numDerPars.n = (int)(typeChecker.mcScalar.d_value);
                                                numDerPars.mcMat = simplifiedFirstArgSymtab.mcMat;        //  only the first matrix will be filled with content !
                                                numDerPars.mcFct = null;

                                                numDerPars.m[0].diffVarScalar = tempVariable;   //  only one variable max !
                                                numDerPars.m[0].diffVarAbFct = null;

                                                numDerPars.m[1].diffVarScalar = null;   //  no second variable
                                                numDerPars.m[1].diffVarAbFct = null;

                                                numDerPars.level = level + 1;
                                                #endregion

                                                #region execute Derivative Calculation
                                                MCDerivative.MCDerivativeReturnCode numDerReturnCode = MCDerivative.MCDerivativeReturnCode.UNDEF;
                                                MCMat resMat;

                                                numDerReturnCode = MCDerivative.doNumericDerivativeCalculation(this, numDerPars, out resMat);
                                                if (numDerReturnCode == MCDerivative.MCDerivativeReturnCode.NO_ERROR)
                                                {
                                                    result.id = MCSymTab.MCExprId.MCMatrix;
                                                    result.mcMat = resMat;
                                                    result.name = m.Value + "(" + tempArg + ")";
                                                }   //  end of numDerReturnCode = SUCCESSFUL
                                                else
                                                {   //  error
                                                    errorStr = "Exception in numerischer Berechnung des Differentials:\r\n\r\n[rc = " + numDerReturnCode + "]\r\n\r\n[str = " + limitedOnEPSL(str, 64) + "]";
                                                    throw new System.Exception(errorStr);
                                                }   //  end of numDerReturnCode = ERROR
                                                #endregion
                                            }   //  end of   if (simplifiedFirstArgSymtab.isMatrix())
                                            else if ((simplifiedFirstArgSymtab == null) || simplifiedFirstArgSymtab.isScalar())
                                            {   //  difference when firstArg wasn't a matrix: slightly numerical n-th derivative for scalar-valued function
                                                #region create Derivative Parameters
                                                numDerPars.n = (int)(typeChecker.mcScalar.d_value);
                                                numDerPars.mcFct = new MCFct("FctToDerive", derivateFunctionString);

                                                numDerPars.m[0].diffVarScalar = tempVariable;   //  only one variable max !
                                                numDerPars.m[0].diffVarAbFct = null;

                                                numDerPars.m[1].diffVarScalar = null;   //  no second variable
                                                numDerPars.m[1].diffVarAbFct = null;

                                                numDerPars.level = level + 1;
                                                #endregion

                                                #region execute Derivative Calculation
                                                MCDerivative.MCDerivativeReturnCode numDerReturnCode = MCDerivative.MCDerivativeReturnCode.UNDEF;
                                                MCScalar res;

                                                numDerReturnCode = MCDerivative.doNumericDerivativeCalculation(this, numDerPars, out res);
                                                if (numDerReturnCode == MCDerivative.MCDerivativeReturnCode.NO_ERROR)
                                                {
                                                    result.id = MCSymTab.MCExprId.MCScalar;
                                                    result.mcScalar = res;
                                                    result.name = m.Value + "(" + tempArg + ")";
                                                }   //  end of numDerReturnCode = SUCCESSFUL
                                                else
                                                {   //  error
                                                    errorStr = "Exception in numerischer Berechnung des Differentials:\r\n\r\n[rc = " + numDerReturnCode + "]\r\n\r\n[str = " + limitedOnEPSL(str, 64) + "]";
                                                    throw new System.Exception(errorStr);
                                                }   //  end of numDerReturnCode = ERROR
                                                #endregion
                                            }   //  end of  else if ((simplifiedFirstArgSymtab == null) || simplifiedFirstArgSymtab.isScalar())
                                        }
                                        else //if (Options.numericDiff_applyNumericIn_eval == MCOptions.MCNumericDecision.NUMERIC_IN_EVAL)
                                        {   //  if derivative shall be evaluated symbolic
                                            #region derive symbolic formular and proceed evaluation, if result is a string or a matrix
                                            MCExpressionDerivative.MCDerResult mcDerResult;

                                            if ((simplifiedFirstArgSymtab == null) || simplifiedFirstArgSymtab.isScalar())
                                            {   //  scalar derivative
                                                mcDerResult = (new MCExpressionDerivative((MCExpression)(this))).deriveN(derivateFunctionString, searchedSymTabForX.name, (int)(typeChecker.mcScalar.d_value), true, true);
                                            }   //  end of   if ((simplifiedFirstArgSymtab == null) || simplifiedFirstArgSymtab.isScalar())
                                            else if ((simplifiedFirstArgSymtab != null) && simplifiedFirstArgSymtab.isMatrix())
                                            {   //  matrix derivative
                                                mcDerResult = (new MCExpressionDerivative((MCExpression)(this))).deriveN(simplifiedFirstArgSymtab.mcMat, searchedSymTabForX.name, (int)(typeChecker.mcScalar.d_value), true, true);
                                            }   //  end of   else if ((simplifiedFirstArgSymtab != null) && simplifiedFirstArgSymtab.isMatrix())
                                            else
                                            {   //  if no line matches none of conditional statements will be executed
                                                mcDerResult = new MCExpressionDerivative.MCDerResult();
                                            }

                                            if (mcDerResult.isString())
                                            {   //  derivation process resets string to equal strings
                                                result.name = m.Value + "(" + tempArg + ")";

                                                if (String.Compare(result.name, mcDerResult.str) != 0)
                                                {   //  derivation was successful, call modified function or statement - because if result 'res' is same to old string then an endless recursive loop (run to death) will happen !
                                                    result = eval(mcDerResult.str, level + 1);
                                                    result.name = m.Value + "(" + tempArg + ")";
                                                } //  end of if (String.Compare(result.name, res) != 0)
                                                else
                                                {   //  derivation was unsuccessful, no modification - error: not equal
                                                    errorStr = "Parameterfehler in Funktion " + tempSymTab.name + "(,)!\r\n\r\nDer Wert des Differentials kann nicht berechnet werden. Möglicherweise fehlt eine Werte-Vorgabe.\r\n\nEvtl. kann aber das Differential symbolisch berechnet werden.";
                                                    throw new System.Exception(errorStr);
                                                }
                                            }   //  end of   if (mcDerResult.isString())
                                            else if (mcDerResult.isMatrix())
                                            {   //  derivation of matrix was successful
                                                result = eval(mcDerResult.mcMat, level + 1);
                                                result.name = m.Value + "(" + tempArg + ")";
                                            }   //  end of   if (mcDerResult.isMatrix())
                                            else
                                            {   //  error, mcDerResult.id is NULL
                                                errorStr = "Kein oder falsches Ergebnis der Funktion " + tempSymTab.name + "(,,)! - weder Skalar noch Matrix!";
                                                throw new System.Exception(errorStr);
                                            }
                                            #endregion
                                        }   //  end of   else   //  derivative shall be evaluated symbolic
                                        #endregion
                                    }   //  end of try:
                                    finally
                                    {   //  mandatory: exchange tempVariable back with original name of scalar ...
                                        if (searchedSymTabForX.isScalar())
                                        {   //  finally exchange the original with the variable containing the copied value, no differentiation over matrices yet - sorry !
                                            exchangeScalars(tempVariable, searchedSymTabForX.mcScalar);
                                        }   //  end of searchedSymTabForX.isScalar()
                                    }   //  end of finally.
                                }   //  end of   if ((searchedSymTabForX.isScalar())...
                                else
                                {   //  parameter found in external list but not as a scalar
                                    #region error Parameterfehler in Funktion " + tempSymTab.name + "(,...
                                    errorStr = "Parameterfehler in Funktion " + tempSymTab.name + "(,)!\r\n\r\nZweiter Parameter [" + secondArg + "] nicht als Skalar eingetragen!\r\n" + limitedOnEPSL(str, 64);
                                    throw new System.Exception(errorStr);
                                    #endregion
                                } // end of ::: else // (searchedSymTabForX.mcScalar.valueType != SMcGLSymType.isScalar)
                            }   //  end of   if symbol is MCDiffn
                            #endregion
                            #region >>>>> if symbol is MCDirac
                            else if (tempSymTab.mcTrigFunction == MCSymTab.MCTrigFct.MCDirac)
                            {   //  special case: MCDirac
                                MCSymTab number = eval(param1, level + 1);
                                MCSymTab center = eval(secondArg, level + 1);
                                MCSymTab epsilon = eval(thirdArg, level + 1);

                                result.name = m.Value + "(" + tempArg + ")";

                                // All three Dirac arguments must be real scalars, and the error
                                // message shows each one, or "kein Skalar".
                                if (number.isRealScalar() && center.isRealScalar() && epsilon.isRealScalar())
                                {
                                    result.id = MCSymTab.MCExprId.MCScalar;
                                    result.mcScalar = new MCScalar(m.Value + "(" + tempArg + ")",   //  name
                                                                   mcDirac(number.mcScalar.d_value, center.mcScalar.d_value, epsilon.mcScalar.d_value),
                                                                   MCScalar.MCScalarType.INTERMEDIATE);
                                }   //  end of   if (number.isRealScalar() && center.isRealScalar() && epsilon.isRealScalar())
                                else
                                {   //  error
                                    errorStr = "Mindestens ein Parameter der Dirac-Funktion ist kein reeller Skalar!\r\n\nfirst:\t[" + ((number.isScalar() == false) ? "kein Skalar" : number.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false)) + "]\r\nsecond:\t[" +  ((center.isScalar() == false) ? "kein Skalar" : center.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false)) + "]\r\nthird:\t[" +  ((epsilon.isScalar() == false) ? "kein Skalar" : epsilon.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false)) + "]";
                                    throw new System.Exception(errorStr);
                                }   //  end of   else
                            }   //  end of  if symbol is MCDirac
                            #endregion
                        }   //  end of if symbol is MCFct3
                        break;  //  MCSymTab.MCExprId.MCFct3
                        #endregion

                        #region >>>>>>>>>>>>>>>>>>>>> case. MCMat:
                        case MCSymTab.MCExprId.MCMatrix:
                        {
                            result.id = MCSymTab.MCExprId.MCMatrix;
                            // A stored matrix is copied before its cells are evaluated, so the
                            // formulas stored in the symbol table stay unchanged.
                            result.mcMat = tempSymTab.mcMat.getCopy();

                            MCMat.MCMatError rc = MCMatSymbolic.evalMat(this, result.mcMat, level + 1);
                            if (rc != MCMat.MCMatError.NOERROR)
                            {   //  error at least on cell of matrix
                                errorStr = "Ein Wert oder mehrere Werte der Matrix [" + m.Value + "] kann nicht berechnet werden!\r\n\r\n[" + limitedOnEPSL(str, 64) + "]";
                                throw new System.Exception(errorStr);
                            }   //  end of error

                            result.name = m.Value;
                        }   //  end of MCExprId.MCMatrix  --> symbol tempSymTab is known as a matrix
                        break;	//  MCExprId.MCMatrix
                        #endregion

                        #region >>>>>>>>>>>>>>>>>>>>> case. MCFctUser:
                        case MCSymTab.MCExprId.MCFctUser:
                            // An abstract user function has no value to evaluate, so only a
                            // symbolic calculation can use it.
                            if (tempSymTab.mcFct.mcFctAbstract == MCFct.MCFctAbstract.IS_ABSTRACT)
                            {
                                errorStr = "Wert der abstrakten Funktion [" + m.Value + "] kann nicht ermittelt werden!\r\n\r\nEvtl. schafft eine symbolische Berechnung Abhilfe!\r\n\r\n[" + limitedOnEPSL(str, 64) + "]";
                                throw new System.Exception(errorStr);
                            }
                            else
                            {   //  default if not abstract
                                // A user function is evaluated by recursing into its formula
                                // string at level + 1.
                                result = eval(tempSymTab.mcFct, level + 1);
                                result.name = m.Value;
                            }
                            break;  //  MCSymTab.MCExprId.MCFctUser
                        #endregion

                        #region >>>>>>>>>>>>>>>>>>>>> default:
                        default:
                            errorStr = "unbekannter Fall aufgetreten (id=[" + tempSymTab.id + "])!\r\n[" + limitedOnEPSL(str, 64) + "]";
                            throw new System.Exception(errorStr);
                            #endregion
                    }   //  end of switch
                }   //  end of if symbol has been found in external symbol list
                else
                {   //  symbol is undefined
                    errorStr = "Unbekanntes Symbol!:   " + m.Value;
                    throw new System.Exception(errorStr);
                }
                #endregion
            }   //  end of if (m.Success && (m.Index == 0))
            #region determine if first character is "+" or "-" - or if first character is "("
            else if ((str[0] == '+') || (str[0] == '-') || (str[0] == '('))
            {
                MCSymTab newSymTab;

                // Only the first partial expression is consumed here. The operators that follow
                // are handled by the loop further down.
                string partialExpression = determineNextPartialExpression(str);
                if (partialExpression == null)
                {
                    errorStr = "nicht vollendeter Ausdruck in Formel! --> [" + limitedOnEPSL(str, 64) + "]";
                    throw new System.Exception(errorStr);
                }
                result.name = partialExpression;

                if ((str[0] == '+') || (str[0] == '-'))
                {   //  
                    string newExp;
                    // isNegative folds the leading signs into the remainder, newExp. Only the
                    // negative case applies a negation afterwards.
                    if (!isNegative(partialExpression, out newExp))
                    {   //  order: 1234 => +(+1234) or 1234 => +(1234)
                        newSymTab = eval(newExp, level + 1);
                        if (newSymTab.isScalar())
                        {
                            result.id = MCSymTab.MCExprId.MCScalar;
                            result.mcScalar = newSymTab.mcScalar;
                        } //  end of if (newSymTab.isScalar())
                        else if (newSymTab.isMatrix())
                        {
                            result.id = MCSymTab.MCExprId.MCMatrix;
                            result.mcMat = newSymTab.mcMat;
                        }   //  end of if (newSymTab.isMatrix())
                    }
                    else
                    {   //  order: -1234 => +(-1234) or -(1234)
                        newSymTab = eval(newExp, level + 1);
                        if (newSymTab.isScalar())
                        {
                            result.id = MCSymTab.MCExprId.MCScalar;
                            result.mcScalar = -(newSymTab.mcScalar);
                        } //  end of if (newSymTab.isScalar())
                        else if (newSymTab.isMatrix())
                        {
                            result.id = MCSymTab.MCExprId.MCMatrix;
                            result.mcMat = new MCMat();
                            // A matrix is negated by multiplying it with -1.0, and any shape error
                            // from that step is passed on as an exception.
                            MCMat.MCMatError rc = MCMat.scalarProduct(newSymTab.mcMat, new MCScalar(-1.0), result.mcMat);
                            if (rc != MCMat.MCMatError.NOERROR)
                            {   //  error
                                errorStr = "Fehler bei Negation einer Matrix oder eines 3d-Vektors!\r\n- [" + newSymTab.name + "]:\r\n rc = " + rc;
                                throw new System.Exception(errorStr);
                            }   //  end of error
                        }   //  end of if (newSymTab.isMatrix())
                    }
                }
                else if (str[0] == '(')
                {   //  parse first term in round brackets '(' and ')'
                    #region parse brackets
                    string bracketExpression;
                    int thatWasIndexOfInnerRoundBrackets;

                    bracketExpression = determineInnerRoundBrackets2(partialExpression, out thatWasIndexOfInnerRoundBrackets);
                    if (bracketExpression != null)
                    {   //  Ausdruck geklammert und richtig geklammert
                        newSymTab = eval(bracketExpression, level + 1);

                        // The bracket result is copied into result, and result's name is set
                        // afterwards to the bracketed source text.
                        newSymTab.copyTo(result);

                        // The name must cover the brackets too. bracketExpression.Length + 2*index
                        // counts the nested bracket pairs that were stripped, so that name length
                        // matches the consumed text. Example: "((a))" with inner "a" and index 2
                        // gives 1+4 = 5.
                        result.name = partialExpression.Substring(0, bracketExpression.Length + 2 * thatWasIndexOfInnerRoundBrackets);
                    }   //  end of if (bracketExpression != null)
                    #endregion
                }   //  end of else of if (!='-')
            }   //  end of else if ((str[0] == '+') || (str[0] == '-') || (str[0] == '('))
            #endregion
            //  hint: else .... error at end of method
            #endregion

            #region if extra code to MCExprId.MCFct1, MCFct2 ---> also if [...] after round brackets
            if (result.id == MCSymTab.MCExprId.MCUndef)
            {   //  error: unexpected start of term
                // MCUndef here means that no branch above set the result. This covers a string that
                // starts with an unsupported character, a function with a non-scalar, non-matrix
                // argument, and a bracket that could not be parsed.
                errorStr = "Unerwarteter Start in Formel!:\r\n" + limitedOnEPSL(str, 64);
                throw new System.Exception(errorStr);
            } //  end of if (result.id == MCSymTab.MCExprId.MCUndef)
            else if (result.isMatrix() &&   //  it's a Matrix yet
                     (result.name.Length < str.Length) &&
                     (str[result.name.Length] == '['))
            {   //  further extract needed:
                #region Vector or Matrix extraction

                #region decide if bracket means index calculation or argument list
                string matrixKlammerArgs;
                string firstFctArg, secondFctArg;
                int fctArgIndex;
                matrixKlammerArgs = getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.MATRIX_INDEX, result.name, str.Substring(result.name.Length), out firstFctArg, out fctArgIndex, out secondFctArg);
                // A vector with a single index (fctArgIndex == 0) is read as element [i,1]. A
                // matrix needs two indices.
                if ((result.mcMat.isVector() == true)
                    && (fctArgIndex == 0)
                   )
                {   //  vector: return changed setSym with contains single element of vector
                    int numberOfRow;    //  besitzt genau einen Parameter
                    int numberOfColumn;

                    #region treat name of temporary variable to the read element
                    result.name = result.name + "[" + matrixKlammerArgs + "]";
                    #endregion

                    MCSymTab firstArgSymTab = eval(firstFctArg, level + 1);
                    if (firstArgSymTab.isRealScalar())  //  index of vectore element must be real ?!?!
                    {   //  parameter is as expected - change result-symbol: matrix will be replaced by element of matrix:
                        result.id = MCSymTab.MCExprId.MCScalar;
                        // The index is truncated toward zero and is 1-based. For example, 2.7
                        // reads row 2, and 0 or anything past the row count is rejected.
                        numberOfRow = (int)(firstArgSymTab.mcScalar.d_value);
                        numberOfColumn = 1;
                        if (   (numberOfRow  <  1)
                            || (numberOfRow  >  result.mcMat.rows)
                            || (numberOfColumn < 1)
                            || (numberOfColumn > result.mcMat.columns)
                           )
                        {   //  element indices out of Range
                            errorStr = "Fehler in der Bestimmung des Vektorelements " + limitedOnEPSL(result.name, 64) + " !\r\nMatrixelement [" + numberOfRow.ToString("") + " , " + numberOfColumn.ToString("") + "] bzw. Vektorelement [" + numberOfRow.ToString("") + "] existiert nicht! (out of Range!)";
                            throw new System.Exception(errorStr);
                        }
                        // The element is taken from the matrix as it is, not copied, before the
                        // result's id switches to scalar.
                        result.mcScalar = result.mcMat.m[numberOfRow - 1, numberOfColumn - 1]; //  res_symtab replaced: matrix by scalar
                    }   //  end of if (firstArgSymTab.symType == NUMERIC)
                    else // if (firstArgSymTab.symType != NUMERIC)
                    {   //  error datatype not compatible
                        errorStr = "Vektorklammerparameter in " + limitedOnEPSL(result.name, 64) + " vom falschen Typ!\r\n" + limitedOnEPSL(str, 64);
                        throw new System.Exception(errorStr);
                    } //  end of else of if (firstArgSymTab.symType == NUMERIC)
                }   //  end of   if (result.mcMat.isVector() && (fctArgIndex == 0))
                else // matrix: return changed setSym with single element of matrix
                {
                    // A matrix that is not a vector needs both a row and a column index, so a
                    // single index is an error here.
                    if (fctArgIndex == 0)
                    {   //  error second argument . must not be 0
                        errorStr = "Parameterfehler in Matrix-Element " + limitedOnEPSL(result.name, 64) + "[,]!\r\n" + limitedOnEPSL(str.Substring(result.name.Length), 64);
                        throw new System.Exception(errorStr);
                    }   //  end of error

                    int numberOfRow;    //  besitzt genau einen Parameter
                    int numberOfColumn;
                    #region >>>>> treat name of temporary variable to the read element
                    MCSymTab firstArgSymTab = eval(firstFctArg, level + 1);
                    MCSymTab secondArgSymTab = eval(secondFctArg, level + 1);
                    result.name = result.name + "[" + matrixKlammerArgs + "]";
                    #endregion

                    if (firstArgSymTab.isRealScalar() && secondArgSymTab.isRealScalar())
                    {   //  parameter is as expected
                        result.id = MCSymTab.MCExprId.MCScalar;

                        numberOfRow = (int)(firstArgSymTab.mcScalar.d_value);
                        numberOfColumn = (int)(secondArgSymTab.mcScalar.d_value);

                        if (   (numberOfRow    <   1)
                            || (numberOfRow    >   result.mcMat.rows)
                            || (numberOfColumn <   1)
                            || (numberOfColumn >  result.mcMat.columns)
                           )
                        {   //  element indices out of Range
                            errorStr = "Fehler in der Bestimmung des Matrixelements " + result.name + " !\r\nElement [" + numberOfRow.ToString("") + " , " + numberOfColumn.ToString("") + "] existiert nicht! (out of Range!)";
                            throw new System.Exception(errorStr);
                        }
                        // Row and column are 1-based and truncated. For example, [2,3] reads
                        // m[1,2].
                        result.mcScalar = result.mcMat.m[numberOfRow - 1, numberOfColumn - 1]; // convert matrix to |element of matrix|-Sym Object
                    }   //  end of if (firstArgSymTab.symType == NUMERIC)
                    else // if (firstArgSymTab.symType != NUMERIC)
                    {   //  error datatype not compatible
                        errorStr = "Matrixklammerparameter in " + limitedOnEPSL(result.name, 64) + " vom falschen Typ!\r\n" + limitedOnEPSL(str, 64);
                        throw new System.Exception(errorStr);
                    } //  end of else of if (firstArgSymTab.symType == NUMERIC)
                }   //  end of else of matrix: return changed setSym with single element of matrix
                #endregion

                #endregion
            }   //  end of   else if ((result.id == MCExprId.MCMatrix) && (str[result.name.Length] == '['))
            #endregion

            #region finalize analysis
            //
            //  at the end of analysis return result, if everything has been processed:
            if (result.name.Length >= str.Length)
            {
                #region do rounding of results by given tolerance
                if (result.isScalar())
                {
                    result.mcScalar.alterWithTolerance(options);
                }   //  end of   if (result.isScalar())
                else if (result.isMatrix())
                {
                    result.mcMat.alterWithTolerance(options);
                }   //  end of   if (result.isMatrix())
                #endregion
                return result;
            }   //  end of if (exit_token == NULL)
            #endregion


            #region >>>>>> analysis: do also add, substract, multply, devide, ...
            //	parse partial expressions from string char by char:

            List<MCExprOperand> multDivLst = new List<MCExprOperand>();
            List<MCExprOperand> addSubLst = new List<MCExprOperand>();

            string partialExpressionStr, analyzedSoFar;
            MCExprOperand tempOpFrame;

            tempOpFrame = new MCExprOperand();
            tempOpFrame.result = result;
            // The first operand gets the placeholder operator 'q'. Both folding loops start at
            // index 1, so it is never treated as an operator.
            tempOpFrame.op = 'q';
            multDivLst.Add(tempOpFrame);

            analyzedSoFar = result.name;

            // Operator-precedence pass, step one: each loop turn cuts one operand together with
            // its leading operator off the unparsed tail. For "a*b+c-d" the frames become (q,a),
            // (*,b), (+,c), (-,d). The first frame gets the placeholder operator 'q', because it
            // has no operator in front of it.
            while (analyzedSoFar.Length < str.Length)
            {   //  for each iteration: get partial expressions like
                //  str    : +7+5+b*3-3+a 
                //  so "" -> "+7"  -> "+5" -> "+b*3" -> "-3" -> "+a" : iteration 1-6: append '+7','+5','+b*3','-3',+a" to str (= empty!) ...

                partialExpressionStr = determineNextPartialExpression(str.Substring(analyzedSoFar.Length));
                if (partialExpressionStr == null)
                {
                    errorStr = "Unerwarteter Teilausdruck in Formel!:\r\n" + limitedOnEPSL(str, 64);
                    throw new System.Exception(errorStr);
                }

                tempOpFrame = new MCExprOperand();
                // The operator character is dropped with Substring(1) and only the operand is
                // evaluated. Its sign is carried by the frame's op, so "-3" in a sum is stored as
                // op '-' with operand 3, not as -3.
                tempOpFrame.result = eval(partialExpressionStr.Substring(1), level + 1); //  '-'(leftover) or '+'(leftover) ~ be removed here ~, done by calling eval 
                // The operator is read from the original string at the current position, so it is
                // always the first character of partialExpressionStr.
                tempOpFrame.op = str[analyzedSoFar.Length];             //  look for next operator '*', '/', '+', '-'

                multDivLst.Add(tempOpFrame);

                // The consumed text must be appended unchanged. The loop condition compares its
                // length with str.Length, so any mismatch would repeat or skip characters.
                analyzedSoFar += partialExpressionStr;  //  look for next operator '*', '/', '+', '-'
            }

            #region ...iteration on products and division of operands
            // Step two folds runs of '*' and '/' from left to right into one product per summand.
            // Example: (q,2), (*,3), (+,4), (/,2) gives the summands (q,6) and (+,2).
            MCExprOperand prodDivTemp = multDivLst[0];
            for (int i = 1; i < multDivLst.Count; ++i)
            {   //  multiply and divide neighbouring operands; '+' and '-' start a new summand
                MCExprOperand nextOpFrame = multDivLst[i];

                MCSymTab op1 = prodDivTemp.result;
                MCSymTab op2 = nextOpFrame.result;

                switch (nextOpFrame.op)
                {
                    case '*':
                        if (op1.isScalar() && op2.isScalar())
                        {   //  scalar times scalar
                            result = new MCSymTab(op1.name + nextOpFrame.op + op2.name);
                            result.id = MCSymTab.MCExprId.MCScalar;
                            result.mcScalar = op1.mcScalar * op2.mcScalar;
                        } //  end of if (op1.isScalar() && op2.isScalar())
                        else if (op1.isMatrix() && op2.isMatrix())
                        {   //  matrix times matrix
                            result = new MCSymTab(op1.name + nextOpFrame.op + op2.name);
                            MCMat.MCMatError rc;

                            // Two vectors with the same number of rows give a dot product and
                            // therefore a scalar. So v*w does not follow the matrix rules and is
                            // not a 1x1 matrix.
                            if (op1.mcMat.isVector() && op2.mcMat.isVector() && (op1.mcMat.rows == op2.mcMat.rows))
                            {   //  if both factors are vectors then perform skalarprodukt of vectors (=matrix (1x1))
                                result.id = MCSymTab.MCExprId.MCScalar;
                                result.mcScalar = new MCScalar();
                                rc = MCMat.dotProduct(op1.mcMat, op2.mcMat, ref result.mcScalar);
                                if (rc != MCMat.MCMatError.NOERROR)
                                {   //  error
                                    errorStr = "Fehler bei Skalar-Multiplikation (Dot-Product) von Vektoren!\r\n[" + op1.name + "] * [" + op2.name + "] :\r\nrc = " + rc;
                                    throw new System.Exception(errorStr);
                                }   //  end of error
                            }   //  end of   if (op1.mcMat.isVector() && op2.mcMat.isVector() && (op1.mcMat.rows == op2.mcMat.rows))
                            else
                            {   //  matrix product
                                result.id = MCSymTab.MCExprId.MCMatrix;
                                result.mcMat = new MCMat();
                                rc = MCMat.matProduct(op1.mcMat, op2.mcMat, result.mcMat);
                                if (rc != MCMat.MCMatError.NOERROR)
                                {   //  error
                                    errorStr = "Fehler bei Multiplikation von Matrizen!\r\n[" + op1.name + "] * [" + op2.name + "] :\r\nrc = " + rc;
                                    throw new System.Exception(errorStr);
                                }   //  end of error
                            }
                        } //  end of   else if (op1.isMatrix() && op2.isMatrix())
                        else if (op1.isScalar() && op2.isMatrix())
                        {   //  scalar times matrix
                            result = new MCSymTab(op1.name + nextOpFrame.op + op2.name);
                            result.id = MCSymTab.MCExprId.MCMatrix;
                            result.mcMat = new MCMat();
                            MCMat.MCMatError rc = MCMat.scalarProduct(op2.mcMat, op1.mcScalar, result.mcMat);
                            if (rc != MCMat.MCMatError.NOERROR)
                            {   //  error
                                errorStr = "Fehler bei (skalarer-) Multiplikation von Matrizen!\r\n(" + op1.name + ") * [" + op2.name + "] :\r\nrc = " + rc;
                                throw new System.Exception(errorStr);
                            }   //  end of error
                        }   //  end of   else if (op1.isScalar() && op2.isMatrix())
                        else if (op1.isMatrix() && op2.isScalar())
                        {   //  matrix times scalar
                            result = new MCSymTab(op1.name + nextOpFrame.op + op2.name);
                            result.id = MCSymTab.MCExprId.MCMatrix;
                            result.mcMat = new MCMat();
                            MCMat.MCMatError rc = MCMat.scalarProduct(op1.mcMat, op2.mcScalar, result.mcMat);
                            if (rc != MCMat.MCMatError.NOERROR)
                            {   //  error
                                errorStr = "Fehler bei (skalarer) Multiplikation von Matrizen!\r\n[" + op1.name + "] * (" + op2.name + ") :\r\nrc = " + rc;
                                throw new System.Exception(errorStr);
                            }   //  end of error
                        } //  end of   else if (op1.isMatrix() && op2.isScalar())
                        else
                        {
                            errorStr = "Fehler bei Multiplikation!\nUnbekannte Operanden!:\r\n[" + op1.name + "] * [" + op2.name + "]";
                            throw new System.Exception(errorStr);
                        }   //  end of error

                        // The running product is written back into the frame that opened the
                        // summand, so that frame's leading '+' or '-' is kept for the addition
                        // pass.
                        prodDivTemp.result = result;
                        break;  //  mult
                    case '/':
                        if (op1.isScalar() && op2.isScalar())
                        {   //  scalar divided by scalar
                            result = new MCSymTab(op1.name + nextOpFrame.op + op2.name);
                            result.id = MCSymTab.MCExprId.MCScalar;

                            result.mcScalar = op1.mcScalar / op2.mcScalar;
                        } //  end of if (op1.isScalar() && op2.isScalar())
                        else if (op1.isMatrix() && op2.isScalar())
                        {   //  martix divided by scalar 
                            result = new MCSymTab(op1.name + nextOpFrame.op + op2.name);
                            result.id = MCSymTab.MCExprId.MCMatrix;
                            result.mcMat = new MCMat();
                            // Dividing a matrix by a scalar is done as multiplying it by 1/scalar.
                            // A scalar divided by a matrix is rejected below.
                            MCMat.MCMatError rc = MCMat.scalarProduct(op1.mcMat, new MCScalar(1.0) / op2.mcScalar, result.mcMat);
                            if (rc != MCMat.MCMatError.NOERROR)
                            {   //  error
                                errorStr = "Fehler bei (skalarer) Division einer Matrix!:\r\n[" + op1.name + "] / (" + op2.name + ") :\r\nrc = " + rc;
                                throw new System.Exception(errorStr);
                            }       //  end of error
                        } //  end of   else if (op1.isMatrix() && op2.isScalar())
                        else
                        {   //  division not possible
                            errorStr = "Fehler bei Division!\nDivision dieser Operanden nicht möglich!:\r\n[" + op1.name + "] / [" + op2.name + "]";
                            throw new System.Exception(errorStr);
                        }   //  end of error

                        prodDivTemp.result = result;
                        break;  //  div
                    // '+' or '-' closes the current product and opens a new summand. Any other
                    // character is an error here.
                    default: // decisions done: assume '+' or '-'
                        if (nextOpFrame.op == '+' || nextOpFrame.op == '-')
                        {   //  a new summand starts
                            // The finished product goes to the addition list together with its own
                            // leading operator. The first entry always carries 'q', which the
                            // addition loop never reads, because it starts at index 1.
                            addSubLst.Add(prodDivTemp);
                            prodDivTemp = nextOpFrame;
                            break;
                        }

                        errorStr = "Unerwartetes Zeichen '" + nextOpFrame.op + "' in Formel!\r\n[" + op1.name + "] " + nextOpFrame.op + " [" + op2.name + "]";
                        throw new System.Exception(errorStr);
                } // end of switch
            }   //  end of  for (int i = 1; i < multDivLst.Count; i++)

            // The last open product is never followed by a '+' or '-', so it must be added after
            // the loop. Without this line the final summand would be lost.
            addSubLst.Add(prodDivTemp);
            #endregion

            #region ...add up results of iteration
            // Step three applies '+' and '-' from left to right over the summands. Example: 6, +2,
            // -1 gives 7.
            prodDivTemp = addSubLst[0];
            for (int i = 1; i < addSubLst.Count; ++i)
            {
                MCExprOperand nextOpFrame = addSubLst[i];

                MCSymTab op1 = prodDivTemp.result;
                MCSymTab op2 = nextOpFrame.result;
                switch (nextOpFrame.op)
                {
                    case '+':
                        if ((op1.isScalar()) && (op2.isScalar()))
                        {
                            result = new MCSymTab(op1.name + nextOpFrame.op + op2.name);
                            result.id = MCSymTab.MCExprId.MCScalar;
                            result.mcScalar = op1.mcScalar + op2.mcScalar;
                        }   //  end of   if ((op1.isScalar()) && (op2.isScalar()))
                        else if ((op1.isMatrix()) && (op2.isMatrix()))
                        {   //  da beide arrays, müssen sie nun gleich groß sein!
                            result = new MCSymTab(op1.name + nextOpFrame.op + op2.name);
                            result.id = MCSymTab.MCExprId.MCMatrix;
                            result.mcMat = new MCMat();
                            MCMat.MCMatError rc = MCMat.add(op1.mcMat, op2.mcMat, result.mcMat);
                            if (rc != MCMat.MCMatError.NOERROR)
                            {   //  error
                                errorStr = "Fehler bei Addition der Matrizen!:\r\n[" + op1.name + "] + [" + op2.name + "] :\r\nrc = " + rc;
                                throw new System.Exception(errorStr);
                            }   //  end of error
                        }   //  end of   else if ((op1.isMatrix()) && (op2.isMatrix()))
                        else
                        {   //  ist ja sinnlos da kommt wohl ein Fehler
                            errorStr = "Fehler bei Addition!\nAddition dieser Operanden nicht möglich!:\r\n[" + op1.name + "] + [" + op2.name + "]";
                            throw new System.Exception(errorStr);
                        } //  end of  else
                        prodDivTemp.result = result;
                        break;  //  add
                    case '-':
                        if ((op1.isScalar()) && (op2.isScalar()))
                        {
                            result = new MCSymTab(op1.name + nextOpFrame.op + op2.name);
                            result.id = MCSymTab.MCExprId.MCScalar;
                            result.mcScalar = op1.mcScalar - op2.mcScalar;
                        }   //  end of   if ((op1.isScalar()) && (op2.isScalar()))
                        else if ((op1.isMatrix()) && (op2.isMatrix()))
                        {   //  da beide arrays, müssen sie nun gleich groß sein!
                            result = new MCSymTab(op1.name + nextOpFrame.op + op2.name);
                            result.id = MCSymTab.MCExprId.MCMatrix;
                            result.mcMat = new MCMat();
                            MCMat.MCMatError rc = MCMat.minus(op1.mcMat, op2.mcMat, result.mcMat);
                            if (rc != MCMat.MCMatError.NOERROR)
                            {   //  error
                                errorStr = "Fehler bei Subtraktion dieser Matrizen!\r\n[" + op1.name + "] - [" + op2.name + "] :\r\nrc = " + rc;
                                throw new System.Exception(errorStr);
                            }   //  end of error
                        }   //  end of   else if ((op1.isMatrix()) && (op2.isMatrix()))
                        else
                        {   //  ist ja sinnlos da kommt wohl ein Fehler
                            errorStr = "Fehler bei Subtraktion!\nSubtraktion dieser Operanden nicht möglich!:\r\n[" + op1.name + "] - [" + op2.name + "]";
                            throw new System.Exception(errorStr);
                        }   //  end of  else
                        prodDivTemp.result = result;
                        break;  //  sub
                    default: // decisions done: unexpected character

                        errorStr = "Unerwartetes Zeichen '" + nextOpFrame.op + "' in Formel!\r\n[" + op1.name + "] " + nextOpFrame.op + " [" + op2.name + "]";
                        throw new System.Exception(errorStr);
                } //  end of   switch (nextOpFrame.op)
            }   //  end of   for (int i = 1; i < addSubLst.Count; i++)

            result = prodDivTemp.result;

            // The lists are local, so clearing them only frees the references early.
            multDivLst.Clear();
            addSubLst.Clear();
            #endregion

            #region >>>>>> if rounding is activated -> round the result
            if (result.isScalar())
            {
                result.mcScalar.alterWithTolerance(options);
            }   //  end of   if (result.isScalar())
            else if (result.isMatrix())
            {
                result.mcMat.alterWithTolerance(options);
            }   //  end of   if (result.isMatrix())
            #endregion

            return result;
            #endregion
        }   //  end of   public MCSymTab eval(string str, int level = 0)
        #endregion

        #region class MCExprOperand
        /// <summary>
        /// operand of an expression together with the operator preceding it
        /// </summary>
        private class MCExprOperand
        {
            public MCSymTab result;
            public char op;

            public MCExprOperand()
            {
            }
        }
        #endregion
    }   //  end of class MCExpressionEval
}   //  end of namespace SelvaVel
