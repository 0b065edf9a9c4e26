/*
 * Describes one way of evaluating or drawing a differential equation: a method type, plus an
 * optional pen and an optional legend. Numeric type IDs are grouped by hundreds, and the range
 * predicates use that grouping to sort a type into graphic, step-by-step or multi-step. The other
 * predicates test a single exact value. typeName and getMethodInfoString map a type to display
 * text, and the two lists differ. The object can be deep-copied and saved to or loaded from a
 * binary stream of tagged fields ending with FID_END.
 */
using System;
using System.Drawing.Drawing2D;
using System.IO;
using static MVDgl.MVSinglePlot;

namespace MVDgl
{
    public class MVDglMethod
    {
        #region Class-Type Definitions

        //
        // Method Type-IDs
        //
        public enum MVMethodType
        {
            /// <summary>
            /// These values are written to files as ints, so they must stay stable. The hundreds
            /// digit sets the group: 101–199 graphic, 201–299 step-by-step, 301–399 multi-step.
            /// Values below 100 belong to none of the three.
            /// </summary>
            UNDEFINED = -1,
            BASE_DEFINITION = 0,
            SYMBOLIC = 1,
            NUMERIC_ADDFCT = 2,
            SYMBOLIC_FULL_SOLUTION = 3,
            DIRECTION_FIELD = 101,
            EULER = 201,
            EULER_IMPROVED = 202,
            HEUN = 203,
            RUNGE_KUTTA = 204,
            MIDPOINT = 301,
            MILNE_SIMPSON = 302,
            ADAMS_BASHFORTH = 303
        }

        //
        // File-Ids
        //
        public enum MVMethodFid
        {
            /// <summary>
            /// Tag written before each field in the stream; FID_END closes the block.
            /// </summary>
            FID_METHOD_TYPE = 1,
            FID_PEN = 2,
            FID_LEGEND = 3,
            FID_END = 999

        }

        #endregion

        #region Members

        public MVDglMethod.MVMethodType mvMethodType;

        public MVPen mvPen;

        public MVLegendData mvLegend;


        public const int Const_OrderDirectMethod = 0;
        public const int Const_OrderOfESV = 1;
        public const int Const_OrderOfMidPoint = 2;
        public const int Const_OrderOfMilneSimpson = 3;
        public const int Const_OrderOfAdamsBashforth = 4;

        #endregion
        #region query Properties

        public string typeName
        {
            get
            {
                // NUMERIC_ADDFCT and SYMBOLIC_FULL_SOLUTION have no case here, so they fall to the
                // default and show as "Undefined", while getMethodInfoString names them.
                switch(mvMethodType)
                {
                    case MVMethodType.UNDEFINED: return "Undefined";
                    case MVMethodType.BASE_DEFINITION: return "BasisDefinition";
                    case MVMethodType.SYMBOLIC: return "symbolisch exakt";
                    case MVMethodType.DIRECTION_FIELD: return "Richtungsfeld";
                    case MVMethodType.EULER: return "Euler Polygonzug";
                    case MVMethodType.EULER_IMPROVED: return "verb. Euler";
                    case MVMethodType.HEUN: return "Heun";
                    case MVMethodType.RUNGE_KUTTA: return "Runge-Kutta";
                    case MVMethodType.MIDPOINT: return "Mittelpunkt";
                    case MVMethodType.MILNE_SIMPSON: return "Milne-Simpson";
                    case MVMethodType.ADAMS_BASHFORTH: return "Adams-Bashforth";
                    default: return "Undefined";
                }
            }
        }
        #endregion


        /// <summary>
        /// The pen is created with the linear curve style; the legend receives true as its first
        /// argument together with the text and position.
        /// </summary>
        public MVDglMethod(MVMethodType t, string penColor, float width, DashStyle dS, string text, int pos)
        {
            mvMethodType = t;
            mvPen = new MVPen(penColor, width, dS, MVPen.MVCurveStyle.MVLINEAR);
            mvLegend = new MVLegendData(true, text, pos);
        }
        public MVDglMethod() : this(MVDglMethod.MVMethodType.UNDEFINED) { }
        /// <summary>
        /// Leaves pen and legend null. writeToFile then omits their tags, and copyTo keeps them
        /// null.
        /// </summary>
        public MVDglMethod(MVMethodType t)
        {
            mvMethodType = t;
        }

        public MVDglMethod(MVDglMethod cp)
        {
            cp.copyTo(this);
        }

        public MVDglMethod getCopy()
        {
            MVDglMethod retMethod = new MVDglMethod();
            copyTo(retMethod);
            return retMethod;
        }

        /// <summary>
        /// Pen and legend are duplicated through getCopy, so the copy does not share them with this
        /// object.
        /// </summary>
        public void copyTo(MVDglMethod cp)
        {
            cp.mvMethodType = mvMethodType;
            cp.mvPen = mvPen?.getCopy();
            cp.mvLegend = mvLegend?.getCopy();
        }

        public bool isGraphic()
        {
            // Bounds are strict. For example, DIRECTION_FIELD (101) gives true, while 100 and 200
            // give false.
            return ((int)mvMethodType > 100 && (int)mvMethodType < 200);
        }
        public bool isStepByStep()
        {
            // Covers EULER (201) through RUNGE_KUTTA (204); SYMBOLIC (1) gives false.
            return ((int)mvMethodType > 200 && (int)mvMethodType < 300);
        }

        public bool isMultiStep()
        {
            // Covers MIDPOINT (301), MILNE_SIMPSON (302) and ADAMS_BASHFORTH (303).
            return ((int)mvMethodType > 300 && (int)mvMethodType < 400);
        }
        public bool isUndefined()
        {
            return (mvMethodType == MVMethodType.UNDEFINED);
        }

        public bool isBaseDefinition()
        {
            return (mvMethodType == MVMethodType.BASE_DEFINITION);
        }

        public bool isSymbolic()
        {
            return (mvMethodType == MVMethodType.SYMBOLIC);
        }

        public bool isNumericAddFct()
        {
            return (mvMethodType == MVMethodType.NUMERIC_ADDFCT);
        }
        public bool isSymbolicFullSolution()
        {
            return (mvMethodType == MVMethodType.SYMBOLIC_FULL_SOLUTION);
        }
        public bool isDirectionField()
        {
            return (mvMethodType == MVMethodType.DIRECTION_FIELD);
        }

        public bool isEuler()
        {
            return (mvMethodType == MVMethodType.EULER);
        }

        public bool isEulerImproved()
        {
            return (mvMethodType == MVMethodType.EULER_IMPROVED);
        }

        public bool isHeun()
        {
            return (mvMethodType == MVMethodType.HEUN);
        }

        public bool isRungeKutta()
        {
            return (mvMethodType == MVMethodType.RUNGE_KUTTA);
        }

        public bool isMidPoint()
        {
            return (mvMethodType == MVMethodType.MIDPOINT);
        }

        public bool isMilneSipson()
        {
            return (mvMethodType == MVMethodType.MILNE_SIMPSON);
        }

        public bool isAdamsBashforth()
        {
            return (mvMethodType == MVMethodType.ADAMS_BASHFORTH);
        }

        //
        // returns Method-Type as string
        //
        public static string getMethodInfoString(MVMethodType t)
        {
            // Every enum value has a case here, so the default applies only to ints outside the
            // enum, such as a type read from a file.
            switch(t)
            {
                case MVMethodType.UNDEFINED: return "undefined";
                case MVMethodType.BASE_DEFINITION: return "Base-Definition";
                case MVMethodType.SYMBOLIC: return "symbolisch";
                case MVMethodType.NUMERIC_ADDFCT: return "numerisch";
                case MVMethodType.DIRECTION_FIELD: return "Richtungsfeld";
                case MVMethodType.EULER: return "Euler";
                case MVMethodType.EULER_IMPROVED: return "verb. Euler";
                case MVMethodType.SYMBOLIC_FULL_SOLUTION: return "symbolische Lsg.";
                case MVMethodType.HEUN: return "Heun";
                case MVMethodType.RUNGE_KUTTA: return "Runge-Kutta";
                case MVMethodType.MIDPOINT: return "Mittelpunkt";
                case MVMethodType.MILNE_SIMPSON: return "Milne-Simpson";
                case MVMethodType.ADAMS_BASHFORTH: return "Adams-Bashforth";

                default: return "no matching Method!"; 
            }
        }
        #region File-IO

        public void writeToFile(System.IO.BinaryWriter binWriter)
        {
            // The type is always written, as its tag followed by the int value. Pen and legend
            // follow only when they are non-null.
            binWriter.Write((int)MVMethodFid.FID_METHOD_TYPE);
            binWriter.Write((int)mvMethodType);

            if (mvPen != null)
            {
                binWriter.Write((int)MVMethodFid.FID_PEN);
                mvPen.writeToFile(binWriter);
            }
            if(mvLegend != null)
            {
                binWriter.Write((int)MVMethodFid.FID_LEGEND);
                mvLegend.writeToFile(binWriter);
            }


            // must be last
            binWriter.Write((int)MVMethodFid.FID_END);
        }

        public bool readFromFile(BinaryReader binReader)
        {
            bool bRead = true;

            // Reset first, so a stream without a type tag leaves the method UNDEFINED.
            mvMethodType = MVMethodType.UNDEFINED;


            MVMethodFid fid = (MVMethodFid)binReader.ReadInt32();

            while (fid != MVMethodFid.FID_END && bRead == true)
            {
                switch (fid)
                {
                    case MVMethodFid.FID_END: break;
                    case MVMethodFid.FID_METHOD_TYPE:
                        // The int is cast without checking it against the enum. An unknown value
                        // makes typeName return "Undefined" and gives false from every predicate.
                        mvMethodType = (MVMethodType)binReader.ReadInt32();
                        break;
                    case MVMethodFid.FID_PEN:
                        // A new pen replaces any previous one. If the stream has no pen tag, the
                        // pen held before reading remains, and the legend behaves the same way.
                        mvPen = new MVPen();
                        bRead = mvPen.readFromFile(binReader);
                        break;
                    case MVMethodFid.FID_LEGEND:
                        mvLegend = new MVLegendData();
                        bRead = mvLegend.readFromFile(binReader);
                        break;

                    // An unknown tag aborts with false, leaving the reader positioned just after
                    // that tag.
                    default: return false;
                }
                fid = (MVMethodFid)binReader.ReadInt32();
            }
            // Returns false when a pen or legend read failed, since the loop stops at that point.
            return bRead;
        }


        #endregion

    }
}
