using GalaSoft.MvvmLight;

namespace TranscrAddin.ViewModels
{
    /// <summary>
    /// One selectable channel row in the channel choice dialog. MVVM Light's Set raises
    /// PropertyChanged only when the value actually changes.
    /// </summary>
    public class ChannelChoiceViewModel : ViewModelBase
    {
        #region Fields (3)

        private bool m_isChoosed;
        private int m_number;
        private string m_name;
        #endregion Fields

        #region Properties (3)

        /// <summary>
        /// Gets or sets the <see cref="IsChoosed" /> property.
        /// Choice of the concrete channel
        /// </summary>
        public bool IsChoosed
        {
            get
            {
                return m_isChoosed;
            }
            set
            {
                // The recognize command is enabled only while at least one row has this flag set.
                Set(() => IsChoosed, ref m_isChoosed, value);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Number" /> property.
        /// Number of the concrete channel
        /// </summary>
        public int Number
        {
            get
            {
                return m_number;
            }

            set
            {
                Set(() => Number, ref m_number, value);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Name" /> property.
        ///  name of the channel
        /// </summary>
        public string Name
        {
            get
            {
                return m_name;
            }

            set
            {
                Set(() => Name, ref m_name, value);
            }
        }

        #endregion Properties
    }
}
