/*
 * Solves a linear ordinary differential equation system with constant coefficients symbolically
 * and returns homogeneous, particular and full solution strings for each equation. The constructor
 * flattens each equation of order n into n consecutive rows of A and rt, and records each
 * equation's last row in fctIndex. It also registers t, every derivative with its initial value
 * and the caller's scalars, and evaluates A numerically. computeSolutions checks the helper rows
 * and rt, tests linearity and t-independence, and computes eigenvalues. From those it builds the
 * homogeneous part out of eigenvectors or principal-vector chains, gets the particular part from
 * an ansatz, and fits the integration constants to the initial values. MCEigenvalues keeps each
 * eigenvalue in original and rounded form and records which one was used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using SelvaVel;

namespace MVDgl {
    /// <summary>
    /// Gewöhnliches Dgl.-System
    /// </summary>
    public class MCDglSysGew : MCDglGew {
        // Liste der Funktions-Elemente
        public List<MCDglFct> mcDglFctList;
        // Die System-Matrix
        public MCMat A;
        // Die Matrix des inhomogenen Vektors
        public MCMat rt;

        // Für jede Dgl.-Funktion des Systems der Index ihrer letzten Zeile in der A-Matrix bzw. im rt-Vektor
        public int[] fctIndex;

        // Statik-Variablen
        // Konstante Toleranz-Größe für den GJP-Löser
        private const double Const_GJP_SingularitySolverTolerance = 1e-15;
        // Konstruktor
        public MCDglSysGew() {
            // Leaves every field null. The check and solve methods index mcDglFctList, A, rt and
            // fctIndex directly, so an object built this way needs those fields set before any of
            // them runs.
            mcDglFctList = null;
            A = null;
            rt = null;
            fctIndex = null;
        }
        
        // Konstruktor mit Übernahmeparametern
        public MCDglSysGew(MVDglSysGew mvDgl, List<MCScalar> scList) : base(mvDgl) {
            // Funktions-Liste erstellen
            mcDglFctList = new List<MCDglFct>();
            // One entry per equation of the source system, in the same order as mcDglFctList, so
            // fctIndex[i] always belongs to mcDglFctList[i].
            fctIndex = new int[mvDgl.mvDglSysFctList.Count];
            int a = 0;
            // "a" is the running row offset of the current equation's block in A and rt, and fNr
            // is the slot in fctIndex. Each equation of order n occupies n consecutive rows
            // starting at "a".
            int fNr = 0;
            foreach (MVDglSysGew.MVDglSysFct mvFDgl in mvDgl.mvDglSysFctList) {
                // The function is created without initial values, and the following loop fills y0
                // for states 0 to nth_order-1 with copies of the source values. buildFullSolution
                // later reads these y0 entries as the right-hand sides of the constant fit.
                MCDglFct mcFDgl = new MCDglFct(mvFDgl.name, mvFDgl.nth_order, null);
                // Auch bereits die Anfangsbedingungen kopieren
                for (int state = 0; state < mvFDgl.nth_order; state++) {
                    mcFDgl.y0[state] = mvFDgl.y0[state].getCopy();
                }
                mcDglFctList.Add(mcFDgl);
                // Stores the block's last row, which is the one row of the block that holds a free
                // equation rather than a helper identity. Example: orders 2 and 1 give fctIndex
                // [1, 2], and "a" ends at 3, which is the size A is expected to have.
                fctIndex[fNr++] = a + mcFDgl.nth_order - 1;
                a += mcFDgl.nth_order;
            }

            // System-Matrix A nebst rt-Vektor und Variablen-Liste kopieren
            A = mvDgl.A.getCopy();
            rt = mvDgl.rt.getCopy();

            // Angemeldete Variablen (MCScalar's) aufarbeiten zur Aufnahme in mcScalarList                                                                                                                            
            mcScalarList.Add(new MCScalar(t, x0, MCScalar.MCScalarType.INTERMEDIATE));
            // Registers, after t with the start value x0, each function's derivatives 0 to
            // nth_order-1 with their initial values. The nth derivative is added as an
            // intermediate with 0.0. Every name that the dependency checks pass to the evaluator,
            // indexes 0 through nth_order, is therefore known. Example: an order-2 function adds
            // three scalars.
            foreach (MVDglSysGew.MVDglSysFct mvFDgl in mvDgl.mvDglSysFctList) {
                for (int state = 0; state < mvFDgl.nth_order; state++) {
                    mcScalarList.Add(new MCScalar(mvFDgl.getDiff_N_name(state), mvFDgl.y0[state]));
                }
                mcScalarList.Add(new MCScalar(mvFDgl.getDiff_N_name(mvFDgl.nth_order), 0.0, MCScalar.MCScalarType.INTERMEDIATE));
            }
            // Caller scalars are added only when the list does not already contain them, so names
            // registered above are not duplicated. Copies are stored, so changes to the caller's
            // objects do not reach this list.
            foreach (MCScalar aenderSc in scList) {
                if (!mcScalarList.Contains(aenderSc)) {
                    mcScalarList.Add(aenderSc.getCopy());
                }
            }

            // Da wir mit Strings als Matrixelemente arbeiten kopieren wir diese noch in die numerischen Rechenvariablen
            mcExpressionEval = new MCExpressionEval(mcScalarList, null, null);
            // Evaluates all cells of A and copies the numeric results back into A. d_value is then
            // set for the 0/1 consistency check and for the eigenvalue and eigenvector
            // calculations. The dependency tests still read each cell's str_value.
            MCSymTab symExprEvalResult = mcExpressionEval.eval(A, 0);
            A.getNumericValuesFrom(symExprEvalResult.mcMat);
        }

        // Type of GEW in this DLL
        public override MCDglGewType getDglGewType() {
            return MCDglGewType.DGLSYSGEW;
        }

        // Get the Name of the solving function with index "i"
        public string getFctName(MCSolutionType mcSType, int i) {
            // Picks a prefix by solution type: HOM gives "yH_", NONHOM gives "yP_", FULL gives
            // "yF_" and any other type gives "y_". The prefix is followed by the function's
            // zero-order derivative name. An index past the end of the list returns "ykk" with no
            // prefix at all.
            string str;
            if (mcSType == MCSolutionType.HOM) {
                str = "yH_";
            } else if (mcSType == MCSolutionType.NONHOM) {
                str = "yP_";
            } else if (mcSType == MCSolutionType.FULL) {
                str = "yF_";
            } else {
                str = "y_";
            }
            if (i >= mcDglFctList.Count) {
                return "ykk";
            }
            return str + mcDglFctList[i].getDiff_N_name(0);
        }
        
        // Test if the vector-matrix "M" is depending on variable "t"
        private bool isMatDependentOf(MCExpressionEval mcExpressionEval, MCMat M, string t) {
            // Scans the cells row by row and returns true at the first cell whose expression
            // string is not independent of the given name. A matrix with no cells returns false.
            // It is called with t for the coefficient test, and with each derivative name for the
            // linearity and rt tests.
            for (int r = 0; r < M.rows; r++) {
                for (int c = 0; c < M.columns; c++) {
                    if (!mcExpressionEval.isReallyIndependentOf(M.m[r, c].str_value, t)) {
                        return true;
                    }
                }
            }
            return false;
        }

        // Prüft die 0/1-Belegung der Zeilen der Hilfsfunktionen in der Matrix A
        private bool checkFor01ConsistencyOfMatrixA() { 
            // For a block starting at row y, the first nth_order-1 rows are helper rows. Row y+st
            // must hold 1 at column y+st+1 and 0 in every other column. Example: order 3 at offset
            // 0 needs row 0 equal to [0 1 0 …] and row 1 equal to [0 0 1 …], while row 2 is free.
            // Order-1 functions have no helper rows, and the first mismatch returns false.
            bool ok = true;
            int y = 0;
            foreach (MCDglFct mcFct in mcDglFctList) {
                for (int st = 0; st < mcFct.nth_order - 1; st++) {
                    for (int c = 0; c < A.columns; c++) {
                        if (c == y + st + 1) {
                            // Diagonal-Position muss mit 1 besetzt sein!
                            if (A.m[y + st, c].d_value != 1) {
                                return !ok;
                            }
                        } else {
                            // Diagonal nebenan muss immer 0 sein!
                            if (A.m[y + st, c].d_value != 0) {
                                return !ok;
                            }
                        }
                    }
                }
                y += mcFct.nth_order;
            }
            return ok;
        }

        // Check if the rt-vector is consistent filled with only "0" for all helper-fct's
        private bool checkFor01ConsistencyOfVectorRt() { 
            // Walks the same helper rows as the A check and requires their rt entries to be
            // numerically zero. Any forcing term then sits only in an equation's last row,
            // fctIndex[i], which is the row computeSolutions hands to the ansatz.
            bool ok = true;
            int y = 0;
            foreach (MCDglFct mcFct in mcDglFctList) {
                for (int st = 0; st < mcFct.nth_order - 1; st++) {
                    if (rt.m[y + st, 0].d_value != 0) {
                        return !ok;
                    }
                }
                y += mcFct.nth_order;
            }
            return ok;
        }

        // Tests if any dgl fct of the system is depending on the inhomogeneous rt-vektor
        // In case of error the variable "errorFctSymbol" will be filled with a help sign for the dgl fct
        // that the rt-vector is depending on
        private bool checkRtsIndependence(out string errorFctSymbol) {
            // Tests every derivative name from order 0 up to and including nth_order, so the
            // highest derivative is covered too. The first dependent name is returned through
            // errorFctSymbol and ends the search. On success errorFctSymbol stays empty.
            bool ok = true;
            errorFctSymbol = string.Empty;
            foreach (MCDglFct mcFct in mcDglFctList) {
                for (int row = 0; row < mcFct.nth_order + 1; row++) {
                    if (isMatDependentOf(mcExpressionEval, rt, mcFct.getDiff_N_name(row))) {
                        errorFctSymbol = mcFct.getDiff_N_name(row);
                        return !ok;
                    }
                }
            }
            return ok;
        }

        // Check if a dgl fct of this system is nonlinear
        private bool checkIfLinear() { 
            // The system counts as linear when no cell of A mentions any function or any of its
            // derivatives up to nth_order. The first hit returns false. Dependencies in rt are
            // handled separately by checkRtsIndependence.
            bool isLinear = true;
            foreach (MCDglFct mcFct in mcDglFctList) {
                for(int row = 0; row < mcFct.nth_order + 1; row++) {
                    if (isMatDependentOf(mcExpressionEval, A, mcFct.getDiff_N_name(row))) {
                        return false;
                    }
                }
            }
            return isLinear;
        }
        
        // Check if the dgl system has constant coefficients, i.e. the matrix A does not depend on t
        private bool hasConstantCoefficients() {
            // The t name from the base class is the independent variable. Any cell of A whose
            // expression mentions it makes the coefficients non-constant.
            return !isMatDependentOf(mcExpressionEval, A, t);
        }
        
        // Berechne die Eigenwerte zur System-Matrix A
        private MCMat.MCMatError calcEigenvaluesOfSystemMatrixA(out MCEigenvalues[] mcEvsObjs, out string errorText) {
            MCMat.MCMatError mErr = MCMat.MCMatError.UNDEF;
            errorText = string.Empty;

            // Evs receives the eigenvalues as a column from the characteristic-polynomial method.
            // The zero-detection parameters are taken from the global option element, so changing
            // those options changes which roots are accepted.
            MCMat Evs = new MCMat("Evs");
            MCOptions mcOptions = MCOptions.getMainOptionElement();
            MCPolynom.MCZeroDetectionParameters mcZDParams = new MCPolynom.MCZeroDetectionParameters();
            mcZDParams.getParamsForEvsCalculation(mcOptions);
            mErr = MCMat.calc_Eigenvalues_PolynomMethod(A, Evs, mcZDParams);
            // On failure, mcEvsObjs is set to null and the error code is returned. The "apparently
            // false" case replaces the generic message rather than appending to it.
            // computeSolutions only builds the homogeneous solution when NOERROR comes back, so
            // the null array is never walked.
            if (mErr != MCMat.MCMatError.NOERROR) {
                errorText = "\r\nDie Eigenwerte konnten nicht berechnet werden!\r\n";
                if (mErr == MCMat.MCMatError.ERROR_RESULT_APPARENTLY_FALSE) {
                    errorText = "Die berechneten Eigenwerte sind anscheinend unbrauchbar und weichen zu sehr von einem vermeintlich richtigen Ergebnis ab!\r\nSie konnten nicht zuverlässig richtig berechnet werden!";
                }
                // Etwas schief gelaufen bei der Berechnung der Eigenwerte
                mcEvsObjs = null;
                return mErr;
            }
            // Vektor der Evs in MCEigenvalues-Objekte aufnehmen
            mcEvsObjs = new MCEigenvalues[Evs.rows];
            // Each eigenvalue row becomes one MCEigenvalues object holding an original copy and a
            // copy rounded by the eigenvalue integer tolerance. The array length equals Evs.rows,
            // and buildHomogeneousSolution walks it in this order.
            for (int r = 0; r < Evs.rows; r++) {
                mcEvsObjs[r] = new MCEigenvalues(Evs.m[r, 0]);
            }

            return mErr;
        }

        // Berechne die Eigenvektoren zu dem Eigenwert, der mit "evsIndex" in "mcEvsObjs" angegeben wird
        private MCMat.MCMatError calcEigenVectorsOfEigenvalue(MCEigenvalues[] mcEvsObjs, int evsIndex, out int kMax, out List<MCMat> eVectorList, out string errorText) {
            // eVectorList is created before any work, so callers get an empty list rather than
            // null on failure. kMax starts at 1 because the eigenvalue counts itself.
            MCMat.MCMatError mErr = MCMat.MCMatError.UNDEF;
            errorText = string.Empty;
            eVectorList = new List<MCMat>();
            kMax = 1;

            MCOptions mcOptions = MCOptions.getMainOptionElement();
            MCMat eVecMat = A;
            // Reading through getFirstCalcScalar marks every entry ROUND and resets any earlier
            // choice. Only the retry below can switch the entry at evsIndex to ORG.
            MCMat EvsMat = new MCMat("Evs", mcEvsObjs.Length, 1, false);
            for (int r = 0; r < EvsMat.rows; r++) {
                EvsMat.m[r, 0] = mcEvsObjs[r].getFirstCalcScalar();
            }

            MCMat x = new MCMat("eVector");
            // Bestimme die Vielfachheit kMax des Eigenwertes aus den nachfolgenden Eigenwerten
            for (int v = evsIndex + 1; v < EvsMat.rows; v++) {
                // Ein Eigenwert zählt mit, wenn er relativ oder absolut innerhalb der eingestellten Toleranzen liegt
                if (((MCScalar.abs(EvsMat.m[v, 0] - EvsMat.m[evsIndex, 0]) <= MCScalar.abs(EvsMat.m[evsIndex, 0]) * mcOptions.eigenvaluesDifferencePercentage)) ||
                    (MCScalar.abs(EvsMat.m[v, 0] - EvsMat.m[evsIndex, 0]) <= mcOptions.toleranceForDifferentEigenvalues)) {
                    // Only entries after evsIndex are compared, each against the relative bound
                    // |λ|·eigenvaluesDifferencePercentage and the absolute bound
                    // toleranceForDifferentEigenvalues. Example: if entries evsIndex+1 and
                    // evsIndex+2 both fall within either bound, kMax becomes 3. The caller then
                    // skips those entries.
                    kMax++;
                }
            }
            // The pseudo-inverse call fills x with candidate eigenvectors as columns. eVecMat
            // refers to A itself, and the eigenvalue is passed separately.
            mErr = MCMat.calc_Eigenvectors_PseudoInverse(eVecMat, EvsMat.m[evsIndex, 0], x, mcOptions.toleranceForEigenvectorsPseudoInv);
            // If the rounded eigenvalue fails, the original value is tried. getSecondCalcScalar
            // marks this entry ORG, and buildHomogeneousSolution reads that mark back through
            // getCalcScalarTaken, so the exponent uses the value that actually produced the
            // eigenvectors.
            if (mErr != MCMat.MCMatError.NOERROR) {
                // Wir probieren es noch einmal mit dem vor der Rundung berechneten Wert
                EvsMat.m[evsIndex, 0] = mcEvsObjs[evsIndex].getSecondCalcScalar();
                mErr = MCMat.calc_Eigenvectors_PseudoInverse(eVecMat, EvsMat.m[evsIndex, 0], x, mcOptions.toleranceForEigenvectorsPseudoInv);
            }
            if (mErr == MCMat.MCMatError.NOERROR) {
                // Alle die linear unabhängigen Eigenvektoren in einer einzelnen Liste zusammenfassen
                for (int c = 0; c < x.columns; c++) {
                    // Each column of x is copied into its own column vector. Vectors within the
                    // null tolerance are dropped, as are vectors dependent on those already
                    // accepted. The list can therefore end up shorter than kMax, which is what
                    // sends the caller down the principal-vector path.
                    MCMat xTemp = new MCMat("ev" + c.ToString(), x.rows, 1, false);
                    for (int temp = 0; temp < x.rows; temp++) {
                        xTemp.m[temp, 0] = x.m[temp, c];
                    }
                    if (!xTemp.isNullVector(mcOptions.toleranceForEigenvectorsIsNullvector)) {
                        if (MCMat.isLinearIndependent(eVectorList, xTemp, mcOptions.toleranceForEigenvectorsLinearIndependence) == MCMat.MCMatError.NOERROR) {
                            eVectorList.Add(xTemp);
                        }
                    }
                }
            } else {
                // The message is built for the caller, and the eigenvalue shown for the
                // eigenvalue-problem case is whichever value was tried last.
                errorText = "Die Eigenvektoren konnten nicht berechnet werden!\r\n\r\n";
                if (mErr == MCMat.MCMatError.ERROR_RESULT_APPARENTLY_FALSE) {
                    errorText += "Die berechneten Eigenvektoren weichen zu sehr von einem vermeintlich richtigen Ergebnis ab und sind anscheinend unbrauchbar!\r\nSie konnten nicht zuverlässig richtig berechnet werden!\r\n";
                } else if (mErr == MCMat.MCMatError.ERROR_IN_EIGENVALUEPROBLEM) {
                    errorText += "Zu dem Eigenwert λ=[" + EvsMat.m[evsIndex, 0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "] konnte kein Eigenwert-Problem mit einem unterbestimmten Gleichungssystem ermittelt werden.\r\nDie Eigenvektoren konnten nicht zuverlässig richtig berechnet werden!\r\n";
                }
            }
            return mErr;
        }


        // Hauptvektoren für einen komplexen Eigenwert bestimmen und daraus die reellen Lösungen (Real- und Imaginärteil) bilden.
        // Sowohl die Hauptvektoren als auch die Lösungen werden in den Listen "mcMatMainVectors" und "solutions" zurückgegeben
        private MCDglGew.MCSolutionError calcHauptvektorenAndSolutionsForComplex(MCScalar lambda, string omName, int kMax,
                                                                                 List<MCMat> eVectorList, out List<MCMat> mcMatMainVectors,
                                                                                 out List<MCMat> solutions, out string errorText) {
            // Returns the principal vectors in mcMatMainVectors and, for each vector used, a pair
            // of real solution vectors in solutions, real part first. The caller expects exactly
            // 2·kMax solutions and reads them at 2·i and 2·i+1. The exp(αt) factor and the
            // constants are added by the caller.
            MCSolutionError sErr = MCSolutionError.NO_ERROR;
            errorText = string.Empty;
            mcMatMainVectors = new List<MCMat>();
            solutions = new List<MCMat>();

            MCOptions mcOptions = MCOptions.getMainOptionElement();
            MCMat.MCMatError mErr;
            MCMat mcEigenV;
            MCMat[] mcMatEigenValuePow;
            MCMat zeroVec, dk, cVec;
            List<int> iterations;
            List<MCMat> dTempList;

            // A multiplicity below 1 would leave no level to search, so it is rejected with
            // NR_KMAX_ERROR before any matrix work.
            if (kMax < 1) {
                errorText = "Mit einem Vielfachheits-Wert von k=[" + kMax.ToString() + "] des Eigenwerts λ=[" + lambda.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "] ist diese Methode nicht aufzurufen! Die Vielfachheit muss mindestens [" + (1).ToString() + "] sein!";
                return MCSolutionError.NR_KMAX_ERROR;
            }

            // A-lambda*E-Matrix bilden als ersten Arbeitsschritt
            mcEigenV = A.getCopy();
            // Builds B = A − λE on a copy of A by subtracting λ on the diagonal. With a complex λ,
            // B becomes a complex matrix.
            for (int r = 0; r < mcEigenV.rows; r++) {
                mcEigenV.m[r, r] -= lambda;
            }
            // Berechne Potenzen der Eigenwert-Eigenvektor-Matrix aus A - λ*Einheitsmatrix
            // "mcMatEigenValuePow[1]" soll die Matrix (A-λ*Einheitsmatrix)^1 hierbei enthalten, das heißt in der ersten Potenz,
            // die zweite Potenz also dann im Array-Element "mcMatEigenValuePow[2]", usw.
            mcMatEigenValuePow = new MCMat[kMax + 1];
            // Index p holds B^p: the identity for p=0, B for p=1, and B·B^(p−1) from p=2 on. The
            // array has kMax+1 entries, so both B^kMax and B^(kMax−1) exist for the top level. A
            // failed product throws instead of returning an error code.
            for (int p = 0; p < mcMatEigenValuePow.Length; p++) {
                mcMatEigenValuePow[p] = new MCMat("AmlE_pow[" + p.ToString() + "]", mcEigenV.rows, mcEigenV.columns, false);
                if (p == 0) {
                    // Als Null-te Potenz ist die Matrix einfach eine Einheitsmatrix
                    MCMat.unitFill(mcMatEigenValuePow[p]);
                } else if (p == 1) {
                    mcEigenV.copyTo(mcMatEigenValuePow[p]);
                } else {
                    mErr = MCMat.matProduct(mcEigenV, mcMatEigenValuePow[p - 1], mcMatEigenValuePow[p]);
                    if (mErr != MCMat.MCMatError.NOERROR) {
                        throw new Exception("Fehler [" + mErr.ToString() + "] bei der Matrixmuliplikation für die Berechnung der [" + p.ToString() + "]-ten Potenz der Eigenwert-Matrix (A-λ*E)!\r\n" + "Eigenwert λ=[" + lambda.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "]\r\nkMax=[" + kMax.ToString() + "]");
                    }
                }
            }

            // rechter Vektor (rhs - right hand side)
            zeroVec = new MCMat("zeroVector", mcEigenV.rows, 1, false);
            // The zero vector is the right side of the homogeneous system B^k·dk = 0. dk is filled
            // by the solver, and cVec receives B^(k−1)·dk for the level test.
            MCMat.emptyFill(zeroVec);
            // Lösungsmatrix
            dk = new MCMat("dk[k]");
            // Der Eigenvektor zu den nachmaligen Berechnungen
            cVec = new MCMat("cVec", mcEigenV.rows, 1, false);

            // Hauptvektor der Stufe k bestimmen: (A-lambda*E)^k * dk = 0, wobei (A-lambda*E)^(k-1) * dk kein Nullvektor sein darf.
            // Ausgehend von diesem Hauptvektor werden die Hauptvektoren niedrigerer Stufe über (A-lambda*E) * v_k = v_(k-1) gebildet.
            for (int k = kMax; k >= 1; k--) {
                // Searches levels from kMax down. haVeIndex selects which solution the solver
                // returns, and haVeMaxIndex is raised to iterations.Count after each try, so at
                // least one try happens. The first candidate with a nonzero B^(k−1)·dk that is
                // independent of the vectors already gathered ends the search.
                int haVeIndex = 0;
                int haVeMaxIndex = 1;
                dTempList = new List<MCMat>();
                bool okToLinIndep;
                do {
                    // Solver and product failures throw with the step, level and eigenvalue in the
                    // message. They are not reported through the returned error code.
                    mErr = MCMat.solve_GJP_WithSingularityAndUnitVectors(mcMatEigenValuePow[k], dk, zeroVec, Const_GJP_SingularitySolverTolerance, new MCScalar(1), haVeIndex, out iterations);
                    if (mErr == MCMat.MCMatError.NOERROR) {
                        mErr = MCMat.matProduct(mcMatEigenValuePow[k - 1], dk, cVec);
                    }
                    if (mErr != MCMat.MCMatError.NOERROR) {
                        throw new Exception("Fehler [" + mErr.ToString() + "] im Schritt ci=[" + haVeIndex.ToString() + "] der Matrixberechnungen zum" + "Eigenvektor der [" + k.ToString() + "]-ten Stufe der Dgl.-System-Matrix A!\r\n" + "Eigenwert λ=[" + lambda.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "]\r\nkMax=[" + kMax.ToString() + "]");
                    }
                    okToLinIndep = false;
                    // A zero B^(k−1)·dk means dk belongs to a lower level than k, so the
                    // independence test is skipped and the candidate is rejected.
                    if (!cVec.isNullVector(mcOptions.toleranceForEigenvectorsIsNullvector)) {
                        // Test auf linear unabhängig zwischen allen eigenvektoren nur, wenn der Hauptvektor nicht doch einmal ein null-vektor wäre
                        mErr = MCMat.isLinearIndependent(mcMatMainVectors, dk, mcOptions.toleranceForEigenvectorsLinearIndependence);
                        okToLinIndep = (mErr == MCMat.MCMatError.NOERROR);
                    }
                    // The bound comes from the solver's iterations list. Example: if it reports 3
                    // entries, indexes 0, 1 and 2 are tried before the level gives up.
                    haVeMaxIndex = Math.Max(haVeMaxIndex, iterations.Count);
                    haVeIndex++;
                } while ((!okToLinIndep) && (haVeIndex < haVeMaxIndex));

                if (okToLinIndep) {
                    // Haupteigenvektor zu Eigenvektor mit k-facher Vielfachheit gefunden!
                    MCMat mcMatTemp = dk.getCopy();
                    // A copy is stored because dk is overwritten by the next solve. The same
                    // vector goes into dTempList, the chain for this level, and into
                    // mcMatMainVectors, which gathers vectors across all levels.
                    dTempList.Add(mcMatTemp);
                    mcMatMainVectors.Add(mcMatTemp);

                    // Jetzt noch die Hauptvektoren mehr niedriger Stufen suchen
                    int ri = 1;
                    // Extends the chain by multiplying B with the newest vector. It stops when the
                    // total across levels reaches kMax, or when a product is dependent on the
                    // vectors gathered.
                    while (mcMatMainVectors.Count < kMax) {
                        MCMat drx = new MCMat("dr[" + ri.ToString() + "]");
                        mErr = MCMat.matProduct(mcEigenV, dTempList.Last(), drx); // dTempList.Last() -> letzter Hauptvektor
                        mErr = MCMat.isLinearIndependent(mcMatMainVectors, drx, mcOptions.toleranceForEigenvectorsLinearIndependence);
                        okToLinIndep = (mErr == MCMat.MCMatError.NOERROR);
                        if (!okToLinIndep) {
                            break; // Schleife muss verlassen werden, da der errechnete Hauptvektor linear abhängig ist - es können somit keine weiteren
                            // linear unabhängigen Vektoren mehr berechnet werden und verharrt bei dieser Anzahl
                        }
                        dTempList.Add(drx);
                        mcMatMainVectors.Add(drx);
                        ri++;
                    }
                }

                // Lösungen (evt. also nur mit den Hauptvektoren) aufstellen. Dabei müssen die Hauptvektoren nun gespiegelt werden
                dTempList.Reverse();
                // After the reversal, index 0 holds the lowest vector of the chain, and solution
                // dti is the sum over v from 0 to dti of t^v/v!·chain[dti−v]. Example: with chain
                // d2, d1=B·d2, the solutions are y0=d1 and y1=d2+t·d1. An empty chain yields no
                // solutions for this level.
                for (int dti = 0; dti < dTempList.Count; dti++) {
                    // The omega scalar is built only for its name, which goes into the angle
                    // strings cos(name*t) and sin(name*t). Its value is |Im λ|.
                    MCScalar omega = new MCScalar(omName, Math.Abs(lambda.z_value.Imaginary), MCScalar.MCScalarType.INTERMEDIATE);
                    string cos = "cos(" + omega.name + "*" + t + ")";
                    string sin = "sin(" + omega.name + "*" + t + ")";

                    MCMat mcMatSolution1 = new MCMat("y_reell_" + dti.ToString(), A.rows, 1, false);
                    MCMat.emptyFill(mcMatSolution1);
                    // For each vector entry a+ib, it adds t^v/v!·(a·cos − b·sin). This is the real
                    // part of the entry times e^{iωt}; the imaginary-part loop below adds a·sin +
                    // b·cos. Both sums start from the empty-filled cell's string and grow by
                    // symbolic addition.
                    for (int v = 0; v <= dti; v++) {
                        string str = MCExpression.getPowerFunctionString(t, v, Const_BesselsN_GanzzahlTolerance);
                        MCExpression.doOperation(out str, MCExpression.MCExprSymbolicOp.MCOP_DIV, str, ((int)MCProduct.factorial(v)).ToString());
                        for (int vr = 0; vr < mcMatSolution1.rows; vr++) {
                            string Rs;
                            string Is;
                            MCExpression.doOperation(out Rs, MCExpression.MCExprSymbolicOp.MCOP_MUL, MCExpression.getValueString(MCScalar.Re(dTempList[dti - v].m[vr, 0]), null), cos);
                            MCExpression.doOperation(out Is, MCExpression.MCExprSymbolicOp.MCOP_MUL, MCExpression.getValueString(MCScalar.Im(dTempList[dti - v].m[vr, 0]), null), sin);
                            string temp;
                            MCExpression.doOperation(out temp, MCExpression.MCExprSymbolicOp.MCOP_MINUS, Rs, Is);
                            MCExpression.doOperation(out temp, MCExpression.MCExprSymbolicOp.MCOP_MUL, str, temp);
                            MCExpression.doOperation(out mcMatSolution1.m[vr, 0].str_value, MCExpression.MCExprSymbolicOp.MCOP_PLUS, mcMatSolution1.m[vr, 0].getStringValue(MCOptions.MCPrecision.HIGH), temp);
                        }
                    }
                    // The real-part vector is appended immediately before its imaginary partner,
                    // which keeps the pair order the caller indexes by.
                    solutions.Add(mcMatSolution1);

                    MCMat mcMatSolution2 = new MCMat("y_imag_" + dti.ToString(), A.rows, 1, false);
                    MCMat.emptyFill(mcMatSolution2);
                    for (int v = 0; v <= dti; v++) {
                        string str = MCExpression.getPowerFunctionString(t, v, Const_BesselsN_GanzzahlTolerance);
                        MCExpression.doOperation(out str, MCExpression.MCExprSymbolicOp.MCOP_DIV, str, ((int)MCProduct.factorial(v)).ToString());
                        for (int vr = 0; vr < mcMatSolution2.rows; vr++) {
                            string Rs;
                            string Is;
                            MCExpression.doOperation(out Rs, MCExpression.MCExprSymbolicOp.MCOP_MUL, MCExpression.getValueString(MCScalar.Re(dTempList[dti - v].m[vr, 0]), null), sin);
                            MCExpression.doOperation(out Is, MCExpression.MCExprSymbolicOp.MCOP_MUL, MCExpression.getValueString(MCScalar.Im(dTempList[dti - v].m[vr, 0]), null), cos);
                            string temp;
                            MCExpression.doOperation(out temp, MCExpression.MCExprSymbolicOp.MCOP_PLUS, Rs, Is);
                            MCExpression.doOperation(out temp, MCExpression.MCExprSymbolicOp.MCOP_MUL, str, temp);
                            MCExpression.doOperation(out mcMatSolution2.m[vr, 0].str_value, MCExpression.MCExprSymbolicOp.MCOP_PLUS, mcMatSolution2.m[vr, 0].getStringValue(MCOptions.MCPrecision.HIGH), temp);
                        }
                    }
                    solutions.Add(mcMatSolution2);
                }
                // Once the gathered vectors reach kMax, no lower level is searched. A level whose
                // chain fell short lets the loop try level k−1 while keeping the vectors already
                // gathered.
                if (mcMatMainVectors.Count == kMax) {
                    break;
                }
            }
            // Wenn keine Lösung gefunden wurde, kann der gefundene Eigenvektor verwendet werden
            if (mcMatMainVectors.Count != kMax) {
                // If the chains did not supply kMax vectors, plain eigenvectors independent of
                // those gathered fill the gap. Each one contributes its own pair a·cos − b·sin and
                // a·sin + b·cos, with no powers of t.
                foreach (MCMat eVector in eVectorList) {
                    mErr = MCMat.isLinearIndependent(mcMatMainVectors, eVector, mcOptions.toleranceForEigenvectorsLinearIndependence);
                    bool okToLinIndep = (mErr == MCMat.MCMatError.NOERROR);
                    if (okToLinIndep) {
                        mcMatMainVectors.Add(eVector);
                        MCScalar omega = new MCScalar(omName, Math.Abs(lambda.z_value.Imaginary), MCScalar.MCScalarType.INTERMEDIATE);
                        string cos = "cos(" + omega.name + "*" + t + ")";
                        string sin = "sin(" + omega.name + "*" + t + ")";

                        MCMat mcMatSolution1 = new MCMat("y_reell_ev", A.rows, 1, false);
                        MCMat.emptyFill(mcMatSolution1);
                        for (int vr = 0; vr < mcMatSolution1.rows; vr++) {
                            string Rs;
                            string Is;
                            MCExpression.doOperation(out Rs, MCExpression.MCExprSymbolicOp.MCOP_MUL, MCExpression.getValueString(MCScalar.Re(eVector.m[vr, 0]), null), cos);
                            MCExpression.doOperation(out Is, MCExpression.MCExprSymbolicOp.MCOP_MUL, MCExpression.getValueString(MCScalar.Im(eVector.m[vr, 0]), null), sin);
                            string temp;
                            MCExpression.doOperation(out temp, MCExpression.MCExprSymbolicOp.MCOP_MINUS, Rs, Is);
                            MCExpression.doOperation(out mcMatSolution1.m[vr, 0].str_value, MCExpression.MCExprSymbolicOp.MCOP_PLUS, mcMatSolution1.m[vr, 0].getStringValue(MCOptions.MCPrecision.HIGH), temp);
                        }
                        solutions.Add(mcMatSolution1);

                        MCMat mcMatSolution2 = new MCMat("y_imag_ev", A.rows, 1, false);
                        MCMat.emptyFill(mcMatSolution2);
                        for (int vr = 0; vr < mcMatSolution2.rows; vr++) {
                            string Rs;
                            string Is;
                            MCExpression.doOperation(out Rs, MCExpression.MCExprSymbolicOp.MCOP_MUL, MCExpression.getValueString(MCScalar.Re(eVector.m[vr, 0]), null), sin);
                            MCExpression.doOperation(out Is, MCExpression.MCExprSymbolicOp.MCOP_MUL, MCExpression.getValueString(MCScalar.Im(eVector.m[vr, 0]), null), cos);
                            string temp;
                            MCExpression.doOperation(out temp, MCExpression.MCExprSymbolicOp.MCOP_PLUS, Rs, Is);
                            MCExpression.doOperation(out mcMatSolution2.m[vr, 0].str_value, MCExpression.MCExprSymbolicOp.MCOP_PLUS, mcMatSolution2.m[vr, 0].getStringValue(MCOptions.MCPrecision.HIGH), temp);
                        }
                        solutions.Add(mcMatSolution2);
                        if (mcMatMainVectors.Count == kMax) {
                            break;
                        }
                    }
                }
            }

            // Falling short of kMax independent vectors, even after the eigenvector fallback,
            // leaves no fundamental system, so EIGENVALUE_EIGENVECTOR is returned with a message.
            if (mcMatMainVectors.Count != kMax) {
                errorText = "Es konnten keine [" + kMax.ToString() + "] linear unabhängige Eigenvektoren, auch nicht höherer Stufen, zum Eigenwert λ=[" + lambda.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "] gefunden werden! Es ist so nicht möglich ein Fundamentalsystem zu bilden, welches das (homogene) Dgl.-System lösen würde!";
                return MCSolutionError.EIGENVALUE_EIGENVECTOR;
            }
            return sErr;
        }

        // Berechne die Hauptvektoren und die k-fachen Lösungen zu einem reellen Eigenwert mit der Vielfachheit kMax
        private MCSolutionError calcHauptvektorenAndSolutions(MCScalar lambda, int kMax, List<MCMat> eVectorList,
                                                               out List<MCMat> mcMatMainVectors, out List<MCMat> solutions, out string errorText) {
            // Real-eigenvalue version of the complex method above, with the same level search and
            // chain building. Each chain vector gives one real solution instead of a cos/sin pair,
            // so the caller expects exactly kMax solutions.
            MCSolutionError sErr = MCSolutionError.NO_ERROR;
            errorText = string.Empty;
            mcMatMainVectors = new List<MCMat>();
            solutions = new List<MCMat>();

            MCOptions mcOptions = MCOptions.getMainOptionElement();
            MCMat.MCMatError mErr;
            MCMat mcEigenV;
            MCMat[] mcMatEigenValuePow;
            MCMat zeroVec, dk, cVec;
            List<int> iterations;
            List<MCMat> dTempList;

            if (kMax < 1) {
                errorText = "Mit einem Vielfachheits-Wert von k=[" + kMax.ToString() + "] des Eigenwerts λ=[" + lambda.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "] ist diese Methode nicht aufzurufen! Die Vielfachheit muss mindestens [" + (1).ToString() + "] sein!";
                return MCSolutionError.NR_KMAX_ERROR;
            }

            // A-lambda*E-Matrix bilden als ersten Arbeitsschritt
            mcEigenV = A.getCopy();
            for (int r = 0; r < mcEigenV.rows; r++) {
                mcEigenV.m[r, r] -= lambda;
            }
            // Berechne Potenzen der Eigenwert-Eigenvektor-Matrix aus A - λ*Einheitsmatrix
            // "mcMatEigenValuePow[1]" soll die Matrix (A-λ*Einheitsmatrix)^1 hierbei enthalten, das heißt in der ersten Potenz,
            // die zweite Potenz also dann im Array-Element "mcMatEigenValuePow[2]", usw.
            mcMatEigenValuePow = new MCMat[kMax + 1];
            for (int p = 0; p < mcMatEigenValuePow.Length; p++) {
                mcMatEigenValuePow[p] = new MCMat("AmlE_pow[" + p.ToString() + "]", mcEigenV.rows, mcEigenV.columns, false);
                if (p == 0) {
                    // Als Null-te Potenz ist die Matrix einfach eine Einheitsmatrix
                    MCMat.unitFill(mcMatEigenValuePow[p]);
                } else if (p == 1) {
                    mcEigenV.copyTo(mcMatEigenValuePow[p]);
                } else {
                    mErr = MCMat.matProduct(mcEigenV, mcMatEigenValuePow[p - 1], mcMatEigenValuePow[p]);
                    if (mErr != MCMat.MCMatError.NOERROR) {
                        throw new Exception("Fehler [" + mErr.ToString() + "] bei der Matrixmuliplikation für die Berechnung der [" + p.ToString() + "]-ten Potenz der Eigenwert-Matrix (A-λ*E)!\r\n" + "Eigenwert λ=[" + lambda.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "]\r\nkMax=[" + kMax.ToString() + "]");
                    }
                }
            }

            // rechter Vektor (rhs - right hand side)
            zeroVec = new MCMat("zeroVector", mcEigenV.rows, 1, false);
            MCMat.emptyFill(zeroVec);
            // Lösungsmatrix
            dk = new MCMat("dk[k]");
            // Der Eigenvektor zu den nachmaligen Berechnungen
            cVec = new MCMat("cVec", mcEigenV.rows, 1, false);

            // Hauptvektor der Stufe k bestimmen: (A-lambda*E)^k * dk = 0, wobei (A-lambda*E)^(k-1) * dk kein Nullvektor sein darf.
            // Ausgehend von diesem Hauptvektor werden die Hauptvektoren niedrigerer Stufe über (A-lambda*E) * v_k = v_(k-1) gebildet.
            for (int k = kMax; k >= 1; k--) {
                int haVeIndex = 0;
                int haVeMaxIndex = 1;
                dTempList = new List<MCMat>();
                bool okToLinIndep;
                do {
                    // Same acceptance rule as the complex case: the solver output must satisfy
                    // B^k·dk = 0 with B^(k−1)·dk nonzero, and must be independent of the vectors
                    // gathered so far.
                    mErr = MCMat.solve_GJP_WithSingularityAndUnitVectors(mcMatEigenValuePow[k], dk, zeroVec, Const_GJP_SingularitySolverTolerance, new MCScalar(1), haVeIndex, out iterations);
                    if (mErr == MCMat.MCMatError.NOERROR) {
                        mErr = MCMat.matProduct(mcMatEigenValuePow[k - 1], dk, cVec);
                    }
                    if (mErr != MCMat.MCMatError.NOERROR) {
                        throw new Exception("Fehler [" + mErr.ToString() + "] im Schritt ci=[" + haVeIndex.ToString() + "] der Matrixberechnungen zum" + "Eigenvektor der [" + k.ToString() + "]-ten Stufe der Dgl.-System-Matrix A!\r\n" + "Eigenwert λ=[" + lambda.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "]\r\nkMax=[" + kMax.ToString() + "]");
                    }
                    okToLinIndep = false;
                    if (!cVec.isNullVector(mcOptions.toleranceForEigenvectorsIsNullvector)) {
                        // Test auf linear unabhängig zwischen allen eigenvektoren nur, wenn der Hauptvektor nicht doch einmal ein null-vektor wäre
                        mErr = MCMat.isLinearIndependent(mcMatMainVectors, dk, mcOptions.toleranceForEigenvectorsLinearIndependence);
                        okToLinIndep = (mErr == MCMat.MCMatError.NOERROR);
                    }
                    haVeMaxIndex = Math.Max(haVeMaxIndex, iterations.Count);
                    haVeIndex++;
                } while ((!okToLinIndep) && (haVeIndex < haVeMaxIndex));

                // The accepted vector heads a chain extended by B until the total reaches kMax or
                // a dependent vector appears. The chain's length decides how many solutions this
                // level gives.
                if (okToLinIndep) {
                    // Haupteigenvektor zu Eigenvektor mit k-facher Vielfachheit gefunden!
                    MCMat mcMatTemp = dk.getCopy();
                    dTempList.Add(mcMatTemp);
                    mcMatMainVectors.Add(mcMatTemp);

                    // Jetzt noch die Hauptvektoren mehr niedriger Stufen suchen
                    int ri = 1;
                    while (mcMatMainVectors.Count < kMax) {
                        MCMat drx = new MCMat("dr[" + ri.ToString() + "]");
                        mErr = MCMat.matProduct(mcEigenV, dTempList.Last(), drx); // dTempList.Last() -> letzter Hauptvektor
                        mErr = MCMat.isLinearIndependent(mcMatMainVectors, drx, mcOptions.toleranceForEigenvectorsLinearIndependence);
                        okToLinIndep = (mErr == MCMat.MCMatError.NOERROR);
                        if (!okToLinIndep) {
                            break; // Schleife muss verlassen werden, da der errechnete Hauptvektor linear abhängig ist - es können somit keine weiteren
                            // linear unabhängigen Vektoren mehr berechnet werden und verharrt bei dieser Anzahl
                        }
                        dTempList.Add(drx);
                        mcMatMainVectors.Add(drx);
                        ri++;
                    }
                }

                // Lösungen (evt. also nur mit den Hauptvektoren) aufstellen. Dabei müssen die Hauptvektoren nun gespiegelt werden
                dTempList.Reverse();
                // Solution dti is the sum over v of t^v/v! times chain entry dti−v, written
                // entry-wise as strings. Example: chain [d1, d2] after reversal gives "d1" and "d2
                // + t·d1", each of which the caller multiplies by exp(λt).
                for (int dti = 0; dti < dTempList.Count; dti++) {
                    MCMat mcMatSolution = new MCMat("y" + dti.ToString(), A.rows, 1, false);
                    MCMat.emptyFill(mcMatSolution);
                    for (int v = 0; v <= dti; v++) {
                        string str = MCExpression.getPowerFunctionString(t, v, Const_BesselsN_GanzzahlTolerance);
                        MCExpression.doOperation(out str, MCExpression.MCExprSymbolicOp.MCOP_DIV, str, ((int)MCProduct.factorial(v)).ToString());
                        for (int vr = 0; vr < mcMatSolution.rows; vr++) {
                            string temp;
                            MCExpression.doOperation(out temp, MCExpression.MCExprSymbolicOp.MCOP_MUL, str, dTempList[dti - v].m[vr, 0].getStringValue(MCOptions.MCPrecision.HIGH));
                            MCExpression.doOperation(out mcMatSolution.m[vr, 0].str_value, MCExpression.MCExprSymbolicOp.MCOP_PLUS, mcMatSolution.m[vr, 0].getStringValue(MCOptions.MCPrecision.HIGH), temp);
                        }
                    }
                    solutions.Add(mcMatSolution);
                }
                if (mcMatMainVectors.Count == kMax) {
                    break;
                }
            }
            // Wenn keine Lösung gefunden wurde, kann der gefundene Eigenvektor verwendet werden
            if (mcMatMainVectors.Count != kMax) {
                // Fallback for a short chain: each independent eigenvector becomes a solution
                // equal to the vector itself, with no t factor. It is added until the count
                // reaches kMax.
                foreach (MCMat eVector in eVectorList) {
                    mErr = MCMat.isLinearIndependent(mcMatMainVectors, eVector, mcOptions.toleranceForEigenvectorsLinearIndependence);
                    bool okToLinIndep = (mErr == MCMat.MCMatError.NOERROR);
                    if (okToLinIndep) {
                        mcMatMainVectors.Add(eVector);
                        MCMat mcMatSolution = new MCMat("y0", A.rows, 1, false);
                        MCMat.emptyFill(mcMatSolution);
                        for (int vr = 0; vr < mcMatSolution.rows; vr++) {
                            mcMatSolution.m[vr, 0].str_value = eVector.m[vr, 0].getStringValue(MCOptions.MCPrecision.HIGH);
                        }
                        solutions.Add(mcMatSolution);
                        if (mcMatMainVectors.Count == kMax) {
                            break;
                        }
                    }
                }
            }
            // Fewer than kMax independent vectors means no fundamental system, which is reported
            // as EIGENVALUE_EIGENVECTOR.
            if (mcMatMainVectors.Count != kMax) {
                errorText = "Es konnten keine [" + kMax.ToString() + "] linear unabhängige Eigenvektoren, auch nicht höherer Stufen, zum Eigenwert λ=[" + lambda.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "] gefunden werden! Es ist so nicht möglich ein Fundamentalsystem zu bilden, welches das (homogene) Dgl.-System lösen würde!";
                return MCSolutionError.EIGENVALUE_EIGENVECTOR;
            }
            return sErr;
        }

        // Homogene Lösungen des Dgl.-Systems bestimmen
        private MCAddDglFct[] buildHomogeneousSolution(MCEigenvalues[] mcEvsObjs, out List<MCScalar> Ci, out string errorText) {
            // Fundamentalsystem bilden
            MCAddDglFct[] homSols = new MCAddDglFct[mcDglFctList.Count];
            // Solutions
            for (int i = 0; i < homSols.Length; i++) {
                // One homogeneous solution per equation, named through getFctName with the "yH_"
                // prefix and typed as a computed homogeneous solution. Its function string is set
                // only after all eigenvalues have been processed.
                homSols[i] = new MCAddDglFct(getFctName(MCSolutionType.HOM, i));
                homSols[i].mcAddFctType = MCAddDglFct.MCAddFctType.COMPUTED_HOM_SOL;
            }
            // Numbers the constants and exponent scalars. It grows by kMax per processed
            // eigenvalue, so names stay unique. Example: a real eigenvalue with kMax=2 gets _C1
            // and _C2, and the next eigenvalue starts at 3.
            int iterIndex = 1;
            // One accumulating sum string per row of A, starting at "0". Rows beyond each block's
            // first row hold the derivatives and are only read through their block start at the
            // end.
            string[] rcStrs = new string[A.rows];
            for (int row = 0; row < rcStrs.Length; row++) {
                rcStrs[row] = "0";
            }
            Ci = new List<MCScalar>();
            errorText = string.Empty;

            MCMat.MCMatError mErr;
            MCSolutionError sErr;
            // Die Eigenvektoren suchen
            for (int ei = 0; ei < mcEvsObjs.Length; ei++) {
                MCScalar evs = mcEvsObjs[ei].getFirstCalcScalar();
                // A complex eigenvalue with negative imaginary part is skipped, because its
                // conjugate partner with positive imaginary part yields both real solutions, the
                // cos and the sin form.
                if (evs.isComplex()) {
                    if (evs.z_value.Imaginary < 0) {
                        continue;
                    }
                }
                List<MCMat> eVectorList;
                int kMax;
                // Also yields kMax, the multiplicity counted from the following entries. Any
                // eigenvector failure aborts the whole homogeneous build with null, and errorText
                // carries the reason.
                mErr = calcEigenVectorsOfEigenvalue(mcEvsObjs, ei, out kMax, out eVectorList, out errorText);
                if ((mErr != MCMat.MCMatError.NOERROR) || (eVectorList == null)) {
                    return null;
                }

                // Uses the value the eigenvector step actually took, rounded or original. For a
                // complex value, the preceding entry's choice is set to the same mark.
                evs = mcEvsObjs[ei].getCalcScalarTaken();
                if (evs.isComplex() && (ei > 0)) {
                    mcEvsObjs[ei - 1].mcValueTaken = mcEvsObjs[ei].mcValueTaken; // konjugiert-komplexen Eigenwert synchronisieren
                }
                if (evs.isComplex()) {
                    // Each complex multiplicity level needs two real constants: _A for the
                    // cos-type solution and _B for the sin-type solution. Both are numbered from
                    // iterIndex.
                    MCScalar[] CiIR = new MCScalar[kMax];
                    MCScalar[] CiII = new MCScalar[kMax];
                    for (int conMax = 0; conMax < kMax; conMax++) {
                        CiIR[conMax] = new MCScalar("_A" + (iterIndex + conMax), MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                        CiII[conMax] = new MCScalar("_B" + (iterIndex + conMax), MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    }
                    // omega carries |Im λ|. alpha, and with it the factor exp(alpha*t), is created
                    // only when |Re λ| exceeds the solver tolerance; otherwise the factor stays
                    // "1". Example: λ=±2i gives pure cos/sin terms.
                    MCScalar omega = new MCScalar(Const_omHom + iterIndex.ToString(), Math.Abs(evs.z_value.Imaginary), MCScalar.MCScalarType.INTERMEDIATE);
                    MCScalar alpha = null; string exp = "1";
                    if (Math.Abs(evs.z_value.Real) > Const_GJP_SingularitySolverTolerance) {
                        alpha = new MCScalar(Const_alphaHom + iterIndex.ToString(), evs.z_value.Real, MCScalar.MCScalarType.INTERMEDIATE);
                        exp = "exp(" + alpha.name + "*" + t + ")";
                    }
                    // Fewer eigenvectors than the multiplicity means principal vectors are needed.
                    // Otherwise each eigenvector gives its pair directly in the else branch.
                    if (eVectorList.Count != kMax) {
                        List<MCMat> mcMatMainVectors; List<MCMat> mcSolutions;
                        sErr = calcHauptvektorenAndSolutionsForComplex(evs, omega.name, kMax, eVectorList, out mcMatMainVectors, out mcSolutions, out errorText);
                        // Principal-vector solutions come in real/imaginary pairs, so anything
                        // other than 2·kMax of them aborts with null.
                        if ((sErr != MCSolutionError.NO_ERROR) || (mcSolutions?.Count != 2 * kMax)) {
                            return null;
                        }
                        // Each row adds _A_i·realSolution_i·exp and _B_i·imagSolution_i·exp to its
                        // running sum, so every row's string is a linear combination over the same
                        // constants.
                        for (int solIndex = 0; solIndex < kMax; solIndex++) {
                            for (int fi = 0; fi < rcStrs.Length; fi++) {
                                string temp;
                                temp = mcSolutions[2 * solIndex].m[fi, 0].getStringValue(MCOptions.MCPrecision.HIGH);
                                MCExpression.doOperation(out temp, MCExpression.MCExprSymbolicOp.MCOP_MUL, CiIR[solIndex].name, temp);
                                MCExpression.doOperation(out temp, MCExpression.MCExprSymbolicOp.MCOP_MUL, temp, exp);
                                MCExpression.doOperation(out rcStrs[fi], MCExpression.MCExprSymbolicOp.MCOP_PLUS, rcStrs[fi], temp);
                                temp = mcSolutions[2 * solIndex + 1].m[fi, 0].getStringValue(MCOptions.MCPrecision.HIGH);
                                MCExpression.doOperation(out temp, MCExpression.MCExprSymbolicOp.MCOP_MUL, CiII[solIndex].name, temp);
                                MCExpression.doOperation(out temp, MCExpression.MCExprSymbolicOp.MCOP_MUL, temp, exp);
                                MCExpression.doOperation(out rcStrs[fi], MCExpression.MCExprSymbolicOp.MCOP_PLUS, rcStrs[fi], temp);
                            }
                        }
                    } else {
                        // Lösungen "cos(omega*t)" und "sin(omega*t)"
                        string cos = "cos(" + omega.name + "*" + t + ")";
                        // For eigenvector a+ib, the row gains _A·(a·cos − b·sin)·exp and _B·(a·sin
                        // + b·cos)·exp. This is taken eigenvector by eigenvector, with _A and _B
                        // indexed by the eigenvector's position.
                        string sin = "sin(" + omega.name + "*" + t + ")";
                        for (int evsIndex = 0; evsIndex < eVectorList.Count; evsIndex++) {
                            for (int lsgIndex = 0; lsgIndex < rcStrs.Length; lsgIndex++) {
                                string Asinb, Bcosb;
                                MCExpression.doOperation(out Asinb, MCExpression.MCExprSymbolicOp.MCOP_MUL, MCExpression.getValueString(MCScalar.Re(eVectorList[evsIndex].m[lsgIndex, 0]), null), cos);
                                MCExpression.doOperation(out Bcosb, MCExpression.MCExprSymbolicOp.MCOP_MUL, MCExpression.getValueString(MCScalar.Im(eVectorList[evsIndex].m[lsgIndex, 0]), null), sin);
                                string temp;
                                MCExpression.doOperation(out temp, MCExpression.MCExprSymbolicOp.MCOP_MINUS, Asinb, Bcosb);
                                MCExpression.doOperation(out temp, MCExpression.MCExprSymbolicOp.MCOP_MUL, CiIR[evsIndex].name, temp);
                                MCExpression.doOperation(out temp, MCExpression.MCExprSymbolicOp.MCOP_MUL, temp, exp);
                                MCExpression.doOperation(out rcStrs[lsgIndex], MCExpression.MCExprSymbolicOp.MCOP_PLUS, rcStrs[lsgIndex], temp);
                                MCExpression.doOperation(out Asinb, MCExpression.MCExprSymbolicOp.MCOP_MUL, MCExpression.getValueString(MCScalar.Re(eVectorList[evsIndex].m[lsgIndex, 0]), null), sin);
                                MCExpression.doOperation(out Bcosb, MCExpression.MCExprSymbolicOp.MCOP_MUL, MCExpression.getValueString(MCScalar.Im(eVectorList[evsIndex].m[lsgIndex, 0]), null), cos);
                                MCExpression.doOperation(out temp, MCExpression.MCExprSymbolicOp.MCOP_PLUS, Asinb, Bcosb);
                                MCExpression.doOperation(out temp, MCExpression.MCExprSymbolicOp.MCOP_MUL, CiII[evsIndex].name, temp);
                                MCExpression.doOperation(out temp, MCExpression.MCExprSymbolicOp.MCOP_MUL, temp, exp);
                                MCExpression.doOperation(out rcStrs[lsgIndex], MCExpression.MCExprSymbolicOp.MCOP_PLUS, rcStrs[lsgIndex], temp);
                            }
                        }
                    }
                    // Eigene Definitionen der Ci's in der jeweiligen Lösung im Grundsystem am Ende dann nachmalig noch nachtragen
                    for (int fi = 0; fi < homSols.Length; fi++) {
                        // Every equation's solution gets copies of all constants of this
                        // eigenvalue, plus alpha when it exists and omega. The result is then
                        // self-contained for evaluation, even though its string uses only the
                        // first row of its block.
                        for (int iv = 0; iv < kMax; iv++) {
                            homSols[fi].mcScalarList.Add(CiIR[iv].getCopy());
                            homSols[fi].mcScalarList.Add(CiII[iv].getCopy());
                        }
                        if (alpha != null) {
                            homSols[fi].mcScalarList.Add(alpha.getCopy());
                        }
                        homSols[fi].mcScalarList.Add(omega.getCopy());
                    }
                    // Ci's in die entsprechende Liste nachmalig noch mit nachtragen
                    for (int iv = 0; iv < kMax; iv++) {
                        // Ci receives the constants interleaved as _A, _B per level.
                        // buildFullSolution uses this order for the columns of its constant fit.
                        Ci.Add(CiIR[iv]);
                        Ci.Add(CiII[iv]);
                    }
                    iterIndex += kMax;
                    // Skips the further conjugate entries belonging to the same multiple pair.
                    // Example: kMax=2 skips two more entries on top of the loop increment.
                    ei += 2 * (kMax - 1); // Weitere Eigenwerte derselben Vielfachheit auslassen (sind bereits mit bestimmt worden)
                } else if (evs.isReal()) {
                    // One constant _C per multiplicity level of a real eigenvalue.
                    MCScalar[] CiR = new MCScalar[kMax];
                    for (int conMax = 0; conMax < kMax; conMax++) {
                        CiR[conMax] = new MCScalar("_C" + (iterIndex + conMax), MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    }
                    MCScalar lambda = null; string exp = "1";
                    // Only a nonzero eigenvalue (above the solver tolerance) gets a scalar _λ and
                    // the factor exp(_λ*t). A zero eigenvalue leaves the factor "1", so its terms
                    // are the vectors or t-polynomials alone.
                    if (Math.Abs(evs.d_value) > Const_GJP_SingularitySolverTolerance) {
                        lambda = new MCScalar("_λ" + iterIndex, evs.d_value, MCScalar.MCScalarType.INTERMEDIATE);
                        exp = "exp(" + lambda.name + "*" + t + ")";
                    }
                    // By default the eigenvectors themselves are the solutions. They are replaced
                    // by principal-vector solutions when fewer than kMax eigenvectors exist, and
                    // anything other than exactly kMax solutions aborts with null.
                    List<MCMat> mcListMainVectors = eVectorList;
                    if (eVectorList.Count != kMax) {
                        List<MCMat> mcMatMainVectors;
                        sErr = calcHauptvektorenAndSolutions(evs, kMax, eVectorList, out mcMatMainVectors, out mcListMainVectors, out errorText);
                        if ((sErr != MCSolutionError.NO_ERROR) || (mcListMainVectors?.Count != kMax)) {
                            return null;
                        }
                    }
                    // Adds _C_i·solution_i·exp to each row's sum for every solution vector.
                    for (int eListIndex = 0; eListIndex < mcListMainVectors.Count; eListIndex++) {
                        for (int fi = 0; fi < rcStrs.Length; fi++) {
                            string temp;
                            temp = mcListMainVectors[eListIndex].m[fi, 0].getStringValue(MCOptions.MCPrecision.HIGH);
                            MCExpression.doOperation(out temp, MCExpression.MCExprSymbolicOp.MCOP_MUL, CiR[eListIndex].name, temp);
                            MCExpression.doOperation(out temp, MCExpression.MCExprSymbolicOp.MCOP_MUL, temp, exp);
                            MCExpression.doOperation(out rcStrs[fi], MCExpression.MCExprSymbolicOp.MCOP_PLUS, rcStrs[fi], temp);
                        }
                    }
                    // Eigene Definitionen der Ci's in der jeweiligen Lösung im Grundsystem am Ende dann nachmalig noch nachtragen
                    for (int fi = 0; fi < homSols.Length; fi++) {
                        // Each equation's solution carries copies of this eigenvalue's constants,
                        // plus _λ when it exists. Ci gets the originals in order.
                        for (int iv = 0; iv < kMax; iv++) {
                            homSols[fi].mcScalarList.Add(CiR[iv].getCopy());
                        }
                        if (lambda != null) {
                            homSols[fi].mcScalarList.Add(lambda.getCopy());
                        }
                    }
                    // Ci's in die entsprechende Liste nachmalig noch mit nachtragen
                    for (int iv = 0; iv < kMax; iv++) {
                        Ci.Add(CiR[iv]);
                    }
                    iterIndex += kMax;
                    // Skips the following kMax−1 entries counted as the same eigenvalue, so they
                    // do not produce duplicate constants.
                    ei += kMax - 1; // Weitere Eigenwerte derselben Vielfachheit auslassen (sind bereits mit bestimmt worden)
                } else {
                    // An eigenvalue that is neither complex nor real stops the computation with an
                    // exception rather than a null return.
                    throw new Exception("Unexpected case! Lösungs-Skalar des charakteristischen Polynoms weder komplex noch reell!");
                }
            }

            // Each equation takes the sum string of its block's first row, which holds the
            // function itself rather than a derivative. Example: orders 2 and 1 read rows 0 and 2.
            int fctIndexUsed = 0;
            for (int fi = 0; fi < homSols.Length; fi++) {
                homSols[fi].mcFct.fctStr = rcStrs[fctIndexUsed];
                fctIndexUsed += mcDglFctList[fi].nth_order;
            }
            return homSols;
        }

        // Full solution bestimmen
        private MCAddDglFct[] buildFullSolution(MCAddDglFct[] mcAddFct_yh, List<MCScalar> Ci, MCAddDglFct[] mcAddFct_yp) {
            // Both partial results must exist with one entry per equation; otherwise null is
            // returned and no constants are fitted.
            if (!((mcAddFct_yh?.Length == mcDglFctList.Count) && (mcAddFct_yp?.Length == mcDglFctList.Count))) {
                return null; // Es soll nicht die gesamte Lösung ausgerechnet werden, es kam zu Fehlern
            }

            // One full solution per equation, named with the "yF_" prefix.
            MCAddDglFct[] fullSols = new MCAddDglFct[mcDglFctList.Count];
            for (int sss = 0; sss < fullSols.Length; sss++) {
                fullSols[sss] = new MCAddDglFct(getFctName(MCSolutionType.FULL, sss));
                fullSols[sss].mcAddFctType = MCAddDglFct.MCAddFctType.COMPUTED_FULL_SOL;
            }

            // The evaluation list starts from the class scalars and grows by every scalar of the
            // full solutions, so the derivative and evaluation steps below can resolve the
            // constants and exponent scalars.
            List<MCScalar> mcScListForEval = new List<MCScalar>(mcScalarList);
            for (int ssi = 0; ssi < fullSols.Length; ssi++) {
                fullSols[ssi].mcScalarList = new List<MCScalar>();
                foreach (MCScalar mcScHom1 in mcAddFct_yh[ssi].mcScalarList) {
                    fullSols[ssi].mcScalarList.Add(mcScHom1.getCopy());
                }
                // Homogeneous scalars are copied first. Particular scalars are added only if the
                // list does not yet contain them, so a shared name stays at its homogeneous entry.
                foreach (MCScalar mcScNonHom2 in mcAddFct_yp[ssi].mcScalarList) {
                    // Nur die eingetragenen, noch nicht vorhandenen Parameter kopieren
                    if (!fullSols[ssi].mcScalarList.Contains(mcScNonHom2)) {
                        fullSols[ssi].mcScalarList.Add(mcScNonHom2.getCopy());
                    }
                }
                // Alle lin. Kombinationen (partikuläre und homogene Lösungen) rein in die Scalar-Liste der gesamtheitlichen Scalar-Liste
                foreach (MCScalar oneFullScalar in fullSols[ssi].mcScalarList) {
                    if (!mcScListForEval.Contains(oneFullScalar)) {
                        mcScListForEval.Add(oneFullScalar.getCopy());
                    }
                }
            }

            // y als Funktion sowie deren diff-Funktionen bestimmen (müssen wir haben, da wir anschließend den Koeffizientenvergleich ausführen müssen)
            MCFct[][] diffy = new MCFct[mcDglFctList.Count][];
            // For each equation, the full function yh+yp and its derivatives up to order
            // nth_order−1 are built. These match the initial values y0[0..nth_order−1] row by row
            // in the fit.
            MCFct[] y_fct = new MCFct[mcDglFctList.Count];
            for (int yd = 0; yd < mcDglFctList.Count; yd++) {
                string F;
                MCExpression.doOperation(out F, MCExpression.MCExprSymbolicOp.MCOP_PLUS, mcAddFct_yh[yd].mcFct.fctStr, mcAddFct_yp[yd].mcFct.fctStr);
                y_fct[yd] = new MCFct("yhp[" + yd.ToString() + "]", F);
                // A new evaluator over the enlarged scalar list replaces the class field. The
                // polynomial splitting and the evaluation below use this instance, as does any
                // later user of mcExpressionEval.
                mcExpressionEval = new MCExpressionEval(mcScListForEval, null, null);
                MCExpressionDerivative mcExprDiffer = new MCExpressionDerivative(mcExpressionEval);
                diffy[yd] = new MCFct[mcDglFctList[yd].nth_order];
                diffy[yd][0] = new MCFct("yhpdi[" + yd.ToString() + "][0]", F);
                for (int i = 1; i < diffy[yd].Length; i++) {
                    diffy[yd][i] = new MCFct("yhpdi[" + yd.ToString() + "][" + i.ToString() + "]");
                    // Each derivative is taken from the previous one with respect to t. A
                    // non-string result throws, because the fit needs symbolic rows.
                    MCExpressionDerivative.MCDerResult der_fct = mcExprDiffer.derive(diffy[yd][i - 1].fctStr, t, true, true);
                    if (!der_fct.isString()) {
                        throw new Exception("Ableitung der vollständigen Lösung liefert keinen Funktions-String!");
                    }
                    diffy[yd][i].fctStr = der_fct.str;
                }
            }

            // A square system with one unknown per constant, so the row walk below relies on Ci
            // having as many entries as A has rows, which is the sum of all orders.
            MCMat A2 = new MCMat("A", Ci.Count, Ci.Count, false);
            MCMat C = new MCMat("CVec", Ci.Count, 1, false);
            MCMat rt2 = new MCMat("rightVec", Ci.Count, 1, false);
            MCMat.emptyFill(A2);
            MCMat.emptyFill(C);
            MCMat.emptyFill(rt2);

            // Struktur (Eingruppierungen mit fctIndex-Arrayelementen):
            // 1. Gleichung - fctIndex[0]
            // 2. Gleichung - fctIndex[1]
            // usw.
            int fctIndexUsed = 0;
            int fctPrimesUsed = 0;
            // Row i_t belongs to equation fctIndexUsed until it passes that equation's last row in
            // fctIndex, at which point the equation advances and the derivative order restarts at
            // 0. Example: fctIndex [1, 2] maps rows 0 and 1 to equation 0 (orders 0 and 1) and row
            // 2 to equation 1.
            for (int i_t = 0; i_t < A2.rows; i_t++) {
                if ((fctIndexUsed < fctIndex.Length) && (i_t > fctIndex[fctIndexUsed])) {
                    fctIndexUsed++; fctPrimesUsed = 0;
                }
                string tempFct = diffy[fctIndexUsed][fctPrimesUsed].fctStr;
                MCPolynom powPol = null;
                for (int j = 0; j < A2.columns; j++) {
                    // Treats the row's string as a polynomial in constant Ci[j]. If it has a
                    // first-power term, that coefficient becomes A2[i_t, j], and the remaining
                    // element's coefficient string is carried on to the next constant. After all
                    // columns, only the constant-free part is left.
                    powPol = new MCPolynom(mcExpressionEval, tempFct, Ci[j].name);
                    // Koeffizient der Konstanten Ci[j] abtrennen; der Rest wird für die nächste Konstante weiterverwendet
                    if (powPol.isPolynom(true)) {
                        // More than two polynomial elements would mean a power of a constant other
                        // than 0 or 1, which a linear fit cannot handle, so it throws with the
                        // terms involved.
                        if (powPol.elements.Count > 2) {
                            throw new Exception("Fehler im Koeffizientenvergleich aufgetreten!\r\n" +
                                                "\ni=[" + i_t.ToString() + "], j=[" + j.ToString() + "]" +
                                                "Bei der [" + fctPrimesUsed.ToString() + "]-ten Ableitung Dgl.Nr.[" + fctIndexUsed.ToString() + "]," +
                                                "Koeffizient [" + Ci[j].name + "]\r\n" +
                                                "fctStr=[" + MCExpression.limitedOnEPSL(diffy[fctIndexUsed][fctPrimesUsed].fctStr, 64) + "]\r\n" +
                                                "rowStr=[" + MCExpression.limitedOnEPSL(tempFct, 64) + "]\r\n" +
                                                "Count=[" + powPol.elements.Count + "]\r\n" +
                                                "power0=[" + powPol.elements[0].powerStr + "]\r\n" +
                                                "power1=[" + powPol.elements[1].powerStr + "]\r\n" +
                                                "power2=[" + powPol.elements[2].powerStr + "]");
                        }
                        int tempPolIndex = 0;
                        if (powPol.elements[0].isOfPower(1)) {
                            A2.m[i_t, j] = powPol.elements[0].coefficient;
                            tempPolIndex = 1;
                        }
                        tempFct = powPol.elements.Count > tempPolIndex ? powPol.elements[tempPolIndex].coeffStr : "0";
                    }
                }
                // Evaluates the constant-free remainder with the evaluation list's scalars. t was
                // registered with x0 in the constructor, so the evaluation happens at the start
                // value.
                MCSymTab mcReqEvalExprPtr = mcExpressionEval.eval(tempFct, 0);
                if (!mcReqEvalExprPtr.isRealScalar()) {
                    throw new Exception("Berechnungsfehler beim Erstellen des Gleichungssystems mit den Anfangsbedingungen und dem Koeffizientenvergleich zur Berechnung der vollständigen Lösung!\r\n\nEs ergibt sich ein nicht-reelles Zwischenergebnis!");
                }
                // The right side is the initial value minus the remainder. Example: a row reading
                // 3·_C1 + 2·_C2 + 5 with y0=7 yields the coefficients [3, 2] and the right side 2.
                rt2.m[i_t, 0].getNumericValueFrom(mcDglFctList[fctIndexUsed].y0[fctPrimesUsed] - mcReqEvalExprPtr.mcScalar);
                fctPrimesUsed++;
            }
            // Gauss-Jordan solution for the constants. A failure throws rather than returning
            // null.
            MCMat.MCMatError mErr = MCMat.solve(A2, C, rt2, MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP, Const_GJP_SingularitySolverTolerance);
            if (mErr != MCMat.MCMatError.NOERROR) {
                throw new Exception("Matrix-Fehler [" + mErr.ToString() + "] beim Lösen des Gleichungssystems mit den Anfangsbedingungen aufgetreten. Die Werte der Konstanten konnten für die vollständige Lösung nicht berechnet werden!");
            }

            // Alle Ci's mit den errechneten Werten füllen
            foreach (MCAddDglFct mcFull in fullSols) {
                // Every constant is located by name in each full solution's scalar list and given
                // its solved value. A missing name throws, since every solution received all
                // constants when it was built.
                int i = 0;
                while (i < Ci.Count) {
                    MCScalar ciScalar = mcFull.mcScalarList.Find(x => string.Compare(x.name, Ci[i].name) == 0);
                    if (ciScalar == null) {
                        throw new Exception("Fehler nach Koeffizientenvergleich beim Wiederauffinden der Konstanten [" + Ci[i].name + "] aufgetreten!");
                    }
                    ciScalar.getNumericValueFrom(C.m[i, 0].alterGanzzahlWithTolerance(0));
                    i++;
                }
            }

            // The full solution's function string is the unevaluated sum yh+yp. The fitted
            // constants live only in its scalar list.
            for (int fi = 0; fi < fullSols.Length; fi++) {
                fullSols[fi].mcFct = y_fct[fi];
            }

            return fullSols;
        }
        
        // Computation method itself
        public MCSolutionError computeSolutions(out List<MCAddDglFct> mcAddFctList, out string rcStr) {
            MCSolutionError sErr = MCSolutionError.NO_ERROR;

            // mcAddFctList grows stage by stage: homogeneous, then particular, then full
            // solutions. A later failure returns with the earlier stages already in the list.
            mcAddFctList = new List<MCAddDglFct>();
            rcStr = string.Empty;
            bool isLinear;
            bool isWithConstantCoefficients = false;

            // Check about matrix-consistence (the homogeneous part of the dgl.-system):
            // A function of order nth_order > 1 is split into nth_order helper-functions. The rows of these
            // helper-functions in the matrix "A" must contain exactly one 1 (at the position of the next derivative)
            // and 0 everywhere else.
            if (!(checkFor01ConsistencyOfMatrixA())) {
                // Structural checks run first, in this order: helper rows of A, realness of A,
                // zero helper rows of rt, and rt independence. The first failure returns with its
                // own error code before any eigenvalue work.
                rcStr = "Die Matrix des Dgl.-Systems beschreibt nicht konsistent ein mathematisches Dgl.-System! Die bereits vorgegebenen Positionen der \"0\"-en und \"1\"-en in den Zeilen der Matrix wurden verändert, sodass es nicht möglich ist, das Dgl.-System theoretisch zu berechnen!\r\n\nEs liegt also eine Inkonsistenz in den Reihen der Hilfsfunktionen vor!";
                return MCSolutionError.INCONSISTENT_DEFINITION_OF_HELPFCTS;
            }

            // Check about reality of the matrix
            MCMat.MCMatValueType mcType = A.getMatrixType();
            // Only a real system matrix is handled. Complex eigenvalues still occur, but they are
            // turned into real cos/sin solutions.
            if (mcType != MCMat.MCMatValueType.REAL) {
                rcStr = "Die Matrix des Dgl.-Systems ist nicht reell! - Für eine Matrix des Typs [" + mcType.ToString() + "] kann keine Berechnung vorgenommen werden!";
                return MCSolutionError.MATRIX_NOT_REAL;
            }

            // The rt-vector must be filled with "0" in all rows of the helper-functions; inhomogeneous terms
            // are only allowed in the rows of the actual dgl.'s of the system.
            if (!(checkFor01ConsistencyOfVectorRt())) {
                rcStr = "Der \"rt\"-Vektor der rechten Seite ist in den Komponenten der Hilfsfunktionen besetzt, also nicht mit \"0\" besetzt! Solche inhomogenen Ausdrücke des Dgl.-Systems dürfen nur in den eigentlichen Dgl.'s des Systems stehen, nicht aber in den Hilfsfunktionen!";
                return MCSolutionError.RT_NONHOMOGENEOUS_HELPFCTS;
            }

            // The inhomogeneous rt-vector must not depend on any dgl.-fct of the system or its derivatives
            string errorFctSymbol;
            // A forcing term that mentions a system function or derivative cannot be treated as an
            // independent inhomogeneity, so the name found is reported.
            if (!(checkRtsIndependence(out errorFctSymbol))) {
                rcStr = "Der inhomogene rt-Vektor ist abhängig von der Dgl.-Funktions-Größe [" + errorFctSymbol + "]! - also einer direkten Dgl.-Funktion oder einer Ableitung einer Dgl.-Funktion des Dgl.-Systems!";
                return MCSolutionError.RT_NOT_INDEPENDENT;
            }

            // Serious informations
            rcStr = "Die Differentialgleichung [" + name + "] ist ein gewöhnliches Dgl.-System mit " + mcDglFctList.Count.ToString() + " Gleichungen.\r\n";

            // Linearity test
            isLinear = checkIfLinear();
            // The constant-coefficient test runs only for linear systems. Otherwise it stays
            // false, and the nonlinear branch below reports why.
            if (isLinear) {
                // Constant coefficient test
                isWithConstantCoefficients = hasConstantCoefficients();
            }

            // End of inits ---------------
            string errorText = string.Empty;
            MCAddDglFct[] yh = null;
            MCAddDglFct[] yp = null;
            MCAddDglFct[] fm = null;

            List<MCScalar> Ci = null; int i = 0;

            // ----------- Test: It is a linear system with constant coeffiients?
            if (isLinear && isWithConstantCoefficients) {
                // ------------------------
                // 1. (homogeneous) Eigenwerte, Eigen- und Hauptvektoren bestimmen und die homogene Lösung daraus bilden
                rcStr += "\r\nEs ist\r\n\t- linear\r\n\t- mit konstanten Koeffizienten.\r\n";
                // Eigenwerte berechnen
                MCMat.MCMatError mErr;
                MCEigenvalues[] mcEvsObjs;
                // The homogeneous solution is attempted only when eigenvalues were found. A null
                // result, from either step, returns UNSOLVED_HOMOGENEOUS_DGL with any errorText
                // attached.
                if ((mErr = calcEigenvaluesOfSystemMatrixA(out mcEvsObjs, out errorText)) == MCMat.MCMatError.NOERROR) {
                    yh = buildHomogeneousSolution(mcEvsObjs, out Ci, out errorText);
                }
                if (yh != null) {
                    if (yh.Length != mcDglFctList.Count) {
                        rcStr += "\r\n- Es hat sich eine Dateninkonsistenz bei der Berechnung der homogenen Lösungen ergeben: Anstelle der erwarteten [" + mcDglFctList.Count.ToString() + "] Lösungen wurden [" + yh.Length.ToString() + "] berechnet!";
                        return MCSolutionError.DIFFERENT_NR_OF_SOLUTIONS;
                    }
                    for (int sis = 0; sis < yh.Length; sis++) {
                        mcAddFctList.Add(yh[sis]);
                    }
                    rcStr += "\r\n- Die [" + yh.Length.ToString() + "] homogenen Lösungen des Dgl.-Systems wurden berechnet.";
                } else {
                    rcStr += "\r\n\nDie homogenen Lösungen konnten nicht berechnet werden!";
                    if (errorText.Length > 0) {
                        rcStr += "\r\n\nInformation dazu:\r\n[" + errorText + "]";
                    }
                    return MCSolutionError.UNSOLVED_HOMOGENEOUS_DGL;
                }
                // ------------------------
                // 2. Partikuläre Lösungen aus dem Ansatz bilden
                // Die Dgl.-Funktionswerte von "rt" entnehmen und entsprechende "ansatz"-Funktionen und 
                // partikuläre Lösungen bilden.
                // yH + yP ==> yF  mit yF = Full = Gesamte Lösung
                MCDglAnsatzVerf[] mcDglAnsatzVerf = new MCDglAnsatzVerf[mcDglFctList.Count];
                // errorText is cleared because the ansatz calls append to it through ref, so a
                // leftover eigenvalue message would be mixed in.
                errorText = string.Empty; i = 0;
                // Each equation's ansatz reads the rt entry of its last block row, fctIndex[i],
                // which is the only row allowed to hold a forcing term. The first ansatz error
                // stops the computation.
                foreach (MCDglFct mcDglFct in mcDglFctList) {
                    // Ansatz-Verfahren nimmt die passende Funktions-Zeile aus der rt-Vektor-Spalte auf
                    mcDglAnsatzVerf[i] = new MCDglAnsatzVerf(mcExpressionEval, rt.m[fctIndex[i], 0].getStringValue(MCOptions.MCPrecision.HIGH), t, MCDglAnsatzVerf.MCAnsatzDglType.CLASSIC_LINEAR);
                    MCDglAnsatzVerf.MCAnsatzError mcAnsErr = mcDglAnsatzVerf[i].buildAnsatzStructure(ref errorText);
                    if (mcAnsErr != MCDglAnsatzVerf.MCAnsatzError.NO_ERROR) {
                        rcStr += "\r\n\nBei der Berechnung der partikulären Lösung von [" + mcDglFct.yName + "] des Dgl.-Systems trat der Fehler [" + mcAnsErr.ToString() + "] auf!";
                        if (errorText.Length > 0) {
                            rcStr += "\r\n\nInformation dazu:\r\n[" + errorText + "]";
                        }
                        rcStr += "\r\n\nDie partikuläre Lösung konnte nicht berechnet werden!";
                        return MCSolutionError.RT_ANSATZ_ERROR;
                    }
                    i++;
                }
                // The single ansatz objects are joined into one system ansatz.
                // solveSystemWithAnsatz then receives this instance and the eigenvalue objects,
                // whose rounded/original marks are as the homogeneous step left them.
                MCDglSystemAnsatzVerf mcSysAnsatz = new MCDglSystemAnsatzVerf(mcExpressionEval, t, mcDglAnsatzVerf);
                MCDglAnsatzVerf.MCAnsatzError mcAnsErr2 = mcSysAnsatz.joinForSystem(ref errorText);
                if (mcAnsErr2 != MCDglAnsatzVerf.MCAnsatzError.NO_ERROR) {
                    rcStr += "\r\n\nBei der Berechnung der partikulären Lösung trat beim Zusammenfügen der einzelnen Ansätze im Ansatzverfahren der Fehler [" + mcAnsErr2.ToString() + "] auf!";
                    if (errorText.Length > 0) {
                        rcStr += "\r\n\nInformation dazu:\r\n[" + errorText + "]";
                    }
                    rcStr += "\r\n\nDie partikuläre Lösung konnte nicht berechnet werden!";
                    return MCSolutionError.RT_ANSATZ_ERROR;
                }
                // Systemansatz ausrechnen und Dgl.-System dann direkt lösen
                yp = mcSysAnsatz.solveSystemWithAnsatz(this, mcEvsObjs, ref errorText);
                // A particular result with a different count than the equations is reported as
                // DIFFERENT_NR_OF_SOLUTIONS. Null returns UNSOLVED_NONHOMOGENEOUS_DGL with the
                // collected errorText.
                if (yp != null) {
                    if (yp.Length != mcDglFctList.Count) {
                        rcStr += "\r\n- Es hat sich eine Dateninkonsistenz bei der Berechnung der partikulären Lösungen ergeben: Anstelle der erwarteten [" + mcDglFctList.Count.ToString() + "] Lösungen wurden [" + yp.Length.ToString() + "] berechnet!";
                        return MCSolutionError.DIFFERENT_NR_OF_SOLUTIONS;
                    }
                    for (int sis = 0; sis < yp.Length; sis++) {
                        mcAddFctList.Add(yp[sis]);
                    }
                    rcStr += "\r\n- Die [" + yp.Length.ToString() + "] partikulären Lösungen des Dgl.-Systems wurden berechnet.";
                } else {
                    rcStr += "\r\n\nDie partikuläre Lösung konnte nicht berechnet werden!";
                    if (errorText.Length > 0) {
                        rcStr += "\r\n\nInformation dazu:\r\n[" + errorText + "]";
                    }
                    return MCSolutionError.UNSOLVED_NONHOMOGENEOUS_DGL;
                }
                // ------------------------
                // 3. Aus den bereits bekannten homogenen (yh) und partikulären Lösungen eine vollständige Lösung (y) bestimmen
                // Anmerkung: "fm" steht für "Full"
                fm = buildFullSolution(yh, Ci, yp);
                // The full solution needs both earlier stages plus Ci. Its internal failures
                // throw, while a null return means a mismatch in the input arrays.
                if (fm != null) {
                    if (fm.Length != mcDglFctList.Count) {
                        rcStr += "\r\n- Es hat sich eine Dateninkonsistenz bei der Berechnung der partikulären Lösungen ergeben: Anstelle der erwarteten [" + mcDglFctList.Count.ToString() + "] Lösungen wurden [" + fm.Length.ToString() + "] berechnet!";
                        return MCSolutionError.DIFFERENT_NR_OF_SOLUTIONS;
                    }
                    for (int sis = 0; sis < fm.Length; sis++) {
                        mcAddFctList.Add(fm[sis]);
                    }
                    rcStr += "\r\n- Die [" + fm.Length.ToString() + "] vollständigen Lösungen des Dgl.-Systems wurden berechnet.";
                } else {
                    rcStr += "\r\n\nDie vollständige Lösung konnte nicht berechnet werden!";
                    return MCSolutionError.UNSOLVED_COMPLETE_SOLUTION;
                }
            } else {
                // --------------------- nichtlinear oder linear mit nicht-konstanten Koeffizienten
                // Sonst ist die Berechnung des Systems nicht möglich
                if (isLinear && !isWithConstantCoefficients) {
                    // Both branches here end with NO_SOLUTION_FOUND. Only the linear,
                    // constant-coefficient path can reach the final NO_ERROR return.
                    rcStr += "\r\nEs ist\r\n\t- linear\r\n\t- mit nicht-konstanten Koeffizienten";
                    rcStr += "\r\n\nDie Lösung für ein solches Dgl.-System (mit nicht-konstanten Koeffizienten) kann von MVDgl analytisch nicht berechnet werden!";
                    return MCSolutionError.NO_SOLUTION_FOUND;
                } else if (!isLinear) {
                    rcStr += "\r\nEs ist\r\n\t- nicht linear.";
                    rcStr += "\r\n\nDie Lösung für ein solches (nicht-lineares) Dgl.-System kann von MVDgl analytisch nicht berechnet werden!";
                    return MCSolutionError.NO_SOLUTION_FOUND;
                }
            }

            // Reached only after homogeneous, particular and full solutions were all added.
            return sErr;
        }
        
        /// <summary>
        /// Pairs an eigenvalue's original value with a rounded copy and records which of the two
        /// the eigenvector step used, so later steps take the same one.
        /// </summary>
        public class MCEigenvalues {
            /// <summary>
            /// Unrounded eigenvalue as calculated.
            /// </summary>
            public MCScalar mcOrgEv;
            /// <summary>
            /// Copy rounded with the eigenvaluesGanzzahlTolerance option.
            /// </summary>
            public MCScalar mcRoundEv;
            public enum MCValueTaken {
                UNDEF, ORG, ROUND
            }
            /// <summary>
            /// UNDEF until a getter marks a choice. getCalcScalarTaken treats UNDEF like ROUND.
            /// </summary>
            public MCValueTaken mcValueTaken;

            #region Constructors and copies

            // Konstruktoren
            public MCEigenvalues() {
                mcOrgEv = null;
                mcRoundEv = null;
                mcValueTaken = MCValueTaken.UNDEF;
            }
            public MCEigenvalues(MCScalar mcScOrgEv) {
                mcOrgEv = mcScOrgEv.getCopy();
                // Both fields are separate copies of the given scalar, so rounding does not touch
                // the original or the caller's object.
                mcRoundEv = mcScOrgEv.getCopy().alterGanzzahlWithTolerance(MCOptions.getMainOptionElement().eigenvaluesGanzzahlTolerance);
                mcValueTaken = MCValueTaken.UNDEF;
            }
            public MCEigenvalues getCopy() {
                MCEigenvalues cEv = new MCEigenvalues();
                this.copyTo(cEv);
                return cEv;
            }
            public void copyTo(MCEigenvalues cp) {
                // The null-conditional copies keep null fields null, as happens with a
                // parameterless-constructed source.
                cp.mcOrgEv = mcOrgEv?.getCopy();
                cp.mcRoundEv = mcRoundEv?.getCopy();
                cp.mcValueTaken = mcValueTaken;
            }

            #endregion Constructors and copies

            #region Tools like gets
            
            // Methoden
            public MCScalar getFirstCalcScalar() { mcValueTaken = MCValueTaken.ROUND; return mcRoundEv; }
            /// <summary>
            /// getFirstCalcScalar marks ROUND and returns the rounded value; getSecondCalcScalar
            /// marks ORG and returns the original. The getters change state, so call order decides
            /// what getCalcScalarTaken returns later.
            /// </summary>
            public MCScalar getSecondCalcScalar() { mcValueTaken = MCValueTaken.ORG; return mcOrgEv; }
            /// <summary>
            /// Returns the original only when ORG was marked last. UNDEF and ROUND both give the
            /// rounded value.
            /// </summary>
            public MCScalar getCalcScalarTaken() { return (mcValueTaken != MCValueTaken.ORG) ? mcRoundEv : mcOrgEv; }
            #endregion Tools like gets
        }
    }
}
