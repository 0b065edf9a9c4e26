/*
 * Holds a named scalar term tied to a coordinate system. Copies share the coordinate system but
 * get their own scalar through getCopy, and renaming and value updates are passed on to the
 * scalar. In files it stores a link to its coordinate system, not the system itself. After
 * reading, the field holds whatever readLinkFromFile returned until attachToNewCoordSys swaps it
 * for the matching entry of MCVarious.vaCoordSys_List.
 */
using System;
using System.IO;

namespace SelvaVel {
    public class VAScalarField : VAElement {
        /// <summary>
        /// Implicit values continue from NO_ERROR: NO_REAL_SCALAR is 1, FIELD_IS_MATRIX_OR_VEKTOR
        /// 2, FIELD_IS_UNRESOLVABLE_FUNCTION 3 and FIELD_NO_SCALAR_NOR_MATRIX_NOR_VECTOR 4;
        /// EXCEPTION is fixed at 100.
        /// </summary>
        public enum VAScalarFieldError {
            CANCELLED_BY_USER = -2,
            UNDEF = -1,
            NO_ERROR = 0,
            NO_REAL_SCALAR,
            FIELD_IS_MATRIX_OR_VEKTOR,
            FIELD_IS_UNRESOLVABLE_FUNCTION,
            FIELD_NO_SCALAR_NOR_MATRIX_NOR_VECTOR,
            EXCEPTION = 100
        }

        /// <summary>
        /// FID_SCALAR is 2 by implicit numbering; these ids form a second block after the base
        /// block in the file.
        /// </summary>
        public enum VAScalarFieldFid {
            FID_COORDSYS = 1,
            FID_SCALAR,

            FID_END = 999
        }

        /// <summary>
        /// Either field may be null: some constructors leave them null, and readFromFile resets
        /// both before reading.
        /// </summary>
        public VACoordSys vaCoordSys;
        public MCScalar mcScalar;


        public VAScalarField() : base( string.Empty ) {
            vaCoordSys = null;
            mcScalar = null;
        }

        public VAScalarField( string n ) : base( n ) {
            vaCoordSys = null;
            mcScalar = null;
        }

        public VAScalarField( string n, VACoordSys vaCs ) : base( n ) {
            vaCoordSys = vaCs;
            mcScalar = null;
        }

        public VAScalarField( string n, MCScalar mcS, VACoordSys vaCs ) : base( n ) {
            vaCoordSys = vaCs;
            mcScalar = mcS;
        }

        /// <summary>
        /// The base parameterless constructor runs first, then the VAScalarField overload of copyTo
        /// fills every field; vaSC must not be null.
        /// </summary>
        public VAScalarField( VAScalarField vaSC ) {
            vaSC.copyTo( this );
        }

        public override VAElement getCopy() {
            VAScalarField va = new VAScalarField();
            copyTo( va );
            return va;
        }

        /// <summary>
        /// The coordinate system is shared by reference, while the scalar becomes
        /// mcScalar.getCopy(), or stays null.
        /// </summary>
        public void copyTo( VAScalarField cp ) {
            base.copyTo( cp );

            cp.vaCoordSys = vaCoordSys;
            cp.mcScalar = mcScalar != null ? mcScalar.getCopy() : null;
        }

        /// <summary>
        /// The result is the base count, 0, plus the scalar's replacements.
        /// </summary>
        public override int exchangeSymbolFromTo( string oldSymbol, string newSymbol ) {
            int numChanges = 0;

            numChanges += base.exchangeSymbolFromTo( oldSymbol, newSymbol );

            if (mcScalar != null) {
                numChanges += mcScalar.exchangeSymbolFromTo( oldSymbol, newSymbol );
            }

            return numChanges;
        }


        public override int valueUpdate( MCExpressionEval mcExpressionEval ) {
            int numChanges = 0;

            // A draft reports no changes and leaves its scalar untouched.
            if (isDraft) return 0;

            numChanges += base.valueUpdate( mcExpressionEval );

            if (mcScalar != null) {
                // The label passed along names this field so that messages can point to it.
                numChanges += mcScalar.valueUpdate( mcExpressionEval, "Skalar des VAScalarField [" + name + "]" );
            }

            return numChanges;
        }

        public override void writeToFile( BinaryWriter binWriter ) {
            // With both parts present the stream is: base block ending in 999, then 1 with the
            // link, 2 with the scalar, then 999. A missing part is left out.
            base.writeToFile( binWriter );

            if (vaCoordSys != null) {
                binWriter.Write( (int)VAScalarFieldFid.FID_COORDSYS );
                vaCoordSys.writeLinkToFile( binWriter );
            }

            if (mcScalar != null) {
                binWriter.Write( (int)VAScalarFieldFid.FID_SCALAR );
                mcScalar.writeToFile( binWriter );
            }

            binWriter.Write( (int)VAScalarFieldFid.FID_END );
        }

        public override bool readFromFile( BinaryReader binReader ) {
            // The base block comes first in the stream, so it must be read before this field's
            // ids.
            if (!base.readFromFile( binReader )) {
                return false;
            }

            // The reset makes ids missing from the file leave null here rather than earlier
            // values.
            vaCoordSys = null;
            mcScalar = null;

            VAScalarField.VAScalarFieldFid fid = (VAScalarField.VAScalarFieldFid)binReader.ReadInt32();

            while (fid != VAScalarFieldFid.FID_END) {

                switch (fid) {
                    case VAScalarFieldFid.FID_COORDSYS:
                        // The temporary template only reads the link; attachToNewCoordSys later
                        // replaces the result with a list entry.
                        VACoordSys templateVaCs = new VACoordSys_DataTemplate();
                        vaCoordSys = templateVaCs.readLinkFromFile( binReader );
                        break;

                    case VAScalarFieldFid.FID_SCALAR:
                        mcScalar = new MCScalar();
                        if (!mcScalar.readFromFile( binReader )) {
                            return false;
                        }
                        break;

                    default:
                        return false;
                }

                fid = (VAScalarFieldFid)binReader.ReadInt32();
            }

            return true;
        }


        public override bool referencesCoordSys( VACoordSys vaCs ) {
            // The comparison runs through vaCs.Equals, so vaCs must not be null.
            return vaCs.Equals( vaCoordSys );
        }


        public override bool attachToNewCoordSys() {
            // This takes the first entry in MCVarious.vaCoordSys_List that Equals the stored link.
            // With no match the field is left with a null system and false is returned.
            vaCoordSys = MCVarious.vaCoordSys_List.Find( x => x.Equals( vaCoordSys ) );

            return vaCoordSys != null;
        }

        public override VAElement_Type getVAElementType() {
            // writeVAElement writes this tag, and readVAElement maps it back to VAScalarField.
            return VAElement_Type.SCALARFIELD;
        }
    }
}
