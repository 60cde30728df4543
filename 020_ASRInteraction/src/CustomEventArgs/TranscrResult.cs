/*
 * Holds one recognized word or a block marker, and parses it from the transcriber's text lines.
 * Parse splits a line on '<' into type, position, length, text and score. A "Result" or "Final"
 * line with five fields becomes ResultText or ResultTextFinal. The same types with any other field
 * count become a BlockSeparator with default values.
 */
using System;

namespace ASRInteraction.CustomEventArgs
{
    public class TranscrResult : EventArgs, ITranscriberResult
    {
        private const string RESULT = "Result";
        private const string FINAL = "Final";

        public TranscrResult(ResultType type)
        {
            Text = "";
            Position = 0;
            Length = 0;
            // -1 stands for no score, as on block separators.
            ProbabilityNorm = -1;
            EndSentence = false;
            RecognizerResultType = type;
        }

        /// <summary>
        /// Maps the leading token to a result type and throws on any other token. Parse only calls
        /// it with the two known ones.
        /// </summary>
        private TranscrResult(string type)
            : this(ResultType.ResultTextFinal)
        {
            switch (type)
            {
                case RESULT:
                    RecognizerResultType = ResultType.ResultText;
                    break;
                case FINAL:
                    RecognizerResultType = ResultType.ResultTextFinal;
                    break;
                default:
                    throw new Exception(string.Format("This result type is not supported {0}", type));
            }
        }

        internal void ResetResultType(ResultType type)
        {
            RecognizerResultType = type;
        }

        public static TranscrResult Parse(string s)
        {
            // For example, "Final<1200<300<hello.<0.87" gives Position 1200, Length 300, Text
            // "hello.", ProbabilityNorm 0.87 and EndSentence true.
            string[] words = s.Split('<');
            if (words[0].Equals(RESULT) || words[0].Equals(FINAL))
            {
                if (words.Length != 5)
                {
                    return new TranscrResult(ResultType.BlockSeparator);
                }
                var transcriberResult = new TranscrResult(words[0])
                {
                    Position = uint.Parse(words[1]),
                    Length = uint.Parse(words[2]),
                    Text = words[3],
                    ProbabilityNorm = Double.Parse(words[4]),
                    EndSentence = words[3].EndsWith(".")
                };

                return transcriberResult;
            }
            // Lines of any other type return null rather than throwing.
            return null;
        }

        #region ITranscriberResult Members

        public string Text { get; set; }

        public double Position { get; set; }

        public uint Length { get; set; }

        public double ProbabilityNorm { get; set; }

        public bool EndSentence { get; set; }

        public ResultType RecognizerResultType { get; private set; }

        #endregion

        public override string ToString()
        {
            return string.Format("'{0}'\t{1}\t{2}\t{3}\t'{4}'\t'{5}'", Text, Position.ToString("0.###"), Length,
                                 ProbabilityNorm, ResultType, EndSentence);
        }

        #region ITranscriberResult Members

        public int Begin
        {
            get { return (int)Position; }
        }

        public int End
        {
            // Position plus Length, truncated to an int. For example, 1200.6 + 300 gives 1500.
            get { return (int)(Position + Length); }
        }

        public ResultType ResultType
        {
            get { return RecognizerResultType; }
        }

        #endregion
    }
}
