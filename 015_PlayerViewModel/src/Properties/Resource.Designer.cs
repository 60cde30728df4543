namespace PlayerViewModel.Properties {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически при помощи StronglyTypedResourceBuilder
    // класса с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PlayerViewModel.Properties.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметры аудиопотока.
        /// </summary>
        public static string AudioProperties {
            get {
                return ResourceManager.GetString("AudioProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на битов.
        /// </summary>
        public static string Bits {
            get {
                return ResourceManager.GetString("Bits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на каналов.
        /// </summary>
        public static string Channels {
            get {
                return ResourceManager.GetString("Channels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую */FFMpeg{
        ///Exception internal - декодер для аудиопотока не найден.
        ///*/.
        /// </summary>
        public static string FFMpegCauseDecoderNOF {
            get {
                return ResourceManager.GetString("FFMpegCauseDecoderNOF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую */FFMpeg{
        ///Exception internal - не найден парсер формата.
        ///*/.
        /// </summary>
        public static string FFMpegCauseDemuxerNOF {
            get {
                return ResourceManager.GetString("FFMpegCauseDemuxerNOF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую */FFMpeg{
        ///Exception internal - конец потока.
        ///*/.
        /// </summary>
        public static string FFMpegCauseEOF {
            get {
                return ResourceManager.GetString("FFMpegCauseEOF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую */FFMpeg{
        ///Exception internal - ошибка в формате данных.
        ///*/.
        /// </summary>
        public static string FFMpegCauseInvalidData {
            get {
                return ResourceManager.GetString("FFMpegCauseInvalidData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую */FFMpeg{
        ///Exception internal - неизвестный протокол.
        ///*/.
        /// </summary>
        public static string FFMpegCauseProtoNOF {
            get {
                return ResourceManager.GetString("FFMpegCauseProtoNOF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую */FFMpeg{
        ///Exception external{0}
        ///*/.
        /// </summary>
        public static string FFMpegExternalError {
            get {
                return ResourceManager.GetString("FFMpegExternalError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую */FFMpeg{
        ///Exception open stream ,exitcode: {0},message :{1} */.
        /// </summary>
        public static string FFMpegInitCauseEOF {
            get {
                return ResourceManager.GetString("FFMpegInitCauseEOF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую */FFMpeg{
        ///Exception unknown.
        ///*/.
        /// </summary>
        public static string FFMpegUnknownError {
            get {
                return ResourceManager.GetString("FFMpegUnknownError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на КГц.
        /// </summary>
        public static string KHz {
            get {
                return ResourceManager.GetString("KHz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на моно.
        /// </summary>
        public static string Mono {
            get {
                return ResourceManager.GetString("Mono", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на файл не указан.
        /// </summary>
        public static string NoFile {
            get {
                return ResourceManager.GetString("NoFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Путь.
        /// </summary>
        public static string Path {
            get {
                return ResourceManager.GetString("Path", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на применение аудиофильтра.
        /// </summary>
        public static string PlayerAudioErrorApplyFilter {
            get {
                return ResourceManager.GetString("PlayerAudioErrorApplyFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на инициализация аппаратуры аудиовыхода.
        /// </summary>
        public static string PlayerAudioErrorInit {
            get {
                return ResourceManager.GetString("PlayerAudioErrorInit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбранное устройство выключенно.
        /// </summary>
        public static string PlayerDeviceOff {
            get {
                return ResourceManager.GetString("PlayerDeviceOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при работе плейера: .
        /// </summary>
        public static string PlayerError {
            get {
                return ResourceManager.GetString("PlayerError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на изменение позиции.
        /// </summary>
        public static string PlayerErrorChangePosition {
            get {
                return ResourceManager.GetString("PlayerErrorChangePosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на открытие файла.
        /// </summary>
        public static string PlayerErrorOpen {
            get {
                return ResourceManager.GetString("PlayerErrorOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на воспроизведение.
        /// </summary>
        public static string PlayerErrorPlay {
            get {
                return ResourceManager.GetString("PlayerErrorPlay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Загрузка, пожалуйста подождите....
        /// </summary>
        public static string PlayerNoDevices {
            get {
                return ResourceManager.GetString("PlayerNoDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на инициализация видеоустройства.
        /// </summary>
        public static string PlayerVideoErrorInit {
            get {
                return ResourceManager.GetString("PlayerVideoErrorInit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на стерео.
        /// </summary>
        public static string Stereo {
            get {
                return ResourceManager.GetString("Stereo", resourceCulture);
            }
        }
    }
}
