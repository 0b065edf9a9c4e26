/*
 * Describes a 2D plot coordinate system: axis ranges, an x0 pair, grid start and spacing per axis,
 * grid visibility, linear or logarithmic axis styles, and axis labels. The constructor sets a
 * default view from -20 to 100 in x and -20 to 40 in y, with grid lines every 10 units. getCopy
 * and copyTo duplicate it field by field, and differsFrom compares every field. writeToFile and
 * readFromFile store it as id-tagged values ended by an end id, and the grid-line methods work out
 * how many lines fit between grid start and axis maximum.
 */
using System;

using System.IO;
using System.Windows;


namespace MVs2
{
    public class MVCoordSys
    {
        //   E n u m s
        // 
        public enum mvCSStyle
        {
            LINEAR = 1,
            LOGARITHM = 2,
        }

		//   file ids
		//
		public enum mvCSFid
		{
			/// <summary>
			/// Each id is written as an int before its value, and all ids after FID_XMIN take
			/// implicit increasing numbers. Inserting or reordering members therefore shifts every
			/// later id and breaks reading of existing streams.
			/// </summary>
			FID_XMIN = 1,
			FID_YMIN,
			FID_XMAX,
			FID_YMAX,
			FID_X0_0,
			FID_X0_1,
			FID_GRID_XSTART,
			FID_GRID_YSTART,
			FID_GRID_XDELTA,
			FID_GRID_YDELTA,
			FID_GRID_LINESVISIBLE,
			FID_XSTYLE,
			FID_YSTYLE,
			FID_LABELX,
			FID_LABELY,
			//
			FID_END = 999,
		}

        //   P u b l i c   M e m b e r s
        //
        public double xmin;
        public double ymin;
        public double xmax;
        public double ymax;
        /// <summary>
        /// Two-element array. copyTo, differsFrom and the file methods index [0] and [1] directly,
        /// so it must keep length two.
        /// </summary>
        public double[] x0;
        public double grid_xstart;
        public double grid_ystart;
        public double grid_xdelta;
        public double grid_ydelta;
		public bool grid_LinesVisible;
        public mvCSStyle xStyle;
        public mvCSStyle yStyle;
        public string labelx;
        public string labely;


        //   c o n s t r u c t o r
        //  
        public MVCoordSys()
        {
            xmin=-20; ymin=-20; xmax=100; ymax=40;
            x0 = new double[2] { 0.0, 0.0 };
            grid_xstart=-20; grid_ystart=-20; grid_xdelta=10; grid_ydelta=10;
			grid_LinesVisible=true;
            xStyle = mvCSStyle.LINEAR;
            yStyle = mvCSStyle.LINEAR;
            labelx="t [s]"; labely="r [m]";
        }

        //   p u b l i c   m e t h o d s
        //

		//   getCopy
		//
		public MVCoordSys getCopy()
		{
			// The new instance gets the constructor defaults first, then copyTo overwrites every
			// one of them.
			MVCoordSys cp = new MVCoordSys();
			copyTo( cp );
			return cp;
		}

		//   copyTo
		//
		public void copyTo(MVCoordSys cp)
		{
			cp.xmin = this.xmin;
			cp.ymin = this.ymin;
			cp.xmax = this.xmax;
			cp.ymax = this.ymax;
			// Elements go into the target's own array rather than sharing the reference, so the
			// copy's x0 can change on its own.
			cp.x0[0] = this.x0[0];
			cp.x0[1] = this.x0[1];
			cp.grid_xstart = this.grid_xstart;
			cp.grid_ystart = this.grid_ystart;
			cp.grid_xdelta = this.grid_xdelta;
			cp.grid_ydelta = this.grid_ydelta;
			cp.grid_LinesVisible = this.grid_LinesVisible;
			cp.xStyle = this.xStyle;
			cp.yStyle = this.yStyle;
			cp.labelx = this.labelx;
			cp.labely = this.labely;
		}

		//   getNrOfGrid_xLines
		//   getNrOfGrid_yLines
		//
        public double getNrOfGrid_xLines()
        {
            // A spacing that is zero or negative yields -1 for both linear and logarithmic axes.
            if(grid_xdelta>0)
            {
                if(this.xStyle==mvCSStyle.LOGARITHM)
                {
                    if(xmax>0)
                    {
                        // Logarithmic axes count ten lines per decade whatever grid_xdelta is:
                        // xmax 1000 with grid_xstart 1 gives 10*log10(1000) = 30.
                        return 10.0*Math.Log10(xmax/grid_xstart);
                    }
                    return -1;
                }
                // The linear count is a fractional span-to-spacing ratio; the defaults give (100 -
                // -20)/10 = 12.
                return (xmax-grid_xstart)/grid_xdelta;
            }
            return -1;
        }

        public double getNrOfGrid_yLines()
        {
            if(grid_ydelta>0)
            {
                if(this.yStyle==mvCSStyle.LOGARITHM)
                {
                    if(ymax>0)
                    {
                        // Same per-decade rule as the x axis, using ymax and grid_ystart; ymax 100
                        // with ystart 10 gives 10.
                        return 10.0*Math.Log10(ymax/grid_ystart);
                    }
                    return -1;
                }
                // With the defaults this gives (40 - -20)/10 = 6.
                return (ymax-grid_ystart)/grid_ydelta;
            }
            return -1;
        }

		//   differsFrom
		//
		public bool differsFrom(MVCoordSys cp)
		{
			// Doubles are compared exactly, so any change at all counts. The first field that
			// differs returns true without checking the rest.
			if( cp.xmin != this.xmin )
			{
				return true;
			}
			if( cp.ymin != this.ymin )
			{
				return true;
			}
			if( cp.xmax != this.xmax )
			{
				return true;
			}
			if( cp.ymax != this.ymax )
			{
				return true;
			}
			if( cp.x0[0] != this.x0[0] )
			{
				return true;
			}
			if( cp.x0[1] != this.x0[1] )
			{
				return true;
			}
			if( cp.grid_xstart != this.grid_xstart )
			{
				return true;
			}
			if( cp.grid_ystart != this.grid_ystart )
			{
				return true;
			}
			if( cp.grid_xdelta != this.grid_xdelta )
			{
				return true;
			}
			if( cp.grid_ydelta != this.grid_ydelta )
			{
				return true;
			}
			if( cp.grid_LinesVisible != this.grid_LinesVisible )
			{
				return true;
			}
			if( cp.xStyle != this.xStyle )
			{
				return true;
			}
			if( cp.yStyle != this.yStyle )
			{
				return true;
			}
			// Labels compare case-sensitively, so a change only in case counts as a difference.
			if( string.Compare(cp.labelx, this.labelx) != 0 )
			{
				return true;
			}
			if( string.Compare(cp.labely, this.labely) != 0 )
			{
				return true;
			}
			return false;
		}

		//   writeToFile
		//
        public void writeToFile(BinaryWriter binWriter)
		{
			binWriter.Write( (int)(mvCSFid.FID_XMIN) );
			binWriter.Write( this.xmin );
			binWriter.Write( (int)(mvCSFid.FID_YMIN) );
			binWriter.Write( this.ymin );
			binWriter.Write( (int)(mvCSFid.FID_XMAX) );
			binWriter.Write( this.xmax );
			binWriter.Write( (int)(mvCSFid.FID_YMAX) );
			binWriter.Write( this.ymax );
			binWriter.Write( (int)(mvCSFid.FID_X0_0) );
			binWriter.Write( this.x0[0] );
			binWriter.Write( (int)(mvCSFid.FID_X0_1) );
			binWriter.Write( this.x0[1] );
			binWriter.Write( (int)(mvCSFid.FID_GRID_XSTART) );
			binWriter.Write( this.grid_xstart );
			binWriter.Write( (int)(mvCSFid.FID_GRID_YSTART) );
			binWriter.Write( this.grid_ystart );
			binWriter.Write( (int)(mvCSFid.FID_GRID_XDELTA) );
			binWriter.Write( this.grid_xdelta );
			binWriter.Write( (int)(mvCSFid.FID_GRID_YDELTA) );
			binWriter.Write( this.grid_ydelta );
			binWriter.Write( (int)(mvCSFid.FID_GRID_LINESVISIBLE) );
			binWriter.Write( this.grid_LinesVisible );
			binWriter.Write( (int)(mvCSFid.FID_XSTYLE) );
			// Styles are stored as their int values (1 linear, 2 logarithm) and cast straight back
			// on read.
			binWriter.Write( (int)this.xStyle );
			binWriter.Write( (int)(mvCSFid.FID_YSTYLE) );
			binWriter.Write( (int)this.yStyle );
			binWriter.Write( (int)(mvCSFid.FID_LABELX) );
			binWriter.Write( this.labelx );
			binWriter.Write( (int)(mvCSFid.FID_LABELY) );
			binWriter.Write( this.labely );

			binWriter.Write( (int)(mvCSFid.FID_END) );
		}

		//   readFromFile
		//
		public bool readFromFile(BinaryReader binReader)
		{
			// Reading starts from the current field values, so ids absent from the stream leave
			// those fields unchanged.
			for( mvCSFid fid = (mvCSFid)binReader.ReadInt32(); fid != mvCSFid.FID_END; fid = (mvCSFid)binReader.ReadInt32() )
			{
				switch( fid )
				{
					case mvCSFid.FID_XMIN:
						this.xmin = binReader.ReadDouble();
						break;

					case mvCSFid.FID_YMIN:
						this.ymin = binReader.ReadDouble();
						break;

					case mvCSFid.FID_XMAX:
						this.xmax = binReader.ReadDouble();
						break;

					case mvCSFid.FID_YMAX:
						this.ymax = binReader.ReadDouble();
						break;

					case mvCSFid.FID_X0_0:
						this.x0[0] = binReader.ReadDouble();
						break;

					case mvCSFid.FID_X0_1:
						this.x0[1] = binReader.ReadDouble();
						break;

					case mvCSFid.FID_GRID_XSTART:
						this.grid_xstart = binReader.ReadDouble();
						break;

					case mvCSFid.FID_GRID_YSTART:
						this.grid_ystart = binReader.ReadDouble();
						break;

					case mvCSFid.FID_GRID_XDELTA:
						this.grid_xdelta = binReader.ReadDouble();
						break;

					case mvCSFid.FID_GRID_YDELTA:
						this.grid_ydelta = binReader.ReadDouble();
						break;

					case mvCSFid.FID_GRID_LINESVISIBLE:
						this.grid_LinesVisible = binReader.ReadBoolean();
						break;

					case mvCSFid.FID_XSTYLE:
						this.xStyle = (mvCSStyle)binReader.ReadInt32();
						break;

					case mvCSFid.FID_YSTYLE:
						this.yStyle = (mvCSStyle)binReader.ReadInt32();
						break;

					case mvCSFid.FID_LABELX:
						this.labelx = binReader.ReadString();
						break;

					case mvCSFid.FID_LABELY:
						this.labely = binReader.ReadString();
						break;

					case mvCSFid.FID_END:
						break;

					default:
						return false;

				}
			}
			return true;
		}
    }
}
