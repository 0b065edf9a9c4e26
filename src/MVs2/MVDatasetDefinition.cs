/*
 * Describes a curve read from a data file: a name, file path, separator setting, column count, x
 * and y column indexes, visibility, and a nested pen and legend. Two definitions count as equal
 * when their names match. On save it writes id-tagged fields ended by an end id. The legend and
 * pen each follow their own tag as a nested block with its own end id, and on read those blocks
 * are handed to the nested objects.
 */
using System;

using System.IO;
using System.Windows;
using System.Drawing.Drawing2D;


namespace MVs2
{
    public class MVDatasetDefinition : IEquatable<MVDatasetDefinition>
	{
		//   E n u m s
		//
		public enum mvDatasetFid
		{
			FID_NAME = 1,
			FID_PATH,
			FID_SEPARATOR,
			FID_TOTAL_COLUMNS,
			FID_X_COLUMN,
			FID_Y_COLUMN,
			FID_VISIBLE,
			FID_LEGEND,
			FID_PEN,
			//
			FID_END = 999,
		}

        //   P u b l i c   M e m b e r s
        //
        public string name;
        public string path;
        public string separator;
        public int total_columns;
        public int x_column;
        public int y_column;
        public bool visible;
		public MVPen mvPen;
		public MVLegendData mvLegend;

        //   c o n s t r u c t o r
        //  
        public MVDatasetDefinition()
        {
			// The default pen is a solid OrangeRed linear curve of width 1; readFromFile or copyTo
			// may replace these values.
			mvPen = new MVPen();
			mvPen.color = "OrangeRed";
			mvPen.width = 1.0f;
			mvPen.dashStyle = DashStyle.Solid;
			mvPen.curveStyle = MVPen.MVCurveStyle.MVLINEAR;

			this.separator = "Tab/ /;";

			mvLegend = new MVLegendData();
        }

        //   p u b l i c   m e t h o d s
        //

		//   getCopy
		//
		public MVDatasetDefinition getCopy()
		{
			MVDatasetDefinition cp = new MVDatasetDefinition();
			copyTo( cp );
			return cp;
		}

		//   copyTo
		//
		public void copyTo(MVDatasetDefinition cp)
		{
			cp.name=this.name;
			cp.path=this.path;
			cp.separator = this.separator;
			cp.x_column=this.x_column;
			cp.y_column=this.y_column;
			cp.total_columns=this.total_columns;
			cp.visible=this.visible;
			// Pen and legend values go into cp's existing objects rather than sharing them, so
			// editing the copy's pen leaves this one untouched.
			this.mvPen.copyTo(cp.mvPen);
			this.mvLegend.copyTo(cp.mvLegend);
		}

        //   Equals
        //
        public bool Equals(MVDatasetDefinition right)
        {
            // Only names are compared, so definitions with different paths or columns are equal
            // when named alike. The comparison is case-sensitive, and a null argument throws when
            // right.name is read.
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
			binWriter.Write( (int)(mvDatasetFid.FID_NAME) );
			binWriter.Write( this.name );
			binWriter.Write( (int)(mvDatasetFid.FID_PATH) );
			// A null path is written as empty, so it reads back as an empty string, not null.
			binWriter.Write( this.path ?? string.Empty );
			binWriter.Write( (int)(mvDatasetFid.FID_SEPARATOR) );
			binWriter.Write( this.separator );
			binWriter.Write( (int)(mvDatasetFid.FID_TOTAL_COLUMNS) );
			binWriter.Write( this.total_columns );
			binWriter.Write( (int)(mvDatasetFid.FID_X_COLUMN) );
			binWriter.Write( this.x_column );
			binWriter.Write( (int)(mvDatasetFid.FID_Y_COLUMN) );
			binWriter.Write( this.y_column );
			binWriter.Write( (int)(mvDatasetFid.FID_VISIBLE) );
			binWriter.Write( this.visible );
			
			binWriter.Write( (int)(mvDatasetFid.FID_LEGEND) );
			// The legend writes its own end id, which the legend reader consumes before control
			// returns to this loop.
			this.mvLegend.writeToFile(binWriter);

			binWriter.Write( (int)(mvDatasetFid.FID_PEN) );
			this.mvPen.writeToFile(binWriter);

			binWriter.Write( (int)(mvDatasetFid.FID_END) );
		}

		//   readFromFile
		//
		public bool readFromFile(BinaryReader binReader)
		{
			bool rc = true;

			// Besides the end id, the loop also stops once a nested pen or legend read returns
			// false, and that false becomes the result.
			for( mvDatasetFid fid = (mvDatasetFid)binReader.ReadInt32(); fid != mvDatasetFid.FID_END && rc == true; fid = (mvDatasetFid)binReader.ReadInt32() )
			{
				switch( fid )
				{
					case mvDatasetFid.FID_NAME:
						this.name = binReader.ReadString();
						break;

					case mvDatasetFid.FID_PATH:
						this.path = binReader.ReadString();
						break;

					case mvDatasetFid.FID_SEPARATOR:
						this.separator = binReader.ReadString();
						break;

					case mvDatasetFid.FID_TOTAL_COLUMNS:
						this.total_columns = binReader.ReadInt32();
						break;

					case mvDatasetFid.FID_X_COLUMN:
						this.x_column = binReader.ReadInt32();
						break;

					case mvDatasetFid.FID_Y_COLUMN:
						this.y_column = binReader.ReadInt32();
						break;

					case mvDatasetFid.FID_VISIBLE:
						this.visible = binReader.ReadBoolean();
						break;

					case mvDatasetFid.FID_LEGEND:
						rc = this.mvLegend.readFromFile(binReader);
						break;

					case mvDatasetFid.FID_PEN:
						rc = this.mvPen.readFromFile(binReader);
						break;

					case mvDatasetFid.FID_END:
						break;

					default:
						return false;

				}
			}
			return rc;
		}
    }
}
