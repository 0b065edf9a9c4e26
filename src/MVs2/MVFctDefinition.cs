/*
 * Describes a function curve: a name, the function text, its variable name, an x range with a step
 * count, visibility, and a nested pen and legend. Two definitions count as equal when their names
 * match. On save it writes id-tagged fields, then nested legend and pen blocks, each ended by its
 * own end id. On read it dispatches on ids in any order until the outer end id.
 */
using System;

using System.IO;
using System.Windows;
using System.Drawing.Drawing2D;


namespace MVs2
{
    //   C l a s s   M V F c t D e f i n i t i o n
    //
    public class MVFctDefinition : IEquatable<MVFctDefinition>
	{
		//   E n u m s
		//
		public enum mvFctDefFid
		{
			/// <summary>
			/// These ids are stored as ints, and members after FID_NAME take implicit increasing
			/// numbers. Their order is therefore part of the stored format.
			/// </summary>
			FID_NAME = 1,
			FID_FCTSTR,
			FID_VARIABLE,
			FID_XMIN,
			FID_XMAX,
			FID_STEPS,
			FID_VISIBLE,
			FID_LEGEND,
			FID_PEN,
			//
			FID_END = 999,
		}

        //   P u b l i c   M e m b e r s
        //
        public string name;
        public string fctStr;
        public string variable;
        public double xmin;
        public double xmax;
        public int steps;
        public bool visible;
		public MVPen mvPen;
		public MVLegendData mvLegend;

        //   c o n s t r u c t o r
        //  
        public MVFctDefinition()
        {
			// The default pen is a solid blue linear curve of width 1.
			mvPen = new MVPen();
			mvPen.color = "Blue";
			mvPen.width = 1.0f;
			mvPen.dashStyle = DashStyle.Solid;
			mvPen.curveStyle = MVPen.MVCurveStyle.MVLINEAR;

			mvLegend = new MVLegendData();
        }

        //   p u b l i c   m e t h o d s
        //

		//   getCopy
		//
		public MVFctDefinition getCopy()
		{
			MVFctDefinition cp = new MVFctDefinition();
			copyTo( cp );
			return cp;
		}

		//   copyTo
		//
		public void copyTo(MVFctDefinition cp)
		{
			// Pen and legend are copied into cp's existing objects, so cp must already have both,
			// as the constructor provides.
			cp.name=this.name;
			cp.fctStr=this.fctStr;
			cp.variable=this.variable;
			cp.xmin=this.xmin;
			cp.xmax=this.xmax;
			cp.steps=this.steps;
			cp.visible=this.visible;
			this.mvPen.copyTo(cp.mvPen);
			this.mvLegend.copyTo(cp.mvLegend);
		}

        //   Equals
        //
        public bool Equals(MVFctDefinition right)
        {
            if( string.Compare(this.name, right.name) == 0)
            {
                return true;
            }
            return false;
        }

		//   writeToFile
		//
        public void writeToFile(BinaryWriter binWriter)
		{
			binWriter.Write( (int)(mvFctDefFid.FID_NAME) );
			// name, fctStr and variable are written with no null fallback, so they must be set
			// before saving.
			binWriter.Write( this.name );
			binWriter.Write( (int)(mvFctDefFid.FID_FCTSTR) );
			binWriter.Write( this.fctStr );
			binWriter.Write( (int)(mvFctDefFid.FID_VARIABLE) );
			binWriter.Write( this.variable );
			binWriter.Write( (int)(mvFctDefFid.FID_XMIN) );
			binWriter.Write( this.xmin );
			binWriter.Write( (int)(mvFctDefFid.FID_XMAX) );
			binWriter.Write( this.xmax );
			binWriter.Write( (int)(mvFctDefFid.FID_STEPS) );
			binWriter.Write( this.steps );
			binWriter.Write( (int)(mvFctDefFid.FID_VISIBLE) );
			binWriter.Write( this.visible );
			
			binWriter.Write( (int)(mvFctDefFid.FID_LEGEND) );
			mvLegend.writeToFile(binWriter);

			binWriter.Write( (int)(mvFctDefFid.FID_PEN) );
			mvPen.writeToFile(binWriter);

			binWriter.Write( (int)(mvFctDefFid.FID_END) );
		}

		//   readFromFile
		//
		public bool readFromFile(BinaryReader binReader)
		{
			bool rc = true;

			// The loop ends at the end id or as soon as a nested legend or pen read returns false,
			// and that value is returned.
			for( mvFctDefFid fid = (mvFctDefFid)binReader.ReadInt32(); fid != mvFctDefFid.FID_END && rc == true; fid = (mvFctDefFid)binReader.ReadInt32() )
			{
				switch( fid )
				{
					case mvFctDefFid.FID_NAME:
						this.name = binReader.ReadString();
						break;

					case mvFctDefFid.FID_FCTSTR:
						this.fctStr = binReader.ReadString();
						break;

					case mvFctDefFid.FID_VARIABLE:
						this.variable = binReader.ReadString();
						break;

					case mvFctDefFid.FID_XMIN:
						this.xmin = binReader.ReadDouble();
						break;

					case mvFctDefFid.FID_XMAX:
						this.xmax = binReader.ReadDouble();
						break;

					case mvFctDefFid.FID_STEPS:
						this.steps = binReader.ReadInt32();
						break;

					case mvFctDefFid.FID_VISIBLE:
						this.visible = binReader.ReadBoolean();
						break;

					case mvFctDefFid.FID_LEGEND:
						rc = mvLegend.readFromFile(binReader);
						break;

					case mvFctDefFid.FID_PEN:
						rc = mvPen.readFromFile(binReader);
						break;

					case mvFctDefFid.FID_END:
						break;

					default:
						return false;

				}
			}
			return rc;
		}
    }
}
