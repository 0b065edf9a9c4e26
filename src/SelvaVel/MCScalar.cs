using System;
using System.Numerics;
using BinaryWriter = System.IO.BinaryWriter;
using BinaryReader = System.IO.BinaryReader;

namespace SelvaVel
{
    /// <summary>
    ///  Scalar object with functions for
    /// </summary>
    public class MCScalar : IEquatable<MCScalar>
    {
        /// <summary>
        /// Scalar value range definitions
        /// </summary>
        public enum MCScalarValueType
        {
            REAL = 1,
            COMPLEX = 2
        }

        /// <summary>
        /// Scalar data type definitions
        /// </summary>
        public enum MCScalarType
        {
            CONSTANT = 1,
            VARIABLE = 2,
            INTERMEDIATE = 3,
            DRAFT = 4,
            RAW_NUMBER = 5          // number value within an expression
        }

        /// <summary>
        ///  feasible complex format for scalars
        /// </summary>
        public enum MCScalarComplexFormat
        {
            CARTESIAN = 1,  // a + b*i
            POLAR = 2,      // c*exp(phi*i)
            DEFAULT = CARTESIAN
        }

        /// <summary>
        /// error definitions for scalar-functions
        /// </summary>
        public enum MCScalarError
        {
            NOERROR = 0,
            ERROR_SIMPLIFIED_TYPE = 1
        }

        /// <summary>
        /// to save an scalar in file
        /// </summary>
        public enum MCScalarFid
        {
            FID_NAME = 1,
            FID_D_VALUE = 2,
            FID_Z_VALUE = 3,
            FID_VALUETYPE = 4,
            FID_SCALARTYPE = 5,
            FID_STR_VALUE = 6,
            FID_SUBSTITUTE = 7,
            FID_END = 999
        }

        public string name;         // Variablenname: z.B. "a", "b", ...
        
        // Inhalt
        public double d_value;      // Zahlenwert
        public Complex z_value;     // komplexer Wert
        public string str_value;    // symbolischer String Wert
        public MCScalar.MCScalarValueType valueType;            // numerischer Wert/string-value
        public MCScalar.MCScalarType scalarType;                // Charakter des scalars: Konstante/Variable/Zwischenergebnis
        public bool substituteFlag;                             // Flag zur Anzeige, ob in einem Ausdruck der narle oder der String Display erfolgen soll

        // Constantes
        private const int Const_MaxRecursiveLoopsForEuklidsGGT = 200;
        private const int Const_MaxIterativeLoopsForEuklidsGGT = 200;

        /// <summary>
        /// default constructor for a new empty scalar: name="", strValue="", d_value=0
        /// </summary>
	    public MCScalar()
	    {
            name = string.Empty;
            d_value = 0;
            z_value = Complex.Zero;
            str_value = string.Empty;
            valueType = MCScalarValueType.REAL;
            scalarType = MCScalarType.INTERMEDIATE;
            substituteFlag = false;
        }

        /// <summary>
        /// constructor to make a scalar with a name, type and value type
        /// </summary>
        /// <param name="n"></param>
        /// <param name="t"></param>
        /// <param name="p"></param>
	    public MCScalar( string n, MCScalar.MCScalarType t = MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType p = MCScalarValueType.REAL )
	    {
            name = n;
            d_value = 0;
            z_value = Complex.Zero;
            str_value = string.Empty;
            valueType = p;
            scalarType = t;
            substituteFlag = false;
        }

        /// <summary>
        /// constructor to make a scalar with value
        /// </summary>
        /// <param name="v"></param>
	    public MCScalar( double v )
	    {
            name = string.Empty;
            d_value = v;
            z_value = Complex.Zero;
            str_value = string.Empty;
            valueType = MCScalarValueType.REAL;
            scalarType = MCScalarType.INTERMEDIATE;
            substituteFlag = false;
        }
        
        /// <summary>
        /// constructor to make a scalar with value
        /// </summary>
        /// <param name="z"></param>
        public MCScalar( Complex z )
        {
            name = string.Empty;
            d_value = 0.0;
            z_value = z;
            str_value = string.Empty;
            valueType = MCScalarValueType.COMPLEX;
            scalarType = MCScalarType.INTERMEDIATE;
            substituteFlag = false;
        }

        /// <summary>
        /// constructor to make a scalar with name and value
        /// </summary>
        /// <param name="n"></param>
        /// <param name="v"></param>
        /// <param name="t"></param>
	    public MCScalar( string n, double v, MCScalar.MCScalarType t = MCScalar.MCScalarType.INTERMEDIATE )
	    {
            name = n;
            d_value = v;
            z_value = Complex.Zero;
            str_value=string.Empty;
            valueType = MCScalarValueType.REAL;
            scalarType = t;
            substituteFlag = false;
        }

        /// <summary>
        /// constructor to make a scalar with name and value
        /// </summary>
        /// <param name="n"></param>
        /// <param name="z"></param>
        /// <param name="t"></param>
        public MCScalar( string n, Complex z, MCScalar.MCScalarType t = MCScalar.MCScalarType.INTERMEDIATE )
        {
            name = n;
            d_value = 0.0;
            z_value = z;
            str_value = string.Empty;
            valueType = MCScalarValueType.COMPLEX;
            scalarType = t;
            substituteFlag = false;
        }

        /// <summary>
        /// constructor make the scalar be a copy of another scalar
        /// </summary>
        /// <param name="sc"></param>
        public MCScalar( MCScalar sc)
        {
            // All fields come from sc. A null sc throws NullReferenceException.
            sc.copyTo(this);
        }

        /// <summary>
        /// constructor make the scalar be a copy of another scalar, with own name
        /// </summary>
        /// <param name="n"></param>
        /// <param name="sc"></param>
        public MCScalar( string n, MCScalar sc )
        {
            sc.copyTo( this );
            name = n;
        }

        /// <summary>
        ///  constructor make the scalar with name and string value
        /// </summary>
        /// <param name="n"></param>
        /// <param name="v"></param>
        public MCScalar( string n, string v )
        {
            name = n;
            d_value = 0.0;
            z_value = Complex.Zero;
            str_value = v;
            valueType = MCScalarValueType.REAL;
            scalarType = MCScalarType.INTERMEDIATE;
            substituteFlag = false;
        }

        /// <summary>
        ///  scalar to be copied from this into cp
        /// </summary>
        /// <param name="cp"></param>
        public void copyTo( MCScalar cp )
        {
            cp.name = name;
            cp.d_value = d_value;
            // A Complex is a value type, so building a new one here is the same as assigning
            // z_value directly. The strings are shared references, which is harmless because
            // strings are immutable.
            cp.z_value = new Complex( z_value.Real, z_value.Imaginary );
            cp.str_value = str_value;
            cp.valueType = valueType;
            cp.scalarType = scalarType;
            cp.substituteFlag = substituteFlag;
        }

        /// <summary>
        /// make a hard copy of this-scalar
        /// </summary>
        /// <returns></returns>
        public MCScalar getCopy()
        {
            MCScalar cp = new MCScalar();
            copyTo( cp );
            return cp;
        }

        /// <summary>
        ///  make an own copy of the numbers
        /// </summary>
        /// <param name="a"></param>
        public void getNumericValueFrom(MCScalar a)
        {
            d_value = a.d_value;
            z_value = new Complex( a.z_value.Real, a.z_value.Imaginary );
            valueType = a.valueType;
        }

        /// <summary>
        ///  compares the name for the scalar object
        /// </summary>
        /// <param name="right"></param>
        /// <returns></returns>
        public bool Equals(MCScalar right)
        {
            // Equality here compares names only, not values. string.Compare is culture-sensitive
            // and ordinal differences may compare equal. This class does not override GetHashCode
            // to match.
            return string.Compare(name, right.name) == 0;
        }

        /// <summary>
        /// check whether a and b have the same value, not the same scalar name
        /// firstly check for real numbers, then for complex numbers
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        public bool hasSameValueAs(MCScalar b)
        {
            // A REAL and a COMPLEX scalar never count as equal, even when the complex value has a
            // zero imaginary part. Both comparisons are exact, with no tolerance.
            if( this.isReal() && b.isReal() )
            {
                if( this.d_value == b.d_value )
                    return true;
                else
                    return false;
            }
            else if( this.isComplex() && b.isComplex() )
            {
                if( this.z_value == b.z_value )
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// check for an endless loop: maximum of recursions
        /// </summary>
        /// <param name="mcExpression"></param>
        /// <param name="t"></param>
        /// <returns></returns>
	    public bool checkForEndlessLoop( MCExpression mcExpression, string t )
        {
            bool stopRecursive = false;

            // Drafts and purely numeric scalars are skipped, so false is returned for them.
            if (this.isSymbolic() && !this.isDraft())
            stopRecursive = mcExpression.checkForEndlessLoop( this.str_value, t );

            return stopRecursive;
	    }

        /// <summary>
        /// Ausdruck im str_value ist nicht vollständig ausgewertet oder wurde noch nicht ausgewertet
        /// </summary>
        /// <returns></returns>
	    public bool isSymbolic()
        {
            // Any non-empty str_value makes the scalar symbolic, whatever the numeric fields hold.
            if (this.str_value.Length > 0)
                return true;
            else
                return false;
	    }

        /// <summary>
        /// ist Ausdruck noch im Entwurf
        /// </summary>
        /// <returns></returns>
        public bool isDraft()
        {
            return scalarType == MCScalarType.DRAFT ? true : false;
        }

        /// <summary>
        /// check on UserDefinedScalarType
        /// </summary>
        /// <returns></returns>
        public bool isUserDefined()
        {
            return (scalarType == MCScalarType.CONSTANT || scalarType == MCScalarType.VARIABLE || scalarType == MCScalarType.RAW_NUMBER) ? true : false;
        }
        
        /// <summary>
        /// check on Fixvalue
        /// </summary>
        /// <returns></returns>
        public bool isFixValue()
        {
            // Constants, variables and intermediates are fixed only when substituteFlag is set.
            // Raw numbers are always fixed. Drafts never are.
            return (((scalarType == MCScalarType.CONSTANT || scalarType == MCScalarType.VARIABLE || scalarType == MCScalarType.INTERMEDIATE) && this.substituteFlag) || (scalarType == MCScalarType.RAW_NUMBER)) ? true : false;
        }

        /// <summary>
        /// set UserDefinedScalarType of scalar as variable: e.g. for substitute or trial setting a value
        /// </summary>
        public void setToUsableVariable()
        {
            this.scalarType = MCScalarType.VARIABLE;
            this.substituteFlag = false;
        }

        /// <summary>
        /// Real value check
        /// </summary>
        /// <returns></returns>
        public bool isReal()
        {
            return valueType == MCScalarValueType.REAL ? true : false;
        }

        /// <summary>
        /// Complex value check
        /// </summary>
        /// <returns></returns>
        public bool isComplex()
        {
            return valueType == MCScalarValueType.COMPLEX ? true : false;
        }

        /// <summary>
        ///   check whether the value is 'Ganzzahl' in mathematical sens
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static bool isGanzZahl( double x )
        {
            // NaN is never whole, because NaN == NaN is false. Infinity counts as whole, because
            // Math.Round leaves it unchanged.
            return (x == Math.Round(x)) ? true : false;
        }

        /// <summary>
        /// check whether the value is zero with in given tolerance
        /// </summary>
        /// <param name="mcOpt"></param>
        /// <returns></returns>
        public bool isZero(MCOptions mcOpt)
        {
            // A symbolic scalar counts as zero only when its text is exactly "0". Its numeric
            // fields are not looked at.
            if (this.isSymbolic() )
            {
                return string.Compare( this.str_value, "0") == 0 ? true : false;
            }


            if (valueType == MCScalarValueType.REAL)
            {
                // The boundary is included here (<=), while alterWithTolerance uses < for the same
                // tolerance. A value of exactly the tolerance is therefore zero here but not
                // snapped there.
                return Math.Abs(this.d_value) <= mcOpt.toleranceForSymbolic ? true : false;
            }
            else if (valueType == MCScalarValueType.COMPLEX)
            {
                return ( Math.Abs(this.z_value.Real) <= mcOpt.toleranceForSymbolic && 
                         Math.Abs(this.z_value.Imaginary) <= mcOpt.toleranceForSymbolic ) ? true : false;
            }

            return false;
        }

        /// <summary>
        /// check for infinity value: real or imagine part is infinity
        /// </summary>
        /// <returns></returns>
        public bool isInfinity()
        {
            MCOptions mcOpt = MCOptions.getMainOptionElement();
            if (this.isSymbolic())
            {
                // The symbolic infinity forms are checked first. When none matches, the numeric
                // fields are still checked, even for a symbolic scalar.
                if (
                        (string.Compare(this.str_value, "inf") == 0) ||
                        (string.Compare(this.str_value, "-inf") == 0) ||
                        (string.Compare(this.str_value, MCExpression.mcInf_SysStr) == 0) ||
                        (string.Compare(this.str_value, "-" + MCExpression.mcInf_SysStr) == 0) ||
                        (string.Compare(this.str_value, Double.NegativeInfinity.ToString() ) == 0 ) )
                {
                    return true;
                }
            }

            if (valueType == MCScalarValueType.REAL) 
            {
                return Double.IsInfinity(this.d_value);
            }
            else if (valueType == MCScalarValueType.COMPLEX) 
            {
                return Double.IsInfinity(this.z_value.Real) || Double.IsInfinity(this.z_value.Imaginary);
            }

            return false;
        }

        /// <summary>
        /// check for NaN value
        /// </summary>
        /// <returns></returns>
        public bool isNaN()
        {
            MCOptions mcOpt = MCOptions.getMainOptionElement();
            if (this.isSymbolic())
            {
                // The text is compared against NaN formatted with the current culture, so a stored
                // string only matches under the same culture's formatting.
                if (string.Compare(this.str_value, Double.NaN.ToString()) == 0)
                {
                    return true;
                }
            }

            if (valueType == MCScalarValueType.REAL)
            {
                return Double.IsNaN(this.d_value);
            }
            else if (valueType == MCScalarValueType.COMPLEX)
            {
                return Double.IsNaN(this.z_value.Real) || Double.IsNaN(this.z_value.Imaginary);
            }

            return false;
        }

        /// <summary>
        /// return a string containing the value of the scalar in the desired precision
        /// </summary>
        /// <param name="prec"></param>
        /// <returns></returns>
        public string getStringValue( MCOptions.MCPrecision prec = MCOptions.MCPrecision.HIGH )
        {
            // A stored string takes priority over the numeric value, even at a requested
            // precision.
            if (this.str_value.Length > 0)
            {
                return this.str_value;
            }

            return this.getValueAsReadableString( prec );   // falls kein String Wert vorhanden --> nummerischen Wert gleich serstellen
        }
        
        /// <summary>
        ///  building the value string of the scalar object
        /// </summary>
        /// <param name="prec"></param>
        /// <param name="symbolicFormat"></param>
        /// <returns></returns>
        public string getValueAsReadableString(MCOptions.MCPrecision prec = MCOptions.MCPrecision.HIGH, bool symbolicFormat = false)
        {
            string message = string.Empty;

            if (symbolicFormat)
            {
                // Drafts return str_value even when it is empty.
                if (this.isSymbolic() || this.isDraft())
                {
                    return this.str_value;
                }
            }

            MCOptions mcOpt = MCOptions.getMainOptionElement();

            if (valueType == MCScalarValueType.REAL)
            {
                string strPrecFormat = mcOpt.getPrecisionDisplayFormat(prec);
                IFormatProvider cnt = mcOpt.cultureProvider;
                message =  this.d_value.ToString( strPrecFormat, cnt );
            }
            else if( valueType == MCScalarValueType.COMPLEX )
            {
                string strComplexPrecFormat = mcOpt.getPrecisionDisplayFormatForComplex(prec);
                IFormatProvider cnt = mcOpt.cultureProvider;

                if (mcOpt.mcComplexFormat == MCScalarComplexFormat.CARTESIAN)
                {
                    // Negative imaginary parts are printed with their own minus sign, so "+-"
                    // never appears. Example: 3 - 2i is shown as "3-2*i".
                    if (this.z_value.Imaginary < 0)
                    {
                        message =   this.z_value.Real.ToString(strComplexPrecFormat, cnt) + "-" + 
                                    Math.Abs(this.z_value.Imaginary).ToString(strComplexPrecFormat, cnt) + "*i";
                    }
                    else
                    {
                        message =   this.z_value.Real.ToString(strComplexPrecFormat, cnt) + "+" + 
                                    this.z_value.Imaginary.ToString(strComplexPrecFormat, cnt) + "*i";
                    }
                }
                else
                {
                    // The phase is shown as a multiple of π in (-1, 1]. Example: phase -π/2 is
                    // shown as "exp(-0.5*pi*i)".
                    if (z_value.Phase < 0)
                    {
                        message =   this.z_value.Magnitude.ToString(strComplexPrecFormat, cnt) + "*exp(-" +
                                    Math.Abs(this.z_value.Phase / Math.PI).ToString(strComplexPrecFormat, cnt) + "*pi*i)";
                                            
                    }
                    else
                    {
                        message =   this.z_value.Magnitude.ToString(strComplexPrecFormat, cnt) + "*exp(" +
                                    (this.z_value.Phase / Math.PI).ToString(strComplexPrecFormat, cnt) + "*pi*i)";
                    }
                }
            }

            return message;
        }

        /// <summary>
        /// building the value string of the scalar object:  same as getValueAsReadableString() but this with more readability
        /// </summary>
        /// <param name="prec"></param>
        /// <param name="symbolicFormat"></param>
        /// <returns></returns>
        public string getValueAsStringToShow( MCOptions.MCPrecision prec = MCOptions.MCPrecision.DISPLAY, bool symbolicFormat = false )
        {
            string message = string.Empty;

            if (symbolicFormat)
            {
                if (this.isSymbolic() || this.isDraft())
                {
                    return this.str_value;
                }
            }

            MCOptions mcOpt = MCOptions.getMainOptionElement();

            if (valueType == MCScalarValueType.REAL)
            {
                string strPrecFormat = mcOpt.getPrecisionDisplayFormat(prec);
                IFormatProvider cnt = mcOpt.cultureProvider;
                message = this.d_value.ToString(strPrecFormat, cnt);
            }
            else if (valueType == MCScalarValueType.COMPLEX)
            {
                string strComplexPrecFormat = mcOpt.getPrecisionDisplayFormatForComplex(prec);
                IFormatProvider cnt = mcOpt.cultureProvider;

                if (mcOpt.mcComplexFormat == MCScalarComplexFormat.CARTESIAN)
                {
                    // Same layout as getValueAsReadableString, but with spaces around the
                    // operators and "π i" in place of "*pi*i". The output is meant for display and
                    // is not meant to be parsed back.
                    if( this.z_value.Imaginary < 0 )
                    {
                        message =  this.z_value.Real.ToString(strComplexPrecFormat, cnt) + " - " +
                                Math.Abs(this.z_value.Imaginary).ToString(strComplexPrecFormat, cnt) + "*i";
                    }
                    else
                    {
                        message =  this.z_value.Real.ToString(strComplexPrecFormat, cnt) + " + " +
                                this.z_value.Imaginary.ToString(strComplexPrecFormat, cnt) + "*i" ;
                    }
                }
                else
                {
                    if ( this.z_value.Phase < 0 )
                    {
                        message =   this.z_value.Magnitude.ToString(strComplexPrecFormat, cnt) + " * exp( - " +
                                    Math.Abs(this.z_value.Phase / Math.PI).ToString(strComplexPrecFormat, cnt) + " π i )";
                    }
                    else
                    {
                        message =   this.z_value.Magnitude.ToString(strComplexPrecFormat, cnt) + " * exp( " +
                                    (this.z_value.Phase / Math.PI).ToString(strComplexPrecFormat, cnt) + " π i )";
                    }
                }
                
            }

            return message;
        }

        /// <summary>
        ///  if value near Ganzzahl, than set to "ganze Zahl"
        /// </summary>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public MCScalar alterGanzzahlWithTolerance( double tolerance )
        {
            // User-defined scalars (constant, variable, raw number) are never snapped. The object
            // is returned as is, with no copy made.
            if ( this.isUserDefined() )
            {
                return this;
            }


            if (this.isReal())
            {
                // Math.Round uses banker's rounding for values ending in .5. That only matters
                // when tolerance > 0.5.
                if ( Math.Abs(this.d_value - Math.Round(this.d_value)) < tolerance )
                    this.d_value = Math.Round(this.d_value);
            }
            else if (this.isComplex())
            {
                double re = this.z_value.Real;
                double im = this.z_value.Imaginary;
                bool changed = false;

                if (Math.Abs(re - Math.Round(re)) < tolerance)
                {
                    re = Math.Round(re);
                    changed = true;
                }

                if (Math.Abs(im - Math.Round(im)) < tolerance)
                {
                    im = Math.Round(im);
                    changed = true;
                }

                // When the imaginary part ends at exactly zero, the value is turned into a REAL
                // scalar. getNumericValueFrom copies only the numbers and the value type, so name,
                // str_value and scalarType stay as they are.
                if (im == 0.0)
                {
                    this.getNumericValueFrom(new MCScalar(re));
                }
                else if (changed)
                {
                    // z_value is rebuilt only when a part was rounded. This leaves untouched
                    // values bit-identical.
                    this.z_value = re + im * Complex.ImaginaryOne;
                }
            }

            return this;
        }

        /// <summary>
        /// if tô small values are set, they are set to zero, with toleranceForSymbolic, if nearby 1 --> set to 1, if nearby -1 --> set to -1
        /// </summary>
        /// <param name="mcOpt"></param>
        /// <returns></returns>
        public MCScalar alterWithTolerance(MCOptions mcOpt)
        {
            // User-defined scalars keep their exact value. Only intermediate and draft values get
            // tolerance snapping.
            if (this.isUserDefined())
            {
                return this;
            }

            if (valueType == MCScalarValueType.REAL)
            {
                // Snapping is tried in this order: zero first, then +1 for positive values, then
                // -1 for negative values. At most one of them applies. Example: with tolerance
                // 1e-10, 0.99999999999 becomes 1.0.
                if (Math.Abs(this.d_value) < mcOpt.toleranceForSymbolic)
                {
                    this.d_value = 0;
                }
                else if ((this.d_value > 0) && (Math.Abs(this.d_value - 1.0) < mcOpt.toleranceForSymbolic))
                {
                    this.d_value = 1.0;
                }
                else if ((this.d_value < 0) && (Math.Abs(this.d_value + 1.0) < mcOpt.toleranceForSymbolic))
                {
                    this.d_value = -1.0;
                }
            }
            else if (valueType == MCScalarValueType.COMPLEX)
            {
                double re = this.z_value.Real;
                double im = this.z_value.Imaginary;
                bool changed = false;

                if (Math.Abs(re) < mcOpt.toleranceForSymbolic)
                {
                    re = 0;
                    changed = true;
                }
                else if ((re > 0) && (Math.Abs(re - 1.0) < mcOpt.toleranceForSymbolic))
                {
                    re = 1.0;
                    changed = true;
                }
                else if ((re < 0) && (Math.Abs(re + 1.0) < mcOpt.toleranceForSymbolic))
                {
                    re = -1.0;
                    changed = true;
                }

                if (Math.Abs(im) < mcOpt.toleranceForSymbolic)
                {
                    im = 0;
                    changed = true;
                }
                else if ((im > 0) && (Math.Abs(im - 1.0) < mcOpt.toleranceForSymbolic))
                {
                    im = 1.0;
                    changed = true;
                }
                else if ((im < 0) && (Math.Abs(im + 1.0) < mcOpt.toleranceForSymbolic))
                {
                    im = -1.0;
                    changed = true;
                }

                // As in alterGanzzahlWithTolerance, a zero imaginary part drops the value to REAL.
                // Only the numeric fields change.
                if (im == 0.0)
                {
                    this.getNumericValueFrom(new MCScalar(re));
                }
                else if (changed)
                {
                    this.z_value = re + im * Complex.ImaginaryOne;
                }
            }
 
            return this;
        }

        /// <summary>
        /// exchange a symbolic value (including symbol) by another 
        /// </summary>
        /// <param name="oldSymbol"></param>
        /// <param name="newSymbol"></param>
        /// <returns></returns>
        public int exchangeSymbolFromTo( string oldSymbol, string newSymbol )
        {
            int countChanges = 0;
            if (this.str_value.Length > 0)
            {
                // The string is changed in place through ref. The return value is the number of
                // replacements.
                countChanges += MCExpression.exchangeSymbols(ref this.str_value, oldSymbol, newSymbol);
            }

            return countChanges;
        }

        /// <summary>
        ///  sophisticated check for update scalar for numeric interpretation and
        ///  for symbolic simplification
        /// </summary>
        /// <param name="mcExpressionEval"></param>
        /// <param name="infoStr"></param>
        /// <returns></returns>
        public int valueUpdate(MCExpressionEval mcExpressionEval, string infoStr = "")
        {
            int foundChanges = 0;


            // Plain numbers and drafts need no evaluation, so 0 changes are reported for them.
            if (!this.isSymbolic() || this.isDraft())
            {
                return foundChanges;
            }

            MCFct mcFct = new MCFct( "scValueUpdateFct", this.getStringValue( MCOptions.MCPrecision.HIGH ) );
            // The scalar's own string is evaluated as a temporary function. Only a scalar result
            // is accepted here.
            MCSymTab mcSymTab = mcExpressionEval.eval(mcFct, 0);

            switch (mcSymTab.id)
            {
                case MCSymTab.MCExprId.MCScalar:
                    // A change is counted for any non-zero difference, with no tolerance. The
                    // numeric result is copied either way, while str_value is kept.
                    if ( MCScalar.abs(this-mcSymTab.mcScalar) > 0 )
                    {
                        foundChanges++;
                    }
                    this.getNumericValueFrom( mcSymTab.mcScalar );
                    break;

                case MCSymTab.MCExprId.MCMatrix:
                default:
                    // A matrix or any other result kind is an error for a scalar update. The
                    // message carries infoStr and a shortened copy of the expression for
                    // diagnosis.
                    throw new Exception("Unerwartetes Ergebnis im skalaren valueUpdate!: id=(" + mcSymTab.id.ToString() + ")\r\n" +
                                                            "[" + infoStr + "]\r\n\n" +
                                                            "[" + MCExpression.limitedOnEPSL( mcFct.fctStr, 64) + "]");
            }

            return foundChanges;
        }

        /// <summary>
        ///  write to file
        /// </summary>
        /// <param name="binWriter"></param>
        public void writeToFile( BinaryWriter binWriter )
        {
            {
                // Name
                binWriter.Write( (int) MCScalarFid.FID_NAME );
                binWriter.Write( this.name );

                // Wert
                binWriter.Write( (int) MCScalarFid.FID_D_VALUE );
                binWriter.Write( this.d_value );

                binWriter.Write( (int) MCScalarFid.FID_Z_VALUE );
                binWriter.Write( this.z_value.Real );
                binWriter.Write( this.z_value.Imaginary );

                binWriter.Write( (int) MCScalarFid.FID_STR_VALUE );
                binWriter.Write( this.str_value );

                binWriter.Write( (int)MCScalarFid.FID_VALUETYPE );
                binWriter.Write( (int)this.valueType );

                binWriter.Write( (int)MCScalarFid.FID_SCALARTYPE );
                binWriter.Write( (int)this.scalarType );

                binWriter.Write( (int)MCScalarFid.FID_SUBSTITUTE );
                binWriter.Write( (bool)this.substituteFlag );

                binWriter.Write( (int)MCScalarFid.FID_END );
            }
        }

        /// <summary>
        /// read from file
        /// </summary>
        /// <param name="binReader"></param>
        /// <returns></returns>
        public bool readFromFile( BinaryReader binReader )
        {
            // Fields are read in whatever order they appear, until FID_END. Fields that are not
            // present keep their current values. The FID_END case inside the switch can never be
            // reached, because the loop condition stops first.
            for (MCScalarFid fid = (MCScalarFid)binReader.ReadInt32(); fid != MCScalarFid.FID_END; fid = (MCScalarFid)binReader.ReadInt32())
            {
                switch (fid)
                {
                    case MCScalarFid.FID_END:
                        break;

                    case MCScalarFid.FID_NAME:
                        this.name = binReader.ReadString();
                        break;

                    case MCScalarFid.FID_D_VALUE:
                        this.d_value = binReader.ReadDouble();
                        break;

                    case MCScalarFid.FID_Z_VALUE:
                        // C# evaluates arguments left to right, so the real part is read before
                        // the imaginary part, matching the write order.
                        this.z_value = new Complex( binReader.ReadDouble(), binReader.ReadDouble() );
                        break;

                    case MCScalarFid.FID_STR_VALUE:
                        this.str_value = binReader.ReadString();
                        break;

                    case MCScalarFid.FID_VALUETYPE:
                        this.valueType = (MCScalarValueType) binReader.ReadInt32();
                        break;

                    case MCScalarFid.FID_SCALARTYPE:
                        this.scalarType = (MCScalarType)binReader.ReadInt32();
                        break;

                    case MCScalarFid.FID_SUBSTITUTE:
                        this.substituteFlag = binReader.ReadBoolean();
                        break;

                    default:
                        // An unknown field id stops reading and returns false. Because field
                        // lengths are not stored, the reader cannot skip over an unknown field, so
                        // the stream position is then left inside this scalar's data.
                        return false;

                }
            }

            return true;
        }

        /// <summary>
        /// makes the ggT (greatest common divisor) with Euklids method
        /// </summary>
        /// <param name="u"></param>
        /// <param name="v"></param>
        /// <param name="resultGGT"></param>
        /// <returns></returns>
        //  Euklids ggT von u und v auf double
        //  Achtung: Nutzung int möglich, aber Problem INT_MIN wird nicht behandelt! 
        public static bool ggt_Sedgewick(double u, double v, out int resultGGT)
        {
            bool ok = true;
            int t, cnt = 0;

            resultGGT = 1;

            // The range check must come before the int casts below, because a double outside the
            // int range cannot be converted to a usable int.
            if (u > Int32.MaxValue || u < Int32.MinValue || v > Int32.MaxValue || v < Int32.MinValue)
            {
                return !ok;
            }

            // Zero and non-integer inputs are rejected, and resultGGT keeps the neutral value 1.
            if (!isGanzZahl(u) || !isGanzZahl(v) || u == 0 || v == 0)
            {
                return !ok;
            }

            // The range check above still lets in u = Int32.MinValue. Math.Abs on that value
            // throws OverflowException, as the comment above warns.
            int ma = Math.Abs((int)u);
            int mb = Math.Abs((int)v);
            // This is subtraction-based Euclid: the larger value keeps losing the smaller one
            // until it reaches 0, and the loop then leaves the GCD in mb. Example: (12, 8) → 4,8 →
            // swap → 4,4 → 0 gives 4. Large ratios need many steps, so the loop cap can end the
            // run with failure even for valid input such as (1000, 1).
            while (ma > 0)
            {
                if (++cnt > Const_MaxIterativeLoopsForEuklidsGGT)
                {
                    return !ok;
                }

                if (ma < mb)
                {
                    t = ma;
                    ma = mb;
                    mb = t;
                }
                ma -= mb;
            }

            resultGGT = mb;
            return ok;
        }

        /// <summary>
        ///  makes the ggT (greatest common divisor) with Euklids method
        ///  very close to the code snippet from cormen.
        /// </summary>
        /// <param name="u"></param>
        /// <param name="v"></param>
        /// <param name="resultGGT"></param>
        /// <returns></returns>
        //  Euklids ggT von u und v auf double
        //  Achtung: Nutzung int möglich, aber Problem INT_MIN wird nicht behandelt! 
        //
        public static bool ggt_Cormen( double u, double v, out int resultGGT)
        {
            bool ok = true;

            resultGGT = 1;

            //As in scilab implementation: 24.02.2023
            if (u > Int32.MaxValue || u < Int32.MinValue || v > Int32.MaxValue || v < Int32.MinValue)
            {
                return !ok;
            }

            if ( !isGanzZahl(u) || !isGanzZahl(v) || u == 0 || v == 0 )
            {
                return !ok;
            }

            // euklidsGGT returns -1 when the recursion limit is hit. That value is turned into
            // failure with resultGGT reset to 1.
            resultGGT = euklidsGGT(Math.Abs((int) u), Math.Abs((int) v), 0 );
            if ( resultGGT == -1 )
            {
                resultGGT = 1;
                return !ok;
            }

            return ok;
        }

        /// <summary>
        /// helper for Cormens code
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        private static int euklidsGGT( int a, int b, int level = 0)
        {
            // The recursion depth is capped at Const_MaxRecursiveLoopsForEuklidsGGT, and -1 is the
            // signal for reaching the cap. A real GCD of positive inputs is never negative, so -1
            // cannot be confused with a result.
            if ( level >= Const_MaxRecursiveLoopsForEuklidsGGT )
            {
                return -1;
            }

            if ( b != 0)
            {
                return euklidsGGT(b, a % b, level + 1);
            }

            return a;
        }

        /// <summary>
        /// double variant of Sedgewick
        /// </summary>
        /// <param name="u"></param>
        /// <param name="v"></param>
        /// <param name="resultGGT"></param>
        /// <returns></returns>
        public static bool ggt_EuklidIterativ(double u, double v, out int resultGGT)
        {
            bool ok = true;
            int cnt = 0;

            resultGGT = 1;

            if (u > Int32.MaxValue || u < Int32.MinValue || v > Int32.MaxValue || v < Int32.MinValue)
            {
                return !ok;
            }

            if (!isGanzZahl(u) || !isGanzZahl(v) || u == 0 || v == 0)
            {
                return !ok;
            }

            int ma = Math.Abs((int)u);
            int mb = Math.Abs((int)v);

            // Remainder-based Euclid. Example: (12, 8): r = 4 → (8, 4): r = 0, so the result is 4.
            // When v divides u, the first step already finishes.
            while ((cnt++ < Const_MaxIterativeLoopsForEuklidsGGT))
            {
                int mr = ma % mb;
                ma = mb;
                mb = mr;
                if (mb == 0)
                {
                    resultGGT = ma;
                    return ok;
                }

            }

            return !ok;
        }

        /// <summary>
        ///  double variant from Sedgewick
        /// </summary>
        /// <param name="u"></param>
        /// <param name="v"></param>
        /// <param name="resultGGT"></param>
        /// <returns></returns>
        public static bool ggt_EuklidIterativDoubled(double u, double v, out double resultGGT)
        {
            resultGGT = 1.0;
            int cnt = 0;
            bool ok = true;

            MCOptions mcOpt = MCOptions.getMainOptionElement();
            // When the option is off, the method always reports failure and resultGGT stays 1.0.
            if(!mcOpt.ggT_isActive)
            {
                return !ok;
            }

            double factor = 1;

            double ma = Math.Abs(u);
            double mb = Math.Abs(v);
            
            //as in scilab-implementation 
            if (ma == 0 || mb == 0)
            {
                return !ok;
            }

            // hoffentlich nicht ganz so haüfig...
            if (ma == mb)
            {
                resultGGT = ma;
                return ok;
            }

            //Steurerung auf Ganzzahlbereich etwas kompliziert, weil Gleitkomma-Rundungsungenauigkeit auftreten kann!!!
            double mmax = Math.Max(ma, mb);
            if (mmax > Int32.MaxValue)
            {
                // For values above Int32.MaxValue the numbers are scaled down by the next power of
                // ten so they fit into int. Example: mmax = 5e10 gives 5e10 / 2147483647 ≈ 23.3,
                // log10 ≈ 1.37, ceiling 2, so the factor is 100. The GCD found on the scaled
                // values is multiplied back by this factor.
                factor = Math.Round(Math.Pow(10.0, Math.Ceiling(Math.Log10(mmax / Int32.MaxValue))));
                ma /= factor;
                mb /= factor;
            }
            else if ( !MCScalar.isGanzZahl( ma ) || !MCScalar.isGanzZahl( mb ) )
            {
                //minimale Skalierung, d.h. min-Wert im Bereich [1.0,10.0)
                double mmin = Math.Min(ma, mb);
                // minDigits is at most -1, so the first tried factor is at least 10. Example: mmin
                // = 0.25 gives floor(log10) = -1 and a first factor of 10; mmin = 0.003 gives -3
                // and a first factor of 1000.
                int minDigits = Math.Min(-1, (int)Math.Floor(Math.Log10(mmin)));

                // u and v are reused here to hold the unscaled absolute values, so every try
                // scales the same base values and not the result of the previous try.
                u = ma;
                v = mb;

                for (int i=0; i < mcOpt.ggT_maxShiftOfDigits; i++)
                {
                    // Math.Round keeps the power of ten an exact whole number. Each further loop
                    // step multiplies by one more decimal digit, up to ggT_maxShiftOfDigits tries.
                    factor = Math.Round(Math.Pow(10.0, i - minDigits));    // keep in mind off rounding precision!!!
                    ma = u * factor;
                    mb = v * factor;
                    if (MCScalar.isGanzZahl(ma) && MCScalar.isGanzZahl(mb))
                    {
                        factor = 1 / factor;
                        // Dividing by the scale-up factor turns the integer GCD back into the
                        // original decimal range. Example: 1.5 and 0.25 are scaled by 100 to 150
                        // and 25, whose GCD is 25, and 25 * 0.01 gives 0.25.
                        break;
                    }
                }
            }

            //Fall: Zahlen bleibt außerhalb Ganzzahlbereich, Zerlegung/Kombination von ganzezahlige Aufteilung wäre komplizierter!
            if( ma > Int32.MaxValue || mb > Int32.MaxValue )
            {
                return !ok;
            }

            if (!MCScalar.isGanzZahl(ma) || !MCScalar.isGanzZahl(mb))
            {
                return !ok;
            }

            int u_int = (int)ma;
            int v_int = (int)mb;

            // Every remainder step is counted, so a result that is not found within
            // Const_MaxIterativeLoopsForEuklidsGGT steps ends in failure.
            while ((cnt++ < Const_MaxIterativeLoopsForEuklidsGGT))
            {
                int mr = u_int % v_int;
                u_int = v_int;
                v_int = mr;
                if (v_int == 0)
                {
                    resultGGT = u_int * factor;
                    return ok;
                }
            }

            return !ok;
        }

        /// <summary>
        ///  Power of scalar a to scalar b
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static MCScalar pow(MCScalar a, MCScalar b)
        {
            MCScalar c = null;

            if ( a.valueType == MCScalarValueType.REAL && b.valueType == MCScalarValueType.REAL)
            {
                // A negative real base with a fractional exponent has no real result, so the
                // complex power is used and the result becomes COMPLEX. Example: (-8)^(1/3) yields
                // the principal complex root, not -2.
                if (a.d_value < 0 && !isGanzZahl(b.d_value))
                {
                    c = new MCScalar( Complex.Pow(a.d_value, b.d_value) );
                }
                else {
                    // This branch keeps the result REAL. It covers non-negative bases and
                    // whole-number exponents, for example (-2)^3 = -8.
                    c = new MCScalar( Math.Pow( a.d_value, b.d_value ) );
                }
            }
            else if ( a.valueType == MCScalarValueType.COMPLEX && b.valueType == MCScalarValueType.REAL )
            {
                c = new MCScalar(Complex.Pow( a.z_value, b.d_value ));
            }
            else if ( a.valueType == MCScalarValueType.REAL && b.valueType == MCScalarValueType.COMPLEX)
            {
                c = new MCScalar(Complex.Pow( a.d_value, b.z_value ));
            }
            else
            {
                c = new MCScalar( Complex.Pow( a.z_value, b.z_value ) );
            }

            return c;
        }

        /// <summary>
        /// operator multiply
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static MCScalar operator *(MCScalar a, MCScalar b)
	    {
            MCScalar c = null;
	
            // Each arithmetic operator returns a new INTERMEDIATE scalar with no name and no
            // str_value. When a valueType is outside REAL and COMPLEX, null is returned.
            if(a.valueType == MCScalarValueType.REAL && b.valueType == MCScalarValueType.REAL)
		    {
                c = new MCScalar( a.d_value * b.d_value );
		    }
            else if(a.valueType == MCScalarValueType.COMPLEX && b.valueType == MCScalarValueType.REAL)
		    {
                c = new MCScalar( a.z_value * b.d_value);
            }
            else if(a.valueType == MCScalarValueType.REAL && b.valueType == MCScalarValueType.COMPLEX)
		    {
                c = new MCScalar( a.d_value * b.z_value);
            }
            else if(a.valueType == MCScalarValueType.COMPLEX && b.valueType == MCScalarValueType.COMPLEX)
		    {
                c = new MCScalar( a.z_value * b.z_value );
            }

            return c;
        }

        /// <summary>
        /// operator divide
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static MCScalar operator /(MCScalar a, MCScalar b)
        {
            MCScalar c = null;

            if (a.valueType == MCScalarValueType.REAL && b.valueType == MCScalarValueType.REAL)
            {
                c = new MCScalar(a.d_value / b.d_value);
            }
            else if (a.valueType == MCScalarValueType.COMPLEX && b.valueType == MCScalarValueType.REAL)
            {
                c = new MCScalar(a.z_value / b.d_value);
            }
            else if (a.valueType == MCScalarValueType.REAL && b.valueType == MCScalarValueType.COMPLEX)
            {
                c = new MCScalar(a.d_value / b.z_value);
            }
            else if (a.valueType == MCScalarValueType.COMPLEX && b.valueType == MCScalarValueType.COMPLEX)
            {
                c = new MCScalar(a.z_value / b.z_value);
            }

            return c;
        }
        
        /// <summary>
        /// operator plus
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static MCScalar operator +(MCScalar a, MCScalar b)
        {
            MCScalar c = null;

            if (a.valueType == MCScalarValueType.REAL && b.valueType == MCScalarValueType.REAL)
            {
                c = new MCScalar(a.d_value + b.d_value);
            }
            else if (a.valueType == MCScalarValueType.COMPLEX && b.valueType == MCScalarValueType.REAL)
            {
                c = new MCScalar(a.z_value + b.d_value);
            }
            else if (a.valueType == MCScalarValueType.REAL && b.valueType == MCScalarValueType.COMPLEX)
            {
                c = new MCScalar(a.d_value + b.z_value);
            }
            else if (a.valueType == MCScalarValueType.COMPLEX && b.valueType == MCScalarValueType.COMPLEX)
            {
                c = new MCScalar(a.z_value + b.z_value);
            }

            return c;
        }
        
        /// <summary>
        /// operator minus
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static MCScalar operator -(MCScalar a, MCScalar b)
        {
            MCScalar c = null;

            if (a.valueType == MCScalarValueType.REAL && b.valueType == MCScalarValueType.REAL)
            {
                c = new MCScalar(a.d_value - b.d_value);
            }
            else if (a.valueType == MCScalarValueType.COMPLEX && b.valueType == MCScalarValueType.REAL)
            {
                c = new MCScalar(a.z_value - b.d_value);
            }
            else if (a.valueType == MCScalarValueType.REAL && b.valueType == MCScalarValueType.COMPLEX)
            {
                c = new MCScalar(a.d_value - b.z_value);
            }
            else if (a.valueType == MCScalarValueType.COMPLEX && b.valueType == MCScalarValueType.COMPLEX)
            {
                c = new MCScalar(a.z_value - b.z_value);
            }

            return c;
        }

        /// <summary>
        /// operator unaray minus
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static MCScalar operator -(MCScalar a)
        {
            MCScalar b = null;

            if (a.valueType == MCScalarValueType.REAL)
            {
                b = new MCScalar( -a.d_value );
            }
            else if ( a.valueType == MCScalarValueType.COMPLEX )
            {
                b = new MCScalar( -a.z_value );
            }

            return b;
        }

        /// <summary>
        /// abs(a)  
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static double abs(MCScalar a)
        {
            if (a.valueType == MCScalarValueType.REAL)
            {
                return Math.Abs(a.d_value);
            }
            else if( a.valueType == MCScalarValueType.COMPLEX )
            {
                return Complex.Abs(a.z_value);
            }

            // Only reached for a valueType outside REAL and COMPLEX, for example one cast from
            // file data.
            return 0;
        }

        /// <summary>
        /// angle arg(a)
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static double arg(MCScalar a)
        {
            if (a.valueType == MCScalarValueType.REAL)
	        {
                // A real zero has argument 0, and negative reals have π.
                return a.d_value >= 0 ? 0 : Math.PI;
	        }
	        else if( a.valueType == MCScalarValueType.COMPLEX )
	        {
                return a.z_value.Phase;
	        }

            return 0;
        }

        /// <summary>
        /// Re(a)
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
	    public static double Re( MCScalar a)
	    {
            if(a.valueType == MCScalarValueType.REAL)
            {
                return a.d_value;
            }
            else if(a.valueType == MCScalarValueType.COMPLEX )
            {
                return a.z_value.Real;
            }

            return 0;
        }
	    
        /// <summary>
        /// Im(a)
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static double Im( MCScalar a )
	    {
            if (a.valueType == MCScalarValueType.REAL)
            {
                return 0;
            }
            else if (a.valueType == MCScalarValueType.COMPLEX)
            {
                return a.z_value.Imaginary;
            }

            return 0;
        }

        /// <summary>
        ///  conjugate(a)
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static MCScalar conjugate( MCScalar a )
        {
            MCScalar b = null;

            if (a.valueType == MCScalarValueType.REAL)
            {
                b= new MCScalar( a.d_value );
            }
            else if (a.valueType == MCScalarValueType.COMPLEX)
            {
                b = new MCScalar( Complex.Conjugate( a.z_value ) );
            }

            return b;
        }

        /// <summary>
        /// simplify without try to solve an equation
        /// </summary>
        /// <param name="mcExpressionSimplify"></param>
        /// <param name="a"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public static MCScalarError simplifyScalar(MCExpressionSimplify mcExpressionSimplify, MCScalar a, int level = 0)
        {
            MCScalarError errorCode = MCScalarError.NOERROR;

            // The name is saved because copyTo below overwrites every field of a, including name.
            string nameOrg = a.name;

            // simplified list - with any changes - can be read by simplified_str pointer
            MCSymTab symRes = mcExpressionSimplify.simplify(MCExpression.prepareForProcessing( a.getStringValue() ), level + 1);
            if (symRes.isScalar())
            {
                symRes.mcScalar.copyTo(a);
                // The simplified text replaces whatever str_value the copy brought along.
                a.str_value = symRes.simplified_Str;
                a.name = nameOrg;
            }
            else {
                // When the result is not a scalar, a is left unchanged.
                errorCode = MCScalarError.ERROR_SIMPLIFIED_TYPE;
            }

            return errorCode;
        }
    }
}
