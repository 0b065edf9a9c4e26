/*
 * Base of all vector-analysis elements, holding a name and a draft flag and offering overridable
 * hooks for coordinate-system links, symbol renaming and value updates. It also fixes the binary
 * format: an int type tag, then blocks of int field ids with values, each closed by 999.
 * Subclasses write the base block first and then their own block. readVAElement turns the tag into
 * an empty instance of the matching subclass and lets its readFromFile consume the rest, so each
 * writeToFile and readFromFile pair must stay symmetric. The isX queries all go through the
 * virtual getVAElementType.
 */
using System;
using System.IO;

// Basisklasse für alle Elemente der Vektoranalysis - speziell für Files mit ausschließlich einer allgemeinen Kenung
// über den Typ des VAElements (bei VACoordSys nur als Zeiger auf ein solches)
//
// Die Klasse speichert auch, daß dieses Element noch in Bearbeitung / ein Entwurf ist.

namespace SelvaVel {
    public class VAElement : IEquatable<VAElement> {
        /// <summary>
        /// These values are written to files as ints, so renumbering any of them changes how
        /// existing files are read.
        /// </summary>
        public enum VAElement_Type {
            UNDEF = -1,		// davon ausgehen, daß die Datei defekt ist
            VAELEMENT_BASECLASS = 0,
            COORD_SYS = 1,		// VACoordSys
            SPACECURVE = 2,		// VASpaceCurve
            SCALARFIELD = 3,		// VAScalarField
            VECTORFIELD = 4,		// VAVectorField
            POSITIONVECTOR = 5,		// VAPosVector
            FIELDVECTOR = 6,		// VAFieldVector
            SURFACE = 7,		// VASurface
            VOLUME = 8,		// VAVolume
        }

        /// <summary>
        /// Field ids are persisted as well; 999 closes the base block, and VAScalarField closes its
        /// own block with the same number.
        /// </summary>
        public enum VAElementFid {
            FID_NAME = 1,
            FID_ISDRAFT = 2,

            FID_END = 999
        }

        public string name;


        /// <summary>
        /// Subclasses such as VAScalarField skip value updates while this is set.
        /// </summary>
        public bool isDraft { get; set; }


        // Konstruktoren
        public VAElement() {
            // The name starts empty rather than null.
            name = string.Empty;
            isDraft = false;
        }

        public VAElement( string n ) {
            name = n;
            isDraft = false;
        }

        /// <summary>
        /// Name and flag come from va, which must not be null because copyTo is called on it.
        /// </summary>
        public VAElement( VAElement va ) {
            va.copyTo( this );
        }


        /// <summary>
        /// Subclasses override this to create their own type; the base version copies only the name
        /// and the flag.
        /// </summary>
        public virtual VAElement getCopy() {
            VAElement va = new VAElement();
            copyTo( va );

            return va;
        }


        /// <summary>
        /// This method is not virtual. Subclasses add overloads for their own type, and the
        /// overload is picked by the argument's static type, so a VAElement-typed target gets only
        /// the name and the flag.
        /// </summary>
        public void copyTo( VAElement cp ) {
            cp.name = name;
            cp.isDraft = this.isDraft;
        }


        /// <summary>
        /// Identity is the name alone, compared with string.Compare, which is case- and
        /// culture-sensitive. Type is ignored, so a scalar field and a coordinate system with the
        /// same name count as equal.
        /// </summary>
        public bool Equals( VAElement right ) {
            return (string.Compare( name, right.name ) == 0);
        }


        // Auskunft ist eine Element von einem bestimmten KS abhängig
        // überschreibbar
        public virtual bool referencesCoordSys( VACoordSys vaCs ) {
            // A plain element depends on no coordinate system.
            return false;
        }


        // bei Dateioperationen wird das jeweilige VAElement i.d.R. aus einem Term im Kontext seines Koordinatensystems erzeugt

        public virtual bool attachToNewCoordSys() {
            // Nothing needs relinking here; VAScalarField returns false when its system cannot be
            // found.
            return true;
        }


        // im Rahmen der Namensänderung eines Koordinatensystems: alle Terme entsprechend kompatibel halten
        // (alten Namen wie exakt geschrieben durch den neuen ersetzen)

        public virtual int exchangeSymbolFromTo( string oldSymbol, string newSymbol ) {
            // Returns the number of replacements; overrides add their own count to this 0.
            return 0;
        }



        // Ausgaben in die GUI aktualisieren

        public virtual int valueUpdate( MCExpressionEval mcExpressionEval ) {
            // Same convention as above: the result is the number of changed values, 0 here.
            return 0;
        }


        /// <summary>
        /// Reads the tag, creates an empty instance of the matching type, then fills it from the
        /// stream. For UNDEF or a tag with no case, vaElement stays null and the result is false
        /// with only the tag consumed.
        /// </summary>
        public static bool readVAElement( BinaryReader binReader, out VAElement vaElement ) {
            vaElement = null;

            VAElement.VAElement_Type vaType = (VAElement.VAElement_Type)binReader.ReadInt32();

            switch (vaType) {
                case VAElement.VAElement_Type.VAELEMENT_BASECLASS:
                    vaElement = new VAElement();
                    break;

                case VAElement.VAElement_Type.COORD_SYS:
                    vaElement = new VACoordSys_DataTemplate();
                    break;

                case VAElement.VAElement_Type.SPACECURVE:
                    vaElement = new VASpaceCurve();
                    break;

                case VAElement.VAElement_Type.SCALARFIELD:
                    vaElement = new VAScalarField();
                    break;

                case VAElement.VAElement_Type.VECTORFIELD:
                    vaElement = new VAVectorField();
                    break;

                case VAElement.VAElement_Type.POSITIONVECTOR:
                    vaElement = new VAPosVector();
                    break;

                case VAElement.VAElement_Type.FIELDVECTOR:
                    vaElement = new VAFieldVector();
                    break;

                case VAElement.VAElement_Type.SURFACE:
                    vaElement = new VASurface();
                    break;

                case VAElement.VAElement_Type.VOLUME:
                    vaElement = new VAVolume();
                    break;

                case VAElement.VAElement_Type.UNDEF:
                    break;
            }

            bool isOk;

            // A coordinate system is read through a data template whose readFromFile(binReader,
            // true) returns the element to keep, replacing the template.
            if (vaType == VAElement_Type.COORD_SYS) {
                vaElement = ((VACoordSys)vaElement).readFromFile( binReader, true );
                isOk = vaElement != null;
            } else {
                isOk = vaElement != null ? vaElement.readFromFile( binReader ) : false;
            }

            return isOk;
        }

        public static void writeVAElement( BinaryWriter binWriter, VAElement vaElement ) {
            // The tag goes first so that readVAElement can pick the subclass before reading any
            // fields.
            binWriter.Write( (int)vaElement.getVAElementType() );
            vaElement.writeToFile( binWriter );
        }

        public virtual void writeToFile( BinaryWriter binWriter ) {
            // Written as: 1, the name as a length-prefixed string, 2, the flag as one byte, then
            // 999.
            binWriter.Write( (int)VAElementFid.FID_NAME );
            binWriter.Write( name );

            binWriter.Write( (int)VAElementFid.FID_ISDRAFT );
            binWriter.Write( isDraft );

            binWriter.Write( (int)VAElementFid.FID_END );
        }

        public virtual bool readFromFile( BinaryReader binReader ) {
            // Ids may come in any order or repeat, and the last value wins. The first unknown id
            // returns false, leaving the stream just past it.
            VAElementFid fid = (VAElementFid)binReader.ReadInt32();

            while (fid != VAElementFid.FID_END) {

                switch (fid) {
                    case VAElementFid.FID_NAME:
                        name = binReader.ReadString();
                        break;

                    case VAElementFid.FID_ISDRAFT:
                        isDraft = binReader.ReadBoolean();
                        break;

                    default:
                        return false;
                }

                fid = (VAElementFid)binReader.ReadInt32();
            }

            return true;
        }


        public bool isCoordSys() {
            // These checks use the virtual type, so they report whatever a subclass returns.
            return getVAElementType() == VAElement_Type.COORD_SYS;
        }

        public bool isPosVector() {
            return getVAElementType() == VAElement_Type.POSITIONVECTOR;
        }

        public bool isFieldVector() {
            return getVAElementType() == VAElement_Type.FIELDVECTOR;
        }

        public bool isSpaceCurve() {
            return getVAElementType() == VAElement_Type.SPACECURVE;
        }

        public bool isScalarField() {
            return getVAElementType() == VAElement_Type.SCALARFIELD;
        }

        public bool isVectorField() {
            return getVAElementType() == VAElement_Type.VECTORFIELD;
        }

        public bool isSurface() {
            return getVAElementType() == VAElement_Type.SURFACE;
        }

        public bool isVolume() {
            return getVAElementType() == VAElement_Type.VOLUME;
        }

        public bool isEmpty() {
            // This is true only while getVAElementType returns the base default.
            return getVAElementType() == VAElement_Type.VAELEMENT_BASECLASS;
        }

        // überschreibbar
        public virtual VAElement_Type getVAElementType() {
            // Subclasses return their own tag here. writeVAElement writes this value, so it must
            // match the case in readVAElement that rebuilds that subclass.
            return VAElement_Type.VAELEMENT_BASECLASS;
        }
    }
}
