using System;
using System.IO;

namespace SelvaVel
{
    /// <summary>
    /// MC-Klasse VASpaceCurve
    /// =======================
    /// Klasse für die anzeigende Verwendung von SelvaVel im Rahmen Spaceflight-Animation
    /// </summary>
    public class VASpaceCurve : VAElement
    {
        #region DataElements
        /// <summary>
        /// Ortsvektor
        /// </summary>
        public VAPosVector a;

        /// <summary>
        /// <para>Radiusvektor beschrieben r(t)</para>
        /// </summary>
        public string rt;


        /// <summary>
        /// Parameter t
        /// </summary>
        public string t;


        /// <summary>
        /// Characteristics der Raumkurve
        /// </summary>
        public VASpaceCurve.VACharacteristics vaCh;
        #endregion DataElements



        #region classconstructors
        /// <summary>
        /// Basiskonstruktor
        /// </summary>
        public VASpaceCurve() : base(string.Empty)
        {
            a  = null;
            rt = string.Empty;
            t  = string.Empty;
            vaCh = null;
        }



        /// <summary>
        /// Konstruktor mit Namen
        /// </summary>
        /// <param name="n">Name des VASpaceCurve</param>
        public VASpaceCurve(string n) : base(n)
        {
            a  = null;
            rt = string.Empty;
            t  = string.Empty;
            vaCh = null;
        }



        /// <summary>
        /// Konstruktor, welcher die VASpaceCurve beschreibenden Werte direkt übernimmt
        /// </summary>
        /// <param name="n">VASpaceCurve-Name</param>
        /// <param name="vaPosVec">Ortsvektor</param>
        /// <param name="t_Parameter">Parameter t</param>
        public VASpaceCurve(string n, VAPosVector vaPosVec, string t_Parameter) : base(n)
        {
            a  = vaPosVec;
            // rt stores only the name of the position vector, and string.Empty when it is null. It
            // is not the vector expression itself.
            this.rt = (vaPosVec?.name) ?? string.Empty;
            t       = t_Parameter;
            vaCh = null;
        }



        /// <summary>
        /// Copy-Konstruktor
        /// </summary>
        /// <param name="vaSC">Kopievorlage für das Allokieren</param>
        public VASpaceCurve(VASpaceCurve vaSC)
        {
            // Calls the parameterless base constructor and then copyTo, which fills the base
            // fields through base.copyTo. A null vaSC throws NullReferenceException.
            vaSC.copyTo(this);
        }
        #endregion classconstructors



        #region copyandexchange

        /// <summary>
        /// Gibt ein VAElement-Objekt vom aktuellen VASpaceCurve zurück.</summary>
        /// <returns>Einen Hinweis, welches VASpaceCurve-Objekt kopiert im neuen VASpaceCurve-Objekt enthalten ist.</returns>
        public override VAElement getCopy()
        {
            VASpaceCurve vaSC = new VASpaceCurve();
            copyTo(vaSC);
            return vaSC;
        }



        /// <summary>
        /// Kopier-Routine / Allokator
        /// </summary>
        /// <param name="cp">Copy-Target</param>
        public void copyTo(VASpaceCurve cp)
        {
            base.copyTo(cp);
            // Deep copy: a and vaCh are copied through getCopy, not shared. Null stays null.
            cp.a  = (VAPosVector)a?.getCopy();
            cp.rt = rt;
            cp.t  = t;
            cp.vaCh = vaCh?.getCopy();
        }



        /// <summary>
        /// Entfernt die oldSymbol in den MCExpression-Bestandteilen und tauscht diese mit newSymbol aus
        /// </summary>
        /// <param name="oldSymbol">ist das zu ersetzende Symbol</param>
        /// <param name="newSymbol">ist das neue Symbol</param>
        /// <returns>Rückgabewert von MCExpression.exchangeSymbols in MCExpression.cs; konkret werden die Rückgabewerte nachfolgender Funktionen aufsummiert.
        /// Das Ergebnis beschreibt die Anzahl der Ersetztungen.</returns>
        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            int erg = 0;

            erg += base.exchangeSymbolFromTo(oldSymbol, newSymbol);

            if(a != null)
            {
                erg += a.exchangeSymbolFromTo(oldSymbol, newSymbol);
            }

            // rt and t are plain strings, so they are exchanged through MCExpression. Empty or
            // null strings are skipped. The count returned is the sum of the replacements in all
            // parts.
            if(rt?.Length > 0)
            {
                erg += MCExpression.exchangeSymbols(ref rt, oldSymbol, newSymbol);
            }

            if(t?.Length > 0)
            {
                erg += MCExpression.exchangeSymbols(ref t, oldSymbol, newSymbol);
            }

            if(vaCh != null)
            {
                erg += vaCh.exchangeSymbolFromTo(oldSymbol, newSymbol);
            }

            return erg;
        }
        #endregion copyandexchange



        #region valueupdate
        /// <summary>
        /// Aktualisiert die Werte des aktuellen VASpaceCurve mithilfe des übergebenen MCExpressionEvals.
        /// </summary>
        /// <param name="mcExpressionEval">ist eine Instanz des Evaluators, der für die Aktualisierung der Werte verwendet wird.</param>
        public override int valueUpdate(MCExpressionEval mcExpressionEval)
        {
            int erg = 0;

            // Draft curves are not evaluated and report 0 results. The base element is not updated
            // either.
            if(isDraft)
            {
                return 0;
            }

            erg += base.valueUpdate(mcExpressionEval);

            if(a != null)
            {
                erg += a.valueUpdate(mcExpressionEval);
            }

            if(vaCh != null)
            {
                erg += vaCh.valueUpdate(mcExpressionEval);
            }

            return erg;
        }
        #endregion valueupdate



        #region filehandling
        /// <summary>
        /// Datei-FID's für das Schreiben und Lesen der VASpaceCurve-Datenelemente.
        /// </summary>
        public enum VASpaceCurveFid
        {
            FID_POSVECTOR_R = 1,
            FID_PARAMETER_T=2,
            FID_CHARACTERISTICS=3,
            FID_END = 999
        }



        /// <summary>
        /// Schreibt die VASpaceCurve in die Datei
        /// </summary>
        /// <param name="binWriter">Binärwriter für die Schreibroutine</param>
        public override void writeToFile(System.IO.BinaryWriter binWriter)
        {
            base.writeToFile(binWriter);

            // rt and t are always written, even when empty. The characteristics block is written
            // only when present, and the reader accepts it being absent.
            binWriter.Write((int)VASpaceCurveFid.FID_POSVECTOR_R);
            // BinaryWriter.Write(string) throws on null. rt and t are string.Empty after
            // construction, but the three-argument constructor assigns t_Parameter unchecked.
            binWriter.Write(rt);

            binWriter.Write((int)VASpaceCurveFid.FID_PARAMETER_T);
            binWriter.Write(t);


            if(vaCh != null)
            {
                binWriter.Write((int)VASpaceCurveFid.FID_CHARACTERISTICS);
                vaCh.writeToFile(binWriter);
            }

            binWriter.Write((int)VASpaceCurveFid.FID_END);
        }



        /// <summary>
        /// Liest die VASpaceCurve aus der Datei
        /// </summary>
        /// <param name="binReader">Binärreader für die Leseroutine</param>
        /// <returns>true, falls kein Fehler auftrat.</returns>
        public override bool readFromFile(BinaryReader binReader)
        {
            if(!base.readFromFile(binReader))
            {
                return false;
            }
            // a is not stored in the file, so it stays null after loading. Only its name survives,
            // as rt.
            a  = null;
            rt = string.Empty;
            t  = string.Empty;


            VASpaceCurveFid vaSCFid;
            // Reads tagged fields until FID_END. Fields may come in any order and a later tag
            // overwrites an earlier one; an unknown tag makes the read fail. The FID_END case
            // inside the switch is never reached, because the loop condition stops first.
            for(vaSCFid = (VASpaceCurveFid)binReader.ReadInt32(); vaSCFid != VASpaceCurveFid.FID_END; vaSCFid = (VASpaceCurveFid)binReader.ReadInt32())
            {
                switch(vaSCFid)
                {
                case VASpaceCurveFid.FID_END:
                    break;

                case VASpaceCurveFid.FID_POSVECTOR_R:
                    rt = binReader.ReadString();
                    break;

                case VASpaceCurveFid.FID_PARAMETER_T:
                    t = binReader.ReadString();
                    break;

                case VASpaceCurveFid.FID_CHARACTERISTICS:
                    // vaCh is only replaced when a characteristics block is present. Otherwise it
                    // keeps whatever it held before the read, because it is not reset with the
                    // other fields.
                    vaCh = new VACharacteristics();
                    if(vaCh.readFromFile(binReader) == false)
                    {
                        return false;
                    }
                    break;

                default:
                    return false;
                }
            }

            return true;
        }
        #endregion filehandling



        #region calculation
        /// <summary>
        /// VASpaceCurveError zeigt eine Fehlerart in den VASpaceCurve
        /// </summary>
        public enum VASpaceCurveError
        {
            /// <summary>
            /// Ist ein Fehler aufgetreten, welcher zu einem Abbruch des Prozesses führte
            /// </summary>
            CANCELLED_BY_USER = -2,

            /// <summary>
            /// Fehler entspricht keinem definierten Fehler
            /// </summary>
            UNDEF = -1,

            /// <summary>
            /// Es ist kein Fehler aufgetreten
            /// </summary>
            NO_ERROR = 0,

            /// <summary>
            /// Fehler besagt, dass die Row-Column-Größe nicht stimmt
            /// </summary>
            ROWCOLUMN_SIZE_ERROR = 1,

            /// <summary>
            /// Fehler-Klasse legt fest, dass Fehler bei der Berechnung von ds/dt aufgetreten ist.
            /// </summary>
            DSDT_CALCULATION_ERROR = 2,

            /// <summary>
            /// Fehler-Klasse legt fest, dass Fehler bei der Berechnung von T0 aufgetreten ist.
            /// </summary>
            T0_CALCULATION_ERROR = 3,

            /// <summary>
            /// Fehler-Klasse legt fest, dass Fehler bei der Berechnung von kappa aufgetreten ist.
            /// </summary>
            KAPPA_CALCULATION_ERROR = 4,

            /// <summary>
            /// Fehler-Klasse legt fest, dass Fehler bei der Berechnung von N0 aufgetreten ist.
            /// </summary>
            N0_CALCULATION_ERROR = 5,

            /// <summary>
            /// Fehler-Klasse legt fest, dass Fehler bei der Berechnung von B0 aufgetreten ist.
            /// </summary>
            B0_CALCULATION_ERROR = 6,

            /// <summary>
            /// Fehler-Klasse legt fest, dass Fehler bei der Berechnung von tau aufgetreten ist.
            /// </summary>
            TAU_CALCULATION_ERROR = 7,

            /// <summary>
            /// Fehler-Klasse legt fest, dass bei der Berechnung von tau keine reellen Werte vorlagen
            /// </summary>
            NOREAL_VALUES_AT_TAU_CALCULATION = 8,


            /// <summary>
            /// Fehler-Klasse legt fest, dass eine Exception aufgetreten ist
            /// </summary>
            EXCEPTION = 100
        }



        /// <summary>
        /// Besitzt alle Richtungseinheits- und Radiusvektoren und zusätzlich die Krümmung und die Torsion.
        /// </summary>
        public class VACharacteristics
        {
            /// <summary>
            /// Tangentenvektor T
            /// </summary>
            public VAFieldVector T;


            /// <summary>
            /// Skalar ds/dt
            /// </summary>
            public MCScalar dsdt;


            /// <summary>
            /// Skalar 1/(ds/dt)
            /// </summary>
            public MCScalar invDsdt;


            /// <summary>
            /// Tangenteneinheitsvektor T^0
            /// </summary>
            public VAFieldVector T0;


            /// <summary>
            /// Krümmung 'kappa'
            /// </summary>
            public MCScalar kappa;


            /// <summary>
            /// Skalar 'rho'
            /// </summary>
            public MCScalar rho;


            /// <summary>
            /// Normaleneinheitsvektor N0
            /// </summary>
            public VAFieldVector N0;


            /// <summary>
            /// Binormaleneinheitsvektor B0
            /// </summary>
            public VAFieldVector B0;


            /// <summary>
            /// Torsion 'tau'
            /// </summary>
            public MCScalar tau;





            /// <summary>
            /// Basiskonstruktor; setzt alle Elemente zurück.
            /// </summary>
            public VACharacteristics()
            {
                T   = null;
                dsdt= null;
                invDsdt = null;
                T0  = null;
                kappa = null;
                rho = null;
                N0  = null;
                B0  = null;
                tau = null;
            }



            /// <summary>
            /// Copy-Konstruktor
            /// </summary>
            public VACharacteristics(VACharacteristics vaCh)
            {
                // A null vaCh throws NullReferenceException. Otherwise all fields are copied
                // deeply through getCopy.
                vaCh.copyTo(this);
            }



            /// <summary>
            /// Gibt eine Kopie des VASpaceCurve-Characteristics zurück.
            /// </summary>
            public VACharacteristics getCopy()
            {
                VACharacteristics vaChCopy = new VACharacteristics();
                copyTo(vaChCopy);

                return vaChCopy;
            }



            /// <summary>
            /// Kopier-Routine
            /// </summary>
            public void copyTo(VACharacteristics cp)
            {
                cp.T    = (VAFieldVector)T?.getCopy();
                cp.dsdt = dsdt?.getCopy();
                cp.invDsdt = invDsdt?.getCopy();
                cp.T0   = (VAFieldVector)T0?.getCopy();
                cp.kappa = kappa?.getCopy();
                cp.rho  = rho?.getCopy();
                cp.N0   = (VAFieldVector)N0?.getCopy();
                cp.B0   = (VAFieldVector)B0?.getCopy();
                cp.tau  = tau?.getCopy();
            }



            /// <summary>
            /// Entfernt die oldSymbol in den MCExpression-Bestandteilen und tauscht diese mit newSymbol aus
            /// </summary>
            /// <param name="oldSymbol">ist das zu ersetzende Symbol</param>
            /// <param name="newSymbol">ist das neue Symbol</param>
            /// <returns>Rückgabewert von MCExpression.exchangeSymbols in MCExpression.cs; konkret werden die Rückgabewerte nachfolgender Funktionen aufsummiert.
            /// Das Ergebnis beschreibt die Anzahl der Ersetztungen.</returns>
            public int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
            {
                int rc = 0;

                if(T != null)
                {
                    rc += T.exchangeSymbolFromTo(oldSymbol, newSymbol);
                }
                if(dsdt != null)
                {
                    rc += dsdt.exchangeSymbolFromTo(oldSymbol, newSymbol);
                }
                if(invDsdt != null)
                {
                    rc += invDsdt.exchangeSymbolFromTo(oldSymbol, newSymbol);
                }
                if(T0 != null)
                {
                    rc += T0.exchangeSymbolFromTo(oldSymbol, newSymbol);
                }
                if(kappa != null)
                {
                    rc += kappa.exchangeSymbolFromTo(oldSymbol, newSymbol);
                }
                if(rho != null)
                {
                    rc += rho.exchangeSymbolFromTo(oldSymbol, newSymbol);
                }
                if(N0 != null)
                {
                    rc += N0.exchangeSymbolFromTo(oldSymbol, newSymbol);
                }
                if(B0 != null)
                {
                    rc += B0.exchangeSymbolFromTo(oldSymbol, newSymbol);
                }
                if(tau != null)
                {
                    rc += tau.exchangeSymbolFromTo(oldSymbol, newSymbol);
                }

                return rc;
            }



            /// <summary>
            /// Aktualisiert die mit einem MCExpressionEval-Objekt auszuwertenden Felder der aktuellen VASpaceCurve-Characteristics.
            /// </summary>
            /// <param name="mcExpressionEval">ist das Evaluationsobjekt.</param>
            /// <returns>Über die durchgeführten Berechnungen zurückgegebene Rückgabeinformation.</returns>
            public int valueUpdate(MCExpressionEval mcExpressionEval)
            {
                int rc = 0;

                if(T != null)
                {
                    rc += T.valueUpdate(mcExpressionEval);
                }
                if(dsdt != null)
                {
                    rc += dsdt.valueUpdate(mcExpressionEval, "dsdt der VASpaceCurve-Characteristics");
                }
                if(invDsdt != null)
                {
                    rc += invDsdt.valueUpdate(mcExpressionEval, "invDsdt der VASpaceCurve-Characteristics");
                }
                if(T0 != null)
                {
                    rc += T0.valueUpdate(mcExpressionEval);
                }
                if(kappa != null)
                {
                    rc += kappa.valueUpdate(mcExpressionEval, "kappa der VASpaceCurve-Characteristics");
                }
                if(rho != null)
                {
                    rc += rho.valueUpdate(mcExpressionEval, "rho der VASpaceCurve-Characteristics");
                }
                if(N0 != null)
                {
                    rc += N0.valueUpdate(mcExpressionEval);
                }
                if(B0 != null)
                {
                    rc += B0.valueUpdate(mcExpressionEval);
                }
                if(tau != null)
                {
                    rc += tau.valueUpdate(mcExpressionEval, "tau der VASpaceCurve-Characteristics");
                }

                return rc;
            }



            /// <summary>
            /// Datei-FID's
            /// </summary>
            public enum VACharacteristicsFid
            {
                FID_FIELDVECTOR_T  = 1,
                FID_SCALAR_DSDT    = 2,
                FID_SCALAR_INVDSDT = 3,
                FID_FIELDVECTOR_T0 = 4,
                FID_SCALAR_KAPPA   = 5,
                FID_SCALAR_RHO     = 6,
                FID_FIELDVECTOR_N0 = 7,
                FID_FIELDVECTOR_B0 = 8,
                FID_SCALAR_TAU     = 9,

                FID_END = 999
            }



            /// <summary>
            /// Speichert die VASpaceCurve-Characteristics in eine Datei
            /// </summary>
            /// <param name="binWriter">Binärwriter für die Schreibroutine</param>
            public void writeToFile(BinaryWriter binWriter)
            {
                // Null fields are skipped together with their tag. A partially calculated set of
                // characteristics therefore loads back with the same nulls.
                if(T != null)
                {
                    binWriter.Write((int)VACharacteristicsFid.FID_FIELDVECTOR_T);
                    T.writeToFile(binWriter);
                }

                if(dsdt != null)
                {
                    binWriter.Write((int)VACharacteristicsFid.FID_SCALAR_DSDT);
                    dsdt.writeToFile(binWriter);
                }

                if(invDsdt != null)
                {
                    binWriter.Write((int)VACharacteristicsFid.FID_SCALAR_INVDSDT);
                    invDsdt.writeToFile(binWriter);
                }

                if(T0 != null)
                {
                    binWriter.Write((int)VACharacteristicsFid.FID_FIELDVECTOR_T0);
                    T0.writeToFile(binWriter);
                }

                if(kappa != null)
                {
                    binWriter.Write((int)VACharacteristicsFid.FID_SCALAR_KAPPA);
                    kappa.writeToFile(binWriter);
                }

                if(rho != null)
                {
                    binWriter.Write((int)VACharacteristicsFid.FID_SCALAR_RHO);
                    rho.writeToFile(binWriter);
                }

                if(N0 != null)
                {
                    binWriter.Write((int)VACharacteristicsFid.FID_FIELDVECTOR_N0);
                    N0.writeToFile(binWriter);
                }

                if(B0 != null)
                {
                    binWriter.Write((int)VACharacteristicsFid.FID_FIELDVECTOR_B0);
                    B0.writeToFile(binWriter);
                }

                if(tau != null)
                {
                    binWriter.Write((int)VACharacteristicsFid.FID_SCALAR_TAU);
                    tau.writeToFile(binWriter);
                }

                binWriter.Write((int)VACharacteristicsFid.FID_END);
            }



            /// <summary>
            /// Liest die VASpaceCurve-Characteristics aus der Datei
            /// </summary>
            /// <param name="binReader">Binärreader für die Leseroutine</param>
            /// <returns>true, falls kein Fehler auftrat.</returns>
            public bool readFromFile(BinaryReader binReader)
            {
                // Resets every field first, so that fields absent from the file do not keep values
                // from before the read.
                T   = null;
                dsdt= null;
                invDsdt = null;
                T0  = null;
                kappa = null;
                rho = null;
                N0  = null;
                B0  = null;
                tau = null;


                VACharacteristicsFid vaChFid;
                // The same tagged format as the outer curve: each present field is preceded by its
                // FID, and the list ends with FID_END. Fields that are missing stay null, because
                // they were all reset above.
                for(vaChFid = (VACharacteristicsFid)binReader.ReadInt32(); vaChFid != VACharacteristicsFid.FID_END; vaChFid = (VACharacteristicsFid)binReader.ReadInt32())
                {
                    switch(vaChFid)
                    {
                    case VACharacteristicsFid.FID_END:
                        break;

                    case VACharacteristicsFid.FID_FIELDVECTOR_T:
                        T = new VAFieldVector();
                        if(T.readFromFile(binReader) == false)
                        {
                            return false;
                        }
                        break;

                    case VACharacteristicsFid.FID_SCALAR_DSDT:
                        dsdt= new MCScalar();
                        if(dsdt.readFromFile(binReader) == false)
                        {
                            return false;
                        }
                        break;

                    case VACharacteristicsFid.FID_SCALAR_INVDSDT:
                        invDsdt = new MCScalar();
                        if(invDsdt.readFromFile(binReader) == false)
                        {
                            return false;
                        }
                        break;

                    case VACharacteristicsFid.FID_FIELDVECTOR_T0:
                        T0 = new VAFieldVector();
                        if(T0.readFromFile(binReader) == false)
                        {
                            return false;
                        }
                        break;

                    case VACharacteristicsFid.FID_SCALAR_KAPPA:
                        kappa = new MCScalar();
                        if(kappa.readFromFile(binReader) == false)
                        {
                            return false;
                        }
                        break;

                    case VACharacteristicsFid.FID_SCALAR_RHO:
                        rho = new MCScalar();
                        if(rho.readFromFile(binReader) == false)
                        {
                            return false;
                        }
                        break;

                    case VACharacteristicsFid.FID_FIELDVECTOR_N0:
                        N0 = new VAFieldVector();
                        if(N0.readFromFile(binReader) == false)
                        {
                            return false;
                        }
                        break;

                    case VACharacteristicsFid.FID_FIELDVECTOR_B0:
                        B0 = new VAFieldVector();
                        if(B0.readFromFile(binReader) == false)
                        {
                            return false;
                        }
                        break;

                    case VACharacteristicsFid.FID_SCALAR_TAU:
                        tau= new MCScalar();
                        if(tau.readFromFile(binReader) == false)
                        {
                            return false;
                        }
                        break;

                    default:
                        return false;
                    }
                }

                return true;
            }
        }


        /// <summary>
        /// <para>Calculation of the Characteristics of the current spacecurve and assignment to a VACharacteristics object.<para></para>
        /// The result consists of the unit direction vectors T^0, N^0 and B^0, ds/dt, the radius, the curvature and the torsion.</para>
        /// </summary>
        /// <param name="mcExpressionEval">the MCExpressionEval.</param>
        /// <param name="t_param">the parameter of the curve.</param>
        /// <param name="vaCurveCh">the result of the calculation as VACharactersistics-object.</param>
        /// <returns>the error code of the calculation (NO_ERROR = no errors); given as VASpaceCurveError.</returns>
        public VASpaceCurveError calc_Characteristics(MCExpressionEval mcExpressionEval, string t_param, out VACharacteristics vaCurveCh)
        {
            #region initialization
            VASpaceCurveError rc = VASpaceCurveError.NO_ERROR;

            vaCurveCh = new VACharacteristics();
            #endregion initialization



            #region Standardberechnung bis |dr/dt| bzw. ds/dt
            VACharacteristics vaTempCh;
            // Each step below fills vaTempCh and depends on the fields set by the steps before it.
            // The order ds/dt → T0 → N0/kappa/rho → B0 → tau must be kept. A failing step throws
            // instead of returning its error code, so callers only ever see NO_ERROR.
            rc = calc_CharacteristicsTo_dsdt(mcExpressionEval, t_param, out vaTempCh);
            if(rc != VASpaceCurveError.NO_ERROR)
            {
                throw new System.Exception("Fehler in der Standardberechnung bis |dr/dt| bzw. ds/dt!\nrc=[" + rc.ToString() + "]");
            }

            vaCurveCh.T = vaTempCh.T;
            vaCurveCh.dsdt = vaTempCh.dsdt;
            vaCurveCh.invDsdt = vaTempCh.invDsdt;
            #endregion Standardberechnung bis |dr/dt| bzw. ds/dt



            #region extended Calculations
            // The derivative, simplify and plausibility engines are created anew here. They are
            // separate from the ones used inside calc_CharacteristicsTo_dsdt, and all wrap the
            // same evaluator.
            MCExpressionDerivative   mcExpressionDerivative = new MCExpressionDerivative((MCExpression)mcExpressionEval);
            MCExpressionSimplify     mcExpressionSimplify = new MCExpressionSimplify((MCExpression)mcExpressionEval);
            MCExpressionPlausibility mcExpressionPlausibility = new MCExpressionPlausibility((MCExpression)mcExpressionEval, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);


            #region calc T0
            rc = calc_T0(mcExpressionEval, mcExpressionSimplify, mcExpressionPlausibility, vaTempCh);
            if(rc != VASpaceCurveError.NO_ERROR)
            {
                throw new System.Exception("Fehler in der Berechnung des Tangenteneinheitsvektors T0!\nrc=[" + rc.ToString() + "]");
            }

            vaCurveCh.T0 = vaTempCh.T0;
            #endregion calc T0



            #region calc kappa and rho and N0
            rc = calc_N0KappaAndRho(mcExpressionDerivative, mcExpressionEval, mcExpressionSimplify, mcExpressionPlausibility, t_param, vaTempCh);
            if(rc != VASpaceCurveError.NO_ERROR)
            {
                throw new System.Exception("Fehler in der Berechnung des Normaleneinheitsvektors N0 mit kappa und rho!\nrc=[" + rc.ToString() + "]");
            }
            
            vaCurveCh.kappa = vaTempCh.kappa;
            vaCurveCh.rho = vaTempCh.rho;
            vaCurveCh.N0 = vaTempCh.N0;
            #endregion calc kappa and rho and N0



            #region calc B0
            rc = calc_B0(mcExpressionDerivative, mcExpressionEval, mcExpressionSimplify, mcExpressionPlausibility, t_param, vaTempCh);
            if(rc != VASpaceCurveError.NO_ERROR)
            {
                throw new System.Exception("Fehler in der Berechnung des Binormaleneinheitsvektors B0!\nrc=[" + rc.ToString() + "]");
            }

            vaCurveCh.B0 = vaTempCh.B0;
            #endregion calc B0



            #region calc tau
            rc = calc_Tau(mcExpressionDerivative, mcExpressionEval, mcExpressionSimplify, mcExpressionPlausibility, t_param, vaTempCh);
            if(rc != VASpaceCurveError.NO_ERROR)
            {
                throw new System.Exception("Fehler in der Berechnung der Torsion tau!\nrc=[" + rc.ToString() + "]");
            }

            vaCurveCh.tau = vaTempCh.tau;
            #endregion calc tau

            #endregion extended Calculations



            return rc;
        }



        /// <summary>
        /// <para>Calculation of the Characteristics of the current spacecurve up to ds/dt and assignment to a VACharacteristics object.<para></para>
        /// The result consists only of the tangent vector T, ds/dt and 1/(ds/dt).</para>
        /// </summary>
        /// <param name="mcExpressionEval">the MCExpressionEval.</param>
        /// <param name="t_param">the parameter of the curve.</param>
        /// <param name="vaCurveCh">the result of the calculation as VACharactersistics-object.</param>
        /// <returns>the error code of the calculation (NO_ERROR = no errors); given as VASpaceCurveError.</returns>
        public VASpaceCurveError calc_CharacteristicsTo_dsdt(MCExpressionEval mcExpressionEval, string t_param, out VACharacteristics vaCurveCh)
        {
            #region initialization
            VASpaceCurveError rc = VASpaceCurveError.NO_ERROR;

            vaCurveCh = new VACharacteristics();

            VACharacteristics vaTempCh = new VACharacteristics();

            MCExpressionDerivative   mcExpressionDerivative = new MCExpressionDerivative((MCExpression)mcExpressionEval);
            MCExpressionSimplify     mcExpressionSimplify   = new MCExpressionSimplify((MCExpression)mcExpressionEval);
            MCExpressionPlausibility mcExpressionPlausibility = new MCExpressionPlausibility((MCExpression)mcExpressionEval, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
            #endregion initialization



            #region calc position
            // The position is evaluated first, so that a.r_kart holds current numeric values
            // before T is derived from it.
            rc = calcPosition(mcExpressionEval);
            if(rc != VASpaceCurveError.NO_ERROR)
            {
                throw new System.Exception("Fehler in der Berechnung des Positionsvektors!\nrc=[" + rc.ToString() + "]");
            }
            #endregion calc position



            #region calc T
            rc = calc_T(mcExpressionDerivative, mcExpressionEval, t_param, vaTempCh);
            if(rc != VASpaceCurveError.NO_ERROR)
            {
                throw new System.Exception("Fehler in der Berechnung des Tangentenvektors T!\nrc=[" + rc.ToString() + "]");
            }

            vaCurveCh.T = vaTempCh.T;
            #endregion calc T

            #region calc dsdt and invDsdt
            // ds/dt is taken as the length |dr/dt| of T, so T must be computed before this call.
            rc = calc_dsdtAndInverseDsdt(mcExpressionSimplify, mcExpressionPlausibility, vaTempCh);
            if(rc != VASpaceCurveError.NO_ERROR)
            {
                throw new System.Exception("Fehler in der Berechnung von ds/dt und 1/(ds/dt)!\nrc=[" + rc.ToString() + "]");
            }

            vaCurveCh.dsdt = vaTempCh.dsdt;
            vaCurveCh.invDsdt = vaTempCh.invDsdt;
            #endregion calc dsdt and invDsdt



            return rc;
        }



        /// <summary>
        /// Erfasst die Positionen des aktuellen VASpaceCurve kartesisch als auch abhängig in den Koordinaten-Systems.
        /// </summary>
        /// <param name="mcExpressionEval">ist das Evaluierungs-Objekt zum Umrechnen des Terms auf einen Wert.</param>
        public VASpaceCurveError calcPosition(MCExpressionEval mcExpressionEval)
        {
            int rc = 0;


            #region kartesischer Positionsvektor
            // Both kartesian and coordinate-specific data must be present. If either is missing
            // this throws instead of returning an error code, and a null a also takes this path.
            if(a?.isKartSet() != true)
            {
                throw new System.Exception("Fehler in der Positions-Bestimmung der Vektorfunktion [" + this.name + "]!\r\nEs liegen keine kartesischen Daten zur Berechnung vor!");
            }
            else
            {
                MCSymTab evaluationTab;

                // Evaluates the symbolic position at the current symbol values and writes the
                // numbers back into the same matrix, keeping its symbolic terms.
                evaluationTab = mcExpressionEval.eval(a.r_kart);
                a.r_kart.getNumericValuesFrom(evaluationTab.mcMat);
            }
            #endregion kartesischer Positionsvektor


            
            #region koordinaten-spezifische Positionsvektors
            if(a?.isUvwSet() != true)
            {
                throw new System.Exception("Fehler in der Positions-Bestimmung der Vektorfunktion [" + this.name + "]!\r\nEs liegen keine koordinaten-spezifische Daten zur Berechnung vor!");
            }
            else
            {
                MCSymTab evaluationTab;

                evaluationTab = mcExpressionEval.eval(a.r_uvw);
                a.r_uvw.getNumericValuesFrom(evaluationTab.mcMat);
            }
            #endregion koordinaten-spezifische Positionsvektors



            // rc is never changed, so this returns NO_ERROR or throws.
            return (VASpaceCurveError)rc;
        }



        /// <summary>
        /// Berechnet den Tangentenvektor zum angegebenen Parameter.
        /// </summary>
        /// <param name="mcExpressionDerivative">ist die Ableitungsmaschine bezüglich des Parameters.</param>
        /// <param name="mcExpressionEval">ist das Auswertungsobjekt.</param>
        /// <param name="t_param">ist der zu berücksichtigende Parameter (Ableitung nach dem Parameter)</param>
        /// <param name="vaCurveCh">sind die mit dem Tangentenvektor T zu befüllenden VA-Characteristics.</param>
        /// <returns>Fehlermeldung oder ohne Fehler</returns>
        private VASpaceCurveError calc_T(MCExpressionDerivative mcExpressionDerivative, MCExpressionEval mcExpressionEval, string t_param, VACharacteristics vaCurveCh)
        {
            int rc = 0;


            #region reset vaCurveCh
            // The copy of the position vector gives T its coordinate system and shape. Its vector
            // components are replaced right after by the derivative.
            vaCurveCh.T = new VAFieldVector(a.getKartesianCopy());
            #endregion reset vaCurveCh



            #region Derivative
            // T is the derivative of the kartesian position vector with respect to t_param. The
            // result is copied so that the later numeric evaluation does not alter the matrix
            // owned by the derivative result.
            MCExpressionDerivative.MCDerResult derResult = mcExpressionDerivative.derive(a.r_kart, t_param, true, true);
            vaCurveCh.T.v_kart = derResult.mcMat.getCopy();
            #endregion Derivative



            #region Evaluate
            MCSymTab evaluationTab;
            evaluationTab = mcExpressionEval.eval(vaCurveCh.T.v_kart);
            vaCurveCh.T.v_kart.getNumericValuesFrom(evaluationTab.mcMat);

            // v_uvw is filled with a copy of the kartesian values, not converted into the curve's
            // coordinate system. The same holds for T0, N0 and B0.
            vaCurveCh.T.v_uvw = vaCurveCh.T.v_kart.getCopy();
            #endregion Evaluate



            return (VASpaceCurveError)rc;
        }



        /// <summary>
        /// Berechnet die Werte ds/dt sowie 1/(ds/dt) des aktuellen Tangentenvektors T.
        /// </summary>
        /// <param name="mcExpressionSimplify">ist der Vereinfacher für die Inversenberechnung zu ds/dt.</param>
        /// <param name="mcExpressionPlausibility">ist die Plausiprüfungsmaschine für die Untersuchung auf Vorzeichenumkehr bei Division negativer Zahlen.</param>
        /// <param name="vaCurveCh">sind die mit Basisvektor T zu befüllenden VA-Characteristics.</param>
        /// <returns>Fehlermeldung oder ohne Fehler</returns>
        private VASpaceCurveError calc_dsdtAndInverseDsdt(MCExpressionSimplify mcExpressionSimplify, MCExpressionPlausibility mcExpressionPlausibility, VACharacteristics vaCurveCh)
        {
            VASpaceCurveError rc = VASpaceCurveError.NO_ERROR;

            #region calc dsdt and invDsdt

            #region calc len of T=ds/dt
            vaCurveCh.dsdt = new MCScalar("dsdt", 0.0, MCScalar.MCScalarType.INTERMEDIATE);
            if(MCMat.length3D(vaCurveCh.T.v_kart, ref vaCurveCh.dsdt, mcExpressionSimplify) != 0)
            {
                return VASpaceCurveError.DSDT_CALCULATION_ERROR;
            }
            // The plausibility check rewrites the symbolic length string. The symbolic 1/(ds/dt)
            // below is derived from this rewritten string, not from the raw one.
            vaCurveCh.dsdt.str_value = mcExpressionPlausibility.checkPlausibility(vaCurveCh.dsdt.getStringValue(MCOptions.MCPrecision.HIGH));
            #endregion calc len of T=ds/dt


            #region calc invDsdt
            // The same double bookkeeping as for rho. The numeric value comes from the operator,
            // and str_value is rebuilt symbolically from the checked dsdt string. Example: dsdt =
            // 5 gives invDsdt = 0.2 and the string "1/(…)".
            vaCurveCh.invDsdt = new MCScalar(1.0) / vaCurveCh.dsdt;
            MCExpression.doOperation(out vaCurveCh.invDsdt.str_value, MCExpression.MCExprSymbolicOp.MCOP_DIV, "1", vaCurveCh.dsdt.str_value);
            #endregion calc invDsdt

            #endregion calc dsdt and invDsdt

            return rc;
        }


        /// <summary>
        /// Berechnet den Vektor T0 zum angegebenen Parameter.
        /// </summary>
        /// <param name="mcExpressionEval">ist das Auswertungsobjekt.</param>
        /// <param name="mcExpressionSimplify">ist der Vereinfacher für die Berechnung von T0.</param>
        /// <param name="mcExpressionPlausibility">ist die Plausiprüfungsmaschine für die Untersuchung auf Vorzeichenumkehr bei Division negativer Zahlen.</param>
        /// <param name="vaCurveCh">sind die mit Basisvektor T zu befüllenden VA-Characteristics.</param>
        /// <returns>Fehlermeldung oder ohne Fehler</returns>
        private VASpaceCurveError calc_T0(MCExpressionEval mcExpressionEval, MCExpressionSimplify mcExpressionSimplify, MCExpressionPlausibility mcExpressionPlausibility, VACharacteristics vaCurveCh)
        {
            VASpaceCurveError rc = VASpaceCurveError.NO_ERROR;


            #region calc T0
            vaCurveCh.T0 = new VAFieldVector(a.getKartesianCopy());

            // Prepares the kartesian matrix of the fresh copy so that scalarProduct3D can write
            // its result into it.
            vaCurveCh.T0.assign_v_kart();

            // T0 = T · 1/(ds/dt), the tangent scaled to unit length. This requires
            // calc_dsdtAndInverseDsdt to have filled invDsdt first.
            if(MCMat.scalarProduct3D(vaCurveCh.T.v_kart, vaCurveCh.invDsdt, vaCurveCh.T0.v_kart, mcExpressionSimplify) != 0)
            {
                return VASpaceCurveError.T0_CALCULATION_ERROR;
            }
            mcExpressionPlausibility.checkPlausibility(vaCurveCh.T0.v_kart);

            MCSymTab evalTab;
            evalTab = mcExpressionEval.eval(vaCurveCh.T0.v_kart);
            vaCurveCh.T0.v_kart.getNumericValuesFrom(evalTab.mcMat);
            vaCurveCh.T0.v_uvw = vaCurveCh.T0.v_kart.getCopy();
            #endregion calc T0

            return rc;
        }



        /// <summary>
        /// Berechnet mit Basisvektor T beziehungsweise T0 die Werte 'kappa', 'rho' und 'N0'.
        /// </summary>
        /// <param name="mcExpressionDerivative">ist die Ableitungsmaschine bezüglich eines Parameters.</param>
        /// <param name="mcExpressionEval">ist das Auswertungsobjekt.</param>
        /// <param name="mcExpressionSimplify">ist der Vereinfacher für die Berechnung von kappa und N0.</param>
        /// <param name="mcExpressionPlausibility">ist die Plausiprüfungsmaschine für die Untersuchung auf Vorzeichenumkehr bei Division negativer Zahlen.</param>
        /// <param name="t_param">ist der Parameter nach dem derivativiert wird.</param>
        /// <param name="vaCurveCh">sind die mit Basisvektor T zu befüllenden VA-Characteristics.</param>
        /// <returns>Fehlermeldung oder ohne Fehler</returns>
        private VASpaceCurveError calc_N0KappaAndRho(MCExpressionDerivative mcExpressionDerivative, MCExpressionEval mcExpressionEval, MCExpressionSimplify mcExpressionSimplify, MCExpressionPlausibility mcExpressionPlausibility, string t_param, VACharacteristics vaCurveCh)
        {
            VASpaceCurveError rc = VASpaceCurveError.NO_ERROR;


            #region calc kappa and rho and N0

            #region calc N0
            // N = (dT0/dt) · 1/(ds/dt) is the derivative of T0 with respect to arc length. Its
            // length is kappa, and N · (1/kappa) is N0. This needs T0 and invDsdt, so it must run
            // after calc_T0.
            MCExpressionDerivative.MCDerResult derResult = mcExpressionDerivative.derive(vaCurveCh.T0.v_kart, t_param, true, true);

            MCMat vecN = new MCMat("N");
            // The return code of this product is not checked, unlike the later scalarProduct3D
            // call for N0.
            MCMat.scalarProduct3D(derResult.mcMat, vaCurveCh.invDsdt, vecN, mcExpressionSimplify);

            vaCurveCh.kappa = new MCScalar("kappa", 0.0, MCScalar.MCScalarType.INTERMEDIATE);
            if(MCMat.length3D(vecN, ref vaCurveCh.kappa, mcExpressionSimplify) != 0)
            {
                return VASpaceCurveError.KAPPA_CALCULATION_ERROR;
            }
            vaCurveCh.kappa.str_value = mcExpressionPlausibility.checkPlausibility(vaCurveCh.kappa.getStringValue(MCOptions.MCPrecision.HIGH));


            // rho = 1/kappa is computed twice: numerically through the MCScalar operator, and
            // symbolically as the string "1/kappa". Both are kept so that later evaluation and
            // display match.
            vaCurveCh.rho = new MCScalar(1.0) / vaCurveCh.kappa;
            MCExpression.doOperation(out vaCurveCh.rho.str_value, MCExpression.MCExprSymbolicOp.MCOP_DIV, "1", vaCurveCh.kappa.str_value);


            vaCurveCh.N0 = new VAFieldVector(a.getKartesianCopy());

            vaCurveCh.N0.assign_v_kart();

            if(MCMat.scalarProduct3D(vecN, vaCurveCh.rho, vaCurveCh.N0.v_kart, mcExpressionSimplify) != 0)
            {
                return VASpaceCurveError.N0_CALCULATION_ERROR;
            }
            mcExpressionPlausibility.checkPlausibility(vaCurveCh.N0.v_kart);

            MCSymTab evalTab;
            evalTab = mcExpressionEval.eval(vaCurveCh.N0.v_kart);
            vaCurveCh.N0.v_kart.getNumericValuesFrom(evalTab.mcMat);
            vaCurveCh.N0.v_uvw = vaCurveCh.N0.v_kart.getCopy();
            #endregion calc N0

            #endregion calc kappa and rho and N0

            return rc;
        }



        /// <summary>
        /// Berechnet mit Basisvektor T beziehungsweise T0 den Wert B0.
        /// </summary>
        /// <param name="mcExpressionDerivative">ist die Ableitungsmaschine bezüglich eines Parameters.</param>
        /// <param name="mcExpressionEval">ist das Auswertungsobjekt.</param>
        /// <param name="mcExpressionSimplify">ist der Vereinfacher für den späteren evaluate-Aufruf.</param>
        /// <param name="mcExpressionPlausibility">ist die Plausiprüfungsmaschine für die Untersuchung auf Vorzeichenumkehr bei Division negativer Zahlen.</param>
        /// <param name="t_param">ist der Parameter nach dem derivativiert wird.</param>
        /// <param name="vaCurveCh">sind die mit Basisvektor T zu befüllenden VA-Characteristics.</param>
        /// <returns>Fehlermeldung oder ohne Fehler</returns>
        private VASpaceCurveError calc_B0(MCExpressionDerivative mcExpressionDerivative, MCExpressionEval mcExpressionEval, MCExpressionSimplify mcExpressionSimplify, MCExpressionPlausibility mcExpressionPlausibility, string t_param, VACharacteristics vaCurveCh)
        {
            VASpaceCurveError rc = VASpaceCurveError.NO_ERROR;


            #region calc B0
            vaCurveCh.B0 = new VAFieldVector(a.getKartesianCopy());

            vaCurveCh.B0.assign_v_kart();

            MCExpressionDerivative.MCDerResult derResult = mcExpressionDerivative.derive(vaCurveCh.T0.v_kart, t_param, true, true);

            VAFieldVector tempB0_Vec = new VAFieldVector(a.getKartesianCopy());

            tempB0_Vec.assign_v_kart();

            // B0 is built as (T × dT0/dt) / (kappa · (ds/dt)²). This depends on kappa and dsdt
            // already holding their results, so calc_B0 must run after calc_N0KappaAndRho.
            if(MCMat.crossProduct3D(vaCurveCh.T.v_kart, derResult.mcMat, tempB0_Vec.v_kart, mcExpressionSimplify) != 0)
            {
                return VASpaceCurveError.B0_CALCULATION_ERROR;
            }

            MCScalar tempB0_Scal, dsdt2, dsdt3;
            // Example: ds/dt = 2 and kappa = 0.5 give dsdt2 = 4, dsdt3 = 2 and a factor of 1/2 for
            // the cross product.
            MCExpressionSimplify.doOperation(out dsdt2, MCExpression.MCExprSymbolicOp.MCOP_SQUARED, vaCurveCh.dsdt, null);
            MCExpressionSimplify.doOperation(out dsdt3, MCExpression.MCExprSymbolicOp.MCOP_MUL, vaCurveCh.kappa, dsdt2);
            MCExpressionSimplify.doOperation(out tempB0_Scal, MCExpression.MCExprSymbolicOp.MCOP_DIV, new MCScalar(1.0), dsdt3);

            if(MCMat.scalarProduct3D(tempB0_Vec.v_kart, tempB0_Scal, vaCurveCh.B0.v_kart, mcExpressionSimplify) != 0)
            {
                return VASpaceCurveError.B0_CALCULATION_ERROR;
            }
            mcExpressionPlausibility.checkPlausibility(vaCurveCh.B0.v_kart);

            MCSymTab evalTab;
            evalTab = mcExpressionEval.eval(vaCurveCh.B0.v_kart);
            vaCurveCh.B0.v_kart.getNumericValuesFrom(evalTab.mcMat);
            vaCurveCh.B0.v_uvw = vaCurveCh.B0.v_kart.getCopy();
            #endregion calc B0

            return rc;
        }



        /// <summary>
        /// Berechnet mit Basisvektor T, T0 und N0 den Wert tau.
        /// </summary>
        /// <param name="mcExpressionDerivative">ist die Ableitungsmaschine bezüglich eines Parameters.</param>
        /// <param name="mcExpressionEval">ist das Auswertungsobjekt.</param>
        /// <param name="mcExpressionSimplify">ist der Vereinfacher für den Term der Berechnung von tau.</param>
        /// <param name="mcExpressionPlausibility">ist die Plausiprüfungsmaschine für die Untersuchung auf Vorzeichenumkehr bei Division negativer Zahlen.</param>
        /// <param name="t_param">ist der Parameter nach dem derivativiert wird.</param>
        /// <param name="vaCurveCh">sind die mit Basisvektor T zu befüllenden VA-Characteristics.</param>
        /// <returns>Fehlermeldung oder ohne Fehler</returns>
        private VASpaceCurveError calc_Tau(MCExpressionDerivative mcExpressionDerivative, MCExpressionEval mcExpressionEval, MCExpressionSimplify mcExpressionSimplify, MCExpressionPlausibility mcExpressionPlausibility, string t_param, VACharacteristics vaCurveCh)
        {
            VASpaceCurveError rc = VASpaceCurveError.NO_ERROR;


            #region calc tau
            MCExpressionDerivative.MCDerResult derResult = mcExpressionDerivative.derive(vaCurveCh.N0.v_kart, t_param, true, true);

            VAFieldVector tempTau_vec = new VAFieldVector(a.getKartesianCopy());
            tempTau_vec.assign_v_kart();

            // The order of the cross product (dN0/dt × T, not T × dN0/dt) sets the sign of the
            // ratio tested below. Swapping the operands inverts every tau sign.
            if(MCMat.crossProduct3D(derResult.mcMat, vaCurveCh.T.v_kart, tempTau_vec.v_kart, mcExpressionSimplify) != 0)
            {
                return VASpaceCurveError.TAU_CALCULATION_ERROR;
            }

            MCScalar tempTau_Zaehler = new MCScalar(0.0);
            // |dN0/dt × T| / (ds/dt)² gives the magnitude of tau. Its sign is restored afterwards.
            // The return code of length3D is not checked here, unlike the other length calls.
            MCMat.length3D(tempTau_vec.v_kart, ref tempTau_Zaehler, mcExpressionSimplify);
            MCScalar dsdt2;

            MCExpressionSimplify.doOperation(out dsdt2, MCExpression.MCExprSymbolicOp.MCOP_SQUARED, vaCurveCh.dsdt, null);
            MCExpressionSimplify.doOperation(out vaCurveCh.tau, MCExpression.MCExprSymbolicOp.MCOP_DIV, tempTau_Zaehler, dsdt2);
            vaCurveCh.tau.str_value = mcExpressionPlausibility.checkPlausibility(vaCurveCh.tau.getStringValue(MCOptions.MCPrecision.HIGH));

            MCSymTab evalTab;
            // The symbolic tau string is evaluated here to fill d_value. The sign flip below
            // therefore has to change the string and the number together, or they would disagree.
            evalTab = mcExpressionEval.eval(vaCurveCh.tau.getStringValue(MCOptions.MCPrecision.HIGH));
            vaCurveCh.tau.getNumericValueFrom(evalTab.mcScalar);

            double value = 0.0;
            // Fixes the sign of tau, which so far is a length and never negative. The first real
            // row whose ratio (dN0/dt × T)/N0 is clearly non-zero decides: a negative ratio flips
            // both the symbolic string and the numeric value, and the loop stops. If every ratio
            // is within 1e-15 of zero or NaN, tau keeps its positive sign.
            for(int row = 0; row < 3; row++)
            {
                evalTab = mcExpressionEval.eval(tempTau_vec.v_kart.m[row, 0].getStringValue(MCOptions.MCPrecision.HIGH));
                tempTau_vec.v_kart.m[row, 0].getNumericValueFrom(evalTab.mcScalar);

                // Any row with a non-real component, or a non-real tau, ends the whole calculation
                // with NOREAL_VALUES_AT_TAU_CALCULATION, even if an earlier row was already
                // checked.
                if(tempTau_vec.v_kart.m[row, 0].isReal() && vaCurveCh.N0.v_kart.m[row, 0].isReal() && vaCurveCh.tau.isReal())
                {
                    // Division by a zero N0 component gives infinity or NaN in double arithmetic,
                    // with no exception. The NaN test below skips such a row; an infinite ratio
                    // passes the threshold and sets the sign.
                    value = tempTau_vec.v_kart.m[row, 0].d_value / vaCurveCh.N0.v_kart.m[row, 0].d_value;
                    if(Math.Abs(value) > 1e-15 && !double.IsNaN(value))
                    {
                        if(value < 0)
                        {
                            MCExpression.doOperation(out vaCurveCh.tau.str_value, MCExpression.MCExprSymbolicOp.MCOP_PRECEDING_MINUS, vaCurveCh.tau.getStringValue(MCOptions.MCPrecision.HIGH), null);
                            vaCurveCh.tau.d_value *= -1.0;
                        }
                        break;
                    }
                }
                else
                {
                    return VASpaceCurveError.NOREAL_VALUES_AT_TAU_CALCULATION;
                }
            }
            #endregion calc tau

            return rc;
        }
        #endregion calculation



        #region override
        /// <summary>
        /// Überprüft, ob in der Unterklasse ein VACoordSys-Objekt referenziert wird und ob dieses NULL ist.
        /// </summary>
        /// <param name="vaCs">zu prüfendes VACoordSys.</param>
        /// <returns>Gibt true zurück, falls VACoordSys referenziert wird.</returns>
        public override bool referencesCoordSys(VACoordSys vaCs)
        {
            // Throws if vaCs is null. When a is null it compares against null, which gives false
            // for a non-null vaCs.
            return vaCs.Equals(a?.vaCoordSys);
        }



        /// <summary>
        /// <para>Trägt die Prozedur das VACoordSys-Objekt in der Unterklasse erneut in die Liste der vorhandenen VaCoordSys-Objekte ein.</para>
        /// </summary>
        /// <returns>Gibt true zurück, falls das VACoordSys-Objekt neu eingefügt werden konnte.</returns>
        public override bool attachToNewCoordSys()
        {
            if(a == null)
            {
                return true;
            }
            else
            {
                // Replaces the reference by the equal instance from the global list. This returns
                // false if no such instance exists, and then a.vaCoordSys is left null.
                a.vaCoordSys = MCVarious.vaCoordSys_List.Find(x => x.Equals(a.vaCoordSys));
                return a.vaCoordSys != null;
            }
        }



        /// <summary>
        /// Gibt den Typ des aktuellen VAElements zurück.
        /// </summary>
        /// <returns>Gibt den entsprechenden VAElement-Typ zurück.</returns>
        public override VAElement.VAElement_Type getVAElementType()
        {
            return VAElement.VAElement_Type.SPACECURVE;
        }
        #endregion override
    }
}
