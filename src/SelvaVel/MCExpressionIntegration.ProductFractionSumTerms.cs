/*
 * Rewrites integrand strings into normalized sums of terms and splits them into per-summand factor
 * lists for symbolic integration. The product, fraction and sum term classes each tokenize their
 * text with determineNextPartialExpression, classify every piece through getTermTypeData,
 * normalize it recursively and recombine the results with multiplyBraces, divideEach and
 * negativeEach. seperateAndFree uses prepareIntPartList to cut an expression into top-level
 * summands, moves factors independent of t into each part's k list, and merges factors that share
 * a power base by adding their exponents and evaluating the sum.
 * replaceInternalSymbolsWithSimplify runs the simplifier only while internal substitute symbols
 * remain.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Numerics;
using System.Media;
using System.Runtime.CompilerServices;
using System.Runtime;

using System.Text.RegularExpressions;

namespace SelvaVel {
	// MCExpressionIntegration
	public partial class MCExpressionIntegration : MCExpression {
		/// <summary>
		/// One operand of a bracket in multiplyBraces: its normalized text plus the operator that
		/// preceded it, '+' when it had none.
		/// </summary>
		private class MCExprIOperand {
			public string resultStr;
			public char op;
		} // MCExprIOperand

		/// <summary>
		/// Common base of the term kinds: T is the owning integration object used to classify
		/// subterms, and negative is a sign flag that the product, fraction and sum subclasses
		/// apply to their whole result after normalizing.
		/// </summary>
		public abstract class MCIntegrationTerm {
			protected MCExpressionIntegration T;
			public bool negative;

			public abstract MCIntResult normalize(string t, bool isInDenominator);
			public abstract MCIntegrationTermType getTermType();
		} // MCIntegrationTerm

		// hier muss worst case folgendes unterstüzt werden: TermFunction*TermProduct*TermSum*TermFraction*TermFunction

		private class MCIntegrationTermProduct : MCExpressionIntegration.MCIntegrationTerm {
			/// <summary>
			/// Numerator text of the source sum operand, read as a chain of factors joined by '*'.
			/// </summary>
			public string num;

			public MCIntegrationTermProduct(MCExpressionIntegration mcTEI, MCExpressionIntegration.MCIntSumOperand sum) {
				this.num = sum.numerator;
				this.negative = false;
				this.T = mcTEI;
			}

			// normalize()
			// ----------------------------------------------------------------------------------------------------------------------
			// hier sind noch die Faktoren!!!
			public override MCIntResult normalize(string t, bool isInDenominator) {
				// str3 accumulates the product of all factors normalized so far.
				string str1, str2, str3 = string.Empty;
				int start = 0;
				int termCount = 0;

				while (start < num.Length) {
					str1 = MCExpression.determineNextPartialExpression(num.Substring(start));
					if (str1 == null) {
						throw new Exception("Unerwarteter Teilausdruck in IntegrationProductTerm-Ermittlungsroutine!:\r\n" + MCExpression.limitedOnEPSL(num, 64));
					}
					termCount++;

					// The first factor carries no operator; its leading minus is stripped and
					// toggled into negative, so signs collect in one flag and two negative factors
					// cancel out.
					if (termCount == 1) {
						negative ^= MCExpression.isNegative(str1, out str2);
						str3 = T.getTermTypeData(str2, t).normalize(t, isInDenominator).str;
					} else {
						// Every later factor must begin with '*'; any other operator throws,
						// because this term holds multiplications only.
						if (str1[0] == '*') {
							negative ^= MCExpression.isNegative(str1.Substring(1), out str2);
							string str4 = T.getTermTypeData(str2, t).normalize(t, isInDenominator).str;

							// Braces are removed from both sides so that multiplyBraces sees the
							// inner sums and can distribute them term by term.
							str4 = MCExpression.deBraceExpression(str4);
							string str5 = MCExpression.deBraceExpression(str3);

							// Outside a denominator the two sides are expanded into a sum of
							// products; inside a denominator they are only joined by a symbolic
							// multiplication and stay unexpanded.
							if (!isInDenominator)
								str3 = this.T.multiplyBraces(str5, str4, t, isInDenominator);
							else
								MCExpression.doOperation(out str3, MCExpression.MCExprSymbolicOp.MCOP_MUL, str5, str4);
						} else
							throw new Exception("Unerwartetes Zeichen in IntegrationProductTerm-Ermittlungsroutine!:\r\n" + MCExpression.limitedOnEPSL(num, 64) + "\r\n" + MCExpression.limitedOnEPSL(str1, 64));
					}

					start += str1.Length;
				}

				// The collected sign is applied once at the end by flipping the sign of every
				// summand of the result.
				if (negative)
					str3 = MCExpressionIntegration.negativeEach(str3);

				return new MCIntResult(str3);
			} // normalize()

			// getTermType()
			// ----------------------------------------------------------------------------------------------------------------------
			public override MCIntegrationTermType getTermType() {
				return MCExpressionIntegration.MCIntegrationTermType.PRODUCT;
			} // getTermType()
		} // MCIntegrationTermProduct

		private class MCIntegrationTermFraction : MCExpressionIntegration.MCIntegrationTerm {
			public string num;
			public string den;

			public MCIntegrationTermFraction(MCExpressionIntegration mcTEI, MCExpressionIntegration.MCIntSumOperand sum) {
				this.num = sum.numerator;
				this.den = sum.denominator;
				this.negative = false;
				this.T = mcTEI;
			}

			public override MCIntResult normalize(string t, bool isInDenominator) {
				string str = string.Empty;

				// The denominator is classified first; when it is itself a fraction a/b, num/(a/b)
				// is rewritten as (num*b)/a, so x/(1/y) becomes x*y over 1.
				MCIntegrationTerm denTerm = this.T.getTermTypeData(den, t);
				if (denTerm.getTermType() == MCIntegrationTermType.FRACTION) {
					MCIntegrationTermFraction den_fraction = denTerm as MCIntegrationTermFraction;

					string str1;
					MCExpression.doOperation(out str1, MCExpression.MCExprSymbolicOp.MCOP_MUL, num, den_fraction.den);

					string str2;
					MCExpression.doOperation(out str2, MCExpression.MCExprSymbolicOp.MCOP_DIV, str1, den_fraction.num);

					// The inner fraction's own sign flag is carried over as a leading minus on the
					// rewritten expression.
					if (den_fraction.negative)
						MCExpression.doOperation(out str2, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, str2, null);

					// The rewritten expression is classified and normalized again, so nested
					// fractions unwind through recursion.
					str = this.T.getTermTypeData(str2, t).normalize(t, isInDenominator).str;
				} else {
					// Otherwise the numerator is normalized with the caller's flag and the
					// denominator always in denominator mode, then each numerator summand is
					// divided separately, e.g. (a+b)/c gives a/c + b/c.
					string nrmlNumStr = this.T.getTermTypeData(num, t).normalize(t, isInDenominator).str;
					string nrmlDenStr = this.T.getTermTypeData(den, t).normalize(t, true).str;

					str = MCExpressionIntegration.divideEach(nrmlNumStr, nrmlDenStr);
				}

				if (negative)
					str = MCExpressionIntegration.negativeEach(str);

				return new MCIntResult(str);
			} // normalize()

			// getTermType()
			// ----------------------------------------------------------------------------------------------------------------------
			public override MCIntegrationTermType getTermType() {
				return MCExpressionIntegration.MCIntegrationTermType.FRACTION;
			} // getTermType()
		} // MCIntegrationTermFraction

		private class MCIntegrationTermSum : MCExpressionIntegration.MCIntegrationTerm {
			/// <summary>
			/// The summands in their original order; each one may carry a denominator.
			/// </summary>
			public List<MCIntSumOperand> sumList;

			public MCIntegrationTermSum(MCExpressionIntegration mcTEI, List<MCIntSumOperand> sList) {
				this.sumList = sList;
				this.negative = false;
				this.T = mcTEI;
			}

			public override MCIntResult normalize(string t, bool isInDenominator) {
				string sumStr = string.Empty, sumOpStr;
				bool firstOp = true;

				foreach (var term in sumList) {
					// A summand with a denominator is normalized as a fraction directly, without
					// going through getTermTypeData.
					if (term.hasDenominator()) {
						sumOpStr = new MCExpressionIntegration.MCIntegrationTermFraction(T, term).normalize(t, isInDenominator).str;
					} else {
						sumOpStr = T.getTermTypeData(term.numerator, t).normalize(t, isInDenominator).str;
					}
					// '+' is put between summands unless the normalized summand already starts
					// with '-'; the first summand never gets a leading '+'.
					sumStr += ((firstOp || sumOpStr[0] == '-') ? sumOpStr : "+" + sumOpStr);
					firstOp = false;
				}

				if (negative)
					sumStr = MCExpressionIntegration.negativeEach(sumStr);

				return new MCIntResult(sumStr);
			} // normalize()


			// getTermType()
			// ----------------------------------------------------------------------------------------------------------------------
			public override MCIntegrationTermType getTermType() {
				return MCExpressionIntegration.MCIntegrationTermType.SUM;
			} // getTermType()
		} // MCIntegrationTermSum

		public partial class MCIntegrationTermFunction : MCIntegrationTerm {
			public MCIntSymTab fct;
			public string arg;

			public MCIntegrationTermFunction(MCExpressionIntegration mcTEI, MCIntSymTab mcIntSymTab, string strArg, bool negativeFlag) {
				this.fct = mcIntSymTab;
				this.arg = strArg;
				this.negative = negativeFlag;
				this.T = mcTEI;
			}
		} // MCIntegrationTermFunction

		// prepareIntPartList()
		// ---------------------------------------------------------------------------------------------------------------------------
		private void prepareIntPartList(List<MCIntegrationPart> mcPartSumList, MCIntegrationPart mcIntegrationPart, string inStr, bool isReversed, int level, string t) {
			// Splits inStr into top-level summands, each an MCIntegrationPart whose fx list holds
			// factors marked as numerator or denominator operands. isReversed swaps those sides
			// inside divided groups, and level counts how deep the recursion into divisors is.
			string str;
			int start = 0;
			int termCount = 0;

			while (start < inStr.Length) {
				str = MCExpression.determineNextPartialExpression(inStr.Substring(start));
				if (str == null) {
					throw new Exception("Unerwarteter Teilausdruck in Plausibilitätsterm-Ermittlungsroutine!:\r\n" + MCExpression.limitedOnEPSL(inStr, 64));
				}
				termCount++;

				if (termCount == 1) {
					if (isReversed)
						mcIntegrationPart.fx.Add(new MCIntFxOperand(string.Empty, str));
					else
						mcIntegrationPart.fx.Add(new MCIntFxOperand(str, string.Empty));
				} else {
					// A '+' or '-' token opens a new summand; this is allowed only at level 0,
					// since a sum inside a divided group cannot be split into separate parts.
					if (str[0] == '+' || str[0] == '-') {
						if (level != 0)
							throw new Exception("Verarbeitungsfehler bei der Integration! - Eine Summe ist nicht im Top-Level aufgetreten!\nstr = [" + MCExpression.limitedOnEPSL(inStr, 64) + "]\npartStr = [" + MCExpression.limitedOnEPSL(str, 64) + "]\nlevel = [" + level.ToString() + "]");

						mcPartSumList.Add(mcIntegrationPart);

						mcIntegrationPart = new MCIntegrationPart(this, t);
						// The finished part is stored, and the new part keeps a '-' inside the
						// operand text but drops a '+'.
						mcIntegrationPart.fx.Add(new MCIntFxOperand((str[0] == '-') ? str : str.Substring(1), string.Empty));
					} else {
						if (str[0] == '*') {
							if (isReversed)
								mcIntegrationPart.fx.Add(new MCIntFxOperand(string.Empty, str.Substring(1)));
							else
								mcIntegrationPart.fx.Add(new MCIntFxOperand(str.Substring(1), string.Empty));
						} else {
							// A divisor for which isToBraceableMulOperand holds is kept whole as
							// one operand on the side opposite the current orientation; any other
							// divisor is recursed into with isReversed flipped.
							if (str[0] == '/') {
								string str1, str2;

								str1 = str2 = MCExpression.deBraceExpression(str.Substring(1));
								if (MCExpression.isToBraceableMulOperand(str2)) {
									if (isReversed)
										mcIntegrationPart.fx.Add(new MCIntFxOperand(str.Substring(1), string.Empty));
									else
										mcIntegrationPart.fx.Add(new MCIntFxOperand(string.Empty, str.Substring(1)));
								} else {
									// The recursion writes into the same part and passes level+1,
									// so a divided group's factors join the current summand and
									// any sum inside it throws.
									prepareIntPartList(mcPartSumList, mcIntegrationPart, str1, !isReversed, level + 1, t);
								}
							}
						}
					}
				}
				start += str.Length;
			}

			// Only the outermost call stores the last part, because nested calls share the part
			// that the caller already owns.
			if (level == 0)
				mcPartSumList.Add(mcIntegrationPart);
		} // prepareIntPartList()

		// seperateAndFree()
		// ----------------------------------------------------------------------------------------------------------------------
		private List<MCIntegrationPart> seperateAndFree(string str, string t) {
			// Returns one MCIntegrationPart per top-level summand, with constants moved to k and
			// equal power bases merged in fx.
			List<MCIntegrationPart> partList = new List<MCIntegrationPart>();
			MCIntegrationPart mcPart = new MCIntegrationPart(this, t);

			prepareIntPartList(partList, mcPart, str, false, 0, t);

			for (int _j = 0; _j < partList.Count; _j++) {
				MCIntegrationPart _mcPart = partList[_j];

				// optNextExp tracks whether an odd number of minus signs was stripped from the
				// factors that depend on t.
				bool optNextExp = false;

				for (int _i = 0; _i < _mcPart.fx.Count; _i++) {
					MCIntFxOperand _fx = _mcPart.fx[_i];
					// Factors independent of t are tagged MCConst and moved to k; _i-- offsets
					// RemoveAt so the following factor is not skipped.
					if (isReallyIndependentOf(_fx.getOperand(), _mcPart.t)) {
						_fx.groupId = MCIntPattern.MCIntGroupId.MCConst;
						_mcPart.k.Add(_fx as MCIntSumOperand);

						_mcPart.fx.RemoveAt(_i--);
					} else {
						string numExpStr;
						// A dependent factor loses its leading sign, and the stripped text is
						// written back to whichever side held it.
						if (MCExpression.isNegative_extended(_fx.getOperand(), out numExpStr)) {
							optNextExp ^= true;

							if (_fx.hasNumerator())
								_fx.numerator = numExpStr;
							else
								_fx.denominator = numExpStr;
						}
					}
				}

				// With an odd count a constant -1 is added to k, so the part's value is unchanged;
				// -x*-y toggles twice and adds nothing.
				if (optNextExp)
					_mcPart.k.Add(new MCIntSumOperand("-1", string.Empty));

				for (int _i = 0; _i < _mcPart.fx.Count; _i++) {
					MCIntFxOperand _exp_i = _mcPart.fx[_i];

					string strBase_i, strExp_i;

					// Each factor is split into base and exponent; a factor on the denominator
					// side contributes its exponent negated.
					isSinglePowerFunction(_exp_i.getOperand(), out strBase_i, out strExp_i, true);

					if (_exp_i.hasDenominator())
						MCExpression.doOperation(out strExp_i, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, strExp_i, null);

					bool isGroupable = false;

					for (int _k = _i + 1; _k < _mcPart.fx.Count; _k++) {
						MCIntFxOperand _exp_k = _mcPart.fx[_k];
						string strBase_k, strExp_k;

						isSinglePowerFunction(_exp_k.getOperand(), out strBase_k, out strExp_k, true);
						// Bases must match exactly as text; every later factor with the same base
						// has its exponent added to strExp_i and is removed, with _k-- keeping the
						// scan aligned.
						if (string.Compare(strBase_i, strBase_k) == 0) {
							isGroupable = true;
							if (_exp_k.hasDenominator())
								MCExpression.doOperation(out strExp_k, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, strExp_k, null);

							MCExpression.doOperation(out strExp_i, MCExpression.MCExprSymbolicOp.MCOP_PLUS, strExp_i, strExp_k);

							_mcPart.fx.RemoveAt(_k--);
						}
					}
					if (isGroupable) {
						// The summed exponent has to evaluate to a real scalar; e.g. x^2 over x^5
						// gives 2 + -5 = -3, which is stored as x^3 on the denominator side.
						MCExpressionEval evaluator = new MCExpressionEval(this);
						MCSymTab mcResEval = evaluator.eval(strExp_i, 0);
						if (mcResEval.isRealScalar()) {
							if (mcResEval.mcScalar.d_value >= 0.0)
								_mcPart.fx[_i] = new MCIntFxOperand(MCExpression.getPowerFunctionString(strBase_i, mcResEval.mcScalar.d_value, Const_ExponentGanzzahlToleranceForAlter), string.Empty);
							else
								_mcPart.fx[_i] = new MCIntFxOperand(string.Empty, MCExpression.getPowerFunctionString(strBase_i, -mcResEval.mcScalar.d_value, Const_ExponentGanzzahlToleranceForAlter));
							_exp_i = _mcPart.fx[_i];
						} else {
							// A merged exponent that is not a real scalar cannot be placed on
							// either side, so the merge stops with an exception.
							throw new Exception("Zusammengefasster Exponent von Ausdruck [" + MCExpression.limitedOnEPSL(strBase_i, 64) + "] kann nicht bestimmt werden!\r\nIst entweder kein Skalar oder keine reelle Zahl.\r\nexponent = [" + MCExpression.limitedOnEPSL(strExp_i, 64) + "]");
						}
						// A merged factor that now tests independent of t is moved to k just as in
						// the first pass.
						if (isReallyIndependentOf(_exp_i.getOperand(), _mcPart.t)) {
							_exp_i.groupId = MCIntPattern.MCIntGroupId.MCConst;
							_mcPart.k.Add(_exp_i as MCIntSumOperand);

							_mcPart.fx.RemoveAt(_i--);
						}
					}
				}
			}

			return partList;
		} // seperateAndFree()

		// sum & prod
		// ---------------------------------------------------------------------------------------------------------------------------
		private string multiplyBraces(string str1, string str2, string t, bool isInDenominator) {
			string str;
			int start;
			MCExprIOperand ce;

			string res = string.Empty;
			List<MCExprIOperand> l1 = new List<MCExprIOperand>();

			// STEP 1: convert 1st bracket into MCExprIOperand with operators!
			start = 0;
			while (start < str1.Length) {
				str = MCExpression.determineNextPartialExpression(str1.Substring(start));
				if (str == null) {
					throw new Exception("Unerwarteter Teilausdruck in multiplyBraces - str1!:\r\n" + MCExpression.limitedOnEPSL(str1, 64));
				}
				ce = new MCExprIOperand();

				// The token's leading operator is removed before normalizing and kept in op; a
				// token without one counts as '+'.
				MCIntResult mcRes = getTermTypeData((isBasicOperator(str[0])) ? str.Substring(1) : str, t).normalize(t, isInDenominator);
				ce.resultStr = mcRes.str;
				ce.op = (isBasicOperator(str[0])) ? str[0] : '+';

				// An operand is braced when it follows '*' or '/' and the matching helper asks for
				// braces, or when the next token in the source is '*' or '/', so precedence
				// survives concatenation.
				if ((ce.op == '*' && MCExpression.isToBraceableMulOperand(ce.resultStr)) || (ce.op == '/' && MCExpression.isToBraceableDivOperand(ce.resultStr))) {
					ce.resultStr = "(" + ce.resultStr + ")";
				} else {
					int hstart = start + str.Length;
					if (hstart < str1.Length) {
						if ((str1[hstart] == '*' || str1[hstart] == '/') && MCExpression.isToBraceableMulOperand(ce.resultStr)) {
							ce.resultStr = "(" + ce.resultStr + ")";
						}
					}
				}

				l1.Add(ce);

				start += str.Length;
			}

			// STEP 1b: convert 2nd bracket into MCExprIOperand with operators!
			List<MCExprIOperand> l2 = new List<MCExprIOperand>();
			start = 0;
			while (start < str2.Length) {
				str = MCExpression.determineNextPartialExpression(str2.Substring(start));
				if (str == null) {
					throw new Exception("Unerwarteter Teilausdruck in multiplyBraces - str2!:\r\n" + MCExpression.limitedOnEPSL(str2, 64));
				}
				ce = new MCExprIOperand();

				MCIntResult mcRes = getTermTypeData((isBasicOperator(str[0])) ? str.Substring(1) : str, t).normalize(t, isInDenominator);
				ce.resultStr = mcRes.str;
				ce.op = (isBasicOperator(str[0])) ? str[0] : '+';

				if ((ce.op == '*' && MCExpression.isToBraceableMulOperand(ce.resultStr)) || (ce.op == '/' && MCExpression.isToBraceableDivOperand(ce.resultStr))) {
					ce.resultStr = "(" + ce.resultStr + ")";
				} else {
					int hstart = start + str.Length;
					if (hstart < str2.Length) {
						if ((str2[hstart] == '*' || str2[hstart] == '/') && MCExpression.isToBraceableMulOperand(ce.resultStr)) {
							ce.resultStr = "(" + ce.resultStr + ")";
						}
					}
				}

				l2.Add(ce);

				start += str.Length;
			}

			// STEP 2: after this one can loop to find all '*' or '/'
			MCExprIOperand ecNext = new MCExprIOperand();
			bool firstOp = true;
			// For each additive group of str1, the following '*' operands are glued onto str and
			// the '/' operands collected in str1_emul_div, joined by '*'; i skips past them. For
			// a*b/c+d this gives str "a*b", divisor "c", then the group d.
			for (int i = 0; i < l1.Count; i++) {
				str = l1[i].resultStr;
				char op = l1[i].op;

				char opAfter = op;
				string opEmul;
				string str1_emul_div = string.Empty;
				while (i + 1 < l1.Count) {
					ecNext = l1[i + 1];
					if (ecNext.op == '*') {
						str += ecNext.op.ToString() + ecNext.resultStr;
						i++;
					} else if (ecNext.op == '/') {
						if (str1_emul_div.Length > 0) {
							str1_emul_div = str1_emul_div + "*" + ecNext.resultStr;
						} else {
							str1_emul_div = ecNext.resultStr;
						}
						i++;
					} else {
						break;
					}
				}

				if (MCExpression.isToBraceableMulOperand(str))
					str = "(" + str + ")";
				if (MCExpression.isToBraceableMulOperand(str1_emul_div))
					str1_emul_div = "(" + str1_emul_div + ")";

				// Each group of str1 is paired with each group of str2, with str2's groups
				// gathered the same way.
				for (int j = 0; j < l2.Count; j++) {
					string str_j = l2[j].resultStr;
					// The sign of the product is '-' when exactly one of the two groups is '-',
					// and '+' otherwise.
					if ((opAfter == '+' && l2[j].op == '-') || (opAfter == '-' && l2[j].op == '+'))
						opAfter = '-';
					else
						opAfter = '+';

					string str2_emul_div = string.Empty;
					while (j + 1 < l2.Count) {
						ecNext = l2[j + 1];
						if (ecNext.op == '*') {
							str_j += ecNext.op.ToString() + ecNext.resultStr;
							j++;
						} else if (ecNext.op == '/') {
							if (str2_emul_div.Length > 0) {
								str2_emul_div = str2_emul_div + "*" + ecNext.resultStr;
							} else {
								str2_emul_div = ecNext.resultStr;
							}
							j++;
						} else {
							break;
						}
					}

					if (MCExpression.isToBraceableMulOperand(str_j))
						str_j = "(" + str_j + ")";
					if (MCExpression.isToBraceableMulOperand(str2_emul_div))
						str2_emul_div = "(" + str2_emul_div + ")";

					// The divisors of both groups are combined into one, joined by '*' when both
					// exist.
					if (str1_emul_div.Length == 0 && str2_emul_div.Length == 0) {
						opEmul = string.Empty;
					} else {
						if (str1_emul_div.Length > 0 && str2_emul_div.Length == 0) {
							opEmul = str1_emul_div;
						} else {
							if (str1_emul_div.Length == 0 && str2_emul_div.Length > 0) {
								opEmul = str2_emul_div;
							} else {
								opEmul = str1_emul_div + "*" + str2_emul_div;
							}
						}
					}

					// do calculations here!
					if (firstOp && opAfter == '+') {
						res = res + str + "*" + str_j;
					} else {
						res = res + opAfter.ToString() + str + "*" + str_j;
					}

					// A combined divisor is appended as "/divisor" after the product, braced when
					// isToBraceableDivOperand asks for it.
					if (opEmul.Length > 0) {
						if (MCExpression.isToBraceableDivOperand(opEmul))
							opEmul = "(" + opEmul + ")";

						res = res + "/" + opEmul;
					}

					firstOp = false;
					// opAfter is reset to the group's own operator because the sign step above
					// overwrites it for each str2 group.
					opAfter = op;
				}
			}

			l1.Clear(); l1 = null; l2.Clear(); l2 = null;

			return res;
		} // multiplyBraces()

		// divideEach()
		// ---------------------------------------------------------------------------------------------------------------------------
		public static string divideEach(string str1, string str2) {
			string str;
			int start = 0;
			int termIdx = 0;
			List<MCIntSumOperand> l2 = new List<MCIntSumOperand>();
			MCIntSumOperand sumOp = new MCIntSumOperand();

			// STEP 1: convert expression into a list of MCIntSumOperand!
			while (start < str1.Length) {
				str = MCExpression.determineNextPartialExpression(str1.Substring(start));
				if (str == null) {
					throw new Exception("Unerwarteter Teilausdruck in divideEach()!:\r\n" + MCExpression.limitedOnEPSL(str1, 64));
				}
				termIdx++;

				// The first token of a summand becomes its numerator as is, including any leading
				// sign.
				if (!sumOp.hasNumerator()) {
					sumOp.numerator = str;
				} else {
					if (str[0] == '+' || str[0] == '-') {
						l2.Add(sumOp);

						sumOp = new MCIntSumOperand();
						// A '-' stays inside the new numerator and a '+' is dropped.
						sumOp.numerator = (str[0] == '-') ? str : str.Substring(1);
					} else if (str[0] == '*') {
						sumOp.numerator += str;
					} else if (str[0] == '/') {
						if (!sumOp.hasDenominator())
							sumOp.denominator = str.Substring(1);
						else
							sumOp.denominator = sumOp.denominator + "*" + str.Substring(1);
					}
				}
				start += str.Length;
			}

			// add sumOp to list if needed
			if (sumOp.hasNumerator())
				l2.Add(sumOp);

			// STEP 2: iterate over single list entries
			string str_res_into, str_strDen_divByStr2, str_res_outof = "0";

			foreach (var item in l2) {
				// create expression string from current sum operator
				if (item.hasDenominator()) {
					MCExpression.doOperation(out str_strDen_divByStr2, MCExpression.MCExprSymbolicOp.MCOP_MUL, item.denominator, str2);
					MCExpression.doOperation(out str_res_into, MCExpression.MCExprSymbolicOp.MCOP_DIV, item.numerator, str_strDen_divByStr2);
				} else {
					MCExpression.doOperation(out str_res_into, MCExpression.MCExprSymbolicOp.MCOP_DIV, item.numerator, str2);
				}

				MCExpression.doOperation(out str_res_outof, MCExpression.MCExprSymbolicOp.MCOP_PLUS, str_res_outof, str_res_into);
			}

			l2.Clear(); l2 = null;

			return str_res_outof;
		} // divideEach()

		// negativeEach()
		// ----------------------------------------------------------------------------------------------------------------
		public static string negativeEach(string str1) {
			string res = string.Empty;

			string str;
			int start = 0;
			int termIdx = 0;
			List<MCIntSumOperand> l2 = new List<MCIntSumOperand>();
			MCIntSumOperand sumOp = new MCIntSumOperand();

			// STEP 1: convert expression into a list of MCIntSumOperand!
			while (start < str1.Length) {
				str = MCExpression.determineNextPartialExpression(str1.Substring(start));
				if (str == null) {
					throw new Exception("Unerwarteter Teilausdruck in divideEach()!:\r\n" + MCExpression.limitedOnEPSL(str1, 64));
				}
				termIdx++;

				// An empty numerator marks the first token of a summand, whose own sign goes into
				// the flag.
				if (sumOp.numerator.Length == 0) {
					sumOp.negative ^= MCExpression.isNegative(str, out sumOp.numerator);
				} else {
					if (str[0] == '+' || str[0] == '-') {
						l2.Add(sumOp);

						sumOp = new MCIntSumOperand();
						sumOp.negative ^= MCExpression.isNegative(str, out sumOp.numerator);
					} else if (str[0] == '*') {
						string str_a;
						// A negative factor toggles the flag, so a-b*-c leaves b*c with the flag
						// cleared.
						sumOp.negative ^= MCExpression.isNegative(str.Substring(1), out str_a);
						sumOp.numerator = sumOp.numerator + "*" + str_a;
					} else if (str[0] == '/') {
						if (!sumOp.hasDenominator())
							sumOp.negative ^= MCExpression.isNegative(str.Substring(1), out sumOp.denominator);
						else {
							string str_b;
							sumOp.negative ^= MCExpression.isNegative(str.Substring(1), out str_b);
							sumOp.denominator = sumOp.denominator + "*" + str_b;
						}
					}
				}
				start += str.Length;
			}

			// add sumOp to list if needed
			if (sumOp.hasNumerator())
				l2.Add(sumOp);

			// STEP 2: iterate over single list entries
			string str_res_into;
			res = "0";

			foreach (var item in l2) {
				// create expression string from current sum operator
				if (item.hasDenominator()) {
					MCExpression.doOperation(out str_res_into, MCExpression.MCExprSymbolicOp.MCOP_DIV, item.numerator, item.denominator);
				} else {
					str_res_into = item.numerator;
				}

				// A set flag means the summand was negative, so adding it flips its sign; a-b*-c
				// thus becomes 0-a-b*c.
				if (item.negative)
					MCExpression.doOperation(out res, MCExpression.MCExprSymbolicOp.MCOP_PLUS, res, str_res_into);
				else
					MCExpression.doOperation(out res, MCExpression.MCExprSymbolicOp.MCOP_MINUS, res, str_res_into);
			}

			l2.Clear(); l2 = null;

			return res;
		} // negativeEach()

		// replaceInternalSymbolsWithSimplify()
		// ----------------------------------------------------------------------------------------------------------------
		private string replaceInternalSymbolsWithSimplify(string str) {
			MatchCollection mcSymbolMatchesAfter = rxSymbol.Matches(str);
			bool doSimplification = false;

			for (int i = 0; i < mcSymbolMatchesAfter.Count; i++)
				if (isInternalSubstituteSymbol(mcSymbolMatchesAfter[i].Value)) {
					doSimplification = true;
					break;
				}

			if (doSimplification) {
				MCExpressionSimplify mcESimp = new MCExpressionSimplify(this);
				MCSymTab mcResSimp = mcESimp.simplify(str, 0);
				// The simplified text is used only when the result is a scalar; any other result
				// stops the integration with an exception.
				if (mcResSimp.isScalar())
					str = mcResSimp.simplified_Str;
				else {
					throw new Exception("Bei der Integration konnte das Zwischenergebnis des Integrals mit (noch) internen Symbolen nicht umgeformt werden! - keine Skalar-Funktion als Ergebnis!");
				}
			}

			return str;
		} // replaceInternalSymbolsWithSimplify()

	}
}
