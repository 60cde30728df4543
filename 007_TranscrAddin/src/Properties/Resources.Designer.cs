namespace TranscrAddin.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически с помощью StronglyTypedResourceBuilder
    // путем использования такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл ResX и перезапустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, использованного этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TranscrAddin.Properties.Resources", typeof(Resources).Assembly);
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
        
        public static string AsrThemeNotFound {
            get {
                return ResourceManager.GetString("AsrThemeNotFound", resourceCulture);
            }
        }
        
        public static string BitRate {
            get {
                return ResourceManager.GetString("BitRate", resourceCulture);
            }
        }
        
        public static string BitsPerSample {
            get {
                return ResourceManager.GetString("BitsPerSample", resourceCulture);
            }
        }
        
        public static string Button_Cancel {
            get {
                return ResourceManager.GetString("Button_Cancel", resourceCulture);
            }
        }
        
        public static string CannotConnectToServer {
            get {
                return ResourceManager.GetString("CannotConnectToServer", resourceCulture);
            }
        }
        
        public static string CannotInitPlayer {
            get {
                return ResourceManager.GetString("CannotInitPlayer", resourceCulture);
            }
        }
        
        public static string ChooseTheme {
            get {
                return ResourceManager.GetString("ChooseTheme", resourceCulture);
            }
        }
        
        public static string ChooseThemeTT {
            get {
                return ResourceManager.GetString("ChooseThemeTT", resourceCulture);
            }
        }
        
        public static string ConnectError {
            get {
                return ResourceManager.GetString("ConnectError", resourceCulture);
            }
        }
        
        public static string DirectoryDoesntExist {
            get {
                return ResourceManager.GetString("DirectoryDoesntExist", resourceCulture);
            }
        }
        
        public static string DocCloseError {
            get {
                return ResourceManager.GetString("DocCloseError", resourceCulture);
            }
        }
        
        public static string DocClosingFromSmartLogger {
            get {
                return ResourceManager.GetString("DocClosingFromSmartLogger", resourceCulture);
            }
        }
        
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        public static string FailedPlayerInit {
            get {
                return ResourceManager.GetString("FailedPlayerInit", resourceCulture);
            }
        }
        
        public static string FileDialogFilter {
            get {
                return ResourceManager.GetString("FileDialogFilter", resourceCulture);
            }
        }
        
        public static string FileDialogRecorderFilter {
            get {
                return ResourceManager.GetString("FileDialogRecorderFilter", resourceCulture);
            }
        }
        
        public static string FileOpenedError {
            get {
                return ResourceManager.GetString("FileOpenedError", resourceCulture);
            }
        }
        
        public static string FileOpenedInPlayerInsteadOfOriginal {
            get {
                return ResourceManager.GetString("FileOpenedInPlayerInsteadOfOriginal", resourceCulture);
            }
        }
        
        public static string FileOpenedInPlayerInsteadOfOriginalNoBookmarks {
            get {
                return ResourceManager.GetString("FileOpenedInPlayerInsteadOfOriginalNoBookmarks", resourceCulture);
            }
        }
        
        public static string FilesSameError {
            get {
                return ResourceManager.GetString("FilesSameError", resourceCulture);
            }
        }
        
        public static string FirstChannelStep_Progress {
            get {
                return ResourceManager.GetString("FirstChannelStep_Progress", resourceCulture);
            }
        }
        
        public static string HidePlayer {
            get {
                return ResourceManager.GetString("HidePlayer", resourceCulture);
            }
        }
        
        public static string InitTranscriberError {
            get {
                return ResourceManager.GetString("InitTranscriberError", resourceCulture);
            }
        }
        
        public static string IsSubstitutingSoundFileError {
            get {
                return ResourceManager.GetString("IsSubstitutingSoundFileError", resourceCulture);
            }
        }
        
        public static string Kbps {
            get {
                return ResourceManager.GetString("Kbps", resourceCulture);
            }
        }
        
        public static string NoAsrThemesFound {
            get {
                return ResourceManager.GetString("NoAsrThemesFound", resourceCulture);
            }
        }
        
        public static string NoAudioDevicesAvailable {
            get {
                return ResourceManager.GetString("NoAudioDevicesAvailable", resourceCulture);
            }
        }
        
        public static string NoComPortsAvailable {
            get {
                return ResourceManager.GetString("NoComPortsAvailable", resourceCulture);
            }
        }
        
        public static string NoDocumentOpened {
            get {
                return ResourceManager.GetString("NoDocumentOpened", resourceCulture);
            }
        }
        
        public static string NoHaspFound {
            get {
                return ResourceManager.GetString("NoHaspFound", resourceCulture);
            }
        }
        
        public static string NonCorrespondingSoundFileOpened {
            get {
                return ResourceManager.GetString("NonCorrespondingSoundFileOpened", resourceCulture);
            }
        }
        
        public static string NonCorrespondingSoundFileOpenedTT {
            get {
                return ResourceManager.GetString("NonCorrespondingSoundFileOpenedTT", resourceCulture);
            }
        }
        
        public static string NonCorrespondingSoundFileOpeningAsk {
            get {
                return ResourceManager.GetString("NonCorrespondingSoundFileOpeningAsk", resourceCulture);
            }
        }
        
        public static string NotTranscriberDoc {
            get {
                return ResourceManager.GetString("NotTranscriberDoc", resourceCulture);
            }
        }
        
        public static string NotVaildWavFile {
            get {
                return ResourceManager.GetString("NotVaildWavFile", resourceCulture);
            }
        }
        
        public static string OnConnectionError {
            get {
                return ResourceManager.GetString("OnConnectionError", resourceCulture);
            }
        }
        
        public static string OpeningAlreadyOpenDocument {
            get {
                return ResourceManager.GetString("OpeningAlreadyOpenDocument", resourceCulture);
            }
        }
        
        public static string PedalOperationGoBack {
            get {
                return ResourceManager.GetString("PedalOperationGoBack", resourceCulture);
            }
        }
        
        public static string PedalOperationGoForward {
            get {
                return ResourceManager.GetString("PedalOperationGoForward", resourceCulture);
            }
        }
        
        public static string PedalOperationPlayback {
            get {
                return ResourceManager.GetString("PedalOperationPlayback", resourceCulture);
            }
        }
        
        public static string PedalOperationRollback {
            get {
                return ResourceManager.GetString("PedalOperationRollback", resourceCulture);
            }
        }
        
        public static string PedalOperationStepBack {
            get {
                return ResourceManager.GetString("PedalOperationStepBack", resourceCulture);
            }
        }
        
        public static string PedalOperationToggleAGC {
            get {
                return ResourceManager.GetString("PedalOperationToggleAGC", resourceCulture);
            }
        }
        
        public static string PedalOperationToggleDenoiser {
            get {
                return ResourceManager.GetString("PedalOperationToggleDenoiser", resourceCulture);
            }
        }
        
        public static string PedalOperationToggleRing {
            get {
                return ResourceManager.GetString("PedalOperationToggleRing", resourceCulture);
            }
        }
        
        public static string PlayerInitError {
            get {
                return ResourceManager.GetString("PlayerInitError", resourceCulture);
            }
        }
        
        public static string PlayerOpenFileError {
            get {
                return ResourceManager.GetString("PlayerOpenFileError", resourceCulture);
            }
        }
        
        public static string PlayerStateOnOpenFileError {
            get {
                return ResourceManager.GetString("PlayerStateOnOpenFileError", resourceCulture);
            }
        }
        
        public static string PlayerStateOnOpenFileNoFile {
            get {
                return ResourceManager.GetString("PlayerStateOnOpenFileNoFile", resourceCulture);
            }
        }
        
        public static string PlayerToolBar {
            get {
                return ResourceManager.GetString("PlayerToolBar", resourceCulture);
            }
        }
        
        public static string PlayingPosTThours {
            get {
                return ResourceManager.GetString("PlayingPosTThours", resourceCulture);
            }
        }
        
        public static string PlayingPosTTminutes {
            get {
                return ResourceManager.GetString("PlayingPosTTminutes", resourceCulture);
            }
        }
        
        public static string PlayingPosTTseconds {
            get {
                return ResourceManager.GetString("PlayingPosTTseconds", resourceCulture);
            }
        }
        
        public static string QuestionAttach {
            get {
                return ResourceManager.GetString("QuestionAttach", resourceCulture);
            }
        }
        
        public static string QuestionDetach {
            get {
                return ResourceManager.GetString("QuestionDetach", resourceCulture);
            }
        }
        
        public static string QuestionSaveChanges {
            get {
                return ResourceManager.GetString("QuestionSaveChanges", resourceCulture);
            }
        }
        
        public static string RecognitionCouldNotBeStartedWithoutAsrTheme {
            get {
                return ResourceManager.GetString("RecognitionCouldNotBeStartedWithoutAsrTheme", resourceCulture);
            }
        }
        
        public static string RecognitionFailed {
            get {
                return ResourceManager.GetString("RecognitionFailed", resourceCulture);
            }
        }
        
        public static string RecognitionProgress {
            get {
                return ResourceManager.GetString("RecognitionProgress", resourceCulture);
            }
        }
        
        public static string RecognitionToolBar {
            get {
                return ResourceManager.GetString("RecognitionToolBar", resourceCulture);
            }
        }
        
        public static string RecognitionWillBeStopped {
            get {
                return ResourceManager.GetString("RecognitionWillBeStopped", resourceCulture);
            }
        }
        
        public static string Recognize {
            get {
                return ResourceManager.GetString("Recognize", resourceCulture);
            }
        }
        
        public static string RecognizeChooseChannel_Title {
            get {
                return ResourceManager.GetString("RecognizeChooseChannel_Title", resourceCulture);
            }
        }
        
        public static string RecorderReplacingSoundFileAsk {
            get {
                return ResourceManager.GetString("RecorderReplacingSoundFileAsk", resourceCulture);
            }
        }
        
        public static string SaveCurrentSoundFile {
            get {
                return ResourceManager.GetString("SaveCurrentSoundFile", resourceCulture);
            }
        }
        
        public static string SecondChannelStep_Progress {
            get {
                return ResourceManager.GetString("SecondChannelStep_Progress", resourceCulture);
            }
        }
        
        public static string SecondTranscriberCannotLaunch {
            get {
                return ResourceManager.GetString("SecondTranscriberCannotLaunch", resourceCulture);
            }
        }
        
        public static string SelectSoundFileToRecordInto {
            get {
                return ResourceManager.GetString("SelectSoundFileToRecordInto", resourceCulture);
            }
        }
        
        public static string SetRecordingParamsFailed {
            get {
                return ResourceManager.GetString("SetRecordingParamsFailed", resourceCulture);
            }
        }
        
        public static string ShowHideMarks {
            get {
                return ResourceManager.GetString("ShowHideMarks", resourceCulture);
            }
        }
        
        public static string ShowPlayer {
            get {
                return ResourceManager.GetString("ShowPlayer", resourceCulture);
            }
        }
        
        public static string SoundFileNameTT {
            get {
                return ResourceManager.GetString("SoundFileNameTT", resourceCulture);
            }
        }
        
        public static string SoundFileNotOpened {
            get {
                return ResourceManager.GetString("SoundFileNotOpened", resourceCulture);
            }
        }
        
        public static string SoundFileSizeTT {
            get {
                return ResourceManager.GetString("SoundFileSizeTT", resourceCulture);
            }
        }
        
        public static string SoundFileTT {
            get {
                return ResourceManager.GetString("SoundFileTT", resourceCulture);
            }
        }
        
        public static string SoundOpenFailed {
            get {
                return ResourceManager.GetString("SoundOpenFailed", resourceCulture);
            }
        }
        
        public static string Speaker {
            get {
                return ResourceManager.GetString("Speaker", resourceCulture);
            }
        }
        
        public static string SpeakerNameAlreadyExists {
            get {
                return ResourceManager.GetString("SpeakerNameAlreadyExists", resourceCulture);
            }
        }
        
        public static string SpeakersRibbonGroup {
            get {
                return ResourceManager.GetString("SpeakersRibbonGroup", resourceCulture);
            }
        }
        
        public static string StartRecordingFailed {
            get {
                return ResourceManager.GetString("StartRecordingFailed", resourceCulture);
            }
        }
        
        public static string StopRecognition {
            get {
                return ResourceManager.GetString("StopRecognition", resourceCulture);
            }
        }
        
        public static string Transcriber {
            get {
                return ResourceManager.GetString("Transcriber", resourceCulture);
            }
        }
        
        public static string TranscriberIsAlreadyActive {
            get {
                return ResourceManager.GetString("TranscriberIsAlreadyActive", resourceCulture);
            }
        }
        
        public static string TranscriberToolbar {
            get {
                return ResourceManager.GetString("TranscriberToolbar", resourceCulture);
            }
        }
        
        public static string TranscrMenuAbout {
            get {
                return ResourceManager.GetString("TranscrMenuAbout", resourceCulture);
            }
        }
        
        public static string TranscrMenuAboutTT {
            get {
                return ResourceManager.GetString("TranscrMenuAboutTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuAc {
            get {
                return ResourceManager.GetString("TranscrMenuAc", resourceCulture);
            }
        }
        
        public static string TranscrMenuAcTT {
            get {
                return ResourceManager.GetString("TranscrMenuAcTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuAttach {
            get {
                return ResourceManager.GetString("TranscrMenuAttach", resourceCulture);
            }
        }
        
        public static string TranscrMenuAttachTT {
            get {
                return ResourceManager.GetString("TranscrMenuAttachTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuBRwd {
            get {
                return ResourceManager.GetString("TranscrMenuBRwd", resourceCulture);
            }
        }
        
        public static string TranscrMenuBRwdTT {
            get {
                return ResourceManager.GetString("TranscrMenuBRwdTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuCancelRecognize {
            get {
                return ResourceManager.GetString("TranscrMenuCancelRecognize", resourceCulture);
            }
        }
        
        public static string TranscrMenuCancelRecognizeTT {
            get {
                return ResourceManager.GetString("TranscrMenuCancelRecognizeTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuCaption {
            get {
                return ResourceManager.GetString("TranscrMenuCaption", resourceCulture);
            }
        }
        
        public static string TranscrMenuDeac {
            get {
                return ResourceManager.GetString("TranscrMenuDeac", resourceCulture);
            }
        }
        
        public static string TranscrMenuDeacTT {
            get {
                return ResourceManager.GetString("TranscrMenuDeacTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuDetach {
            get {
                return ResourceManager.GetString("TranscrMenuDetach", resourceCulture);
            }
        }
        
        public static string TranscrMenuDetachTT {
            get {
                return ResourceManager.GetString("TranscrMenuDetachTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuFRwd {
            get {
                return ResourceManager.GetString("TranscrMenuFRwd", resourceCulture);
            }
        }
        
        public static string TranscrMenuFRwdTT {
            get {
                return ResourceManager.GetString("TranscrMenuFRwdTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuGoTo {
            get {
                return ResourceManager.GetString("TranscrMenuGoTo", resourceCulture);
            }
        }
        
        public static string TranscrMenuGoToTT {
            get {
                return ResourceManager.GetString("TranscrMenuGoToTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuHelp {
            get {
                return ResourceManager.GetString("TranscrMenuHelp", resourceCulture);
            }
        }
        
        public static string TranscrMenuHelpTT {
            get {
                return ResourceManager.GetString("TranscrMenuHelpTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuLeft {
            get {
                return ResourceManager.GetString("TranscrMenuLeft", resourceCulture);
            }
        }
        
        public static string TranscrMenuLeftTT {
            get {
                return ResourceManager.GetString("TranscrMenuLeftTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuMicPause {
            get {
                return ResourceManager.GetString("TranscrMenuMicPause", resourceCulture);
            }
        }
        
        public static string TranscrMenuMicPauseTT {
            get {
                return ResourceManager.GetString("TranscrMenuMicPauseTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuMicRecord {
            get {
                return ResourceManager.GetString("TranscrMenuMicRecord", resourceCulture);
            }
        }
        
        public static string TranscrMenuMicRecordTT {
            get {
                return ResourceManager.GetString("TranscrMenuMicRecordTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuMicStop {
            get {
                return ResourceManager.GetString("TranscrMenuMicStop", resourceCulture);
            }
        }
        
        public static string TranscrMenuMicStopTT {
            get {
                return ResourceManager.GetString("TranscrMenuMicStopTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuMode {
            get {
                return ResourceManager.GetString("TranscrMenuMode", resourceCulture);
            }
        }
        
        public static string TranscrMenuModeTT {
            get {
                return ResourceManager.GetString("TranscrMenuModeTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuOpen {
            get {
                return ResourceManager.GetString("TranscrMenuOpen", resourceCulture);
            }
        }
        
        public static string TranscrMenuOpenTT {
            get {
                return ResourceManager.GetString("TranscrMenuOpenTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuOptions {
            get {
                return ResourceManager.GetString("TranscrMenuOptions", resourceCulture);
            }
        }
        
        public static string TranscrMenuOptionsTT {
            get {
                return ResourceManager.GetString("TranscrMenuOptionsTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuPause {
            get {
                return ResourceManager.GetString("TranscrMenuPause", resourceCulture);
            }
        }
        
        public static string TranscrMenuPauseTT {
            get {
                return ResourceManager.GetString("TranscrMenuPauseTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuPlay {
            get {
                return ResourceManager.GetString("TranscrMenuPlay", resourceCulture);
            }
        }
        
        public static string TranscrMenuPlayTT {
            get {
                return ResourceManager.GetString("TranscrMenuPlayTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuPlWnd {
            get {
                return ResourceManager.GetString("TranscrMenuPlWnd", resourceCulture);
            }
        }
        
        public static string TranscrMenuPlWndTT {
            get {
                return ResourceManager.GetString("TranscrMenuPlWndTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuRecognize {
            get {
                return ResourceManager.GetString("TranscrMenuRecognize", resourceCulture);
            }
        }
        
        public static string TranscrMenuRecognizeTT {
            get {
                return ResourceManager.GetString("TranscrMenuRecognizeTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuRecordRecognize {
            get {
                return ResourceManager.GetString("TranscrMenuRecordRecognize", resourceCulture);
            }
        }
        
        public static string TranscrMenuRecordRecognizeTT {
            get {
                return ResourceManager.GetString("TranscrMenuRecordRecognizeTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuRespeaking {
            get {
                return ResourceManager.GetString("TranscrMenuRespeaking", resourceCulture);
            }
        }
        
        public static string TranscrMenuRespeakingTT {
            get {
                return ResourceManager.GetString("TranscrMenuRespeakingTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuRight {
            get {
                return ResourceManager.GetString("TranscrMenuRight", resourceCulture);
            }
        }
        
        public static string TranscrMenuRightTT {
            get {
                return ResourceManager.GetString("TranscrMenuRightTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuRing {
            get {
                return ResourceManager.GetString("TranscrMenuRing", resourceCulture);
            }
        }
        
        public static string TranscrMenuRingTT {
            get {
                return ResourceManager.GetString("TranscrMenuRingTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuSound {
            get {
                return ResourceManager.GetString("TranscrMenuSound", resourceCulture);
            }
        }
        
        public static string TranscrMenuSoundTT {
            get {
                return ResourceManager.GetString("TranscrMenuSoundTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuSpeakerReplicaTT {
            get {
                return ResourceManager.GetString("TranscrMenuSpeakerReplicaTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuStop {
            get {
                return ResourceManager.GetString("TranscrMenuStop", resourceCulture);
            }
        }
        
        public static string TranscrMenuStopTT {
            get {
                return ResourceManager.GetString("TranscrMenuStopTT", resourceCulture);
            }
        }
        
        public static string TranscrMenuTT {
            get {
                return ResourceManager.GetString("TranscrMenuTT", resourceCulture);
            }
        }
        
        public static string WrongAudioFormat {
            get {
                return ResourceManager.GetString("WrongAudioFormat", resourceCulture);
            }
        }
        
        public static string ZeroRollbackDurationCorrectedToDefault {
            get {
                return ResourceManager.GetString("ZeroRollbackDurationCorrectedToDefault", resourceCulture);
            }
        }
    }
}
