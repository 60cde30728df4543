using System;
using System.Xml.Serialization;
using log4net;
using LogLib;

namespace ASRInteraction
{
    /// <summary>
    /// Тема ASR
    /// </summary>
    [Serializable]
    public class ThemeSelection
    {
        /// <summary>
        /// Частота дискретизации
        /// </summary>
        [XmlAttribute] public int SampleRate { get; set; }

        /// <summary>
        /// Имя темы
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Выбрана ли тема для ее распознавания
        /// </summary>
        [XmlAttribute] public bool IsSelected { get; set; }
    }

    /// <summary>
    /// Класс используется для определения необходимого профиля для выбранного файла и темы
    /// </summary>
    [Serializable]
    public class ThemeProfileBinding : ThemeSelection
    {
        /// <summary>
        /// Путь к теме
        /// </summary>
        [XmlAttribute] public string ThemePath { get; set; }

        /// <summary>
        /// Путь к профилю
        /// </summary>
        [XmlAttribute] public string ProfilePath { get; set; }

        /// <summary>
        /// Throws if either ThemePath or ProfilePath is null. The non-short-circuit &amp; evaluates
        /// both comparisons.
        /// </summary>
        public bool Equals(ThemeProfileBinding other)
        {
            return ThemePath.Equals(other.ThemePath,StringComparison.OrdinalIgnoreCase) &
                   ProfilePath.Equals(other.ProfilePath,StringComparison.OrdinalIgnoreCase);
        }
    }
}
