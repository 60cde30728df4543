// Stand-in for the messages of the dictation program's web-socket protocol (WsCommands), as
// VocoClient (stubs/VocoClientStack) raises and takes them. Word times are samples at 16 kHz.
namespace WsCommands
{
    public sealed class AsrSdkWord
    {
        /// <summary>Punctuation after the word; NONE when the sentence goes on.</summary>
        public enum TypeOfStops
        {
            NONE,
            COLON,
            COMMA,
            DASH,
            POINT,
            POINT_EX,
            POINT_Q,
            SEMI_COLON
        }

        public string Text;
        public int Begin;
        public int Length;
        public TypeOfStops EndSentence;
    }

    /// <summary>Start or stop of a stream of sound; a stop with isWaitForResult asks for the
    /// words still open, a stop without it drops them.</summary>
    public sealed class MessageStream
    {
        public bool isStart;
        public int streamId;
        public bool isMike;
        public bool isWaitForResult;

        public MessageStream(bool isStart, int streamId, bool isMike, bool isWaitForResult)
        {
            this.isStart = isStart;
            this.streamId = streamId;
            this.isMike = isMike;
            this.isWaitForResult = isWaitForResult;
        }

        public override string ToString()
        {
            return string.Format("MessageStream {0} #{1}", isStart ? "start" : "stop", streamId);
        }
    }

    /// <summary>Words of a stream: interim (isFinal false, may still change) or final.</summary>
    public sealed class MessageText
    {
        public int streamId;
        public bool isFinal;
        public AsrSdkWord[] words;

        public override string ToString()
        {
            return string.Format("MessageText #{0} final={1} words={2}", streamId, isFinal, words.Length);
        }
    }

    /// <summary>The answer to a state request: how full the server's input queue is.</summary>
    public sealed class MessageState
    {
        public int seq;
        public int queueSizePercents;

        public override string ToString()
        {
            return string.Format("MessageState seq={0} queue={1}%", seq, queueSizePercents);
        }
    }

    public sealed class MessageForUser
    {
        public string text;
    }

    public sealed class MessagePing
    {
    }

    public sealed class MessageMikeLevel
    {
    }
}
