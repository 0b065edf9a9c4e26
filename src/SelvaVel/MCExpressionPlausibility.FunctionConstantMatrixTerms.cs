/*
 * Simplifies function calls, constants, matrices and user functions as terms during plausibility
 * checking of symbolic expression strings. The function term's makePlausible first rewrites sqr
 * and sqrt as pow and ln as log, and hands exp to doExp. It then branches on arity: one-argument
 * calls, pow, bounded functions and three-argument calls each get their own simplification. Each
 * result is an MCPlbResult pairing an expression string with a sign flag. Signs are moved out of
 * strings into flags and back, and several branches toggle the term's own negative field, which
 * becomes the returned sign at the end.
 */
using System;
using System.Collections.Generic;

namespace SelvaVel
{
	public partial class MCExpressionPlausibility : MCExpression
	{
	#region MCPlausibilityTerm's
		public partial class MCPlausibilityTermFunction: MCPlausibilityTerm
		{ 		// Funktionsausdruck
			/// <summary>
			/// Rewrites fct and arg in place for sqr, sqrt and ln, so a later call on the same term
			/// sees the pow or log form. plbRes counts as unset until a branch assigns its string;
			/// the final fallbacks use that to rebuild the call unchanged.
			/// </summary>
			public override MCPlbResult makePlausible()
			{
				// s2, s4 and s5 receive the first to third arguments; s3 receives the value
				// returned by the argument splitters and is used as a text offset in the
				// bounded-function branch.
				String s2, s3, s4, s5;
				MCPlausibilityTerm  t;

				MCExpressionPlausibility.MCPlbResult plbRes = new MCExpressionPlausibility.MCPlbResult();

				// Example: sqrt with arg "(x)" becomes pow with arg "(x,0.5)", which the
				// two-argument case below then splits and simplifies like any pow call.
				if((fct.mcTrigFunction == MCSymTab.MCTrigFct.MCsqr) ||
				   (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCsqrt))
				{							// sqr(x), sqrt(x) sind vom Auswerter nicht implementiert
					// A null lookup means the symbol table has no pow entry; the exception shows
					// the function name and at most 64 characters of the argument.
					MCPlbSymTab inner_fct = T.plausibilitySymLook("pow");
					if(inner_fct == null)
					{
						throw (new Exception("Interner Datenfehler bei Plausibilitätsprüfung von Funktion "
                                             + fct.name
                                             + ": \r\n"
                                             + "[" + fct.name
                                             + limitedOnEPSL(arg, 64)
                                             + "]"
                        ));
					}
					String buf = (fct.mcTrigFunction == MCSymTab.MCTrigFct.MCsqr) ? "2" : "0.5";
					// arg is rebuilt as a two-element argument list, the inner argument then the
					// exponent, so the MCFct2 branch can split it like a written pow call.
					arg = "("
                          + determineInnerRoundBrackets(arg)
                          + ","
	                      + buf
	                      + ")";
					fct = inner_fct;
				}
				else if(fct.mcTrigFunction == MCSymTab.MCTrigFct.MCexp)
				{
				    // exp returns here, before the switch; doExp gets the argument without its
				    // outer round brackets, and the term's sign is copied directly.
				    plbRes.str = doExp(determineInnerRoundBrackets(this.arg));
				    plbRes.negative = this.negative;

				    return plbRes;
				}
				else if(fct.mcTrigFunction == MCSymTab.MCTrigFct.MCln)
				{
					// ln is replaced by the log descriptor and keeps the same argument text, then
					// continues into the one-argument case.
					MCPlbSymTab inner_fct = T.plausibilitySymLook("log");
					if(inner_fct == null)
					{
						throw (new Exception("Interner Datenfehler bei Plausibilitätsprüfung von Funktion "
                                             + fct.name
                                             + ": \r\n"
                                             + "[" + fct.name
                                             + limitedOnEPSL(arg, 64)
                                             + "]"
                        ));
					}

					fct = inner_fct;
				}

				// Only the three listed arity ids assign plbRes.str; for any other id the string
				// stays unset and only the sign is filled in.
				switch(fct.plbId)
				{
					case MCPlbSymTab.MCPlbExprId.MCFct1: 	// einstelligen Funktionen
						getFirstFctArg(fct, arg, out s2);

						t = T.getTermTypeData(s2);

						// The argument is simplified recursively by parsing s2 into a term and
						// calling its own makePlausible.
						MCExpressionPlausibility.MCPlbResult arg_plb_result = t.makePlausible();
						
						// The simplified string is parsed again. If that parse reports a leading
						// sign, the string is negated with a preceding-minus operation and the
						// flag flips, so the pair still denotes the same value with the sign held
						// in the flag.
						t = T.getTermTypeData(arg_plb_result.str);
						if(t.negative == true)
						{
							doOperation(out arg_plb_result.str, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, arg_plb_result.str, null);
							arg_plb_result.negative = !arg_plb_result.negative;
							t.negative = false;
						}
						// Odd functions pull the argument's sign out onto the whole term (sin of
						// -x becomes -sin of x). Even functions drop it (cos of -x becomes cos of
						// x). After this an argument sign only survives for functions without
						// symmetry.
						if((fct.symmetry == MCPlbSymTab.MCPlbSymmetry.MCODD) &&
						   (arg_plb_result.negative == true))
						{
							negative = !negative;
							arg_plb_result.negative = false;
						}
						else if((fct.symmetry == MCPlbSymTab.MCPlbSymmetry.MCEVEN) &&
							    (arg_plb_result.negative == true))
							arg_plb_result.negative = false;

						// Funktionsargumente '0','1','-1' nach Symmetrie bearbeiten
						double d1;
						// The sign lives in the flag, not in the string, so it is put back onto
						// the parsed number before the 0, 1 and -1 tests.
						bool isDouble = isSingleNumber(arg_plb_result.str, out d1);
						if(isDouble && arg_plb_result.negative)
							d1 = -d1;

						// When the function descriptor holds a named value for argument 0, 1 or
						// -1, that name is the result. The -1 test can only match for functions
						// without symmetry, because the symmetry step above has already cleared
						// the flag for odd and even functions.
						if((isDouble == true) && (d1 == 0.0) &&
						   (fct.Value0 != null))
						{
							plbRes.str = fct.Value0.name;
						}
						else if((isDouble == true) && (d1 == 1.0) &&
						        (fct.Value1 != null))
						{
							plbRes.str = fct.Value1.name;
						}
						else if((isDouble == true) && (d1 == -1.0) &&
						        (fct.ValueNeg1 != null))
						{
							plbRes.str = fct.ValueNeg1.name;
						}
						else if((t.getTermType() == MCPlausibilityTermType.FUNCTION) &&
						      (String.Compare(((MCPlausibilityTermFunction)t).fct.name, fct.inverse) == 0))
						{  	// f(f^-1(x)) => x
							String s;
							getFirstFctArg(((MCPlausibilityTermFunction)t).fct,
                                           ((MCPlausibilityTermFunction)t).arg,
                                           out s);

							// The inner call's own argument is simplified. Its sign is then moved
							// through the inner function's symmetry: an odd inner function passes
							// it onto the outer argument's flag, and an even one drops it.
							MCExpressionPlausibility.MCPlbResult result = T.getTermTypeData(s).makePlausible();
							if(((MCPlausibilityTermFunction)t).fct.symmetry == MCPlbSymTab.MCPlbSymmetry.MCODD)
							{
								if(result.negative == true)
								{
									arg_plb_result.negative = !arg_plb_result.negative;
									result.negative = false;
								}
							}
							else if(((MCPlausibilityTermFunction)t).fct.symmetry == MCPlbSymTab.MCPlbSymmetry.MCEVEN)
							{
								if(result.negative == true)
									result.negative = false;
							}

							// Any sign still on the inner result is written back into its string
							// before that string becomes the answer.
							if(result.negative == true)
							{
								doOperation(out result.str, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, result.str, null);
							}

							// With a positive outer argument the result is just the inner value.
							// With a negative one, an odd outer function toggles the term's sign
							// and an even one ignores the sign. Other cases leave plbRes unset and
							// fall to the normal handling below.
							if(arg_plb_result.negative == false)
							{
								plbRes.str = result.str;
							}							
							else
							{
								if(fct.symmetry == MCPlbSymTab.MCPlbSymmetry.MCODD)
								{				// negativen wird dann
									plbRes.str = result.str;
									negative = !negative;
									arg_plb_result.negative = false;	// auf positiv negiert
								}
								else if(fct.symmetry == MCPlbSymTab.MCPlbSymmetry.MCEVEN)
								{
									plbRes.str = result.str;
									arg_plb_result.negative = false;
								}
								else if(fct.mcTrigFunction == MCSymTab.MCTrigFct.MCexp)
								{
									doOperation(out plbRes.str, MCExprSymbolicOp.MCOP_DIV, "1", result.str);
									arg_plb_result.negative = false;
								}
							}
						}
						else if(fct.isStdTrigFunction())
						{				// 'sin()','cos()' oder 'tan()' mit Argument-'times pi'
							// Tests whether the argument is an integer multiple of pi/4 by forming
							// 4*arg/pi and checking it numerically. Example: arg "pi/2" gives
							// 4*(pi/2)/pi = 2, so sin is evaluated at 2/4*pi, d = 1, and the
							// result is "1".
							String buf = "";

							doOperation(out buf, MCExprSymbolicOp.MCOP_DIV, arg_plb_result.str, "pi");
							doOperation(out buf, MCExprSymbolicOp.MCOP_MUL, "4", buf);
	
							double expr_arg;
							if(isSingleNumber(T.checkPlausibility(buf), out expr_arg) &&
							   MCScalar.isGanzZahl(expr_arg) &&
							   (fct.func1_ptr != null))
							{
								// komplettes Argument als 'n*pi/4' herausgelöst ist eine Ganzzahl
								if(arg_plb_result.negative == true)
									expr_arg = -expr_arg;
								// func1_ptr evaluates the function numerically. The result d is
								// matched within Const_deltaPrecisionOfTrigResult against the
								// listed exact forms. Negative matches keep the positive form and
								// toggle the term's sign. Values beyond ±1.0e4 are treated as
								// poles and become infinity. Unmatched values leave plbRes unset.
								double d = fct.func1_ptr(expr_arg/4.0*Math.PI);

								// jede Winkelgröße aus Vielfachen von pi/4 ist auf +/- '1' 'sqrt(2)' '1/sqrt(2)' plausibel
								if(Math.Abs(d) < Const_deltaPrecisionOfTrigResult)
									plbRes.str = "0";
								else if(MCVarious.deltaPrecision(d, 1.0) < Const_deltaPrecisionOfTrigResult)
										plbRes.str = "1";
								else if(MCVarious.deltaPrecision(d, Math.Sqrt(2.0)) < Const_deltaPrecisionOfTrigResult)
										plbRes.str = "sqrt(2)";
								else if(MCVarious.deltaPrecision(d, 1.0/Math.Sqrt(2.0)) < Const_deltaPrecisionOfTrigResult)
										plbRes.str = "1/sqrt(2)";
								else if(d > 1.0e4)	// tan(): 4x90 Grad => '1/0'
									plbRes.str = mcInf_SysStr;
								else if(MCVarious.deltaPrecision(d, -1.0) < Const_deltaPrecisionOfTrigResult)
								{
									plbRes.str = "1";
									negative = !negative;
								}
								else if(MCVarious.deltaPrecision(d, -Math.Sqrt(2.0)) < Const_deltaPrecisionOfTrigResult)
								{
									plbRes.str = "sqrt(2)";
									negative = !negative;
								}
								else if(MCVarious.deltaPrecision(d, -1.0/Math.Sqrt(2.0)) < Const_deltaPrecisionOfTrigResult)
								{
									plbRes.str = "1/sqrt(2)";
									negative = !negative;
								}
								else if(d < -1.0e4)	// tan(): 4x90 Grad => '1/0'
								{
									plbRes.str = mcInf_SysStr;
									negative = !negative;	// symmetrische Pole über bzw. unter der Nulllinie
								}
							}
							else
							{
								// Second try with multiples of pi/6 (30 degrees) via 6*arg/pi.
								// Example: arg "pi/6" gives 1, sin(pi/6) = 0.5 and the result is
								// "1/2". Multiples of pi/6 that are also multiples of pi/4, such
								// as 3*pi/6, already matched in the test above.
								doOperation(out buf, MCExprSymbolicOp.MCOP_DIV, arg_plb_result.str, "pi");
								doOperation(out buf, MCExprSymbolicOp.MCOP_MUL, "6", buf);
								if(isSingleNumber(T.checkPlausibility(buf), out expr_arg) &&
								   MCScalar.isGanzZahl(expr_arg) &&
								   (fct.func1_ptr != null))
								{								// Winkelwert als Vielfaches von 30 Grad
									if(arg_plb_result.negative == true)
										expr_arg = -expr_arg;
									double d = fct.func1_ptr(expr_arg/6.0*Math.PI);
									if(MCVarious.deltaPrecision(d, 2.0) < Const_deltaPrecisionOfTrigResult)
										plbRes.str = "2";
									else if(MCVarious.deltaPrecision(d, 1.0/2.0) < Const_deltaPrecisionOfTrigResult)
											plbRes.str = "1/2";
									else if(MCVarious.deltaPrecision(d, Math.Sqrt(3.0)/2.0) < Const_deltaPrecisionOfTrigResult)
										plbRes.str = "sqrt(3)/2";
									else if(MCVarious.deltaPrecision(d, 2.0/Math.Sqrt(3.0)) < Const_deltaPrecisionOfTrigResult)
										plbRes.str = "2/sqrt(3)";
									else if(MCVarious.deltaPrecision(d, Math.Sqrt(3.0)) < Const_deltaPrecisionOfTrigResult)
										plbRes.str = "sqrt(3)";
									else if(MCVarious.deltaPrecision(d, 1.0/Math.Sqrt(3.0)) < Const_deltaPrecisionOfTrigResult)
										plbRes.str = "1/sqrt(3)";
									else if(MCVarious.deltaPrecision(d, -2.0) < Const_deltaPrecisionOfTrigResult)
									{
										plbRes.str = "2";
										negative = !negative;
									}
									else if(MCVarious.deltaPrecision(d, -1.0/2.0) < Const_deltaPrecisionOfTrigResult)
									{
										plbRes.str = "1/2";
										negative = !negative;
									}
									else if(MCVarious.deltaPrecision(d, -Math.Sqrt(3.0)/2.0) < Const_deltaPrecisionOfTrigResult)
									{
										plbRes.str = "sqrt(3)/2";
										negative = !negative;
									}
									else if(MCVarious.deltaPrecision(d, -2.0/Math.Sqrt(3.0)) < Const_deltaPrecisionOfTrigResult)
									{
										plbRes.str = "2/sqrt(3)";
										negative = !negative;
									}
									else if(MCVarious.deltaPrecision(d, -Math.Sqrt(3.0)) < Const_deltaPrecisionOfTrigResult)
									{
										plbRes.str = "sqrt(3)";
										negative = !negative;
									}
									else if(MCVarious.deltaPrecision(d, -1.0/Math.Sqrt(3.0)) < Const_deltaPrecisionOfTrigResult)
									{
										plbRes.str = "1/sqrt(3)";
										negative = !negative;
									}
								}
							}
						}

						// Normal handling: no special value applied, so the sign is written back
						// into the argument string and the call is rebuilt around the simplified
						// argument.
						if(plbRes.isSet() == false)
						{			// Funktionsbehandlung normal
						   	if(arg_plb_result.negative == true)
								doOperation(out arg_plb_result.str, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, arg_plb_result.str, null);

							plbRes.str = fct.name + "(" + arg_plb_result.str + ")";
						}
						break;
					case MCPlbSymTab.MCPlbExprId.MCFct2: 	// zweistellige Funktionen
						// Both arguments come back in s2 and s4. The bounded-function test below
						// reads arg at index s3.Length + 2, the position just after "(" + s3 +
						// ")".
						s3 = getFirstAndSecondFctArg(fct, arg, out s2, out s4);

						// Both arguments are simplified first, so every rewrite below works on
						// their simplified strings.
						s2 = T.checkPlausibility(s2);
						s4 = T.checkPlausibility(s4);

						if(fct.mcTrigFunction == MCSymTab.MCTrigFct.MCpow)
						{
							bool hasSecondArgAsNumber;
							double exponent;

							t = T.getTermTypeData(s2);

		  					hasSecondArgAsNumber = isSingleNumber(s4, out exponent);

							// A numeric exponent is distributed over the factors of a product or
							// fraction base. Any other base, or a non-numeric exponent, goes to
							// the general pow rebuild further down.
							if((hasSecondArgAsNumber == true) &&
							   ((t.getTermType() == MCPlausibilityTermType.PRODUCT) ||
								(t.getTermType() == MCPlausibilityTermType.FRACTION)))
							{
								String num = "1", den = "1";
								String s;

								// A negative exponent is turned positive by inverting the base. A
								// product becomes the fraction 1 over its num part, and a fraction
								// swaps num and den. Each operand is copied before swapOperands,
								// so the lists of t are left unchanged. Example: pow(a*b,-2) is
								// treated as (1/(a*b))^2.
								if(exponent < 0.0)
								{			// bei negativem Exponenten Multiplikand und Divisor tauschen
									MCPlausibilityTermFraction invT;
									if(t.getTermType() == MCPlausibilityTermType.PRODUCT)
									{
										MCPlbSumDetailOperand op = new MCPlbSumDetailOperand();

										op.numerator = "1";
										op.denominator = ((MCPlausibilityTermProduct)t).num;

										List<MCPlbSumOperand> l = new List<MCPlbSumOperand>();

										foreach(MCPlbSumOperand planOp in
                                                ((MCPlausibilityTermProduct)t).productOrFractionList)
										{
											l.Add(planOp.getCopy().swapOperands());
										}
										op.productOrFractionList = l;
										invT = new MCPlausibilityTermFraction(T, op,
                                                                              op.productOrFractionList);
										invT.negative = t.negative;
									}
									else
									{
										MCPlbSumDetailOperand op = new MCPlbSumDetailOperand();

										op.numerator = ((MCPlausibilityTermFraction)t).den;
										op.denominator = ((MCPlausibilityTermFraction)t).num;
										List<MCPlbSumOperand> l = new List<MCPlbSumOperand>();

										foreach(MCPlbSumOperand planOp in
                                                ((MCPlausibilityTermFraction)t).productOrFractionList)
										{
											l.Add(planOp.getCopy().swapOperands());
										}
										op.productOrFractionList = l;
										invT = new MCPlausibilityTermFraction(T, op,
                                                                              op.productOrFractionList);
										invT.negative = t.negative;
									}
									t = invT;

									exponent = -exponent;
								}

								num = "1";
								den = "1";
								// Numerator-only operands: a leading '-' is stripped and toggles
								// the base's sign, and "1" is skipped. Each factor is split into
								// base and power, and the power is multiplied by the exponent and
								// snapped to an integer within tolerance. A numeric base is
								// evaluated to a scalar and multiplied into num. A non-numeric
								// base whose power changes to an integer goes into num as
								// base^power. Anything else goes into den, which is raised to the
								// exponent as a whole later.
								foreach(MCPlbSumOperand mcSumDetailOp in
                                        (t.getTermType() == MCPlausibilityTermType.PRODUCT)
                                            ? ((MCPlausibilityTermProduct)t).productOrFractionList
                                            : ((MCPlausibilityTermFraction)t).productOrFractionList)
								{			// einzelne zusammengejointe Ausdrücke der vormals jeweiligen
											// multiplikativen und divisiven Matrix einzeln überprüfen
									if(mcSumDetailOp.hasDenominator() == false)
									{		// 1. Zähler
										if(mcSumDetailOp.numerator[0] == '-')
										{
											s = mcSumDetailOp.numerator.Substring(1);
											t.negative = !t.negative;
										}
										else
										{
											s = mcSumDetailOp.numerator;
										}

										if(isNumberOne(s) == false)
										{
											String nextTerm;
											String exp;

											T.isSinglePowerFunction(s, out nextTerm, out exp, true);

											double dPower;
											if(isSingleNumber(exp, out dPower))
											{

												MCScalar mcPower =
                                                    new MCScalar(dPower * exponent);

												mcPower.alterGanzzahlWithTolerance(Const_deltaPrecisionOfTrigResult);
												double power = mcPower.d_value;
												double dBase;
												if(isSingleNumber(nextTerm, out dBase))
												{
													String exprStr = getPowerFunctionString(nextTerm, power, Const_deltaPrecisionOfTrigResult);
													MCExpressionEval mcEval = new MCExpressionEval(T);
													// The power of a numeric base is evaluated by the
													// expression evaluator. A non-scalar result aborts
													// with an exception, because only a number can be
													// multiplied into num as text.
													MCSymTab mcEvalRes = mcEval.eval(exprStr, 0);
													if(mcEvalRes.isScalar() == false)
														throw (new Exception("Potenzierter Ausdruck "
                                                                             + "["
                                                                             + limitedOnEPSL(exprStr, 64)
                                                                             + "] "
                                                                             + "liefert keinen Skalar!"));

													doOperation(out num, MCExprSymbolicOp.MCOP_MUL, num,
													            mcEvalRes.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false));
												}
												else if(((dPower != 1.0) && MCScalar.isGanzZahl(power)))
												{
													doOperation(out num, MCExprSymbolicOp.MCOP_MUL, num,
	                                                            getPowerFunctionString(nextTerm, power,
	                                                                                   Const_deltaPrecisionOfTrigResult));
												}
												else
												{
													doOperation(out den, MCExprSymbolicOp.MCOP_MUL, den, s);
												}
											}
											else
											{
												doOperation(out den, MCExprSymbolicOp.MCOP_MUL, den, s);
											}

										}
									}
								}		// end 1. Zähler

								// Denominator-only operands of a fraction follow the same rules,
								// collecting into numPow1 and denPow1, so the four strings can be
								// combined differently below.
								String numPow1 = "1";
								String denPow1 = "1";

								if(t.getTermType() == MCPlausibilityTermType.FRACTION)
								{
									foreach(MCPlbSumOperand mcSumDetailOp in
                                            ((MCPlausibilityTermFraction)t).productOrFractionList)
									{		// 2. Nenner
										if(mcSumDetailOp.hasNumerator() == false)
										{
											if(mcSumDetailOp.denominator[0] == '-')
											{
												s = mcSumDetailOp.denominator.Substring(1);
												t.negative = !t.negative;
											}
											else
											{
												s = mcSumDetailOp.denominator;
											}

											if(isNumberOne(s) == false)
											{
												String nextTerm;
												String exp;

												T.isSinglePowerFunction(s, out nextTerm, out exp, true);

												double dPower;
												if(isSingleNumber(exp, out dPower))
												{
													MCScalar mcPower = new MCScalar(dPower * exponent);

													mcPower.alterGanzzahlWithTolerance(Const_deltaPrecisionOfTrigResult);
													double power = mcPower.d_value;
													double dBase;
													if(isSingleNumber(nextTerm, out dBase))
													{
														String exprStr = getPowerFunctionString(nextTerm, power, Const_deltaPrecisionOfTrigResult);
														MCExpressionEval mcEval = new MCExpressionEval(T);
														MCSymTab mcEvalRes = mcEval.eval(exprStr, 0);
														if(mcEvalRes.isScalar() == false)
															throw (new Exception("Potenzierter Ausdruck "
                                                                                 + "["
                                                                                 + limitedOnEPSL(exprStr, 64)
                                                                                 + "] "
                                                                                 + "liefert keinen Skalar!"));

														doOperation(out numPow1, MCExprSymbolicOp.MCOP_MUL, numPow1,
														            mcEvalRes.mcScalar.getValueAsReadableString(MCOptions.MCPrecision.HIGH, false));
													}
													else if(((dPower != 1.0) && MCScalar.isGanzZahl(power)))
													{
														doOperation(out numPow1,
                                                                    MCExprSymbolicOp.MCOP_MUL, numPow1,
	                                                                getPowerFunctionString(nextTerm, power,
	                                                                                       Const_deltaPrecisionOfTrigResult));
													}
													else
													{
														doOperation(out denPow1, MCExprSymbolicOp.MCOP_MUL, denPow1, s);
													}
												}
												else
												{
													doOperation(out denPow1, MCExprSymbolicOp.MCOP_MUL, denPow1, s);
												}
											}
										}
									}		// end 2. Nenner
								}

								// Sign of the base under the exponent: for an odd integer exponent
								// it moves onto the term, since (-a)^3 = -(a^3). For a non-integer
								// exponent it stays inside the base as a preceding minus. For an
								// even exponent it is dropped. Product result: num * den^exponent.
								if(t.getTermType() == MCPlausibilityTermType.PRODUCT)
								{
									if((t.negative == true) && (MCScalar.isGanzZahl(exponent/2.0) == false))
									{
										if(MCScalar.isGanzZahl(exponent) == true)
											negative = !negative;
										else
											doOperation(out den, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, den, null);
									}

									plbRes.str = getPowerFunctionString(den, exponent, Const_deltaPrecisionOfTrigResult);
									doOperation(out plbRes.str, MCExprSymbolicOp.MCOP_MUL, num, plbRes.str);
								}
								else
								{
									// Fraction with nothing collected from the numerator side: the
									// result is 1 / (numPow1 * denPow1^exponent).
									if((String.Compare(den, "1") == 0) && (String.Compare(num, "1") == 0))
									{
										if((t.negative == true) && (MCScalar.isGanzZahl(exponent/2.0) == false))
										{
											if(MCScalar.isGanzZahl(exponent) == true)
												negative = !negative;
											else
												doOperation(out denPow1,
                                                            MCExprSymbolicOp.MCOP_PRECEDING_MINUS, denPow1, null);
										}

										plbRes.str =
                                            getPowerFunctionString(denPow1, exponent, Const_deltaPrecisionOfTrigResult);
										doOperation(out plbRes.str, MCExprSymbolicOp.MCOP_MUL,
                                            numPow1, plbRes.str);
										doOperation(out plbRes.str, MCExprSymbolicOp.MCOP_DIV, "1", plbRes.str); // Bruch mit '1' im Zähler
									}
									else if(String.Compare(den, "1") == 0)
									{
										if((t.negative == true) && (MCScalar.isGanzZahl(exponent/2.0) == false))
										{
											if(MCScalar.isGanzZahl(exponent) == true)
												negative = !negative;
											else
												doOperation(out denPow1,
                                                            MCExprSymbolicOp.MCOP_PRECEDING_MINUS, denPow1, null);
										}

										plbRes.str = getPowerFunctionString(denPow1, exponent,
                                                     Const_deltaPrecisionOfTrigResult);
										doOperation(out plbRes.str, MCExprSymbolicOp.MCOP_MUL,
                                                    numPow1, plbRes.str);
										doOperation(out plbRes.str, MCExprSymbolicOp.MCOP_DIV,
                                                    num, plbRes.str); 		    	// Bruch
									}
									else if(String.Compare(num, "1") == 0)
									{
										if((t.negative == true) && (MCScalar.isGanzZahl(exponent/2.0) == false))
										{
											if(MCScalar.isGanzZahl(exponent) == true)
												negative = !negative;
											else
										        doOperation(out den,
                                                            MCExprSymbolicOp.MCOP_PRECEDING_MINUS, den, null);
										}

										String quot;
										doOperation(out quot, MCExprSymbolicOp.MCOP_DIV, den, denPow1);
										plbRes.str = getPowerFunctionString(quot, exponent,
                                                     Const_deltaPrecisionOfTrigResult);
										doOperation(out plbRes.str, MCExprSymbolicOp.MCOP_DIV,
                                                    plbRes.str, numPow1);
									}
									else
									{
										// Both sides carry parts: the result is (num/numPow1) *
										// (den/denPow1)^exponent.
										if((t.negative == true) && (MCScalar.isGanzZahl(exponent/2.0) == false))
										{
											if(MCScalar.isGanzZahl(exponent) == true)
												negative = !negative;
											else
										        doOperation(out den,
                                                            MCExprSymbolicOp.MCOP_PRECEDING_MINUS, den, null);
										}

										String str1;
										doOperation(out str1, MCExprSymbolicOp.MCOP_DIV, den, denPow1);
										String str2;
										doOperation(out str2, MCExprSymbolicOp.MCOP_DIV, num, numPow1);
										plbRes.str = getPowerFunctionString(str1, exponent,
                                                     Const_deltaPrecisionOfTrigResult);
										doOperation(out plbRes.str, MCExprSymbolicOp.MCOP_MUL,
                                                    str2, plbRes.str);
									}
								}
							}
							else
							{
								// General pow rebuild. For a negative base, an even exponent
								// negates the base string, which cancels its sign. An odd integer
								// exponent does the same and also toggles the term's sign. A
								// non-integer exponent keeps the base as is. The rebuilt call is
								// split back into base and exponent and formatted by
								// getPowerFunctionString.
								String str0 = s2;

								if(t.negative && hasSecondArgAsNumber)
								{
									if(MCScalar.isGanzZahl(exponent/2.0) == true)
									{
										doOperation(out str0, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, str0, null);
									}
									else if(MCScalar.isGanzZahl(exponent) == true)
									{
										negative = !negative;
										doOperation(out str0, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, str0, null);
									}
								}
								plbRes.str = fct.name + "(" + str0 + "," + s4 + ")";
								String org_base;
								String org_exp;

								T.isSinglePowerFunction(plbRes.str, out org_base, out org_exp, true);
								plbRes.str = getPowerFunctionString(org_base, org_exp, Const_deltaPrecisionOfTrigResult);
							}
						}
						else if(fct.isBorderableFunction())
						{
							// Bounded functions such as sum and product may be followed by limits
							// in square brackets right after their argument list. Both limits are
							// simplified and appended again behind the rebuilt call.
							if((arg.Length - s3.Length > 2) && ((arg[s3.Length + 2]) == '['))
							{
								String von1;			// 'YvonBis'
								int pos1;
								String bis1;
								getInnerMatrixBracketsArgs(MCExprBracketTypeOfUse.FUNCTION_BORDERS, fct.name,
                                                           arg.Substring(s3.Length + 2), out von1,
                                                           out pos1, out bis1);
								von1 = T.checkPlausibility(von1);
								bis1 = T.checkPlausibility(bis1);

								plbRes.str = fct.name + "("
                                             + s2 + ","
                                             + s4 + ")"
                                             + "["
                                             + von1 + ","
							                 + bis1 + "]";
							}
							else
							{
								// Without limits, product and sum abort because they need their
								// limits for further symbolic processing. Other bounded functions
								// without limits fall through to the fallback below.
								if(fct.mcTrigFunction == MCSymTab.MCTrigFct.MCProduct)
									throw (new Exception("Für eine weitere symbolische Verarbeitung des Produkts "
                                                         + "["
                                                         + limitedOnEPSL(fct.name + arg, 64)
                                                         + "] "
                                                         + "fehlt die Angabe der Grenzen!\r\n"));
								else if(fct.mcTrigFunction == MCSymTab.MCTrigFct.MCSum)
									throw (new Exception("Für eine weitere symbolische Verarbeitung der Summe "
                                                         + "["
                                                         + limitedOnEPSL(fct.name + arg, 64)
                                                         + "] "
                                                         + "fehlt die Angabe der Grenzen!\r\n"));
							}
						}

	    				// Fallback for every two-argument call not rewritten above: the call is
	    				// rebuilt from its simplified arguments.
	    				if(plbRes.isSet() == false)
						{
							plbRes.str = fct.name + "(" + s2 + "," + s4 + ")";
						}


						break;
					case MCPlbSymTab.MCPlbExprId.MCFct3: 	// dreistellige Funktionen
						s3 = getFirstToThirdFctArg(fct, arg, out s2, out s4, out s5);

						s2 = T.checkPlausibility(s2);
						s4 = T.checkPlausibility(s4);
						s5 = T.checkPlausibility(s5);

						// A Diff call whose third argument simplifies to one is written as the
						// two-argument Diff form. Any other three-argument call is rebuilt from
						// its three simplified arguments.
						if((fct.mcTrigFunction == MCSymTab.MCTrigFct.MCDiffN) && isNumberOne(s5))
						{
							plbRes.str = "Diff(" + s2 + "," + s4 + ")";
						}

						if(plbRes.isSet() == false)
						{
							plbRes.str = fct.name + "(" + s2 + "," + s4 + "," + s5 + ")";
						}
						break;
				}

				// The returned sign is the term's negative field, including every toggle made by
				// the symmetry, trig and pow branches above.
				plbRes.negative = negative;
				return plbRes;
			}

			/// <summary>
			/// Used by callers, such as the inverse test and the pow branch, before casting a
			/// parsed term to its concrete class.
			/// </summary>
			public override MCPlausibilityTermType getTermType()
			{
				return MCPlausibilityTermType.FUNCTION;
			}
		 }

		/// <summary>
		/// A user-defined function is not simplified: makePlausible returns only its descriptor
		/// name and the sign given at construction, and no argument text is kept in this term.
		/// </summary>
		public class MCPlausibilityTermUserFunction: MCPlausibilityTerm
				{ 		// benutzerdefinierte Funktionen
					public MCPlbSymTab fct;					// zugehöriger Funktionsdeskriptor

					public MCPlausibilityTermUserFunction(MCExpressionPlausibility mcTEP, MCPlbSymTab mcPlbSymTab,
                                                          bool negativeFlag)
					{
						fct = mcPlbSymTab; negative = negativeFlag;
						T = mcTEP;
					}

					public override MCPlbResult makePlausible()
					{
						return new MCExpressionPlausibility.MCPlbResult(fct.name, negative);
					}

					public override MCPlausibilityTermType getTermType()
					{
						return MCPlausibilityTermType.USER_FUNCTION;
					}
		};

		/// <summary>
		/// A constant term normalises two spellings on output: "π" becomes "pi" and "inf" becomes
		/// mcInf_SysStr. The normalised text is stored back into the field, so later calls return
		/// it directly; any other text passes unchanged.
		/// </summary>
		public class MCPlausibilityTermConstant: MCPlausibilityTerm
		{
			public string a;

			public MCPlausibilityTermConstant(MCExpressionPlausibility mcTEP, String str1, bool negativeFlag)
			{
				a = str1;
				negative = negativeFlag;
				T = mcTEP;
			}

			public override MCPlbResult makePlausible()
			{
				if(String.Compare(a, "π") == 0)
					a = "pi";
				else if(String.Compare(a, "inf") == 0)
					a = mcInf_SysStr;

				return new MCExpressionPlausibility.MCPlbResult(a, negative);
			}

			public override MCPlausibilityTermType getTermType()
			{
				return MCPlausibilityTermType.CONSTANT;
			}
		}

		/// <summary>
		/// A matrix term yields the matrix's name with its sign. Before returning, it runs
		/// checkPlausibility over the matrix content held in the descriptor, and that call's
		/// returned string is not kept.
		/// </summary>
		public class MCPlausibilityTermMatrix: MCPlausibilityTerm
		{
			MCPlbSymTab mcPlbSymTab;
			public MCPlausibilityTermMatrix(MCExpressionPlausibility mcTEP, MCPlbSymTab mcPlb, bool negativeFlag)
			{
				mcPlbSymTab  = mcPlb; negative = negativeFlag;
				T = mcTEP;
			}

			public override MCPlbResult makePlausible()
			{
				T.checkPlausibility(mcPlbSymTab.mcMat);
				return new MCExpressionPlausibility.MCPlbResult(mcPlbSymTab.name, negative);
			}

			public override MCPlausibilityTermType getTermType()
			{
				return MCPlausibilityTermType.MATRIX;
			}
		}

		public partial class MCPlausibilityTermMatrixElement: MCPlausibilityTerm
		{
			/// <summary>
			/// A matrix element term keeps its descriptor, the matrix text, the index argument text
			/// and the resolved row and column.
			/// </summary>
			public MCPlbSymTab mcPlbSymTab;
			public String matStr;
			public String argStr;
			public int row, column;

			public MCPlausibilityTermMatrixElement(MCExpressionPlausibility mcTEP, MCPlbSymTab mcPlb,
                                                   String mat, String arg, bool negativeFlag)
			{
				mcPlbSymTab  = mcPlb;
				matStr = mat;
				argStr = arg;
				negative = negativeFlag;
				T = mcTEP;

				// Row and column start at -1, which lies outside any valid index.
				row = -1; column = -1;
			}
		}
	#endregion
	}
}
