/*
 * Holds two legend display flags, the legend hidden and its frame drawn by default. It copies them
 * into another instance or stores them as id-tagged booleans ended by an end id.
 */
using System.IO;
using System.Windows;


namespace MVs2
{
    public class MVSettings
    {
        //   E n u m s
        //
        public enum mvSettingsFid
        {
            FID_LEGEND_VISIBLE = 1,
            FID_LEGEND_FRAME,
            //
            FID_END = 999
        }

        //   P u b l i c   M e m b e r s
        //
        public bool legendVisible;
        public bool legendFrameDraw;

        //   Init
		//
		public MVSettings()
		{
			legendVisible = false;
            // The frame defaults to on, so a legend that is made visible gets a frame unless this
            // flag is cleared.
            legendFrameDraw = true;
		}

		//   getCopy
		//
		public MVSettings getCopy()
		{
			MVSettings cp = new MVSettings();
			copyTo( cp );
			return cp;
		}

		//   copyTo
		//
		public void copyTo(MVSettings cp)
		{
			cp.legendVisible = this.legendVisible;
            cp.legendFrameDraw = this.legendFrameDraw;
		}

		//   writeToFile
		//
        public void writeToFile(BinaryWriter binWriter)
		{
			binWriter.Write( (int)(mvSettingsFid.FID_LEGEND_VISIBLE) );
			binWriter.Write( this.legendVisible );
			binWriter.Write( (int)(mvSettingsFid.FID_LEGEND_FRAME) );
			binWriter.Write( this.legendFrameDraw );

			binWriter.Write( (int)(mvSettingsFid.FID_END) );
		}

		//   readFromFile
		//
		public bool readFromFile(BinaryReader binReader)
		{
			// Ids may arrive in any order, and missing ones keep their current values. An unknown
			// id returns false immediately without reading its value.
			for( mvSettingsFid fid = (mvSettingsFid)binReader.ReadInt32(); fid != mvSettingsFid.FID_END; fid = (mvSettingsFid)binReader.ReadInt32() )
			{
				switch( fid )
				{
                    case mvSettingsFid.FID_LEGEND_VISIBLE:
						this.legendVisible = binReader.ReadBoolean();
						break;

                    case mvSettingsFid.FID_LEGEND_FRAME:
						this.legendFrameDraw = binReader.ReadBoolean();
						break;

					case mvSettingsFid.FID_END:
						break;

					default:
						return false;

				}
			}
			return true;
		}
    }
}
