/*
 * Matches the factors of an integral against table patterns for sin(ax) and cos(ax), and selects
 * the patterns for products of sine and cosine. Each group's solve walks the operands in
 * mcIntPart.fx and adds up the powers of x into the symbol n. It turns each sine or cosine operand
 * into named symbols in the shared symbolList: a, f, b, bs, c, cs, nt and nx. After
 * renderSymbolList and createLocalSymbolList, the first MCTRIG pattern whose isHit accepts the
 * four collected power strings and whose validators pass becomes the result, which then gets its
 * poles and its symbols substituted. Static constructors take a group's patterns from
 * mcIntegrationTable once and give each pattern an isValidFctIndex, which is an index into the
 * instance's isValidFcts delegate array.
 */
using System;
using System.Collections.Generic;

namespace SelvaVel
{
	public partial class MCExpressionIntegration : MCExpression
	{

		private partial class MCIntGroupMCSinAx : MCIntGroup
		{
			/// <summary>
			/// Returns null with errorText set when an operand can't be classified or contradicts
			/// an earlier one. Returns null without a new message of its own when no pattern fits.
			/// </summary>
			public override MCIntResult solve(out string errorText)
			{
				// Each power string starts at "0", and that value doubles as a marker: the
				// branches below compare tOuterCoeffPowerStr and tOuterFunctionPwrStr with "0" to
				// tell whether that slot is still free.
				string tIntPowerX = "0";
				string tOuterCoeffPowerStr = "0";
				string tOuterFunctionPwrStr = "0";
				string tPowerCoeffStr = "0";
				// Guards the single extra plain sine factor that may be stored as symbol f.
				bool foundSin = false;
				errorText = string.Empty;
				foreach (MCIntFxOperand mcOper in mcIntPart.fx)
				{
					// Powers of x are added symbolically, so operands x and x^2 give n as the sum
					// expression of "0", "1" and "2", not a number.
					if (mcOper.is_xPowered())
					{
						doOperation(out tIntPowerX, MCExprSymbolicOp.MCOP_PLUS, tIntPowerX, mcOper.power_Str);
					}
					else
					{
						// Any operand outside the sin(ax) group aborts the whole solve, because
						// the integral would mix integral types.
						if (mcOper.groupId == MCIntPattern.MCIntGroupId.MCSinAx)
						{
							// Splits the argument X_Str into polynomial elements inside "sin" with
							// respect to t. An argument that isFctPolynom rejects aborts with an
							// error text.
							MCFctPolynom calcFctPolynom = new MCFctPolynom(this.T, mcOper.X_Str, "sin", this.t);
							if (calcFctPolynom.isFctPolynom())
							{
								List<MCFctPolynomialElement> mcPolynomElements = calcFctPolynom.elements;
								// A one-element argument is the plain sin(ax) case. Only the first
								// such operand lands here, because afterwards tOuterCoeffPowerStr
								// no longer equals "0", unless that operand's own power string was
								// "0".
								if (mcPolynomElements.Count == 1 && string.Compare(tOuterCoeffPowerStr, "0") == 0)
								{
									// The operand's power becomes nx, so sin(2x)^3 gives nx = "3".
									tOuterCoeffPowerStr = mcOper.power_Str;
									MCFctPolynomialElement mcFctPolynomElement = mcPolynomElements[0];
									// If a was already set by a two-element operand earlier in the
									// list, this argument must match it through hasArg. Otherwise
									// two different arguments are present and the solve fails.
									MCIntTableSymbol mcFctSymbol = symbolList.Find(x => string.Compare(x.mcFct.name, "a") == 0);
									if (mcFctSymbol == null)
									{
										MCIntTableSymbol symbol = new MCIntTableSymbol("a", mcFctPolynomElement.arg_a);
										symbolList.Add(symbol);
									}
									else
									{
										if (mcFctPolynomElement.hasArg(mcFctSymbol.mcFct.fctStr))
										{
										}
										else
										{
											errorText = "In der Integrationsgruppe sin(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:\r\n1. a = [" + mcFctSymbol.mcFct.fctStr + "]\r\n2. a = [" + mcFctPolynomElement.arg_a + "]";
											return null;
										}
									}
								}
								else
								{
									// A second one-element operand is accepted only as the product
									// sin(ax)*sin(fx). Three things must hold: the first operand
									// had power exactly "1", no f exists yet, and this operand
									// also has power "1". Its argument is stored as f without
									// being compared to a.
									if (mcPolynomElements.Count == 1 && string.Compare(tOuterCoeffPowerStr, "1") == 0 && !foundSin)
									{
										if (string.Compare(mcOper.power_Str, "1") != 0)
										{
											errorText = "Das Integral enthält mehrere verschiedene Ausdrücke mit sin(a*x), aber nicht sin(ax)*sin(fx), und kann nicht integriert werden!";
											return null;
										}
										else
										{
											foundSin = true;
											MCFctPolynomialElement mcFctPolynomElement = mcPolynomElements[0];
											MCIntTableSymbol symbol = new MCIntTableSymbol("f", mcFctPolynomElement.arg_a);
											symbolList.Add(symbol);
										}
									}
									else if (mcPolynomElements.Count == 2 && string.Compare(tOuterFunctionPwrStr, "0") == 0)
									{
										// Only one two-element operand is accepted, while
										// tOuterFunctionPwrStr is still "0". The element of power
										// 0 supplies b, and without it the operand is rejected.
										MCFctPolynomialElement mcFctPolynomElement = mcPolynomElements.Find(x => x.isOfPower(0.0));
										if (mcFctPolynomElement == null)
										{
											errorText = "In der Integrationsgruppe sin(ax) konnte das Element b nicht gefunden werden!\r\n\r\nOperand = [" + mcOper.getOperand() + "]";
											return null;
										}
										MCIntTableSymbol mcb = new MCIntTableSymbol("b", mcFctPolynomElement.coeffStr);
										symbolList.Add(mcb);
										// bs and cs are stored as sqrt expressions that have not
										// been evaluated. They are only evaluated later, by the
										// validators and the pole code.
										MCIntTableSymbol mcbs = new MCIntTableSymbol("bs", "sqrt(" + mcFctPolynomElement.coeffStr + ")");
										symbolList.Add(mcbs);
										// From here on, mcFctPolynomElement is element 0, so nt,
										// c, tPowerCoeffStr and the check against a all use that
										// element.
										mcFctPolynomElement = mcPolynomElements[0];
										MCIntTableSymbol mcPwrPolynomial = new MCIntTableSymbol("nt", mcFctPolynomElement.powerStr);
										symbolList.Add(mcPwrPolynomial);
										MCIntTableSymbol mcc = new MCIntTableSymbol("c", mcFctPolynomElement.coeffStr);
										symbolList.Add(mcc);
										tPowerCoeffStr = mcFctPolynomElement.powerStr; ;
										// Recording the operand's power here closes this branch,
										// so any further two-element operand falls through to the
										// error below.
										tOuterFunctionPwrStr = mcOper.power_Str;
										MCIntTableSymbol mcFctSymbol = symbolList.Find(
											x => string.Compare(x.mcFct.name, "a") == 0);
										if (mcFctSymbol == null)
										{
											MCIntTableSymbol symbol = new MCIntTableSymbol("a", mcFctPolynomElement.arg_a);
											symbolList.Add(symbol);
										}
										else
										{
											if (mcFctPolynomElement.hasArg(mcFctSymbol.mcFct.fctStr))
											{
											}
											else
											{
												errorText = "In der Integrationsgruppe sin(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:\r\n1. a = [" + mcFctSymbol.mcFct.fctStr + "]\r\n2. a = [" + mcFctPolynomElement.arg_a + "]";
												return null;
											}
										}

										// c is evaluated numerically, with a new evaluator, only
										// to pick its sign. For c = -4 the coefficient is negated
										// first, so cs evaluates to 2; for c = 4 it is used as it
										// is. A c that is not real throws instead of returning an
										// error text.
										MCExpressionEval mcEvalCoeff = new MCExpressionEval(this.T);
										MCSymTab tResultSym = mcEvalCoeff.eval(mcFctPolynomElement.coeffStr, 0);
										if (!tResultSym.isRealScalar())
										{
											throw new Exception("Bei der Integration konnte der Koeffizient 'c' nicht als reeller Skalar berechnet werden!");
										}

										string tsKoeffC;
										if (tResultSym.mcScalar.d_value < 0.0)
										{
											doOperation(out tsKoeffC, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, mcFctPolynomElement.coeffStr, null);
										}
										else
										{
											tsKoeffC = mcFctPolynomElement.coeffStr;
										}
										MCIntTableSymbol mccs = new MCIntTableSymbol("cs", "sqrt(" + tsKoeffC + ")");
										symbolList.Add(mccs);
									}
									else
									{
										errorText = "Das Integral enthält mehrere verschiedene Ausdrücke mit sin(a*x) und kann nicht integriert werden!";
										return null;
									}
								}

							}
							else
							{
								errorText = "Das Integral enthält unerwartete, nicht erkennbare Ausdrücke mit sin(a*x) und kann nicht integriert werden!";
								return null;
							}
						}
						else
						{
							errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen.\r\nHier in der Integrationsgruppe sin(ax) ist ein unbekannter Operand aufgetreten!\r\n\r\nOperand = [" + mcOper.getOperand() + "]";
							return null;
						}
					}
				}
				// These symbols are added after every complete walk. So n and nx stay "0" when no
				// power of x or plain sine factor was seen, and x is bound to t.
				MCIntTableSymbol mcInPowSymbol = new MCIntTableSymbol("n", tIntPowerX);
				symbolList.Add(mcInPowSymbol);
				MCIntTableSymbol mcOuterCoeffPwrSymbol = new MCIntTableSymbol("nx", tOuterCoeffPowerStr);
				symbolList.Add(mcOuterCoeffPwrSymbol);
				MCIntTableSymbol mcXTableSymbol = new MCIntTableSymbol("x", t);
				symbolList.Add(mcXTableSymbol);

				// Runs only after n, nx and x have been added, so the symbol list is complete when
				// it is rendered and the local list is built.
				renderSymbolList();

				createLocalSymbolList();

				MCIntResult tempIntResult = null;
				// Patterns are tried in list order and patterns that are not MCTRIG are skipped.
				// The first one that passes both isHit on the four power strings and
				// checkValidFcts wins. A pattern that hits but fails validation does not stop the
				// search.
				foreach (MCIntPattern mcPattern in MCIntGroupMCSinAx.mcIntPatternList)
				{
					if (mcPattern.getIntPatternType() == MCIntPattern.MCIntPatternType.MCTRIG)
					{
						if ((mcPattern as MCIntPattern_Trig).isHit(tIntPowerX, tOuterCoeffPowerStr, tOuterFunctionPwrStr, tPowerCoeffStr))
						{
							if (checkValidFcts(mcPattern, ref errorText))
							{
								tempIntResult = new MCIntResult(mcPattern);
								break;
							}
						}
					}
					else
					{
						continue;
					}
				}

				if (tempIntResult!=null)
				{
					// Both run only when a pattern was found, and the poles are attached before
					// the symbols are substituted.
					attachPoles(tempIntResult);
					substituteSymbols(tempIntResult);
				}
				return tempIntResult;
			}

			public override MCIntPattern.MCIntGroupId getIntGroupType()
			{
				return MCIntPattern.MCIntGroupId.MCSinAx;
			}			
		}

		/// <summary>
		/// The cosine counterpart of the sin(ax) group. It has its own static pattern list, three
		/// validator delegates, and a pole table chosen by each pattern's mcBrIntNr.
		/// </summary>
		private class MCIntGroupMCCosAx : MCIntGroup
		{
			/// <summary>
			/// Shared by all instances and filled once by the static constructor.
			/// </summary>
			private static List<MCIntPattern> mcIntPatternList;

			/// <summary>
			/// Runs once before the type is first used. It keeps only MCCosAx patterns and writes
			/// isValidFctIndex into those shared pattern objects. The indices point into
			/// isValidFcts: 0 is isValidABBsCCs, 1 is isValidPowered_nnx, 2 is isValidNr346.
			/// </summary>
			static MCIntGroupMCCosAx()
			{
				mcIntPatternList = new List<MCIntPattern>();
				foreach (MCIntPattern mcPattern in mcIntegrationTable)
				{
					if (mcPattern.mcGroupId == MCIntPattern.MCIntGroupId.MCCosAx)
					{
						switch (mcPattern.mcBrIntNr)
						{
							case 313:
							case 346:
								{
									mcPattern.isValidFctIndex = new int[1] { 2 };
									break;
								}
							case 332:
							case 333:
							case 334:
							case 335:
							case 336:
							case 337:
							case 338:
							case 339:
							case 340:
							case 341:
							case 342:
							case 343:
							case 344:
							case 345:
								{
									// new int[1] holds a single zero, so these patterns use
									// validator 0. Patterns not listed in the switch get no index
									// here.
									mcPattern.isValidFctIndex = new int[1];
									break;
								}
							case 347:
							case 352:
							case 353:
								{
									mcPattern.isValidFctIndex = new int[1];
									break;
								}
							case 317:
							case 328:
							case 331:
								{
									mcPattern.isValidFctIndex = new int[1] { 1 };
									break;
								}
							case 321:
							case 324:
								{
									mcPattern.isValidFctIndex = new int[1] { 1 };
									break;
								}
						}
						// Every MCCosAx pattern is added, whether or not it received an index.
						mcIntPatternList.Add(mcPattern);
					}
				}
			}

			/* isValidFctIndex: 0 */
			private bool isValidABBsCCs(MCIntPattern mcPattern, ref string errorText)
			{
				// Needs a, b, c, bs and cs, which solve creates only for a two-element cos
				// argument. A missing symbol, or one that is not real, throws rather than
				// returning false. Patterns mapped to index 0 that the switch below does not list
				// stay invalid.
				bool isValid = false;

				MCIntTableSymbol mcSymbol_a = symbolList.Find(x => string.Compare(x.mcFct.name, "a") == 0);
				if (mcSymbol_a == null)
				{
					throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht gefunden werden!");
				}
				MCIntTableSymbol mcSymbol_b = symbolList.Find(x => string.Compare(x.mcFct.name, "b") == 0);
				if (mcSymbol_b == null)
				{
					throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht gefunden werden!");
				}
				MCIntTableSymbol mcSymbol_c = symbolList.Find(x => string.Compare(x.mcFct.name, "c") == 0);
				if (mcSymbol_c == null)
				{
					throw new Exception("Bei der Integration konnte das Zwischenergebnis 'c' nicht gefunden werden!");
				}
				MCIntTableSymbol mcSymbol_bs = symbolList.Find(x => string.Compare(x.mcFct.name, "bs") == 0);
				if (mcSymbol_bs == null)
				{
					throw new Exception("Bei der Integration konnte das Zwischenergebnis 'bs' nicht gefunden werden!");
				}
				MCIntTableSymbol mcSymbol_cs = symbolList.Find(x => string.Compare(x.mcFct.name, "cs") == 0);
				if (mcSymbol_cs == null)
				{
					throw new Exception("Bei der Integration konnte das Zwischenergebnis 'cs' nicht gefunden werden!");
				}
				MCSymTab mcSymTab = mcExpressionEval.eval(mcSymbol_a.mcFct.fctStr);
				if (!mcSymTab.isRealScalar())
				{
					throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht als reeller Skalar berechnet werden!");
				}
				MCSymTab mcSymTab_b = mcExpressionEval.eval(mcSymbol_b.mcFct.fctStr);
				if (!mcSymTab_b.isRealScalar())
				{
					throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht als reeller Skalar berechnet werden!");
				}
				MCSymTab mcSymTab_c = mcExpressionEval.eval(mcSymbol_c.mcFct.fctStr);
				if (!mcSymTab_c.isRealScalar())
				{
					throw new Exception("Bei der Integration konnte das Zwischenergebnis 'c' nicht als reeller Skalar berechnet werden!");
				}
				MCSymTab mcSymTab_bs = mcExpressionEval.eval(mcSymbol_bs.mcFct.fctStr);
				// bs may be non-real only when b is negative. In that case valBs becomes NaN, and
				// every comparison with NaN is false.
				if (!mcSymTab_bs.isRealScalar() && mcSymTab_b.mcScalar.d_value >= 0.0)
				{
					throw new Exception("Bei der Integration konnte das Zwischenergebnis 'bs' nicht als reeller Skalar berechnet werden!");
				}
				MCSymTab mcSymTab_cs = mcExpressionEval.eval(mcSymbol_cs.mcFct.fctStr);
				if (!mcSymTab_cs.isRealScalar())
				{
					throw new Exception("Bei der Integration konnte das Zwischenergebnis 'cs' nicht als reeller Skalar berechnet werden!");
				}
				double valB = mcSymTab_b.mcScalar.d_value;
				double valC = mcSymTab_c.mcScalar.d_value;
				double valBs = mcSymTab_bs.isRealScalar() ? mcSymTab_bs.mcScalar.d_value : double.NaN;
				double valCs = mcSymTab_cs.mcScalar.d_value;

				switch (mcPattern.mcBrIntNr)
				{
					// For 332 to 345, even numbers need b = 1 and c = 1, and odd numbers need b =
					// 1 and c = -1. The comparisons are exact double equality.
					case 332: { isValid = (valB == 1.0) && (valC == 1.0); break; }
					case 333: { isValid = (valB == 1.0) && (valC == -1.0); break; }
					case 334: { isValid = (valB == 1.0) && (valC == 1.0); break; }
					case 335: { isValid = (valB == 1.0) && (valC == -1.0); break; }
					case 336: { isValid = (valB == 1.0) && (valC == 1.0); break; }
					case 337: { isValid = (valB == 1.0) && (valC == -1.0); break; }
					case 338: { isValid = (valB == 1.0) && (valC == 1.0); break; }
					case 339: { isValid = (valB == 1.0) && (valC == -1.0); break; }
					case 340: { isValid = (valB == 1.0) && (valC == 1.0); break; }
					case 341: { isValid = (valB == 1.0) && (valC == -1.0); break; }
					case 342: { isValid = (valB == 1.0) && (valC == 1.0); break; }
					case 343: { isValid = (valB == 1.0) && (valC == -1.0); break; }
					case 344: { isValid = (valB == 1.0) && (valC == 1.0); break; }
					case 345: { isValid = (valB == 1.0) && (valC == -1.0); break; }
					// 347 splits by solutionNr. For b = 3 and c = 2, 9 > 4, so solution 0 passes
					// and solution 1 fails. b² = c² fails both, and any other solutionNr stays
					// invalid.
					case 347:
						{
							if (mcPattern.solutionNr == 0)
							{
								isValid = ((valB * valB) > (valC * valC));
							}
							else if (mcPattern.solutionNr == 1)
							{
								isValid = ((valB * valB) < (valC * valC));
							}
							break;
						}
					case 352: { isValid = (valB > 0) && (valC > 0); break; }
					// 353 needs c < 0 and b > 0 and then compares the squares of bs and cs.
					// Because cs was built from the negated c, cs² is about |c| and bs² about b.
					// So b = 5, c = -3 selects solution 0, and b = 2, c = -7 selects solution 1.
					case 353: {
							if (mcPattern.solutionNr == 0)
							{
								isValid = (valC < 0) && (valB > 0) && ((valBs * valBs) > (valCs * valCs));
							}
							else if (mcPattern.solutionNr == 1)
							{
								isValid = (valC < 0) && (valB > 0) && ((valCs * valCs) > (valBs * valBs));
							}
							break;
						}
				}
				
				if (!isValid)
				{
					errorText = "Für die Koeffizienten b und c ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl anderer Koeffizienten.\r\n\r\nIntegral: [" + mcPattern.initialForm +"]\r\n";
				}
				return isValid;
			}


			/* isValidFctIndex: 1 */
			private bool isValidPowered_nnx(MCIntPattern mcPattern, ref string errorText)
			{
				// Checks nx for 317, 328 and 331, and n for 321 and 324. Any other mcBrIntNr
				// leaves mcSymbol null, which throws the not-found exception before the default
				// branch can be reached.
				bool isValid = false;
				MCIntTableSymbol mcSymbol = null;
				switch (mcPattern.mcBrIntNr)
				{
					case 317:
					case 328:
					case 331:
						{
							mcSymbol=symbolList.Find(x=>string.Compare(x.mcFct.name,"nx")==0);
							break;
						}
					case 321:
					case 324:
						{
							mcSymbol = symbolList.Find(x => string.Compare(x.mcFct.name, "n") == 0);
							break;
						}
				}
				if (mcSymbol == null)
				{
					throw new Exception("Bei der Integration konnte das Zwischenergebnis 'n' bzw 'nx' nicht gefunden werden!");
				}
				MCSymTab mcSymTab = mcExpressionEval.eval(mcSymbol.mcFct.fctStr);
				// For example, 317 with nx = 5 passes as an integer above 4, while nx = 4 or 4.5
				// fails. 328 needs an integer below -3, so -4 passes and -3 fails.
				if (mcSymTab.isRealScalar())
				{
					double valIntPwr = mcSymTab.mcScalar.d_value;
					switch (mcPattern.mcBrIntNr)
					{
						case 317: {	isValid = MCScalar.isGanzZahl(valIntPwr)==true && valIntPwr > 4; break; }
						case 328: { isValid = MCScalar.isGanzZahl(valIntPwr) == true && valIntPwr < -3; break; }
						case 331: { isValid = MCScalar.isGanzZahl(valIntPwr) == true && valIntPwr < -2; break; }
						case 321: { isValid = MCScalar.isGanzZahl(valIntPwr) == true && valIntPwr > 3; break; }
						case 324: { isValid = MCScalar.isGanzZahl(valIntPwr) == true && valIntPwr < -2; break; }
						default: { throw new Exception("Konfigurationsfehler in der Integration! - Der Exponent 'n' soll für ein dafür nicht konfiguriertes Integral berechnet werden!\r\ncase: [" + mcPattern.mcBrIntNr.ToString()+"]"); }
					}
				}
				else
				{
					throw new Exception("Bei der Integration konnte das Zwischenergebnis, der Exponent 'n' bzw. 'nx', nicht als reeller Skalar berechnet werden!");
				}
				
				if (!isValid)
				{
					errorText = "Das Zwischenergebnis 'n' bzw 'nx' wurde zu n=["+mcSymTab.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY,false)+"] berechnet. Für diesen Wert ist das ermittelte Integral nicht gültig! Abhilfe schafft eine Wahl eines anderen Exponenten.\r\n\r\nIntegral: [" + mcPattern.initialForm + "]";
				}
				return isValid;
			}

			/* isValidFctIndex: 2 */
			private bool isValidNr346(MCIntPattern mcPattern, ref string errorText)
			{
				// 313 is valid exactly when no f was registered, that is, when no second plain cos
				// factor was seen. 346 requires f and is rejected at once without it.
				bool isValid = false;
				MCIntTableSymbol mcIntSymbol_f = symbolList.Find(x => string.Compare(x.mcFct.name, "f") == 0);
				if (mcPattern.mcBrIntNr == 313)
				{
					isValid = (mcIntSymbol_f == null);
					if (!isValid)
					{
						errorText = "Für diese Situation ist das ermittelte Integral nicht gültig:\r\n[ symbol_f " + (mcIntSymbol_f == null ? "== null" : "!= null") + "]!\r\n\r\nIntegral: [" + mcPattern.initialForm + "]";
					}
					return isValid;
				}
				else if (mcPattern.mcBrIntNr == 346)
				{
					if (mcIntSymbol_f == null)
					{
						isValid = false;
						if (!isValid)
						{
							errorText = "Für diese Situation ist das ermittelte Integral nicht gültig:\r\n[ symbol_f " + (mcIntSymbol_f == null ? "== null" : "!= null") + "]!\r\n\r\nIntegral: [" + mcPattern.initialForm + "]";
						}
						return isValid;
					}
				}

				// For 346 with f present, a and f are evaluated, and the pattern is valid only
				// when |a| differs from |f|. So a = 2 with f = -2 fails, and a = 2 with f = 3
				// passes.
				MCIntTableSymbol mcIntSymbol_a = symbolList.Find(x => string.Compare(x.mcFct.name, "a") == 0);
				if (mcIntSymbol_a == null)
				{
					throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht gefunden werden!");
				}
				MCSymTab mcSymTab = mcExpressionEval.eval(mcIntSymbol_f.mcFct.fctStr);
				if (mcSymTab.isRealScalar())
				{
					MCSymTab mcSymTab2 = mcExpressionEval.eval(mcIntSymbol_a.mcFct.fctStr);
					if (mcSymTab2.isRealScalar())
					{
						double valIntPwr = mcSymTab.mcScalar.d_value;
						double valIntPwr2 = mcSymTab2.mcScalar.d_value;
						isValid = (Math.Abs(valIntPwr2) != Math.Abs(valIntPwr));
					}
					else
					{
						throw new Exception("Bei der Integration konnte das Zwischenergebnis 'a' nicht als reeller Skalar berechnet werden!");
					}
				}
				else
				{
					throw new Exception("Bei der Integration konnte das Zwischenergebnis 'f' nicht als reeller Skalar berechnet werden!");
				}

				if (!isValid)
				{
					errorText = "Für diese Situation ist das ermittelte Integral nicht gültig:\r\n[ symbol_f " + (mcIntSymbol_f == null ? "== null" : "!= null") + "]!\r\n\r\nIntegral: [" + mcPattern.initialForm + "]";
				}
				return isValid;
			}
			/// <summary>
			/// The order of isValidFcts fixes what the static isValidFctIndex values mean, and
			/// attachPoles picks mcIntPoleArray entries by position. Reordering either array
			/// changes which validator or pole a pattern gets.
			/// </summary>
			public MCIntGroupMCCosAx(MCExpressionIntegration mcTEI, MCIntegrationPart mcIP, string tIntVar) : base(mcTEI, mcIP, tIntVar)
			{
				isValidFcts = new isValidFctDelegate[3] {
					isValidABBsCCs,
					isValidPowered_nnx,
					isValidNr346
				};
				// The pole expressions are written with the symbol names a, b, c, bs and cs, which
				// are in the symbol list at this point.
				mcIntPoleArray = new MCIntPole[] {
					new MCIntPoleSingle("0"), // pole_index 0
					new MCIntPoleSingleRepeat("pi/(2*a)","pi/a"), // pole_index 1
					new MCIntPoleSingleRepeat("-pi/a","2*pi/a"), // pole_index 2 
					new MCIntPoleSingleRepeat("0","2*pi/a"), // pole_index 3
					new MCIntPoleSingleRepeat("acos(-b/c)/a","2*pi/a"), // pole_index 4
					new MCIntPoleSingleRepeat("-acos(-b/c)/a","2*pi/a"), // pole_index 5
					new MCIntPoleSingleRepeat("acos(bs/cs)/a","pi/a"), // pole_index 6
					new MCIntPoleSingleRepeat("-acos(bs/cs)/a","pi/a"), // pole_index 7
				};
			}
			/// <summary>
			/// Adds poles from mcIntPoleArray according to mcBrIntNr, and several blocks can apply
			/// to one number. For example, 338 gets index 1 (range 338–339) and index 2 (even
			/// list), while 339 gets indices 1 and 3. Nothing happens when the pole array, the
			/// result or its pole list is null.
			/// </summary>
			protected override void attachPoles(MCIntResult result)
			{
				if (mcIntPoleArray == null || result?.mcPoleList == null)
				{
					return;
				}
				int tBrIntNr = result.mcPattern.mcBrIntNr;
				int j = 0;
				if (tBrIntNr >= 322 && tBrIntNr <= 324)
				{
					result.mcPoleList.Add(mcIntPoleArray[j]); // pole_index 0
				}
				j = 1;
				if ((tBrIntNr >= 325 && tBrIntNr <= 328) || (tBrIntNr>=330 && tBrIntNr <= 331) || (tBrIntNr>=338&&tBrIntNr<=339) || tBrIntNr==349)
				{
					result.mcPoleList.Add(mcIntPoleArray[j]); // pole_index 1
				}
				j = 2;
				switch (tBrIntNr)
				{
					case 332:
					case 334:
					case 336:
					case 338:
					case 340:
					case 342:
						{
							result.mcPoleList.Add(mcIntPoleArray[j]); // pole_index 2
							break;
						}
				}
				j = 3;
				switch (tBrIntNr)
				{
					case 333:
					case 335:
					case 337:
					case 339:
					case 341:
					case 343:
						{
							result.mcPoleList.Add(mcIntPoleArray[j]); // pole_index 3
							break;
						}
				}
				j = 4;
				// For 347 to 351, the pair at indices 4 and 5 is added only when |b| < |c|, for
				// example b = 1 and c = -2. Then -b/c lies strictly between -1 and 1, which is the
				// range acos is defined on.
				if (tBrIntNr >= 347 && tBrIntNr <= 351)
				{
					MCIntTableSymbol mcIntSymb_b = symbolList.Find(x => string.Compare(x.mcFct.name, "b") == 0);
					if (mcIntSymb_b == null)
					{
						throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht gefunden werden!");
					}
					MCIntTableSymbol mcIntSymb_c = symbolList.Find(x => string.Compare(x.mcFct.name, "c") == 0);
					if (mcIntSymb_c == null)
					{
						throw new Exception("Bei der Integration konnte das Zwischenergebnis 'c' nicht gefunden werden!");
					}
					MCSymTab mcSymTab = mcExpressionEval.eval(mcIntSymb_b.mcFct.fctStr);
					if (!mcSymTab.isRealScalar())
					{
						throw new Exception("Bei der Integration konnte das Zwischenergebnis 'b' nicht als reeller Skalar berechnet werden!");
					}
					MCSymTab mcSymTab2 = mcExpressionEval.eval(mcIntSymb_c.mcFct.fctStr);
					if (!mcSymTab2.isRealScalar())
					{
						throw new Exception("Bei der Integration konnte das Zwischenergebnis 'c' nicht als reeller Skalar berechnet werden!");
					}
					double valIntPwr = mcSymTab.mcScalar.d_value;
					double valIntPwr2 = mcSymTab2.mcScalar.d_value;
					if (Math.Abs(valIntPwr) < Math.Abs(valIntPwr2))
					{
						result.mcPoleList.Add(mcIntPoleArray[j]); // pole_index 4
						result.mcPoleList.Add(mcIntPoleArray[j+1]); // pole_index 5
					}
				}
				j = 6;
				if (tBrIntNr == 345)
				{
					result.mcPoleList.Add(mcIntPoleArray[j]); // pole_index 6
				}
				j = 6;
				// 353 adds indices 6 and 7 only for solutionNr 1, which isValidABBsCCs accepts
				// when cs² > bs². So bs/cs inside acos lies strictly between -1 and 1.
				if (tBrIntNr == 353 && result.mcPattern.solutionNr==1)
				{
					result.mcPoleList.Add(mcIntPoleArray[j]); // pole_index 6
					result.mcPoleList.Add(mcIntPoleArray[j+1]); // pole_index 7
				}

			}
			/// <summary>
			/// Follows the same walk as the sin(ax) solve, with cos in place of sin and foundCos
			/// guarding the single f factor. The symbols it registers are the ones the three
			/// validators and attachPoles look up, so changing a symbol name breaks them.
			/// </summary>
			public override MCIntResult solve(out string errorText)
			{
				string tIntPowerX = "0";
				string tOuterCoeffPowerStr = "0";
				string tOuterFunctionPwrStr = "0";
				string tPowerCoeffStr = "0";
				bool foundCos = false;
				errorText = string.Empty;
				foreach (MCIntFxOperand mcOper in mcIntPart.fx)
				{
					if (mcOper.is_xPowered())
					{
						doOperation(out tIntPowerX, MCExprSymbolicOp.MCOP_PLUS, tIntPowerX, mcOper.power_Str);
					}
					else
					{
						if (mcOper.groupId == MCIntPattern.MCIntGroupId.MCCosAx)
						{
							MCFctPolynom calcFctPolynom = new MCFctPolynom(this.T, mcOper.X_Str, "cos", this.t);
							if (calcFctPolynom.isFctPolynom())
							{
								List<MCFctPolynomialElement> mcPolynomElements = calcFctPolynom.elements;
								// The first plain cos operand sets nx from its power and either
								// registers a or checks the argument against an a that is already
								// there.
								if (mcPolynomElements.Count == 1 && string.Compare(tOuterCoeffPowerStr, "0") == 0)
								{
									tOuterCoeffPowerStr = mcOper.power_Str;
									MCFctPolynomialElement mcFctPolynomElement = mcPolynomElements[0]; // cos
									MCIntTableSymbol mcFctSymbol = symbolList.Find(x => string.Compare(x.mcFct.name, "a") == 0);
									if (mcFctSymbol == null)
									{
										MCIntTableSymbol symbol = new MCIntTableSymbol("a", mcFctPolynomElement.arg_a);
										symbolList.Add(symbol);
									}
									else
									{
										if (mcFctPolynomElement.hasArg(mcFctSymbol.mcFct.fctStr))
										{
										}
										else
										{
											errorText = "In der Integrationsgruppe cos(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:\r\n1. a = [" + mcFctSymbol.mcFct.fctStr+"]\r\n2. a = [" + mcFctPolynomElement.arg_a + "]";
											return null;
										}
									}
								}
								else
								{
									// Only the product cos(ax)*cos(fx) is accepted here, with both
									// powers exactly "1", and only one f is allowed.
									if (mcPolynomElements.Count == 1 && string.Compare(tOuterCoeffPowerStr, "1") == 0 && !foundCos)
									{
										if (string.Compare(mcOper.power_Str, "1") != 0)
										{
											errorText = "Das Integral enthält mehrere verschiedene Ausdrücke mit cos(a*x), aber nicht cos(ax)*cos(fx), und kann nicht integriert werden!";
											return null;
										}
										else
										{
											foundCos = true;
											MCFctPolynomialElement mcFctPolynomElement = mcPolynomElements[0];
											MCIntTableSymbol symbol = new MCIntTableSymbol("f", mcFctPolynomElement.arg_a);
											symbolList.Add(symbol);
										}
									}
									else if (mcPolynomElements.Count == 2 && string.Compare(tOuterFunctionPwrStr, "0") == 0)
									{
										// The single two-element operand supplies b and bs from
										// the element of power 0, then nt, c and cs from element
										// 0. It also sets tPowerCoeffStr and tOuterFunctionPwrStr
										// for isHit.
										MCFctPolynomialElement mcFctPolynomElement = mcPolynomElements.Find(x => x.isOfPower(0.0));
										if (mcFctPolynomElement == null)
										{
											errorText = "In der Integrationsgruppe cos(ax) konnte das Element b nicht gefunden werden!\r\n\r\nOperand = [" + mcOper.getOperand() + "]";
											return null;
										}
										MCIntTableSymbol mcb = new MCIntTableSymbol("b", mcFctPolynomElement.coeffStr); // for [cos(at+b)]
										symbolList.Add(mcb);
										MCIntTableSymbol mcbs = new MCIntTableSymbol("bs", "sqrt(" + mcFctPolynomElement.coeffStr + ")"); // for [cos(at+b)]
										symbolList.Add(mcbs);
										mcFctPolynomElement = mcPolynomElements[0];
										MCIntTableSymbol mcPwrPolynomial = new MCIntTableSymbol("nt", mcFctPolynomElement.powerStr); // for [cos(at+ct^n)]
										symbolList.Add(mcPwrPolynomial);
										MCIntTableSymbol mcc = new MCIntTableSymbol("c", mcFctPolynomElement.coeffStr); // for [cos(at+ct^n)]
										symbolList.Add(mcc);
										tPowerCoeffStr = mcFctPolynomElement.powerStr; ;
										tOuterFunctionPwrStr = mcOper.power_Str;
										MCIntTableSymbol mcFctSymbol = symbolList.Find(
											x => string.Compare(x.mcFct.name, "a") == 0);
										if (mcFctSymbol == null)
										{
											MCIntTableSymbol symbol = new MCIntTableSymbol("a", mcFctPolynomElement.arg_a);
											symbolList.Add(symbol);
										}
										else
										{
											if (mcFctPolynomElement.hasArg(mcFctSymbol.mcFct.fctStr))
											{
											}
											else
											{
												errorText = "In der Integrationsgruppe cos(ax) sind zwei verschiedene Funktions-Argumente (ax) aufgetreten!:\r\n1. a = [" + mcFctSymbol.mcFct.fctStr + "]\r\n2. a = [" + mcFctPolynomElement.arg_a + "]";
												return null;
											}
										}

										// Evaluated only for its sign, so that cs is the square
										// root of the magnitude of c. A c that is not real throws.
										MCExpressionEval mcEvalCoeff = new MCExpressionEval(this.T);
										MCSymTab tResultSym = mcEvalCoeff.eval(mcFctPolynomElement.coeffStr, 0);
										if (!tResultSym.isRealScalar())
										{
											throw new Exception("Bei der Integration konnte der Koeffizient 'c' nicht als reeller Skalar berechnet werden!");
										}

										string tsKoeffC;
										if (tResultSym.mcScalar.d_value < 0.0)
										{
											doOperation(out tsKoeffC, MCExprSymbolicOp.MCOP_PRECEDING_MINUS, mcFctPolynomElement.coeffStr, null);
										}
										else
										{
											tsKoeffC = mcFctPolynomElement.coeffStr;
										}
										MCIntTableSymbol mccs = new MCIntTableSymbol("cs", "sqrt(" + tsKoeffC + ")"); // for [sqrt(|c|)]
										symbolList.Add(mccs);
									}
									else
									{
										errorText = "Das Integral enthält mehrere verschiedene Ausdrücke mit cos(a*x) und kann nicht integriert werden!";
										return null;
									}
								}

							}
							else
							{
								errorText = "Das Integral enthält unerwartete, nicht erkennbare Ausdrücke mit cos(a*x) und kann nicht integriert werden!";
								return null;
							}
						}
						else
						{
							errorText = "Das Integral kann nicht eindeutig eingruppiert werden! Es enthält mehrere Ausdrücke verschiedener Integraltypen.\r\nHier in der Integrationsgruppe cos(ax) ist ein unbekannter Operand aufgetreten!\r\n\r\nOperand = [" + mcOper.getOperand() + "]";
							return null;
						}
					}
				}
				MCIntTableSymbol mcInPowSymbol = new MCIntTableSymbol("n", tIntPowerX);
				symbolList.Add(mcInPowSymbol);
				MCIntTableSymbol mcOuterCoeffPwrSymbol = new MCIntTableSymbol("nx", tOuterCoeffPowerStr);
				symbolList.Add(mcOuterCoeffPwrSymbol);
				MCIntTableSymbol mcXTableSymbol = new MCIntTableSymbol("x", t);
				symbolList.Add(mcXTableSymbol);

				renderSymbolList();

				createLocalSymbolList();

				MCIntResult tempIntResult = null;
				// Takes the first MCTRIG pattern that passes isHit and checkValidFcts. Validators
				// that reject a pattern write their reason into errorText, and the search goes on.
				foreach (MCIntPattern mcPattern in MCIntGroupMCCosAx.mcIntPatternList)
				{
					if (mcPattern.getIntPatternType() == MCIntPattern.MCIntPatternType.MCTRIG)
					{
						if ((mcPattern as MCIntPattern_Trig).isHit(tIntPowerX, tOuterCoeffPowerStr, tOuterFunctionPwrStr, tPowerCoeffStr))
						{
							if (checkValidFcts(mcPattern, ref errorText))
							{
								tempIntResult = new MCIntResult(mcPattern);
								break;
							}
						}
					}
					else
					{
						continue;
					}
				}

				// Poles are attached before the symbols are substituted, and both steps are
				// skipped when no pattern was found.
				if (tempIntResult != null)
				{
					attachPoles(tempIntResult);
				}
				
				if (tempIntResult != null)
				{
					substituteSymbols(tempIntResult);
				}
				return tempIntResult;
			}
			public override MCIntPattern.MCIntGroupId getIntGroupType()
			{
				return MCIntPattern.MCIntGroupId.MCCosAx;
			}
		}

		private partial class MCIntGroupMCSinAxCosAx : MCIntGroup
		{
			private MCSymTab mcSymTab_n;
			private MCSymTab mcSymTab_m;
			private static List<MCIntPattern> mcIntPatternList;

			/// <summary>
			/// Keeps only MCSinAxCosAx patterns. Numbers 392 to 407 first get validator index 0,
			/// and then 402 and 405 are overwritten with the two indices 0 and 3. The other listed
			/// numbers get index 2 or index 1.
			/// </summary>
			static MCIntGroupMCSinAxCosAx()
			{
				mcIntPatternList = new List<MCIntPattern>();
				foreach (MCIntPattern mcPattern in mcIntegrationTable)
				{
					if (mcPattern.mcGroupId == MCIntPattern.MCIntGroupId.MCSinAxCosAx)
					{
						if (mcPattern.mcBrIntNr >= 392 && mcPattern.mcBrIntNr <= 407)
						{
							mcPattern.isValidFctIndex = new int[1];
						}
						switch (mcPattern.mcBrIntNr)
						{
							case 402:
							case 405:
								{
									mcPattern.isValidFctIndex = new int[2] { 0, 3 };
									break;
								}
							case 354:
							case 408:
								{
									mcPattern.isValidFctIndex = new int[1] { 2 };
									break;
								}
							case 356:
							case 368:
							case 379:
							case 383:
							case 386:
							case 389:
								{
									mcPattern.isValidFctIndex = new int[1] { 1 };
									break;
								}
							case 357:
							case 367:
							case 372:
							case 375:
							case 378:
							case 390:
								{
									mcPattern.isValidFctIndex = new int[1] { 1 };
									break;
								}
							case 358:
							case 369:
							case 380:
							case 391:
								{
									mcPattern.isValidFctIndex = new int[1] { 1 };
									break;

								}
						}
						// Every pattern of the group is added, including those without an index.
						mcIntPatternList.Add(mcPattern);
					}
				}

			}
		}
	}
}
