/*
 * Exception that carries a native error code as a typed ErrorCode cause.
 */
using System;


namespace FFMpegInterop {
    public class FFMpegException : Exception {
        // Enum copied from ffmpeg error.h
        public enum ErrorCode {
            /// <summary>
            /// The values are negative ints compared directly against native return codes; EOF and
            /// ProtoNotFound are aliases with the same values as EndOfFile and ProtocolNotFound.
            /// </summary>
            StreamNotFound = -1381258232,
            ProtocolNotFound = -1330794744,
            PatchWelcome = -1163346256,
            OptionNotFound = -1414549496,
            MuxerNotFound = -1481985528,
            InvalidData = -1094995529,
            FilterNotFound = -1279870712,
            External = -542398533,
            Exit = -1414092869,
            EndOfFile = -541478725,
            EncoderNotFound = -1129203192,
            DemuxerNotFound = -1296385272,
            DecoderNotFound = -1128613112,
            BufferTooSmall = -1397118274,
            Bug = -558323010,
            BitStreamFilterNotFound = -1179861752,
            EOF = EndOfFile,
            ProtoNotFound = ProtocolNotFound,
        };

        public ErrorCode Cause;
        /// <summary>
        /// The int is cast without checking, so an unlisted code such as 0 is stored as an unnamed
        /// ErrorCode value.
        /// </summary>
        public FFMpegException(string message, int c) : base(message) { Cause = (ErrorCode)c; }
        public FFMpegException(string message, ErrorCode c) : base(message) { Cause = c; }
    };
}  // namespace FFMpegInterop
