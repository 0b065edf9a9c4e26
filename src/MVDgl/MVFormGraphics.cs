/*
 * Renders plots for a Windows Forms picture box with GDI+: drawingSetup builds a per-axis affine
 * mapping from the coordinate system's ranges and the box size, and each draw method pushes real
 * data points through that mapping before handing screen coordinates to the Graphics object.
 * drawingSetup must run before any drawing, because the MVTrafo instance starts with null arrays
 * that realToScreen dereferences. The curve routines walk consecutive data rows, drawing markers
 * per point or segments between the previous and current screen point, and drop anything outside
 * the box through isScreenPoint. The legend and coordinate system methods reuse the same mapping
 * and the box size captured at construction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MVDgl
{
    public class MVFormGraphics
    {
        /// <summary>
        /// Supplies the coordinate system (cs) and settings; each public draw method returns
        /// without drawing when this or its cs is null.
        /// </summary>
        private MVGraphics mvGraphics;
        /// <summary>
        /// Mapping shared by all draw calls; it holds nothing usable until drawingSetup has filled
        /// it.
        /// </summary>
        private MVTrafo mvTrafo;

        /// <summary>
        /// Box size is copied once in the constructor, so a later resize of the picture box is not
        /// seen by this instance; all margins, marker sizes and the on-screen test derive from
        /// these two values.
        /// </summary>
        private int pBoxWidth;
        private int pBoxHeight;

        private const float mvAxis_LineWidth = 1.0f; // Line width should be defined independently from printer resolution
        private const float mvGrid_LineWidth = 1.0f; // Line width should be defined independently from printer resolution
        private const float mvFct_LineWidth = 1.0f;  // Line width should be defined independently from printer resolution
        private const float mvData_LineWidth = 1.0f; // Line width should be defined independently from printer resolution

        /// <summary>
        /// Tick lengths scale with the box: y-axis ticks are horizontal and Y_FACTOR times the
        /// width long, x-axis ticks are vertical and X_FACTOR times the height long; a 600 by 400
        /// box gives 3 px and 4 px.
        /// </summary>
        private const float MVLABEL_MARKS_Y_FACTOR = 0.005f;
        private const float MVLABEL_MARKS_X_FACTOR = 0.010f;
        /// <summary>
        /// A formatted tick number longer than this many characters is reformatted in exponent
        /// notation.
        /// </summary>
        private const float MVLABEL_MARKS_TEXT_MAX_LENGTH = 6.0f;
        private const float MVLABEL_MARKS_TEXT_MARKS_MULTIPLIER = 0.6f;
        private const float MVLABEL_MARKS_YLABELTEXT_MULTIPLIER = 5.0f;
        private const float MVLABEL_MARKS_XLABELTEXT_MULTIPLIER = 0.6f;

        /// <summary>
        /// Marker sizes relative to the box width: an 800 px box gives a cross half-extent of 2.4
        /// px and a circle radius of 2 px.
        /// </summary>
        private const float MVSTYLE_CROSS_FACTOR = 0.003f;
        private const float MVSTYLE_CIRCLE_FACTOR = 0.005f;
        /// <summary>
        /// Legend marker sizes are fractions of the legend row height instead of the box width.
        /// </summary>
        private const float MVSTYLE_LEGEND_CROSS_LINE_FACTOR = 0.18f;
        private const float MVSTYLE_LEGEND_CIRCLE_LINE_FACTOR = 0.18f;
        /// <summary>
        /// Fractions of the direction-field grid spacing used as the half-length of each slope
        /// segment, in real units and in pixels respectively.
        /// </summary>
        private const float MVSTYLE_DIRFIELD_FACTOR = 0.35f;
        private const float MVSTYLE_DIRFIELD_SCREENFACTOR = 0.35f;

        private const float MVLEGEND_MARGINOFFSET_X = 10;     // These dimensions are fixed per se,
        private const float MVLEGEND_MARGINOFFSET_Y = 10;  // and are not related to the printer resolution.
        private const float MVLEGEND_INNER_X_MARGIN = 7;
        private const float MVLEGEND_INNER_Y_MARGIN = 5;
        private const float MVLEGEND_INNER_X_DISTANCE = 5;
        /// <summary>
        /// Legend box width and sample length are in pixels and do not scale with the box.
        /// </summary>
        private const float MVLEGEND_BOX_WIDTH = 170;
        private const float MVLEGEND_LINEPIECE_LENGTH = 20;
        private const float MVLEGEND_LINE_HEIGHT_MULTIPLIER = 1.3f;
        /// <summary>
        /// Marker-style legend samples draw this many markers spread over the sample length.
        /// </summary>
        private const int MVLEGEND_NR_OF_POINTS_IN_LINEPIECE = 3;
        private const float MVLEGEND_VERTICAL_BAR_WIDTH = 4.0f;
        /// <summary>
        /// Upper limits for the pen width inside legend samples; the legend helpers write the
        /// clamped width back into the Pen they receive.
        /// </summary>
        private const float MVLEGEND_MAX_DIRFIELD_WIDTH = 3.0f;
        private const float MVLEGEND_MAX_LINEAR_WIDTH = 3.0f;
        private const float MVLEGEND_MAX_STAIRS_WIDTH = 2.0f;
        private const float MVLEGEND_MAX_CROSSES_WIDTH = 2.0f;
        private const float MVLEGEND_MAX_CIRCLES_WIDTH = 2.0f;

        /// <summary>
        /// Step multiplier for dB-style logarithmic y grids: each grid value is the previous one
        /// plus this constant times itself.
        /// </summary>
        private const double MVLOG10DB = 2.16227766;

        // Upper limits for the number of grid lines; if the user selects a larger
        // number, no grid lines are drawn, because this will only be a nearly black picture.
        public const double MVCOORDSYS_GRIDLINES_MAX_X = 400.0;
        public const double MVCOORDSYS_GRIDLINES_MAX_Y = 400.0;

        /* mvCalculationObjPassed_Base: Class definition starts */
        public class MVCalculationObjPassed_Base
        {
            /// <summary>
            /// Result and request data travelling with one calculation; the constructor sets empty
            /// defaults so a fresh object reports no result yet.
            /// </summary>
            public string fileName;
            public MVCalcPurpose purpose;
            public MVSinglePlot.MVCalcParams mvCalcParams;
            public List<MVSinglePlot> mvPlotList;
            public MVSinglePlot.MVSinglePlotError rc;
            public string excStr;

            /// <summary>
            /// Selects which output the calculation is meant to feed.
            /// </summary>
            public enum MVCalcPurpose
            {
                UNDEF,
                DRAW_PICTUREBOX,
                DRAW_EMFFILE,
                DRAW_EMFCLIPBOARD,
                UPDATE_TABLE,
                EXPORT_TABLE
            }

            /// <summary>
            /// rc starts at UNDEF and excStr empty, so a caller can tell a result was never
            /// written; the plot list starts empty rather than null.
            /// </summary>
            public MVCalculationObjPassed_Base(MVCalcPurpose purposeParam)
            {
                fileName = string.Empty;
                purpose = purposeParam;
                mvCalcParams = null;
                mvPlotList = new List<MVSinglePlot>();
                rc = MVSinglePlot.MVSinglePlotError.UNDEF;
                excStr = string.Empty;
            }
        }

        /// <summary>
        /// Only the picture box's width and height are read; no reference to the box is kept, and
        /// the mapping stays empty until drawingSetup runs.
        /// </summary>
        public MVFormGraphics(MVGraphics mvGr, PictureBox pBox)
        {
            mvGraphics = mvGr;
            mvTrafo = new MVTrafo();
            pBoxWidth = pBox.Width;
            pBoxHeight = pBox.Height;
        }

        /* MVFormGraphics: Method definition STARTS */

        public void drawingSetup(int menuStripHeight)
        {
            // Returning here leaves the mapping unset, so the draw methods that follow also return
            // on the same null check instead of reaching realToScreen.
            if (mvGraphics == null || mvGraphics.cs == null)
                return;

            double[,] T = new double[4, 4];
            double[] m = new double[2];
            double xo, yo, xmi, xma, ymi, yma;

            // The following expressions are cutted from the trafo array below
            xo = pBoxWidth / 12.0;
            // The vertical margin is an eighth of the height but never less than the menu strip;
            // with height 400 and a 24 px strip, yo is 50.
            yo = Math.Max(pBoxHeight / 8.0, (double)(menuStripHeight));

            var mvcs = mvGraphics.cs;
            // Logarithmic axes are mapped in decade space: the range ends become log10 values and
            // setScaleType makes realToScreen apply log10 to every point as well; a nonpositive
            // minimum gives NaN or negative infinity here.
            if (mvcs.xStyle == MVCoordSys.mvCSStyle.LOGARITHM)
            {
                xmi = Math.Log10(mvcs.xmin);
                xma = Math.Log10(mvcs.xmax);
            }
            else
            {
                xmi = mvcs.xmin;
                xma = mvcs.xmax;
            }
            if (mvcs.yStyle == MVCoordSys.mvCSStyle.LOGARITHM)
            {
                ymi = Math.Log10(mvcs.ymin);
                yma = Math.Log10(mvcs.ymax);
            }
            else
            {
                ymi = mvcs.ymin;
                yma = mvcs.ymax;
            }

            // Pixels per real unit; a 600 px width with xo 50 over the range 0 to 10 gives 50 px
            // per unit, while an empty range makes the scale infinite.
            m[0] = (pBoxWidth - 2.0 * xo) / (xma - xmi);
            m[1] = (pBoxHeight - 2.0 * yo) / (yma - ymi);

            // realToScreen reads only T[0,0], T[0,3], T[1,1] and T[1,3]; the remaining entries
            // form an identity in 4x4 homogeneous form.
            T[0, 0] = m[0];
            T[0, 1] = 0.0;
            T[0, 2] = 0.0;
            // Places xmi at xo and xma at width minus xo; in the example, x = 0 lands on 50 and x
            // = 10 on 550.
            T[0, 3] = xo - m[0] * xmi;
            T[1, 0] = 0.0;
            // The negative y scale flips the axis so larger values are drawn higher on the screen.
            T[1, 1] = -m[1];
            T[1, 2] = 0.0;
            // ymi maps to height minus yo plus half the strip and yma to yo plus half the strip;
            // with height 400, yo 50 and a 24 px strip, the y range spans pixel rows 362 up to 62.
            T[1, 3] = pBoxHeight - yo + menuStripHeight / 2.0 + m[1] * ymi;
            T[2, 0] = 0.0;
            T[2, 1] = 0.0;
            T[2, 2] = 1.0;
            T[2, 3] = 0.0;
            T[3, 0] = 0.0;
            T[3, 1] = 0.0;
            T[3, 2] = 0.0;
            T[3, 3] = 1.0;
            // Fresh arrays are built on every call and stored by reference, so each setup fully
            // replaces the previous mapping.
            mvTrafo.setTrafo(T);
            mvTrafo.setScale(m);
            mvTrafo.setScaleType(mvcs.xStyle, mvcs.yStyle);
        }

        /// <summary>
        /// Accepts a point only if neither coordinate is NaN and it lies within [0, width) by [0,
        /// height); infinite coordinates fail the range test.
        /// </summary>
        private bool isScreenPoint(float[] scpt)
        {
            // These strange checks, are designed due to better handling of clipping issues.
            if (float.IsNaN(scpt[0]) || float.IsNaN(scpt[1]) || scpt[0] < 0.0 || scpt[0] >= pBoxWidth || scpt[1] < 0.0 || scpt[1] >= pBoxHeight)
                return false;
            return true;
        }

        /// <summary>
        /// Clamps only y, in place, into [0, height - 1]; x and a NaN y are left as they are, and
        /// the caller's array is changed.
        /// </summary>
        private void cutYScreenPoint(float[] scpt)
        {
            if (float.IsNaN(scpt[1]))
                return;

            scpt[1] = Math.Max(scpt[1], 0.0f);
            scpt[1] = Math.Min(scpt[1], pBoxHeight - 1.0f);
        }
        /// <summary>
        /// Draws an X of two diagonals with half-extent shift; the whole marker is skipped when its
        /// centre is off the box, even if part of it would show.
        /// </summary>
        private void drawCross(Graphics g, Pen penData, float[] scpt0, float shift)
        {
            if (isScreenPoint(scpt0) == false)
                return;
            g.DrawLine(penData, scpt0[0] - shift, scpt0[1] + shift, scpt0[0] + shift, scpt0[1] - shift);
            g.DrawLine(penData, scpt0[0] - shift, scpt0[1] - shift, scpt0[0] + shift, scpt0[1] + shift);
        }

        /// <summary>
        /// The circle is drawn through its bounding square, centred on the point.
        /// </summary>
        private void drawCircle(Graphics g, Pen penData, float[] scpt0, float radius)
        {
            if (isScreenPoint(scpt0) == false)
                return;
            g.DrawEllipse(penData, scpt0[0] - radius, scpt0[1] - radius, 2.0f * radius, 2.0f * radius);
        }

        /// <summary>
        /// The top is clamped into the box first, so bars rising above the visible area still reach
        /// the edge; the bar base sits on the horizontal axis at y = x0[1] and must itself be on
        /// screen.
        /// </summary>
        private void drawVerticalBar(Graphics g, Pen penData, float[] scpt0, double[] pt0)
        {
            cutYScreenPoint(scpt0);
            if (isScreenPoint(scpt0) == false)
                return;

            var pt1 = new double[2];
            var scpt1 = new float[2];
            pt1[0] = pt0[0];
            pt1[1] = mvGraphics.cs.x0[1];
            mvTrafo.realToScreen(pt1, scpt1);
            if (isScreenPoint(scpt1) == true)
                g.DrawLine(penData, scpt1[0], scpt1[1], scpt0[0], scpt0[1]);
        }

        /// <summary>
        /// A segment with either end outside the box is dropped entirely rather than clipped, so
        /// NaN data points produce gaps on both sides.
        /// </summary>
        private void drawLine(Graphics g, Pen penData, float[] scpt0, float[] scpt1)
        {
            if (isScreenPoint(scpt0) == false || isScreenPoint(scpt1) == false)
                return;
            g.DrawLine(penData, scpt0[0], scpt0[1], scpt1[0], scpt1[1]);
        }

        /// <summary>
        /// Draws a step: horizontal at the old height to the new x, then vertical to the new
        /// height; (10,50) to (30,80) gives (10,50)-(30,50) and (30,50)-(30,80).
        /// </summary>
        private void drawStair(Graphics g, Pen penData, float[] scpt0, float[] scpt1)
        {
            if (isScreenPoint(scpt0) == false || isScreenPoint(scpt1) == false)
                return;
            g.DrawLine(penData, scpt0[0], scpt0[1], scpt1[0], scpt0[1]);
            g.DrawLine(penData, scpt1[0], scpt0[1], scpt1[0], scpt1[1]);

        }

        /// <summary>
        /// Draws slanted strokes centred at 0.4 of the entry row, each rising to the right; with a
        /// 20 px piece and 3 points, the strokes start at offsets 0, 6.67 and 13.33 px after the
        /// margin and shift.
        /// </summary>
        private void drawDirectionFieldInLegend(Graphics g, Pen penData, float[] left, float shift,
            float legendLinePieceLength, float legendLineHeight, int nrOfPointsInLegend, int entryNr)
        {
            penData.Width = Math.Min(penData.Width, MVLEGEND_MAX_DIRFIELD_WIDTH);
            var lleft = new float[2];
            var elleft = new float[2];
            lleft[0] = left[0] + MVLEGEND_INNER_X_MARGIN;
            lleft[1] = left[1] + MVLEGEND_INNER_Y_MARGIN + (entryNr + 0.4f) * legendLineHeight;
            lleft[0] += shift * 1.5f;
            for (int i = 0; i < nrOfPointsInLegend; i++)
            {
                elleft[0] = lleft[0] + i * legendLinePieceLength / (float)nrOfPointsInLegend;
                elleft[1] = lleft[1];
                g.DrawLine(penData, elleft[0] - shift, elleft[1] + shift, elleft[0] + shift, elleft[1] - shift);
            }
        }

        /// <summary>
        /// A horizontal sample line across the middle of the entry row.
        /// </summary>
        private void drawLinearInLegend(Graphics g, Pen penData, float[] scpt0, int entryNr, float legendLinePieceLength, float legendLineHeight)
        {
            penData.Width = Math.Min(penData.Width, MVLEGEND_MAX_LINEAR_WIDTH);
            float dy = scpt0[1] + MVLEGEND_INNER_Y_MARGIN + (entryNr + 0.5f) * legendLineHeight;
            g.DrawLine(penData, scpt0[0] + MVLEGEND_INNER_X_MARGIN, dy, scpt0[0] + MVLEGEND_INNER_X_MARGIN + legendLinePieceLength, dy);
        }

        /// <summary>
        /// Draws low-high-low thirds, with the low level at 0.55 and the high at 0.35 of the row,
        /// joined by two risers.
        /// </summary>
        private void drawStairsInLegend(Graphics g, Pen penData, float[] scpt0, int entryNr,
            float legendLinePieceLength, float legendLineHeight)
        {
            penData.Width = Math.Min(penData.Width, MVLEGEND_MAX_STAIRS_WIDTH);
            float dy = scpt0[1] + MVLEGEND_INNER_Y_MARGIN + (entryNr + 0.55f) * legendLineHeight;
            float dyUp = scpt0[1] + MVLEGEND_INNER_Y_MARGIN + (entryNr + 0.35f) * legendLineHeight;
            g.DrawLine(penData, scpt0[0] + MVLEGEND_INNER_X_MARGIN, dy,
                scpt0[0] + MVLEGEND_INNER_X_MARGIN + legendLinePieceLength / 3.0f, dy);
            g.DrawLine(penData, scpt0[0] + MVLEGEND_INNER_X_MARGIN + legendLinePieceLength / 3.0f, dyUp,
                scpt0[0] + MVLEGEND_INNER_X_MARGIN + 2.0f * legendLinePieceLength / 3.0f, dyUp);
            g.DrawLine(penData, scpt0[0] + MVLEGEND_INNER_X_MARGIN + 2.0f * legendLinePieceLength / 3.0f, dy,
                scpt0[0] + MVLEGEND_INNER_X_MARGIN + 3.0f * legendLinePieceLength / 3.0f, dy);
            g.DrawLine(penData, scpt0[0] + MVLEGEND_INNER_X_MARGIN + legendLinePieceLength / 3.0f, dy,
                scpt0[0] + MVLEGEND_INNER_X_MARGIN + legendLinePieceLength / 3.0f, dyUp);
            g.DrawLine(penData, scpt0[0] + MVLEGEND_INNER_X_MARGIN + 2.0f * legendLinePieceLength / 3.0f, dyUp,
                scpt0[0] + MVLEGEND_INNER_X_MARGIN + 2.0f * legendLinePieceLength / 3.0f, dy);
        }

        /// <summary>
        /// The pen width is forced to 4 whatever the plot's own width; three bars at 1/6, 1/2 and
        /// 5/6 of the piece share a bottom at 0.9 of the row and reach different heights.
        /// </summary>
        private void drawVerticalBarsInLegend(Graphics g, Pen penData, float[] scpt0, int entryNr,
            float legendLinePieceLength, float legendLineHeight)
        {
            penData.Width = MVLEGEND_VERTICAL_BAR_WIDTH;
            float dy1 = scpt0[1] + (entryNr + 0.9f) * legendLineHeight;
            float dy2 = scpt0[1] + MVLEGEND_INNER_Y_MARGIN + (entryNr + 0.2f) * legendLineHeight;
            float dy3 = scpt0[1] + MVLEGEND_INNER_Y_MARGIN + (entryNr + 0.5f) * legendLineHeight;
            float dy4 = scpt0[1] + MVLEGEND_INNER_Y_MARGIN + (entryNr + 0.3f) * legendLineHeight;
            g.DrawLine(penData, (scpt0[0] + MVLEGEND_INNER_X_MARGIN) + 0.5f * legendLinePieceLength / 3.0f, dy1,
                (scpt0[0] + MVLEGEND_INNER_X_MARGIN) + 0.5f * legendLinePieceLength / 3.0f, dy2);
            g.DrawLine(penData, (scpt0[0] + MVLEGEND_INNER_X_MARGIN) + 1.5f * legendLinePieceLength / 3.0f, dy1,
                (scpt0[0] + MVLEGEND_INNER_X_MARGIN) + 1.5f * legendLinePieceLength / 3.0f, dy3);
            g.DrawLine(penData, (scpt0[0] + MVLEGEND_INNER_X_MARGIN) + 2.5f * legendLinePieceLength / 3.0f, dy1,
                (scpt0[0] + MVLEGEND_INNER_X_MARGIN) + 2.5f * legendLinePieceLength / 3.0f, dy4);
        }

        /// <summary>
        /// Markers go through drawCross, so any marker whose centre falls off the box is skipped
        /// there as well.
        /// </summary>
        private void drawCrossesInLegend(Graphics g, Pen penData, float[] left, int entryNr, float legendLinePieceLength,
            float legendLineHeight, int nrOfPointsInLegend, float shift)
        {
            penData.Width = Math.Min(penData.Width, MVLEGEND_MAX_CROSSES_WIDTH);
            var lleft = new float[2];
            var elleft = new float[2];
            lleft[0] = left[0] + MVLEGEND_INNER_X_MARGIN;
            lleft[1] = left[1] + MVLEGEND_INNER_Y_MARGIN + (entryNr + 0.5f) * legendLineHeight;
            lleft[0] += shift * 1.5f;
            for (int i = 0; i < nrOfPointsInLegend; i++)
            {
                elleft[0] = lleft[0] + i * legendLinePieceLength / (float)nrOfPointsInLegend;
                elleft[1] = lleft[1];
                drawCross(g, penData, elleft, shift);
            }
        }

        /// <summary>
        /// Same layout as the cross sample, with circles of the given radius and the same off-box
        /// skipping through drawCircle.
        /// </summary>
        private void drawCirclesInLegend(Graphics g, Pen penData, float[] left, int entryNr, float legendLinePieceLength, float legendLineHeight, int nrOfPointsInLegend,
            float radius)
        {
            penData.Width = Math.Min(penData.Width, MVLEGEND_MAX_CIRCLES_WIDTH);
            var lleft = new float[2];
            var elleft = new float[2];
            lleft[0] = left[0] + MVLEGEND_INNER_X_MARGIN;
            lleft[1] = left[1] + MVLEGEND_INNER_Y_MARGIN + (entryNr + 0.5f) * legendLineHeight;
            lleft[0] += radius * 1.5f;
            for (int i = 0; i < nrOfPointsInLegend; i++)
            {
                elleft[0] = lleft[0] + i * legendLinePieceLength / (float)nrOfPointsInLegend;
                elleft[1] = lleft[1];
                drawCircle(g, penData, elleft, radius);
            }
        }

        /// <summary>
        /// Text starts to the right of the sample, at the top of the entry row plus the inner
        /// margin.
        /// </summary>
        private void drawLegendTextStringInLegend(Graphics g, float[] scpt0, int entryNr, float legendLinePieceLength, float legendLineHeight,
            Font f, SolidBrush br, string legendStr)
        {
            g.DrawString(legendStr, f, br, scpt0[0] + MVLEGEND_INNER_X_MARGIN + legendLinePieceLength + MVLEGEND_INNER_X_DISTANCE,
                scpt0[1] + MVLEGEND_INNER_Y_MARGIN + entryNr * legendLineHeight);
        }

        /// <summary>
        /// dataPt holds rows of x and y and must have at least one row; the first point is drawn
        /// alone only for marker styles, because line and stair styles need a previous point.
        /// </summary>
        public void drawSinglePlot(Graphics g, MVSinglePlot mvPlot)
        {
            if (mvGraphics == null || mvGraphics.cs == null)
                return;

            Pen penData;
            var pt0 = new double[2];
            var pt1 = new double[2];
            var scpt0 = new float[2];
            var scpt1 = new float[2];
            // Marker sizes follow the box width, not the data range: an 800 px box gives a cross
            // half-extent of 2.4 and a radius of 2.
            float shift = MVSTYLE_CROSS_FACTOR * pBoxWidth;
            float radius = MVSTYLE_CIRCLE_FACTOR * pBoxWidth / 2.0f;

            pt0[0] = mvPlot.dataPt[0, 0];
            pt0[1] = mvPlot.dataPt[0, 1];
            mvTrafo.realToScreen(pt0, scpt0);
            penData = new Pen(Color.FromName(mvPlot.mvPen.color), mvPlot.mvPen.width);
            penData.DashStyle = mvPlot.mvPen.dashStyle;

            if (mvPlot.mvPen.curveStyle == MVPen.MVCurveStyle.MVCROSSES)
                drawCross(g, penData, scpt0, shift);
            else if (mvPlot.mvPen.curveStyle == MVPen.MVCurveStyle.MVCIRCLES)
                drawCircle(g, penData, scpt0, radius);
            else if (mvPlot.mvPen.curveStyle == MVPen.MVCurveStyle.MVBARS_VERTICAL)
                drawVerticalBar(g, penData, scpt0, pt0);

            // Each iteration maps the next row and, for line and stair styles, joins it to the
            // previous screen point.
            for (int i = 1; i < mvPlot.dataPt.GetLength(0); i++)
            {
                pt1[0] = mvPlot.dataPt[i, 0];
                pt1[1] = mvPlot.dataPt[i, 1];
                mvTrafo.realToScreen(pt1, scpt1);

                if (mvPlot.mvPen.curveStyle == MVPen.MVCurveStyle.MVCROSSES)
                    drawCross(g, penData, scpt1, shift);
                else if (mvPlot.mvPen.curveStyle == MVPen.MVCurveStyle.MVCIRCLES)
                    drawCircle(g, penData, scpt1, radius);
                else if (mvPlot.mvPen.curveStyle == MVPen.MVCurveStyle.MVBARS_VERTICAL)
                    drawVerticalBar(g, penData, scpt1, pt1);
                else if (mvPlot.mvPen.curveStyle == MVPen.MVCurveStyle.MVLINEAR)
                    drawLine(g, penData, scpt0, scpt1);
                else if (mvPlot.mvPen.curveStyle == MVPen.MVCurveStyle.MVSTAIRS)
                    drawStair(g, penData, scpt0, scpt1);

                // The current point becomes the previous one; a NaN row keeps its NaN here, so
                // both segments touching it are skipped.
                pt0[0] = pt1[0];
                pt0[1] = pt1[1];
                scpt0[0] = scpt1[0];
                scpt0[1] = scpt1[1];
            }
        }

        /// <summary>
        /// dataPt rows hold x, y and the slope v; each valid row gets a short segment centred on
        /// (x, y) along that slope, and rows with any NaN are skipped.
        /// </summary>
        public void drawSinglePlot_DirectionField(Graphics g, MVDgl1Gew mvPlot)
        {
            if (mvGraphics == null || mvGraphics.cs == null)
                return;

            Pen penData;
            var pt0 = new double[2];
            var pt1 = new double[2];
            var scpt0 = new float[2];
            var scpt1 = new float[2];

            double x, y, v;
            double phi, dx, dy;

            var mvcs = mvGraphics.cs;
            penData = new Pen(Color.FromName(mvPlot.mvPen.color), mvPlot.mvPen.width);
            penData.DashStyle = mvPlot.mvPen.dashStyle;
            // maxAbsLen builds the endpoints in real units, but those endpoints only give the
            // direction after mapping; the on-screen length is set later from screenFactor.
            double maxAbsLen = Math.Min(MVSTYLE_DIRFIELD_FACTOR * (mvcs.xmax - mvcs.xmin) / (mvPlot.nrOfDirFieldX - 1),
                                        MVSTYLE_DIRFIELD_FACTOR * (mvcs.ymax - mvcs.ymin) / (mvPlot.nrOfDirFieldY - 1));
            var mpt = new double[2];
            var mscpt = new float[2];
            var vec = new float[2];
            float kappa;
            // Half-length of each segment in pixels: a 600 by 400 box with 21 by 11 field points
            // gives min(10.5, 14), so 10.5 px.
            float screenFactor = Math.Min(MVSTYLE_DIRFIELD_SCREENFACTOR * pBoxWidth / (mvPlot.nrOfDirFieldX - 1),
                                          MVSTYLE_DIRFIELD_SCREENFACTOR * pBoxHeight / (mvPlot.nrOfDirFieldY - 1));
            for (int i = 0; i < mvPlot.dataPt.GetLength(0); i++)
            {
                x = mvPlot.dataPt[i, 0];
                y = mvPlot.dataPt[i, 1];
                v = mvPlot.dataPt[i, 2];
                if (double.IsNaN(x) || double.IsNaN(y) || double.IsNaN(v))
                    continue;

                // Atan keeps the angle within (-90°, 90°), so dx is never negative; a slope of 1
                // gives 45°.
                phi = Math.Atan(v);
                dx = maxAbsLen * Math.Cos(phi);
                dy = maxAbsLen * Math.Sin(phi);
                pt0[0] = x - dx;
                pt0[1] = y - dy;
                pt1[0] = x + dx;
                pt1[1] = y + dy;
                mvTrafo.realToScreen(pt0, scpt0);
                mvTrafo.realToScreen(pt1, scpt1);

                // Cut coordinates for plotting point into box, otherwise negative screen points will occur
                mpt[0] = x; mpt[1] = y;
                mvTrafo.realToScreen(mpt, mscpt);
                vec[0] = mscpt[0] - scpt0[0];
                vec[1] = mscpt[1] - scpt0[1];
                // Rescales the mapped half-vector to screenFactor pixels: vec (3,4) has length 5,
                // so with 10.5 the factor is 2.1 and the endpoints lie at ±(6.3, 8.4) from the
                // centre. A zero-length vec gives an infinite or NaN factor and the segment fails
                // the on-screen test.
                kappa = (float)(screenFactor / Math.Sqrt(vec[0] * vec[0] + vec[1] * vec[1]));
                scpt0[0] = mscpt[0] - kappa * vec[0];
                scpt0[1] = mscpt[1] - kappa * vec[1];
                scpt1[0] = mscpt[0] + kappa * vec[0];
                scpt1[1] = mscpt[1] + kappa * vec[1];

                if (isScreenPoint(scpt0) && isScreenPoint(scpt1))
                    g.DrawLine(penData, scpt0[0], scpt0[1], scpt1[0], scpt1[1]);
            }
        }

        /// <summary>
        /// Column 0 of dataPt is x and column k holds the k-th function of mvDglSysFctList in list
        /// order; only functions visible in some coordinate system are drawn.
        /// </summary>
        public void drawSinglePlot_DglSystem(Graphics g, MVDglSysGew mvPlot)
        {
            if (mvGraphics == null || mvGraphics.cs == null)
                return;

            Pen penData;
            var pt0 = new double[2];
            var pt1 = new double[2];
            var scpt0 = new float[2];
            var scpt1 = new float[2];
            float shift = MVSTYLE_CROSS_FACTOR * pBoxWidth;
            float radius = MVSTYLE_CIRCLE_FACTOR * pBoxWidth / 2.0f;

            int k = 0;
            foreach (var fct in mvPlot.mvDglSysFctList)
            {
                // k advances for every function, visible or not, so columns stay aligned with list
                // positions; once k reaches the column count, drawing stops. With 3 functions and
                // 3 columns, the third function finds k = 3 and ends the method.
                if ((++k) >= mvPlot.dataPt.GetLength(1))
                    return;
                if (fct.visibleInCoordSys != MVDglSysGew.MVDglSysFct.MVDglSysGewCoordSys.NONE)
                {
                    pt0[0] = mvPlot.dataPt[0, 0];
                    pt0[1] = mvPlot.dataPt[0, k];
                    mvTrafo.realToScreen(pt0, scpt0);
                    penData = new Pen(Color.FromName(fct.mvPen.color), fct.mvPen.width);
                    penData.DashStyle = fct.mvPen.dashStyle;

                    if (fct.mvPen.curveStyle == MVPen.MVCurveStyle.MVCROSSES)
                        drawCross(g, penData, scpt0, shift);
                    else if (fct.mvPen.curveStyle == MVPen.MVCurveStyle.MVCIRCLES)
                        drawCircle(g, penData, scpt0, radius);
                    else if (fct.mvPen.curveStyle == MVPen.MVCurveStyle.MVBARS_VERTICAL)
                        drawVerticalBar(g, penData, scpt0, pt0);

                    for (int i = 1; i < mvPlot.dataPt.GetLength(0); i++)
                    {
                        pt1[0] = mvPlot.dataPt[i, 0];
                        pt1[1] = mvPlot.dataPt[i, k];
                        mvTrafo.realToScreen(pt1, scpt1);

                        if (fct.mvPen.curveStyle == MVPen.MVCurveStyle.MVCROSSES)
                            drawCross(g, penData, scpt1, shift);
                        else if (fct.mvPen.curveStyle == MVPen.MVCurveStyle.MVCIRCLES)
                            drawCircle(g, penData, scpt1, radius);
                        else if (fct.mvPen.curveStyle == MVPen.MVCurveStyle.MVBARS_VERTICAL)
                            drawVerticalBar(g, penData, scpt1, pt1);
                        else if (fct.mvPen.curveStyle == MVPen.MVCurveStyle.MVLINEAR)
                            drawLine(g, penData, scpt0, scpt1);
                        else if (fct.mvPen.curveStyle == MVPen.MVCurveStyle.MVSTAIRS)
                            drawStair(g, penData, scpt0, scpt1);

                        pt0[0] = pt1[0];
                        pt0[1] = pt1[1];
                        scpt0[0] = scpt1[0];
                        scpt0[1] = scpt1[1];
                    }
                }
            }
        }
        /// <summary>
        /// Draws every additional function of the plot, whatever its legend state; function values
        /// start at column getAddFctArrayOffset() and dataPt must hold one column per function from
        /// there on.
        /// </summary>
        public void drawAddFctPlots(Graphics g, MVDglGew mvPlot)
        {
            if (mvGraphics == null || mvGraphics.cs == null)
                return;

            Pen penData;
            var pt0 = new double[2];
            var pt1 = new double[2];
            var scpt0 = new float[2];
            var scpt1 = new float[2];
            float shift = MVSTYLE_CROSS_FACTOR * pBoxWidth;
            float radius = MVSTYLE_CIRCLE_FACTOR * pBoxWidth / 2.0f;

            // k starts one below the offset and is raised before use; with offset 2, the first
            // function reads column 2 and the second column 3.
            int k = mvPlot.getAddFctArrayOffset() - 1;
            foreach (var fct in mvPlot.mvAddFctList)
            {
                k++;
                var pen = fct.mvPen;
                pt0[0] = mvPlot.dataPt[0, 0];
                pt0[1] = mvPlot.dataPt[0, k];
                mvTrafo.realToScreen(pt0, scpt0);
                penData = new Pen(Color.FromName(pen.color), pen.width);
                penData.DashStyle = pen.dashStyle;

                if (pen.curveStyle == MVPen.MVCurveStyle.MVCROSSES)
                    drawCross(g, penData, scpt0, shift);
                else if (pen.curveStyle == MVPen.MVCurveStyle.MVCIRCLES)
                    drawCircle(g, penData, scpt0, radius);
                else if (pen.curveStyle == MVPen.MVCurveStyle.MVBARS_VERTICAL)
                    drawVerticalBar(g, penData, scpt0, pt0);

                for (int i = 1; i < mvPlot.dataPt.GetLength(0); i++)
                {
                    pt1[0] = mvPlot.dataPt[i, 0];
                    pt1[1] = mvPlot.dataPt[i, k];
                    mvTrafo.realToScreen(pt1, scpt1);

                    if (pen.curveStyle == MVPen.MVCurveStyle.MVCROSSES)
                        drawCross(g, penData, scpt1, shift);
                    else if (pen.curveStyle == MVPen.MVCurveStyle.MVCIRCLES)
                        drawCircle(g, penData, scpt1, radius);
                    else if (pen.curveStyle == MVPen.MVCurveStyle.MVBARS_VERTICAL)
                        drawVerticalBar(g, penData, scpt1, pt1);
                    else if (pen.curveStyle == MVPen.MVCurveStyle.MVLINEAR)
                        drawLine(g, penData, scpt0, scpt1);
                    else if (pen.curveStyle == MVPen.MVCurveStyle.MVSTAIRS)
                        drawStair(g, penData, scpt0, scpt1);

                    pt0[0] = pt1[0];
                    pt0[1] = pt1[1];
                    scpt0[0] = scpt1[0];
                    scpt0[1] = scpt1[1];
                }

            }
        }
        /// <summary>
        /// Builds a flat list of legend entries from the plots, then draws as many as fit below the
        /// top-right corner of the plot area inside a white box.
        /// </summary>
        public void drawLegend(Graphics g, List<MVSinglePlot> localPlotList)
        {
            if (mvGraphics == null || mvGraphics.cs == null)
                return;
            if (mvGraphics.mvSettings.legendVisible == false)
                return;

            Pen pen, framePen = new Pen(Color.Black, 1.0f);
            Font font = new Font("Arial", 9);
            SolidBrush br = new SolidBrush(Color.Black);
            string s;
            int i = 0;
            int nrOfPlots = 0;
            var pt1 = new double[2];
            var left = new float[2];
            var elLeft = new float[2];
            float linePieceLength, wdx, wdy, topy;
            int nrOfPointsInLegend, nrOfElements;
            RectangleF legendRect, innerLegendRect;
            Region oldRegion, legendRegion, innerLegendRegion;

            var mvcs = mvGraphics.cs;

            // The list is copied so removals and added entries do not touch the caller's list, but
            // the plot objects are shared, so the $y substitutions below act on the caller's
            // legend objects.
            var plotList = new List<MVSinglePlot>(localPlotList);
            plotList.RemoveAll(x => x.hasDrawableData == false);
            // Count is reread each pass, so entries appended during the loop are visited too; they
            // are plain MVSinglePlot objects and take the last branch.
            for (int j = 0; j < plotList.Count; j++)
            {
                var pl = plotList[j];

                if (pl.isDglSysGew())
                {
                    // Each visible function of a system gets its own legend element
                    foreach (var fct in ((MVDglSysGew)(pl)).mvDglSysFctList)
                        if (fct.visibleInCoordSys != MVDglSysGew.MVDglSysFct.MVDglSysGewCoordSys.NONE)
                        {
                            var plot = new MVSinglePlot("DglSysLegendElement");
                            plot.mvPen = fct.mvPen.getCopy();
                            plot.mvLegend = pl.mvLegend.getCopy();
                            plot.mvLegend.SubstituteYInText(fct.name);
                            plot.visible = true;
                            plotList.Add(plot);
                        }
                    // The system plot is replaced by its per-function entries, and j steps back so
                    // the element moved into its slot is not skipped.
                    plotList.RemoveAt(j--);
                }
                else if (pl.isDglGew())
                {
                    if (pl.mvLegend.text.Contains("$y"))
                        pl.mvLegend.SubstituteYInText(pl.getPlotYNameString());
                }
                else
                {
                    // All other plots
                    if (pl.mvLegend.text.Contains("$y"))
                        pl.mvLegend.SubstituteYInText(pl.getPlotYNameString());
                }

                // Additional functions get their own entries only when their legend is active; the
                // plot itself stays in the list.
                if (pl.isDglGew() && ((MVDglGew)pl).mvAddFctList?.Count > 0)
                {
                    foreach (var fct in ((MVDglGew)pl).mvAddFctList)
                    {
                        if (fct.mvLegend.active)
                        {
                            var plot = new MVSinglePlot("DglAddFctLegendElement");
                            plot.mvPen = fct.mvPen.getCopy();
                            plot.mvLegend = fct.mvLegend.getCopy();
                            plot.mvLegend.SubstituteYInText(fct.name);
                            plot.visible = true;
                            plotList.Add(plot);
                        }
                    }
                }
            }
            // Remove all plots which are not supposed be show up in the legend field
            plotList.RemoveAll(x => x.mvLegend.active == false);

            // Nothing is drawn when no active entry remains.
            nrOfPlots = plotList.Count;
            if (nrOfPlots == 0)
                return;
            linePieceLength = MVLEGEND_LINEPIECE_LENGTH;
            // Row height is the font height times 1.3, and the first estimate of the box height is
            // one row per entry plus the margin.
            wdy = font.GetHeight() * MVLEGEND_LINE_HEIGHT_MULTIPLIER;
            wdx = MVLEGEND_BOX_WIDTH;
            topy = MVLEGEND_MARGINOFFSET_Y + nrOfPlots * wdy;
            nrOfPointsInLegend = MVLEGEND_NR_OF_POINTS_IN_LINEPIECE;

            // The box is anchored at the screen position of (xmax, ymax), moved 10 px left and
            // down; left becomes the top-left corner once the box width is subtracted, and elLeft
            // the bottom-right corner.
            pt1[0] = mvcs.xmax;
            pt1[1] = mvcs.ymax;
            mvTrafo.realToScreen(pt1, left);
            left[0] -= MVLEGEND_MARGINOFFSET_X;
            left[1] += MVLEGEND_MARGINOFFSET_Y;
            elLeft[0] = left[0];
            left[0] -= wdx;
            elLeft[1] = left[1] + topy;

            // Rows that fit between the anchor and the bottom margin: with height 400, top at 72,
            // margin 10 and rows of 18 px, floor(318 / 18) gives 17, capped at the number of
            // entries.
            nrOfElements = (int)(Math.Min(Math.Floor((double)((pBoxHeight - left[1] - MVLEGEND_MARGINOFFSET_Y) / wdy)), nrOfPlots));
            // Negative room means the anchor lies below the usable area, and no legend is drawn.
            if (((pBoxHeight - left[1] - MVLEGEND_MARGINOFFSET_Y) / wdy) < 0)
                return;
            topy = MVLEGEND_MARGINOFFSET_Y + nrOfElements * wdy;
            elLeft[1] = left[1] + topy;
            // The legend is drawn only when both corners are inside the box; the early returns
            // happen before the clip is touched.
            if (isScreenPoint(left) == false || isScreenPoint(elLeft) == false)
                return;

            if (mvGraphics.mvSettings.legendFrameDraw)
                g.DrawRectangle(framePen, left[0], left[1], wdx, topy);

            // The caller's clip is saved here and restored at the end, so the clipping below stays
            // local to the legend.
            oldRegion = g.Clip;

            // The clear is limited to a region 1 px inside the frame, so the frame survives.
            legendRect = new RectangleF(left[0] + 1, left[1] + 1, wdx - 2.0f, topy - 2.0f);
            legendRegion = new Region(legendRect);
            g.Clip = legendRegion;
            g.Clear(Color.White); // Clearing in white allows placing legends right or above on the curve without erasing the curve

            // Samples and text are clipped to a slightly smaller rectangle, which cuts long legend
            // texts short before the right edge.
            innerLegendRect = new RectangleF(left[0] + 1, left[1] + 1, wdx - MVLEGEND_INNER_X_MARGIN, topy - MVLEGEND_INNER_Y_MARGIN);
            innerLegendRegion = new Region(innerLegendRect);
            g.Clip = innerLegendRegion;

            var elementLeft = new float[] { left[0], left[1] };
            // Legend marker sizes follow the row height; 18 px rows give 3.24 px.
            float directionShift = MVSTYLE_LEGEND_CROSS_LINE_FACTOR * wdy;
            float crossShift = MVSTYLE_LEGEND_CROSS_LINE_FACTOR * wdy;
            float circleRadius = MVSTYLE_LEGEND_CIRCLE_LINE_FACTOR * wdy;

            // Entries are ordered by ascending mvLegend.position; List.Sort is not stable, so
            // entries with equal positions may appear in any order.
            plotList.Sort((x, y) => { return (x.mvLegend.position == y.mvLegend.position) ? 0 : (x.mvLegend.position > y.mvLegend.position) ? 1 : -1; });
            foreach (var plot in plotList)
            {
                // Entries beyond the rows that fit are not drawn.
                if (i >= nrOfElements)
                    break;
                pen = new Pen(Color.FromName(plot.mvPen.color), plot.mvPen.width);
                pen.DashStyle = plot.mvPen.dashStyle;
                // Every entry starts from the same top-left corner; the helpers derive the row
                // offset from the entry index i.
                left[0] = elementLeft[0];
                left[1] = elementLeft[1];
                s = plot.mvLegend.text;
                // A direction-field plot takes precedence over its pen's curve style; curve styles
                // not listed here get only their text.
                if (plot.isDgl1Gew() && ((MVDgl1Gew)plot).mvMethodType == MVDglMethod.MVMethodType.DIRECTION_FIELD)
                    drawDirectionFieldInLegend(g, pen, left, directionShift, linePieceLength, wdy,
                        nrOfPointsInLegend, i);
                else if (plot.mvPen.curveStyle == MVPen.MVCurveStyle.MVLINEAR)
                    drawLinearInLegend(g, pen, left, i, linePieceLength, wdy);
                else if (plot.mvPen.curveStyle == MVPen.MVCurveStyle.MVSTAIRS)
                    drawStairsInLegend(g, pen, left, i, linePieceLength, wdy);
                else if (plot.mvPen.curveStyle == MVPen.MVCurveStyle.MVBARS_VERTICAL)
                    drawVerticalBarsInLegend(g, pen, left, i, linePieceLength, wdy);
                else if (plot.mvPen.curveStyle == MVPen.MVCurveStyle.MVCROSSES)
                    drawCrossesInLegend(g, pen, left, i, linePieceLength, wdy,
                        nrOfPointsInLegend, crossShift);
                else if (plot.mvPen.curveStyle == MVPen.MVCurveStyle.MVCIRCLES)
                    drawCirclesInLegend(g, pen, left, i, linePieceLength, wdy,
                        nrOfPointsInLegend, circleRadius);
                drawLegendTextStringInLegend(g, left, i, linePieceLength, wdy,
                    font, br, s);
                i++;
            }
            plotList.Clear();

            g.Clip = oldRegion;
        }

        /// <summary>
        /// Draws in a fixed order: dotted grid lines, both axes with their labels, then tick marks
        /// and numbers; later items paint over earlier ones.
        /// </summary>
        public void drawCoordinateSystem(Graphics g)
        {
            if (mvGraphics == null || mvGraphics.cs == null)
                return;

            Pen penAxis = new Pen(Color.Black, mvAxis_LineWidth);
            Pen penGrid = new Pen(Color.DarkGray, mvGrid_LineWidth);
            Font font = new Font("Arial", 9);
            SolidBrush br = new SolidBrush(Color.Black);

            var pt0 = new double[2];
            var pt1 = new double[2];
            var left = new float[2];
            var elLeft = new float[2];

            var x = new double[2];
            var xs = new float[2];

            penGrid.DashStyle = DashStyle.Dot;

            double delta2;
            string s;
            var mvcs = mvGraphics.cs;
            // Grid lines and tick marks are both skipped on an axis whose line count is not
            // positive or exceeds the hard limit.
            double nrOfLines = mvcs.getNrOfGrid_xLines();
            double nrOfLinesY = mvcs.getNrOfGrid_yLines();
            if (mvcs.grid_LinesVisible && nrOfLines > 0 && nrOfLines <= MVCOORDSYS_GRIDLINES_MAX_X)  // Hard limit
            {
                // The upper bound gets a tolerance so a line at exactly xmax survives rounding:
                // 10% of a step on linear axes, a factor of 1.0001 on logarithmic ones.
                delta2 = mvcs.xStyle == MVCoordSys.mvCSStyle.LOGARITHM ? mvcs.xmax * 1.0001 : mvcs.xmax + 0.1 * mvcs.grid_xdelta;
                // On a log axis the step is the power of ten of the current decade, so values run
                // 1, 2, ..., 9, 10, 20, ...; the 1.0001 factor keeps log10(10) from rounding down
                // below 1, and grid_xstart must be positive.
                for (x[0] = mvcs.grid_xstart; x[0] <= delta2; x[0] += mvcs.xStyle == MVCoordSys.mvCSStyle.LOGARITHM ? Math.Pow(10.0, Math.Floor(Math.Log10(x[0] * 1.0001))) : mvcs.grid_xdelta)
                {
                    // Lines below xmin are iterated but not drawn.
                    if (x[0] >= mvcs.xmin)
                    {
                        pt0[0] = x[0];
                        pt0[1] = mvcs.ymin;
                        pt1[0] = x[0];
                        pt1[1] = mvcs.ymax;
                        mvTrafo.realToScreen(pt0, left);
                        mvTrafo.realToScreen(pt1, elLeft);
                        if (isScreenPoint(left) && isScreenPoint(elLeft))
                            g.DrawLine(penGrid, left[0], left[1], elLeft[0], elLeft[1]);
                    }
                }
            }
            if (mvcs.grid_LinesVisible && nrOfLinesY > 0 && nrOfLinesY <= MVCOORDSYS_GRIDLINES_MAX_X) // == Hard limit
            {
                delta2 = mvcs.yStyle == MVCoordSys.mvCSStyle.LOGARITHM ? (mvcs.ymax) * 1.0001 : mvcs.ymax + 0.1 * mvcs.grid_ydelta;
                // In dB mode each value grows by MVLOG10DB times itself; otherwise the rules match
                // the x grid.
                for (x[0] = mvcs.grid_ystart; x[0] <= delta2; x[0] += mvcs.yStyle == MVCoordSys.mvCSStyle.LOGARITHM ? ((mvcs.yStyle_dB == true) ? x[0] * MVLOG10DB : Math.Pow(10.0, Math.Floor(Math.Log10(x[0] * 1.0001)))) : mvcs.grid_ydelta)
                {
                    if (x[0] >= mvcs.ymin)
                    {
                        pt0[0] = mvcs.xmin;
                        pt0[1] = x[0];
                        pt1[0] = mvcs.xmax;
                        pt1[1] = x[0];
                        mvTrafo.realToScreen(pt0, left);
                        mvTrafo.realToScreen(pt1, elLeft);
                        if (isScreenPoint(left) && isScreenPoint(elLeft))
                            g.DrawLine(penGrid, left[0], left[1], elLeft[0], elLeft[1]);
                    }
                }
            }
            // The x axis runs from xmin to xmax at the height of the crossing point x0.
            pt0[0] = mvcs.xmin;
            pt0[1] = mvcs.x0[1];
            pt1[0] = mvcs.xmax;
            pt1[1] = mvcs.x0[1];
            mvTrafo.realToScreen(pt0, left);
            mvTrafo.realToScreen(pt1, elLeft);
            if (isScreenPoint(left) && isScreenPoint(elLeft))
                g.DrawLine(penAxis, left[0], left[1], elLeft[0], elLeft[1]);

            // The label is placed below the right end of the axis and clamped so it ends inside
            // the box width and stays at least one font height above the bottom.
            if (mvcs.labelx.Length > 0)
            {   // Print "MATLAB closed-in style" x-axis label
                pt0[0] = mvcs.xmax;
                pt0[1] = mvcs.x0[1];
                mvTrafo.realToScreen(pt0, left);
                elLeft[0] = left[0];
                elLeft[1] = left[1] + MVLABEL_MARKS_X_FACTOR * pBoxHeight;
                g.DrawString(mvcs.labelx, font, br, Math.Min(elLeft[0] - mvcs.labely.Length * font.GetHeight() * MVLABEL_MARKS_XLABELTEXT_MULTIPLIER, pBoxWidth - g.MeasureString(mvcs.labelx, font).Width),
                    Math.Min(elLeft[1] + 1.0f * font.GetHeight(), pBoxHeight - 1.0f * font.GetHeight()));
            }

            // The y axis runs from ymin to ymax at the crossing point's x.
            pt0[0] = mvcs.x0[0];
            pt0[1] = mvcs.ymin;
            pt1[0] = mvcs.x0[0];
            pt1[1] = mvcs.ymax;
            mvTrafo.realToScreen(pt0, left);
            mvTrafo.realToScreen(pt1, elLeft);
            if (isScreenPoint(left) && isScreenPoint(elLeft))
                g.DrawLine(penAxis, left[0], left[1], elLeft[0], elLeft[1]);

            // The label sits to the left of the top end of the y axis and 1.5 font heights below
            // it, never left of x = 0.
            if (mvcs.labely.Length > 0)
            {   // Print "MATLAB closed-in style" y-axis label
                pt1[0] = mvcs.x0[0];
                pt1[1] = mvcs.ymax;
                mvTrafo.realToScreen(pt1, elLeft);
                left[0] = elLeft[0] - MVLABEL_MARKS_Y_FACTOR * pBoxWidth;
                left[1] = elLeft[1];
                g.DrawString(mvcs.labely, font, br, Math.Max(elLeft[0] - font.GetHeight() * MVLABEL_MARKS_YLABELTEXT_MULTIPLIER, 0), elLeft[1] + 1.5f * font.GetHeight());
            }

            // Code line that allows limitation of MATLAB-style tick numbers
            var mainOptionElement = SelvaVel.MCOptions.getMainOptionElement();
            // G3 keeps three significant digits for ordinary tick numbers.
            string mFormatString = "G3";
            // The exponent letter follows the option's case: an all-lower-case
            // precisionDisplayFormat gives 0.0e00, anything else gives 0.0E00.
            string mExpFormatString = string.Compare(mainOptionElement.precisionDisplayFormat, mainOptionElement.precisionDisplayFormat.ToLower()) == 0 ? "0.0e00" : "0.0E00";

            pt0[0] = mvcs.x0[0];
            pt0[1] = mvcs.x0[1];
            // Screen position of the axis crossing, used to recognise the tick that falls on the
            // other axis.
            mvTrafo.realToScreen(pt0, xs);
            // Tick marks and numbers are drawn even when grid lines are hidden, with the same
            // stepping rules as the grid.
            if (nrOfLines > 0 && nrOfLines <= MVCOORDSYS_GRIDLINES_MAX_X)
            {
                delta2 = mvcs.xStyle == MVCoordSys.mvCSStyle.LOGARITHM ? mvcs.xmax * 1.0001 : mvcs.xmax + 0.1 * mvcs.grid_xdelta;
                for (x[0] = mvcs.grid_xstart; x[0] <= delta2; x[0] += mvcs.xStyle == MVCoordSys.mvCSStyle.LOGARITHM ? Math.Pow(10.0, Math.Floor(Math.Log10(x[0] * 1.0001))) : mvcs.grid_xdelta)
                {
                    if (x[0] >= mvcs.xmin)
                    {
                        pt0[0] = x[0];
                        pt0[1] = mvcs.x0[1];
                        mvTrafo.realToScreen(pt0, left);
                        elLeft[0] = left[0];
                        // Ticks hang downward from the x axis.
                        elLeft[1] = left[1] + MVLABEL_MARKS_X_FACTOR * pBoxHeight;
                        if (isScreenPoint(left) && isScreenPoint(elLeft))
                            g.DrawLine(penAxis, left[0], left[1], elLeft[0], elLeft[1]);
                        s = MVExpression.getValueString(x[0], mFormatString);
                        if (s.Length > MVLABEL_MARKS_TEXT_MAX_LENGTH)
                            s = MVExpression.getValueString(x[0], mExpFormatString);
                        // A tick within half a pixel of the crossing point is labelled with the
                        // crossing coordinate, so that label shows x0 and not a rounded grid
                        // value.
                        if (Math.Abs(left[0] - xs[0]) < 0.5)
                            s = MVExpression.getValueString(mvcs.x0[0], mFormatString);
                        if (mvcs.xStyle == MVCoordSys.mvCSStyle.LOGARITHM)
                        {
                            // On a log axis only values whose log10 lies within 0.02 of an integer
                            // are labelled: 10 gets a number, 20 (log10 1.301) only a tick.
                            if (Math.Abs(Math.Round(Math.Log10(x[0])) - Math.Log10(x[0])) < 0.02)
                                g.DrawString(s, font, br, elLeft[0], elLeft[1]);
                        }
                        else
                            g.DrawString(s, font, br, elLeft[0], elLeft[1]);
                    }
                }
            }
            // Y ticks point left from the axis and use the same stepping as the y grid.
            if (nrOfLinesY > 0 && nrOfLinesY <= MVCOORDSYS_GRIDLINES_MAX_Y)
            {
                delta2 = mvcs.yStyle == MVCoordSys.mvCSStyle.LOGARITHM ? (mvcs.ymax) * 1.0001 : mvcs.ymax + 0.1 * mvcs.grid_ydelta;
                for (x[0] = mvcs.grid_ystart; x[0] <= delta2; x[0] += mvcs.yStyle == MVCoordSys.mvCSStyle.LOGARITHM ? ((mvcs.yStyle_dB == true) ? x[0] * MVLOG10DB : Math.Pow(10.0, Math.Floor(Math.Log10(x[0] * 1.0001)))) : mvcs.grid_ydelta)
                {
                    if (x[0] >= mvcs.ymin)
                    {
                        pt0[0] = mvcs.x0[0];
                        pt0[1] = x[0];
                        mvTrafo.realToScreen(pt0, elLeft);
                        left[0] = elLeft[0] - MVLABEL_MARKS_Y_FACTOR * pBoxWidth;
                        left[1] = elLeft[1];
                        if (isScreenPoint(left) && isScreenPoint(elLeft))
                            g.DrawLine(penAxis, left[0], left[1], elLeft[0], elLeft[1]);
                        s = MVExpression.getValueString(x[0], mFormatString);
                        if (s.Length > MVLABEL_MARKS_TEXT_MAX_LENGTH)
                            s = MVExpression.getValueString(x[0], mExpFormatString);
                        if (Math.Abs(elLeft[1] - xs[1]) < 0.5)
                            s = MVExpression.getValueString(mvcs.x0[1], mFormatString);
                        // In dB mode the label shows 20·log10 of the value, rounded; a grid value
                        // of 100 is labelled 40.
                        if (mvcs.yStyle == MVCoordSys.mvCSStyle.LOGARITHM && mvcs.yStyle_dB)
                            s = MVExpression.getValueString(Math.Round(20 * Math.Log10(x[0])), mFormatString);

                        // The label sits one font height above the tick and to its left by an
                        // estimated text width: "0.5" with a 15 px font gives max(4, 2) × 15 × 0.6
                        // = 36 px, never past x = 0.
                        g.DrawString(s, font, br, Math.Max(0, elLeft[0] - Math.Max(s.Length + 1, 2) * font.GetHeight() * MVLABEL_MARKS_TEXT_MARKS_MULTIPLIER), elLeft[1] - font.GetHeight());
                    }
                }
            }
        }
        /* MVFormGraphics: Method definition ENDS */

        /* MVTrafo: Class definition STARTS */
        private class MVTrafo
        {
            /// <summary>
            /// Holds a 4x4 homogeneous matrix, but x and y are mapped independently through the
            /// diagonal and translation terms only.
            /// </summary>
            private double[,] T;
            private double[] m;
            private MVCoordSys.mvCSStyle[] style;

            public MVTrafo()
            {
                T = null;
                m = null;
                style = null;
            }

            public void setScale(double[] f)
            {
                m = f;
            }

            public void setTrafo(double[,] X)
            {
                T = X;
            }

            public void setScaleType(MVCoordSys.mvCSStyle xs, MVCoordSys.mvCSStyle ys)
            {
                // Index 0 applies to x and index 1 to y.
                style = new MVCoordSys.mvCSStyle[2] { xs, ys };
            }

            /// <summary>
            /// Maps each coordinate separately; NaN and infinity pass through unchanged as floats
            /// so isScreenPoint rejects them. Log axes take log10 first to match the decade-space
            /// scale, so nonpositive values give NaN or negative infinity. With the earlier linear
            /// setup, x = 4 maps to 50 × 4 + 50 = 250.
            /// </summary>
            public void realToScreen(double[] pt, float[] scpt)
            {
                var xpt = new double[2];
                if (double.IsNaN(pt[0]) == true || double.IsInfinity(pt[0]) == true)
                    scpt[0] = (float)(pt[0]);
                else
                {
                    xpt[0] = (style[0] == MVCoordSys.mvCSStyle.LOGARITHM) ? Math.Log10(pt[0]) : pt[0];
                    scpt[0] = (float)(T[0, 0] * xpt[0] + T[0, 3]);
                }

                if (double.IsNaN(pt[1]) == true || double.IsInfinity(pt[1]) == true)
                    scpt[1] = (float)(pt[1]);
                else
                {
                    xpt[1] = (style[1] == MVCoordSys.mvCSStyle.LOGARITHM) ? Math.Log10(pt[1]) : pt[1];
                    scpt[1] = (float)(T[1, 1] * xpt[1] + T[1, 3]);
                }
            }

        }
        /* MVTrafo: Class definition ENDS */
    }
}
