using System.IO;
using System.Windows;


namespace MVs2
{
     //   C l a s s   M V L e g e n d D a t a
	//

    public class MVLegendData
    {
        //   E n u m s
        //
        public enum mvLegendFid
        {
            /// <summary>
            /// Tag values are stored in files; FID_TEXT is 2 and FID_POSITION is 3, and new tags
            /// must be added below FID_END to keep old files readable.
            /// </summary>
            FID_ACTIVE = 1,
			FID_TEXT,
			FID_POSITION,
			//
			FID_END = 999
        }

        //   P u b l i c   M e m b e r s
        //
        public bool active;
        public string text;
		public int position;

        //   Init
        //
        public MVLegendData()
        {
			this.active = false;
			this.text = string.Empty;
			this.position = 0;
        }

		//   getCopy
		//
		public MVLegendData getCopy()
		{
			MVLegendData cp = new MVLegendData();
			copyTo( cp );
			return cp;
		}

		//   copyTo
		//
		public void copyTo(MVLegendData cp)
		{
			cp.active = this.active;
			// Strings are immutable, so sharing the reference still gives an independent copy.
			cp.text = this.text;
			cp.position = this.position;
		}

		//   writeToFile
		//
        public void writeToFile(BinaryWriter binWriter)
		{
			binWriter.Write( (int)(mvLegendFid.FID_ACTIVE) );
			binWriter.Write( this.active );
			binWriter.Write( (int)(mvLegendFid.FID_TEXT) );
			binWriter.Write( this.text );
			binWriter.Write( (int)(mvLegendFid.FID_POSITION) );
			binWriter.Write( this.position );

			binWriter.Write( (int)(mvLegendFid.FID_END) );
		}

		//   readFromFile
		//
		public bool readFromFile(BinaryReader binReader)
		{
			// Tags may come in any order and may be absent; an unknown tag returns false, since
			// the length of its value cannot be known.
			for( mvLegendFid fid = (mvLegendFid)binReader.ReadInt32(); fid != mvLegendFid.FID_END; fid = (mvLegendFid)binReader.ReadInt32() )
			{
				switch( fid )
				{
					case mvLegendFid.FID_ACTIVE:
						this.active = binReader.ReadBoolean();
						break;

					case mvLegendFid.FID_TEXT:
						this.text = binReader.ReadString();
						break;

					case mvLegendFid.FID_POSITION:
						this.position = binReader.ReadInt32();
						break;

					case mvLegendFid.FID_END:
						break;

					default:
						return false;

				}
			}
			return true;
		}

    }
}
