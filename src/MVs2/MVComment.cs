/*
 * Holds a free-text comment and a flag for opening the comment dialog at load. It stores both as
 * tagged fields in a binary stream. writeToFile puts an int field id before each value and closes
 * with an end id. readFromFile loops over ids until that end id, so fields may come in any order
 * and a missing one keeps its current value. extendBy merges another comment's text into this one.
 */
using System.IO;
using System.Windows;
using System.Security.AccessControl;


namespace MVs2
{
    public class MVComment
    {
        //   E n u m s
        //
		private enum MVCommentFid
		{
			FID_OPEN_AT_LOAD = 1,
			FID_TEXT_STRING = 2,
			//
			FID_END = 999,
		}

        //   P u b l i c   M e m b e r s
        //
        public bool openCommentDialogAtLoad;
        public string commentsText;
        /// <summary>
        /// Cap of 32767 characters ((1 &lt;&lt; 15) - 1) that extendBy cuts merged text down to.
        /// </summary>
        public const int Const_MaxCommentTextLength = (1 << 15) - 1;

        //   P u b l i c   M e t h o d s
        //

		//   Init
		//
		public MVComment()
		{
			openCommentDialogAtLoad = false;
			commentsText = string.Empty;
		}

		//   Clear
		//
		public void Clear()
		{
			openCommentDialogAtLoad = false;
			commentsText = string.Empty;
		}

		//   writeToFile
		//
        public void writeToFile( BinaryWriter binWriter )
		{
			binWriter.Write( (int)(MVCommentFid.FID_OPEN_AT_LOAD) );
			binWriter.Write( openCommentDialogAtLoad );
			binWriter.Write( (int)(MVCommentFid.FID_TEXT_STRING) );
			binWriter.Write( commentsText );

			binWriter.Write( (int)(MVCommentFid.FID_END) );
		}

		//   readFromFile
		//
		public bool readFromFile(BinaryReader binReader)
		{
			// An unknown id makes the read return false at once, and any fields read before it
			// stay assigned.
			for( MVCommentFid fid = (MVCommentFid)binReader.ReadInt32(); fid != MVCommentFid.FID_END; fid = (MVCommentFid)binReader.ReadInt32() )
			{
				switch( fid )
				{
					case MVCommentFid.FID_OPEN_AT_LOAD:
						openCommentDialogAtLoad = binReader.ReadBoolean();
						break;
					case MVCommentFid.FID_TEXT_STRING:
						commentsText = binReader.ReadString();
						break;

					case MVCommentFid.FID_END:
						break;

					default:
						return false;

				}
			}
			return true;
		}

		//   extendBy
		//
		public void extendBy(MVComment loadedComment)
		{
			if( loadedComment.commentsText.Length > 0 )
			{
				if( commentsText.Length > 0 )
				{
					// CRLF is added only when both texts are non-empty, so merging into an empty
					// comment adds no leading break.
					commentsText = commentsText + "\r\n";
				}
				commentsText = commentsText + loadedComment.commentsText;

				// Example: 32000 + 2 + 1000 = 33002 characters is cut to the first 32767, so the
				// tail of the loaded text is dropped.
				if( commentsText.Length > Const_MaxCommentTextLength )
				{
					commentsText = commentsText.Substring(0, Const_MaxCommentTextLength);
				}
			}
		}
    }
}
