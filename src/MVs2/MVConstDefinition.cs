using System;

using System.IO;
using System.Windows;


namespace MVs2
{
    //   C l a s s   M V C o n s t D e f i n i t i o n
    //
    public class MVConstDefinition : IEquatable<MVConstDefinition>
	{
		//   E n u m s
		//
		public enum mvConstFid
		{
			/// <summary>
			/// Tag values are written to files; inserting a member before FID_PROPERTY would shift
			/// its number.
			/// </summary>
			FID_NAME = 1,
			FID_VALUE,
			FID_PROPERTY,
			//
			FID_END = 999,
		}

        //   P u b l i c   M e m b e r s
        //
        public string name;
        public double d_value;
        public int property;

        //   p u b l i c   m e t h o d s
        //

		//   getCopy
		//
		public MVConstDefinition getCopy()
		{
			MVConstDefinition cp = new MVConstDefinition();
			copyTo( cp );
			return cp;
		}

		//   copyTo
		//
		public void copyTo(MVConstDefinition cp)
		{
			cp.name = this.name;
			cp.d_value = this.d_value;
			cp.property = this.property;
		}

        //   Equals
        //
        public bool Equals(MVConstDefinition right)
        {
            // Identity is the name only, so two constants with equal names but different values
            // count as equal; case-sensitive ordinal-culture comparison.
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
			binWriter.Write( (int)(mvConstFid.FID_NAME) );
			binWriter.Write( this.name );
			binWriter.Write( (int)(mvConstFid.FID_VALUE) );
			binWriter.Write( this.d_value );
			binWriter.Write( (int)(mvConstFid.FID_PROPERTY) );
			binWriter.Write( this.property );

			binWriter.Write( (int)(mvConstFid.FID_END) );
		}

		//   readFromFile
		//
		public bool readFromFile(BinaryReader binReader)
		{
			// Reads fields until FID_END; returns false on an unknown tag, leaving the fields read
			// so far assigned.
			for( mvConstFid fid = (mvConstFid)binReader.ReadInt32(); fid != mvConstFid.FID_END; fid = (mvConstFid)binReader.ReadInt32() )
			{
				switch( fid )
				{
					case mvConstFid.FID_NAME:
						this.name = binReader.ReadString();
						break;

					case mvConstFid.FID_VALUE:
						this.d_value = binReader.ReadDouble();
						break;

					case mvConstFid.FID_PROPERTY:
						this.property = binReader.ReadInt32();
						break;

					case mvConstFid.FID_END:
						break;

					default:
						return false;

				}
			}
			return true;
		}
    }
}
