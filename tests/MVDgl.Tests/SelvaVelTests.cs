using System;
using System.Collections.Generic;
using System.Linq;
using SelvaVel;
using Xunit;

namespace MVDgl.Tests
{
    // SelvaVel's computations, called the way MVDgl calls them (MVFormCalculator, MVFctDefinition,
    // MCDglNGew, MCDglAnsatzVerf, MCDglSysGew).
    public class SelvaVelTests
    {
        // As MVFormMain does when it takes a model: its options become the process-wide ones.
        public SelvaVelTests()
        {
            TestModel.NewModel();
        }

        // Value of a symbolic result f at x = v (with a = 2 as a constant).
        static double At(string f, double v)
        {
            List<MCScalar> l = new List<MCScalar> { new MCScalar("x", v, MCScalar.MCScalarType.INTERMEDIATE), new MCScalar("a", 2.0, MCScalar.MCScalarType.CONSTANT) };
            MCSymTab st = new MCExpressionEval(l, null, null).eval(f);
            Assert.True(st.isRealScalar(), f);
            return st.mcScalar.d_value;
        }

        static MCExpressionEval EvalWithX()
        {
            return new MCExpressionEval(new List<MCScalar> { new MCScalar("x", 0.5, MCScalar.MCScalarType.INTERMEDIATE), new MCScalar("a", 2.0, MCScalar.MCScalarType.CONSTANT) }, null, null);
        }

        // What the calculator reports (it catches the exception and shows its message).
        [Theory]
        [InlineData("2*a+")]
        [InlineData("b+1")]
        [InlineData("sin(x")]
        public void Calculator_RejectsFaultyExpression(string f)
        {
            Assert.Throws<Exception>(() => EvalWithX().eval(MVExpression.prepareForProcessing(f)));
        }

        // Symbolic derivative as MCDglNGew/MCDglSysGew call it (derive(f, t, true, true)); the
        // result is compared with the hand-made derivative at several points. a*x*x runs through
        // the plausibility's "common factor" step (a*(x+x) -> 2*a*x).
        [Theory]
        [InlineData("a*x*x", "4*x")]
        [InlineData("pow(x,3)*sin(x)", "3*x*x*sin(x)+x*x*x*cos(x)")]
        [InlineData("exp(2*x)/x", "2*exp(2*x)/x-exp(2*x)/(x*x)")]
        public void Derivative_MatchesHandDerivative(string f, string expected)
        {
            MCExpressionDerivative.MCDerResult d = new MCExpressionDerivative(EvalWithX()).derive(f, "x", true, true);
            Assert.True(d.isString());
            foreach (double v in new[] { 0.5, 1.3, 2.7 })
                Assert.Equal(At(expected, v), At(d.str, v), 9);
        }

        // With products expanded (settings), Product(x,k)[1,2] becomes x*x, which is shorter than the function's name: 2x.
        [Fact]
        public void Derivative_OfExpandedProduct()
        {
            MCOptions.getMainOptionElement().productExpandIfLimited = true;
            MCExpressionEval eval = EvalWithX();
            eval.addToSymbolList(new MCScalar("k", MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL), true);
            MCExpressionDerivative.MCDerResult d = new MCExpressionDerivative(eval).derive("Product(x,k)[1,2]", "x", true, true);
            Assert.Equal(2.6, At(d.str, 1.3), 9);
        }

        // Symbolic indefinite integral as MCDglNGew (variation of constants) calls it; the result
        // is compared with a hand-made antiderivative up to the constant: F(v) - F(0.5).
        [Theory]
        [InlineData("x*exp(x)", "exp(x)*(x-1)")]
        [InlineData("a*pow(x,2)", "2*x*x*x/3")]
        [InlineData("sin(x)", "-cos(x)")]
        [InlineData("1/x", "ln(x)")]
        [InlineData("1/(cos(x)-2)", "-2/sqrt(3)*atan(sqrt(3)*tan(x/2))")]
        [InlineData("1/(sin(x)-2)", "-2/sqrt(3)*atan((2*tan(x/2)-1)/sqrt(3))")]
        public void Integral_MatchesHandAntiderivative(string f, string expected)
        {
            MCIntegration.MCIntegrationReturnCode rc = MCIntegration.doSymbolicUnbestimmteSkalareIntegration(out string F, new MCExpressionIntegration(EvalWithX()), f, "x");
            Assert.Equal(MCIntegration.MCIntegrationReturnCode.NO_ERROR, rc);
            foreach (double v in new[] { 1.3, 2.7 })
                Assert.Equal(At(expected, v) - At(expected, 0.5), At(F, v) - At(F, 0.5), 9);
        }

        // An integrand without an elementary antiderivative gives the code MCDglNGew gives up on.
        [Fact]
        public void Integral_WithoutElementarySolution_ReportsNoSolution()
        {
            MCIntegration.MCIntegrationReturnCode rc = MCIntegration.doSymbolicUnbestimmteSkalareIntegration(out string F, new MCExpressionIntegration(EvalWithX()), "exp(x*x)", "x");
            Assert.Equal(MCIntegration.MCIntegrationReturnCode.PARTIALLY_OR_COMPLETELY_NO_SOLUTION, rc);
        }

        static MCMat Mat3(params double[] v)
        {
            MCMat A = new MCMat("A", 3, 3);
            for (int i = 0; i < 9; i++) A.m[i / 3, i % 3] = new MCScalar(v[i]);
            return A;
        }

        static MCMat Rhs123()
        {
            MCMat B = new MCMat("B", 3, 1);
            for (int i = 0; i < 3; i++) B.m[i, 0] = new MCScalar(i + 1.0);
            return B;
        }

        // Determinant, inverse and A·x = B with the default GJP algorithm that MCDglAnsatzVerf and
        // MCDglNGew use. By hand: det = 4*(12-1) - 1*4 = 40, Inv[0,0] = 11/40, Inv[2,1] = -4/40,
        // x = (0.15, 0.4, 0.65).
        [Fact]
        public void Matrix_DeterminantInverseAndLinearSystem()
        {
            MCMat A = Mat3(4, 1, 0, 1, 3, 1, 0, 1, 4);
            MCScalar det = new MCScalar();
            Assert.Equal(MCMat.MCMatError.NOERROR, MCMat.determinant(A, ref det));
            Assert.Equal(40.0, det.d_value, 12);

            MCMat inv = new MCMat("Inv");
            Assert.Equal(MCMat.MCMatError.NOERROR, MCMat.inverse(A, inv));
            Assert.Equal(0.275, inv.m[0, 0].d_value, 12);
            Assert.Equal(-0.1, inv.m[2, 1].d_value, 12);

            MCMat x = new MCMat("x");
            Assert.Equal(MCMat.MCMatError.NOERROR, MCMat.solve(A, x, Rhs123(), MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP, 1e-12));
            Assert.Equal(0.15, x.m[0, 0].d_value, 12);
            Assert.Equal(0.4, x.m[1, 0].d_value, 12);
            Assert.Equal(0.65, x.m[2, 0].d_value, 12);
        }

        // Row 2 = 2 * row 1: the determinant is 0 and solving/inverting report the singularity
        // that MCDglAnsatzVerf and MCDglNGew turn into "no particular solution".
        [Fact]
        public void Matrix_Singular_IsReported()
        {
            MCMat A = Mat3(1, 2, 3, 2, 4, 6, 1, 1, 1);
            MCScalar det = new MCScalar();
            Assert.Equal(MCMat.MCMatError.NOERROR, MCMat.determinant(A, ref det));
            Assert.Equal(0.0, det.d_value, 12);
            Assert.Equal(MCMat.MCMatError.ERROR_SINGULARITY, MCMat.inverse(A, new MCMat("Inv")));
            Assert.Equal(MCMat.MCMatError.ERROR_SINGULARITY, MCMat.solve(A, new MCMat("x"), Rhs123(), MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP, 1e-12));
        }

        // Wronski determinant as MCDglNGew builds it: W = [[e^x, e^2x], [e^x, 2e^2x]],
        // det W = 2e^3x - e^3x = e^3x, computed symbolically.
        [Fact]
        public void Matrix_SymbolicWronskiDeterminant()
        {
            MCMat W = new MCMat("W", 2, 2);
            MCMat.emptyFill(W);
            string[] w = { "exp(x)", "exp(2*x)", "exp(x)", "2*exp(2*x)" };
            for (int i = 0; i < 4; i++) W.m[i / 2, i % 2] = new MCScalar("w" + i, w[i]);
            MCScalar det = new MCScalar("detW", MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
            MCMat.MCMatError rc = MCMat.determinant(W, ref det, MCMat.MCMatDetAlg.DET_TYPE_SYMBOLIC, MCOptions.getMainOptionElement().toleranceForDeterminant, new MCExpressionSimplify(EvalWithX()));
            Assert.Equal(MCMat.MCMatError.NOERROR, rc);
            foreach (double v in new[] { 0.5, 1.3 })
                Assert.Equal(Math.Exp(3 * v), At(det.getStringValue(), v), 9);
        }

        // Zeros of the characteristic polynomial, as MCDglNGew.getCharacteristicPolynom and
        // getSolutionsOfChPolynom do it. By hand: λ²+3λ+2 = (λ+1)(λ+2); λ²+2λ+5 has -1 ± 2i;
        // λ³-6λ²+11λ-6 = (λ-1)(λ-2)(λ-3) (degree 3: found numerically).
        [Theory]
        [InlineData("pow(_λ,2)+3*_λ+2", "-2,0;-1,0")]
        [InlineData("pow(_λ,2)+2*_λ+5", "-1,-2;-1,2")]
        [InlineData("pow(_λ,3)-6*sqr(_λ)+11*_λ-6", "1,0;2,0;3,0")]
        public void Polynom_ZerosOfCharacteristicPolynom(string p, string expected)
        {
            MCExpressionEval eval = EvalWithX();
            eval.addToSymbolList(new MCScalar("_λ", MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL), true);
            MCPolynom pol = new MCPolynom(eval, p, "_λ");
            Assert.True(pol.isPolynom(true));
            MCPolynom.MCZeroDetectionParameters zdp = new MCPolynom.MCZeroDetectionParameters();
            zdp.getParamsForZeroDetection(MCOptions.getMainOptionElement());
            Assert.Equal(MCPolynom.MCPolynomZeroDetectionError.NO_ERROR, pol.getNullstellen(out List<MCScalar> zeros, zdp));
            string[] exp = expected.Split(';');
            Assert.Equal(exp.Length, zeros.Count);
            List<MCScalar> sorted = zeros.OrderBy(z => MCScalar.Re(z)).ThenBy(z => MCScalar.Im(z)).ToList();
            for (int i = 0; i < exp.Length; i++)
            {
                string[] reIm = exp[i].Split(',');
                Assert.Equal(double.Parse(reIm[0]), MCScalar.Re(sorted[i]), 9);
                Assert.Equal(double.Parse(reIm[1]), MCScalar.Im(sorted[i]), 9);
            }
        }

        // The refusals MCDglNGew relies on: not a polynomial in λ, and a constant without zeros.
        [Fact]
        public void Polynom_Refusals()
        {
            MCExpressionEval eval = EvalWithX();
            eval.addToSymbolList(new MCScalar("_λ", MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL), true);
            Assert.False(new MCPolynom(eval, "sin(_λ)+1", "_λ").isPolynom(true));
            MCPolynom pol = new MCPolynom(eval, "5", "_λ");
            Assert.True(pol.isPolynom(true));
            MCPolynom.MCZeroDetectionParameters zdp = new MCPolynom.MCZeroDetectionParameters();
            zdp.getParamsForZeroDetection(MCOptions.getMainOptionElement());
            Assert.Equal(MCPolynom.MCPolynomZeroDetectionError.NO_SOLUTION, pol.getNullstellen(out List<MCScalar> zeros, zdp));
        }

        // Eigenvalues and eigenvector of a system matrix as MCDglSysGew computes them.
        // A = [[0,1],[-2,-3]]: λ² + 3λ + 2 = 0 gives -2 and -1; for λ = -2, (A+2E)v = 0 gives v ∝ (1,-2).
        [Fact]
        public void Matrix_EigenvaluesAndEigenvector()
        {
            MCMat A = new MCMat("A", 2, 2);
            double[] a = { 0, 1, -2, -3 };
            for (int i = 0; i < 4; i++) A.m[i / 2, i % 2] = new MCScalar(a[i]);
            MCOptions opt = MCOptions.getMainOptionElement();
            MCPolynom.MCZeroDetectionParameters zdp = new MCPolynom.MCZeroDetectionParameters();
            zdp.getParamsForEvsCalculation(opt);
            MCMat evs = new MCMat("Evs");
            Assert.Equal(MCMat.MCMatError.NOERROR, MCMat.calc_Eigenvalues_PolynomMethod(A, evs, zdp));
            Assert.Equal(2, evs.rows);
            Assert.Equal(-2.0, evs.m[0, 0].d_value, 9);
            Assert.Equal(-1.0, evs.m[1, 0].d_value, 9);

            MCMat v = new MCMat("eVector");
            Assert.Equal(MCMat.MCMatError.NOERROR, MCMat.calc_Eigenvectors_PseudoInverse(A, evs.m[0, 0], v, opt.toleranceForEigenvectorsPseudoInv));
            Assert.Equal(1, v.columns);
            Assert.Equal(-2.0, v.m[1, 0].d_value / v.m[0, 0].d_value, 9);
        }

        // Solving an equation for x (MCExpressionEquation): x² = 9 gives ±3, 2x - 4 = 0 gives 2.
        [Theory]
        [InlineData("pow(x,2)", "9", "-3;3")]
        [InlineData("2*x-4", "0", "2")]
        public void Equation_SolvedForX(string left, string right, string expected)
        {
            MCExpressionEval eval = EvalWithX();
            MCEquation equ = new MCEquation();
            equ.fL = new MCEquLRInfo(left);
            equ.fR = new MCEquLRInfo(right);
            equ.xn = eval.symLook("x").mcScalar;
            equ.mcEquPurpose = MCEquation.MCEquPurpose.SOLVE_FOR_X;
            Assert.Equal(MCEquation.MCEquError.NO_ERROR, new MCExpressionEquation(eval).solve(equ));
            double[] sols = equ.mcEquationList.SelectMany(e => e.mcSolutions).Select(s => s.xn.d_value).OrderBy(d => d).ToArray();
            Assert.Equal(expected, string.Join(";", sols.Select(d => Math.Round(d, 9).ToString(System.Globalization.CultureInfo.InvariantCulture))));
        }

        // max(x,4-x) = 2 holds only at x = 2, where both arguments are equal.
        [Fact]
        public void Equation_MaxWithEqualArguments_KeepsSolution()
        {
            MCExpressionEval eval = EvalWithX();
            MCEquation equ = new MCEquation { fL = new MCEquLRInfo("max(x,4-x)"), fR = new MCEquLRInfo("2"), xn = eval.symLook("x").mcScalar, mcEquPurpose = MCEquation.MCEquPurpose.SOLVE_FOR_X };
            Assert.Equal(MCEquation.MCEquError.NO_ERROR, new MCExpressionEquation(eval).solve(equ));
            Assert.Equal(1, equ.getNrOfTrueSolutions());
        }

        // Refusals of the solver: no x fulfils x = x+1, every x fulfils x = x.
        [Fact]
        public void Equation_WithoutOrWithAnySolution_IsReported()
        {
            MCExpressionEval eval = EvalWithX();
            MCEquation none = new MCEquation { fL = new MCEquLRInfo("x"), fR = new MCEquLRInfo("x+1"), xn = eval.symLook("x").mcScalar, mcEquPurpose = MCEquation.MCEquPurpose.SOLVE_FOR_X };
            new MCExpressionEquation(eval).solve(none);
            Assert.Equal(0, none.getNrOfAllSolutions());
            Assert.Contains(none.mcEquationList, e => e.rc == MCEquation.MCEquError.NO_SOLUTION);

            MCEquation any = new MCEquation { fL = new MCEquLRInfo("x"), fR = new MCEquLRInfo("x"), xn = eval.symLook("x").mcScalar, mcEquPurpose = MCEquation.MCEquPurpose.SOLVE_FOR_X };
            new MCExpressionEquation(eval).solve(any);
            Assert.Equal(1, any.getNrOfAnySolutions());
        }

        // Symbolic derivation and simplification refuse what they cannot handle with an exception
        // (MVFormDglAddFcts' solving task catches it and reports EXCEPTION).
        [Fact]
        public void Symbolic_RejectsFaultyInput()
        {
            Assert.Throws<Exception>(() => new MCExpressionDerivative(EvalWithX()).derive("abs(x)", "x", true, true));
            Assert.Throws<Exception>(() => new MCExpressionDerivative(EvalWithX()).derive("b*x", "x", true, true));
            Assert.Throws<Exception>(() => new MCExpressionSimplify(EvalWithX()).simplify("(x+1"));
            Assert.Throws<Exception>(() => new MCExpressionSimplify(EvalWithX()).simplify("b+1"));
        }

        // Cancelling a background calculation (MVFormMain, MVFormDglAddFcts): the next check inside a
        // SelvaVel computation stops it. A user's cancel is an OperationCanceledException (shown as
        // CANCELLED_BY_USER), a cancel for an exception carries its message.
        [Fact]
        public void Task_CancelStopsComputation()
        {
            try
            {
                MCTask.resetCtsAndToken();
                MCTask.callCtsCancel(MCTask.MCCancellationReason.CANCELLED_BY_USER, string.Empty);
                Exception e = Record.Exception(() => new MCExpressionSimplify(EvalWithX()).simplify("x+1"));
                Assert.True(MCTask.isOperationCanceledException(e));

                MCTask.resetCtsAndToken();
                MCTask.callCtsCancel(MCTask.MCCancellationReason.EXCEPTION, "Fehler im Nachbar-Task");
                e = Record.Exception(() => new MCExpressionDerivative(EvalWithX()).derive("x*x", "x", true, true));
                Assert.False(MCTask.isOperationCanceledException(e));
                Assert.Equal("Fehler im Nachbar-Task", e.Message);

                MCTask.resetCtsAndToken();
                Assert.Equal(3.0, At(new MCExpressionDerivative(EvalWithX()).derive("x*x", "x", true, true).str, 1.5), 12);
            }
            finally
            {
                MCTask.resetCtsAndToken();
            }
        }

        // Simplification as MCDglNGew/MCDglSystemAnsatzVerf use it (simplify, then the plausibility
        // check): both results must keep the value of the input.
        [Theory]
        [InlineData("(x+1)*(x-1)")]
        [InlineData("2*(x+3)-a*x")]
        [InlineData("x*a/(a*x*x)+x+x")]
        [InlineData("a*pow(x,3)/(a*x)")]
        [InlineData("sin(x)*sin(x)+cos(x)*cos(x)")]
        public void Simplify_KeepsValue(string f)
        {
            MCExpressionEval eval = EvalWithX();
            string s = new MCExpressionSimplify(eval).simplify(f).simplified_Str;
            string p = new MCExpressionPlausibility(eval, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL).checkPlausibility(s);
            foreach (double v in new[] { 0.5, 1.3, 2.7 })
            {
                Assert.Equal(At(f, v), At(s, v), 9);
                Assert.Equal(At(f, v), At(p, v), 9);
            }
        }
    }
}
