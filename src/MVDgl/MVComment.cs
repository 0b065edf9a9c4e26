/*
 * Holds a model's free-text comment and whether its dialog opens on load, with tagged binary
 * persistence and an append operation used when merging imported comments.
 */
using System.IO;

namespace MVDgl
{
    public class MVComment
    {
        enum MVCommentFid
        {
            FID_OPEN_AT_LOAD = 1,
            FID_TEXT_STRING = 2,
            FID_END = 999
        };

        public bool openCommentDialogAtLoad;
        public string commentsText;

        public const int Const_MaxCommentTextLength = 32767;

        public MVComment()
        {
            openCommentDialogAtLoad = false;
            commentsText = string.Empty;
        }

        public void Clear()
        {
            openCommentDialogAtLoad = false;
            commentsText = string.Empty;
        }

        /// <summary>
        /// Both fields are always written, each preceded by its tag, and the record ends with
        /// FID_END.
        /// </summary>
        public void writeToFile(BinaryWriter binWriter)
        {
            binWriter.Write((int)MVCommentFid.FID_OPEN_AT_LOAD);
            binWriter.Write((bool)openCommentDialogAtLoad);

            binWriter.Write((int)MVCommentFid.FID_TEXT_STRING);
            binWriter.Write((string)commentsText);

            binWriter.Write((int)MVCommentFid.FID_END);
        }

        /// <summary>
        /// Fields absent from the record keep their current values, and an unknown tag returns
        /// false without reading further.
        /// </summary>
        public bool readFromFile(BinaryReader binReader)
        {
            MVCommentFid fieldId = (MVCommentFid)binReader.ReadInt32();
            while (fieldId != MVCommentFid.FID_END)
            {
                switch (fieldId)
                {
                    case MVCommentFid.FID_END:
                        break;
                    case MVCommentFid.FID_OPEN_AT_LOAD:
                        openCommentDialogAtLoad = binReader.ReadBoolean();
                        break;
                    case MVCommentFid.FID_TEXT_STRING:
                        commentsText = binReader.ReadString();
                        break;
                    default:
                        return false;
                }

                fieldId = (MVCommentFid)binReader.ReadInt32();
            }

            return true;
        }

        /// <summary>
        /// Only non-empty text is appended, separated from any existing text by CRLF, and the
        /// result is cut to Const_MaxCommentTextLength characters, so 32000 + 2 + 1000 characters
        /// become 32767. The loaded comment's open-at-load flag is not taken over.
        /// </summary>
        public void extendBy(MVComment loadedComment)
        {
            if (loadedComment.commentsText.Length > 0)
            {
                if (commentsText.Length > 0) commentsText += "\r\n";
                commentsText += loadedComment.commentsText;
                if (commentsText.Length > Const_MaxCommentTextLength)
                    commentsText = commentsText.Substring(0, Const_MaxCommentTextLength);
            }
        }

    }
}
