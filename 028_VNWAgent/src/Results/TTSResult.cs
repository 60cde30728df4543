namespace VNWAgent.Results
{
    /// <summary>
    /// Результат распознавания
    /// </summary>
    public class TTSResult
    {
        /// <summary>
        /// -1 means no duration has been set; the parameterless constructor leaves it at that
        /// value, and the other constructor always overwrites it.
        /// </summary>
        private int m_lenght = -1;
        /// <summary>
        /// Длительность чанка TTS в мс
        /// </summary>
        public int Lenght
        {
            get
            {
                return m_lenght;
            }
            set
            {
                m_lenght = value;
            }
        }

        private bool m_end;
        /// <summary>
        /// Является ли данный чанк последним
        /// </summary>
        public bool End
        {
            get
            {
                return m_end;
            }
            set
            {
                m_end = value;
            }
        }

        public TTSResult()
        { }
        /// <summary>
        /// End defaults to false, so only the chunk explicitly built with true is treated as the
        /// last one.
        /// </summary>
        public TTSResult(int _lenght, bool _end = false)
        {
            m_lenght = _lenght;
            m_end = _end;
        }
    }
}
