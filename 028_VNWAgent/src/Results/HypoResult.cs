/*
 * Groups one recognition hypothesis: a probability, its list of fragment results and whether it is
 * final.
 */
using System;
using System.Collections.Generic;

namespace VNWAgent.Results
{
    public class HypoResult
    {
        public double Probability
        {
            get { return m_probability; }
            set { m_probability = value; }
        }
        public List<AsrResult> ASRResults
        {
            get { return m_asrResult; }
            set { m_asrResult = value; }
        }
        public Boolean IsEnd
        {
            get { return m_isEnd; }
            set { m_isEnd = value; }
        }

        public HypoResult() { }
        public HypoResult(double _probability, bool _isEnd) { m_isEnd = _isEnd; m_probability = _probability; }
        public HypoResult(double _probability) { m_probability = _probability; }
        public HypoResult(bool _isEnd) { m_isEnd = _isEnd; }

        double m_probability;
        /// <summary>
        /// No constructor creates this list, so it stays null until assigned and must be set before
        /// fragments are added.
        /// </summary>
        private List<AsrResult> m_asrResult;
        bool m_isEnd;
    }
}
