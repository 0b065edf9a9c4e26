/*
 * Describes how one curve is drawn (color name, line width, dash style and curve style) and
 * copies, compares and saves it. Saving writes tagged fields closed by the id 999, and loading
 * reads tags until that marker, so both methods must be changed together when a field is added.
 */
using System.Drawing.Drawing2D;
using System.IO;

// ---------------------------------------------------------------------------
// 2014-07-26: MVCurveStyle MVCIRCLES hinzu
// 2017-08-07: MVCurveStyle MVBARS_VERTICAL als Unterstützung für Histogramme hinzu

namespace MVDgl
{
    // -------------------------------------------------------------------------
    public class MVPen
    {
        /// <summary>
        /// Stored as int in files, so existing numbers must keep their meaning.
        /// </summary>
        public enum MVCurveStyle
        {
            MVLINEAR = 0,
            MVSTAIRS = 1,
            MVCROSSES = 2,
            MVCIRCLES = 3,
            MVBARS_VERTICAL = 4
        } // enum MVCurveSTyle


        /// <summary>
        /// Color is held by name as a string; the default constructor uses "Blue".
        /// </summary>
        public string color;
        public float width;
        public DashStyle dashStyle;
        public MVCurveStyle curveStyle;

        /// <summary>
        /// Tags of the stored format; their values must not change.
        /// </summary>
        private enum MVCurveFid
        {
            FID_COLOR = 1,
            FID_WIDTH = 2,
            FID_DASHSTYLE = 3,
            FID_CURVESTYLE = 4,

            FID_END = 999
        } // MVCurveFid

        public MVPen()
        {
            color = "Blue";
            width = 1.0f;
            dashStyle = DashStyle.Solid;
            curveStyle = MVCurveStyle.MVLINEAR;
        }

        public MVPen(string c, float w, DashStyle dS, MVCurveStyle cS)
        {
            color = c;
            width = w;
            dashStyle = dS;
            curveStyle = cS;
        }

        public MVPen getCopy()
        {
            MVPen mvPen = new MVPen();
            copyTo(mvPen);

            return mvPen;
        } // getCopy

        public void copyTo(MVPen cp)
        {
            cp.color = color;
            cp.width = width;
            cp.dashStyle = dashStyle;
            cp.curveStyle = curveStyle;
        } // copyTo

        /// <summary>
        /// Width is compared exactly as a float, with no tolerance; cp must not be null.
        /// </summary>
        public bool isDifferentFrom(MVPen cp)
        {
            if (string.Compare(cp.color, color) != 0)
                return true;
            if (cp.width != width)
                return true;
            if (cp.dashStyle != dashStyle)
                return true;
            if (cp.curveStyle != curveStyle)
                return true;

            return false;
        } // isDifferentFrom

        public void writeToFile(BinaryWriter binWriter)
        {
            binWriter.Write((int)MVCurveFid.FID_COLOR);
            binWriter.Write(color);
            binWriter.Write((int)MVCurveFid.FID_WIDTH);
            // Width is written as a 4-byte float and must be read back with ReadSingle.
            binWriter.Write(width);
            binWriter.Write((int)MVCurveFid.FID_DASHSTYLE);
            binWriter.Write((int)dashStyle);
            binWriter.Write((int)MVCurveFid.FID_CURVESTYLE);
            binWriter.Write((int)curveStyle);

            binWriter.Write((int)MVCurveFid.FID_END);
        } // writeToFile

        /// <summary>
        /// Tags missing from the stream keep the current values, so reading into a new MVPen leaves
        /// the constructor defaults for them; an unknown tag returns false. Enum values are cast
        /// without a range check, so any int is accepted.
        /// </summary>
        public bool readFromFile(BinaryReader binReader)
        {
            for (MVCurveFid fid = (MVCurveFid)binReader.ReadInt32();
                 (fid != MVCurveFid.FID_END);
                 fid = (MVCurveFid)binReader.ReadInt32())
            {
                switch (fid)
                {
                    case MVCurveFid.FID_END:
                        break;
                    case MVCurveFid.FID_COLOR:
                        color = binReader.ReadString();
                        break;
                    case MVCurveFid.FID_WIDTH:
                        width = binReader.ReadSingle();
                        break;
                    case MVCurveFid.FID_DASHSTYLE:
                        dashStyle = (DashStyle)binReader.ReadInt32();
                        break;
                    case MVCurveFid.FID_CURVESTYLE:
                        curveStyle = (MVCurveStyle)binReader.ReadInt32();
                        break;
                    default:
                        return false;
                }
            }

            return true;
        } // readFromFile
    } // MVPen

} // MVDgl
