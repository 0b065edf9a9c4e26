/*
 * Holds a linear equation of the form sx·D + px·y0[1] + qx·y0[0] = rx. D is the derivative name
 * returned by getDiff_N_name(nth_order), and the four coefficients are function expressions. The
 * class builds two strings from these through symbolic operations: a readable form of the whole
 * equation, and the equation solved for D. The method-type constructor stores the solved form in
 * the inherited mcDglFct_F. Copying, constant lookup, symbol renaming and binary I/O each run the
 * base class step first and then handle the four coefficients, so in a file the base data always
 * precedes them.
 */
using SelvaVel;

namespace MVDgl
{
    public class MVDgl2Gew : MVDglNGew
    {
        /// <summary>
        /// Tags written before each coefficient in the stream, with FID_END closing the block; the
        /// numbers are persisted, so changing them makes earlier files unreadable.
        /// </summary>
        private enum MVDgl2GewDefFid
        {
            FID_MCDGLFCT_PX = 1,
            FID_MCDGLFCT_QX = 2,
            FID_MCDGLFCT_RX = 3,
            FID_MCDGLFCT_SX = 4,
            FID_END = 999
        }

        public MCFct mcDglFct_sx;
        public MCFct mcDglFct_px;
        public MCFct mcDglFct_qx;
        public MCFct mcDglFct_rx;


        public MVDgl2Gew() : this(string.Empty){}
        /// <summary>
        /// Defaults are sx, px and qx = "1" and rx = "0". With these, buildDglFctStr builds (0 −
        /// 1·y0[1] − 1·y0[0]) / 1 before any simplification doOperation applies.
        /// </summary>
        public MVDgl2Gew(string n) : base(n, 2)
        {
            mcDglFct_sx = new MCFct("sx", "1");
            mcDglFct_px = new MCFct("px", "1");
            mcDglFct_qx = new MCFct("qx", "1");
            mcDglFct_rx = new MCFct("rx", "0");
        }

        /// <summary>
        /// Coefficients are copied before mcDglFct_F is built, because buildDglFctStr reads them
        /// and the y0 names set by the base constructor. A null coefficient is copied as null, but
        /// buildDglFctStr then dereferences it, so the source needs all four.
        /// </summary>
        public MVDgl2Gew(MVDgl2Gew pOrgDgl2, MVDglMethod.MVMethodType t) : base(pOrgDgl2, t)
        {
            mcDglFct_sx = pOrgDgl2.mcDglFct_sx?.getCopy();
            mcDglFct_px = pOrgDgl2.mcDglFct_px?.getCopy();
            mcDglFct_qx = pOrgDgl2.mcDglFct_qx?.getCopy();
            mcDglFct_rx = pOrgDgl2.mcDglFct_rx?.getCopy();
            mcDglFct_F = new MCFct(string.Empty, buildDglFctStr());
        }

        /// <summary>
        /// Runs the parameterless base constructor implicitly, so all state, including the
        /// coefficients, comes only from copyTo.
        /// </summary>
        public MVDgl2Gew(MVDgl2Gew cp)
        {
            cp.copyTo(this);
        }

        public override MVSinglePlot getCopy()
        {
            MVDgl2Gew cp = new MVDgl2Gew();
            copyTo(cp);
            return cp;
        }

        /// <summary>
        /// Deep copy: each coefficient is duplicated through getCopy, so later edits to the copy
        /// leave this object unchanged; null coefficients stay null.
        /// </summary>
        public void copyTo(MVDgl2Gew cp)
        {
            base.copyTo(cp);
            cp.mcDglFct_sx = mcDglFct_sx?.getCopy();
            cp.mcDglFct_px = mcDglFct_px?.getCopy();
            cp.mcDglFct_qx = mcDglFct_qx?.getCopy();
            cp.mcDglFct_rx = mcDglFct_rx?.getCopy();
        }

        /// <summary>
        /// Returns at the first hit, checking the base equation first and then sx, px, qx and rx.
        /// </summary>
        public override bool isAsConstantInUse(string k)
        {
            if(base.isAsConstantInUse(k))
            {
                return true;
            }
            if(MVExpression.containsSymbol(k, mcDglFct_sx))
            {
                return true;
            }
            if(MVExpression.containsSymbol(k, mcDglFct_px))
            {
                return true;
            }
            if(MVExpression.containsSymbol(k,mcDglFct_qx))
            {
                return true;
            }
            if (MVExpression.containsSymbol(k, mcDglFct_rx))
            {
                return true;
            }
            return false;
        }
        public string buildDglStrForOverview()
        {
            string str1;
            string str2;
            string str3;
            string str4;
            string str5;
            // str5 holds the term sx times the derivative name for the stored order.
            MCExpression.doOperation(out str5, MCExpression.MCExprSymbolicOp.MCOP_MUL, mcDglFct_sx.fctStr, getDiff_N_name(nth_order));
            MCExpression.doOperation(out str1, MCExpression.MCExprSymbolicOp.MCOP_MUL, mcDglFct_px.fctStr, y0[1].name);
            MCExpression.doOperation(out str2, MCExpression.MCExprSymbolicOp.MCOP_MUL, mcDglFct_qx.fctStr, y0[0].name);
            MCExpression.doOperation(out str3, MCExpression.MCExprSymbolicOp.MCOP_PLUS, str1, str2);
            // str3 is reused as the output so the left side reads sx·D + (px·y0[1] + qx·y0[0]); rx
            // becomes the right side after "=".
            MCExpression.doOperation(out str3, MCExpression.MCExprSymbolicOp.MCOP_PLUS, str5, str3);
            str4 = mcDglFct_rx.fctStr;
            return str3 + "=" + str4;
        }

        /// <summary>
        /// Solves the equation for the highest derivative: D = (rx − px·y0[1] − qx·y0[0]) / sx.
        /// </summary>
        public string buildDglFctStr()
        {
            string str1;
            string str2;
            string str3;
            MCExpression.doOperation(out str1, MCExpression.MCExprSymbolicOp.MCOP_MUL, mcDglFct_px.fctStr, y0[1].name);
            MCExpression.doOperation(out str2, MCExpression.MCExprSymbolicOp.MCOP_MUL, mcDglFct_qx.fctStr, y0[0].name);
            MCExpression.doOperation(out str3, MCExpression.MCExprSymbolicOp.MCOP_MINUS, mcDglFct_rx.fctStr, str1);
            MCExpression.doOperation(out str3, MCExpression.MCExprSymbolicOp.MCOP_MINUS, str3, str2);
            // The division comes after both subtractions so that the whole numerator, not only its
            // last term, is divided by sx.
            MCExpression.doOperation(out str3, MCExpression.MCExprSymbolicOp.MCOP_DIV, str3, mcDglFct_sx.fctStr);
            return str3;
        }

        /// <summary>
        /// Base data goes first, then each coefficient behind its tag. The coefficients are written
        /// without null checks, so all four must exist.
        /// </summary>
        public override void writeToFile(System.IO.BinaryWriter binWriter)
        {
            base.writeToFile(binWriter);

            binWriter.Write((int)MVDgl2GewDefFid.FID_MCDGLFCT_SX);
            mcDglFct_sx.writeToFile(binWriter);
            binWriter.Write((int)MVDgl2GewDefFid.FID_MCDGLFCT_PX);
            mcDglFct_px.writeToFile(binWriter);
            binWriter.Write((int)MVDgl2GewDefFid.FID_MCDGLFCT_QX);
            mcDglFct_qx.writeToFile(binWriter);
            binWriter.Write((int)MVDgl2GewDefFid.FID_MCDGLFCT_RX);
            mcDglFct_rx.writeToFile(binWriter);

            // must be last
            binWriter.Write((int)MVDgl2GewDefFid.FID_END);
        }
        /// <summary>
        /// After the base data, tags may arrive in any order. Reading fills the existing
        /// coefficient objects, so they must already be constructed, as the default constructor
        /// does. An unknown tag returns false at once.
        /// </summary>
        public override bool readFromFile(System.IO.BinaryReader binReader)
        {

            bool bRead = true;

            if (base.readFromFile(binReader) == false)
            {
                return false;
            }

            MVDgl2GewDefFid fid = (MVDgl2GewDefFid)binReader.ReadInt32();

            while (fid != MVDgl2GewDefFid.FID_END && bRead == true)
            {
                switch (fid)
                {
                    case MVDgl2GewDefFid.FID_END: break;
                    case MVDgl2GewDefFid.FID_MCDGLFCT_SX:
                        bRead = mcDglFct_sx.readFromFile(binReader);
                        break;
                    case MVDgl2GewDefFid.FID_MCDGLFCT_PX:
                        bRead = mcDglFct_px.readFromFile(binReader);
                        break;
                    case MVDgl2GewDefFid.FID_MCDGLFCT_QX:
                        bRead = mcDglFct_qx.readFromFile(binReader);
                        break;
                    case MVDgl2GewDefFid.FID_MCDGLFCT_RX:
                        bRead = mcDglFct_rx.readFromFile(binReader);
                        break;
                    default: return false;
                }

                // The loop stops at FID_END, or after a coefficient read reports false, in which
                // case that false is returned.
                fid = (MVDgl2GewDefFid)binReader.ReadInt32();
            }
            return bRead;
        }

        public override MVSinglePlot.MVSinglePlotType getSinglePlotType()
        {
            return MVSinglePlot.MVSinglePlotType.DGL2GEW;
        }

        /// <summary>
        /// Adds up the replacement counts reported by the base equation and by each non-null
        /// coefficient; null coefficients contribute nothing.
        /// </summary>
        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            int nRet = 0;

            nRet += base.exchangeSymbolFromTo(oldSymbol, newSymbol);

            if(mcDglFct_sx != null)
            {
                nRet += mcDglFct_sx.exchangeSymbolFromTo(oldSymbol, newSymbol);
            }
            if(mcDglFct_px != null)
            {
                nRet += mcDglFct_px.exchangeSymbolFromTo(oldSymbol, newSymbol);
            }
            if(mcDglFct_qx != null)
            {
                nRet += mcDglFct_qx.exchangeSymbolFromTo(oldSymbol, newSymbol);
            }
            if(mcDglFct_rx != null)
            {
                nRet += mcDglFct_rx.exchangeSymbolFromTo(oldSymbol, newSymbol);
            }


            return nRet;
        }

    }
}
