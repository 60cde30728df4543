namespace ASRInteraction
{
    /// <summary>
    /// Сведения об аудиофайле
    /// </summary>
    public class FileInfo
    {
        /// <summary>
        /// Путь к файлу
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Частота дискретизации
        /// </summary>
        public int Rate { get; set; }

        /// <summary>
        /// Количество каналов
        /// </summary>
        public int ChannelsCount { get; set; }

        /// <summary>
        /// Длина файла
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// Определяет тип файла по количеству каналов
        /// </summary>
        public FileType GetFileType()
        {
            // Only 1 and 2 are recognized; any other count, including 0, gives Unknown.
            switch (ChannelsCount)
            {
                case 1:
                    return FileType.Mono;
                case 2:
                    return FileType.Stereo;
                default:
                    return FileType.Unknown;
            }
        }

        /// <summary>
        /// Тип файла
        /// </summary>
        public enum FileType
        {
            /// <summary>
            /// The numeric values equal the channel counts.
            /// </summary>
            Unknown = 0,
            Mono = 1,
            Stereo = 2
        }
    }
}
