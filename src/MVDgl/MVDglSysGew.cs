/*
 * Integrates a linear system of ordinary differential equations Y' = A·Y + rt for several
 * functions and fills a point table from x0 outward in both directions. MVDglSysFct holds one
 * function's name, its derivative start values y0 and its plot style. MVDglSysGew holds the list
 * of these functions together with matrix A, vector rt and the y-function array, and provides deep
 * copies and tagged binary reads and writes. prepareSinglePlot checks the dimensions and hands off
 * to the one-step or multistep routine. Those routines bind live scalars into a y-vector and call
 * evalDgl at every stage. isSolutionSelfCheck substitutes the full solutions back into the
 * highest-derivative rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelvaVel;
using System.Numerics;

namespace MVDgl
{ 
    /// <summary>
    /// Every routine below uses the same index layout. Functions are taken in list order. yVektor
    /// and the columns of A hold each function's y, yd1, ... up to one below its order. The rows of
    /// A·yVektor+rt line up with yVektor, so row i is the derivative of yVektor row i, and the last
    /// row of each function's block is that function's highest derivative. The yi and yiValue
    /// arrays add one extra slot per function for that highest derivative. Example: functions y and
    /// z of orders 2 and 1 give yVektor (y, yd1, z) and yi (y, yd1, yd2, z, zd1).
    /// </summary>
    public class MVDglSysGew : MVDglGew
    {
        /// <summary>
        /// One function of the system. Its order is not stored; it is read off the length of y0.
        /// resizeOrder is what changes the order while keeping the start values that already exist.
        /// </summary>
        public class MVDglSysFct
        {
            /// <summary>
            /// The axis a function is drawn against. DEFAULT is declared equal to LEFT, so both are
            /// the same value and are written to the file as the same int.
            /// </summary>
            public enum MVDglSysGewCoordSys { NONE = 0, LEFT, RIGHT, DEFAULT = LEFT };

            /// <summary>
            /// Field tags of the binary record. writeToFile puts each tag before its payload, and
            /// readFromFile switches on the tag until it sees FID_END. These numbers are therefore
            /// part of the stored format, and a number the reader does not know makes the read
            /// fail.
            /// </summary>
            private enum MVDglSysGewFctFid
            {
                FID_NAME = 1,
                FID_Y0,
                FID_COORDSYS,
                FID_PEN,
                FID_LEGEND,
                /// <summary>
                /// readFromFile handles this tag, but writeToFile never emits it. It therefore only
                /// arrives through data read from a stream.
                /// </summary>
                FID_SYMBOLIC_SOLUTION,
                /// <summary>
                /// End marker. Both record loops stop when they read 999.
                /// </summary>
                FID_END = 999
            }

            /// <summary>
            /// Base for all derivative names. An empty or null name makes getDiff_N_name fall back
            /// to y, yd1, ... instead.
            /// </summary>
            public string name;
            /// <summary>
            /// Start values at x0, one per derivative below the order: y0[0] is the function itself
            /// and y0[k] is its k-th derivative. The step routines read y0[0] up to y0[order−1].
            /// Null means order 0.
            /// </summary>
            public MCScalar[] y0;
            /// <summary>
            /// Non-null only while reading. MVDglSysGew.readFromFile moves a non-empty solution
            /// into an add-function entry and then sets this field back to null.
            /// </summary>
            public MCFct symbolicSolutionOfSysFct;
            /// <summary>
            /// Written as an int under FID_COORDSYS. The constructor sets LEFT.
            /// </summary>
            public MVDglSysGewCoordSys visibleInCoordSys;
            /// <summary>
            /// Pen of this function's curve. It is also the first choice for the pen of an
            /// add-function created from a symbolic solution read with this function.
            /// </summary>
            public MVPen mvPen;
            /// <summary>
            /// Optional legend. When null, the FID_LEGEND tag is simply left out of the record.
            /// </summary>
            public MVLegendData mvLegend;

            /// <summary>
            /// The order is derived from y0: null gives 0, and three start values give 3. The step
            /// routines then reserve 3+1 yi slots for this function, the extra one holding yd3.
            /// </summary>
            public int nth_order { get { return ((y0 != null) ? y0.Length : 0); } }

            /// <summary>
            /// The name is empty, so derivative names fall back to y, yd1, ....
            /// </summary>
            public MVDglSysFct() : this(String.Empty) {}
            /// <summary>
            /// A new function starts with order 0 (y0 null), on the left axis, with a fresh pen and
            /// no legend. The step routines read y0[0] of every function, so a function needs an
            /// order of at least 1, set through resizeOrder, before it can take part in a run.
            /// </summary>
            public MVDglSysFct(string n)
            {
                name = n;
                y0 = null;
                symbolicSolutionOfSysFct = null;
                visibleInCoordSys = MVDglSysGewCoordSys.LEFT;
                mvPen = new MVPen();
                mvLegend = null;
            }

            /// <summary>
            /// Copy constructor. It copies cp into this through cp.copyTo, so all copy rules are
            /// kept in copyTo.
            /// </summary>
            public MVDglSysFct(MVDglSysFct cp) { cp.copyTo(this); }
            /// <summary>
            /// Returns a new instance filled by copyTo from this function.
            /// </summary>
            public MVDglSysFct getCopy()
            {
                MVDglSysFct cp = new MVDglSysFct();
                this.copyTo(cp);
                return cp;
            }
            /// <summary>
            /// Copies into cp. cp gets a new y0 array, and each scalar, the symbolic solution, the
            /// pen and the legend are taken through their own getCopy. Null members, including null
            /// y0 elements, stay null in cp.
            /// </summary>
            public void copyTo(MVDglSysFct cp) 
            {
                cp.name = name;

                if (y0 != null)
                {
                    cp.y0 = new MCScalar[y0.Length];
                    for (int i = 0; i < y0.Length; ++i)
                        cp.y0[i] = ((y0[i] != null) ? y0[i].getCopy() : null);
                }
                else
                    cp.y0 = null;

                cp.symbolicSolutionOfSysFct = ((symbolicSolutionOfSysFct != null) ? symbolicSolutionOfSysFct.getCopy() : null);
                cp.visibleInCoordSys = visibleInCoordSys;
                cp.mvPen = ((mvPen != null) ? mvPen.getCopy() : null);
                cp.mvLegend = ((mvLegend != null) ? mvLegend.getCopy() : null);
            }

            /// <summary>
            /// Builds the symbol name of the i-th derivative. For i = 0 it returns the name itself;
            /// otherwise it returns name + "d" + i, where format D1 only sets a minimum width of
            /// one digit. Example: name x gives x, xd1, xd12; an empty name gives y, yd1. The step
            /// routines look up and create their scalars under these names, so A and rt must spell
            /// derivatives exactly this way.
            /// </summary>
            public string getDiff_N_name(int i)
            {
                if ((name == null) || (name.Length == 0))
                    return ((i != 0) ? ("yd" + i.ToString("D1")) : "y");

                return ((i != 0) ? (name + "d" + i.ToString("D1")) : name);
            }

            /// <summary>
            /// Returns the raw name. An empty name therefore stays empty here, while
            /// getDiff_N_name(0) returns y.
            /// </summary>
            public string getPlotYNameString() { return name; }

            /// <summary>
            /// Sets the order to nth by rebuilding y0. Entries that already existed are rebuilt
            /// from the old scalar under the regenerated name; new entries start at 0.0 as
            /// INTERMEDIATE. Example for function x: going from order 1 to order 3 builds x from
            /// the old y0[0] and adds xd1 = 0 and xd2 = 0. Going back down to 1 drops xd1 and xd2.
            /// </summary>
            public void resizeOrder(int nth) 
            {
                MCScalar[] oldY0 = y0;
                // An nth of 0 or below removes all start values, so nth_order becomes 0.
                if (nth <= 0)
                {
                    y0 = null;
                    return;
                }

                // A new array is always created, so every entry gets its name from the current
                // function name, which also applies a rename.
                y0 = new MCScalar[nth];
                for (int i = 0; i < nth; ++i)
                    if ((oldY0 != null) && (i < oldY0.Length))
                        y0[i] = new MCScalar(getDiff_N_name(i), oldY0[i]);
                    else
                        y0[i] = new MCScalar(getDiff_N_name(i), 0.0, MCScalar.MCScalarType.INTERMEDIATE);
            }

            /// <summary>
            /// Writes a tagged record. The name is always written. y0 is written as a count plus
            /// its scalars, but only when present. The axis is always written; the pen and legend
            /// only when set; then comes FID_END. symbolicSolutionOfSysFct is not written.
            /// readFromFile accepts these tags in any order.
            /// </summary>
            public void writeToFile(System.IO.BinaryWriter binWriter)
            {
                binWriter.Write((int)MVDglSysGewFctFid.FID_NAME);
                binWriter.Write(name);

                if (y0 != null)
                {
                    binWriter.Write((int)MVDglSysGewFctFid.FID_Y0);
                    // The count comes first so readFromFile can size the array before it reads the
                    // scalars.
                    binWriter.Write(y0.Length);
                    for (int i = 0; i < y0.Length; ++i)
                        y0[i].writeToFile(binWriter);
                }

                // The axis is always written, so a record written here always restores
                // visibleInCoordSys.
                binWriter.Write((int)MVDglSysGewFctFid.FID_COORDSYS); binWriter.Write((int)visibleInCoordSys);
                if (mvPen != null)
                {
                    binWriter.Write((int)MVDglSysGewFctFid.FID_PEN);
                    mvPen.writeToFile(binWriter);
                }
                if (mvLegend != null)
                {
                    binWriter.Write((int)MVDglSysGewFctFid.FID_LEGEND);
                    mvLegend.writeToFile(binWriter);
                }

                // Closes the record. MVDglSysGew.readFromFile depends on this marker to get back
                // to its own tag loop.
                binWriter.Write((int)MVDglSysGewFctFid.FID_END);
            }

            /// <summary>
            /// Reads tags until FID_END. symbolicSolutionOfSysFct and y0 are reset first. The name,
            /// axis, pen and legend keep their current values when their tag is absent. Returns
            /// false on an unknown tag or when a nested read fails; the stream is then left
            /// positioned inside the record.
            /// </summary>
            public bool readFromFile(System.IO.BinaryReader binReader)
            {
                bool rc = true;

                symbolicSolutionOfSysFct = null;

                y0 = null;

                // The next tag is read in the loop step, before rc is tested, so after a failed
                // nested read one more int is consumed before the loop ends. The tag is cast
                // without a range check, and any value outside the enum lands in the default
                // branch.
                for (MVDglSysGewFctFid fid = (MVDglSysGewFctFid)binReader.ReadInt32(); (fid != MVDglSysGewFctFid.FID_END) && rc; fid = (MVDglSysGewFctFid)binReader.ReadInt32())
                    switch (fid)
                    {
                        case MVDglSysGewFctFid.FID_END: break;

                        case MVDglSysGewFctFid.FID_NAME: name = binReader.ReadString(); break;
                        case MVDglSysGewFctFid.FID_Y0:
                            {
                                // dim_y0 sizes the array. Reading stops at the first scalar that
                                // fails, and the later entries are left null.
                                int dim_y0 = binReader.ReadInt32();
                                y0 = new MCScalar[dim_y0];
                                for (int i = 0; (i < dim_y0) && rc; ++i)
                                {
                                    // Each start value is read into a new MCScalar.
                                    y0[i] = new MCScalar();
                                    rc = y0[i].readFromFile(binReader);
                                }
                            }
                            break;
                        case MVDglSysGewFctFid.FID_SYMBOLIC_SOLUTION:
                            {
                                // A read symbolic solution is kept only until
                                // MVDglSysGew.readFromFile converts it.
                                symbolicSolutionOfSysFct = new MCFct();
                                rc = symbolicSolutionOfSysFct.readFromFile(binReader);
                            }
                            break;

                        // Cast without a range check, so any stored int becomes a
                        // MVDglSysGewCoordSys value.
                        case MVDglSysGewFctFid.FID_COORDSYS: visibleInCoordSys = (MVDglSysGewCoordSys)binReader.ReadInt32(); break;
                        case MVDglSysGewFctFid.FID_PEN:
                            {
                                // Replaces the pen set by the constructor with a freshly read one.
                                mvPen = new MVPen();
                                rc = mvPen.readFromFile(binReader);
                            }
                            break;
                        case MVDglSysGewFctFid.FID_LEGEND:
                            {
                                mvLegend = new MVLegendData();
                                rc = mvLegend.readFromFile(binReader);
                            }
                            break;

                        // An unknown tag ends the read at once with false; nothing after it in the
                        // record is consumed.
                        default: return false;
                    }
                return rc;
            }
        }

        /// <summary>
        /// Functions of the system in list order. This order fixes the block order in yVektor, in
        /// the columns of A, in the yi slots and in dataPt, where function k is column k+1.
        /// </summary>
        public List<MVDglSysFct> mvDglSysFctList;

        /// <summary>
        /// Coefficient matrix of the system, nth_order × nth_order as checked by prepareSinglePlot.
        /// Its element strings may name the variable and the derivative names; in that case evalDgl
        /// re-evaluates it at every call. The step routines rename this object itself to _AMatrix.
        /// </summary>
        public MCMat A;
        /// <summary>
        /// Inhomogeneous column of the system, nth_order × 1. evalDgl adds it to A·yVektor, and the
        /// step routines rename it to _rtVektor.
        /// </summary>
        public MCMat rt;
        /// <summary>
        /// Y-function array. prepareSinglePlot refuses to run without it and normalizes its strings
        /// in place. It is copied, written, read and symbol-exchanged together with the other data.
        /// </summary>
        public MCFct[] mcYFctSys;

        /// <summary>
        /// Set by the step routines after their first evalDgl. It is true when any element of A
        /// depends on the variable or on any derivative name, and then evalDgl re-evaluates A at
        /// every call. copyTo does not copy it, since every prepare run sets it before use.
        /// </summary>
        private bool isADependentOft;
        /// <summary>
        /// The same as isADependentOft, but for rt.
        /// </summary>
        private bool isRtDependentOft;
        
        /// <summary>
        /// Tags of the system's own record, which is written after the base class record. The same
        /// fixed-number rule applies as for the function tags.
        /// </summary>
        private enum MVDglSysGewDefFid
        {
            FID_SYSFCT_LISTELEMENT = 1,
            FID_MAT_A,
            FID_VECTOR_RT,
            FID_YFCTSYS,
            FID_END = 999
        }

        /// <summary>
        /// Order limits kept as constants: 1 to 200 for the whole system and 1 to 10 for a single
        /// function.
        /// </summary>
        public const int Const_MinOrder = 1;
        public const int Const_MaxOrder = 200;
        public const int Const_MinSingleOrder = 1;
        public const int Const_MaxSingleOrder = 10;
        /// <summary>
        /// Marker value for nth_order before a system has been sized; the constructor starts with
        /// it.
        /// </summary>
        public const int Const_OrderUndefined = -1;

        public MVDglSysGew() : this(String.Empty) {}
        /// <summary>
        /// A new system starts with no functions and no A, rt or y-functions. The variable is t,
        /// the range runs from −1 to 10 around x0 = 0, and the step is 0.1. With these values the
        /// step routines make n_o = 10 steps towards −1 and n_s = 100 steps towards 10.
        /// </summary>
        public MVDglSysGew(string n) : base(n) 
        {  
            nth_order = Const_OrderUndefined;
            mvDglSysFctList = new List<MVDglSysFct>();
            A = null;
            rt = null;
            mcYFctSys = null;
            variable = "t";
            xmin = -1.0;
            xmax = 10.0;
            h = 0.1;
            x0 = 0.0;
        }

        /// <summary>
        /// Builds a system for another calculation method from pOrgDglSys. The base constructor
        /// takes the method type. The function list, A, rt and the y-function array are taken
        /// through getCopy into new containers, and null members stay null.
        /// </summary>
        public MVDglSysGew(MVDglSysGew pOrgDglSys, MVDglMethod.MVMethodType t) : base(pOrgDglSys, t)
        {
            if (pOrgDglSys.mvDglSysFctList != null)
            {
                mvDglSysFctList = new List<MVDglSysFct>();
                foreach (MVDglSysFct refFct in pOrgDglSys.mvDglSysFctList)
                    mvDglSysFctList.Add(refFct.getCopy());
            }
            else
                mvDglSysFctList = null;

            // Matrices are copied whole; null stays null, so a system without A stays without one.
            A = ((pOrgDglSys.A != null) ? pOrgDglSys.A.getCopy() : null);
            rt = ((pOrgDglSys.rt != null) ? pOrgDglSys.rt.getCopy() : null);
            if (pOrgDglSys.mcYFctSys != null)
            {
                mcYFctSys = new MCFct[pOrgDglSys.mcYFctSys.Length];
                for (int i = 0; i < pOrgDglSys.mcYFctSys.Length; ++i)
                    mcYFctSys[i] = ((pOrgDglSys.mcYFctSys[i] != null) ? pOrgDglSys.mcYFctSys[i].getCopy() : null);
            }
            else
                mcYFctSys = null;
        }

        /// <summary>
        /// Copy constructor. The base parameterless constructor runs first, then cp.copyTo
        /// overwrites both base and own fields, including the function list.
        /// </summary>
        public MVDglSysGew(MVDglSysGew cp) { cp.copyTo(this); }
        /// <summary>
        /// Returns a new system filled by copyTo. The return type is the common plot type, so
        /// callers cast the result if they need system members.
        /// </summary>
        public override MVSinglePlot getCopy()
        {
            MVDglSysGew cp = new MVDglSysGew();
            this.copyTo(cp);
            return cp;
        }
        /// <summary>
        /// Copies the base fields first, then the function list, A, rt and the y-function array
        /// into new containers via getCopy; null stays null. The two dependency flags are not
        /// copied, because each prepare run sets them before evalDgl uses them.
        /// </summary>
        public void copyTo(MVDglSysGew cp) 
        {
            base.copyTo(cp);

            if (mvDglSysFctList != null)
            {
                cp.mvDglSysFctList = new List<MVDglSysFct>();
                foreach (MVDglSysFct refFct in mvDglSysFctList)
                    cp.mvDglSysFctList.Add(refFct.getCopy());
            }
            else
                cp.mvDglSysFctList = null;

            cp.A = ((A != null) ? A.getCopy() : null);
            cp.rt = ((rt != null) ? rt.getCopy() : null);
            if (mcYFctSys != null)
            {
                cp.mcYFctSys = new MCFct[mcYFctSys.Length];
                for (int i = 0; i < mcYFctSys.Length; ++i)
                    cp.mcYFctSys[i] = ((mcYFctSys[i] != null) ? mcYFctSys[i].getCopy() : null);
            }
            else
                cp.mcYFctSys = null;
        }

        /// <summary>
        /// Writes the base record first, then one FID_SYSFCT_LISTELEMENT per function, then A, rt
        /// and the y-function array, each only when set, then FID_END. readFromFile reads in the
        /// same two stages.
        /// </summary>
        public override void writeToFile(System.IO.BinaryWriter binWriter)
        {
            base.writeToFile(binWriter);

            if (mvDglSysFctList != null)
                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                {
                    // Each function is its own tagged sub-record that ends in its own FID_END, so
                    // the reader can return to this loop after each one.
                    binWriter.Write((int)MVDglSysGewDefFid.FID_SYSFCT_LISTELEMENT);
                    sysFct.writeToFile(binWriter);
                }

            if (A != null)
            {
                binWriter.Write((int)MVDglSysGewDefFid.FID_MAT_A);
                A.writeToFile(binWriter);
            }

            if (rt != null)
            {
                binWriter.Write((int)MVDglSysGewDefFid.FID_VECTOR_RT);
                rt.writeToFile(binWriter);
            }

            // The y-function array is written as a count followed by each element; readFromFile
            // sizes the array from that count.
            if (mcYFctSys != null)
            {
                binWriter.Write((int)MVDglSysGewDefFid.FID_YFCTSYS);
                binWriter.Write(mcYFctSys.Length);
                for (int i = 0; i < mcYFctSys.Length; ++i)
                    mcYFctSys[i].writeToFile(binWriter);
            }

            binWriter.Write((int)MVDglSysGewDefFid.FID_END);
        }

        /// <summary>
        /// Reads the base record, then the system's own tags up to FID_END. Lists and matrices are
        /// reset first, so absent tags leave them empty or null. Symbolic solutions found on
        /// functions become USERS_SYMBOLIC_FCT add-functions. If the base record brought a
        /// symbolicSolution, it is dropped together with every symbolic method. Returns false on a
        /// failed base read, an unknown tag or a failed nested read.
        /// </summary>
        public override bool readFromFile(System.IO.BinaryReader binReader) 
        {
            bool rc = true;

            // A fresh list, so read functions are appended to it rather than to the functions held
            // before.
            mvDglSysFctList = new List<MVDglSysFct>();

            A = null;
            rt = null;
            mcYFctSys = null;

            // The base record comes first in the stream, so its read must succeed before the
            // system's own tags can be reached.
            if (!base.readFromFile(binReader))
                return false;

            // As in the function reader, the loop step reads the next tag before rc is checked.
            for (MVDglSysGewDefFid fid = (MVDglSysGewDefFid)binReader.ReadInt32(); (fid != MVDglSysGewDefFid.FID_END) && rc; fid = (MVDglSysGewDefFid)binReader.ReadInt32())
                switch (fid)
                {
                    case MVDglSysGewDefFid.FID_END: break;

                    case MVDglSysGewDefFid.FID_SYSFCT_LISTELEMENT:
                        {
                            MVDglSysFct newSysFct = new MVDglSysFct();
                            // Only a function that was read successfully is added to the list.
                            rc = newSysFct.readFromFile(binReader);
                            if (rc)
                                mvDglSysFctList.Add(newSysFct);

                            // A function read with a non-empty symbolic solution is converted. Its
                            // solution becomes an add-function of type USERS_SYMBOLIC_FCT, named
                            // like the function, and the function's field is cleared at the end of
                            // this block. A solution with an empty string is left on the function
                            // as it is.
                            if (rc && (newSysFct.symbolicSolutionOfSysFct != null) && (newSysFct.symbolicSolutionOfSysFct.fctStr.Length > 0))
                            {
                                MVAddDglFct addFct = new MVAddDglFct(newSysFct.name);
                                // The function object read from the stream is handed over as is;
                                // only its name is set to the function's name.
                                addFct.mcFct = newSysFct.symbolicSolutionOfSysFct;
                                addFct.mcFct.name = newSysFct.name;
                                addFct.mvAddFctType = MVAddDglFct.MVAddFctType.USERS_SYMBOLIC_FCT;
                                {
                                    // The add-function is visible only if a symbolic method is in
                                    // mvMethodList at this moment. This test runs before the
                                    // symbolic methods are removed at the end of the read, so the
                                    // order matters.
                                    MVDglMethod mvMethod = mvMethodList.Find(x => x.isSymbolic());
                                    addFct.visible = (mvMethod != null);
                                    // Pen and legend come from the function when set, otherwise
                                    // from the symbolic method, otherwise they stay null.
                                    addFct.mvPen = ((newSysFct.mvPen != null) ? newSysFct.mvPen.getCopy() : ((mvMethod != null) ? mvMethod.mvPen.getCopy() : null));
                                    addFct.mvLegend = ((newSysFct.mvLegend != null) ? newSysFct.mvLegend.getCopy() : ((mvMethod != null) ? mvMethod.mvLegend.getCopy() : null));
                                }
                                mvAddFctList.Add(addFct);
                                // Cleared, so the converted solution is held only by the
                                // add-function.
                                newSysFct.symbolicSolutionOfSysFct = null;
                            }
                        }
                        break;
                    case MVDglSysGewDefFid.FID_MAT_A: 
                        {
                            A = new MCMat();
                            rc = A.readFromFile(binReader);
                        }
                        break;
                    case MVDglSysGewDefFid.FID_VECTOR_RT: 
                        {
                            rt = new MCMat();
                            rc = rt.readFromFile(binReader);
                        }
                        break;
                    
                    case MVDglSysGewDefFid.FID_YFCTSYS:
                        {
                            // Count first, then each element. A failing element stops the loop and
                            // leaves the rest of the array null.
                            int dim_mcYFctSys = binReader.ReadInt32();
                            mcYFctSys = new MCFct[dim_mcYFctSys];
                            for (int i = 0; (i < dim_mcYFctSys) && rc; ++i)
                            {
                                mcYFctSys[i] = new MCFct();
                                rc = mcYFctSys[i].readFromFile(binReader);
                            }
                        }
                        break;

                    // Unknown tag: returns false at once.
                    default: return false;
                }

            // A symbolicSolution from the base record is dropped and every symbolic method is
            // removed, so mvMethodList is left with only non-symbolic methods, next to any
            // converted add-functions.
            if (symbolicSolution != null)
            {
                symbolicSolution = null;
                mvMethodList.RemoveAll(x => x.isSymbolic());
            }

            return rc;
        }

        /// <summary>
        /// Reports DGLSYSGEW as the plot type.
        /// </summary>
        public override MVSinglePlot.MVSinglePlotType getSinglePlotType() { return MVSinglePlotType.DGLSYSGEW; }

        /// <summary>
        /// A name belongs to this plot if the base says so, or if it is any derivative name of any
        /// function, including the highest one. Example: function x of order 2 claims x, xd1 and
        /// xd2.
        /// </summary>
        public override bool isVariableInPlot(string k)
        {
            if (base.isVariableInPlot(k))
                return true;

            // The loop runs up to order inclusive, so the highest-derivative name, which has no
            // start value, also counts as a plot variable.
            foreach (MVDglSysFct sysFct in mvDglSysFctList)
                for (int i = 0; i < sysFct.nth_order + 1; ++i)
                    if (String.Compare(sysFct.getDiff_N_name(i), k) == 0)
                        return true;

            return false;
        }

        /// <summary>
        /// A symbol counts as a constant in use only if it is not a plot variable. After that the
        /// base decides, and if it says no, A and rt are searched. Names such as xd1 therefore
        /// never count as constants, even when A uses them.
        /// </summary>
        public override bool isAsConstantInUse(string k)
        {
            if (isVariableInPlot(k)) return false;
            if (base.isAsConstantInUse(k)) return true;

            if (MVExpression.containsSymbol(k, A)) return true;
            if (MVExpression.containsSymbol(k, rt)) return true;

            return false;
        }

        /// <summary>
        /// Renames a symbol in the base data, in A, in rt and in each non-null y-function. Returns
        /// the sum of the replacement counts reported by those calls.
        /// </summary>
        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            int szr = 0;
            szr += base.exchangeSymbolFromTo(oldSymbol, newSymbol);

            if (A != null) szr += A.exchangeSymbolFromTo(oldSymbol, newSymbol);
            if (rt != null) szr += rt.exchangeSymbolFromTo(oldSymbol, newSymbol);
            if (mcYFctSys != null)
                for (int i = 0; i < mcYFctSys.Length; ++i)
                    if (mcYFctSys[i] != null) szr += mcYFctSys[i].exchangeSymbolFromTo(oldSymbol, newSymbol);

            return szr;
        }

        /// <summary>
        /// Returns true at the first element of M that the evaluator does not find independent of
        /// symbol t. Returns false if every element is independent or M has no elements. Here t is
        /// a parameter, and callers pass the variable or a derivative name.
        /// </summary>
        private bool isMatDependentOf(MCExpressionEval mcExpressionEval, MCMat M, string t)
        {
            for (int row = 0; row < M.rows; ++row)
                for (int col = 0; col < M.columns; ++col)
                    if (!mcExpressionEval.isReallyIndependentOf(M.m[row, col].str_value, t))
                        return true;

            return false;
        }

        /// <summary>
        /// Computes the right-hand side A·yVektor + rt into resultMat. yVektor holds the same
        /// scalar objects as yi, so whatever values the caller has put into yi are the values that
        /// get multiplied. A and rt are re-evaluated only while their dependency flags are set. The
        /// first error code stops the remaining steps and is returned.
        /// </summary>
        private MCMat.MCMatError evalDgl(MCExpressionEval mcExpressionEval, MCMat yVektor, MCMat resultMat)
        {
            MCMat.MCMatError rc = MCMat.MCMatError.NOERROR;

            // Scratch matrix for A·yVektor. A new one is made per call, so nothing from an earlier
            // call carries over.
            MCMat tmpMat = new MCMat("tmp");

            // Both flags are true for the first call of a run, so A and rt are evaluated at least
            // once. Later calls skip a constant matrix and reuse its last numeric values.
            if (isADependentOft && (rc == MCMat.MCMatError.NOERROR)) rc = MCMatSymbolic.evalMat(mcExpressionEval, A);
            if (isRtDependentOft && (rc == MCMat.MCMatError.NOERROR)) rc = MCMatSymbolic.evalMat(mcExpressionEval, rt);

            // The product comes first, then the sum with rt into resultMat, each only if the
            // previous step returned NOERROR.
            if (rc == MCMat.MCMatError.NOERROR) rc = MCMat.matProduct(A, yVektor, tmpMat);
            if (rc == MCMat.MCMatError.NOERROR) rc = MCMat.add(tmpMat, rt, resultMat);

            return rc;
        }

        /// <summary>
        /// Columns of dataPt: column 0 holds x and columns 1..Count hold the functions, so
        /// add-functions start at Count+1. Example: two functions give an offset of 3.
        /// </summary>
        public override int getAddFctArrayOffset() { return (mvDglSysFctList.Count + 1); }

        /// <summary>
        /// Checks the full solutions against the system at x = sscX0. For each function it finds
        /// the add-function that is its full solution, simplifies it with that add-function's own
        /// scalars, and derives it up to the function's order. It then evaluates the residual of
        /// the function's highest-derivative row of Y' = A·Y + rt. Returns
        /// FAILED_BY_TOLERANCE_ERROR if any residual exceeds sscTolerance, and reports the largest
        /// absolute residual in sscMaxErrorDistance.
        /// </summary>
        public override MVDglGewSelfCheckError isSolutionSelfCheck(List<MCScalar> globalScalarList, double sscX0, double sscTolerance, out double sscMaxErrorDistance)
        {
            MVDglGewSelfCheckError rc = MVDglGewSelfCheckError.NO_ERROR;

            // Set before any early return, so callers always get a defined value, even on
            // NOT_SOLVED.
            sscMaxErrorDistance = 0.0;
            // With no full solution at all there is nothing to check.
            if ((mvAddFctList == null) || (mvAddFctList.Count(x => x.isFullSolution()) == 0))
                return MVDglGewSelfCheckError.NOT_SOLVED;
            // A count that differs from the number of functions means the solutions cannot be
            // paired one to one with the functions.
            if (mvAddFctList.Count(x => x.isFullSolution()) != mvDglSysFctList.Count)
                return MVDglGewSelfCheckError.NR_OF_FULLSOLUTIONS_ERROR;

            MCExpressionEval mcExpressionEval;
            MCExpressionSimplify mcExpressionSimplify;
            MCExpressionPlausibility mcSolutionPlausibility;
            MCExpressionDerivative mcExpressionDerivative;

            List<MCFct> mcFctList = new List<MCFct>();
            List<MCScalar> scalarList = new List<MCScalar>();
            MCScalar sscScalar;

            // Works on getCopy copies of the global scalars. The entry named like the variable is
            // set to sscX0, or inserted at the front when it is absent.
            foreach (MCScalar sc in globalScalarList) scalarList.Add(sc.getCopy());
            sscScalar = scalarList.Find(x => String.Compare(x.name, variable) == 0);
            if (sscScalar == null)
            {
                sscScalar = new MCScalar(variable, sscX0, MCScalar.MCScalarType.INTERMEDIATE);
                scalarList.Insert(0, sscScalar);
            }
            else
                (new MCScalar(variable, sscX0, MCScalar.MCScalarType.INTERMEDIATE)).copyTo(sscScalar);

            // Full-solution add-function names carry a prefix of prefixLen = 3 characters. The
            // prefix is cut off and the rest is compared with the function's name. Example: yF_x
            // pairs with function x.
            int prefixLen = "yF_".Length;
            // The derivative engine works on the scalar copies, which include the variable at
            // sscX0.
            mcExpressionDerivative = new MCExpressionDerivative(scalarList, null, null);


            // yFdi[k][i] will hold the i-th derivative of function k's solution, for i from 0 to
            // the function's order. Each entry is named with getDiff_N_name(i) so the residual can
            // refer to it by the derivative name.
            MCFct[][] yFdi = new MCFct[mvDglSysFctList.Count][];   // yFdi[<Index of mvDglSysFct>][<n-ter Ableitung]
            MCFct[] yF = new MCFct[mvDglSysFctList.Count];         // yF[<Index of mvDglSysFct>]
            for (int k = 0; k < mvDglSysFctList.Count; k++)
            {
                // Pairs the function with the full solution whose name, without the prefix, equals
                // the function's base name. If there is no such partner,
                // ADDFCT_FULLSOLUTION_NOTFOUND is returned at once.
                MVAddDglFct mvAddDglFctFind = mvAddFctList.Find(x => x.isFullSolution() && (String.Compare(x.name.Substring(prefixLen), mvDglSysFctList[k].getDiff_N_name(0)) == 0));
                if (mvAddDglFctFind == null)
                    return MVDglGewSelfCheckError.ADDFCT_FULLSOLUTION_NOTFOUND;

                // symScalarList starts as a new list over the same scalar objects. The
                // add-function's scalars are copied, marked with substituteFlag and put at the
                // front, replacing any scalar of the same name.
                List<MCScalar> symScalarList = new List<MCScalar>(scalarList);
                foreach (MCScalar sc in mvAddDglFctFind.mcScalarList)
                {
                    MCScalar scCopy = sc.getCopy();
                    scCopy.substituteFlag = true;
                    symScalarList.RemoveAll(x => String.Compare(x.name, scCopy.name) == 0);
                    symScalarList.Insert(0, scCopy);
                }
                mcExpressionSimplify = new MCExpressionSimplify(symScalarList, null, null);

                // yF[k] is the simplified solution string, named after the function (for example
                // x), so the residual can call it by that name.
                yF[k] = new MCFct(mvDglSysFctList[k].getDiff_N_name(0), mcExpressionSimplify.simplify(mvAddDglFctFind.mcFct.fctStr).simplified_Str);

                // One entry per derivative order from 0 to the order; entry 0 is the simplified
                // solution itself.
                yFdi[k] = new MCFct[mvDglSysFctList[k].nth_order + 1]; yFdi[k][0] = yF[k];
                for (int i = 1; i < yFdi[k].Length; ++i)
                {
                    yFdi[k][i] = new MCFct(mvDglSysFctList[k].getDiff_N_name(i));
                    // Each derivative is taken from the previous one with respect to the variable,
                    // so entry i is the i-th derivative. A result that is not a string throws, and
                    // the exception leaves this method.
                    MCExpressionDerivative.MCDerResult mcDerResult = mcExpressionDerivative.derive(yFdi[k][i - 1].fctStr, variable, true, true);
                    if (!mcDerResult.isString()) throw new Exception("Ableitung der vollständigen Lösung liefert keinen Funktions-String!");
                    yFdi[k][i].fctStr = mcDerResult.str;
                }

                // Each derivative function is added to the function list, and any scalar of the
                // same name is removed, so only the function carries that name in the evaluator's
                // lists.
                for (int i = 0; i < yFdi[k].Length; ++i)
                {
                    scalarList.RemoveAll(x => String.Compare(x.name, yFdi[k][i].name) == 0);
                    mcFctList.Add(yFdi[k][i]);
                }
            }

            // One evaluator over the scalars and all derivative functions also backs the
            // simplifier and the plausibility check.
            mcExpressionEval = new MCExpressionEval(scalarList, null, mcFctList);
            mcExpressionSimplify = new MCExpressionSimplify(mcExpressionEval);
            mcSolutionPlausibility = new MCExpressionPlausibility(mcExpressionEval, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);

            // strtRow adds up the functions' orders, so strtRow−1 is the last row of the current
            // function's block. strtCol walks the columns of A in yVektor order for that row.
            int strtRow = 0;
            int strtCol = 0;
            for (int k = 0; k < mvDglSysFctList.Count; ++k)
            {
                strtRow += mvDglSysFctList[k].nth_order;                  // Rechnung erfolgt über höchste Ableitung in der Matrizengleichung
                strtCol = 0;
                // The residual starts as the highest-derivative name of function k, for example
                // xd2, and every term of its row is then subtracted from it.
                string yFh_NTerm = mvDglSysFctList[k].getDiff_N_name(mvDglSysFctList[k].nth_order);

                string yAn, yDGLfctStr, yDGLfctStrSimplified, plbErrStr;
                MCScalar yYn;

                // The column order must match yVektor: each function's y, yd1, ... up to one below
                // its order. Example with x of order 2 and z of order 1: the row for x reads xd2 −
                // a0·x − a1·xd1 − a2·z.
                for (int i = 0; i < mvDglSysFctList.Count; ++i)
                {
                    for (int j = 0; j < mvDglSysFctList[i].nth_order; ++j)
                    {
                        // The coefficient is the element's string value at HIGH precision,
                        // multiplied by the derivative function's name.
                        MCExpression.doOperation(out yAn, MCExpression.MCExprSymbolicOp.MCOP_MUL, A.m[strtRow - 1, strtCol++].getStringValue(MCOptions.MCPrecision.HIGH), yFdi[i][j].name);
                        MCExpression.doOperation(out yFh_NTerm, MCExpression.MCExprSymbolicOp.MCOP_MINUS, yFh_NTerm, yAn);
                    }
                }
                // Finally the row's rt entry is subtracted, giving xd2 − (A·Y) of that row − r of
                // that row.
                MCExpression.doOperation(out yFh_NTerm, MCExpression.MCExprSymbolicOp.MCOP_MINUS, yFh_NTerm, rt.m[strtRow - 1, 0].getStringValue(MCOptions.MCPrecision.HIGH));

                yDGLfctStr = yFh_NTerm;

                // The residual is simplified before the plausibility check, and the string that
                // check returns is what gets evaluated.
                yDGLfctStrSimplified = mcExpressionSimplify.simplify(yDGLfctStr).simplified_Str;

                plbErrStr = mcSolutionPlausibility.checkPlausibility(yDGLfctStrSimplified);
                yYn = mcExpressionEval.eval(plbErrStr).mcScalar;
                // The loop continues after a failure, so sscMaxErrorDistance covers every
                // function. Example: residuals 1e-9 and 3e-4 with a tolerance of 1e-6 give
                // FAILED_BY_TOLERANCE_ERROR and a maximum of 3e-4.
                if (MCScalar.abs(yYn) > sscTolerance)
                    rc = MVDglGewSelfCheckError.FAILED_BY_TOLERANCE_ERROR;
                if (MCScalar.abs(yYn) > sscMaxErrorDistance)
                    sscMaxErrorDistance = MCScalar.abs(yYn);
            }

            return rc;
        }

        /// <summary>
        /// Validates the definition, then runs the selected method. It checks the log-scale start,
        /// the step count, and the presence and shape of A, rt and the y-functions. It then
        /// normalizes all expression strings in place and dispatches on mvMethodType. Exceptions
        /// become EXCEPTION, or CANCELLED_BY_USER for a cancellation.
        /// </summary>
        public override MVSinglePlotError prepareSinglePlot(MVCalcParams mvCalcParams, out string rc_str)
        {
            MVSinglePlotError rc = MVSinglePlotError.NO_ERROR;
            rc_str = String.Empty;

            try
            {
                MVCoordSys mvCoordSys = mvCalcParams.cs;

                // The start of the x range is the smaller of x0 and xmin, the same as in the step
                // routines.
                double xMin = Math.Min(x0, xmin);


                int nthOrder = nth_order;

                // Example: x0 = 0 and xmin = 1 give xMin = 0, which fails on a logarithmic x axis
                // even though xmin itself is positive.
                if ((mvCoordSys.xStyle == MVCoordSys.mvCSStyle.LOGARITHM) && (xMin <= 0.0)) { rc_str = "Das Koordinatensystem ist mit logarithmischer x-Skala definiert, der Startwert [" + xMin.ToString() + "] ist aber kleiner oder gleich Null!"; return MVSinglePlotError.LOG_SCALE_BUT_NEGATIVE_DATA; }
                // steps and Const_MaxSteps come from the base; steps also sizes the rows of dataPt
                // in the step routines.
                if (steps > Const_MaxSteps) { rc_str = "Es sind [" + steps.ToString() + "] Berechnungsschritte vorgesehen und ist damit mehr als die maximale Anzahl von [" + Const_MaxSteps.ToString() + "] Schritten!"; return MVSinglePlotError.TOO_MANY_STEPS_ERROR; }
                // All three parts must exist; the message lists each missing one.
                if ((A == null) || (rt == null) || (mcYFctSys == null))
                {
                    rc_str = "Die Daten sind nicht vollständig definiert!" + ":\r\n";
                    if (A == null) rc_str += "- Matrix A nicht definiert.\r\n";
                    if (rt == null) rc_str += "- Vektor r nicht definiert.\r\n";
                    if (mcYFctSys == null) rc_str += "- Y-Funktion nicht definiert.\r\n";
                    return MVSinglePlotError.INCOMPLETE_DEFINITION_ERROR;
                }
                // nthOrder comes from the inherited nth_order. The step routines fill yVektor from
                // the per-function orders, so the sum of those orders has to equal this number.
                if ((A.rows != nthOrder) || (A.columns != nthOrder) || (rt.rows != nthOrder) || (rt.columns != 1))
                {
                    rc_str = "Die Daten sind nicht richtig für das Dgl.-System mit der Ordnung [" + nthOrder.ToString() + "] definiert!" + ":\r\n";
                    if ((A.rows != nthOrder) || (A.columns != nthOrder)) rc_str += "- Matrix A: (" + A.rows.ToString() + ", " + A.columns.ToString() + ")" + "\r\n";
                    if ((rt.rows != nthOrder) || (rt.columns != 1)) rc_str += "- Vektor r: (" + rt.rows.ToString() + ", " + rt.columns.ToString() + ")" + "\r\n";
                    return MVSinglePlotError.DIMENSION_DEFINITION_ERROR;
                }

                // prepareForProcessing results are written back into A, rt and the y-functions, so
                // a prepare call changes the stored definition.
                for (int row = 0; row < nthOrder; ++row)
                {
                    for (int col = 0; col < nthOrder; ++col) A.m[row, col].str_value = MCExpression.prepareForProcessing(A.m[row, col].str_value);
                    rt.m[row, 0].str_value = MCExpression.prepareForProcessing(rt.m[row, 0].str_value);
                }

                if (mcYFctSys != null)
                    for (int i = 0; i < mcYFctSys.Length; ++i)
                        if (mcYFctSys[i] != null) mcYFctSys[i].fctStr = MCExpression.prepareForProcessing(mcYFctSys[i].fctStr);


                // SYMBOLIC goes to prepareSinglePlot_SymbolicMethod, the four one-step methods to
                // the step routine, and the three multistep methods to the multistep routine.
                // UNDEFINED and BASE_DEFINITION are refused.
                switch (mvMethodType)
                {
                    case MVDglMethod.MVMethodType.UNDEFINED:
                    case MVDglMethod.MVMethodType.BASE_DEFINITION:
                        rc_str = "Nicht bearbeitbares Verfahren zur Datenberechnung ausgewählt: [" + mvMethodType.ToString() + "]";
                        rc = MVSinglePlotError.UNTREATABLE_METHOD;
                        break;
                    case MVDglMethod.MVMethodType.SYMBOLIC: rc = prepareSinglePlot_SymbolicMethod(mvCalcParams, out rc_str); break;

                    case MVDglMethod.MVMethodType.EULER:
                    case MVDglMethod.MVMethodType.EULER_IMPROVED:
                    case MVDglMethod.MVMethodType.HEUN:
                    case MVDglMethod.MVMethodType.RUNGE_KUTTA: rc = prepareSinglePlot_StepByStepMethod(mvCalcParams, out rc_str); break;

                    case MVDglMethod.MVMethodType.MILNE_SIMPSON:
                    case MVDglMethod.MVMethodType.MIDPOINT:
                    case MVDglMethod.MVMethodType.ADAMS_BASHFORTH: rc = prepareSinglePlot_MultistepMethod(mvCalcParams, out rc_str); break;

                    default:
                        rc_str = "Unbekanntes Verfahren zur Datenberechnung ausgewählt: [" + mvMethodType.ToString() + "]";
                        rc = MVSinglePlotError.UNKNOWN_METHOD;
                        break;
                }
            }
            catch (Exception e)
            {
                rc_str = "Exception: " + e.Message;
                // This catch receives exceptions from the checks and normalization above, and any
                // that a called routine lets through.
                rc = (MCTask.isOperationCanceledException(e) ? MVSinglePlotError.CANCELLED_BY_USER : MVSinglePlotError.EXCEPTION);
            }

            return rc;
        }

        /// <summary>
        /// Integrates with one of the one-step methods, first from x0 towards xmin with step −h,
        /// then from x0 towards xmax with +h, writing one dataPt row per point. Working copies of
        /// the scalars serve as the live state (X and yi); they are bound into yVektor and handed,
        /// together with A and rt, to an evaluator. Each stage moves the live state, calls evalDgl
        /// and reads the slopes. A row whose result is not real stays NaN and stops its direction.
        /// </summary>
        public MVSinglePlotError prepareSinglePlot_StepByStepMethod(MVCalcParams mvCalcParams, out string rc_str)
        {
            MVSinglePlotError rc = MVSinglePlotError.NO_ERROR;
            rc_str = String.Empty;

            // Filled by calcNumericAddFcts through ref, so the catch can name the add-function
            // that was being computed.
            MVAddDglFct currMVAddFct = null;          
            try
            {
                double xMin, xMax;
                int n_o, n_s;
                double currX;

                xMin = Math.Min(x0, xmin);
                xMax = Math.Max(x0, xmax);
                // Number of steps towards xmin, rounded down. The 1.0e-15 keeps a quotient such as
                // 0.3/0.1 = 2.9999999999999996 from losing a step, so it gives 3. With x0 = 0,
                // xmin = −1 and h = 0.1 the result is 10.
                n_o = (int)Math.Floor((x0 - xMin) / h + 1.0e-15);
                // Number of steps towards xmax, computed the same way; x0 = 0, xmax = 10 and h =
                // 0.1 give 100. Rows up to n_o + n_s are written, so steps must be at least n_o +
                // n_s.
                n_s = (int)Math.Floor((xMax - x0) / h + 1.0e-15);

                // X and yi are taken from these getCopy copies, not from the list in mvCalcParams.
                List<MCScalar> scalarList = new List<MCScalar>(); foreach (MCScalar sc in mvCalcParams.mcScalarList) scalarList.Add(sc.getCopy());
                MCScalar X = scalarList.Find(x => String.Compare(x.name, variable) == 0);    // Variable x bzw. t
                if (X == null)
                {
                    X = new MCScalar(variable, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    scalarList.Insert(0, X);
                }
                // X is the live variable. If no scalar of that name exists it is created and put
                // first; a non-real one is reset to 0.0.
                if (!X.isReal()) (new MCScalar(variable, 0.0, MCScalar.MCScalarType.INTERMEDIATE)).copyTo(X);

                int nthOrder = nth_order;
                // Number of yi slots: the system order plus one highest-derivative slot per
                // function. Example: orders 2 and 1 give 3 + 2 = 5.
                int nthOrderSystem = nthOrder + mvDglSysFctList.Count;

                MCScalar[] yi = new MCScalar[nthOrderSystem];
                int ii = 0;
                // Each derivative name is looked up among the copies or created and appended.
                // Non-real ones are reset to 0.0, so every yi can carry a d_value.
                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                    for (int k = 0; k < sysFct.nth_order + 1; ++k)
                    {
                        string scName = sysFct.getDiff_N_name(k);
                        yi[ii] = scalarList.Find(x => String.Compare(x.name, scName) == 0);          // yi-Symbole (Nur reale Werte!)
                        if (yi[ii] == null)
                        {
                            yi[ii] = new MCScalar(scName, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                            scalarList.Add(yi[ii]);
                        }
                        if (!yi[ii].isReal()) (new MCScalar(scName, 0.0, MCScalar.MCScalarType.INTERMEDIATE)).copyTo(yi[ii]);

                        ++ii;
                    }

                // New lists over the global matrices and functions, so adding and removing entries
                // below leaves mvCalcParams' lists as they are. mcFctList stays null if there is
                // no function list.
                List<MCMat> mcMatList = (mvCalcParams.mcMatList != null) ? new List<MCMat>(mvCalcParams.mcMatList) : new List<MCMat>();
                List<MCFct> mcFctList = (mvCalcParams.mcFctList != null) ? new List<MCFct>(mvCalcParams.mcFctList) : null;
                // Returns early with its code if preparing the lists fails.
                rc = prepareMatAndFctListsForPlotting(scalarList, mcMatList, mcFctList);
                if (rc != MVSinglePlotError.NO_ERROR)
                    return rc;


                // A goes in under a fixed name, replacing any earlier list entry of that name. The
                // renaming changes the field itself.
                A.name = "_AMatrix";
                MCMat mat = mcMatList.Find(x => String.Compare(x.name, A.name) == 0);           // Delete old A-Matrix, if exists
                if (mat != null) mcMatList.Remove(mat);
                mcMatList.Add(A);

                // rt is entered the same way under its own fixed name.
                rt.name = "_rtVektor";
                mat = mcMatList.Find(x => String.Compare(x.name, rt.name) == 0);               // Delete old rt-Vektor, if exists
                if (mat != null) mcMatList.Remove(mat);
                mcMatList.Add(rt);

                // yVektor has nthOrder rows, filled below with the yi objects themselves. Each
                // function's slots 0..order−1 go in, and its highest-derivative slot is skipped.
                MCMat yVektor = new MCMat("_yVektor", nthOrder, 1, false);                           // yVektor = (y, y' ,y'' , ...) (ohne n-ter Ableitung!)
                {
                    // emptyFill runs first, and the cells are then overwritten. jj runs over
                    // yVektor rows and ii over yi slots; ii advances one further per function so
                    // the extra slot is skipped.
                    MCMat.emptyFill(yVektor);
                    ii = 0; 
                    int jj = 0;
                    foreach (MVDglSysFct sysFct in mvDglSysFctList)
                        for (int k = 0; k < sysFct.nth_order + 1; ++k)
                            if (k < sysFct.nth_order) yVektor.m[jj++, 0] = yi[ii++]; else ++ii;
                }
                mat = mcMatList.Find(x => String.Compare(x.name, yVektor.name) == 0);          // Delete old yVektor, if exists
                if (mat != null) mcMatList.Remove(mat);
                mcMatList.Add(yVektor);

                // The evaluator sees the scalar copies, which include X and all yi, so changing
                // their d_value is how each stage moves the state.
                MCExpressionEval mcExpressionEval = new MCExpressionEval(scalarList, mcMatList, mcFctList);
                
                // Build symbolic expression from additional functions
                foreach (MVAddDglFct mvAddDglFct in mvAddFctList)
                    mvAddDglFct.buildMCExpression(scalarList, mcMatList, mcFctList, this);

                // First add-function column, as given by getAddFctArrayOffset.
                int addFctArrOffset = getAddFctArrayOffset();


                // Row count is steps + 1; columns are x, one per function and one per
                // add-function. Rows are filled from n_o outwards. A row that is never reached
                // keeps the 0.0 from allocation, and a row that fails becomes NaN.
                dataPt = new double[steps + 1, mvDglSysFctList.Count + 1 + mvAddFctList.Count];
                double[] yiValue = new double[nthOrderSystem];

                // Row n_o holds x0 and each function's y0[0]. yi and yiValue receive the start
                // values, and the highest-derivative slot starts at 0.0 until the first evaluation
                // below fills it.
                dataPt[n_o, 0] = x0;
                X.d_value = x0;
                ii = 0; int xy = 0;
                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                {
                    dataPt[n_o, ++xy] = sysFct.y0[0].d_value;
                    for (int k = 0; k < sysFct.nth_order + 1; ++k)
                    {
                        double actY0 = ((k < sysFct.nth_order) ? sysFct.y0[k].d_value : 0.0);
                        yi[ii].d_value = actY0; yiValue[ii++] = actY0;
                    }
                }

                MCMat.MCMatError matError;
                MCMat dglResultMat;

                // Both flags set to true force the first evalDgl to evaluate A and rt. This first
                // result decides whether the run can start at all, so its failures return codes
                // instead of producing NaN rows.
                isADependentOft = true; isRtDependentOft = true;
                dglResultMat = new MCMat("dglResultMat");
                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                if (matError != MCMat.MCMatError.NOERROR)
                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;
                // The result must be an nthOrder × 1 column, one derivative per yVektor row.
                if ((dglResultMat.rows != nthOrder) || (dglResultMat.columns != 1))
                    return MVSinglePlotError.DGL_RESULT_DIMENSION_ERROR;
                // A non-real derivative at x0 ends the run here; later in the run a non-real
                // result only leaves NaN rows.
                if (dglResultMat.getMatrixType() != MCMat.MCMatValueType.REAL)
                    return MVSinglePlotError.DATA_NOT_REAL_ERROR;
                // After the first evaluation the flags are narrowed: A or rt is re-evaluated later
                // only if it depends on the variable or on any derivative name, highest
                // derivatives included. A constant A such as [[0, 1], [−4, 0]] is then evaluated
                // once for the whole run.
                isADependentOft = isMatDependentOf(mcExpressionEval, A, variable);
                isRtDependentOft = isMatDependentOf(mcExpressionEval, rt, variable);
                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                    for (int k = 0; k < sysFct.nth_order + 1; ++k)
                    {
                        if (!isADependentOft) isADependentOft = isMatDependentOf(mcExpressionEval, A, sysFct.getDiff_N_name(k));
                        if (!isRtDependentOft) isRtDependentOft = isMatDependentOf(mcExpressionEval, rt, sysFct.getDiff_N_name(k));
                    }

                {
                    // Writes each function's highest derivative into its extra slot: cIdx ends on
                    // the function's last result row and rIdx one past its last yi slot. Example:
                    // orders 2 and 1 put result rows 1 and 2 into yi slots 2 and 4.
                    int rIdx = 0, cIdx = 0;
                    foreach (MVDglSysFct sysFct in mvDglSysFctList)
                    {
                        cIdx += sysFct.nth_order;
                        rIdx += (sysFct.nth_order + 1);
                        yi[rIdx - 1].d_value = yiValue[rIdx - 1] = dglResultMat.m[cIdx - 1, 0].d_value;
                    }
                }

                // Add-functions for row n_o are computed from the live state set just above.
                if (mvAddFctList.Count > 0)
                    calcNumericAddFcts(n_o, addFctArrOffset, ref currMVAddFct);


                // Explicit Euler. One evaluation at the current point gives the slope, and each
                // lower derivative moves by ±h times its result row.
                if (mvMethodType == MVDglMethod.MVMethodType.EULER)
                {
                    // Buffer for the new state, so every slot is computed from the old values
                    // before any of them is overwritten.
                    double[] newYiValue = new double[nthOrderSystem];
                    // Compute negative x-direction from x0 on (h < 0)
                    {
                        // Left sweep: row n_o−(k+1) at x0 − (k+1)·h is built from row n_o−k.
                        for (int k = 0; k < n_o; ++k)
                        {
                            // The target row is set to NaN first, so it stays NaN if any
                            // evaluation below is not real.
                            for (int i = 0; i < dataPt.GetLength(1); ++i) dataPt[n_o - (k + 1), i] = double.NaN;

                            bool noComp = false;
                            // A NaN anywhere in the previous row, add-function columns included,
                            // skips this step and therefore every later step in this direction.
                            for (int i = 0; i < dataPt.GetLength(1); ++i) if (double.IsNaN(dataPt[n_o - k, i])) noComp = true;
                            if (!noComp)
                            {
                                // Slope at the current point. On an error code the whole routine
                                // returns.
                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                if (matError != MCMat.MCMatError.NOERROR)
                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                {
                                    // x is computed from x0 and the step count rather than by
                                    // adding h repeatedly, so rounding does not build up over many
                                    // steps.
                                    dataPt[n_o - (k + 1), 0] = currX = (x0 - ((k + 1) * h));
                                    double newX = currX;

                                    // i_o walks the yi slots, i1 walks the result rows, and i2
                                    // walks the function columns of dataPt.
                                    int i_o = 0, i1 = 0, i2 = 0;
                                    foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                    {
                                        for (int j = 0; j < sysFct.nth_order + 1; ++j)
                                        {
                                            // Example for one function of order 1 with A = [[−1]],
                                            // rt = [0], y0 = 1 and h = 0.1: the slope is −1, so y
                                            // at −0.1 becomes 1 − 0.1·(−1) = 1.1. The highest slot
                                            // takes result row i1−1, the slope just used, as a
                                            // placeholder until the evaluation after the move.
                                            if (j < sysFct.nth_order)   // Nur wenn ein darüberliegender Ableitungsterm existiert! Ansonsten auf nächsten Block schalten.
                                                newYiValue[i_o] = yiValue[i_o] - (h * dglResultMat.m[i1++, 0].d_value);
                                            else                        // y(k+1)=f(x,...) => zugehörigen Wert überschreiben
                                                newYiValue[i_o] = dglResultMat.m[i1 - 1, 0].d_value;

                                            // Only the function value, slot j = 0, goes into
                                            // dataPt; the derivatives stay in yi.
                                            if (j == 0) dataPt[n_o - (k + 1), ++i2] = newYiValue[i_o];
                                            ++i_o;
                                        }
                                    }

                                    // The new state becomes live: X, yi and the yiValue mirror all
                                    // take the new values.
                                    X.d_value = newX;
                                    for (int i = 0; i < nthOrderSystem; ++i)
                                    {
                                        yi[i].d_value = newYiValue[i];
                                        yiValue[i] = newYiValue[i];
                                    }

                                    // Evaluated again at the new point, so that the
                                    // highest-derivative slots and the add-functions match the new
                                    // state.
                                    matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);

                                    if (matError != MCMat.MCMatError.NOERROR)
                                        return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                    // If this evaluation is not real, the highest slots keep the
                                    // placeholder and no add-function is computed. The
                                    // add-function columns of this row then stay NaN, which stops
                                    // the next step whenever add-functions exist.
                                    if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                    {
                                        {
                                            int rIdx = 0, cIdx = 0;
                                            foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                            {
                                                cIdx += sysFct.nth_order;
                                                rIdx += (sysFct.nth_order + 1);
                                                yi[rIdx - 1].d_value = yiValue[rIdx - 1] = dglResultMat.m[cIdx - 1, 0].d_value;
                                            }
                                        }
                                        // Add-functions of the new row are computed from the
                                        // updated state.
                                        if (mvAddFctList.Count > 0)
                                            calcNumericAddFcts(n_o - (k + 1), addFctArrOffset, ref currMVAddFct);
                                    }
                                }
                            }
                        }
                    }


                    // Before the right sweep the state goes back to x0 and y0, because the left
                    // sweep left X and yi at its last point. The highest-derivative slot is set to
                    // 0.0 here and is not re-evaluated before the first step to the right.
                    X.d_value = x0;        // Wiederherstellen der Startwerte.
                    {
                        int rIdx = 0;
                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                        {
                            for (int k = 0; k < sysFct.nth_order + 1; ++k)
                            {
                                double actY0 = ((k < sysFct.nth_order) ? sysFct.y0[k].d_value : 0.0);
                                yi[rIdx].d_value = actY0; yiValue[rIdx] = actY0;
                                ++rIdx;
                            }
                        }
                    }

                    // Compute positive x-direction from x0 on (h > 0)
                    for (int k = 0; k < n_s; ++k)
                    {
                        // The right sweep mirrors the left one with +h: row n_o+(k+1) is built
                        // from row n_o+k.
                        for (int i = 0; i < dataPt.GetLength(1); ++i) dataPt[n_o + (k + 1), i] = double.NaN;

                        bool noComp = false;
                        for (int i = 0; i < dataPt.GetLength(1); ++i) if (double.IsNaN(dataPt[n_o + k, i])) noComp = true;
                        if (!noComp)
                        {
                            matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                            if (matError != MCMat.MCMatError.NOERROR)
                                return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                            if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                            {
                                // x0 + (k+1)·h, so the last right row lands at x0 + n_s·h, which
                                // can fall short of xmax by less than one step.
                                dataPt[n_o + (k + 1), 0] = currX = (x0 + ((k + 1) * h));
                                double newX = currX;

                                int i_o = 0, i1 = 0, i2 = 0;
                                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                {
                                    for (int j = 0; j < sysFct.nth_order + 1; ++j)
                                    {
                                        // The same example to the right: 1 + 0.1·(−1) = 0.9 at x =
                                        // 0.1.
                                        if (j < sysFct.nth_order)   // Nur wenn ein darüberliegender Ableitungsterm existiert! Ansonsten auf nächsten Block schalten.
                                            newYiValue[i_o] = yiValue[i_o] + (h * dglResultMat.m[i1++, 0].d_value);
                                        else                        // y(k+1)=f(x,...) => zugehörigen Wert überschreiben
                                            newYiValue[i_o] = dglResultMat.m[i1 - 1, 0].d_value;

                                        if (j == 0) dataPt[n_o + (k + 1), ++i2] = newYiValue[i_o];
                                        ++i_o;
                                    }
                                }

                                X.d_value = newX;
                                for (int i = 0; i < nthOrderSystem; ++i)
                                {
                                    yi[i].d_value = newYiValue[i];
                                    yiValue[i] = newYiValue[i];
                                }

                                // In the example, the re-evaluation at 0.1 gives −0.9 for the
                                // highest slot yd1.
                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);

                                if (matError != MCMat.MCMatError.NOERROR)
                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                {
                                    {
                                        int rIdx = 0, cIdx = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            cIdx += sysFct.nth_order;
                                            rIdx += (sysFct.nth_order + 1);
                                            yi[rIdx - 1].d_value = yiValue[rIdx - 1] = dglResultMat.m[cIdx - 1, 0].d_value;
                                        }
                                    }
                                    // Add-function values for the new right row, skipped when
                                    // there are none.
                                    if (mvAddFctList.Count > 0)
                                        calcNumericAddFcts(n_o + (k + 1), addFctArrOffset, ref currMVAddFct);
                                }
                            }
                        }
                    }
                }
                else if (mvMethodType == MVDglMethod.MVMethodType.EULER_IMPROVED)
                {
                    // Compute negative x-direction from x0 on (h < 0)
                    {
                        // Improved Euler. k1 comes from the current point and k2 from x ± h with
                        // each lower slot moved by ±h·k1; the step uses their mean. These arrays
                        // belong to the left sweep, and the right sweep allocates its own.
                        double[] k1 = new double[nthOrder];
                        double[] k2 = new double[nthOrder];
                        double[] a = new double[nthOrder];
                        double[] newYiValue = new double[nthOrderSystem];
                        for (int k = 0; k < n_o; ++k)
                        {
                            // xk is read from the previous row, x0 − k·h, so the stage x values
                            // follow the same grid as the rows.
                            double xk = dataPt[n_o - k, 0];
                            for (int i = 0; i < dataPt.GetLength(1); ++i) dataPt[n_o - (k + 1), i] = double.NaN;

                            bool noComp = false;
                            for (int i = 0; i < dataPt.GetLength(1); ++i) if (double.IsNaN(dataPt[n_o - k, i])) noComp = true;
                            if (!noComp)
                            {
                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                if (matError != MCMat.MCMatError.NOERROR)
                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                {
                                    // k1 is copied out of dglResultMat, because the next evalDgl
                                    // writes into the same matrix.
                                    for (int i = 0; i < nthOrder; ++i) k1[i] = dglResultMat.m[i, 0].d_value;

                                    // Only X and yi move for the stage. yiValue still holds the
                                    // accepted state, so each stage starts from the same values.
                                    X.d_value = xk - h;
                                    {
                                        int rIdx = 0, cIdx = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                            {
                                                if (i < sysFct.nth_order)
                                                {
                                                    // Only the slots below each function's order are
                                                    // moved, since those are the ones in yVektor. The
                                                    // highest slot keeps its value during the stage.
                                                    yi[rIdx].d_value = yiValue[rIdx] - (h * k1[cIdx++]);
                                                }
                                                ++rIdx;
                                            }
                                        }
                                    }

                                    matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                    if (matError != MCMat.MCMatError.NOERROR)
                                        return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                    if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                    {
                                        for (int i = 0; i < nthOrder; ++i) k2[i] = dglResultMat.m[i, 0].d_value;
                                        // Left example with A = [[−1]], y = 1 and h = 0.1: k1 =
                                        // −1, the predictor 1.1 gives k2 = −1.1, the mean is
                                        // −1.05, and the new y at −0.1 is 1 − 0.1·(−1.05) = 1.105.
                                        for (int i = 0; i < nthOrder; ++i) a[i] = (k1[i] + k2[i]) / 2.0;


                                        dataPt[n_o - (k + 1), 0] = currX = (x0 - ((k + 1) * h));
                                        double newX = currX;

                                        int i_o = 0, i1 = 0, i2 = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            for (int j = 0; j < sysFct.nth_order + 1; ++j)
                                            {
                                                // The highest slot takes the mean slope of its
                                                // function's last row as a placeholder until the
                                                // re-evaluation below.
                                                if (j < sysFct.nth_order)   // Nur wenn ein darüberliegender Ableitungsterm existiert! Ansonsten auf nächsten Block schalten.
                                                    newYiValue[i_o] = yiValue[i_o] - (h * a[i1++]);
                                                else                        // y(k+1)=f(x,...) => zugehörigen Wert überschreiben
                                                    newYiValue[i_o] = a[i1 - 1];

                                                if (j == 0) dataPt[n_o - (k + 1), ++i2] = newYiValue[i_o];
                                                ++i_o;
                                            }
                                        }

                                        X.d_value = newX;
                                        for (int i = 0; i < nthOrderSystem; ++i)
                                        {
                                            yi[i].d_value = newYiValue[i];
                                            yiValue[i] = newYiValue[i];
                                        }

                                        matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);

                                        if (matError != MCMat.MCMatError.NOERROR)
                                            return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                        if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                        {
                                            {
                                                int rIdx = 0, cIdx = 0;
                                                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                                {
                                                    cIdx += sysFct.nth_order;
                                                    rIdx += (sysFct.nth_order + 1);
                                                    yi[rIdx - 1].d_value = yiValue[rIdx - 1] = dglResultMat.m[cIdx - 1, 0].d_value;
                                                }
                                            }
                                            // Add-functions for the new left row, computed only
                                            // after a real re-evaluation.
                                            if (mvAddFctList.Count > 0)
                                                calcNumericAddFcts(n_o - (k + 1), addFctArrOffset, ref currMVAddFct);
                                        }
                                    }
                                }
                            }
                        }
                    }


                    // Reset to x0 and y0 before the right sweep, the same as in the Euler branch.
                    X.d_value = x0;        // Wiederherstellen der Startwerte.
                    {
                        int rIdx = 0;
                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                        {
                            for (int k = 0; k < sysFct.nth_order + 1; ++k)
                            {
                                double actY0 = ((k < sysFct.nth_order) ? sysFct.y0[k].d_value : 0.0);
                                yi[rIdx].d_value = actY0; yiValue[rIdx] = actY0;
                                ++rIdx;
                            }
                        }
                    }

                    // Compute positive x-direction from x0 on (h > 0)
                    {
                        double[] k1 = new double[nthOrder];
                        double[] k2 = new double[nthOrder];
                        double[] a = new double[nthOrder];
                        double[] newYiValue = new double[nthOrderSystem];
                        for (int k = 0; k < n_s; ++k)
                        {
                            // Right sweep of improved Euler, with the stage at xk + h and a step
                            // of +h times the mean.
                            double xk = dataPt[n_o + k, 0];
                            for (int i = 0; i < dataPt.GetLength(1); ++i) dataPt[n_o + (k + 1), i] = double.NaN;

                            bool noComp = false;
                            for (int i = 0; i < dataPt.GetLength(1); ++i) if (double.IsNaN(dataPt[n_o + k, i])) noComp = true;
                            if (!noComp)
                            {
                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                if (matError != MCMat.MCMatError.NOERROR)
                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                {
                                    for (int i = 0; i < nthOrder; ++i) k1[i] = dglResultMat.m[i, 0].d_value;

                                    X.d_value = xk + h;
                                    {
                                        int rIdx = 0, cIdx = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                            {
                                                if (i < sysFct.nth_order)
                                                {
                                                    // Predictor to the right: each lower slot plus h·k1,
                                                    // taken from the accepted values in yiValue.
                                                    yi[rIdx].d_value = yiValue[rIdx] + (h * k1[cIdx++]);
                                                }
                                                ++rIdx;
                                            }
                                        }
                                    }

                                    matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                    if (matError != MCMat.MCMatError.NOERROR)
                                        return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                    if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                    {
                                        for (int i = 0; i < nthOrder; ++i) k2[i] = dglResultMat.m[i, 0].d_value;
                                        // Right example: k1 = −1, the predictor 0.9 gives k2 =
                                        // −0.9, the mean is −0.95, and the new y is 1 +
                                        // 0.1·(−0.95) = 0.905.
                                        for (int i = 0; i < nthOrder; ++i) a[i] = (k1[i] + k2[i]) / 2.0;


                                        dataPt[n_o + (k + 1), 0] = currX = (x0 + ((k + 1) * h));
                                        double newX = currX;

                                        int i_o = 0, i1 = 0, i2 = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            for (int j = 0; j < sysFct.nth_order + 1; ++j)
                                            {
                                                if (j < sysFct.nth_order)   // Nur wenn ein darüberliegender Ableitungsterm existiert! Ansonsten auf nächsten Block schalten.
                                                    newYiValue[i_o] = yiValue[i_o] + (h * a[i1++]);
                                                else                        // y(k+1)=f(x,...) => zugehörigen Wert überschreiben
                                                    newYiValue[i_o] = a[i1 - 1];

                                                if (j == 0) dataPt[n_o + (k + 1), ++i2] = newYiValue[i_o];
                                                ++i_o;
                                            }
                                        }

                                        X.d_value = newX;
                                        for (int i = 0; i < nthOrderSystem; ++i)
                                        {
                                            yi[i].d_value = newYiValue[i];
                                            yiValue[i] = newYiValue[i];
                                        }

                                        matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);

                                        if (matError != MCMat.MCMatError.NOERROR)
                                            return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                        if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                        {
                                            {
                                                int rIdx = 0, cIdx = 0;
                                                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                                {
                                                    cIdx += sysFct.nth_order;
                                                    rIdx += (sysFct.nth_order + 1);
                                                    yi[rIdx - 1].d_value = yiValue[rIdx - 1] = dglResultMat.m[cIdx - 1, 0].d_value;
                                                }
                                            }
                                            // Add-functions for the new right row.
                                            if (mvAddFctList.Count > 0)
                                                calcNumericAddFcts(n_o + (k + 1), addFctArrOffset, ref currMVAddFct);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (mvMethodType == MVDglMethod.MVMethodType.HEUN)
                {
                    // This branch uses three stages: k1 at x; k2 at x ± h/2 with y ± h·k1/2; k3 at
                    // x ± h with y ± (2h·k2 − h·k1). The slope is (k1 + 4·k2 + k3)/6. The k arrays
                    // are shared by both directions.
                    double[] k1 = new double[nthOrder];
                    double[] k2 = new double[nthOrder];
                    double[] k3 = new double[nthOrder];
                    double[] a = new double[nthOrder];
                    double[] newYiValue = new double[nthOrderSystem];
                    // Compute negative x-direction from x0 on (h < 0)
                    {
                        for (int k = 0; k < n_o; ++k)
                        {
                            // xk is the x of the previous row; the stage positions are xk − h/2
                            // and xk − h.
                            double xk = dataPt[n_o - k, 0];
                            for (int i = 0; i < dataPt.GetLength(1); ++i) dataPt[n_o - (k + 1), i] = double.NaN;

                            bool noComp = false;
                            for (int i = 0; i < dataPt.GetLength(1); ++i) if (double.IsNaN(dataPt[n_o - k, i])) noComp = true;
                            if (!noComp)
                            {
                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                if (matError != MCMat.MCMatError.NOERROR)
                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                {
                                    for (int i = 0; i < nthOrder; ++i) k1[i] = dglResultMat.m[i, 0].d_value;

                                    X.d_value = xk - h / 2.0;
                                    {
                                        int rIdx = 0, cIdx = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                            {
                                                if (i < sysFct.nth_order)
                                                {
                                                    // Half step with k1. cIdx walks the result rows in
                                                    // step with the lower yi slots.
                                                    yi[rIdx].d_value = yiValue[rIdx] - (h * k1[cIdx] / 2.0);
                                                    ++cIdx;
                                                }
                                                ++rIdx;
                                            }
                                        }
                                    }

                                    matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                    if (matError != MCMat.MCMatError.NOERROR)
                                        return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                    if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                    {
                                        // k2 is copied out before the next evaluation overwrites
                                        // dglResultMat.
                                        for (int i = 0; i < nthOrder; ++i) k2[i] = dglResultMat.m[i, 0].d_value; 

                                        X.d_value = xk - h;
                                        {
                                            int rIdx = 0, cIdx = 0;
                                            foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                            {
                                                for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                                {
                                                    if (i < sysFct.nth_order)
                                                    {
                                                        // In the negative direction y − 2h·k2 + h·k1 is the
                                                        // mirror of the y + 2h·k2 − h·k1 used to the right.
                                                        yi[rIdx].d_value = yiValue[rIdx] - (2.0 * h * k2[cIdx]) + (h * k1[cIdx]);
                                                        ++cIdx;
                                                    }
                                                    ++rIdx;
                                                }
                                            }
                                        }

                                        matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                        if (matError != MCMat.MCMatError.NOERROR)
                                            return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                        if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                        {
                                            for (int i = 0; i < nthOrder; ++i) k3[i] = dglResultMat.m[i, 0].d_value;
                                            // Left example with A = [[−1]], y = 1 and h = 0.1: k1
                                            // = −1, k2 = −1.05, and k3 at y = 1.11 is −1.11. The
                                            // slope is (−1 − 4.2 − 1.11)/6 = −1.051667, so the new
                                            // y is 1.1051667.
                                            for (int i = 0; i < nthOrder; ++i) a[i] = (k1[i] + (4.0 * k2[i]) + k3[i]) / 6.0;


                                            dataPt[n_o - (k + 1), 0] = currX = (x0 - ((k + 1) * h));
                                            double newX = currX;

                                            int i_o = 0, i1 = 0, i2 = 0;
                                            foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                            {
                                                for (int j = 0; j < sysFct.nth_order + 1; ++j)
                                                {
                                                    if (j < sysFct.nth_order)   // Nur wenn ein darüberliegender Ableitungsterm existiert! Ansonsten auf nächsten Block schalten.
                                                        newYiValue[i_o] = yiValue[i_o] - (h * a[i1++]);
                                                    else                        // y(k+1)=f(x,...) => zugehörigen Wert überschreiben
                                                        newYiValue[i_o] = a[i1 - 1];

                                                    // Only the function value is written to its dataPt
                                                    // column; the derivatives stay live in yi.
                                                    if (j == 0) dataPt[n_o - (k + 1), ++i2] = newYiValue[i_o];
                                                    ++i_o;
                                                }
                                            }

                                            X.d_value = newX;
                                            for (int i = 0; i < nthOrderSystem; ++i)
                                            {
                                                yi[i].d_value = newYiValue[i];
                                                yiValue[i] = newYiValue[i];
                                            }

                                            matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);

                                            if (matError != MCMat.MCMatError.NOERROR)
                                                return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                            if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                            {
                                                {
                                                    int rIdx = 0, cIdx = 0;
                                                    foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                                    {
                                                        cIdx += sysFct.nth_order;
                                                        rIdx += (sysFct.nth_order + 1);
                                                        yi[rIdx - 1].d_value = yiValue[rIdx - 1] = dglResultMat.m[cIdx - 1, 0].d_value;
                                                    }
                                                }
                                                if (mvAddFctList.Count > 0)
                                                    calcNumericAddFcts(n_o - (k + 1), addFctArrOffset, ref currMVAddFct);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }


                    // Start values are restored before the right sweep, the same as in the other
                    // branches.
                    X.d_value = x0;        // Wiederherstellen der Startwerte.
                    {
                        int rIdx = 0;
                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                        {
                            for (int k = 0; k < sysFct.nth_order + 1; ++k)
                            {
                                double actY0 = ((k < sysFct.nth_order) ? sysFct.y0[k].d_value : 0.0);
                                yi[rIdx].d_value = actY0; yiValue[rIdx] = actY0;
                                ++rIdx;
                            }
                        }
                    }
                    

                    // Compute positive x-direction from x0 on (h > 0)
                    for (int k = 0; k < n_s; ++k)
                    {
                        // Right sweep of the same three-stage scheme.
                        double xk = dataPt[n_o + k, 0];
                        for (int i = 0; i < dataPt.GetLength(1); ++i) dataPt[n_o + (k + 1), i] = double.NaN;

                        bool noComp = false;
                        for (int i = 0; i < dataPt.GetLength(1); ++i) if (double.IsNaN(dataPt[n_o + k, i])) noComp = true;
                        if (!noComp)
                        {
                            matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                            if (matError != MCMat.MCMatError.NOERROR)
                                return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                            if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                            {
                                for (int i = 0; i < nthOrder; ++i) k1[i] = dglResultMat.m[i, 0].d_value;

                                // The first stage of the right sweep sits half a step to the right
                                // of the previous row's x.
                                X.d_value = xk + h / 2.0;
                                {
                                    int rIdx = 0, cIdx = 0;
                                    foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                    {
                                        for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                        {
                                            if (i < sysFct.nth_order)
                                            {
                                                yi[rIdx].d_value = yiValue[rIdx] + (h * k1[cIdx] / 2.0);
                                                ++cIdx;
                                            }
                                            ++rIdx;
                                        }
                                    }
                                }

                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                if (matError != MCMat.MCMatError.NOERROR)
                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;
                                
                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                {
                                    for (int i = 0; i < nthOrder; ++i) k2[i] = dglResultMat.m[i, 0].d_value;

                                    X.d_value = xk + h;
                                    {
                                        int rIdx = 0, cIdx = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                            {
                                                if (i < sysFct.nth_order)
                                                {
                                                    // k3 stage to the right: y + 2h·k2 − h·k1.
                                                    yi[rIdx].d_value = yiValue[rIdx] + (2.0 * h * k2[cIdx]) - (h * k1[cIdx]);
                                                    ++cIdx;
                                                }
                                                ++rIdx;
                                            }
                                        }
                                    }

                                    matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                    if (matError != MCMat.MCMatError.NOERROR)
                                        return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                    if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                    {
                                        for (int i = 0; i < nthOrder; ++i) k3[i] = dglResultMat.m[i, 0].d_value;
                                        // Right example: k1 = −1, k2 = −0.95 and k3 = −0.91 give a
                                        // slope of −0.951667 and a new y of 0.9048333.
                                        for (int i = 0; i < nthOrder; ++i) a[i] = (k1[i] + (4.0 * k2[i]) + k3[i]) / 6.0;

                                        dataPt[n_o + (k + 1), 0] = currX = (x0 + ((k + 1) * h));
                                        double newX = currX;

                                        int i_o = 0, i1 = 0, i2 = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            for (int j = 0; j < sysFct.nth_order + 1; ++j)
                                            {
                                                if (j < sysFct.nth_order)   // Nur wenn ein darüberliegender Ableitungsterm existiert! Ansonsten auf nächsten Block schalten.
                                                    newYiValue[i_o] = yiValue[i_o] + (h * a[i1++]);
                                                else                        // y(k+1)=f(x,...) => zugehörigen Wert überschreiben
                                                    newYiValue[i_o] = a[i1 - 1];

                                                if (j == 0) dataPt[n_o + (k + 1), ++i2] = newYiValue[i_o];
                                                ++i_o;
                                            }
                                        }

                                        X.d_value = newX;
                                        for (int i = 0; i < nthOrderSystem; ++i)
                                        {
                                            yi[i].d_value = newYiValue[i];
                                            yiValue[i] = newYiValue[i];
                                        }

                                        matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);

                                        if (matError != MCMat.MCMatError.NOERROR)
                                            return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                        if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                        {
                                            {
                                                int rIdx = 0, cIdx = 0;
                                                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                                {
                                                    cIdx += sysFct.nth_order;
                                                    rIdx += (sysFct.nth_order + 1);
                                                    yi[rIdx - 1].d_value = yiValue[rIdx - 1] = dglResultMat.m[cIdx - 1, 0].d_value;
                                                }
                                            }
                                            // Add-functions for the new right row.
                                            if (mvAddFctList.Count > 0)
                                                calcNumericAddFcts(n_o + (k + 1), addFctArrOffset, ref currMVAddFct);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (mvMethodType == MVDglMethod.MVMethodType.RUNGE_KUTTA)
                {
                    // Four-stage scheme: k1 at x; k2 at x ± h/2 from y ± h·k1/2; k3 at x ± h/2
                    // from y ± h·k2/2; k4 at x ± h from y ± h·k3. The slope is (k1 + 2·k2 + 2·k3 +
                    // k4)/6.
                    double[] k1 = new double[nthOrder];
                    double[] k2 = new double[nthOrder];
                    double[] k3 = new double[nthOrder];
                    double[] k4 = new double[nthOrder];
                    double[] a = new double[nthOrder];
                    double[] newYiValue = new double[nthOrderSystem];
                    // Compute negative x-direction from x0 on (h < 0)
                    {
                        for (int k = 0; k < n_o; ++k)
                        {
                            // Left sweep; the stage x values are xk − h/2 twice and then xk − h.
                            double xk = dataPt[n_o - k, 0];
                            for (int i = 0; i < dataPt.GetLength(1); ++i) dataPt[n_o - (k + 1), i] = double.NaN;

                            bool noComp = false;
                            for (int i = 0; i < dataPt.GetLength(1); ++i) if (double.IsNaN(dataPt[n_o - k, i])) noComp = true;
                            if (!noComp)
                            {
                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                if (matError != MCMat.MCMatError.NOERROR)
                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;
                                
                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                {
                                    for (int i = 0; i < nthOrder; ++i) k1[i] = dglResultMat.m[i, 0].d_value;

                                    X.d_value = xk - h / 2.0;
                                    {
                                        int rIdx = 0, cIdx = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                            {
                                                if (i < sysFct.nth_order)
                                                {
                                                    yi[rIdx].d_value = yiValue[rIdx] - (h * k1[cIdx] / 2.0);
                                                    ++cIdx;
                                                }
                                                ++rIdx;
                                            }
                                        }
                                    }

                                    matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                    if (matError != MCMat.MCMatError.NOERROR)
                                        return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                    if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                    {
                                        for (int i = 0; i < nthOrder; ++i) k2[i] = dglResultMat.m[i, 0].d_value;
                                        // X is set to the same midpoint again for k3; only the
                                        // lower yi slots change, this time using k2.
                                        X.d_value = xk - h / 2.0;
                                        {
                                            int rIdx = 0, cIdx = 0;
                                            foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                            {
                                                for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                                {
                                                    if (i < sysFct.nth_order)
                                                    {
                                                        yi[rIdx].d_value = yiValue[rIdx] - (h * k2[cIdx] / 2.0);
                                                        ++cIdx;
                                                    }
                                                    ++rIdx;
                                                }
                                            }
                                        }

                                        matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                        if (matError != MCMat.MCMatError.NOERROR)
                                            return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                        if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                        {
                                            for (int i = 0; i < nthOrder; ++i) k3[i] = dglResultMat.m[i, 0].d_value;
                                            X.d_value = xk - h;
                                            {
                                                int rIdx = 0, cIdx = 0;
                                                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                                {
                                                    for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                                    {
                                                        if (i < sysFct.nth_order)
                                                        {
                                                            // Full step with k3 for the k4 stage.
                                                            yi[rIdx].d_value = yiValue[rIdx] - (h * k3[cIdx]);
                                                            ++cIdx;
                                                        }
                                                        ++rIdx;
                                                    }
                                                }
                                            }

                                            matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                            if (matError != MCMat.MCMatError.NOERROR)
                                                return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;
                                            
                                            if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                            {
                                                for (int i = 0; i < nthOrder; ++i) k4[i] = dglResultMat.m[i, 0].d_value;
                                                // Left example with A = [[−1]], y = 1 and h = 0.1:
                                                // k1 = −1, k2 = −1.05, k3 = −1.0525 and k4 =
                                                // −1.10525. The slope is −1.0517083, so the new y is
                                                // 1.1051708.
                                                for (int i = 0; i < nthOrder; ++i) a[i] = (k1[i] + (2.0 * k2[i]) + (2.0 * k3[i]) + k4[i]) / 6.0;


                                                dataPt[n_o - (k + 1), 0] = currX = (x0 - ((k + 1) * h));
                                                double newX = currX;

                                                int i_o = 0, i1 = 0, i2 = 0;
                                                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                                {
                                                    for (int j = 0; j < sysFct.nth_order + 1; ++j)
                                                    {
                                                        if (j < sysFct.nth_order)   // Nur wenn ein darüberliegender Ableitungsterm existiert! Ansonsten auf nächsten Block schalten.
                                                            newYiValue[i_o] = yiValue[i_o] - (h * a[i1++]);
                                                        else                        // y(k+1)=f(x,...) => zugehörigen Wert überschreiben
                                                            newYiValue[i_o] = a[i1 - 1];

                                                        // The left row receives the new function values in
                                                        // list order, column i2.
                                                        if (j == 0) dataPt[n_o - (k + 1), ++i2] = newYiValue[i_o];
                                                        ++i_o;
                                                    }
                                                }

                                                X.d_value = newX;
                                                for (int i = 0; i < nthOrderSystem; ++i)
                                                {
                                                    yi[i].d_value = newYiValue[i];
                                                    yiValue[i] = newYiValue[i];
                                                }

                                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);

                                                if (matError != MCMat.MCMatError.NOERROR)
                                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                                {
                                                    {
                                                        int rIdx = 0, cIdx = 0;
                                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                                        {
                                                            cIdx += sysFct.nth_order;
                                                            rIdx += (sysFct.nth_order + 1);
                                                            yi[rIdx - 1].d_value = yiValue[rIdx - 1] = dglResultMat.m[cIdx - 1, 0].d_value;
                                                        }
                                                    }
                                                    if (mvAddFctList.Count > 0)
                                                        calcNumericAddFcts(n_o - (k + 1), addFctArrOffset, ref currMVAddFct);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }


                    // Start values are restored before the right sweep.
                    X.d_value = x0;        // Wiederherstellen der Startwerte.
                    {
                        int rIdx = 0;
                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                        {
                            for (int k = 0; k < sysFct.nth_order + 1; ++k)
                            {
                                double actY0 = ((k < sysFct.nth_order) ? sysFct.y0[k].d_value : 0.0);
                                yi[rIdx].d_value = actY0; yiValue[rIdx] = actY0;
                                ++rIdx;
                            }
                        }
                    }
                    

                    // Compute positive x-direction from x0 on (h > 0)
                    for (int k = 0; k < n_s; ++k)
                    {
                        // Right sweep of the four-stage scheme, with stages at xk + h/2, xk + h/2
                        // and xk + h.
                        double xk = dataPt[n_o + k, 0];
                        for (int i = 0; i < dataPt.GetLength(1); ++i) dataPt[n_o + (k + 1), i] = double.NaN;

                        bool noComp = false;
                        for (int i = 0; i < dataPt.GetLength(1); ++i) if (double.IsNaN(dataPt[n_o + k, i])) noComp = true;
                        if (!noComp)
                        {
                            matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                            if (matError != MCMat.MCMatError.NOERROR)
                                return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;
                            
                            if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                            {
                                for (int i = 0; i < nthOrder; ++i) k1[i] = dglResultMat.m[i, 0].d_value;

                                X.d_value = xk + h / 2.0;
                                {
                                    int rIdx = 0, cIdx = 0;
                                    foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                    {
                                        for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                        {
                                            if (i < sysFct.nth_order)
                                            {
                                                yi[rIdx].d_value = yiValue[rIdx] + (h * k1[cIdx] / 2.0);
                                                ++cIdx;
                                            }
                                            ++rIdx;
                                        }
                                    }
                                }

                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                if (matError != MCMat.MCMatError.NOERROR)
                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                {
                                    for (int i = 0; i < nthOrder; ++i) k2[i] = dglResultMat.m[i, 0].d_value;
                                    X.d_value = xk + h / 2.0;
                                    {
                                        int rIdx = 0, cIdx = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                            {
                                                if (i < sysFct.nth_order)
                                                {
                                                    yi[rIdx].d_value = yiValue[rIdx] + (h * k2[cIdx] / 2.0);
                                                    ++cIdx;
                                                }
                                                ++rIdx;
                                            }
                                        }
                                    }

                                    matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                    if (matError != MCMat.MCMatError.NOERROR)
                                        return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;
                                    
                                    if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                    {
                                        for (int i = 0; i < nthOrder; ++i) k3[i] = dglResultMat.m[i, 0].d_value;

                                        X.d_value = xk + h;
                                        {
                                            int rIdx = 0, cIdx = 0;
                                            foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                            {
                                                for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                                {
                                                    if (i < sysFct.nth_order)
                                                    {
                                                        // Full step to the right with k3 for the k4 stage.
                                                        yi[rIdx].d_value = yiValue[rIdx] + (h * k3[cIdx]);
                                                        ++cIdx;
                                                    }
                                                    ++rIdx;
                                                }
                                            }
                                        }

                                        matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                        if (matError != MCMat.MCMatError.NOERROR)
                                            return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;
                                        
                                        if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                        {
                                            for (int i = 0; i < nthOrder; ++i) k4[i] = dglResultMat.m[i, 0].d_value;
                                            // Right example: k1 = −1, k2 = −0.95, k3 = −0.9525 and
                                            // k4 = −0.90475 give a slope of −0.951625 and a new y
                                            // of 0.9048375.
                                            for (int i = 0; i < nthOrder; ++i) a[i] = (k1[i] + (2.0 * k2[i]) + (2.0 * k3[i]) + k4[i]) / 6.0;


                                            dataPt[n_o + (k + 1), 0] = currX = (x0 + ((k + 1) * h));
                                            double newX = currX;

                                            int i_o = 0, i1 = 0, i2 = 0;
                                            foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                            {
                                                for (int j = 0; j < sysFct.nth_order + 1; ++j)
                                                {
                                                    if (j < sysFct.nth_order)   // Nur wenn ein darüberliegender Ableitungsterm existiert! Ansonsten auf nächsten Block schalten.
                                                        newYiValue[i_o] = yiValue[i_o] + (h * a[i1++]);
                                                    else                        // y(k+1)=f(x,...) => zugehörigen Wert überschreiben
                                                        newYiValue[i_o] = a[i1 - 1];

                                                    if (j == 0) dataPt[n_o + (k + 1), ++i2] = newYiValue[i_o];
                                                    ++i_o;
                                                }
                                            }

                                            X.d_value = newX;
                                            for (int i = 0; i < nthOrderSystem; ++i)
                                            {
                                                yi[i].d_value = newYiValue[i];
                                                yiValue[i] = newYiValue[i];
                                            }

                                            matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);

                                            if (matError != MCMat.MCMatError.NOERROR)
                                                return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                            if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                            {
                                                {
                                                    int rIdx = 0, cIdx = 0;
                                                    foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                                    {
                                                        cIdx += sysFct.nth_order;
                                                        rIdx += (sysFct.nth_order + 1);
                                                        yi[rIdx - 1].d_value = yiValue[rIdx - 1] = dglResultMat.m[cIdx - 1, 0].d_value;
                                                    }
                                                }
                                                // Add-functions for the new right row.
                                                if (mvAddFctList.Count > 0)
                                                    calcNumericAddFcts(n_o + (k + 1), addFctArrOffset, ref currMVAddFct);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Reached only when this routine is called with a type other than the four
                    // one-step methods.
                    rc_str = "Aufruf der Einschritt-Berechnungsroutine mit unbekanntem Verfahren [" + mvMethodType.ToString() + "]!";
                    return MVSinglePlotError.UNKNOWN_METHOD;
                }
            }
            catch (Exception e)
            {
                // If calcNumericAddFcts has set currMVAddFct, the message names that add-function.
                if (currMVAddFct != null) rc_str = "Exception in Zusatzfunktion [" + currMVAddFct.name + "]: " + e.Message;
                else rc_str = "Exception: " + e.Message;
                
                // A cancellation is reported separately from other exceptions.
                return (MCTask.isOperationCanceledException(e) ? MVSinglePlotError.CANCELLED_BY_USER : MVSinglePlotError.EXCEPTION);
            }


            // Reached only when no early return happened, so rc is NO_ERROR here even if some rows
            // are NaN.
            hasDrawableData = true;
            return rc;
        }

        /// <summary>
        /// Integrates with a multistep method. First a window of order consecutive points around x0
        /// is filled with the one-step start method chosen in the main options. The method then
        /// steps outward from the window's left end and, after restoring the window, from its right
        /// end. dglTmp keeps each window point's yi values and dglR its evaluated derivatives; both
        /// are ring buffers indexed modulo order through firstIdx.
        /// </summary>
        public MVSinglePlotError prepareSinglePlot_MultistepMethod(MVCalcParams mvCalcParams, out string rc_str)
        {
            MVSinglePlotError rc = MVSinglePlotError.NO_ERROR;
            rc_str = String.Empty;

            MVAddDglFct currMVAddFct = null;          
            try
            {
                double xMin, xMax;
                int n_o, n_s;
                double currX;

                xMin = Math.Min(x0, xmin);
                xMax = Math.Max(x0, xmax);
                n_o = (int)Math.Floor((x0 - xMin) / h + 1.0e-15);
                n_s = (int)Math.Floor((xMax - x0) / h + 1.0e-15);

                // order is the number of window columns the method uses, as given by
                // orderOfMethod.
                int order = orderOfMethod(mvMethodType);
                // nwzSe start steps go to the left, at most order − 1 and at most n_o. nPtSe takes
                // the remainder to the right, limited by n_s. Example with order 4: n_o = 10 gives
                // 3 and 0; n_o = 1 with n_s = 100 gives 1 and 2. x0 sits in window column nwzSe.
                int nwzSe = Math.Min(order - 1, n_o);
                // The main loops run only when the window is full. The left loop runs only if n_o
                // > nwzSe, which requires nwzSe = order − 1. The right loop runs only if n_s >
                // nPtSe, which requires nwzSe + nPtSe = order − 1.
                int nPtSe = Math.Min(order - 1 - nwzSe, n_s);

                List<MCScalar> scalarList = new List<MCScalar>(); foreach (MCScalar sc in mvCalcParams.mcScalarList) scalarList.Add(sc.getCopy());
                MCScalar X = scalarList.Find(x => String.Compare(x.name, variable) == 0);    // Variable x bzw. t
                if (X == null)
                {
                    X = new MCScalar(variable, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                    scalarList.Insert(0, X);
                }
                if (!X.isReal()) (new MCScalar(variable, 0.0, MCScalar.MCScalarType.INTERMEDIATE)).copyTo(X);

                // Setup up to the first evaluation matches the one-step routine: live X and yi
                // copies, yVektor bound to yi, and A and rt under fixed names.
                int nthOrder = nth_order;
                int nthOrderSystem = nthOrder + mvDglSysFctList.Count;

                MCScalar[] yi = new MCScalar[nthOrderSystem];

                int ii = 0;
                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                    for (int k = 0; k < sysFct.nth_order + 1; ++k)
                        {
                            string scName = sysFct.getDiff_N_name(k);
                            yi[ii] = scalarList.Find(x => String.Compare(x.name, scName) == 0);          // yi-Symbole (Nur reale Werte!)
                            if (yi[ii] == null)
                            {
                                yi[ii] = new MCScalar(scName, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                                scalarList.Add(yi[ii]);
                            }
                            if (!yi[ii].isReal()) (new MCScalar(scName, 0.0, MCScalar.MCScalarType.INTERMEDIATE)).copyTo(yi[ii]);

                            ++ii;
                        }

                List<MCMat> mcMatList = (mvCalcParams.mcMatList != null) ? new List<MCMat>(mvCalcParams.mcMatList) : new List<MCMat>();
                List<MCFct> mcFctList = (mvCalcParams.mcFctList != null) ? new List<MCFct>(mvCalcParams.mcFctList) : null; 
                // Returns early with its code if preparing the lists fails.
                rc = prepareMatAndFctListsForPlotting(scalarList, mcMatList, mcFctList);
                if (rc != MVSinglePlotError.NO_ERROR)
                    return rc;


                A.name = "_AMatrix";
                MCMat mat = mcMatList.Find(x => String.Compare(x.name, A.name) == 0);           // Delete old A-Matrix, if exists
                if (mat != null) mcMatList.Remove(mat);
                mcMatList.Add(A);

                rt.name = "_rtVektor";
                mat = mcMatList.Find(x => String.Compare(x.name, rt.name) == 0);               // Delete old rt-Vektor, if exists
                if (mat != null) mcMatList.Remove(mat);
                mcMatList.Add(rt);

                // The same yVektor binding as in the one-step routine; the highest slots stay
                // outside.
                MCMat yVektor = new MCMat("_yVektor", nthOrder, 1, false);                           // yVektor = (y, y' ,y'' , ...) (ohne n-ter Ableitung!)
                {
                    MCMat.emptyFill(yVektor);
                    ii = 0;
                    int jj = 0;
                    foreach (MVDglSysFct sysFct in mvDglSysFctList)
                        for (int k = 0; k < sysFct.nth_order + 1; ++k)
                            if (k < sysFct.nth_order) yVektor.m[jj++, 0] = yi[ii++]; else ++ii;
                }
                mat = mcMatList.Find(x => String.Compare(x.name, yVektor.name) == 0);          // Delete old yVektor, if exists
                if (mat != null) mcMatList.Remove(mat);
                mcMatList.Add(yVektor);


                MCExpressionEval mcExpressionEval = new MCExpressionEval(scalarList, mcMatList, mcFctList);

                // Build symbolic expression from additional functions
                foreach (MVAddDglFct mvAddDglFct in mvAddFctList)
                    mvAddDglFct.buildMCExpression(scalarList, mcMatList, mcFctList, this);

                int addFctArrOffset = getAddFctArrayOffset();


                // Same table layout as the one-step routine: steps + 1 rows, with x0 at row n_o.
                dataPt = new double[steps + 1, mvDglSysFctList.Count + 1 + mvAddFctList.Count];
                double[] yiValue = new double[nthOrderSystem];
                // dglTmp[slot, column] holds all yi values of one window point, and dglR[row,
                // column] holds A·yVektor + rt at that point.
                double[,] dglTmp = new double[nthOrderSystem, order];

                double[,] dglR = new double[nthOrder, order];


                dataPt[n_o, 0] = x0;
                X.d_value = x0;
                ii = 0; int xy = 0;
                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                {
                    dataPt[n_o, ++xy] = sysFct.y0[0].d_value;
                    for (int k = 0; k < sysFct.nth_order + 1; ++k)
                    {
                        double actY0 = ((k < sysFct.nth_order) ? sysFct.y0[k].d_value : 0.0);
                        yi[ii].d_value = actY0; yiValue[ii++] = actY0;
                    }
                }

                MCMat.MCMatError matError;
                MCMat dglResultMat;

                // As in the one-step routine, the first evaluation forces A and rt to be
                // evaluated, and fails the run with a code if the result is not a real nthOrder ×
                // 1 column.
                isADependentOft = true; isRtDependentOft = true;
                dglResultMat = new MCMat("dglResultMat");
                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                if (matError != MCMat.MCMatError.NOERROR)
                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;
                if ((dglResultMat.rows != nthOrder) || (dglResultMat.columns != 1))
                    return MVSinglePlotError.DGL_RESULT_DIMENSION_ERROR;
                if (dglResultMat.getMatrixType() != MCMat.MCMatValueType.REAL)
                    return MVSinglePlotError.DATA_NOT_REAL_ERROR;
                // Dependency flags are narrowed the same way as in the one-step routine.
                isADependentOft = isMatDependentOf(mcExpressionEval, A, variable);
                isRtDependentOft = isMatDependentOf(mcExpressionEval, rt, variable);
                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                    for (int k = 0; k < sysFct.nth_order + 1; ++k)
                    {
                        if (!isADependentOft) isADependentOft = isMatDependentOf(mcExpressionEval, A, sysFct.getDiff_N_name(k));
                        if (!isRtDependentOft) isRtDependentOft = isMatDependentOf(mcExpressionEval, rt, sysFct.getDiff_N_name(k));
                    }

                {
                    int rIdx = 0, cIdx = 0;
                    foreach (MVDglSysFct sysFct in mvDglSysFctList)
                    {
                        cIdx += sysFct.nth_order;
                        rIdx += (sysFct.nth_order + 1);
                        yi[rIdx - 1].d_value = yiValue[rIdx - 1] = dglResultMat.m[cIdx - 1, 0].d_value;
                    }
                }

                // The x0 point goes into window column nwzSe: both its derivatives and its yi
                // values, with the highest slots already filled.
                for (int i = 0; i < nthOrder; ++i) dglR[i, nwzSe] = dglResultMat.m[i, 0].d_value;

                for (int i = 0; i < nthOrderSystem; ++i) dglTmp[i, nwzSe] = yiValue[i];


                // Add-functions of the x0 row.
                if (mvAddFctList.Count > 0)
                    calcNumericAddFcts(n_o, addFctArrOffset, ref currMVAddFct);

                
                // The start method is a global option, not mvMethodType. Any type other than the
                // four one-step methods leads to UNKNOWN_METHOD below.
                MVDglMethod.MVMethodType startMethodType = MVOptions.getMainOptionElement().mvDglSysMultistepStartMethodType;
                if (startMethodType == MVDglMethod.MVMethodType.EULER)
                {
                    double[] newYiValue = new double[nthOrderSystem];
                    // Compute negative x-direction from x0 on (h < 0)
                    {
                        // Left start steps fill window columns nwzSe−1 down to 0, one per step,
                        // using explicit Euler. A column is written only when its re-evaluation is
                        // real; otherwise it keeps its zeros and the row stays NaN.
                        for (int t = 0; t < nwzSe; ++t)
                        {
                            for (int i = 0; i < dataPt.GetLength(1); ++i) dataPt[n_o - (t + 1), i] = double.NaN;

                            bool noComp = false;
                            for (int i = 0; i < dataPt.GetLength(1); ++i) if (double.IsNaN(dataPt[n_o - t, i])) noComp = true;
                            if (!noComp)
                            {
                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                if (matError != MCMat.MCMatError.NOERROR)
                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                {
                                    dataPt[n_o - (t + 1), 0] = currX = (x0 - ((t + 1) * h));
                                    double newX = currX;

                                    int i_o = 0, i1 = 0, i2 = 0;
                                    foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                    {
                                        for (int j = 0; j < sysFct.nth_order + 1; ++j)
                                        {
                                            if (j < sysFct.nth_order)   // Nur wenn ein darüberliegender Ableitungsterm existiert! Ansonsten auf nächsten Block schalten.
                                                newYiValue[i_o] = yiValue[i_o] - (h * dglResultMat.m[i1++, 0].d_value);
                                            else                        // y(k+1)=f(x,...) => zugehörigen Wert überschreiben
                                                newYiValue[i_o] = dglResultMat.m[i1 - 1, 0].d_value;

                                            if (j == 0) dataPt[n_o - (t + 1), ++i2] = newYiValue[i_o];
                                            ++i_o;
                                        }
                                    }

                                    X.d_value = newX;
                                    for (int i = 0; i < nthOrderSystem; ++i)
                                    {
                                        yi[i].d_value = newYiValue[i];
                                        yiValue[i] = newYiValue[i];
                                    }

                                    matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);

                                    if (matError != MCMat.MCMatError.NOERROR)
                                        return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                    if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                    {
                                        {
                                            int rIdx = 0, cIdx = 0;
                                            foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                            {
                                                cIdx += sysFct.nth_order;
                                                rIdx += (sysFct.nth_order + 1);
                                                yi[rIdx - 1].d_value = yiValue[rIdx - 1] = dglResultMat.m[cIdx - 1, 0].d_value;
                                            }
                                        }
                                        if (mvAddFctList.Count > 0)
                                            calcNumericAddFcts(n_o - (t + 1), addFctArrOffset, ref currMVAddFct);

                                        // Column nwzSe − (t+1) receives the new point's
                                        // derivatives and state, so column 0 ends up holding the
                                        // leftmost point, x0 − nwzSe·h.
                                        for (int i = 0; i < nthOrder; ++i) dglR[i, nwzSe - (t + 1)] = dglResultMat.m[i, 0].d_value;
                                        for (int i = 0; i < nthOrderSystem; ++i) dglTmp[i, nwzSe - (t + 1)] = yiValue[i];

                                    }
                                }
                            }
                        }
                    }

                    // The state is reset to x0 before the right start steps.
                    X.d_value = x0;        // Wiederherstellen der Startwerte.
                    {
                        int rIdx = 0;
                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                        {
                            for (int k = 0; k < sysFct.nth_order + 1; ++k)
                            {
                                double actY0 = ((k < sysFct.nth_order) ? sysFct.y0[k].d_value : 0.0);
                                yi[rIdx].d_value = actY0; yiValue[rIdx] = actY0;
                                ++rIdx;
                            }
                        }
                    }

                    // Compute positive x-direction from x0 on (h > 0)
                    for (int t = 0; t < nPtSe; ++t)
                    {
                        // Right start steps fill columns nwzSe+1 up to nwzSe+nPtSe, starting from
                        // x0 + h.
                        for (int i = 0; i < dataPt.GetLength(1); ++i) dataPt[n_o + (t + 1), i] = double.NaN;

                        bool noComp = false;
                        for (int i = 0; i < dataPt.GetLength(1); ++i) if (double.IsNaN(dataPt[n_o + t, i])) noComp = true;
                        if (!noComp)
                        {
                            matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                            if (matError != MCMat.MCMatError.NOERROR)
                                return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                            if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                            {
                                dataPt[n_o + (t + 1), 0] = currX = (x0 + ((t + 1) * h));
                                double newX = currX;

                                int i_o = 0, i1 = 0, i2 = 0;
                                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                {
                                    for (int j = 0; j < sysFct.nth_order + 1; ++j)
                                    {
                                        if (j < sysFct.nth_order)   // Nur wenn ein darüberliegender Ableitungsterm existiert! Ansonsten auf nächsten Block schalten.
                                            newYiValue[i_o] = yiValue[i_o] + (h * dglResultMat.m[i1++, 0].d_value);
                                        else                        // y(k+1)=f(x,...) => zugehörigen Wert überschreiben
                                            newYiValue[i_o] = dglResultMat.m[i1 - 1, 0].d_value;

                                        if (j == 0) dataPt[n_o + (t + 1), ++i2] = newYiValue[i_o];
                                        ++i_o;
                                    }
                                }

                                X.d_value = newX;
                                for (int i = 0; i < nthOrderSystem; ++i)
                                {
                                    yi[i].d_value = newYiValue[i];
                                    yiValue[i] = newYiValue[i];
                                }

                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);

                                if (matError != MCMat.MCMatError.NOERROR)
                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                {
                                    {
                                        int rIdx = 0, cIdx = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            cIdx += sysFct.nth_order;
                                            rIdx += (sysFct.nth_order + 1);
                                            yi[rIdx - 1].d_value = yiValue[rIdx - 1] = dglResultMat.m[cIdx - 1, 0].d_value;
                                        }
                                    }
                                    if (mvAddFctList.Count > 0)
                                        calcNumericAddFcts(n_o + (t + 1), addFctArrOffset, ref currMVAddFct);

                                    // Right start point t+1 goes into column nwzSe + t + 1.
                                    for (int i = 0; i < nthOrder; ++i) dglR[i, nwzSe + (t + 1)] = dglResultMat.m[i, 0].d_value;
                                    for (int i = 0; i < nthOrderSystem; ++i) dglTmp[i, nwzSe + (t + 1)] = yiValue[i];

                                }
                            }
                        }
                    }
                }
                else if (startMethodType == MVDglMethod.MVMethodType.EULER_IMPROVED)
                {
                    // Compute negative x-direction from x0 on (h < 0)
                    {
                        double[] k1 = new double[nthOrder];
                        double[] k2 = new double[nthOrder];
                        double[] a = new double[nthOrder];
                        double[] newYiValue = new double[nthOrderSystem];
                        // Improved Euler as the start method, limited to nwzSe steps to the left.
                        for (int t = 0; t < nwzSe; ++t)
                        {
                            double xk = dataPt[n_o - t, 0];
                            for (int i = 0; i < dataPt.GetLength(1); ++i) dataPt[n_o - (t + 1), i] = double.NaN;

                            bool noComp = false;
                            for (int i = 0; i < dataPt.GetLength(1); ++i) if (double.IsNaN(dataPt[n_o - t, i])) noComp = true;
                            if (!noComp)
                            {
                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                if (matError != MCMat.MCMatError.NOERROR)
                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                {
                                    for (int i = 0; i < nthOrder; ++i) k1[i] = dglResultMat.m[i, 0].d_value;

                                    X.d_value = xk - h;
                                    {
                                        int rIdx = 0, cIdx = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                            {
                                                if (i < sysFct.nth_order)
                                                {
                                                    yi[rIdx].d_value = yiValue[rIdx] - (h * k1[cIdx++]);
                                                }
                                                ++rIdx;
                                            }
                                        }
                                    }

                                    matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                    if (matError != MCMat.MCMatError.NOERROR)
                                        return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                    if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                    {
                                        for (int i = 0; i < nthOrder; ++i) k2[i] = dglResultMat.m[i, 0].d_value;
                                        // Mean of the two slopes, the same as in the one-step
                                        // branch.
                                        for (int i = 0; i < nthOrder; ++i) a[i] = (k1[i] + k2[i]) / 2.0;


                                        dataPt[n_o - (t + 1), 0] = currX = (x0 - ((t + 1) * h));
                                        double newX = currX;

                                        int i_o = 0, i1 = 0, i2 = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            for (int j = 0; j < sysFct.nth_order + 1; ++j)
                                            {
                                                if (j < sysFct.nth_order)   // Nur wenn ein darüberliegender Ableitungsterm existiert! Ansonsten auf nächsten Block schalten.
                                                    newYiValue[i_o] = yiValue[i_o] - (h * a[i1++]);
                                                else                        // y(k+1)=f(x,...) => zugehörigen Wert überschreiben
                                                    newYiValue[i_o] = a[i1 - 1];

                                                if (j == 0) dataPt[n_o - (t + 1), ++i2] = newYiValue[i_o];
                                                ++i_o;
                                            }
                                        }

                                        X.d_value = newX;
                                        for (int i = 0; i < nthOrderSystem; ++i)
                                        {
                                            yi[i].d_value = newYiValue[i];
                                            yiValue[i] = newYiValue[i];
                                        }

                                        matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);

                                        if (matError != MCMat.MCMatError.NOERROR)
                                            return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                        if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                        {
                                            {
                                                int rIdx = 0, cIdx = 0;
                                                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                                {
                                                    cIdx += sysFct.nth_order;
                                                    rIdx += (sysFct.nth_order + 1);
                                                    yi[rIdx - 1].d_value = yiValue[rIdx - 1] = dglResultMat.m[cIdx - 1, 0].d_value;
                                                }
                                            }
                                            if (mvAddFctList.Count > 0)
                                                calcNumericAddFcts(n_o - (t + 1), addFctArrOffset, ref currMVAddFct);

                                            // Window column for this start point, written only
                                            // when the final evaluation is real.
                                            for (int i = 0; i < nthOrder; ++i) dglR[i, nwzSe - (t + 1)] = dglResultMat.m[i, 0].d_value;
                                            for (int i = 0; i < nthOrderSystem; ++i) dglTmp[i, nwzSe - (t + 1)] = yiValue[i];

                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The state is reset to x0 before the right start steps.
                    X.d_value = x0;        // Wiederherstellen der Startwerte.
                    {
                        int rIdx = 0;
                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                        {
                            for (int k = 0; k < sysFct.nth_order + 1; ++k)
                            {
                                double actY0 = ((k < sysFct.nth_order) ? sysFct.y0[k].d_value : 0.0);
                                yi[rIdx].d_value = actY0; yiValue[rIdx] = actY0;
                                ++rIdx;
                            }
                        }
                    }

                    // Compute positive x-direction from x0 on (h > 0)
                    {
                        double[] k1 = new double[nthOrder];
                        double[] k2 = new double[nthOrder];
                        double[] a = new double[nthOrder];
                        double[] newYiValue = new double[nthOrderSystem];
                        // Improved Euler start steps to the right, limited to nPtSe.
                        for (int t = 0; t < nPtSe; ++t)
                        {
                            double xk = dataPt[n_o + t, 0];
                            for (int i = 0; i < dataPt.GetLength(1); ++i) dataPt[n_o + (t + 1), i] = double.NaN;

                            bool noComp = false;
                            for (int i = 0; i < dataPt.GetLength(1); ++i) if (double.IsNaN(dataPt[n_o + t, i])) noComp = true;
                            if (!noComp)
                            {
                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                if (matError != MCMat.MCMatError.NOERROR)
                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                {
                                    for (int i = 0; i < nthOrder; ++i) k1[i] = dglResultMat.m[i, 0].d_value;

                                    X.d_value = xk + h;
                                    {
                                        int rIdx = 0, cIdx = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                            {
                                                if (i < sysFct.nth_order)
                                                {
                                                    yi[rIdx].d_value = yiValue[rIdx] + (h * k1[cIdx++]);
                                                }
                                                ++rIdx;
                                            }
                                        }
                                    }

                                    matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                    if (matError != MCMat.MCMatError.NOERROR)
                                        return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                    if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                    {
                                        for (int i = 0; i < nthOrder; ++i) k2[i] = dglResultMat.m[i, 0].d_value;
                                        for (int i = 0; i < nthOrder; ++i) a[i] = (k1[i] + k2[i]) / 2.0;


                                        dataPt[n_o + (t + 1), 0] = currX = (x0 + ((t + 1) * h));
                                        double newX = currX;

                                        int i_o = 0, i1 = 0, i2 = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            for (int j = 0; j < sysFct.nth_order + 1; ++j)
                                            {
                                                if (j < sysFct.nth_order)   // Nur wenn ein darüberliegender Ableitungsterm existiert! Ansonsten auf nächsten Block schalten.
                                                    newYiValue[i_o] = yiValue[i_o] + (h * a[i1++]);
                                                else                        // y(k+1)=f(x,...) => zugehörigen Wert überschreiben
                                                    newYiValue[i_o] = a[i1 - 1];

                                                if (j == 0) dataPt[n_o + (t + 1), ++i2] = newYiValue[i_o];
                                                ++i_o;
                                            }
                                        }

                                        X.d_value = newX;
                                        for (int i = 0; i < nthOrderSystem; ++i)
                                        {
                                            yi[i].d_value = newYiValue[i];
                                            yiValue[i] = newYiValue[i];
                                        }

                                        matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);

                                        if (matError != MCMat.MCMatError.NOERROR)
                                            return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                        if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                        {
                                            {
                                                int rIdx = 0, cIdx = 0;
                                                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                                {
                                                    cIdx += sysFct.nth_order;
                                                    rIdx += (sysFct.nth_order + 1);
                                                    yi[rIdx - 1].d_value = yiValue[rIdx - 1] = dglResultMat.m[cIdx - 1, 0].d_value;
                                                }
                                            }
                                            if (mvAddFctList.Count > 0)
                                                calcNumericAddFcts(n_o + (t + 1), addFctArrOffset, ref currMVAddFct);

                                            // Right window column for this start point.
                                            for (int i = 0; i < nthOrder; ++i) dglR[i, nwzSe + (t + 1)] = dglResultMat.m[i, 0].d_value;
                                            for (int i = 0; i < nthOrderSystem; ++i) dglTmp[i, nwzSe + (t + 1)] = yiValue[i];

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (startMethodType == MVDglMethod.MVMethodType.HEUN)
                {
                    // Three-stage start method, using the same stages and weights as the HEUN
                    // branch of the one-step routine.
                    double[] k1 = new double[nthOrder];
                    double[] k2 = new double[nthOrder];
                    double[] k3 = new double[nthOrder];
                    double[] a = new double[nthOrder];
                    double[] newYiValue = new double[nthOrderSystem];
                    // Compute negative x-direction from x0 on (h < 0)
                    {
                        // At most nwzSe left start steps.
                        for (int t = 0; t < nwzSe; ++t)
                        {
                            double xk = dataPt[n_o - t, 0];
                            for (int i = 0; i < dataPt.GetLength(1); ++i) dataPt[n_o - (t + 1), i] = double.NaN;

                            bool noComp = false;
                            for (int i = 0; i < dataPt.GetLength(1); ++i) if (double.IsNaN(dataPt[n_o - t, i])) noComp = true;
                            if (!noComp)
                            {
                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                if (matError != MCMat.MCMatError.NOERROR)
                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                {
                                    for (int i = 0; i < nthOrder; ++i) k1[i] = dglResultMat.m[i, 0].d_value;

                                    X.d_value = xk - h / 2.0;
                                    {
                                        int rIdx = 0, cIdx = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                            {
                                                if (i < sysFct.nth_order)
                                                {
                                                    yi[rIdx].d_value = yiValue[rIdx] - (h * k1[cIdx] / 2.0);
                                                    ++cIdx;
                                                }
                                                ++rIdx;
                                            }
                                        }
                                    }

                                    matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                    if (matError != MCMat.MCMatError.NOERROR)
                                        return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                    if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                    {
                                        for (int i = 0; i < nthOrder; ++i) k2[i] = dglResultMat.m[i, 0].d_value;

                                        X.d_value = xk - h;
                                        {
                                            int rIdx = 0, cIdx = 0;
                                            foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                            {
                                                for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                                {
                                                    if (i < sysFct.nth_order)
                                                    {
                                                        yi[rIdx].d_value = yiValue[rIdx] - (2.0 * h * k2[cIdx]) + (h * k1[cIdx]);
                                                        ++cIdx;
                                                    }
                                                    ++rIdx;
                                                }
                                            }
                                        }

                                        matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                        if (matError != MCMat.MCMatError.NOERROR)
                                            return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                        if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                        {
                                            for (int i = 0; i < nthOrder; ++i) k3[i] = dglResultMat.m[i, 0].d_value;
                                            // Weighted slope (k1 + 4·k2 + k3)/6 for the start
                                            // step.
                                            for (int i = 0; i < nthOrder; ++i) a[i] = (k1[i] + (4.0 * k2[i]) + k3[i]) / 6.0;


                                            dataPt[n_o - (t + 1), 0] = currX = (x0 - ((t + 1) * h));
                                            double newX = currX;

                                            int i_o = 0, i1 = 0, i2 = 0;
                                            foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                            {
                                                for (int j = 0; j < sysFct.nth_order + 1; ++j)
                                                {
                                                    if (j < sysFct.nth_order)   // Nur wenn ein darüberliegender Ableitungsterm existiert! Ansonsten auf nächsten Block schalten.
                                                        newYiValue[i_o] = yiValue[i_o] - (h * a[i1++]);
                                                    else                        // y(k+1)=f(x,...) => zugehörigen Wert überschreiben
                                                        newYiValue[i_o] = a[i1 - 1];

                                                    if (j == 0) dataPt[n_o - (t + 1), ++i2] = newYiValue[i_o];
                                                    ++i_o;
                                                }
                                            }

                                            X.d_value = newX;
                                            for (int i = 0; i < nthOrderSystem; ++i)
                                            {
                                                yi[i].d_value = newYiValue[i];
                                                yiValue[i] = newYiValue[i];
                                            }

                                            matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);

                                            if (matError != MCMat.MCMatError.NOERROR)
                                                return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                            if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                            {
                                                {
                                                    int rIdx = 0, cIdx = 0;
                                                    foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                                    {
                                                        cIdx += sysFct.nth_order;
                                                        rIdx += (sysFct.nth_order + 1);
                                                        yi[rIdx - 1].d_value = yiValue[rIdx - 1] = dglResultMat.m[cIdx - 1, 0].d_value;
                                                    }
                                                }
                                                if (mvAddFctList.Count > 0)
                                                    calcNumericAddFcts(n_o - (t + 1), addFctArrOffset, ref currMVAddFct);

                                                // Left window column for this start point.
                                                for (int i = 0; i < nthOrder; ++i) dglR[i, nwzSe - (t + 1)] = dglResultMat.m[i, 0].d_value;
                                                for (int i = 0; i < nthOrderSystem; ++i) dglTmp[i, nwzSe - (t + 1)] = yiValue[i];

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }


                    // The state is reset to x0 before the right start steps.
                    X.d_value = x0;        // Wiederherstellen der Startwerte.
                    {
                        int rIdx = 0;
                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                        {
                            for (int k = 0; k < sysFct.nth_order + 1; ++k)
                            {
                                double actY0 = ((k < sysFct.nth_order) ? sysFct.y0[k].d_value : 0.0);
                                yi[rIdx].d_value = actY0; yiValue[rIdx] = actY0;
                                ++rIdx;
                            }
                        }
                    }
                    

                    // Compute positive x-direction from x0 on (h > 0)
                    for (int t = 0; t < nPtSe; ++t)
                    {
                        // Right start steps of the three-stage scheme.
                        double xk = dataPt[n_o + t, 0];
                        for (int i = 0; i < dataPt.GetLength(1); ++i) dataPt[n_o + (t + 1), i] = double.NaN;

                        bool noComp = false;
                        for (int i = 0; i < dataPt.GetLength(1); ++i) if (double.IsNaN(dataPt[n_o + t, i])) noComp = true;
                        if (!noComp)
                        {
                            matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                            if (matError != MCMat.MCMatError.NOERROR)
                                return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                            if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                            {
                                for (int i = 0; i < nthOrder; ++i) k1[i] = dglResultMat.m[i, 0].d_value;

                                X.d_value = xk + h / 2.0;
                                {
                                    int rIdx = 0, cIdx = 0;
                                    foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                    {
                                        for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                        {
                                            if (i < sysFct.nth_order)
                                            {
                                                yi[rIdx].d_value = yiValue[rIdx] + (h * k1[cIdx] / 2.0);
                                                ++cIdx;
                                            }
                                            ++rIdx;
                                        }
                                    }
                                }

                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                if (matError != MCMat.MCMatError.NOERROR)
                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;
                                
                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                {
                                    for (int i = 0; i < nthOrder; ++i) k2[i] = dglResultMat.m[i, 0].d_value;

                                    X.d_value = xk + h;
                                    {
                                        int rIdx = 0, cIdx = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                            {
                                                if (i < sysFct.nth_order)
                                                {
                                                    yi[rIdx].d_value = yiValue[rIdx] + (2.0 * h * k2[cIdx]) - (h * k1[cIdx]);
                                                    ++cIdx;
                                                }
                                                ++rIdx;
                                            }
                                        }
                                    }

                                    matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                    if (matError != MCMat.MCMatError.NOERROR)
                                        return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                    if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                    {
                                        for (int i = 0; i < nthOrder; ++i) k3[i] = dglResultMat.m[i, 0].d_value;
                                        for (int i = 0; i < nthOrder; ++i) a[i] = (k1[i] + (4.0 * k2[i]) + k3[i]) / 6.0;

                                        dataPt[n_o + (t + 1), 0] = currX = (x0 + ((t + 1) * h));
                                        double newX = currX;

                                        int i_o = 0, i1 = 0, i2 = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            for (int j = 0; j < sysFct.nth_order + 1; ++j)
                                            {
                                                if (j < sysFct.nth_order)   // Nur wenn ein darüberliegender Ableitungsterm existiert! Ansonsten auf nächsten Block schalten.
                                                    newYiValue[i_o] = yiValue[i_o] + (h * a[i1++]);
                                                else                        // y(k+1)=f(x,...) => zugehörigen Wert überschreiben
                                                    newYiValue[i_o] = a[i1 - 1];

                                                if (j == 0) dataPt[n_o + (t + 1), ++i2] = newYiValue[i_o];
                                                ++i_o;
                                            }
                                        }

                                        X.d_value = newX;
                                        for (int i = 0; i < nthOrderSystem; ++i)
                                        {
                                            yi[i].d_value = newYiValue[i];
                                            yiValue[i] = newYiValue[i];
                                        }

                                        matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);

                                        if (matError != MCMat.MCMatError.NOERROR)
                                            return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                        if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                        {
                                            {
                                                int rIdx = 0, cIdx = 0;
                                                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                                {
                                                    cIdx += sysFct.nth_order;
                                                    rIdx += (sysFct.nth_order + 1);
                                                    yi[rIdx - 1].d_value = yiValue[rIdx - 1] = dglResultMat.m[cIdx - 1, 0].d_value;
                                                }
                                            }
                                            if (mvAddFctList.Count > 0)
                                                calcNumericAddFcts(n_o + (t + 1), addFctArrOffset, ref currMVAddFct);

                                            // Right window column for this start point.
                                            for (int i = 0; i < nthOrder; ++i) dglR[i, nwzSe + (t + 1)] = dglResultMat.m[i, 0].d_value;
                                            for (int i = 0; i < nthOrderSystem; ++i) dglTmp[i, nwzSe + (t + 1)] = yiValue[i];

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (startMethodType == MVDglMethod.MVMethodType.RUNGE_KUTTA)
                {
                    // Four-stage start method with the classic weights 1, 2, 2, 1 over 6.
                    double[] k1 = new double[nthOrder];
                    double[] k2 = new double[nthOrder];
                    double[] k3 = new double[nthOrder];
                    double[] k4 = new double[nthOrder];
                    double[] a = new double[nthOrder];
                    double[] newYiValue = new double[nthOrderSystem];
                    // Compute negative x-direction from x0 on (h < 0)
                    {
                        // At most nwzSe left start steps.
                        for (int t = 0; t < nwzSe; ++t)
                        {
                            double xk = dataPt[n_o - t, 0];
                            for (int i = 0; i < dataPt.GetLength(1); ++i) dataPt[n_o - (t + 1), i] = double.NaN;

                            bool noComp = false;
                            for (int i = 0; i < dataPt.GetLength(1); ++i) if (double.IsNaN(dataPt[n_o - t, i])) noComp = true;
                            if (!noComp)
                            {
                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                if (matError != MCMat.MCMatError.NOERROR)
                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;
                                
                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                {
                                    for (int i = 0; i < nthOrder; ++i) k1[i] = dglResultMat.m[i, 0].d_value;

                                    X.d_value = xk - h / 2.0;
                                    {
                                        int rIdx = 0, cIdx = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                            {
                                                if (i < sysFct.nth_order)
                                                {
                                                    yi[rIdx].d_value = yiValue[rIdx] - (h * k1[cIdx] / 2.0);
                                                    ++cIdx;
                                                }
                                                ++rIdx;
                                            }
                                        }
                                    }

                                    matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                    if (matError != MCMat.MCMatError.NOERROR)
                                        return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                    if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                    {
                                        for (int i = 0; i < nthOrder; ++i) k2[i] = dglResultMat.m[i, 0].d_value;
                                        X.d_value = xk - h / 2.0;
                                        {
                                            int rIdx = 0, cIdx = 0;
                                            foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                            {
                                                for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                                {
                                                    if (i < sysFct.nth_order)
                                                    {
                                                        yi[rIdx].d_value = yiValue[rIdx] - (h * k2[cIdx] / 2.0);
                                                        ++cIdx;
                                                    }
                                                    ++rIdx;
                                                }
                                            }
                                        }

                                        matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                        if (matError != MCMat.MCMatError.NOERROR)
                                            return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                        if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                        {
                                            for (int i = 0; i < nthOrder; ++i) k3[i] = dglResultMat.m[i, 0].d_value;
                                            X.d_value = xk - h;
                                            {
                                                int rIdx = 0, cIdx = 0;
                                                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                                {
                                                    for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                                    {
                                                        if (i < sysFct.nth_order)
                                                        {
                                                            yi[rIdx].d_value = yiValue[rIdx] - (h * k3[cIdx]);
                                                            ++cIdx;
                                                        }
                                                        ++rIdx;
                                                    }
                                                }
                                            }

                                            matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                            if (matError != MCMat.MCMatError.NOERROR)
                                                return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;
                                            
                                            if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                            {
                                                for (int i = 0; i < nthOrder; ++i) k4[i] = dglResultMat.m[i, 0].d_value;
                                                // Weighted slope for the start step.
                                                for (int i = 0; i < nthOrder; ++i) a[i] = (k1[i] + (2.0 * k2[i]) + (2.0 * k3[i]) + k4[i]) / 6.0;

                                                dataPt[n_o - (t + 1), 0] = currX = (x0 - ((t + 1) * h));
                                                double newX = currX;

                                                int i_o = 0, i1 = 0, i2 = 0;
                                                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                                {
                                                    for (int j = 0; j < sysFct.nth_order + 1; ++j)
                                                    {
                                                        if (j < sysFct.nth_order)   // Nur wenn ein darüberliegender Ableitungsterm existiert! Ansonsten auf nächsten Block schalten.
                                                            newYiValue[i_o] = yiValue[i_o] - (h * a[i1++]);
                                                        else                        // y(k+1)=f(x,...) => zugehörigen Wert überschreiben
                                                            newYiValue[i_o] = a[i1 - 1];

                                                        if (j == 0) dataPt[n_o - (t + 1), ++i2] = newYiValue[i_o];
                                                        ++i_o;
                                                    }
                                                }

                                                X.d_value = newX;
                                                for (int i = 0; i < nthOrderSystem; ++i)
                                                {
                                                    yi[i].d_value = newYiValue[i];
                                                    yiValue[i] = newYiValue[i];
                                                }

                                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);

                                                if (matError != MCMat.MCMatError.NOERROR)
                                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                                {
                                                    {
                                                        int rIdx = 0, cIdx = 0;
                                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                                        {
                                                            cIdx += sysFct.nth_order;
                                                            rIdx += (sysFct.nth_order + 1);
                                                            yi[rIdx - 1].d_value = yiValue[rIdx - 1] = dglResultMat.m[cIdx - 1, 0].d_value;
                                                        }
                                                    }
                                                    if (mvAddFctList.Count > 0)
                                                        calcNumericAddFcts(n_o - (t + 1), addFctArrOffset, ref currMVAddFct);

                                                    // Left window column for this start point.
                                                    for (int i = 0; i < nthOrder; ++i) dglR[i, nwzSe - (t + 1)] = dglResultMat.m[i, 0].d_value;
                                                    for (int i = 0; i < nthOrderSystem; ++i) dglTmp[i, nwzSe - (t + 1)] = yiValue[i];

                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }


                    // The state is reset to x0 before the right start steps.
                    X.d_value = x0;        // Wiederherstellen der Startwerte.
                    {
                        int rIdx = 0;
                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                        {
                            for (int k = 0; k < sysFct.nth_order + 1; ++k)
                            {
                                double actY0 = ((k < sysFct.nth_order) ? sysFct.y0[k].d_value : 0.0);
                                yi[rIdx].d_value = actY0; yiValue[rIdx] = actY0;
                                ++rIdx;
                            }
                        }
                    }
                    

                    // Compute positive x-direction from x0 on (h > 0)
                    for (int t = 0; t < nPtSe; ++t)
                    {
                        // Right start steps of the four-stage scheme.
                        double xk = dataPt[n_o + t, 0];
                        for (int i = 0; i < dataPt.GetLength(1); ++i) dataPt[n_o + (t + 1), i] = double.NaN;

                        bool noComp = false;
                        for (int i = 0; i < dataPt.GetLength(1); ++i) if (double.IsNaN(dataPt[n_o + t, i])) noComp = true;
                        if (!noComp)
                        {
                            matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                            if (matError != MCMat.MCMatError.NOERROR)
                                return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;
                            
                            if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                            {
                                for (int i = 0; i < nthOrder; ++i) k1[i] = dglResultMat.m[i, 0].d_value;

                                X.d_value = xk + h / 2.0;
                                {
                                    int rIdx = 0, cIdx = 0;
                                    foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                    {
                                        for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                        {
                                            if (i < sysFct.nth_order)
                                            {
                                                yi[rIdx].d_value = yiValue[rIdx] + (h * k1[cIdx] / 2.0);
                                                ++cIdx;
                                            }
                                            ++rIdx;
                                        }
                                    }
                                }

                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                if (matError != MCMat.MCMatError.NOERROR)
                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                {
                                    for (int i = 0; i < nthOrder; ++i) k2[i] = dglResultMat.m[i, 0].d_value;
                                    X.d_value = xk + h / 2.0;
                                    {
                                        int rIdx = 0, cIdx = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                            {
                                                if (i < sysFct.nth_order)
                                                {
                                                    yi[rIdx].d_value = yiValue[rIdx] + (h * k2[cIdx] / 2.0);
                                                    ++cIdx;
                                                }
                                                ++rIdx;
                                            }
                                        }
                                    }

                                    matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                    if (matError != MCMat.MCMatError.NOERROR)
                                        return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;
                                    
                                    if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                    {
                                        for (int i = 0; i < nthOrder; ++i) k3[i] = dglResultMat.m[i, 0].d_value;

                                        X.d_value = xk + h;
                                        {
                                            int rIdx = 0, cIdx = 0;
                                            foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                            {
                                                for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                                {
                                                    if (i < sysFct.nth_order)
                                                    {
                                                        yi[rIdx].d_value = yiValue[rIdx] + (h * k3[cIdx]);
                                                        ++cIdx;
                                                    }
                                                    ++rIdx;
                                                }
                                            }
                                        }

                                        matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                        if (matError != MCMat.MCMatError.NOERROR)
                                            return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;
                                        
                                        if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                        {
                                            for (int i = 0; i < nthOrder; ++i) k4[i] = dglResultMat.m[i, 0].d_value;
                                            for (int i = 0; i < nthOrder; ++i) a[i] = (k1[i] + (2.0 * k2[i]) + (2.0 * k3[i]) + k4[i]) / 6.0;


                                            dataPt[n_o + (t + 1), 0] = currX = (x0 + ((t + 1) * h));
                                            double newX = currX;

                                            int i_o = 0, i1 = 0, i2 = 0;
                                            foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                            {
                                                for (int j = 0; j < sysFct.nth_order + 1; ++j)
                                                {
                                                    if (j < sysFct.nth_order)   // Nur wenn ein darüberliegender Ableitungsterm existiert! Ansonsten auf nächsten Block schalten.
                                                        newYiValue[i_o] = yiValue[i_o] + (h * a[i1++]);
                                                    else                        // y(k+1)=f(x,...) => zugehörigen Wert überschreiben
                                                        newYiValue[i_o] = a[i1 - 1];

                                                    if (j == 0) dataPt[n_o + (t + 1), ++i2] = newYiValue[i_o];
                                                    ++i_o;
                                                }
                                            }

                                            X.d_value = newX;
                                            for (int i = 0; i < nthOrderSystem; ++i)
                                            {
                                                yi[i].d_value = newYiValue[i];
                                                yiValue[i] = newYiValue[i];
                                            }

                                            matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);

                                            if (matError != MCMat.MCMatError.NOERROR)
                                                return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                            if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                            {
                                                {
                                                    int rIdx = 0, cIdx = 0;
                                                    foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                                    {
                                                        cIdx += sysFct.nth_order;
                                                        rIdx += (sysFct.nth_order + 1);
                                                        yi[rIdx - 1].d_value = yiValue[rIdx - 1] = dglResultMat.m[cIdx - 1, 0].d_value;
                                                    }
                                                }
                                                if (mvAddFctList.Count > 0)
                                                    calcNumericAddFcts(n_o + (t + 1), addFctArrOffset, ref currMVAddFct);

                                                // Right window column for this start point.
                                                for (int i = 0; i < nthOrder; ++i) dglR[i, nwzSe + (t + 1)] = dglResultMat.m[i, 0].d_value;
                                                for (int i = 0; i < nthOrderSystem; ++i) dglTmp[i, nwzSe + (t + 1)] = yiValue[i];

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The start-method option holds a type that has no start implementation here.
                    rc_str = "Aufruf der Mehrschritt-Berechnungsroutine mit unbekanntem Verfahren [" + startMethodType.ToString() + "]!";
                    return MVSinglePlotError.UNKNOWN_METHOD;
                }
                

                // Snapshot of the filled window. The left sweep overwrites the ring buffers, and
                // the right sweep starts again from these copies.
                double[,] lastR = (double[,])dglR.Clone();
                double[,] lastTmp = (double[,])dglTmp.Clone();

                // Ring index of the current point. 0 is the leftmost window point, where the left
                // sweep begins.
                int firstIdx = 0;


                #region folgende Rechnung

                // After the start phase, X and yi are at the last start point, so they are moved
                // back to the leftmost window point before the left sweep.
                X.d_value = x0 - (nwzSe * h);       /* x-Wert des ersten Eintrags mit Wert ungleich Null (nach nwzSe-Schritten) */
                for (int i = 0; i < nthOrderSystem; i++) yi[i].d_value = dglTmp[i, firstIdx];


                #region Mittelpunkt-Verfahren (explizit)
                // Midpoint rule: the new point is the point two steps back plus 2h times the
                // derivative at the current point; to the left, y(x − h) = y(x + h) − 2h·f(x).
                if (mvMethodType == MVDglMethod.MVMethodType.MIDPOINT)
                {
                    double[] newYiValue = new double[nthOrderSystem];
                    // Compute negative x-direction from x0 on (h < 0)
                    {
                        // The left sweep begins at the leftmost window point. t counts steps from
                        // x0, so row n_o−(t+1) is written.
                        for (int t = nwzSe; t < n_o; ++t)
                        {
                            // Ring positions for the left sweep: idx_tMinusH is the current point,
                            // idx_t the point one step to the right, and idx_tMinus2h the column
                            // that receives the new point. With a two-column window, idx_tMinus2h
                            // and idx_t are the same column, which is read before it is
                            // overwritten.
                            int idx_tMinus2h = (firstIdx + order - 1) % order;         // t - 2*h
                            int idx_tMinusH = firstIdx;                                // t - 1*h
                            int idx_t = (firstIdx + 1) % order;                 // t

                            for (int i = 0; i < dataPt.GetLength(1); ++i) dataPt[n_o - (t + 1), i] = double.NaN;

                            bool noComp = false;
                            for (int i = 0; i < dataPt.GetLength(1); ++i) if (double.IsNaN(dataPt[n_o - t, i])) noComp = true;
                            if (!noComp)
                            {
                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                if (matError != MCMat.MCMatError.NOERROR)
                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                {
                                    dataPt[n_o - (t + 1), 0] = currX = (x0 - ((t + 1) * h));
                                    double newX = currX;

                                    int i_o = 0, i1 = 0, i2 = 0;
                                    foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                    {
                                        for (int j = 0; j < sysFct.nth_order + 1; ++j)
                                        {
                                            if (j < sysFct.nth_order)   // Nur wenn ein darüberliegender Ableitungsterm existiert! Ansonsten auf nächsten Block schalten.
                                            {
                                                // The current point's derivative is stored in its
                                                // column from the evaluation just made, and then
                                                // used.
                                                dglR[i1, idx_tMinusH] = dglResultMat.m[i1, 0].d_value;
                                                // Example with y(0) = 1 and a current point y(−0.1)
                                                // = 1.1 with slope −1.1, h = 0.1: y(−0.2) = 1 −
                                                // 2·0.1·(−1.1) = 1.22.
                                                newYiValue[i_o] = dglTmp[i_o, idx_t] - 2.0 * h * dglR[i1, idx_tMinusH];
                                                ++i1;
                                            }
                                            else                        
                                                newYiValue[i_o] = dglResultMat.m[i1 - 1, 0].d_value;

                                            if (j == 0) dataPt[n_o - (t + 1), ++i2] = newYiValue[i_o];
                                            ++i_o;
                                        }
                                    }

                                    X.d_value = newX;
                                    for (int i = 0; i < nthOrderSystem; ++i)
                                    {
                                        yi[i].d_value = newYiValue[i];
                                        // The new point's state is written into idx_tMinus2h, the
                                        // column that is no longer needed.
                                        dglTmp[i, idx_tMinus2h] = newYiValue[i];
                                    }

                                    matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);

                                    if (matError != MCMat.MCMatError.NOERROR)
                                        return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                    if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                    {
                                        {
                                            int rIdx = 0, cIdx = 0;
                                            foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                            {
                                                cIdx += sysFct.nth_order;
                                                rIdx += (sysFct.nth_order + 1);
                                                // The highest slots of the new column come from its
                                                // re-evaluation.
                                                yi[rIdx - 1].d_value = dglTmp[rIdx - 1, idx_tMinus2h] = dglResultMat.m[cIdx - 1, 0].d_value;
                                            }
                                        }
                                        if (mvAddFctList.Count > 0)
                                            calcNumericAddFcts(n_o - (t + 1), addFctArrOffset, ref currMVAddFct);

                                        // firstIdx moves to the new column, which becomes the
                                        // current point of the next step. It moves only when the
                                        // re-evaluation is real.
                                        firstIdx = (firstIdx - 1 + order) % order;       /* Indizierung in t - h */
                                    }
                                }
                            }
                        }
                    }


                    // The right sweep starts from the rightmost column, order − 1, which holds x0
                    // + nPtSe·h whenever the right loop runs at all.
                    firstIdx = lastTmp.GetLength(1) - 1;        // Last in Last-out; Index aktuell letzte Spalte

                    // The window is restored from the snapshot taken after the start phase, since
                    // the left sweep overwrote it.
                    dglTmp = (double[,])lastTmp.Clone();
                    dglR = (double[,])lastR.Clone();

                    X.d_value = x0 + (nPtSe * h);       /* x-Wert des ersten Eintrags mit Wert ungleich Null (nach nPtSe-Schritten) */
                    // X and yi are moved to that rightmost point.
                    for (int i = 0; i < nthOrderSystem; i++) yi[i].d_value = dglTmp[i, firstIdx];


                    // Compute positive x-direction from x0 on (h > 0)
                    for (int t = nPtSe; t < n_s; ++t)
                    {
                        // Right ring positions: idx_tPlusH is the current point, idx_tMinus_H the
                        // previous one, and idx_tPlus2h, the oldest column, receives the new
                        // point.
                        int idx_tPlus2h = (firstIdx + 1) % order;          // t + 2*h
                        int idx_tPlusH = firstIdx;                         // t + 1*h
                        int idx_tMinus_H = (firstIdx + order - 1) % order;       // t - 1*h

                        for (int i = 0; i < dataPt.GetLength(1); ++i) dataPt[n_o + (t + 1), i] = double.NaN;

                        bool noComp = false;
                        for (int i = 0; i < dataPt.GetLength(1); ++i) if (double.IsNaN(dataPt[n_o + t, i])) noComp = true;
                        if (!noComp)
                        {
                            matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                            if (matError != MCMat.MCMatError.NOERROR)
                                return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                            if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                            {
                                dataPt[n_o + (t + 1), 0] = currX = (x0 + ((t + 1) * h));
                                double newX = currX;

                                int i_o = 0, i1 = 0, i2 = 0;
                                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                {
                                    for (int j = 0; j < sysFct.nth_order + 1; ++j)
                                    {
                                        if (j < sysFct.nth_order)   // Nur wenn ein darüberliegender Ableitungsterm existiert! Ansonsten auf nächsten Block schalten.
                                        {
                                            dglR[i1, idx_tPlusH] = dglResultMat.m[i1, 0].d_value;
                                            // Right midpoint step: y(x + h) = y(x − h) + 2h·f(x).
                                            // Example: y(−0.1) = 1.1, f(0) = −1 and h = 0.1 give
                                            // y(0.1) = 0.9.
                                            newYiValue[i_o] = dglTmp[i_o, idx_tMinus_H] + 2.0 * h * dglR[i1, idx_tPlusH];
                                            ++i1;
                                        }
                                        else                        // y(k+1)=f(x,...) => zugehörigen Wert überschreiben
                                            newYiValue[i_o] = dglResultMat.m[i1 - 1, 0].d_value;

                                        if (j == 0) dataPt[n_o + (t + 1), ++i2] = newYiValue[i_o];
                                        ++i_o;
                                    }
                                }

                                X.d_value = newX;
                                for (int i = 0; i < nthOrderSystem; ++i)
                                {
                                    yi[i].d_value = newYiValue[i];
                                    // The new state goes into the oldest column.
                                    dglTmp[i, idx_tPlus2h] = newYiValue[i];
                                }

                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);

                                if (matError != MCMat.MCMatError.NOERROR)
                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                {
                                    {
                                        int rIdx = 0, cIdx = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            cIdx += sysFct.nth_order;
                                            rIdx += (sysFct.nth_order + 1);
                                            yi[rIdx - 1].d_value = dglTmp[rIdx - 1, idx_tPlus2h] = dglResultMat.m[cIdx - 1, 0].d_value;
                                        }
                                    }
                                    if (mvAddFctList.Count > 0)
                                        calcNumericAddFcts(n_o + (t + 1), addFctArrOffset, ref currMVAddFct);

                                    // The next current point is the column just written.
                                    firstIdx = (firstIdx + 1) % order;       /* Indizierung in t + h */
                                }
                            }
                        }
                    }
                }
                #endregion

                #region Milne-Simpson-Verfahren (implizit)
                else if (mvMethodType == MVDglMethod.MVMethodType.MILNE_SIMPSON)
                {
                    // Predictor–corrector. An Euler predictor from the current point gives the
                    // slope at the new point. Simpson's rule over the previous, current and
                    // predicted slopes then corrects the value, starting from the point one step
                    // further back.
                    double[] newYiValue = new double[nthOrderSystem];
                    // Slope at the predicted point, one entry per result row.
                    double[] predictR = new double[nthOrder];
                    // Compute negative x-direction from x0 on (h < 0)
                    {
                        // Left sweep, with the same ring positions as in the midpoint branch.
                        for (int t = nwzSe; t < n_o; ++t)
                        {
                            int idx_tMinus2h = (firstIdx + order - 1) % order;         // t - 2*h
                            int idx_tMinusH = firstIdx;                                // t - 1*h
                            int idx_t = (firstIdx + 1) % order;                 // t

                            for (int i = 0; i < dataPt.GetLength(1); ++i) dataPt[n_o - (t + 1), i] = double.NaN;

                            bool noComp = false;
                            for (int i = 0; i < dataPt.GetLength(1); ++i) if (double.IsNaN(dataPt[n_o - t, i])) noComp = true;
                            if (!noComp)
                            {
                                // X is set to the new x explicitly for the predictor evaluation.
                                double xk = x0 - ((t + 1) * h);
                                X.d_value = xk;
                                {
                                    int rIdx = 0, cIdx = 0;
                                    foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                    {
                                        for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                        {
                                            if (i < sysFct.nth_order)
                                            {
                                                // The predictor uses the stored derivative of the
                                                // current point, not a fresh evaluation. dglR at
                                                // idx_tMinusH was filled by the start phase or by
                                                // the previous step.
                                                yi[rIdx].d_value = dglTmp[rIdx, idx_tMinusH] - h * dglR[cIdx, idx_tMinusH];
                                                ++cIdx;
                                            }
                                            ++rIdx;
                                        }
                                    }
                                }

                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                if (matError != MCMat.MCMatError.NOERROR)
                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                {                            
                                    // predictR holds f at the predicted point.
                                    for (int i = 0; i < nthOrder; ++i) predictR[i] = dglResultMat.m[i, 0].d_value;

                                    dataPt[n_o - (t + 1), 0] = currX = (x0 - ((t + 1) * h));
                                    double newX = currX;

                                    int i_o = 0, i1 = 0, i2 = 0;
                                    foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                    {
                                        for (int j = 0; j < sysFct.nth_order + 1; ++j)
                                        {
                                            if (j < sysFct.nth_order)   // Nur wenn ein darüberliegender Ableitungsterm existiert! Ansonsten auf nächsten Block schalten.
                                            {
                                                // Corrector, left: y(x − h) = y(x + h) − h·(f(x + h)
                                                // + 4·f(x) + f*(x − h))/3, with f* the predicted
                                                // slope. The highest slot takes the predicted slope
                                                // for now.
                                                newYiValue[i_o] = dglTmp[i_o, idx_t] - h * (dglR[i1, idx_t] + 4.0 * dglR[i1, idx_tMinusH] + predictR[i1]) / 3.0;
                                                ++i1;

                                            }
                                            else                        
                                                newYiValue[i_o] = dglResultMat.m[i1 - 1, 0].d_value;

                                            if (j == 0) dataPt[n_o - (t + 1), ++i2] = newYiValue[i_o];
                                            ++i_o;
                                        }
                                    }

                                    X.d_value = newX;
                                    for (int i = 0; i < nthOrderSystem; ++i)
                                    {
                                        yi[i].d_value = newYiValue[i];
                                        // The new state goes into idx_tMinus2h.
                                        dglTmp[i, idx_tMinus2h] = newYiValue[i];
                                    }

                                    matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);

                                    if (matError != MCMat.MCMatError.NOERROR)
                                        return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                    if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                    {
                                        {
                                            int rIdx = 0, cIdx = 0;
                                            foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                            {
                                                cIdx += sysFct.nth_order;
                                                rIdx += (sysFct.nth_order + 1);
                                                yi[rIdx - 1].d_value = dglTmp[rIdx - 1, idx_tMinus2h] = dglResultMat.m[cIdx - 1, 0].d_value;
                                            }
                                        }
                                        
                                        if (mvAddFctList.Count > 0)
                                            calcNumericAddFcts(n_o - (t + 1), addFctArrOffset, ref currMVAddFct);

                                        // Unlike the midpoint and Adams–Bashforth branches, this
                                        // branch stores the derivative of the new point right
                                        // after the point is accepted, so the next predictor can
                                        // use it.
                                        for (int i = 0; i < nthOrder; ++i) dglR[i, idx_tMinus2h] = dglResultMat.m[i, 0].d_value;

                                        // Index moves left to the new point.
                                        firstIdx = (firstIdx - 1 + order) % order;       /* Indizierung in t - h */
                                    }
                                }
                            }
                        }
                    }

                    // The right sweep starts from the last column with the window restored below.
                    firstIdx = lastTmp.GetLength(1) - 1;        // Last in Last-out; Index aktuell letzte Spalte

                    dglTmp = (double[,])lastTmp.Clone();
                    dglR = (double[,])lastR.Clone();

                    X.d_value = x0 + (nPtSe * h);       /* x-Wert des ersten Eintrags mit Wert ungleich Null (nach nPtSe-Schritten) */
                    for (int i = 0; i < nthOrderSystem; i++) yi[i].d_value = dglTmp[i, firstIdx];


                    // Compute positive x-direction from x0 on (h > 0)
                    for (int t = nPtSe; t < n_s; ++t)
                    {
                        int idx_tPlus2h = (firstIdx + 1) % order;          // t + 2*h
                        int idx_tPlusH = firstIdx;                         // t + 1*h
                        int idx_tMinus_H = (firstIdx + order - 1) % order;       // t - 1*h

                        for (int i = 0; i < dataPt.GetLength(1); ++i) dataPt[n_o + (t + 1), i] = double.NaN;

                        bool noComp = false;
                        for (int i = 0; i < dataPt.GetLength(1); ++i) if (double.IsNaN(dataPt[n_o + t, i])) noComp = true;
                        if (!noComp)
                        {
                            // Right sweep: the predictor starts from the current column idx_tPlusH
                            // with +h.
                            double xk = x0 + ((t + 1) * h);
                            X.d_value = xk;
                            {
                                int rIdx = 0, cIdx = 0;
                                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                {
                                    for (int i = 0; i < sysFct.nth_order + 1; ++i)
                                    {
                                        if (i < sysFct.nth_order)
                                        {
                                            // Euler predictor to the right from the stored
                                            // derivative of the current point.
                                            yi[rIdx].d_value = dglTmp[rIdx, idx_tPlusH] + h * dglR[cIdx, idx_tPlusH];
                                            ++cIdx;
                                        }
                                        ++rIdx;
                                    }
                                }
                            }

                            matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                            if (matError != MCMat.MCMatError.NOERROR)
                                return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                            if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                            {
                                for (int i = 0; i < nthOrder; ++i) predictR[i] = dglResultMat.m[i, 0].d_value;

                                dataPt[n_o + (t + 1), 0] = currX = (x0 + ((t + 1) * h));
                                double newX = currX;

                                int i_o = 0, i1 = 0, i2 = 0;
                                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                {
                                    for (int j = 0; j < sysFct.nth_order + 1; ++j)
                                    {
                                        if (j < sysFct.nth_order)   // Nur wenn ein darüberliegender Ableitungsterm existiert! Ansonsten auf nächsten Block schalten.
                                        {
                                            // Corrector, right: y(x + h) = y(x − h) + h·(f(x − h)
                                            // + 4·f(x) + f*(x + h))/3.
                                            newYiValue[i_o] = dglTmp[i_o, idx_tMinus_H] + h * (dglR[i1, idx_tMinus_H] + 4.0 * dglR[i1, idx_tPlusH] + predictR[i1]) / 3.0;
                                            ++i1;
                                        }
                                        else                        // y(k+1)=f(x,...) => zugehörigen Wert überschreiben
                                            newYiValue[i_o] = dglResultMat.m[i1 - 1, 0].d_value;

                                        if (j == 0) dataPt[n_o + (t + 1), ++i2] = newYiValue[i_o];
                                        ++i_o;
                                    }
                                }

                                X.d_value = newX;
                                for (int i = 0; i < nthOrderSystem; ++i)
                                {
                                    yi[i].d_value = newYiValue[i];
                                    // The new state goes into the oldest column, idx_tPlus2h.
                                    dglTmp[i, idx_tPlus2h] = newYiValue[i];
                                }

                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);

                                if (matError != MCMat.MCMatError.NOERROR)
                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                {
                                    {
                                        int rIdx = 0, cIdx = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            cIdx += sysFct.nth_order;
                                            rIdx += (sysFct.nth_order + 1);
                                            yi[rIdx - 1].d_value = dglTmp[rIdx - 1, idx_tPlus2h] = dglResultMat.m[cIdx - 1, 0].d_value;
                                        }
                                    }
                                    if (mvAddFctList.Count > 0)
                                        calcNumericAddFcts(n_o + (t + 1), addFctArrOffset, ref currMVAddFct);

                                    // The derivative of the new point is stored for the next
                                    // predictor.
                                    for (int i = 0; i < nthOrder; ++i) dglR[i, idx_tPlus2h] = dglResultMat.m[i, 0].d_value;

                                    firstIdx = (firstIdx + 1) % order;       /* Indizierung in t + h */
                                }
                            }
                        }
                    }
                }
                #endregion

                #region Adams-Bashforth-Verfahren (explizit)
                else if (mvMethodType == MVDglMethod.MVMethodType.ADAMS_BASHFORTH)
                {
                    // Four-step Adams–Bashforth: the new value is the current one plus h/24 times
                    // 55, −59, 37 and −9 weighted derivatives of the current point and the three
                    // before it, using negative h to the left.
                    double[] newYiValue = new double[nthOrderSystem];
                    // Compute negative x-direction from x0 on (h < 0)
                    {
                        for (int t = nwzSe; t < n_o; ++t)
                        {
                            // Left ring positions: idx_tMinus2h is the current point (firstIdx);
                            // idx_tMinusH, idx_t and idx_tOldest are the next three towards x0;
                            // idx_tMinus3h is the column written. With four columns, idx_tOldest
                            // and idx_tMinus3h are the same column, and its derivative is read
                            // before its state is overwritten.
                            int idx_tMinus3h = (firstIdx + order - 1) % order;
                            int idx_tMinus2h = firstIdx;
                            int idx_tMinusH = (firstIdx + 1) % order;
                            int idx_t = (firstIdx + 2) % order;
                            int idx_tOldest = (firstIdx + 3) % order;

                            for (int i = 0; i < dataPt.GetLength(1); ++i) dataPt[n_o - (t + 1), i] = double.NaN;

                            bool noComp = false;
                            for (int i = 0; i < dataPt.GetLength(1); ++i) if (double.IsNaN(dataPt[n_o - t, i])) noComp = true;
                            if (!noComp)
                            {
                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                                if (matError != MCMat.MCMatError.NOERROR)
                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                {
                                    dataPt[n_o - (t + 1), 0] = currX = (x0 - ((t + 1) * h));
                                    double newX = currX;

                                    int i_o = 0, i1 = 0, i2 = 0;
                                    foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                    {
                                        for (int j = 0; j < sysFct.nth_order + 1; ++j)
                                        {
                                            if (j < sysFct.nth_order)   // Nur wenn ein darüberliegender Ableitungsterm existiert! Ansonsten auf nächsten Block schalten.
                                            {
                                                // The current point's derivative comes from the
                                                // evaluation just made.
                                                dglR[i1, idx_tMinus2h] = dglResultMat.m[i1, 0].d_value;
                                                // Example with all four slopes −1, y = 1 and h =
                                                // 0.1: the weights sum to 24, so the step gives 1 −
                                                // 0.1·(−24)/24 = 1.1.
                                                newYiValue[i_o] = dglTmp[i_o, idx_tMinus2h] - h*(55.0*dglR[i1, idx_tMinus2h] - 59.0*dglR[i1, idx_tMinusH] + 37.0*dglR[i1, idx_t] - 9.0*dglR[i1, idx_tOldest])/24.0;
                                                ++i1;
                                            }
                                            else                        // y(k+1)=f(x,...) => zugehörigen Wert überschreiben
                                                newYiValue[i_o] = dglResultMat.m[i1 - 1, 0].d_value;

                                            if (j == 0) dataPt[n_o - (t + 1), ++i2] = newYiValue[i_o];
                                            ++i_o;
                                        }
                                    }

                                    X.d_value = newX;
                                    for (int i = 0; i < nthOrderSystem; ++i)
                                    {
                                        yi[i].d_value = newYiValue[i];
                                        // The new state goes into idx_tMinus3h. Its dglR entry is
                                        // filled when that column becomes the current point of the
                                        // next step.
                                        dglTmp[i, idx_tMinus3h] = newYiValue[i];
                                    }

                                    matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);

                                    if (matError != MCMat.MCMatError.NOERROR)
                                        return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                    if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                    {
                                        {
                                            int rIdx = 0, cIdx = 0;
                                            foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                            {
                                                cIdx += sysFct.nth_order;
                                                rIdx += (sysFct.nth_order + 1);
                                                yi[rIdx - 1].d_value = dglTmp[rIdx - 1, idx_tMinus3h] = dglResultMat.m[cIdx - 1, 0].d_value;
                                            }
                                        }

                                        if (mvAddFctList.Count > 0)
                                            calcNumericAddFcts(n_o - (t + 1), addFctArrOffset, ref currMVAddFct);

                                        // Index moves left to the new point.
                                        firstIdx = (firstIdx - 1 + order) % order;       /* Indizierung in t - h */
                                    }
                                }
                            }
                        }
                    }

                    // The right sweep starts from the last column of the restored window.
                    firstIdx = lastTmp.GetLength(1) - 1;        // Last in Last-out; Index aktuell letzte Spalte

                    dglTmp = (double[,])lastTmp.Clone();
                    dglR = (double[,])lastR.Clone();

                    X.d_value = x0 + (nPtSe * h);       /* x-Wert des ersten Eintrags mit Wert ungleich Null (nach nPtSe-Schritten) */
                    for (int i = 0; i < nthOrderSystem; i++) yi[i].d_value = dglTmp[i, firstIdx];


                    // Compute positive x-direction from x0 on (h > 0)
                    for (int t = nPtSe; t < n_s; ++t)
                    {
                        // Right ring positions: idx_t is the current point, idx_tMinusH to
                        // idx_tMinus3h are the three before it, and idx_tPlusH is the column
                        // written. Example with four columns and firstIdx 3: current 3, previous
                        // 2, 1 and 0, and the new point goes into column 0 after column 0's
                        // derivative has been read.
                        int idx_tPlusH = (firstIdx + 1) % order;
                        int idx_t = firstIdx;
                        int idx_tMinusH = (firstIdx + order - 1) % order;
                        int idx_tMinus2h = (firstIdx + order - 2) % order;
                        int idx_tMinus3h = (firstIdx + order - 3) % order;

                        for (int i = 0; i < dataPt.GetLength(1); ++i) dataPt[n_o + (t + 1), i] = double.NaN;

                        bool noComp = false;
                        for (int i = 0; i < dataPt.GetLength(1); ++i) if (double.IsNaN(dataPt[n_o + t, i])) noComp = true;
                        if (!noComp)
                        {
                            matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);
                            if (matError != MCMat.MCMatError.NOERROR)
                                return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                            if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                            {
                                dataPt[n_o + (t + 1), 0] = currX = (x0 + ((t + 1) * h));
                                double newX = currX;

                                int i_o = 0, i1 = 0, i2 = 0;
                                foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                {
                                    for (int j = 0; j < sysFct.nth_order + 1; ++j)
                                    {
                                        if (j < sysFct.nth_order)   // Nur wenn ein darüberliegender Ableitungsterm existiert! Ansonsten auf nächsten Block schalten.
                                        {
                                            // The current point's derivative is stored before use.
                                            dglR[i1, idx_t] = dglResultMat.m[i1, 0].d_value;
                                            // Right step: y(x + h) = y(x) + h·(55·f(x) − 59·f(x −
                                            // h) + 37·f(x − 2h) − 9·f(x − 3h))/24.
                                            newYiValue[i_o] = dglTmp[i_o, idx_t] + h * (55.0 * dglR[i1, idx_t] - 59.0 * dglR[i1, idx_tMinusH] + 37.0 * dglR[i1, idx_tMinus2h] - 9.0 * dglR[i1, idx_tMinus3h]) / 24.0;
                                            ++i1;
                                        }
                                        else                        // y(k+1)=f(x,...) => zugehörigen Wert überschreiben
                                            newYiValue[i_o] = dglResultMat.m[i1 - 1, 0].d_value;

                                        if (j == 0) dataPt[n_o + (t + 1), ++i2] = newYiValue[i_o];
                                        ++i_o;
                                    }
                                }

                                X.d_value = newX;
                                for (int i = 0; i < nthOrderSystem; ++i)
                                {
                                    yi[i].d_value = newYiValue[i];
                                    // The new state goes into idx_tPlusH.
                                    dglTmp[i, idx_tPlusH] = newYiValue[i];
                                }

                                matError = evalDgl(mcExpressionEval, yVektor, dglResultMat);

                                if (matError != MCMat.MCMatError.NOERROR)
                                    return MVSinglePlotError.DGL_FUNCTION_CALCULATION_ERROR;

                                if (dglResultMat.getMatrixType() == MCMat.MCMatValueType.REAL)
                                {
                                    {
                                        int rIdx = 0, cIdx = 0;
                                        foreach (MVDglSysFct sysFct in mvDglSysFctList)
                                        {
                                            cIdx += sysFct.nth_order;
                                            rIdx += (sysFct.nth_order + 1);
                                            yi[rIdx - 1].d_value = dglTmp[rIdx - 1, idx_tPlusH] = dglResultMat.m[cIdx - 1, 0].d_value;
                                        }
                                    }
                                    if (mvAddFctList.Count > 0)
                                        calcNumericAddFcts(n_o + (t + 1), addFctArrOffset, ref currMVAddFct);

                                    // Index moves right to the new point.
                                    firstIdx = (firstIdx + 1) % order;       /* Indizierung in t + h */
                                }
                            }
                        }
                    }
                }
                #endregion

                else
                {
                    // Reached for a mvMethodType other than the three multistep methods.
                    rc_str = "Aufruf der Mehrschritt-Berechnungsroutine mit unbekanntem Verfahren [" + mvMethodType.ToString() + "]!";
                    return MVSinglePlotError.UNKNOWN_METHOD;

                }
                #endregion
            }
            catch (Exception e)
            {
                // If calcNumericAddFcts has set currMVAddFct, the message names that add-function.
                if (currMVAddFct != null) rc_str = "Exception in Zusatzfunktion [" + currMVAddFct.name + "]: " + e.Message;
                else rc_str = "Exception: " + e.Message;
                
                return (MCTask.isOperationCanceledException(e) ? MVSinglePlotError.CANCELLED_BY_USER : MVSinglePlotError.EXCEPTION);
            }


            // Reached only when no early return happened, so rc is NO_ERROR here even if some rows
            // are NaN.
            hasDrawableData = true;
            return rc;
        }
    }
}
