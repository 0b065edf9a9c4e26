/*
 * Finds particular solutions of an inhomogeneous system of linear differential equations by the
 * Ansatz (undetermined coefficients) method. joinForSystem must run first: it copies every
 * per-equation Ansatz into the inherited rtList, merges equal entries and pairs sin entries with
 * cos entries. solveSystemWithAnsatz then takes each merged Ansatz and builds trial functions with
 * unknown coefficient scalars for all equations. It differentiates them, substitutes them into the
 * system matrix, and equates powers of t (sin and cos parts separately) with the matching
 * per-equation Ansatz through one of the two determineSystemCoefficentsFromPolynoms overloads. The
 * counter fields of the merged copies and of the per-equation originals are shared bookkeeping:
 * each must end at exactly one, otherwise the solver returns null with a message in rc_str.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using SelvaVel;

namespace MVDgl
{
	/// <summary>
	/// This class describes how an inhomogenous System of LinearDifferential equation can be solved
	/// using Ansatz-approach. The System of DGL's must be prepared via a MCSystemOfDgl (actually a
	/// class MCDglSysGew must the prepared with all necessary numbers and inputs gathered from DGL's).
	/// <br></br>
	/// This can besolved then via this particular class.
	/// </summary>
	public class MCDglSystemAnsatzVerf : MCDglAnsatzVerf
	{
		/// <summary>
		/// Per-equation Ansatz lists, one MCDglAnsatzVerf per equation of the system. Index k here
		/// is the same equation index used by getCorrespondingAnsatz and by the final self-check,
		/// which reads mcDglGew.mcDglFctList[i] with the same i. It stays null after the default
		/// constructor, and joinForSystem then returns MISSING_DATA_ARRAY.
		/// </summary>
		private MCDglAnsatzVerf []			mcDglAnsatzArray		= null;

		/// <summary>
		/// Default constructor for the MCDglSystemAnsatzVerf.
		/// </summary>
		public MCDglSystemAnsatzVerf() : base()
		{
		}

		/// <summary>
		/// Constructor which initializes the class instance with a SelvaVel.MCExpression of the
		/// MVDgl, a string describing the name of the independent variable in the dgl. and an array
		/// of MCDglAnsatzVerf which describe the Ansatz-Sequence for every part of the MCSystemOfDgl.
		/// </summary>
		/// <param name="mcExpr">an MC-Expression element of the Multivariate-Optimization-System (MVOS of MC).
		/// </param>
		/// <param name="tx">the name of the free variable of the dgl.-system.</param>
		/// <param name="mcDAArray">an array of MCDglAnsatzVerf which describe the Ansatz-Sequence for
		/// every part of the MCSystemOfDgl.</param>
		public MCDglSystemAnsatzVerf(MCExpression mcExpr, string tx, MCDglAnsatzVerf [] mcDAArray) : base(mcExpr, string.Empty, tx, MCAnsatzDglType.CLASSIC_LINEAR)	{
			// The array is kept by reference. joinForSystem copies its entries into rtList, while
			// solveSystemWithAnsatz later increments counters on the entries held here.
			this.mcDglAnsatzArray = mcDAArray;
		}

		/// <summary>
		/// This method must be invoked before the MCDglSystemAnsatzVerf is capable of solving a
		/// MCDglAnsatzVerf.
		/// </summary>
		/// <param name="rc_str">a reference to a string which informs the client about anything gone wrong or any
		/// types of messages e.g. during the earlier adjustments done in the joinForSystem()-method.
		/// </param>
		/// <returns>a MCAnsatzError-type which represents the information if the joinForSystem()-method was successful.
		/// </returns>
		public MCAnsatzError joinForSystem(ref string rc_str)
		{
			// Without per-equation lists there is nothing to merge, so the method stops before
			// rtList is touched.
			if (mcDglAnsatzArray == null)	return (MCAnsatzError.MISSING_DATA_ARRAY);

			//---------------------------------------------------------------------------------------
			// 1) Merge the mcDglAnsatzArray's [iii] rtList's 'MCDglSingleAnsatz'-arrays
			//---------------------------------------------------------------------------------------
			for (int j=0; j<this.mcDglAnsatzArray.Length; j++)	{
				// Entries are added through getCopy() rather than as the same references, so
				// merged entries and per-equation entries carry their own counters, and the solver
				// checks both sets. Entries are appended, so a second call adds every entry again.
				foreach (MCDglSingleAnsatz mcSingleAnsatz in this.mcDglAnsatzArray[j].rtList)	{
					this.rtList.Add(mcSingleAnsatz.getCopy());
				}
			}
			//---------------------------------------------------------------------------------------
			// 1') Check "overall"-list of Ansaetze for already existing equal Ansaetze, if true then
			//     tidy up
			//---------------------------------------------------------------------------------------

			MCAnsatzError		mcAnsatzError;
	        // The plausibility checker works on the inherited mcExpression and is handed to the
	        // inherited merge step.
	        MCExpressionPlausibility    mcPlausibility	= new MCExpressionPlausibility(this.mcExpression, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);

			// On any error the method returns at once, and the sin/cos pairing below is not done.
			mcAnsatzError = checkAndMergeEqualAnsaetze(mcPlausibility, ref rc_str);
			if (mcAnsatzError != MCAnsatzError.NO_ERROR)	return (mcAnsatzError);

			//---------------------------------------------------------------------------------------
			// 2) Assign [Cos - Sin]-similarities to MCDglSingleAnsatz-instances
			//---------------------------------------------------------------------------------------
			assignSimilarSinCosAnsaetze();

			// Reached only after the merge step returned NO_ERROR, so the value returned here is
			// NO_ERROR.
			return (mcAnsatzError);
		}

		/// <summary>
		/// Searches equation k's own Ansatz list (the per-equation entries, not the merged copies)
		/// for an entry that has the same exponential presence and the same sin/cos presence, the
		/// requested sin/cos type, and passes isBasicallyEqual. Returns the first such entry.
		/// Returns null when equation k has no such term, which the callers treat as a zero right
		/// side for that equation.
		/// </summary>
		private MCDglSingleAnsatz getCorrespondingAnsatz(MCDglSingleAnsatz mcSingleAnsatz, int k,
			MCDglAnsatzTermSinCos.MCSINCOSType mcSinCosType)
		{
			foreach (MCDglSingleAnsatz correspondingAnsatz in this.mcDglAnsatzArray[k].rtList)	{
				if ((mcSingleAnsatz.hasExp() == correspondingAnsatz.hasExp()) &&
					(mcSingleAnsatz.hasSinCos() == correspondingAnsatz.hasSinCos()) &&
					(mcSinCosType == correspondingAnsatz.mcSinCosType) &&
					(mcSingleAnsatz.isBasicallyEqual(correspondingAnsatz)))	{
					return (correspondingAnsatz);
				}
			}
			return (null);
		}

		/// <summary>
		/// This method solves a given MCSystemOfDgl (in the form of a pre-formated MCSystemOfDgl) by an Ansatz-process.
		/// <br></br>
		/// CAUTION: the Ansatz-parts of the given MCSystemOfDgl must have been processed by this MCDglSystemAnsatzVerf
		/// (with the joinForSystem()-method) in advance. 
		/// </summary>
		/// <param name="mcDglGew">the to be solved MCDglSysGew with pre-gathered data from the corresponding
		/// MCSystemOfDgl, transformed into a MCDglSysGew using the MCSystemOfDgl.getMCDglSysGew(..)-method.
		/// </param>
		/// <param name="solutionsOfChPolynomForYh">the array of eigen-values e.g. gathered in the use-case
		/// via the MCSystemOfDglSolver.determineYhToSystemForNthOrder()-method.
		/// </param>
		/// <param name="rc_str">a reference to a string which informs the client about anything gone wrong or any
		/// types of messages.
		/// </param>
		/// <returns>an array of MCAddDglFct-instances which correspondingly describe the n'th element of a particular
		/// solution-vector.
		/// <br></br>
		/// Example: If the dgl-system contains 5 dgl.'s, and only the 3rd dgl is inhomogenious, the result-array of the
		/// MCAddDglFct-instances will have entries [0...4] where instance no.[2] will have a valid and computed mcFct,
		/// and the rest will have simple 0-values represented in the particular mcFct.fctStr (MCDGl.fctStr[i]).
		/// </returns>
		public MCAddDglFct [] solveSystemWithAnsatz(MCDglSysGew mcDglGew, MCDglSysGew.MCEigenvalues[] solutionsOfChPolynomForYh, ref string rc_str)	{
			// One result per function of the system. Every slot gets a named NONHOM function of
			// type COMPUTED_NONHOM_SOL, so a result exists for every function even if its string
			// stays "0".
			MCAddDglFct []				mcAddDglFct	 = new MCAddDglFct[mcDglGew.mcDglFctList.Count];
			// resDgl accumulates the particular-solution string of each function over all Ansätze.
			// resScl collects the coefficient scalars created for that function.
			string []					resDgl	 = new string[mcDglGew.mcDglFctList.Count];
			List<MCScalar> []			resScl   = new List<MCScalar>[mcDglGew.mcDglFctList.Count];
			
			for (int i=0; i<mcAddDglFct.Length; i++)	{
				mcAddDglFct[i] = new MCAddDglFct(mcDglGew.getFctName(MCDglGew.MCSolutionType.NONHOM, i));
				mcAddDglFct[i].mcAddFctType = MCAddDglFct.MCAddFctType.COMPUTED_NONHOM_SOL;
				resDgl[i] = "0";
				resScl[i] = new List<MCScalar>();
			}
			//-----------------------------------------------------------------------------------------------
			// A) Loop through the rtList-array of MCDGlSingleAnsatz instances for this MCDglAnsatzVerf
			//-----------------------------------------------------------------------------------------------
			int			cidx			= solutionsOfChPolynomForYh.Length+1;
			// Coefficient numbering starts one above the number of eigenvalues, so these names
			// follow the homogeneous constants; cidx advances by m after each Ansatz. compoundList
			// starts as a copy of the system's scalars and grows by every coefficient scalar
			// created below. Example: 3 eigenvalues start the numbering at 4.
			List<MCScalar>	compoundList	= new List<MCScalar>(mcDglGew.mcScalarList);

			// Only the merged list is walked here, and each of its entries must end with counter
			// 1.
			foreach (MCDglSingleAnsatz mcSingleAnsatz in this.rtList)	{
				// A COS entry that has a sin/cos link is not solved on its own: the pass of its
				// linked partner builds both the sin and the cos half. It is only counted, so the
				// final self-check still finds 1.
				if ((mcSingleAnsatz.mcSinCosLink != null) &&
					(mcSingleAnsatz.mcSinCosType == MCDglAnsatzTermSinCos.MCSINCOSType.COS))	{
					mcSingleAnsatz.counter++;
					continue;
				}
				//-----------------------------------------------------------------------------------------------
				// B) Check if the alpha & omega (Ansatze) correspond to dgl.-system-eigenvalues, if so:
				//-----------------------------------------------------------------------------------------------
				int		iMulti		= 0;
				string	omegaStr;
				string	eigenStr	= "0";
				// The Ansatz exponent alpha + i·omega is built symbolically and then evaluated
				// numerically against compoundList, giving a complex scalar to compare with the
				// system eigenvalues.
				MCExpression.doOperation(out omegaStr, MCExpression.MCExprSymbolicOp.MCOP_MUL, "i", mcSingleAnsatz.omega);
				MCExpression.doOperation(out eigenStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS, mcSingleAnsatz.alpha, omegaStr);
				MCScalar	ansatzEigenvalue	= new MCExpressionEval(compoundList, null, null).eval(eigenStr, 0).mcScalar;
				// Counts the eigenvalues that coincide with the Ansatz exponent (resonance), with
				// repeated eigenvalues adding one each. An eigenvalue of magnitude above 0.02 is
				// counted when deltaPrecision with 0.0002 returns false. Any eigenvalue within
				// 1e-10 of the Ansatz value is counted regardless, which covers eigenvalues at or
				// near zero.
				for (int iSol=0; iSol<solutionsOfChPolynomForYh.Length; iSol++)	{
					MCScalar		systemEigenvalue	= solutionsOfChPolynomForYh[iSol].getCalcScalarTaken();
					if (((MCScalar.abs(systemEigenvalue) > 0.02) && !MCVarious.deltaPrecision(systemEigenvalue, ansatzEigenvalue, 0.0002)) ||
						(MCScalar.abs(systemEigenvalue - ansatzEigenvalue) < 1e-10))	{
						iMulti++;
					}
				}
				// The degree of the Ansatz polynomial is read from the power of its first element,
				// or 0 without a polynomial. lpow does the same for the linked sin/cos partner, so
				// both halves share one degree.
				int		mpow	= (int)(mcSingleAnsatz.mcPoly?.elements[0].power.d_value ?? 0);
				int		lpow	= (int)(mcSingleAnsatz.mcSinCosLink?.mcPoly?.elements[0].power.d_value ?? 0);
				// k is the degree of the trial polynomial: the larger input degree raised by the
				// resonance count. Example: t²·e^(2t) with 2 a simple eigenvalue gives k = 2 + 1 =
				// 3. iMulti is then set to 0, so assembleYpStr and the t-power offsets (j +
				// iMulti) below receive 0, and all powers t⁰..tᵏ are used.
				int		k		= Math.Max(mpow, lpow) + iMulti;
				iMulti	= 0;
				// Unknowns per function: k+1 for a plain polynomial, twice that with sin/cos,
				// where the first half belongs to sin and the second half to cos. Example: k = 1
				// with sin/cos gives m = 4 (sin: t⁰, t¹; cos: t⁰, t¹).
				int		m		= (mcSingleAnsatz.hasSinCos() ?	(2 * (k+1)) : (k+1));
				MCScalar [,] 	Cs     	= new MCScalar[mcDglGew.mcDglFctList.Count, m];
				for (int i=0; i<mcDglGew.mcDglFctList.Count; i++)	{
					for (int l=0; l<m; l++)	{
						// Cs[i, l] is coefficient l of function i, named through getCiName from
						// cidx, i and l. Adding it to compoundList before the evaluators below are
						// created lets them resolve these names.
						Cs[i, l] = new MCScalar(getCiName(mcDglGew, cidx, i, l), MCScalar.MCScalarType.INTERMEDIATE,
							MCScalar.MCScalarValueType.REAL);
						compoundList.Add(Cs[i, l]);
					}
				}
				// These helpers are recreated for every Ansatz because compoundList has just grown
				// by the new coefficient scalars.
				MCExpressionEval 			mcEval      = new MCExpressionEval(compoundList, null, null);
				MCExpressionDerivative		mcDerive    = new MCExpressionDerivative(mcEval);
				MCExpressionPlausibility	mcPlbl      = new MCExpressionPlausibility(mcEval, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
				MCExpressionSimplify		mcSimplify  = new MCExpressionSimplify(mcEval);

				string []		solStr			= new string[mcDglGew.mcDglFctList.Count];
                for (int i=0; i<solStr.Length; i++)	{
                	// The trial particular solution for function i, written with the unknown
                	// coefficients and of degree k.
                	solStr[i] = mcSingleAnsatz.assembleYpStr(mcDglGew, k, iMulti, cidx, i);
                }
				// mcDiff[i][j] is the j-th derivative of function i's trial solution with respect
				// to t, for j from 0 up to the function's order. Each derivative is taken from the
				// previous one.
				MCFct [][]		mcDiff			= new MCFct[mcDglGew.mcDglFctList.Count][];
				for (int i=0; i<mcDglGew.mcDglFctList.Count; i++)	{
					mcDiff[i] = new MCFct[mcDglGew.mcDglFctList[i].nth_order+1];
					mcDiff[i][0] = new MCFct(mcDglGew.mcDglFctList[i].getDiff_N_name(0), solStr[i]);
					for (int j=1; j<mcDiff[i].Length; j++)	{
						MCExpressionDerivative.MCDerResult	tmpResult	= mcDerive.derive(mcDiff[i][j-1], t,
							true, true);

						// A derivative that does not come back as a string cannot be substituted
						// into the equations. The whole method then ends with an exception, not
						// with an error code.
						if (!tmpResult.isString())	{
							throw (new Exception("Fehler beim [" + j + "]-ten Differenzieren der partikulären Lösung aufgetreten - das Ergebnis ist kein Skalar!"));
						}
						mcDiff[i][j] = new MCFct(mcDglGew.mcDglFctList[i].getDiff_N_name(j), tmpResult.str);
					}
				}

				// For each function i this builds y_i^(n) − Σ_j A[fctIndex[i], j]·(derivative b of
				// function a), which must equal the inhomogeneous term. fctIndex[a] is the last
				// column of function a: once j passes it, a moves on and b restarts at 0. Example:
				// two second-order functions with fctIndex {1, 3}: j = 0,1 → (a=0, b=0,1); j = 2,3
				// → (a=1, b=0,1).
				string []	leftSidePolyStr	= new string[mcDglGew.mcDglFctList.Count];
				for (int i=0; i<leftSidePolyStr.Length; i++)	{
					leftSidePolyStr[i] = mcDiff[i][mcDglGew.mcDglFctList[i].nth_order].fctStr;
					int		a	= 0;
					int		b	= 0;
					for (int j=0; j<mcDglGew.A.columns; j++)	{
						if ((a < mcDglGew.fctIndex.Length) && (j > mcDglGew.fctIndex[a]))	{
							a++;
							b	= 0;
						}
						string		tmp		= string.Empty;
						MCExpression.doOperation(out tmp, MCExpression.MCExprSymbolicOp.MCOP_MUL,
							mcDglGew.A.m[mcDglGew.fctIndex[i], j].getStringValue(MCOptions.MCPrecision.HIGH),
							mcDiff[a][b].fctStr);
						MCExpression.doOperation(out leftSidePolyStr[i], MCExpression.MCExprSymbolicOp.MCOP_MINUS,
							leftSidePolyStr[i], tmp);
						b++;
					}
				}

				// For an exponential Ansatz, the left side is multiplied by e^−(alpha·t + beta).
				// That removes the exponential factor and leaves a polynomial, or a polynomial
				// times sin/cos, in t that can be compared coefficient by coefficient.
				if (mcSingleAnsatz.hasExp())	{
					string		expStr			= string.Empty;
					MCExpression.doOperation(out expStr, MCExpression.MCExprSymbolicOp.MCOP_MUL,
						mcSingleAnsatz.alpha, t);
					MCExpression.doOperation(out expStr, MCExpression.MCExprSymbolicOp.MCOP_PLUS,
						expStr, mcSingleAnsatz.beta);
					MCExpression.doOperation(out expStr, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, expStr, null);
					string		eFctStr			= MCExpression.getPowerFunctionString("e", expStr, 0.0001);

					for (int i=0; i<leftSidePolyStr.Length; i++)	{
						MCExpression.doOperation(out leftSidePolyStr[i], MCExpression.MCExprSymbolicOp.MCOP_MUL,
							eFctStr, leftSidePolyStr[i]);
						leftSidePolyStr[i] = mcSimplify.simplify(leftSidePolyStr[i], 0).simplified_Str;
						leftSidePolyStr[i] = mcPlbl.checkPlausibility(leftSidePolyStr[i]);
					}
				}
				// The sin and cos accumulators start at "0" so summands can be added or subtracted
				// into them. Every left side is simplified again here, also those without an
				// exponential.
				string []		leftSideSinPolyStr	= new string[mcDglGew.mcDglFctList.Count];
				string []		leftSideCosPolyStr	= new string[mcDglGew.mcDglFctList.Count];
				for (int i=0; i<mcDglGew.mcDglFctList.Count; i++)	{
					leftSideSinPolyStr[i] = "0"; leftSideCosPolyStr[i] = "0";
					leftSidePolyStr[i] = mcSimplify.simplify(leftSidePolyStr[i], 0).simplified_Str;
				}
				// ttt is the sin/cos argument omega·t + phi. It stays "0" for pure polynomial
				// Ansätze and is used again when the result is assembled in step D'.
				string			ttt		= "0";
				MatchCollection	mc;
				if (mcSingleAnsatz.hasSinCos())	{
					MCExpression.doOperation(out ttt, MCExpression.MCExprSymbolicOp.MCOP_MUL, mcSingleAnsatz.omega, t);
					MCExpression.doOperation(out ttt, MCExpression.MCExprSymbolicOp.MCOP_PLUS, ttt, mcSingleAnsatz.phi);
					for (int i=0; i<mcDglGew.mcDglFctList.Count; i++)	{
						// The simplified left side must be a sum, or an exception is thrown. Each
						// summand goes to the sin part or the cos part according to the first sin
						// or cos symbol in its numerator. Summands with neither are not collected.
						MCExpressionPlausibility.MCPlausibilityTerm		mcPlausTerm		= mcPlbl.getTermTypeData(leftSidePolyStr[i]);
						if (mcPlausTerm.getTermType() != MCExpressionPlausibility.MCPlausibilityTermType.SUM)	{
							throw (new Exception("Inkonsistenz der Daten bei der Verarbeitung einer partikulären Lösung mit sin()- und cos()-Funktion im Ansatz! - Keine Summe, sondern [" + mcPlausTerm.getTermType() + "] als Ergebnis!"));
						}
						foreach (MCExpressionPlausibility.MCPlbSumOperand mcPsltrmSumOperand in ((MCExpressionPlausibility.MCPlausibilityTermSum) mcPlausTerm).sumList)	{
							mc = MCExpression.rxSymbol.Matches(mcPsltrmSumOperand.numerator);
							foreach (Match M in mc)	{
								if (string.Compare(M.Value, "sin") == 0)	{
									// The call is replaced by "1": the 3 letters of the name plus
									// two brackets make 5, added to the length of the bracket
									// text. Example: if the bracket text of "3*C5*sin(2*t)" is
									// "2*t", length is 8 and "3*C5*1" remains. A denominator is
									// divided back in, and the summand is added or subtracted
									// according to the term's negative flag.
									int	length = 5 + MCExpression.determineInnerRoundBrackets(mcPsltrmSumOperand.numerator.Substring(M.Index+3)).Length;
									string	tmpSinStr	= mcPsltrmSumOperand.numerator.Substring(0, M.Index) + "1" + mcPsltrmSumOperand.numerator.Substring(M.Index + length);
									if (mcPsltrmSumOperand.hasDenominator())	{
										MCExpression.doOperation(out tmpSinStr, MCExpression.MCExprSymbolicOp.MCOP_DIV, tmpSinStr, mcPsltrmSumOperand.denominator);
									}
									MCExpression.doOperation(out leftSideSinPolyStr[i],
										(mcPlausTerm.negative ? MCExpression.MCExprSymbolicOp.MCOP_MINUS : MCExpression.MCExprSymbolicOp.MCOP_PLUS), leftSideSinPolyStr[i], tmpSinStr);
									break;
								} else if (string.Compare(M.Value, "cos") == 0)	{
									// The same stripping for a cos call, collected into the cos
									// accumulator; tmpSinStr is reused for the cos summand.
									int	length = 5 + MCExpression.determineInnerRoundBrackets(mcPsltrmSumOperand.numerator.Substring(M.Index+3)).Length;
									string	tmpSinStr	= mcPsltrmSumOperand.numerator.Substring(0, M.Index) + "1" + mcPsltrmSumOperand.numerator.Substring(M.Index + length);
									if (mcPsltrmSumOperand.hasDenominator())	{
										MCExpression.doOperation(out tmpSinStr, MCExpression.MCExprSymbolicOp.MCOP_DIV, tmpSinStr, mcPsltrmSumOperand.denominator);
									}
									MCExpression.doOperation(out leftSideCosPolyStr[i],
										(mcPlausTerm.negative ? MCExpression.MCExprSymbolicOp.MCOP_MINUS : MCExpression.MCExprSymbolicOp.MCOP_PLUS), leftSideCosPolyStr[i], tmpSinStr);
									break;
								}
							}
						}
					}
				}
				//----------------------------------------------------------------------------------------------
				// C) Determine the equation system for the Cj-coefficient comparison of
				//    the particular solution
				//----------------------------------------------------------------------------------------------
				if (!mcSingleAnsatz.hasSinCos())	{
					// Polynomial (optionally exponential) case: one comparison per function and
					// per power of t.
					MCPolynom[]		leftSidePoly		= new MCPolynom[mcDglGew.mcDglFctList.Count];
					MCPolynom[]		rightSidePoly		= new MCPolynom[mcDglGew.mcDglFctList.Count];
					string[]		rightSidePolyStr	= new string[mcDglGew.mcDglFctList.Count];
					for (int i=0; i<mcDglGew.mcDglFctList.Count; i++)	{
						// ... first collect the right-side-polynom(=mcSingleAnsatz.mcPoly...
						MCDglSingleAnsatz	correspondingAnsatz	= getCorrespondingAnsatz(
							mcSingleAnsatz, i, MCDglAnsatzTermSinCos.MCSINCOSType.UNDEF);
						// The right side of equation i comes from that equation's own match. No
						// match means the equation lacks this term (0). A match without a
						// polynomial stands for a constant factor (1). Otherwise the match's
						// polynomial is used. Each use increments the match's counter, which the
						// final check requires to reach exactly one overall.
						if (correspondingAnsatz == null)	{
							rightSidePoly[i] = new MCPolynom(mcExpression, "0", t);
							if (!rightSidePoly[i].isPolynom(true))	{
								throw (new Exception("Internal Error while checking for Polynom!"));
							}
						} else if (correspondingAnsatz.mcPoly == null)	{
							rightSidePoly[i] = new MCPolynom(mcExpression, "1", t);
							if (!rightSidePoly[i].isPolynom(true))	{
								throw (new Exception("Internal Error while checking for Polynom!"));
							}
						} else	{
							rightSidePoly[i] = correspondingAnsatz.mcPoly;
						}
						if (correspondingAnsatz != null)	{
							correspondingAnsatz.counter++;
						}
						rightSidePolyStr[i] = rightSidePoly[i].reAssemble();

						// The left side is read as a polynomial in t whose coefficients contain
						// the unknown Cs names. A left side that is not a polynomial throws.
						leftSidePoly[i] = new MCPolynom(mcEval, leftSidePolyStr[i], t);
						if (!leftSidePoly[i].isPolynom(true))	{
							throw (new Exception("Fehler beim Testen des \"leftSidePoly\"[" + i + "] auf Polynom!"));
						}
					}
					// Fills the Cs scalars with numbers. On a solver error the message is appended
					// to rc_str and the whole method returns null, discarding the results of
					// earlier Ansätze.
					MCMat.MCMatError	mcMatError		= determineSystemCoefficentsFromPolynoms(mcEval,
						leftSidePoly, rightSidePoly, Cs);
					if (mcMatError != MCMat.MCMatError.NOERROR)	{
						rc_str += "\r\nFehler beim Dgl.-System-Koeffizientenvergleich für die Berechnung der partikulären Lösung aufgetreten: ErrorCode [" + mcMatError + "].";
						return (null);
					}
					//-----------------------------------------------------------------------
					// add Counter to the rtList-Element of mcSingleAnsatz, for MCPolynom.
					//-----------------------------------------------------------------------
					mcSingleAnsatz.counter++;
				} else	{
					// Sin/cos case: the same procedure, but every equation gets separate right
					// sides from its SIN and COS matches. Both left-side parts collected above
					// must be polynomials in t.
					MCPolynom[]		leftSideSinPoly		= new MCPolynom[mcDglGew.mcDglFctList.Count];
					MCPolynom[]		leftSideCosPoly		= new MCPolynom[mcDglGew.mcDglFctList.Count];
					MCPolynom[]		rightSideSinPoly	= new MCPolynom[mcDglGew.mcDglFctList.Count];
					MCPolynom[]		rightSideCosPoly	= new MCPolynom[mcDglGew.mcDglFctList.Count];
					string[]		rightSideSinPolyStr	= new string[mcDglGew.mcDglFctList.Count];
					string[]		rightSideCosPolyStr	= new string[mcDglGew.mcDglFctList.Count];
					for (int i=0; i<mcDglGew.mcDglFctList.Count; i++)	{
						// ... first collect the right-side-sin-polynom(=mcSingleAnsatz.mcPoly...
						MCDglSingleAnsatz	correspondingAnsatz	= getCorrespondingAnsatz(
							mcSingleAnsatz, i, MCDglAnsatzTermSinCos.MCSINCOSType.SIN);
						if (correspondingAnsatz == null)	{
							rightSideSinPoly[i] = new MCPolynom(mcExpression, "0", t);
							if (!rightSideSinPoly[i].isPolynom(true))	{
								throw (new Exception("Internal Error while checking for Polynom!"));
							}
						} else if (correspondingAnsatz.mcPoly == null)	{
							rightSideSinPoly[i] = new MCPolynom(mcExpression, "1", t);
							if (!rightSideSinPoly[i].isPolynom(true))	{
								throw (new Exception("Internal Error while checking for Polynom!"));
							}
						} else	{
							rightSideSinPoly[i] = correspondingAnsatz.mcPoly;
						}
						if (correspondingAnsatz != null)	{
							correspondingAnsatz.counter++;
						}
						rightSideSinPolyStr[i] = rightSideSinPoly[i].reAssemble();

						leftSideSinPoly[i] = new MCPolynom(mcEval, leftSideSinPolyStr[i], t);
						if (!leftSideSinPoly[i].isPolynom(true))	{
							throw (new Exception("Fehler beim Testen des \"leftSideSinPoly\"[" + i + "] auf Polynom!"));
						}

						// ... afterwards collect the right-side-cos-polynom(=mcSingleAnsatz.mcPoly...
						correspondingAnsatz	= getCorrespondingAnsatz(
							mcSingleAnsatz, i, MCDglAnsatzTermSinCos.MCSINCOSType.COS);
						// A missing COS match gives a zero polynomial, so a pure-sine input still
						// compares the cos coefficients against zero.
						if (correspondingAnsatz == null)	{
							rightSideCosPoly[i] = new MCPolynom(mcExpression, "0", t);
							if (!rightSideCosPoly[i].isPolynom(true))	{
								throw (new Exception("Internal Error while checking for Polynom!"));
							}
						} else if (correspondingAnsatz.mcPoly == null)	{
							rightSideCosPoly[i] = new MCPolynom(mcExpression, "1", t);
							if (!rightSideCosPoly[i].isPolynom(true))	{
								throw (new Exception("Internal Error while checking for Polynom!"));
							}
						} else	{
							rightSideCosPoly[i] = correspondingAnsatz.mcPoly;
						}
						if (correspondingAnsatz != null)	{
							correspondingAnsatz.counter++;
						}
						rightSideCosPolyStr[i] = rightSideCosPoly[i].reAssemble();

						leftSideCosPoly[i] = new MCPolynom(mcEval, leftSideCosPolyStr[i], t);
						if (!leftSideCosPoly[i].isPolynom(true))	{
							throw (new Exception("Fehler beim Testen des \"leftSideCosPoly\"[" + i + "] auf Polynom!"));
						}
					}
					// Solves for all 2·(k+1) coefficients of every function at once. Failure
					// returns null, as in the polynomial case.
					MCMat.MCMatError	mcMatError		= determineSystemCoefficentsFromPolynoms(mcEval,
						leftSideSinPoly, leftSideCosPoly, rightSideSinPoly, rightSideCosPoly, Cs);
					if (mcMatError != MCMat.MCMatError.NOERROR)	{
						rc_str += "\r\nFehler beim Dgl.-System-Koeffizientenvergleich für die Berechnung der partikulären Lösung aufgetreten (SinCos-Ausdruck): ErrorCode [" + mcMatError + "].";
						return (null);
					}
					//-----------------------------------------------------------------------
					// add Counter to the rtList-Element of mcSingleAnsatz, for MCPolynom.
					//-----------------------------------------------------------------------
					mcSingleAnsatz.counter++;
				}
				//----------------------------------------------------------------------------------------------
				// D) Let's fix all those numbers to der nearest-Integer-Points, if it fits well within interval
				//----------------------------------------------------------------------------------------------
				for (int i=0; i<mcDglGew.mcDglFctList.Count; i++)	{
					for (int j=0; j<m; j++)	{
						// This rounding matters for step D', which tests coefficients for exactly
						// 0 and for absolute value exactly 1.
						Cs[i, j].alterGanzzahlWithTolerance(MCOptions.getMainOptionElement().polynomCoefficient_Ganzzahl_Tolerance);
					}
				}
				//----------------------------------------------------------------------------------------------
				// D') Determine res-Function to each and every one of the differential functions
				//----------------------------------------------------------------------------------------------
				string []	gesParticular		= new string[mcDglGew.mcDglFctList.Count];
				// Writes this Ansatz's particular solution for each function in symbolic form.
				// Coefficients equal to 0 are left out, ±1 becomes only a sign, and any other
				// coefficient appears by its scalar name, with its value carried in resScl.
				for (int i=0; i<mcDglGew.mcDglFctList.Count; i++)	{
					gesParticular[i] = "0";
					string		sinHomogenPart		= "0";
					string		cosHomogenPart   	= "0";
					string		homogenPart			= "0";
					string		sinStr				= "0";
					string		cosStr				= "0";
					if (mcSingleAnsatz.hasSinCos())	{
						sinStr = "sin(" + ttt + ")";
						cosStr = "cos(" + ttt + ")";
						// Indices below half of the row belong to sin and the rest to cos, each
						// mapped to powers t⁰..tᵏ. Example with m = 4: j = 1 gives t¹ in the sin
						// part, and j = 3 gives t^(3−2) = t¹ in the cos part.
						for (int j=0; j<Cs.GetLength(1); j++)	{
							if (MCScalar.abs(Cs[i, j]) != 0)	{
								if (j < Cs.GetLength(1)/2)	{
									string		tmp;
									if (MCScalar.abs(Cs[i, j]) == 1)	{
										tmp = MCExpression.getPowerFunctionString(t, j + iMulti);
										if (Cs[i, j].d_value < 0)	{
											MCExpression.doOperation(out tmp, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, tmp, null);
										}
									} else	{
										MCExpression.doOperation(out tmp, MCExpression.MCExprSymbolicOp.MCOP_MUL,
											Cs[i, j].name, MCExpression.getPowerFunctionString(t, j + iMulti));
									}
									MCExpression.doOperation(out sinHomogenPart, MCExpression.MCExprSymbolicOp.MCOP_PLUS,
										sinHomogenPart, tmp);
								} else	{
									string		tmp;
									if (MCScalar.abs(Cs[i, j]) == 1)	{
										tmp = MCExpression.getPowerFunctionString(t, j - Cs.GetLength(1)/2 + iMulti);
										if (Cs[i, j].d_value < 0)	{
											MCExpression.doOperation(out tmp, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, tmp, null);
										}
									} else	{
										MCExpression.doOperation(out tmp, MCExpression.MCExprSymbolicOp.MCOP_MUL,
											Cs[i, j].name, MCExpression.getPowerFunctionString(t, j - Cs.GetLength(1)/2 + iMulti));
									}
									MCExpression.doOperation(out cosHomogenPart, MCExpression.MCExprSymbolicOp.MCOP_PLUS,
										cosHomogenPart, tmp);
								}
							}
						}
						// The exponential factor multiplied in here is e^(alpha·t), built from
						// alpha·t alone, without beta.
						if (mcSingleAnsatz.hasExp())	{
							string		alphaxt		= string.Empty;
							MCExpression.doOperation(out alphaxt, MCExpression.MCExprSymbolicOp.MCOP_MUL,
								mcSingleAnsatz.alpha, t);
							string		expStr		= MCExpression.getPowerFunctionString("e", alphaxt);
							MCExpression.doOperation(out sinHomogenPart, MCExpression.MCExprSymbolicOp.MCOP_MUL,
								sinHomogenPart, expStr);
							MCExpression.doOperation(out cosHomogenPart, MCExpression.MCExprSymbolicOp.MCOP_MUL,
								cosHomogenPart, expStr);
						}
						string		sinPart	= string.Empty;
						string		cosPart	= string.Empty;
						MCExpression.doOperation(out sinPart, MCExpression.MCExprSymbolicOp.MCOP_MUL,
							sinHomogenPart, sinStr);
						MCExpression.doOperation(out cosPart, MCExpression.MCExprSymbolicOp.MCOP_MUL,
							cosHomogenPart, cosStr);
						MCExpression.doOperation(out gesParticular[i], MCExpression.MCExprSymbolicOp.MCOP_PLUS,
							sinPart, cosPart);
					} else	{
						for (int j=0; j<Cs.GetLength(1); j++)	{
							if (MCScalar.abs(Cs[i, j]) != 0)	{
								string		tmp;
								if (MCScalar.abs(Cs[i, j]) == 1)	{
									tmp = MCExpression.getPowerFunctionString(t, j + iMulti);
									if (Cs[i, j].d_value < 0)	{
										MCExpression.doOperation(out tmp, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, tmp, null);
									}
								} else	{
									MCExpression.doOperation(out tmp, MCExpression.MCExprSymbolicOp.MCOP_MUL,
										Cs[i, j].name, MCExpression.getPowerFunctionString(t, j + iMulti));
								}
								MCExpression.doOperation(out homogenPart, MCExpression.MCExprSymbolicOp.MCOP_PLUS,
									homogenPart, tmp);
							}
						}
						// As in the sin/cos branch, the factor is e^(alpha·t) without beta.
						if (mcSingleAnsatz.hasExp())	{
							string		alphaxt		= string.Empty;
							MCExpression.doOperation(out alphaxt, MCExpression.MCExprSymbolicOp.MCOP_MUL,
								mcSingleAnsatz.alpha, t);
							string		expStr		= MCExpression.getPowerFunctionString("e", alphaxt);
							MCExpression.doOperation(out homogenPart, MCExpression.MCExprSymbolicOp.MCOP_MUL,
								homogenPart, expStr);
						}
						gesParticular[i] = homogenPart;
					}
					// The contributions of successive Ansätze are summed per function.
					MCExpression.doOperation(out resDgl[i], MCExpression.MCExprSymbolicOp.MCOP_PLUS,
						resDgl[i], gesParticular[i]);

					// All coefficients go into resScl, zero and ±1 ones included. Step F removes
					// those whose names do not occur in the result string.
					for (int j=0; j<Cs.GetLength(1); j++)	{
						resScl[i].Add(Cs[i, j]);
					}
				}
				// Moves the numbering past this Ansatz's m coefficients so the next Ansatz's names
				// do not collide. Example: cidx 4 with m = 4 gives 8 next.
				cidx += Cs.GetLength(1);
			}
			//----------------------------------------------------------------------------------------------
			// E) final check & overall re-shuffling is conducted
			//----------------------------------------------------------------------------------------------
			foreach (MCDglSingleAnsatz mcSingleAnsatz in this.rtList)	{
				// Every merged entry must have been counted exactly once, either as processed or
				// as a skipped linked COS entry. Otherwise a message is appended and null is
				// returned.
				if (mcSingleAnsatz.counter != 1)	{
					rc_str += ("\r\nFehler beim abschließenden Selbst-Check des Ansatzverfahrens entdeckt! Die globale Ansatz-Liste wurde nicht konsistent bearbeitet!" +
						"\r\n\ncounter=[" + mcSingleAnsatz.counter + "]" +
						"\r\nAnsatz: [" + mcSingleAnsatz.assembleAnsatzStr() + "]");
					return (null);
				}
			}
			// Every per-equation entry must have been used exactly once as a right-side match. An
			// entry never matched, or matched by two merged Ansätze, fails here. The message
			// indexes mcDglFctList with the same i, so both collections are expected to be of
			// equal length.
			for (int i=0; i<this.mcDglAnsatzArray.Length; i++)	{
				foreach (MCDglSingleAnsatz mcSingleAnsatz in this.mcDglAnsatzArray[i].rtList)	{
					if (mcSingleAnsatz.counter != 1)	{
						rc_str += ("\r\nFehler beim abschließenden Selbst-Check des Ansatzverfahrens entdeckt! Die Ansatz-Liste der [" + (i+1) + "]-ten Dgl. um Teil-Funktion [" + mcDglGew.mcDglFctList[i].yName + "] herum wurde nicht konsistent bearbeitet!" +
							"\r\n\ncounter=[" + mcSingleAnsatz.counter + "]" +
							"\r\nAnsatz: [" + mcSingleAnsatz.assembleAnsatzStr() + "]");
						return (null);
					}
				}
			}
			
			//----------------------------------------------------------------------------------------------
			// F) Now handle cidx-indices and alter them accordingly before the are send to the GUI,
			//    because here things can happen a bit abnormal:
			// coefficient-names and fctStr-string
			//----------------------------------------------------------------------------------------------
			for (int i=0; i<mcDglGew.mcDglFctList.Count; i++)	{
				// Numbering restarts at the first coefficient index for every function, so each
				// function's coefficients are numbered on their own.
				cidx = solutionsOfChPolynomForYh.Length+1;
				for (int j=0; j<resScl[i].Count; j++)	{
					MCScalar		mcScalar		= (MCScalar) resScl[i][j];
					// Scalars whose names do not occur in the result string (value 0 or ±1) are
					// dropped. j is decremented so the element shifted into this slot is still
					// examined.
					if (!MCExpression.containsSymbol(mcScalar.name, resDgl[i]))	{
						resScl[i].RemoveAt(j--);
					} else	{
						// This is the name expected for the j-th remaining scalar. A differing
						// name is replaced both in the string and on the scalar, closing the gaps
						// left by dropped scalars. Example: if the scalar at position 1 was
						// dropped, the former position-2 scalar gets the position-1 name.
						string 	dummy		= getCiName(mcDglGew, cidx, i, j);
						if (string.Compare(mcScalar.name, dummy) != 0)	{
							// die String-repräsentation hat noch altes Symbol...
							// austauschen...
							MCExpression.exchangeSymbols(ref resDgl[i], mcScalar.name, dummy);
							mcScalar.name = dummy;
						}
					}
				}
			}
			for (int i=0; i<mcAddDglFct.Length; i++)	{
				// The results are written into the function objects created at the start, one per
				// function of the system.
				mcAddDglFct[i].mcFct.fctStr = resDgl[i];
				mcAddDglFct[i].mcScalarList = resScl[i];
			}

			return (mcAddDglFct);
		}

		/// <summary>
		/// Polynomial comparison. Unknown Ci[e, p] is column e·m + p (m = Ci.GetLength(1)). Row i
		/// compares the coefficient of t^(i % m) in equation i / m. Example: two functions with m =
		/// 3 give size 6; row 4 compares t¹ in equation 1, and column 2 is Ci[0, 2].
		/// </summary>
		private MCMat.MCMatError determineSystemCoefficentsFromPolynoms(MCExpressionEval mcExpressionEval,
			MCPolynom []leftSidePoly, MCPolynom []rightSidePoly, MCScalar [,] Ci)
		{
			int			size				= Ci.GetLength(0) * Ci.GetLength(1);
			MCMat		mcCoefficientMatrix	= new MCMat("Koeff.Glg.System", size, size);
			MCMat		mcSolutionVector	= new MCMat("Koeff.Vector", size, 1);
			MCMat		mcRightSideVector	= new MCMat("RightSideVector", size, 1);

			// All three matrices are initialised through emptyFill before the loops below set only
			// the cells that have a matching term.
			MCMat.emptyFill(mcCoefficientMatrix);
			MCMat.emptyFill(mcSolutionVector);
			MCMat.emptyFill(mcRightSideVector);

			for (int i=0; i<mcCoefficientMatrix.rows; i++)	{
				int	tnr = i / Ci.GetLength(1);
				int	pnr = i % Ci.GetLength(1);
				for (int j=0; j<mcCoefficientMatrix.columns; j++)	{
					// For cell (i, j), the t^pnr term of equation tnr's left side is looked up.
					// Its coefficient string is read as a polynomial in unknown j's name, and if
					// the first element of that polynomial has power 1, its coefficient goes into
					// the matrix. Only that first element is inspected.
					for (int k=0; k<leftSidePoly[tnr].elements.Count; k++)	{
						if (leftSidePoly[tnr].elements[k].isOfPower(pnr))	{
							MCPolynom	tmpPoly	= new MCPolynom(mcExpressionEval,
								leftSidePoly[tnr].elements[k].coeffStr,
								Ci[j / Ci.GetLength(1), j % Ci.GetLength(1)].name);
							if (tmpPoly.isPolynom(true) && tmpPoly.elements[0].isOfPower(1))	{
								mcCoefficientMatrix.m[i, j] = tmpPoly.elements[0].coefficient;
								break;
							}
						}
					}
				}
				// The right-hand entry is the coefficient of t^pnr in equation tnr's input
				// polynomial. Rows without such a term keep their initial value.
				for (int k=0; k<rightSidePoly[tnr].elements.Count; k++)	{
					if (rightSidePoly[tnr].elements[k].isOfPower(pnr))	{
						mcRightSideVector.m[i, 0] = rightSidePoly[tnr].elements[k].coefficient;
						break;
					}
				}
			}

			// Evaluation turns any symbolic entries into numbers before solving.
			mcCoefficientMatrix	= mcExpressionEval.eval(mcCoefficientMatrix).mcMat;
			mcRightSideVector	= mcExpressionEval.eval(mcRightSideVector).mcMat;

			// Gauss-Jordan solve with the inherited tolerance. Any error code is passed up
			// unchanged, and the Ci scalars are then not written.
			MCMat.MCMatError	mcMatError			= MCMat.solve_GJP_WithSingularityAndUnitVectors(mcCoefficientMatrix,
				mcSolutionVector, mcRightSideVector, Const_GJP_SolverTolerance, new MCScalar(0.0), -1, out _);
			if (mcMatError != MCMat.MCMatError.NOERROR)	{
				return (mcMatError);
			}

			// The solution vector uses the same order as the columns, so entry i goes back to Ci[i
			// / m, i % m].
			for (int i=0; i<mcSolutionVector.rows; i++)	{
				int		j	= i / Ci.GetLength(1);
				int		k	= i % Ci.GetLength(1);
				Ci[j, k].getNumericValueFrom(mcSolutionVector.m[i, 0]);
			}

			return (MCMat.MCMatError.NOERROR);
		}

		/// <summary>
		/// Sin/cos comparison. The first half of the rows compares sin coefficients and the second
		/// half cos coefficients; each half has n·(m/2) rows, ordered by equation and then by power
		/// of t. Columns still cover all unknowns in row-major order. Example: two functions with m
		/// = 4 give size 8; row 5 is a cos row with tnr = (5−4)/2 = 0 and pnr = 5 % 2 = 1, so t¹ in
		/// the cos part of equation 0.
		/// </summary>
		private MCMat.MCMatError determineSystemCoefficentsFromPolynoms(MCExpressionEval mcExpressionEval,
			MCPolynom []leftSideSinPoly, MCPolynom []leftSideCosPoly, MCPolynom []rightSideSinPoly,
            MCPolynom []rightSideCosPoly, MCScalar [,] Ci)
		{
			int			size				= Ci.GetLength(0) * Ci.GetLength(1);
			MCMat		mcCoefficientMatrix	= new MCMat("Koeff.Glg.System", size, size);
			MCMat		mcSolutionVector	= new MCMat("Koeff.Vector", size, 1);
			MCMat		mcRightSideVector	= new MCMat("RightSideVector", size, 1);
			
			MCMat.emptyFill(mcCoefficientMatrix);
			MCMat.emptyFill(mcSolutionVector);
			MCMat.emptyFill(mcRightSideVector);

			for (int i=0; i<mcCoefficientMatrix.rows; i++)	{
				// In the second half, i % (m/2) still yields the power, because size/2 = n·m/2 is
				// a multiple of m/2.
				int	tnr = (i < (size/2)) ? (i/(Ci.GetLength(1)/2)) : ((i-size/2)/(Ci.GetLength(1)/2));
				int	pnr = i % (Ci.GetLength(1)/2);
				// Sin rows read from the sin part of the left side and cos rows from the cos part.
				// The extraction of each cell works as in the polynomial overload.
				if (i < (size/2))	{
					for (int j=0; j<mcCoefficientMatrix.columns; j++)	{
						for (int k=0; k<leftSideSinPoly[tnr].elements.Count; k++)	{
							if (leftSideSinPoly[tnr].elements[k].isOfPower(pnr))	{
								MCPolynom	tmpPoly	= new MCPolynom(mcExpressionEval,
									leftSideSinPoly[tnr].elements[k].coeffStr,
									Ci[j / Ci.GetLength(1), j % Ci.GetLength(1)].name);
								if (tmpPoly.isPolynom(true) && tmpPoly.elements[0].isOfPower(1))	{
									mcCoefficientMatrix.m[i, j] = tmpPoly.elements[0].coefficient;
									break;
								}
							}
						}
					}
				} else	{
					for (int j=0; j<mcCoefficientMatrix.columns; j++)	{
						for (int k=0; k<leftSideCosPoly[tnr].elements.Count; k++)	{
							if (leftSideCosPoly[tnr].elements[k].isOfPower(pnr))	{
								MCPolynom	tmpPoly	= new MCPolynom(mcExpressionEval,
									leftSideCosPoly[tnr].elements[k].coeffStr,
									Ci[j / Ci.GetLength(1), j % Ci.GetLength(1)].name);
								if (tmpPoly.isPolynom(true) && tmpPoly.elements[0].isOfPower(1))	{
									mcCoefficientMatrix.m[i, j] = tmpPoly.elements[0].coefficient;
									break;
								}
							}
						}
					}
				}
				// Right-hand entries come from the equation's SIN or COS input polynomial,
				// matching the half the row belongs to.
				if (i < (size/2))	{
					for (int k=0; k<rightSideSinPoly[tnr].elements.Count; k++)	{
						if (rightSideSinPoly[tnr].elements[k].isOfPower(pnr))	{
							mcRightSideVector.m[i, 0] = rightSideSinPoly[tnr].elements[k].coefficient;
							break;
						}
					}
				} else	{
					for (int k=0; k<rightSideCosPoly[tnr].elements.Count; k++)	{
						if (rightSideCosPoly[tnr].elements[k].isOfPower(pnr))	{
							mcRightSideVector.m[i, 0] = rightSideCosPoly[tnr].elements[k].coefficient;
							break;
						}
					}
				}
			}

			mcCoefficientMatrix	= mcExpressionEval.eval(mcCoefficientMatrix).mcMat;
			mcRightSideVector	= mcExpressionEval.eval(mcRightSideVector).mcMat;

			// As in the polynomial overload, a solver error is returned unchanged and leaves the
			// Ci scalars unwritten.
			MCMat.MCMatError	mcMatError			= MCMat.solve_GJP_WithSingularityAndUnitVectors(mcCoefficientMatrix,
				mcSolutionVector, mcRightSideVector, Const_GJP_SolverTolerance, new MCScalar(0.0), -1, out _);
			if (mcMatError != MCMat.MCMatError.NOERROR)	{
				return (mcMatError);
			}

			// The solution is copied back in the same row-major column order used to build the
			// matrix.
			for (int i=0; i<mcSolutionVector.rows; i++)	{
				int		j	= i / Ci.GetLength(1);
				int		k	= i % Ci.GetLength(1);
				Ci[j, k].getNumericValueFrom(mcSolutionVector.m[i, 0]);
			}

			return (MCMat.MCMatError.NOERROR);
		}
	}
}
