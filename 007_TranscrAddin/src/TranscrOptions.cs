/*
 * Holds the add-in's user options and keeps them in three places. XmlSerializer writes the public
 * read/write members to an options file in the user's application-data folder. Hot keys go to a
 * separate file through HotKeysOptions, and the recognition server and proxy URLs come from the
 * application settings. ReadOptions loads the XML or falls back to defaults, then loads the hot
 * keys and copies in the URLs. SaveOptions writes the XML, then the hot keys, then saves the
 * application settings. Several setters raise PropertyChanged so that bound views pick up changes.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections.Specialized;
using HotKeysControl;
using Microsoft.Win32;
using TranscrAddin.Logic;

namespace TranscrAddin
{
    /// <summary>
    /// XmlIgnore keeps HotKeys, BookmarksAverageLatency and SpeakerNames out of the options file;
    /// HotKeys is stored in its own file instead.
    /// </summary>
    [ComVisible(false)]
    [XmlRoot("TranscriberOptions")]
    public class TranscrOptions : ITranscrOptions, INotifyPropertyChanged
    {
        #region Const
        [XmlIgnore]
        public const string SPEAKERNAME_PROP_PREFIX = "SpeakerName";
        /// <summary>
        /// BookmarksAverageLatency raises PropertyChanged with this name, so listeners can compare
        /// against the constant instead of a literal.
        /// </summary>
        [XmlIgnore]
        public const string LATENCY_PROP_NAME = "BookmarksAverageLatency";

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Both config paths are relative to ApplicationData and share one Config folder; SaveToXml
        /// creates that folder on save.
        /// </summary>
        [XmlIgnore]
        private const string XML_FILE_PATH = @"Northwind Audio\TranscriberVoice\Config\TranscriberOptions.config";
        [XmlIgnore]
        private const string HOTKEYS_FILE_PATH = @"Northwind Audio\TranscriberVoice\Config\HotkeysOptions.config";
        [XmlIgnore]
        private const string HOTKEYS_FILE_NAME = "HotkeysOptions.config";

        /// <summary>
        /// ReadHotkeysSettings reads this HKLM value to find the install folder that holds the
        /// default hot-key file.
        /// </summary>
        [XmlIgnore]
        private const string REGISTRY_TRANSCRIBER_PATH = @"Software\Northwind Audio\TranscriberVoice";
        [XmlIgnore]
        private const string REGISTRY_TRANSCRIBER_NAME = "INSTALLDIR"; 

        #endregion

        #region Fields
        [XmlIgnore]
        public StringCollection SpeakerNames = new StringCollection();
        [XmlIgnore]
        private const string XML_FILE_NAME = "TranscriberOptions.config";

        /// <summary>
        /// These defaults survive deserialization when the file lacks an element, because
        /// XmlSerializer sets only the members it finds.
        /// </summary>
        private int m_bookmarksAverageLatency = 1;
        private double m_rewindOnPause = 0.5;
        private bool m_playerWindowInside = true;
        private int m_toolBarButtonsDisplayStyle = 1;
        
        private PedalSettings _pedalSettings = new PedalSettings();
        private MicRecSettings _micRecSettings = new MicRecSettings();

        #region HotKeys
        private HotKeys m_hotKeys = new HotKeys();

        /// <summary>
        /// m_hotKeys is replaced by ReadHotkeysSettings and written by SaveHotkeysSettings, not by
        /// the XML options file.
        /// </summary>
        [XmlIgnore]
        public HotKeys HotKeys
        {
            get
            {
                return m_hotKeys;
            }
            set
            {
                m_hotKeys = value;
                OnPropertyChanged("HotKeys");
            }
        }
        #endregion
        #endregion

        #region Properties
        [XmlIgnore]
        public int BookmarksAverageLatency
        {
            get
            {
                return m_bookmarksAverageLatency;
            }
            set
            {
                m_bookmarksAverageLatency = value;
                OnPropertyChanged(LATENCY_PROP_NAME);
            }
        }

        /// <summary>
        /// Auto-property with default 0; its setter raises no change notification.
        /// </summary>
        public int RingLength { get; set; }

        public double RewindOnPause
        {
            get
            {
                return m_rewindOnPause;
            }
            set
            {
                m_rewindOnPause = value;
                OnPropertyChanged("RewindOnPause");
            }
        }

        public bool PlayerWindowInside
        {
            get
            {
                return m_playerWindowInside;
            }
            set
            {
                m_playerWindowInside = value;
                OnPropertyChanged("PlayerWindowInside");
            }
        }

        private bool m_AlwaysDisplayMenuAndToolbar;
        public bool AlwaysDisplayMenuAndToolbar
        {
            get
            {
                return m_AlwaysDisplayMenuAndToolbar;
            }
            set
            {
                m_AlwaysDisplayMenuAndToolbar = value;
            }
        }

        public int ToolBarButtonsDisplayStyle
        {
            get
            {
                return m_toolBarButtonsDisplayStyle;
            }
            set
            {
                m_toolBarButtonsDisplayStyle = value;
                OnPropertyChanged("ToolBarButtonsDisplayStyle");
            }
        }

        /// <summary>
        /// PedalOptions and MicRecOptions swap whole settings objects and raise no PropertyChanged.
        /// </summary>
        public PedalSettings PedalOptions
        {
            get { return _pedalSettings; }
            set { _pedalSettings = value; }
        }

        public MicRecSettings MicRecOptions
        {
            get { return _micRecSettings; }
            set { _micRecSettings = value; }
        }    
        #endregion
       
        #region Load/Save
        /// <summary>
        /// A missing or unreadable options file yields new TranscrOptions(). Hot keys are read
        /// afterwards because deserialization leaves the field-initialized HotKeys in place.
        /// </summary>
        internal static void ReadOptions(out TranscrOptions transcrOptions)
        {
            transcrOptions = ReadFromXml();
            if (transcrOptions == null)
            {
                //Устанавливаем значения по умолчанию
                transcrOptions = new TranscrOptions();
            }

            //Читаем настройки горячих клавиш
            transcrOptions.ReadHotkeysSettings();

            // The URLs are overwritten from application settings on every load;
            // RecognitionConnectionSettings is get-only, so XmlSerializer does not store it in the
            // options file.
            transcrOptions.RecognitionConnectionSettings.ServerUrl = TranscrAddin.Properties.Settings.Default.VNWebUrl;
            transcrOptions.RecognitionConnectionSettings.ProxyUrl = TranscrAddin.Properties.Settings.Default.Proxy;
        }

        public void SaveOptions()
        {
            //Сохраняем в XML
            SaveToXml();
            
            // Runs after SaveToXml, which creates the shared Config folder that
            // HotKeysOptions.Serialize writes into.
            SaveHotkeysSettings();
            
            Properties.Settings.Default.Save();
        }

        private void SaveHotkeysSettings()
        {
            string configFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                HOTKEYS_FILE_PATH);
            HotKeysOptions.Serialize(configFileName, m_hotKeys);
        }

        /// <summary>
        /// Returns null when the file does not exist yet, or when opening or deserializing it
        /// throws; the exception is logged and not rethrown.
        /// </summary>
        private static TranscrOptions ReadFromXml()
        {
            try
            {
                string configFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                     XML_FILE_PATH);
                TranscriberLogic.Logger.Debug("TranscrOptions.ReadFromXml() configFileName=" + configFileName);
                //Если файл конфигурации ещё не создан, то его нельзя десериализовать
                if (File.Exists(configFileName))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(TranscrOptions));
                    System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(configFileName);
                    // A null XmlResolver stops the reader from fetching external DTDs or entities
                    // referenced in the file.
                    reader.XmlResolver = null;
                    TranscrOptions transcrOptions = (TranscrOptions)serializer.Deserialize(reader);
                    reader.Close();
                    return transcrOptions;
                }
                
            }
            catch (Exception e)
            {
                TranscriberLogic.Error("ReadFromXml",e);
            }
            return null;
        }

        private void SaveToXml()
        {
            try
            {
                string configFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                     XML_FILE_PATH);
                TranscriberLogic.Logger.Debug("TranscrOptions.SaveToXml() configFileName=" + configFileName);

                // On the first save the Config folder does not exist yet, and StreamWriter would
                // fail without it.
                if (!Directory.Exists(Path.GetDirectoryName(configFileName)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(configFileName));
                }

                XmlSerializer serializer = new XmlSerializer(typeof(TranscrOptions));
                // StreamWriter truncates an existing file, so each save fully replaces the
                // previous options.
                using (TextWriter writer = new StreamWriter(configFileName))
                {
                    serializer.Serialize(writer, this);
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so SaveOptions still goes on to save the hot
                // keys and application settings.
                TranscriberLogic.Error("SaveToXml error", e);
            }
        }

        /// <summary>
        /// Makes sure a per-user hot-key file exists by seeding it from a default copy, then
        /// deserializes it. The default comes from the install folder named in the registry, or
        /// from the executable's folder when that value is absent or empty. Registry and copy
        /// errors are only logged, so deserialization is attempted even if seeding failed.
        /// </summary>
        public void ReadHotkeysSettings()
        {
            string configFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                 HOTKEYS_FILE_PATH);
            if (!File.Exists(configFileName))
            {
                if (!Directory.Exists(Path.GetDirectoryName(configFileName)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(configFileName));
                }
                string customDir = string.Empty;
                try
                {
                    // OpenSubKey returns null when the key is missing; customDir then stays empty
                    // and the executable folder is used.
                    using (RegistryKey transcriberRootKey = Registry.LocalMachine.OpenSubKey(REGISTRY_TRANSCRIBER_PATH))
                    {
                        if (transcriberRootKey != null)
                        {
                            customDir = (string) transcriberRootKey.GetValue(REGISTRY_TRANSCRIBER_NAME);
                        }
                    }
                    if (string.IsNullOrEmpty(customDir))
                    {
                        customDir = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
                    }
                }
                catch (Exception ex)
                {
                    TranscriberLogic.Logger.Debug("TranscrOptions.ReadHotkeysSettings Registry ", ex);
                }
                {
                    // If the registry read threw before the fallback, customDir is still empty and
                    // hotkeyFile is the bare file name, resolved against the current directory.
                    string hotkeyFile = System.IO.Path.Combine(customDir, HOTKEYS_FILE_NAME);
                    try
                    {
                        if (File.Exists(hotkeyFile))
                        {
                            // Reached only when the per-user file was missing; the overwrite flag
                            // is true.
                            File.Copy(hotkeyFile, configFileName, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        TranscriberLogic.Logger.Debug("TranscrOptions.ReadHotkeysSettings File.Copy", ex);
                    }
                }
            }
            // Assigns the field directly, so no HotKeys PropertyChanged is raised.
            m_hotKeys = HotKeysOptions.Deserialize(configFileName);
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the handler into a local keeps it from becoming null between the check and
            // the call if a listener unsubscribes on another thread.
            PropertyChangedEventHandler h = PropertyChanged;
            if (h != null)
                h(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// The instance is never replaced; ReadOptions writes into its properties after loading.
        /// </summary>
        private VNWebConnectionSettings _recognitionConnectionSettings = new VNWebConnectionSettings();
        public VNWebConnectionSettings RecognitionConnectionSettings
        {
            get { return _recognitionConnectionSettings; }
        }
    }
}
