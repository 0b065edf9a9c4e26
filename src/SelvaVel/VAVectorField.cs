/*
 * Holds one vector in two 3x1 matrix forms tied to a coordinate system: coordinate-specific
 * components in v_uvw and Cartesian components in v_kart. transfer_vUVW_To_vKart fills v_kart by
 * multiplying the coordinate system's T_VuvwToKart matrix with v_uvw. Copying, symbol exchange,
 * value update and serialization handle each of the three members on its own and skip any that are
 * null. On disk the members are tagged fields closed by FID_END. Reading clears all three members
 * first, so only the tags present in the stream come back non-null.
 */
using System;

namespace SelvaVel
{
    public class VAVectorField : VAElement
    {
        #region Attribute
        /// <summary>
        /// Shared reference: copyTo hands the same coordinate system object to the copy.
        /// </summary>
        public VACoordSys vaCoordSys;
        public MCMat v_uvw;
        public MCMat v_kart;
        #endregion

        #region Konstruktoren
        public VAVectorField() : base()
        {
            vaCoordSys = null;
            v_uvw = null;
            v_kart = null;
        }

        public VAVectorField(string n)
            : base(n)
        {
            vaCoordSys = null;
            v_uvw = null;
            v_kart = null;
        }

        public VAVectorField(VAVectorField vaVF)
        {
            // Every field, including those of the base element, is filled from vaVF by copyTo.
            vaVF.copyTo(this);
        }

        public VAVectorField(string n, VACoordSys vaCs)
            : base(n)
        {
            vaCoordSys = vaCs;
            // Both matrices are allocated as 3x1 and filled by MCMat.emptyFill, so isUvwSet and
            // isKartSet are true from the start.
            this.assign_v_uvw();
            this.assign_v_kart();
        }

        public override VAElement getCopy()
        {
            VAVectorField vaVF_Copy = new VAVectorField();
            this.copyTo(vaVF_Copy);
            return vaVF_Copy;
        }

        public void copyTo(VAVectorField cp)
        {
            base.copyTo(cp);
            cp.vaCoordSys = vaCoordSys;
            // The matrices are duplicated through getCopy, so editing the copy's values leaves
            // this instance alone.
            cp.v_uvw = v_uvw == null ? null : v_uvw.getCopy();
            cp.v_kart = v_kart == null ? null : v_kart.getCopy();
        }
        #endregion Konstruktoren

        #region Methoden
        public void assign_v_kart()
        {
            // Replaces any previous v_kart with a fresh 3-row, 1-column matrix.
            v_kart = new MCMat("v_kart", 3, 1, true);
            MCMat.emptyFill(v_kart);
        }

        public void assign_v_uvw()
        {
            v_uvw = new MCMat("v_uvw", 3, 1, true);
            MCMat.emptyFill(v_uvw);
        }

        public bool isKartSet()
        {
            return v_kart != null;
        }

        public bool isUvwSet()
        {
            return v_uvw != null;
        }

        public VAVectorFieldError transfer_vUVW_To_vKart(MCExpressionSimplify mcExpressionSimplify)
        {
            VAVectorFieldError error = VAVectorFieldError.NO_ERROR;

            // v_kart is only created when absent; an existing matrix receives the product in
            // place. vaCoordSys and its T_VuvwToKart are dereferenced, so a coordinate system must
            // be attached.
            if (v_kart == null) assign_v_kart();
            if (MCMat.matProduct(vaCoordSys.T_VuvwToKart, v_uvw, v_kart, mcExpressionSimplify, 0) != MCMat.MCMatError.NOERROR)
                return VAVectorFieldError.ERROR_VECTORFIELD_TRANSFORMATION_TO_KART;

            return error;
        }

        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            int replaceCount = 0;
            // The result is the total number of replacements made by the base element and both
            // matrices.
            replaceCount += base.exchangeSymbolFromTo(oldSymbol, newSymbol);
            if (v_uvw != null) replaceCount += v_uvw.exchangeSymbolFromTo(oldSymbol, newSymbol);
            if (v_kart != null) replaceCount += v_kart.exchangeSymbolFromTo(oldSymbol, newSymbol);
            return replaceCount;
        }

        public override int valueUpdate(MCExpressionEval mcExpressionEval)
        {
            int error = 0;
            // Draft elements are not evaluated and report 0 errors.
            if (this.isDraft) return error;
            error += base.valueUpdate(mcExpressionEval);
            // The label string names the matrix and field in any evaluation message.
            if (v_uvw != null) error += v_uvw.valueUpdate(mcExpressionEval, "v_uvw des VAVectorField [" + name + "]");
            if (v_kart != null) error += v_kart.valueUpdate(mcExpressionEval, "v_kart des VAVectorField [" + name + "]");
            return error;
        }

        public enum VAVectorFieldFid
        {
            /// <summary>
            /// Tags take the values 1, 2 and 3, with 999 as the end marker. These values are
            /// written to files, so changing them breaks reading of existing data.
            /// </summary>
            FID_COORDSYS = 1, FID_V_UVW, FID_V_KART,
            FID_END = 999
        }
        public override void writeToFile(System.IO.BinaryWriter binWriter)
        {
            base.writeToFile(binWriter);
            if (vaCoordSys != null)
            { binWriter.Write((int)VAVectorFieldFid.FID_COORDSYS); vaCoordSys.writeLinkToFile(binWriter); }
            if (v_uvw != null)
            { binWriter.Write((int)VAVectorFieldFid.FID_V_UVW); v_uvw.writeToFile(binWriter); }
            if (v_kart != null)
            { binWriter.Write((int)VAVectorFieldFid.FID_V_KART); v_kart.writeToFile(binWriter); }
            binWriter.Write((int)VAVectorFieldFid.FID_END);
        }

        public override bool readFromFile(System.IO.BinaryReader binReader)
        {
            if (!base.readFromFile(binReader))
                return false;

            // Reset before parsing, so a member whose tag is missing from the stream stays null.
            vaCoordSys = null;
            v_uvw = null;
            v_kart = null;

            // Reads int tags until FID_END. An unknown tag makes the method return false partway
            // through the record.
            for (VAVectorFieldFid vaVectorFieldFid = (VAVectorFieldFid)binReader.ReadInt32(); vaVectorFieldFid != VAVectorFieldFid.FID_END; vaVectorFieldFid = (VAVectorFieldFid)binReader.ReadInt32())
            {
                switch (vaVectorFieldFid)
                {
                    // Never reached, because the loop condition stops on FID_END.
                    case VAVectorFieldFid.FID_END: break;
                    case VAVectorFieldFid.FID_COORDSYS:
                        // This throwaway template only serves to call readLinkFromFile, whose
                        // return value becomes the field.
                        VACoordSys vaCoordSys_Temp = new VACoordSys_DataTemplate();
                        vaCoordSys = vaCoordSys_Temp.readLinkFromFile(binReader);
                        break;
                    case VAVectorFieldFid.FID_V_UVW:
                        v_uvw = new MCMat();
                        if (!v_uvw.readFromFile(binReader))
                            return false;
                        break;
                    case VAVectorFieldFid.FID_V_KART:
                        v_kart = new MCMat();
                        if (!v_kart.readFromFile(binReader))
                            return false;
                        break;

                    default:
                        return false;
                }
            }

            return true;
        }

        #endregion Methoden

        #region Hilfsroutinen
        public override bool referencesCoordSys(VACoordSys vaCs)
        {
            return vaCs.Equals(vaCoordSys);
        }

        public override bool attachToNewCoordSys()
        {
            // Rebinds to the entry in MCVarious.vaCoordSys_List that Equals the current one. If
            // none matches, vaCoordSys becomes null and false is returned.
            vaCoordSys = MCVarious.vaCoordSys_List.Find(x => x.Equals(vaCoordSys));
            return vaCoordSys != null;
        }

        public override VAElement_Type getVAElementType()
        {
            return VAElement_Type.VECTORFIELD;
        }

        #endregion Hilfsroutinen

        #region Aufzählungen
        public enum VAVectorFieldError
        {
            /// <summary>
            /// transfer_vUVW_To_vKart only returns NO_ERROR or
            /// ERROR_VECTORFIELD_TRANSFORMATION_TO_KART.
            /// </summary>
            UNDEF = -1, NO_ERROR = 0, ERROR_VECTORFIELD_TRANSFORMATION_TO_KART = 1,
            CANCELLED_BY_USER = -2, EXCEPTION = 100
        }
        #endregion Aufzählungen
    }
}
