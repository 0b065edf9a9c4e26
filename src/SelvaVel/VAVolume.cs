/*
 * Models a volume piece given by a position vector a and three parameter names u, v and w.
 * calc_Characteristics first evaluates the position. It then derives a's Cartesian matrix by each
 * parameter to get three tangent vectors. From these it forms the volume element dV as (dr/du ×
 * dr/dv) · dr/dw and collects everything in a VACharacteristics. The steps must run in this order,
 * because dV reads all three tangents from the same scratch object. Any failing step throws an
 * exception carrying its error code. On disk the volume keeps only the position vector's name r
 * and the three parameter strings, as tagged fields closed by FID_END.
 */
using System;

namespace SelvaVel
{
    public class VAVolume : VAElement
    {
        /// <summary>
        /// Result holder for calc_Characteristics. Each member may be null, and copy, symbol
        /// exchange, value update and serialization all skip null members.
        /// </summary>
        public class VACharacteristics
        {
            public VAFieldVector drdu;
            public VAFieldVector drdv;
            public VAFieldVector drdw;

            /// <summary>
            /// Volume element produced by calc_dV as a scalar triple product.
            /// </summary>
            public MCScalar dV;

            public VACharacteristics()
            {
                drdu = null;
                drdv = null;
                drdw = null;
                dV = null;
            }

            public VACharacteristics(VACharacteristics vaCh)
            {
                vaCh.copyTo(this);
            }

            public VACharacteristics getCopy()
            {
                VACharacteristics vaCh_Copy = new VACharacteristics();
                this.copyTo(vaCh_Copy);
                return vaCh_Copy;
            }

            public void copyTo(VACharacteristics cp)
            {
                // Each member is duplicated through getCopy and the result cast back, so the copy
                // does not share field vectors or the scalar with the source.
                cp.drdu = drdu == null ? null : (VAFieldVector)drdu.getCopy();
                cp.drdv = drdv == null ? null : (VAFieldVector)drdv.getCopy();
                cp.drdw = drdw == null ? null : (VAFieldVector)drdw.getCopy();
                cp.dV = dV == null ? null : dV.getCopy();
            }

            public int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
            {
                int replaceCount = 0;
                // Returns the total replacement count over all present members.
                if (drdu != null) replaceCount += drdu.exchangeSymbolFromTo(oldSymbol, newSymbol);
                if (drdv != null) replaceCount += drdv.exchangeSymbolFromTo(oldSymbol, newSymbol);
                if (drdw != null) replaceCount += drdw.exchangeSymbolFromTo(oldSymbol, newSymbol);
                if (dV != null) replaceCount += dV.exchangeSymbolFromTo(oldSymbol, newSymbol);
                return replaceCount;
            }

            public int valueUpdate(MCExpressionEval mcExpressionEval)
            {
                int error = 0;
                if (drdu != null) error += drdu.valueUpdate(mcExpressionEval);
                if (drdv != null) error += drdv.valueUpdate(mcExpressionEval);
                if (drdw != null) error += drdw.valueUpdate(mcExpressionEval);
                // The label names dV in any evaluation message; the field vectors supply their
                // own.
                if (dV != null) error += dV.valueUpdate(mcExpressionEval, "dV der VAVolume-Characteristics");
                return error;
            }

            public enum VACharacteristicsFid
            {
                /// <summary>
                /// Tag values run from 1 to 4, with 999 as the end marker. These values are
                /// persisted, so changing them breaks existing files.
                /// </summary>
                FID_FIELDVECTOR_DRDU = 1, FID_FIELDVECTOR_DRDV, FID_FIELDVECTOR_DRDW, FID_SCALAR_DV,
                FID_END = 999
            }
            public void writeToFile(System.IO.BinaryWriter binWriter)
            {
                // Only non-null members are written, each after its tag, so readFromFile rebuilds
                // exactly the present set.
                if (drdu != null)
                { binWriter.Write((int)VACharacteristicsFid.FID_FIELDVECTOR_DRDU); drdu.writeToFile(binWriter); }
                if (drdv != null)
                { binWriter.Write((int)VACharacteristicsFid.FID_FIELDVECTOR_DRDV); drdv.writeToFile(binWriter); }
                if (drdw != null)
                { binWriter.Write((int)VACharacteristicsFid.FID_FIELDVECTOR_DRDW); drdw.writeToFile(binWriter); }
                if (dV != null)
                { binWriter.Write((int)VACharacteristicsFid.FID_SCALAR_DV); dV.writeToFile(binWriter); }
                binWriter.Write((int)VACharacteristicsFid.FID_END);
            }

            public bool readFromFile(System.IO.BinaryReader binReader)
            {
                // Cleared first, so members absent from the stream stay null after a successful
                // read.
                drdu = null;
                drdv = null;
                drdw = null;
                dV = null;

                // The loop stops on FID_END. An unknown tag or a failing member read returns false
                // at once.
                for (VACharacteristicsFid vaCharacteristicsFid = (VACharacteristicsFid)binReader.ReadInt32(); vaCharacteristicsFid != VACharacteristicsFid.FID_END; vaCharacteristicsFid = (VACharacteristicsFid)binReader.ReadInt32())
                {
                    switch (vaCharacteristicsFid)
                    {
                        case VACharacteristicsFid.FID_END: break;
                        case VACharacteristicsFid.FID_FIELDVECTOR_DRDU:
                            drdu = new VAFieldVector();
                            if (!drdu.readFromFile(binReader))
                                return false;
                            break;
                        case VACharacteristicsFid.FID_FIELDVECTOR_DRDV:
                            drdv = new VAFieldVector();
                            if (!drdv.readFromFile(binReader))
                                return false;
                            break;
                        case VACharacteristicsFid.FID_FIELDVECTOR_DRDW:
                            drdw = new VAFieldVector();
                            if (!drdw.readFromFile(binReader))
                                return false;
                            break;
                        case VACharacteristicsFid.FID_SCALAR_DV:
                            dV = new MCScalar();
                            if (!dV.readFromFile(binReader))
                                return false;
                            break;

                        default:
                            return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// a is the position vector, r holds its name, and uvw holds the parameter names in the
        /// order u, v, w. Index 0 feeds calc_drdu, index 1 calc_drdv, and index 2 calc_drdw.
        /// </summary>
        public VAPosVector a;
        public string r;
        public string[] uvw;
        public VACharacteristics vaCh;

        /// <summary>
        /// Matches the three entries of uvw.
        /// </summary>
        public const int Const_nrOfParameters = 3;

        public enum VAVolumeError
        {
            UNDEF = -1, NO_ERROR = 0, DRDU_CALCULATION_ERROR = 1, DRDV_CALCULATION_ERROR = 2, DRDW_CALCULATION_ERROR = 3,
            DV_CALCULATION_ERROR = 4, CANCELLED_BY_USER = -2, EXCEPTION = -3
        }

        public VAVolume()
            : base(string.Empty)
        {
            a = null;
            r = string.Empty;
            // Entries start as empty strings rather than null, because writeToFile passes each one
            // to BinaryWriter.Write, which throws on a null string.
            uvw = new string[3] { string.Empty, string.Empty, string.Empty };
            vaCh = null;
        }

        public VAVolume(string n)
            : base(n)
        {
            a = null;
            r = string.Empty;
            uvw = new string[3] { string.Empty, string.Empty, string.Empty };
            vaCh = null;
        }

        public VAVolume(string n, VAPosVector vaPosVec, string u_Parameter, string v_Parameter, string w_Parameter)
            : base(n)
        {
            a = vaPosVec;
            // r takes the vector's name, or an empty string when the vector or its name is null.
            r = vaPosVec?.name == null ? string.Empty : vaPosVec.name;
            uvw = new string[3] { u_Parameter, v_Parameter, w_Parameter };
            vaCh = null;
        }

        public VAVolume(VAVolume vaSC)
        {
            // Every field, including those of the base element, is filled from vaSC by copyTo.
            vaSC.copyTo(this);
        }

        public override VAElement getCopy()
        {
            VAVolume vaS_Copy = new VAVolume();
            this.copyTo(vaS_Copy);
            return vaS_Copy;
        }

        public void copyTo(VAVolume cp)
        {
            base.copyTo(cp);
            // The position vector is duplicated through getCopy. Cloning the uvw array is enough
            // to separate it, because strings are immutable.
            cp.a = a == null ? null : (VAPosVector)a.getCopy();
            cp.r = r;
            cp.uvw = uvw == null ? null : (string[])uvw.Clone();
            cp.vaCh = vaCh == null ? null : vaCh.getCopy();
        }

        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            int replaceCount = 0;
            replaceCount += base.exchangeSymbolFromTo(oldSymbol, newSymbol);
            if (a != null) replaceCount += a.exchangeSymbolFromTo(oldSymbol, newSymbol);
            // Parameter names are rewritten in place through ref. Null and empty entries are
            // skipped.
            if (uvw != null)
                for (int i = 0; i < uvw.Length; i++)
                    if (uvw[i] != null && uvw[i].Length > 0)
                        replaceCount += MCExpression.exchangeSymbols(ref uvw[i], oldSymbol, newSymbol);
            if (r != null && r.Length > 0) replaceCount += MCExpression.exchangeSymbols(ref r, oldSymbol, newSymbol);
            if (vaCh != null) replaceCount += vaCh.exchangeSymbolFromTo(oldSymbol, newSymbol);
            return replaceCount;
        }

        public override int valueUpdate(MCExpressionEval mcExpressionEval)
        {
            int error = 0;
            // Draft elements are not evaluated and report 0 errors. Evaluation covers a and vaCh
            // but not the plain strings r and uvw.
            if (isDraft) return error;
            error += base.valueUpdate(mcExpressionEval);
            if (a != null) error += a.valueUpdate(mcExpressionEval);
            if (vaCh != null) error += vaCh.valueUpdate(mcExpressionEval);
            return error;
        }

        public enum VAVolumeFid
        {
            FID_POSVECTOR_R = 1, FID_PARAMETER_U, FID_PARAMETER_V, FID_PARAMETER_W,
            FID_END = 999
        }
        public override void writeToFile(System.IO.BinaryWriter binWriter)
        {
            base.writeToFile(binWriter);
            // Writes four tagged strings in the fixed order r, u, v, w, then the end tag.
            binWriter.Write((int)VAVolumeFid.FID_POSVECTOR_R);
            binWriter.Write(r);
            binWriter.Write((int)VAVolumeFid.FID_PARAMETER_U);
            binWriter.Write(uvw[0]);
            binWriter.Write((int)VAVolumeFid.FID_PARAMETER_V);
            binWriter.Write(uvw[1]);
            binWriter.Write((int)VAVolumeFid.FID_PARAMETER_W);
            binWriter.Write(uvw[2]);
            binWriter.Write((int)VAVolumeFid.FID_END);
        }

        public override bool readFromFile(System.IO.BinaryReader binReader)
        {
            if (!base.readFromFile(binReader))
                return false;

            // After reading, a and vaCh are always null, because the loop below only restores r
            // and the three parameter strings.
            a = null;
            r = string.Empty;
            uvw = new string[3] { string.Empty, string.Empty, string.Empty };
            vaCh = null;

            for (VAVolumeFid vaVolumeFid = (VAVolumeFid)binReader.ReadInt32(); vaVolumeFid != VAVolumeFid.FID_END; vaVolumeFid = (VAVolumeFid)binReader.ReadInt32())
            {
                switch (vaVolumeFid)
                {
                    case VAVolumeFid.FID_END: break;
                    // A repeated tag simply overwrites the earlier value.
                    case VAVolumeFid.FID_POSVECTOR_R: r = binReader.ReadString(); break;
                    case VAVolumeFid.FID_PARAMETER_U: uvw[0] = binReader.ReadString(); break;
                    case VAVolumeFid.FID_PARAMETER_V: uvw[1] = binReader.ReadString(); break;
                    case VAVolumeFid.FID_PARAMETER_W: uvw[2] = binReader.ReadString(); break;

                    default:
                        return false;
                }
            }

            return true;
        }

        public VAVolumeError calc_Characteristics(MCExpressionEval mcExpressionEval)
        {
            // The out argument replaces vaCh with the freshly built characteristics.
            return this.calc_Characteristics(mcExpressionEval, uvw[0], uvw[1], uvw[2], out vaCh);
        }

        public VAVolumeError calc_Characteristics(MCExpressionEval mcExpressionEval, string u_param, string v_param, string w_param, out VACharacteristics vaVolumeCh)
        {
            VAVolumeError errorVolume = VAVolumeError.NO_ERROR;
            string msg = string.Empty;
            // vaVolumeCh gets the final results, while tmpSurface is scratch that each step fills.
            // calc_dV reads drdu, drdv and drdw from tmpSurface, so the tangent steps must come
            // first.
            vaVolumeCh = new VACharacteristics();
            VAVolume.VACharacteristics tmpSurface = new VAVolume.VACharacteristics();

            // All three helpers are built over the same evaluator instance cast to MCExpression.
            MCExpressionDerivative mcExpressionDerivative = new MCExpressionDerivative((MCExpression)mcExpressionEval);
            MCExpressionSimplify mcExpressionSimplify = new MCExpressionSimplify((MCExpression)mcExpressionEval);
            MCExpressionPlausibility mcExpressionPlausibility = new MCExpressionPlausibility((MCExpression)mcExpressionEval, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);

            // Must run first so that a.r_kart and a.r_uvw hold numeric values before they are
            // derived.
            errorVolume = this.calcPosition(mcExpressionEval);
            if (errorVolume != VAVolume.VAVolumeError.NO_ERROR)
                throw new Exception("Fehler in der Berechnung des Positionsvektors!\n" + "rc=[" + errorVolume.ToString() + "]");

            errorVolume = this.calc_drdu(mcExpressionDerivative, mcExpressionEval, u_param, tmpSurface);
            if (errorVolume != VAVolume.VAVolumeError.NO_ERROR)
                throw new Exception("Fehler in der Berechnung des Tangentenvektors dr/du!\n" + "rc=[" + errorVolume.ToString() + "]");
            vaVolumeCh.drdu = tmpSurface.drdu;

            errorVolume = this.calc_drdv(mcExpressionDerivative, mcExpressionEval, v_param, tmpSurface);
            if (errorVolume != VAVolume.VAVolumeError.NO_ERROR)
                throw new Exception("Fehler in der Berechnung des Tangentenvektors dr/dv!\n" + "rc=[" + errorVolume.ToString() + "]");
            vaVolumeCh.drdv = tmpSurface.drdv;

            errorVolume = this.calc_drdw(mcExpressionDerivative, mcExpressionEval, w_param, tmpSurface);
            if (errorVolume != VAVolume.VAVolumeError.NO_ERROR)
                throw new Exception("Fehler in der Berechnung des Tangentenvektors dr/dw!\n" + "rc=[" + errorVolume.ToString() + "]");
            vaVolumeCh.drdw = tmpSurface.drdw;

            errorVolume = this.calc_dV(mcExpressionSimplify, mcExpressionPlausibility, mcExpressionEval, tmpSurface);
            if (errorVolume != VAVolume.VAVolumeError.NO_ERROR)
                throw new Exception("Fehler in der Berechnung von dS=(dr/du x dr/dv) und |dS|!\n" + "rc=[" + errorVolume.ToString() + "]");
            vaVolumeCh.dV = tmpSurface.dV;

            // Any failure has already thrown, so this point is only reached with NO_ERROR.
            return errorVolume;
        }

        /// <summary>
        /// Requires a non-null a with both Cartesian and coordinate-specific data, and throws
        /// otherwise. Each matrix is evaluated, and the numeric results are written back into that
        /// same matrix.
        /// </summary>
        public VAVolumeError calcPosition(MCExpressionEval mcExpressionEval)
        {
            VAVolumeError error = VAVolumeError.NO_ERROR;
            if (a == null || a.isKartSet() == false)
                throw new Exception("Fehler in der Positions-Bestimmung des Flächenstücks [" + name + "]!\r\n" +
                        "Es liegen keine kartesischen Daten zur Berechnung vor!");
            MCSymTab symTab = mcExpressionEval.eval(a.r_kart);
            a.r_kart.getNumericValuesFrom(symTab.mcMat);
            if (a == null || a.isUvwSet() == false)
                throw new Exception("Fehler in der Positions-Bestimmung des Flächenstücks [" + name + "]!\r\n" +
                        "Es liegen keine koordinaten-spezifische Daten zur Berechnung vor!");
            symTab = mcExpressionEval.eval(a.r_uvw);
            a.r_uvw.getNumericValuesFrom(symTab.mcMat);
            return error;
        }

        private VAVolumeError calc_drdu(MCExpressionDerivative mcExpressionDerivative, MCExpressionEval mcExpressionEval, string u_param, VAVolume.VACharacteristics vaVolumeCh)
        {
            VAVolumeError error = VAVolumeError.NO_ERROR;

            // The tangent vector is built on a Cartesian copy of a. Its v_kart becomes the
            // symbolic derivative of a.r_kart by u_param. After numeric evaluation, v_uvw is set
            // to a copy of v_kart, so both forms hold Cartesian components. For example, r =
            // (u·cos v, u·sin v, w) gives dr/du = (cos v, sin v, 0).
            vaVolumeCh.drdu = new VAFieldVector(this.a.getKartesianCopy());
            MCExpressionDerivative.MCDerResult mcDerResult = mcExpressionDerivative.derive(a.r_kart, u_param, true, true);
            vaVolumeCh.drdu.v_kart = mcDerResult.mcMat.getCopy();

            MCSymTab symTab = mcExpressionEval.eval(vaVolumeCh.drdu.v_kart);
            vaVolumeCh.drdu.v_kart.getNumericValuesFrom(symTab.mcMat);
            vaVolumeCh.drdu.v_uvw = vaVolumeCh.drdu.v_kart.getCopy();

            return error;
        }

        private VAVolumeError calc_drdv(MCExpressionDerivative mcExpressionDerivative, MCExpressionEval mcExpressionEval, string v_param, VAVolume.VACharacteristics vaVolumeCh)
        {
            VAVolumeError error = VAVolumeError.NO_ERROR;

            // Same procedure as calc_drdu, deriving by v_param. In the cylindrical example this
            // gives dr/dv = (−u·sin v, u·cos v, 0).
            vaVolumeCh.drdv = new VAFieldVector(this.a.getKartesianCopy());
            MCExpressionDerivative.MCDerResult mcDerResult = mcExpressionDerivative.derive(a.r_kart, v_param, true, true);
            vaVolumeCh.drdv.v_kart = mcDerResult.mcMat.getCopy();

            MCSymTab symTab = mcExpressionEval.eval(vaVolumeCh.drdv.v_kart);
            vaVolumeCh.drdv.v_kart.getNumericValuesFrom(symTab.mcMat);
            vaVolumeCh.drdv.v_uvw = vaVolumeCh.drdv.v_kart.getCopy();

            return error;
        }

        private VAVolumeError calc_drdw(MCExpressionDerivative mcExpressionDerivative, MCExpressionEval mcExpressionEval, string w_param, VAVolume.VACharacteristics vaVolumeCh)
        {
            VAVolumeError error = VAVolumeError.NO_ERROR;

            // Same procedure as calc_drdu, deriving by w_param. In the cylindrical example this
            // gives dr/dw = (0, 0, 1).
            vaVolumeCh.drdw = new VAFieldVector(this.a.getKartesianCopy());
            MCExpressionDerivative.MCDerResult mcDerResult = mcExpressionDerivative.derive(a.r_kart, w_param, true, true);
            vaVolumeCh.drdw.v_kart = mcDerResult.mcMat.getCopy();

            MCSymTab symTab = mcExpressionEval.eval(vaVolumeCh.drdw.v_kart);
            vaVolumeCh.drdw.v_kart.getNumericValuesFrom(symTab.mcMat);
            vaVolumeCh.drdw.v_uvw = vaVolumeCh.drdw.v_kart.getCopy();

            return error;
        }

        private VAVolumeError calc_dV(MCExpressionSimplify mcExpressionSimplify, MCExpressionPlausibility mcExpressionPlausibility, MCExpressionEval mcExpressionEval, VAVolume.VACharacteristics vaVolumeCh)
        {
            VAVolumeError error = VAVolumeError.NO_ERROR;

            // Scratch vector that receives dr/du × dr/dv before the dot product with dr/dw.
            VAFieldVector tmpFieldVector = new VAFieldVector(a.getKartesianCopy());
            tmpFieldVector.assign_v_kart();
            // In the cylindrical example, (cos v, sin v, 0) × (−u·sin v, u·cos v, 0) = (0, 0, u).
            if (MCMat.crossProduct3D(vaVolumeCh.drdu.v_kart, vaVolumeCh.drdv.v_kart, tmpFieldVector.v_kart, mcExpressionSimplify) != MCMat.MCMatError.NOERROR)
                return VAVolumeError.DV_CALCULATION_ERROR;

            MCSymTab symTab = mcExpressionEval.eval(tmpFieldVector.v_kart);
            tmpFieldVector.v_kart.getNumericValuesFrom(symTab.mcMat);
            tmpFieldVector.v_uvw = tmpFieldVector.v_kart.getCopy();

            // Starts as an intermediate scalar of 0.0 and is passed by ref, so dotProduct3D can
            // replace it. In the example, (0, 0, u) · (0, 0, 1) gives dV = u.
            vaVolumeCh.dV = new MCScalar("dV", 0.0, MCScalar.MCScalarType.INTERMEDIATE);
            if (MCMat.dotProduct3D(tmpFieldVector.v_kart, vaVolumeCh.drdw.v_kart, ref vaVolumeCh.dV, mcExpressionSimplify) != MCMat.MCMatError.NOERROR)
                return VAVolumeError.DV_CALCULATION_ERROR;
            // The stored string value is replaced by the plausibility-checked, high-precision form
            // of the result.
            vaVolumeCh.dV.str_value = mcExpressionPlausibility.checkPlausibility(vaVolumeCh.dV.getStringValue(MCOptions.MCPrecision.HIGH));

            return error;
        }

        #region Hilfsroutinen
        public override bool referencesCoordSys(VACoordSys vaCs)
        {
            // With no position vector, vaCs is compared against null.
            return vaCs.Equals(a?.vaCoordSys);
        }

        public override bool attachToNewCoordSys()
        {
            // Without a position vector there is nothing to rebind, which counts as success.
            if (a == null)
                return true;

            // Rebinds a's coordinate system to the matching entry in MCVarious.vaCoordSys_List. If
            // no entry matches, it becomes null and false is returned.
            a.vaCoordSys = MCVarious.vaCoordSys_List.Find(x => x.Equals(a.vaCoordSys));
            return a.vaCoordSys != null;
        }

        public override VAElement_Type getVAElementType()
        {
            return VAElement_Type.VOLUME;
        }

        #endregion Hilfsroutinen
    }
}
