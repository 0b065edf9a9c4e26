/*
 * A single plot that holds a function expression (mcFct), a kind tag and its own list of local
 * scalars; it is built from a user function definition or from an MCAddDglFct, whose kind is
 * mapped to the matching value. The kind drives the drawing and symbol rules: isDrawable and
 * isComputed group the kinds, and isAsLocalConstantInUse excludes the host's variable or plot
 * variables. buildMCExpression must run before mcExpressionEval is used, because it creates the
 * evaluator from the global lists with the local scalars taking precedence. writeToFile and
 * readFromFile persist the kind, the function and the scalars as tagged fields after the base plot
 * data, while the evaluator is not stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SelvaVel;

namespace MVDgl
{
    public class MVAddDglFct : MVSinglePlot
    {
        /// <summary>
        /// Field tags for the binary format; each tag is written as an int ahead of its data, and
        /// FID_END closes the record.
        /// </summary>
        enum MVAddDglFctFid
        {
            FID_TYPE = 1,
            FID_MCFCT = 2,
            FID_SCALAR_OF_LIST = 3,
            FID_END = 999
        };
        /// <summary>
        /// The numeric values of this enum are written to file, so reordering its entries changes
        /// how saved files are read.
        /// </summary>
        public enum MVAddFctType
        {
            UNDEF = 0,
            USERS_SYMBOLIC_FCT,
            PRIM_NUM_ADDFCT,
            COMPUTED_HOM_SOL,
            COMPUTED_NONHOM_SOL,
            COMPUTED_FULL_SOL
        };
        public MVAddFctType mvAddFctType;
        public MCFct mcFct;
        public List<MCScalar> mcScalarList;
        /// <summary>
        /// Stays null until buildMCExpression runs, and is never written to file.
        /// </summary>
        public MCExpressionEval mcExpressionEval;

        public const int Const_visibleFullSolutionsThreshold = 5;
        public const string Const_InternalTemporaryName = @"MVAddDglInternalName_jfd7kj3w";
        public MVAddDglFct() : this(string.Empty) {}

        public MVAddDglFct(string n) : base(n)
        {
            mcFct = new MCFct();
            mvAddFctType = MVAddFctType.UNDEF;
            mcScalarList = new List<MCScalar>();
            mcExpressionEval = null;
        }

        /// <summary>
        /// Only the definition's mcFct is copied (null stays null), and the kind is
        /// USERS_SYMBOLIC_FCT; the plot name comes from n, not from the definition.
        /// </summary>
        public MVAddDglFct(string n, MVFctDefinition mvFctDef) : base(n)
        {
            mcFct = mvFctDef.mcFct?.getCopy();
            mvAddFctType = MVAddFctType.USERS_SYMBOLIC_FCT;
            mcScalarList = new List<MCScalar>();
            mcExpressionEval = null;
        }

        public MVAddDglFct(MVAddDglFct cp)
        {
            cp.copyTo(this);
        }

        /// <summary>
        /// The plot name comes from yName, and the function and every local scalar are taken
        /// through getCopy. COMPUTED_HOM_SOL and COMPUTED_NONHOM_SOL start hidden, while the other
        /// kinds keep the base visibility.
        /// </summary>
        public MVAddDglFct(MCAddDglFct mcAddFct) : base(mcAddFct.yName)
        {
            mcFct = mcAddFct.mcFct?.getCopy();
            mcScalarList = new List<MCScalar>();
            if (mcAddFct.mcScalarList != null)
            {
                foreach (MCScalar mcScalar in mcAddFct.mcScalarList)
                {
                    mcScalarList.Add(mcScalar.getCopy());
                }
            }

            switch (mcAddFct.mcAddFctType)
            {
                case MCAddDglFct.MCAddFctType.UNDEF:
                    mvAddFctType = MVAddFctType.UNDEF;
                    break;
                case MCAddDglFct.MCAddFctType.USERS_SYMBOLIC_FCT:
                    mvAddFctType = MVAddFctType.USERS_SYMBOLIC_FCT;
                    break;
                case MCAddDglFct.MCAddFctType.PRIM_NUM_ADDFCT:
                    mvAddFctType = MVAddFctType.PRIM_NUM_ADDFCT;
                    break;
                case MCAddDglFct.MCAddFctType.COMPUTED_HOM_SOL:
                    mvAddFctType = MVAddFctType.COMPUTED_HOM_SOL;
                    visible = false;
                    break;
                case MCAddDglFct.MCAddFctType.COMPUTED_NONHOM_SOL:
                    mvAddFctType = MVAddFctType.COMPUTED_NONHOM_SOL;
                    visible = false;
                    break;
                case MCAddDglFct.MCAddFctType.COMPUTED_FULL_SOL:
                    mvAddFctType = MVAddFctType.COMPUTED_FULL_SOL;
                    break;
                default:
                    mvAddFctType = MVAddFctType.UNDEF;
                    break;
            }
        }

        public override MVSinglePlot getCopy()
        {
            MVAddDglFct cp = new MVAddDglFct();

            copyTo(cp);
            return cp;
        }

        /// <summary>
        /// The function and the local scalars are taken through getCopy and the evaluator through
        /// its copy constructor, so the copy does not share these references; a null scalar list
        /// stays null.
        /// </summary>
        public void copyTo(MVAddDglFct cp)
        {
            base.copyTo(cp);

            cp.mvAddFctType = mvAddFctType;
            cp.mcFct = mcFct?.getCopy();
            if (mcScalarList != null)
            {
                cp.mcScalarList = new List<MCScalar>();
                foreach (MCScalar mcScalar in mcScalarList)
                {
                    cp.mcScalarList.Add(mcScalar.getCopy());
                }
            }
            else
            {
                cp.mcScalarList = null;
            }
            cp.mcExpressionEval = mcExpressionEval == null ? null : new MCExpressionEval(mcExpressionEval);
        }

        /// <summary>
        /// Record layout after the base data: FID_TYPE with the kind, FID_MCFCT with the function
        /// if one exists, one FID_SCALAR_OF_LIST entry per local scalar, and then FID_END.
        /// </summary>
        public override void writeToFile(BinaryWriter binWriter)
        {
            base.writeToFile(binWriter);

            binWriter.Write((int)MVAddDglFctFid.FID_TYPE);
            binWriter.Write((int)mvAddFctType);

            if (mcFct != null)
            {
                binWriter.Write((int)MVAddDglFctFid.FID_MCFCT);
                mcFct.writeToFile(binWriter);
            }

            if (mcScalarList != null)
            {
                foreach (MCScalar mcScalar in mcScalarList)
                {
                    binWriter.Write((int)MVAddDglFctFid.FID_SCALAR_OF_LIST);
                    mcScalar.writeToFile(binWriter);
                }
            }
            binWriter.Write((int)MVAddDglFctFid.FID_END);
        }

        /// <summary>
        /// The kind and the scalar list are reset first, so fields missing from the record read as
        /// UNDEF and empty; mcFct is only replaced when FID_MCFCT is present. Reading stops at
        /// FID_END or after the first failed sub-read, and an unknown tag returns false at once.
        /// </summary>
        public override bool readFromFile(BinaryReader binReader)
        {
            bool rc = true;
            mvAddFctType = MVAddFctType.UNDEF;
            mcScalarList = new List<MCScalar>();

            if (!base.readFromFile(binReader)) return false;

            MVAddDglFctFid fieldId = (MVAddDglFctFid)binReader.ReadInt32();
            while (fieldId != MVAddDglFctFid.FID_END && rc == true)
            {
                switch (fieldId)
                {
                    case MVAddDglFctFid.FID_END:
                        break;
                    case MVAddDglFctFid.FID_TYPE:
                        mvAddFctType = (MVAddFctType)binReader.ReadInt32();
                        break;
                    case MVAddDglFctFid.FID_MCFCT:
                        mcFct = new MCFct();
                        rc = mcFct.readFromFile(binReader);
                        break;
                    case MVAddDglFctFid.FID_SCALAR_OF_LIST:
                        MCScalar mcScLst = new MCScalar();

                        // A scalar is kept only if it was read completely; a failure ends the loop
                        // through rc.
                        if ((rc = mcScLst.readFromFile(binReader)) == true)
                        {
                            mcScalarList.Add(mcScLst);
                        }
                        break;
                    default:
                        return false;
                }

                fieldId = (MVAddDglFctFid)binReader.ReadInt32();
            }

            return rc;
        }

        public MVAddFctType getAddFctType()
        {
            return mvAddFctType;
        }

        public bool isNumericUserFct()
        {
            return mvAddFctType == MVAddFctType.PRIM_NUM_ADDFCT;
        }

        public bool isSymbolicUserFct()
        {
            return mvAddFctType == MVAddFctType.USERS_SYMBOLIC_FCT;
        }
        
        public bool isHomogeneousSol()
        {
            return mvAddFctType == MVAddFctType.COMPUTED_HOM_SOL;
        }

        public bool isNonHomogeneousSol()
        {
            return mvAddFctType == MVAddFctType.COMPUTED_NONHOM_SOL;
        }

        public bool isFullSolution()
        {
            return mvAddFctType == MVAddFctType.COMPUTED_FULL_SOL;
        }

        /// <summary>
        /// The COMPUTED_HOM_SOL and COMPUTED_NONHOM_SOL parts, as well as UNDEF, are not drawn on
        /// their own.
        /// </summary>
        public bool isDrawable()
        {
            return isNumericUserFct() || isSymbolicUserFct() || isFullSolution();
        }
        public bool isComputed()
        {
            return isHomogeneousSol() || isNonHomogeneousSol() || isFullSolution();
        }

        public string getAddFctTypeInfoString()
        {
            switch (mvAddFctType)
            {
                case MVAddFctType.UNDEF:
                    return @"undefiniert";
                case MVAddFctType.USERS_SYMBOLIC_FCT:
                    return @"symbolische Zusatz-Fkt.";
                case MVAddFctType.PRIM_NUM_ADDFCT:
                    return @"numerische Zusatz-Fkt.";
                case MVAddFctType.COMPUTED_HOM_SOL:
                    return @"homogene Lösung";
                case MVAddFctType.COMPUTED_NONHOM_SOL:
                    return @"partikuläre Lösung";
                case MVAddFctType.COMPUTED_FULL_SOL:
                    return @"vollständige Lösung";
                default:
                    return @"Typ unbekannt!";
            }
        }

        public override bool isVariableInPlot(string k)
        {
            if (base.isVariableInPlot(k)) return true;
            return false;
        }

        /// <summary>
        /// A symbol used as a plot variable never counts as a constant, even if it also appears in
        /// the function.
        /// </summary>
        public override bool isAsConstantInUse(string k)
        {
            if (isVariableInPlot(k)) return false;

            if (base.isAsConstantInUse(k)) return true;

            if (MVExpression.containsSymbol(k, mcFct)) return true;

            return false;
        }

        /// <summary>
        /// For symbolic user functions and full solutions only the host's variable is excluded; for
        /// numeric user functions, every symbol the host treats as a plot variable is excluded. Any
        /// other symbol counts as used if the function contains it.
        /// </summary>
        public bool isAsLocalConstantInUse(string k, MVDglGew mvHostDgl)
        {
            if (isSymbolicUserFct() || isFullSolution())
            {
                if (string.Compare(k, mvHostDgl.variable) == 0)
                    return false;
            }
            else
            {
                if (isNumericUserFct() && mvHostDgl.isVariableInPlot(k))
                    return false;
            }

            if (MVExpression.containsSymbol(k, mcFct)) return true;

            return false;
        }
        /// <summary>
        /// The function is renamed unless mcScalarList reports containing a scalar built from
        /// oldSymbol; that test relies on how MCScalar defines equality.
        /// </summary>
        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            int rc = 0;
            rc += base.exchangeSymbolFromTo(oldSymbol, newSymbol);

            if (mcFct != null)
            {
                MCScalar mcScalar = new MCScalar(oldSymbol, MCScalar.MCScalarType.INTERMEDIATE, 
                                                 MCScalar.MCScalarValueType.REAL);
                if (!mcScalarList.Contains(mcScalar))
                {
                    rc += mcFct.exchangeSymbolFromTo(oldSymbol, newSymbol);
                }
            }

            return rc;
        }

        public override MVSinglePlotType getSinglePlotType()
        {
            return MVSinglePlotType.DGLADDFCT;
        }

        public override string getPlotYNameString()
        {
            // Falls back to y when there is no function or the function has no name.
            return mcFct?.name ?? @"y";
        }

        /// <summary>
        /// Starts from a copy of the global scalars. Each local scalar that is not a plot variable
        /// of the host removes any global of the same name and is put at the front; for example,
        /// global k=1 and local k=2 leave only the local k, first in the list. Because each local
        /// goes to index 0, the last local scalar ends up first.
        /// </summary>
        public void buildMCExpression(List<MCScalar> globalScalarList, List<MCMat> mcMatList, List<MCFct> mcFctList, MVDglGew mvHostDgl)
        {
            List<MCScalar> localSuperList = new List<MCScalar>(globalScalarList);

            foreach (MCScalar mcScalar in mcScalarList)
            {
                if (!mvHostDgl.isVariableInPlot(mcScalar.name))
                {
                    localSuperList.RemoveAll(x => string.Compare(x.name, mcScalar.name) == 0);
                    localSuperList.Insert(0, mcScalar);
                }
            }

            mcExpressionEval = new MCExpressionEval(localSuperList, mcMatList, mcFctList);
        }
    }
}
