using System;

namespace OscillogramBuilder.OscilloBox
{
    /// <summary>
    /// Аргументы события операции с текстовым именем
    /// </summary>
    public class TextLabelOperationEventArgs : EventArgs
    {
        // Текстовое имя
        TextLabel m_label;
        // Операция
        TextLabel.Operation m_operation;

        /// <summary>
        /// Текстовое имя
        /// </summary>
        public TextLabel Label
        {
            get { return m_label; }
        }

        /// <summary>
        /// Операция
        /// </summary>
        public TextLabel.Operation Operation
        {
            get { return m_operation; }
        }

        /// <summary>
        /// Источник события
        /// </summary>
        public string Source
        {
            get { return m_source; }
        }

        /// <summary>
        /// Starts empty, but the constructor always replaces it with the passed source, which may
        /// be null.
        /// </summary>
        string m_source = string.Empty;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="_label">Текстовое имя</param>
        /// <param name="_operation">Операция</param>
        public TextLabelOperationEventArgs(string _source, TextLabel _label, TextLabel.Operation _operation)
        {
            // Only the label is required. The source is stored unchecked.
            if (_label == null)
                throw new ArgumentNullException("_label");

            m_source = _source;
            m_label = _label;
            m_operation = _operation;
        }
    }

    /// <summary>
    /// Базовый простой пикет.
    /// </summary>
    [Serializable]
    public abstract class SimplePicket
    {
        // Время начала
        long m_msBegin = 0;

        // Время пикета.
        long m_msTime = 0;

        /// <summary>
        /// Время начала
        /// </summary>
        public long BeginMs
        {
            // Start of the picket in milliseconds. No ordering against Time is enforced, so Time
            // may be earlier.
            get { return m_msBegin; }
            set { m_msBegin = value; }
        }

        /// <summary>
        /// Время конца
        /// </summary>
        public long Time
        {
            // The end time, as filled by the msEnd constructor argument.
            get { return m_msTime; }
            set { m_msTime = value; }
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="msBegin">Время начала.</param>
        /// <param name="msEnd">Время конца.</param>
        public SimplePicket(long msBegin, long msEnd)
        {
            // The second argument becomes Time. There is no separate end field.
            m_msBegin = msBegin;
            m_msTime = msEnd;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public SimplePicket()
        {
        }

        /// <summary>
        /// Получение текстового значения.
        /// </summary>
        /// <returns>Текстовое значение.</returns>
        public override string ToString()
        {
            // Text form is the two times in brackets, for example "[100;250]".
            return String.Format(
                "[{0};{1}]",
                m_msBegin,
                m_msTime);
        }
    }

    /// <summary>
    /// Пикет с одним значением
    /// </summary>
    /// <typeparam name="T">Тип значения</typeparam>
    [Serializable]
    public class ValuePicket<T> : SimplePicket
    {
        // Значение
        private T m_value;
        /// <summary>
        /// Значение
        /// </summary>
        public T Value
        {
            // Default of T until assigned, for example null for reference types.
            get { return m_value; }
            set { m_value = value; }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="_value">Значение</param>
        public ValuePicket(T _value, long msBegin, long time):
            base(msBegin, time)
        {
            m_value = _value;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public ValuePicket() : base()
        {
        }

        /// <summary>
        /// Получение текстового значения.
        /// </summary>
        /// <returns>Текстовое значение.</returns>
        public override string ToString()
        {
            // Appends the value after the times, for example "[100;250] 3.5". A null value prints
            // as nothing after the space.
            return String.Format(
                "{0} {1}",
                base.ToString(),
                m_value);
        }
    }

    /// <summary>
    /// Пикет с двумя значениями
    /// </summary>
    /// <typeparam name="T">Тип значения</typeparam>
    [Serializable]
    public class MultiValuePicket<T, T2> : ValuePicket<T>
    {
        // Второе значение
        private T2 m_value2;
        /// <summary>
        /// Значение
        /// </summary>
        public T2 Value2
        {
            // Not part of ToString. The text form shows only the times and the first value.
            get { return m_value2; }
            set { m_value2 = value; }
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public MultiValuePicket() : base()
        {
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="_value">Значение</param>
        public MultiValuePicket(T _value, T2 _value2, long msBegin, long time) :
            base(_value, msBegin, time)
        {
            // The first value and both times are set by the base constructors before this runs.
            m_value2 = _value2;
        }
    }
}
