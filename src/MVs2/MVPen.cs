/*
 * Holds how a curve is drawn: a color name, line width, dash style and curve style. It can copy
 * these into another pen or store them as id-tagged fields ended by an end id. The constructor
 * leaves every field at its language default, so owning classes set the initial values.
 */
using System.IO;
using System.Windows;
using System.Drawing.Drawing2D;


namespace MVs2
{
    //   C l a s s   M V P e n
    //
    public class MVPen
    {
        /// <summary>
        /// MVLINEAR is 0, so a newly constructed pen starts as a linear curve; the styles are
        /// stored as ints.
        /// </summary>
        public enum MVCurveStyle : int { MVLINEAR=0, MVSTAIRS, MVCROSSES, MVCIRCLES, MVBARS_VERTICAL };

        public string color;
        public float width;
        public DashStyle dashStyle;
        public MVCurveStyle curveStyle;


		//   file ids
		//
		public enum MVCurveFid
		{
			FID_COLOR = 1,
			FID_WIDTH,
			FID_DASHSTYLE,
			FID_CURVESTYLE,
			//
			FID_END = 999,
		}

        //   c o n s t r u c t o r
        //  
		public MVPen()
		{
		}

		//   copyTo
		//
		public void copyTo(MVPen cp)
		{
			cp.color = this.color;
			cp.width = this.width;
			cp.dashStyle = this.dashStyle;
			cp.curveStyle = this.curveStyle;
		}

		//   writeToFile
		//
        public void writeToFile(BinaryWriter binWriter)
		{
			// Color is written only when set. A stream without the color id leaves the reading
			// pen's current color, such as the owner's default, in place.
			if( this.color != null )
			{
				binWriter.Write( (int)(MVCurveFid.FID_COLOR) );
				binWriter.Write( this.color );
			}
			binWriter.Write( (int)(MVCurveFid.FID_WIDTH) );
			binWriter.Write( this.width );
			binWriter.Write( (int)(MVCurveFid.FID_DASHSTYLE) );
			binWriter.Write( (int)this.dashStyle );
			binWriter.Write( (int)(MVCurveFid.FID_CURVESTYLE) );
			binWriter.Write( (int)this.curveStyle );
			
			binWriter.Write( (int)(MVCurveFid.FID_END) );
		}

		//   readFromFile
		//
		public bool readFromFile(BinaryReader binReader)
		{
			for( MVCurveFid fid = (MVCurveFid)binReader.ReadInt32(); fid != MVCurveFid.FID_END; fid = (MVCurveFid)binReader.ReadInt32() )
			{
				switch( fid )
				{
					case MVCurveFid.FID_COLOR:
						this.color = binReader.ReadString();
						break;

					case MVCurveFid.FID_WIDTH:
						this.width = binReader.ReadSingle();
						break;

					case MVCurveFid.FID_DASHSTYLE:
						// Dash and curve styles come back as raw int values cast to their enum
						// types.
						this.dashStyle = (DashStyle)binReader.ReadInt32();
						break;

					case MVCurveFid.FID_CURVESTYLE:
						this.curveStyle = (MVCurveStyle)binReader.ReadInt32();
						break;

					case MVCurveFid.FID_END:
						break;

					default:
						return false;

				}
			}
			return true;
		}
    }
}
