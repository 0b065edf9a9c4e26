/*
 * Holds the settings of one plotted equation: the interval and step size around a start point x0,
 * a method type, a list of method entries, an optional symbolic solution and extra functions. Copy
 * constructors derive one plottable instance per method type or per extra function from a base
 * definition, and copyTo deep-copies all lists. writeToFile and readFromFile store the fields as
 * tagged binary records ended by an end tag. prepareSinglePlot computes data only for the SYMBOLIC
 * type; it evaluates the solution at x0 and at whole steps of h to each side and fills dataPt, one
 * row per point. Numeric method types are refused with an error here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using SelvaVel;

namespace MVDgl
    {
    public class MVDglGew : MVSinglePlot
        {
        // prinzipiell nicht geändert werden soll n, da alle abgeleiteten Klassen auf problemlose Abwärtskompatibilität achten sollen/müssen.
        private int _nth_order;
        /// <summary>
        /// For an instance that isDglSysGew reports as a system, the getter returns the sum of its
        /// sub-functions' orders and ignores the backing field. The setter always writes the
        /// backing field, so a value set on a system instance is not returned by the getter.
        /// </summary>
        public int nth_order
            {
            get
                {
                // The cast to MVDglSysGew assumes isDglSysGew() is true only for instances of that
                // type. Example: sub-functions of order 1 and 2 give an order of 3.
                if( isDglSysGew() )
                    {
                    int tmpSysOrder = 0;
                    foreach( MVDglSysGew.MVDglSysFct ns in ((MVDglSysGew)this).mvDglSysFctList )
                        {
                        tmpSysOrder += ns.nth_order;
                        }
                    return tmpSysOrder;
                    }
                else
                    return this._nth_order;
                }
            set { this._nth_order = value; }

            }

        /// <summary>
        /// Anzahl der Schritte links und rechts von x0 innerhalb von [min(x0,xmin), max(x0,xmax)] bei Schrittweite h
        /// </summary>
        public int steps
            {
            get
                {
                // Both an empty or reversed interval and a non-positive h give 0 steps, so callers
                // never divide by a zero or negative step count.
                if( this.h <= 0.0 || this.xmin >= this.xmax )
                    return 0;

                // x0 may lie outside [xmin, xmax]; the range is widened to include it. Example: x0
                // = 3, xmin = 0, xmax = 2, h = 0.5 gives the range [0, 3], with 6 steps to the
                // left and 0 to the right.
                double xmae = Math.Min( this.x0, this.xmin );
                double xmao = Math.Max( this.x0, this.xmax );
                double stepsLeft = ( this.x0 - xmae ) / this.h;
                double stepsRight = ( xmao - this.x0 ) / this.h;

                // Guards against NaN inputs, which pass the comparisons above, and against
                // infinite quotients from a tiny h.
                if( double.IsNaN( stepsLeft ) || double.IsInfinity( stepsLeft ) || double.IsNaN( stepsRight ) || double.IsInfinity( stepsRight ) )
                    return 0;

                // The 1e-15 offsets division rounding just below a whole number. Example: (0.3 −
                // 0) / 0.1 evaluates to 2.9999999999999996, which floors to 2 without the offset
                // and to 3 with it. Because the offset is absolute, it covers only shortfalls
                // smaller than 1e-15. Example: x0 = 0, xmin = −1, xmax = 2, h = 0.5 gives 2 + 4 =
                // 6 steps.
                int tmpSteps = (int)Math.Floor( stepsLeft + 1e-15 ) + (int)Math.Floor( stepsRight + 1e-15 );
                if( tmpSteps <= 0 )
                    return 0;

                return tmpSteps;
                }
            }

        /// <summary>
        /// Name of the independent variable. The symbolic evaluation looks up the scalar of this
        /// name, and isVariableInPlot compares against it.
        /// </summary>
        public string variable;
        public double xmin;
        public double xmax;
        public double h;          // Schrittweite
        public double x0;          // Startpunkt

        /// <summary>
        /// Zwingt oder setzt voraus, dass die xmin und xmax Eingaben unter Berücksichtigung von x0 so angepasst werden, 
        /// dass das x-Intervall symmetrisch zu X0 angelegt  wird, meint, |x0 - xmin| = |x0-xmax| 
        /// </summary>
        public bool h_auto = false;

        /// <summary>
        /// Selects the calculation in prepareSinglePlot. Its integer value also sets the groups
        /// tested by isStepByStep and isMultiStep.
        /// </summary>
        public MVDglMethod.MVMethodType mvMethodType;
        /// <summary>
        /// The named constructor sets an empty list, and the derived copy constructors set null.
        /// Readers of this field must handle both cases.
        /// </summary>
        public List<MVDglMethod> mvMethodList;

        /// <summary>
        /// symbolicSolution kann auch als AddFct mit symbolicFctPenLegend verwendet werden
        /// </summary>
        public MCFct symbolicSolution;

        /// <summary>
        /// Liste lokaler Skalare, die mit der symbolicSolution mitschwingen sollen.
        /// </summary>
        public List<MCScalar> mcLocalAddFctScalarList;

        /// <summary>
        /// Verwendung nur für MVMethodType.DIRECTION_FIELD und MUST be ignored
        /// </summary>
        public int nrOfDirFieldX;

        /// <summary>
        /// Verwendung nur für MVMethodType.DIRECTION_FIELD and MUST be ignored
        /// </summary>
        public int nrOfDirFieldY;
        /// <summary>
        /// Limits and defaults for the two direction-field counts above, declared as constants of
        /// this class.
        /// </summary>
        public const int Const_DirField_MinNrOfX = 2;
        public const int Const_DirField_MaxNrOfX = 100;
        public const int Const_DirField_MinNrOfY = 2;
        public const int Const_DirField_MaxNrOfY = 100;
        public const int Const_NrOfDirFieldX = 40;
        public const int Const_NrOfDirFieldY = 30;

        /// <summary>
        /// Extra functions. calcNumericAddFcts writes one dataPt column for each of them in list
        /// order.
        /// </summary>
        public List<MVAddDglFct> mvAddFctList;

        /// <summary>
        /// Sobald der Gedanke für bspw. ...
        /// ... symbolisch gelösten Dgln. = true, ...
        /// ... nicht symbolisch gelösten Dgln = false, ... 
        /// (und falls das mvMethodList.mvDglMethodType.mit isSymbolic() ermittelte mvMethod die einzige Methode ist) 
        /// ...  nicht sofort, sondern erst, nach diversen Bedingungen">vorerst" gecheckt werden soll/muss/kann.
        /// Bei nicht gesetzter Flag muss generiert die übliche/standardmäßige isSymbolic()-Prüfung erfolgen.
        /// Eingeführt wurde der Tmp-FlagWert insbesondere wegen MVAnaDiffGleichungGew und MVAnaSymbolicSolutionCheckerSettingsDlg 
        /// zunächst testweise für MVDglGew, da hier die Frage nach.brauch und der Weg der Generierung interessant sein könnte.
        /// </summary>
        public bool? tmpSolvedFlag = null;

        #region typenSafe-read|cts
        /// <summary>
        /// Chains to the named constructor, so the default instance also starts with empty lists.
        /// </summary>
        public MVDglGew() : this( string.Empty )
            {
            }

        /// <summary>
        /// Starting state of a base definition: type BASE_DEFINITION, no symbolic solution, no
        /// local scalars, and empty method and extra-function lists.
        /// </summary>
        public MVDglGew( string n ) : base( n )
            {
            mvMethodType = MVDglMethod.MVMethodType.BASE_DEFINITION;
            mvMethodList = new List<MVDglMethod>();
            symbolicSolution = null;
            mcLocalAddFctScalarList = null;
            mvAddFctList = new List<MVAddDglFct>();
            h_auto = false;
            tmpSolvedFlag = null;
            }

        /// <summary>
        /// Builds a plottable instance for method type t from a base definition. It copies the
        /// interval fields, takes pen and legend from the original's matching method entry, and
        /// deep-copies the symbolic solution. Later in-place changes to that solution therefore
        /// leave the original untouched.
        /// </summary>
        public MVDglGew( MVDglGew pOrgDgl, MVDglMethod.MVMethodType t ) : base( pOrgDgl.name )
            {
            // The copy constructor ...
            this.nth_order = pOrgDgl.nth_order;
            this.variable = pOrgDgl.variable;
            this.xmin = pOrgDgl.xmin;
            this.xmax = pOrgDgl.xmax;
            this.h = pOrgDgl.h;
            this.x0 = pOrgDgl.x0;

            this.h_auto = pOrgDgl.h_auto;
            this.tmpSolvedFlag = pOrgDgl.tmpSolvedFlag;

            // (2) Protagonist bis Detail:
            this.mvMethodType = t;
            this.mvMethodList = null;
            this.symbolicSolution = pOrgDgl.symbolicSolution?.getCopy();
            this.mcLocalAddFctScalarList = null;

            // Only the first entry of type t is used. A missing entry ends construction with an
            // exception naming the type and the equation.
            MVDglMethod m = pOrgDgl.mvMethodList.Find( x => x.mvMethodType == t );

            if( m == null )
                throw new Exception( "Datenfehler beim Initialisieren und Wiederauffinden der Verfahrens-Daten [" + t.ToString() + "] in der Dgl [" + pOrgDgl.name + "]!" );

            // Copies into the pen and legend objects that the base constructor supplied, instead
            // of sharing the method entry's objects.
            m.mvPen.copyTo( this.mvPen );
            m.mvLegend.copyTo( this.mvLegend );

            // A direction-field instance carries no extra functions. Later code tests mvAddFctList
            // for null because of this.
            if( t == MVDglMethod.MVMethodType.DIRECTION_FIELD )
                {
                this.mvAddFctList = null;
                }
            else
                {
                /// Auch nur unter Berücksichtigung der sichtbaren ScalarFcts 
                this.mvAddFctList = new List<MVAddDglFct>();
                // Only visible numeric user functions are carried over, each as a separate copy.
                // Hidden and non-numeric ones are dropped.
                foreach( MVAddDglFct mvShape in pOrgDgl.mvAddFctList )
                    {
                    if( !mvShape.isNumericUserFct() || !mvShape.visible )
                        continue;
                    this.mvAddFctList.Add( (MVAddDglFct)mvShape.getCopy() );
                    }
                }
            } // ... MVDglGew( MVDglGew pOrgDgl, MVMethodType t )

        /// <summary>
        /// Builds an instance from one extra function, named after it. Only symbolic user functions
        /// and full solutions turn it into a SYMBOLIC instance. For other kinds, the method type
        /// keeps its field default and the symbolic solution stays null.
        /// </summary>
        public MVDglGew( MVDglGew pOrgDgl, MVAddDglFct mvAddFct ) : base( mvAddFct.name )
            {
            // Der Copy-Const, der im Grunde genommen nur für Wechsel via ComboBox von symbolisch bzw. User-symbolisch nach Nummerisch verwendet wird

            // (1) Die Basics ...
            this.nth_order = pOrgDgl.nth_order;
            this.variable = pOrgDgl.variable;
            this.xmin = pOrgDgl.xmin;
            this.xmax = pOrgDgl.xmax;
            this.h = pOrgDgl.h;
            this.x0 = pOrgDgl.x0;

            this.h_auto = pOrgDgl.h_auto;
            this.tmpSolvedFlag = pOrgDgl.tmpSolvedFlag;

            // (2) Protagonist bis Detail:
            if( mvAddFct.isSymbolicUserFct() || mvAddFct.isFullSolution() )
                {
                this.mvMethodType = MVDglMethod.MVMethodType.SYMBOLIC;

                this.mvMethodList = null;

                this.symbolicSolution = mvAddFct?.mcFct?.getCopy();
                // The scalar list is shared with mvAddFct, not copied. An empty list is used when
                // it has none.
                this.mcLocalAddFctScalarList = mvAddFct.mcScalarList ?? new List<MCScalar>();

                mvAddFct?.mvPen?.copyTo( this.mvPen );
                mvAddFct?.mvLegend?.copyTo( this.mvLegend );
                }

            // Set to null for both branches, so this instance has no extra functions of its own.
            this.mvAddFctList = null;
            }

        /// <summary>
        /// Calls copyTo on the source, which overwrites all fields of this instance, including the
        /// base part.
        /// </summary>
        public MVDglGew( MVDglGew cp )
            {
            cp.copyTo( this );
            }

        // Überschriebene, aber i.W. unveränderte Methode
        public override MVSinglePlot getCopy()
            {
            // Returns a full deep copy; copyTo replaces the lists that the default constructor
            // created.
            MVDglGew n = new MVDglGew();
            this.copyTo( n );
            return n;
            }

        /// <summary>
        /// Copies the base part first, then this class's fields. Lists are rebuilt from element
        /// copies, and a null list stays null instead of becoming empty.
        /// </summary>
        public void copyTo( MVDglGew cp )
            {
            base.copyTo( cp );

            // Reads through the getter, so a system instance's summed order lands in the target's
            // backing field.
            cp.nth_order = this.nth_order;
            cp.variable = this.variable;
            cp.xmin = this.xmin;
            cp.xmax = this.xmax;
            cp.h = this.h;
            cp.x0 = this.x0;
            cp.h_auto = this.h_auto;
            cp.tmpSolvedFlag = this.tmpSolvedFlag;

            cp.mvMethodType = this.mvMethodType;
            // Keeping null separate from empty matters, because writeToFile skips null lists and
            // the derived copies use null to mean "not applicable".
            if( this.mvMethodList != null )
                {
                cp.mvMethodList = new List<MVDglMethod>();
                foreach( MVDglMethod ptT in this.mvMethodList )
                    {
                    cp.mvMethodList.Add( ptT.getCopy() );
                    }
                }
            else
                cp.mvMethodList = null;

            cp.symbolicSolution = this.symbolicSolution?.getCopy();

            // Unlike the constructor from an extra function, which shares the list, copyTo gives
            // the copy its own scalar objects.
            if( this.mcLocalAddFctScalarList != null )
                {
                cp.mcLocalAddFctScalarList = new List<MCScalar>();
                foreach( MCScalar kl in this.mcLocalAddFctScalarList )
                    {
                    cp.mcLocalAddFctScalarList.Add( kl.getCopy() );
                    }
                }
            else
                cp.mcLocalAddFctScalarList = null;

            if( this.mvAddFctList != null )
                {
                cp.mvAddFctList = new List<MVAddDglFct>();
                foreach( MVAddDglFct ptA in this.mvAddFctList )
                    {
                    cp.mvAddFctList.Add( (MVAddDglFct)ptA.getCopy() );
                    }
                }
            else
                cp.mvAddFctList = null;
            }
        #endregion typenSafe-read|cts

        #region Hilfsmittel
        /// <summary>
        /// Prüft, ob das Verfahren schrittweise durchlaufen wird
        /// </summary>
        /// <returns></returns>
        public bool isStepByStep()
            {
            // True for enum values from 201 to 299. The bounds are exclusive, so 200 and 300 fall
            // into neither this group nor the multi-step group.
            return ( ( (int)mvMethodType > 200 ) && ( (int)mvMethodType < 300 ) );
            }
        /// <summary>
        /// Prüft, ob das Verfahren multi-steppig durchlaufen wird
        /// </summary>
        /// <returns></returns>
        public bool isMultiStep()
            {
            // True for enum values from 301 to 399. The bounds are exclusive.
            return ( ( (int)mvMethodType > 300 ) && ( (int)mvMethodType < 400 ) );
            }
        /// <summary>
        /// Prüft, Symbolische Dgl.
        /// </summary>
        /// <returns></returns>
        public bool isSymbolic()
            {
            return ( mvMethodType == MVDglMethod.MVMethodType.SYMBOLIC );
            }

        #endregion Hilfsmittel

        #region read|write file
        /// <summary>
        /// Tag values are stored in files as plain integers. Changing an existing number would make
        /// files already written unreadable or misread.
        /// </summary>
        private enum MVDglGewDefFid
            {
            FID_METHOD_TYPE = 1,
            FID_METHOD,
            FID_SYMBOLIC_SOLUTION,
            FID_ADD_FCT,

            FID_ORDER_N = 10,
            FID_VARIABLE,
            FID_XMIN,
            FID_XMAX,
            FID_H,
            FID_X0,
            FID_H_AUTO,

            FID_END = 999
            }

        /// <summary>
        /// Writes the base part, then one tag followed by its value for each scalar field. Then
        /// come the method type, one tagged record per method entry and per extra function, and
        /// finally the end tag. The symbolic solution, the local scalars and tmpSolvedFlag are not
        /// written.
        /// </summary>
        public override void writeToFile( BinaryWriter binWriter )
            {
            base.writeToFile( binWriter );

            // special datastruct in write to file here >>>>>>
            binWriter.Write( (int)MVDglGewDefFid.FID_ORDER_N );
            // Uses the getter, so a system instance stores the sum of its sub-function orders.
            binWriter.Write( this.nth_order );
            binWriter.Write( (int)MVDglGewDefFid.FID_VARIABLE );
            // variable must not be null here, because BinaryWriter.Write(string) rejects null.
            binWriter.Write( this.variable );
            binWriter.Write( (int)MVDglGewDefFid.FID_XMIN );
            binWriter.Write( this.xmin );
            binWriter.Write( (int)MVDglGewDefFid.FID_XMAX );
            binWriter.Write( this.xmax );
            binWriter.Write( (int)MVDglGewDefFid.FID_H );
            binWriter.Write( this.h );
            binWriter.Write( (int)MVDglGewDefFid.FID_X0 );
            binWriter.Write( this.x0 );

            binWriter.Write( (int)MVDglGewDefFid.FID_H_AUTO );
            binWriter.Write( this.h_auto );

            // correct ordering type from here >>>
            binWriter.Write( (int)MVDglGewDefFid.FID_METHOD_TYPE );
            binWriter.Write( (int)this.mvMethodType );


            //write methods as fulls
            if( mvMethodList != null )
                {
                // Each entry is preceded by its own tag, so the reader can mix entries with other
                // records in any order.
                foreach( MVDglMethod ptT in mvMethodList )
                    {
                    binWriter.Write( (int)MVDglGewDefFid.FID_METHOD );
                    ptT.writeToFile( binWriter );
                    }
                }
            // A null list writes no records. It is read back as an empty list.
            if( mvAddFctList != null )
                {
                foreach( MVAddDglFct ptA in mvAddFctList )
                    {
                    binWriter.Write( (int)MVDglGewDefFid.FID_ADD_FCT );
                    ptA.writeToFile( binWriter );
                    }
                }
            // Must be the last record. readFromFile stops only at this tag.
            binWriter.Write( (int)MVDglGewDefFid.FID_END );
            }

        /// <summary>
        /// Returns false if the base part fails, if a sub-record fails, or on any unknown tag. Tags
        /// may appear in any order. Fields without a record keep their earlier values, except the
        /// four reset first.
        /// </summary>
        public override bool readFromFile( BinaryReader binReader )
            {
            bool errorFlag = true;

            // Resets the type and lists before reading, so records append to fresh lists and a
            // file without a type tag leaves UNDEFINED.
            this.mvMethodType = MVDglMethod.MVMethodType.UNDEFINED;
            this.mvMethodList = new List<MVDglMethod>();
            this.symbolicSolution = null;
            this.mvAddFctList = new List<MVAddDglFct>();

            if( !base.readFromFile( binReader ) )
                return false;

            // Each pass reads one tag and then its payload. A failed sub-read sets errorFlag to
            // false, which ends the loop with that result.
            MVDglGewDefFid operation = ( MVDglGewDefFid )binReader.ReadInt32();
            while( ( operation != MVDglGewDefFid.FID_END ) && errorFlag )
                {
                switch( operation )
                    {
                    case MVDglGewDefFid.FID_END:
                        break;
                    // uebernahme des Features mvMethodType - neu 10.04.2019
                    case MVDglGewDefFid.FID_METHOD_TYPE:
                        this.mvMethodType = (MVDglMethod.MVMethodType)binReader.ReadInt32();
                        break;

                    case MVDglGewDefFid.FID_METHOD:
                        MVDglMethod t = new MVDglMethod();
                        errorFlag = t.readFromFile( binReader );
                        if( errorFlag )
                            {
                            this.mvMethodList.Add( t );
                            }
                        break;

                    // neuer -vorerst noch austauschbarer- Fid-Name symbolicSolutionFunction
                    case MVDglGewDefFid.FID_SYMBOLIC_SOLUTION:
                        // Reads a function record into symbolicSolution. A non-empty one is also
                        // turned into a USERS_SYMBOLIC_FCT extra function.
                        this.symbolicSolution = new MCFct();
                        errorFlag = this.symbolicSolution.readFromFile( binReader );
                        if( errorFlag && this.symbolicSolution.fctStr.Length > 0 )
                            {
                            MVAddDglFct tmpmvAddFct = new MVAddDglFct( this.symbolicSolution.name );
                            // The extra function shares the MCFct object with symbolicSolution. A
                            // change made through one is seen through the other.
                            tmpmvAddFct.mcFct = this.symbolicSolution;
                            tmpmvAddFct.mvAddFctType = MVAddDglFct.MVAddFctType.USERS_SYMBOLIC_FCT;

                            // Looks only at method entries read so far. It becomes visible with
                            // that entry's pen and legend copies only if a symbolic method record
                            // came before this record in the file.
                            MVDglMethod sMethod = this.mvMethodList.Find( x => x.isSymbolic() );

                            if( sMethod != null )
                                {
                                tmpmvAddFct.visible = true;
                                tmpmvAddFct.mvPen = sMethod.mvPen?.getCopy();
                                tmpmvAddFct.mvLegend = sMethod.mvLegend?.getCopy();
                                }
                            else
                                tmpmvAddFct.visible = false;

                            this.mvAddFctList.Add( tmpmvAddFct );
                            }
                        break;

                    // neuer Fct./mvShape - klassisch
                    case MVDglGewDefFid.FID_ADD_FCT:
                        MVAddDglFct tmpmvAddFct2 = new MVAddDglFct();
                        errorFlag = tmpmvAddFct2.readFromFile( binReader );
                        if( errorFlag )
                            {
                            this.mvAddFctList.Add( tmpmvAddFct2 );
                            }
                        break;

                    case MVDglGewDefFid.FID_ORDER_N:
                        this.nth_order = binReader.ReadInt32();
                        break;

                    case MVDglGewDefFid.FID_VARIABLE:
                        this.variable = binReader.ReadString();
                        break;

                    case MVDglGewDefFid.FID_XMIN:
                        this.xmin = binReader.ReadDouble();
                        break;

                    case MVDglGewDefFid.FID_XMAX:
                        this.xmax = binReader.ReadDouble();
                        break;

                    case MVDglGewDefFid.FID_H:
                        this.h = binReader.ReadDouble();
                        break;

                    case MVDglGewDefFid.FID_X0:
                        this.x0 = binReader.ReadDouble();
                        break;

                    case MVDglGewDefFid.FID_H_AUTO:
                        this.h_auto = binReader.ReadBoolean();
                        break;

                    // An unknown tag aborts at once, because its payload length is unknown and the
                    // reader cannot skip it.
                    default:
                        return false;
                    }

                operation = ( MVDglGewDefFid )binReader.ReadInt32();
                }

            return errorFlag;
            }

        #endregion ... read|write file MVDglGew

        #region isVariableInPlot, isAsConstantInUse, exchangeSymbolFromTo

        /// <summary>
        /// Prüft, ob surface's Variable (wie in der Dgl gesetzt x (bzw. sonst x,y)) 
        /// </summary>
        /// <param name="k"></param>
        /// <returns></returns>
        public override bool isVariableInPlot( string k )
            {
            // Also true when k equals this instance's own variable name, in addition to whatever
            // the base class counts.
            if( base.isVariableInPlot( k ) )
                return true;

            // String.Compare without options is case-sensitive and culture-aware. A null variable
            // matches only a null k.
            return ( String.Compare( this.variable, k ) == 0 );
            }


        public override bool isAsConstantInUse( string k )
            {
            // The equation's own variable never counts as a constant, even if the base check would
            // report it.
            if( this.isVariableInPlot( k ) )
                return false;

            if( this.mvAddFctList != null )
                {
                // Holds only the name k, to test the extra functions' scalar lists with the
                // equality MCScalar defines.
                MCScalar tmpScalar = new MCScalar( k, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL );

                foreach( MVAddDglFct is1 in this.mvAddFctList )
                    {
                    // local dgl.-Skalars ignorieren
                    if( is1.mcScalarList.Contains( tmpScalar ) )
                        continue;

                    // An extra function counts only if k occurs in its expression and the function
                    // does not hold k as a local scalar.
                    if( MVExpression.containsSymbol( k, is1.mcFct ) )
                        return true;
                    }
                }

            // Consulted last, after the extra functions, for any use the base class tracks.
            if( base.isAsConstantInUse( k ) )
                return true;

            return false;
            }

        public override int exchangeSymbolFromTo( string oldSymbol, string newSymbol )
            {
            int tmpNrExc = 0;

            // The result is the total replacement count: the base part's count plus each extra
            // function's count.
            tmpNrExc = base.exchangeSymbolFromTo( oldSymbol, newSymbol );

            // mvAddFctList is null for direction-field and add-function copies.
            if( this.mvAddFctList != null )
                {
                foreach( MVAddDglFct ptA in this.mvAddFctList )
                    {
                    tmpNrExc += ptA.exchangeSymbolFromTo( oldSymbol, newSymbol );
                    }
                }

            return tmpNrExc;
            }
        #endregion isVariableInPlot, isAsConstantInUse, exchangeSymbolFromTo

        public override string getPlotYNameString()
            {
            // Falls back to "y" only for a null name. An empty name is returned as it is.
            return ( this.name ?? "y" );
            }

        #region getSinglePlotType, ...

        public override MVSinglePlot.MVSinglePlotType getSinglePlotType()
            {
            return MVSinglePlot.MVSinglePlotType.DGLGEW;
            }

        /// <summary>
        /// Liefert die Ordnung des jeweiligen numerischen Verfahrens.
        /// Für symbolische Verfahren, DIRECTION_FIELD und nicht numerische Typen wird "0" zurück gegeben.
        /// </summary>
        /// <param name="mType"></param>
        /// <returns></returns>
        public int orderOfMethod(MVDglMethod.MVMethodType mType)
            {
            // A fixed lookup that does not depend on this instance. Any enum member not listed
            // falls through to 0, the same as the non-numeric types.
            switch(mType)
                {
                case MVDglMethod.MVMethodType.UNDEFINED:
                    return 0;
                case MVDglMethod.MVMethodType.EULER:
                    return 1;
                case MVDglMethod.MVMethodType.EULER_IMPROVED:
                    return 1;
                case MVDglMethod.MVMethodType.HEUN:
                    return 1;
                case MVDglMethod.MVMethodType.RUNGE_KUTTA:
                    return 1;
                case MVDglMethod.MVMethodType.MIDPOINT:
                    return 2;
                case MVDglMethod.MVMethodType.MILNE_SIMPSON:       // mehrschritt.
                    return 3;
                case MVDglMethod.MVMethodType.ADAMS_BASHFORTH:      // mehrschritt.
                    return 4;
                case MVDglMethod.MVMethodType.BASE_DEFINITION:
                    return 0;
                case MVDglMethod.MVMethodType.SYMBOLIC:
                    return 0;
                case MVDglMethod.MVMethodType.DIRECTION_FIELD:
                    return 0;
                default:
                    break;
                }
            return 0;
            }

        public enum MVDglGewSelfCheckError
            {
            /// <summary>
            /// -1
            /// </summary>
            UNDEF = -1,

            /// <summary>
            /// 0
            /// </summary>
            NO_ERROR = 0,

            /// <summary>
            /// 1
            /// </summary>
            NOT_SOLVED,

            /// <summary>
            /// 2
            /// </summary>
            MATRIX_AS_RESULT_ERROR,

            /// <summary>
            /// 3
            /// </summary>
            FAILED_BY_TOLERANCE_ERROR,

            /// <summary>
            /// 4
            /// </summary>
            NR_OF_FULLSOLUTIONS_ERROR,

            /// <summary>
            /// 5
            /// </summary>
            ADDFCT_FULLSOLUTION_NOTFOUND
            }

        /// <summary>
        /// Überladen in MVDglGewDouble.isSolutionSelfCheck( List<MCScalar> globalScalarList, double sscX0, double sscTolerance, out double sscMaxErrorDistance )
        /// </summary>
        /// <param name="globalScalarList"></param>
        /// <param name="sscX0"></param>
        /// <param name="sscTolerance"></param>
        /// <param name="sscMaxErrorDistance"></param>
        /// <returns></returns>
        public virtual MVDglGewSelfCheckError isSolutionSelfCheck( List<MCScalar> globalScalarList, double sscX0, double sscTolerance, out double sscMaxErrorDistance )
            {
            // This version checks nothing. It reports UNDEF, which differs from NO_ERROR, and a
            // distance of 0.
            sscMaxErrorDistance = 0.0;
            return MVDglGewSelfCheckError.UNDEF;
            }

        /// <summary>
        /// Wird ggf. für den ersten AddFct.-Spaltenindex im dataPt-array benötigt.
        /// </summary>
        /// <returns></returns>
        public virtual int getAddFctArrayOffset()
            {
            // This class has no columns before the extra functions, so the offset is 0.
            return 0;
            }
        #endregion getSinglePlotType, ...

        // -----------------------------------------------------
        #region eval + calcNumericAddFcts + ggf.-overrides-prepareSinglePlot

        public void calcNumericAddFcts( int rowIndex, int arrayOffset, ref MVAddDglFct currentAddFct )
            {
            // Werden berechnet und jeweils in ihre Spalte(n) im dataPt-Array geschrieben
            int i = arrayOffset;

            // Requires a non-null mvAddFctList and a dataPt with a row rowIndex and at least
            // arrayOffset plus the list count columns. Example: offset 2 with three functions
            // fills columns 2, 3 and 4.
            foreach( MVAddDglFct ptA in this.mvAddFctList )
                {
                // currentAddFct is a ref parameter, so the caller sees this assignment at once. If
                // eval throws, the caller still holds the function that failed.
                currentAddFct = ptA;

                // Each function is evaluated with its own evaluator, which must already hold the
                // current row's scalar values.
                MCSymTab evalShape = ptA.mcExpressionEval.eval( ptA.mcFct.fctStr );

                // A result that is not a real scalar is stored as NaN, so that column shows a gap
                // instead of a wrong number.
                this.dataPt[rowIndex, i++] = evalShape.isRealScalar() ? evalShape.mcScalar.d_value : double.NaN;
                }

            // Reset only after every function succeeded. A non-null value after the call marks
            // where it stopped.
            currentAddFct = null;
            }

        /// <summary>
        /// Runs the shared checks, then dispatches by method type. Only SYMBOLIC produces data. All
        /// errors, including exceptions, come back as a code plus a message in rc_str.
        /// </summary>
        public override MVSinglePlot.MVSinglePlotError prepareSinglePlot( MVSinglePlot.MVCalcParams mvCalcParams, out String rc_str )
            {
            //   ----> Berechnung der kartesischen x,y-Daten und Einbau in dataPt

            MVSinglePlotError ret_mrCode = MVSinglePlotError.NO_ERROR;
            rc_str = String.Empty;

            try
                {
                MVCoordSys ps = mvCalcParams.cs;

                // Same left edge as the steps property. For x0 = 3 and xmin = 5 the start is 3.
                double xStart = Math.Min( this.x0, this.xmin );


                if( ps.xStyle == MVCoordSys.mvCSStyle.LOGARITHM )
                    {
                    if( xStart <= 0.0 )
                        {
                        rc_str = "Das Koordinatensystem ist mit logarithmischer x-Skala definiert, der Startwert [" + xStart.ToString() + "] ist aber kleiner oder gleich Null!";
                        return MVSinglePlotError.LOG_SCALE_BUT_NEGATIVE_DATA;
                        }
                    }

                // Const_MaxSteps comes from the base class. The check runs before any allocation
                // of dataPt.
                if( this.steps > Const_MaxSteps )
                    {
                    rc_str = "Es sind [" + steps.ToString() + "] Berechnungsschritte vorgesehen und ist damit mehr als die maximale Anzahl von [" + Const_MaxSteps.ToString() + "] Schritten!";
                    return MVSinglePlotError.TOO_MANY_STEPS_ERROR;
                    }

                // Undefined and base-definition types cannot be plotted. Numeric types fall into
                // the default branch, because this class has no equation definition to integrate.
                switch( this.mvMethodType )
                    {
                    case MVDglMethod.MVMethodType.UNDEFINED:
                    case MVDglMethod.MVMethodType.BASE_DEFINITION:
                        rc_str = "Nicht bearbeitbares Verfahren zur Datenberechnung ausgewählt: [" + this.mvMethodType.ToString() + "]";
                        ret_mrCode = MVSinglePlotError.UNTREATABLE_METHOD;
                        break;

                    case MVDglMethod.MVMethodType.SYMBOLIC:
                        ret_mrCode = prepareSinglePlot_SymbolicMethod( mvCalcParams, out rc_str );
                        break;

                    default:
                        rc_str = "Verfahren [" + this.mvMethodType.ToString() + "] benötigt Dgl.-Definition zur Datenberechnung!\r\n\nInterner Fehler!";
                        ret_mrCode = MVSinglePlotError.UNTREATABLE_METHOD;
                        break;
                    }
                }
            catch( Exception ex )
                {
                rc_str = "Exception: " + ex.Message;
                // A cancellation arriving as an exception is reported as a user cancel, not as a
                // failure.
                ret_mrCode = MCTask.isOperationCanceledException( ex ) ? MVSinglePlotError.CANCELLED_BY_USER : MVSinglePlotError.EXCEPTION;
                }

            return ret_mrCode;
            } // ... MVSinglePlotError prepareSinglePlot_Dgl

        /// <summary>
        /// Evaluates symbolicSolution at x0 and at whole multiples of h to each side, and stores x
        /// and y in dataPt columns 0 and 1. Sets hasDrawableData only when it finishes without an
        /// early return or exception.
        /// </summary>
        public MVSinglePlotError prepareSinglePlot_SymbolicMethod( MVCalcParams mvCalcParams, out String rc_str )
            {
            //   ----> Berechnung der kartesischen x,y-Daten und Einbau in dataPt

            MVSinglePlotError ret_mrCode = MVSinglePlotError.NO_ERROR;
            rc_str = String.Empty;

            try
                {
                // Vergl. hierzu MVDglGewDouble.prepareSinglePlot
                double xmae = Math.Min( this.x0, this.xmin );
                double xmao = Math.Max( this.x0, this.xmax );

                // k is the number of left steps and the row index of x0. It uses the same formula
                // as steps, so when steps is positive, k + m equals steps and the rows fit.
                // Example: x0 = 0, xmin = −1, xmax = 2, h = 0.5 gives k = 2 and m = 4.
                int k = (int)Math.Floor( ( ( double )this.x0 - ( double )xmae ) / this.h + 1e-15 );

                int m = (int)Math.Floor( ( ( double )xmao - ( double )this.x0 ) / this.h + 1e-15 );

                MVCoordSys ps = mvCalcParams.cs;
                    {
                    // Global scalars are copied, so setting values during evaluation does not
                    // change them.
                    List<MCScalar> mcScalarList = new List<MCScalar>();

                    // 1) alle globals
                    foreach( MCScalar ptG in mvCalcParams.mcScalarList )
                        {
                        // hard copy
                        mcScalarList.Add( ptG.getCopy() );
                        }
                    // 2) alle ggf. lokalen MCFct/SymbolicSolutions-Skalare gehen vor
                    foreach( MCScalar kounGlob_x in mcLocalAddFctScalarList ?? new List<MCScalar>() )
                        {
                        // Each local scalar replaces any scalar of the same name and is inserted
                        // at the front as the object itself, not a copy. With duplicate local
                        // names, the last one wins.
                        mcScalarList.RemoveAll( x => String.Compare( x.name, kounGlob_x.name ) == 0 );
                        mcScalarList.Insert( 0, kounGlob_x );
                        }

                    // If the variable is a local scalar, the x values below are written into that
                    // shared object.
                    MCScalar mcScalar_x = mcScalarList.Find( x => String.Compare( x.name, variable ) == 0 );

                    if( mcScalar_x == null )
                        {
                        mcScalar_x = new MCScalar( variable, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL );
                        mcScalarList.Insert( 0, mcScalar_x );
                        }

                    // A non-real x scalar is overwritten with a real 0.0, so later assignments to
                    // d_value feed a real value to the evaluation.
                    if( !mcScalar_x.isReal() )
                        {
                        // alles, was das aktuelle zusätzliche x-Skalar in die Misere stürzen könnte, wird im Bedarfsfalle hier also "zurückgerudert".
                        ( new MCScalar( variable, 0.0, MCScalar.MCScalarType.INTERMEDIATE ) ).copyTo( mcScalar_x );
                        }

                    // The evaluator receives x only through mcScalar_x. Each d_value assignment
                    // below comes before its eval call.
                    MCExpressionEval mcExpressionEval = new MCExpressionEval( mcScalarList, null, null );

                    // Checked after the scalar setup, but before dataPt is replaced. An undefined
                    // solution therefore leaves earlier data in place.
                    if( this.symbolicSolution == null || this.symbolicSolution.fctStr.Length < 1 )
                        {
                        rc_str = "Symbolische Funktion angewählt aber nicht definiert!";
                        return MVSinglePlotError.INCOMPLETE_DEFINITION_ERROR;
                        }

                    // Writes the prepared string back into symbolicSolution, so the change
                    // persists on this instance.
                    this.symbolicSolution.fctStr = MCExpression.prepareForProcessing( this.symbolicSolution.fctStr );

                    // One row per step plus the x0 row. Example: 6 steps give 7 rows, with x from
                    // −1 to 2.
                    this.dataPt = new double[ ( steps + 1 ), 2 ];

                    mcScalar_x.d_value = this.x0;
                    MCSymTab directEvalVal = mcExpressionEval.eval( this.symbolicSolution.fctStr );

                    // Vergl. hierzu MVDglGewDouble.prepareSinglePlot bei double newY
                    dataPt[ k, 0] = this.x0;
                    // The x0 row always holds x0 in column 0, even when y is NaN.
                    dataPt[ k, 1] = directEvalVal.isRealScalar() ? directEvalVal.mcScalar.d_value : Double.NaN;

                    // Only SYMBOLIC fills the side rows. For any other type they keep the 0.0
                    // values of the new array.
                    if( this.mvMethodType == MVDglMethod.MVMethodType.SYMBOLIC )
                        {
                        // Nach links erweitern
                        for( int i = 0; i < k; i++ )
                            {
                            // The row is preset to NaN, so a point whose result is not a real
                            // scalar drops out in both columns.
                            dataPt[ k - ( i + 1 ), 0] = Double.NaN;
                            dataPt[ k - ( i + 1 ), 1] = Double.NaN;

                            // Each x is computed from x0 directly, not by adding h repeatedly, so
                            // rounding errors do not accumulate across steps. Example: i = 1 and h
                            // = 0.5 give x0 − 1.
                            double dummyCoordX = this.x0 - ( i + 1 ) * h;

                            mcScalar_x.d_value = dummyCoordX;

                            MCSymTab stackEvalVal = mcExpressionEval.eval( this.symbolicSolution.fctStr );

                            if( stackEvalVal.isRealScalar() )
                                {
                                dataPt[ k - ( i + 1 ), 0] = dummyCoordX;
                                dataPt[ k - ( i + 1 ), 1] = double.IsNaN( stackEvalVal.mcScalar.d_value ) == true ? Double.NaN : stackEvalVal.mcScalar.d_value;
                                }
                            }

                        // Nach rechts erweitern
                        for( int i = 0; i < m; i++ )
                            {
                            // Same preset as the left side. Row k + i + 1 holds x0 + (i + 1)·h.
                            dataPt[ k + ( i + 1 ), 0] = Double.NaN;
                            dataPt[ k + ( i + 1 ), 1] = Double.NaN;

                            // Es wird immer von x0 aus gerechnet und damit Symmetrie angestrebt
                            double dummyCoordX = this.x0 + ( i + 1 ) * h;
                            mcScalar_x.d_value = dummyCoordX;

                            MCSymTab stackEvalVal = mcExpressionEval.eval( this.symbolicSolution.fctStr );

                            if( stackEvalVal.isRealScalar() )
                                {
                                dataPt[ k + ( i + 1 ), 0] = dummyCoordX;
                                dataPt[ k + ( i + 1 ), 1] = double.IsNaN( stackEvalVal.mcScalar.d_value ) == true ? Double.NaN : stackEvalVal.mcScalar.d_value;
                                }
                            }
                        }
                    }
                }
            catch( Exception ex )
                {
                rc_str = "Exception: " + ex.Message;
                return MCTask.isOperationCanceledException( ex ) ? MVSinglePlotError.CANCELLED_BY_USER : MVSinglePlotError.EXCEPTION;
                }

            // Reached only when no early return or exception occurred.
            this.hasDrawableData = true;
            return ret_mrCode;
            } // ... MVSinglePlotError prepareSinglePlot_SymbolicMethod
        #endregion eval + calcNumericAddFcts + ggf.-overrides-prepareSinglePlot
        }
    } // ... namespace MVDgl
