/*
 * Plain data holder for one recognized fragment: its text, length, index, start, a normalized
 * score and an end flag. None of its setters raise notifications.
 */
namespace VNWAgent.Results
{
    public class AsrResult
    {
        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }
        public int Length
        {
            get { return m_lenght; }
            set { m_lenght = value; }
        }
        public int Index
        {
            get { return m_index; }
            set { m_index = value; }
        }
        public int Start
        {
            get { return m_start; }
            set { m_start = value; }
        }
        public double PNorm
        {
            get { return m_pNorm; }
            set { m_pNorm = value; }
        }
        public bool End
        {
            get { return m_end; }
            set { m_end = value; }
        }

        public AsrResult() { }
        public AsrResult(string _text, int _lenght, int _index, int _start, double _pNorm, bool _end)
        {
            m_text = _text;
            m_lenght = _lenght;
            m_index = _index; 
            m_start = _start; 
            m_pNorm = _pNorm; 
            m_end = _end; 
        }

        string m_text = string.Empty;
        /// <summary>
        /// With the parameterless constructor, Length and Index start at -1 and Text is empty,
        /// while Start and PNorm start at 0 and End is false.
        /// </summary>
        int m_lenght = -1;
        int m_index = -1;
        int m_start;
        double m_pNorm;
        bool m_end;
    }
}
