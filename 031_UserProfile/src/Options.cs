/*
 * Holds user-editable options for display in a PropertyGrid. Each public property wraps a private
 * field and carries attributes that set its display name, type converter, editor and default
 * value. The copy constructor duplicates the stored fields into a new instance. WavDevsOutput is
 * edited through WavDevsListEditor, converted by WavDevsListTypeConverter, and written to XML
 * under the element name WavDevsOutput.
 */
using PropertyGridUtils;
using System.ComponentModel;
using DisplayNameAttribute = PropertyGridUtils.DisplayNameAttribute;

namespace UserProfile
{
    public class Options
    {
        public Options()
        {
        }

        /// <summary>
        /// Copies all seven backing fields. The int and string values are independent afterwards,
        /// but _WavDevsOutput is a class reference, so the copy and the source share one
        /// WavDevsList, and a selection change made through either shows in both.
        /// </summary>
        public Options(Options c)
        {
            _FaxReaderMode1Args = c._FaxReaderMode1Args;
            _FaxReaderMode2Args = c._FaxReaderMode2Args;
            _FaxReaderPath = c._FaxReaderPath;
            _MaxRecordingsCountThousands = c._MaxRecordingsCountThousands;
            _RecordingListScrollingPriority = c._RecordingListScrollingPriority;
            _WavDevsOutput = c._WavDevsOutput;
            _DaysToStoreAuditLog = c._DaysToStoreAuditLog;
        }

        /// <summary>
        /// There is no initializer, so this starts at 0, which matches the DefaultValue(0) on its
        /// property.
        /// </summary>
        private int _RecordingListScrollingPriority;

        private string _FaxReaderPath = "";

        private string _FaxReaderMode1Args = "-p1";

        private WavDevsList _WavDevsOutput = new WavDevsList();

        private string _FaxReaderMode2Args = "-p2";

        private int _MaxRecordingsCountThousands = 20;

        private int _DaysToStoreAuditLog = 15;

        /// <summary>
        /// Each DefaultValue must stay equal to its field initializer (20 here). A PropertyGrid
        /// compares against it to decide whether a value shows as changed and what Reset restores.
        /// </summary>
        [TypeConverter(typeof(MyInt32TypeConverter)), DefaultValue(20), DisplayTrackBar(5, 100), DisplayName("OptionsMaxRecordingsCountThousands", 0)]
        public int MaxRecordingsCountThousands
        {
            get { return (_MaxRecordingsCountThousands); }
            set { _MaxRecordingsCountThousands = value; }
        }

        [DefaultValue(""), DisplayName("OptionsFaxReaderPath", 3), Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string FaxReaderPath
        {
            get { return (_FaxReaderPath); }
            set { _FaxReaderPath = value; }
        }

        [DisplayName("OptionsFaxReaderMode1Args", 4), DefaultValue("-p1")]
        public string FaxReaderMode1Args
        {
            get { return (_FaxReaderMode1Args); }
            set { _FaxReaderMode1Args = value; }
        }

        [DefaultValue("-p2"), DisplayName("OptionsFaxReaderMode2Args", 5)]
        public string FaxReaderMode2Args
        {
            get { return (_FaxReaderMode2Args); }
            set { _FaxReaderMode2Args = value; }
        }

        /// <summary>
        /// The getter always returns true and the setter discards its value. With no backing field,
        /// the copy constructor has nothing to copy for it, and Browsable(false) keeps it out of
        /// the grid.
        /// </summary>
        [DisplayBoolValues("BoolEnable", "BoolDisable"), Browsable(false), DefaultValue(true), DisplayName("OptionsUseTranscriberWord", 6)]
        public bool UseTranscriberWord
        {
            get { return true; }
            set {  }
        }

        /// <summary>
        /// Browsable(true) keeps the device list in the grid. The XmlElement attribute fixes the
        /// element name that XmlSerializer writes and reads.
        /// </summary>
        [Browsable(true), TypeConverter(typeof(WavDevsListTypeConverter)), Editor(typeof(WavDevsListEditor), typeof(System.Drawing.Design.UITypeEditor)), DisplayName("OptionsUseMultiChannelOutput", 7), DisplayCategory("ARCH_TASK_CATEGORY_SELECTION")]
        [System.Xml.Serialization.XmlElement("WavDevsOutput")]
        public WavDevsList WavDevsOutput
        {
            get { return (_WavDevsOutput); }
            set { _WavDevsOutput = value; }
        }

        [TypeConverter(typeof(MyInt32TypeConverter)), DefaultValue(0), DisplayTrackBar(0, 5), DisplayName("OptionsRecordingListScrollingPriority", 1)]
        public int RecordingListScrollingPriority
        {
            get { return (_RecordingListScrollingPriority); }
            set { _RecordingListScrollingPriority = value; }
        }

        [TypeConverter(typeof(MyInt32TypeConverter)), DefaultValue(15), DisplayName("OptionsDaysToStoreAuditLog", 0), DisplayTrackBar(1, 100)]
        public int DaysToStoreAuditLog
        {
            get { return (_DaysToStoreAuditLog); }
            set { _DaysToStoreAuditLog = value; }
        }
    }
}
