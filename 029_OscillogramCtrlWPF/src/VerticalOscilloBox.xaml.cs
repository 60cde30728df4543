/*
 * Hosts a vertical stack of oscillogram channels with a time line, a play-position marker, a
 * repeat range and a mini-map, driven by bindable dependency properties. Assigning
 * OscillogramDataList rebuilds everything: the old layer managers are disposed, then each channel
 * gets a Real and a Mini OscilloLayersManager, and all channels share one TimeLayersManager. User
 * actions leave through the selection, play-position and repeat commands. Scroll and zoom stay in
 * step because each visible-data change is pushed to every registered IScaledControl except its
 * sender, and wheel zoom reveals the mini-map.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OscillogramCtrlWPF.Layers;
using OscillogramCtrlWPF.Layers.BaseLayers;
using OscillogramCtrlWPF.Layers.BaseLayers.PlayPositionLayers;
using OscillogramCtrlWPF.Layers.BaseLayers.TimeLineLayers;
using PlayerTranscoder.OscillogramModule;

namespace OscillogramCtrlWPF
{
    public partial class VerticalOscilloBox: IDurationProvider, IDisposable
    {
        /// <summary>
        /// Run with the SelectionSegmenatationChangedArgs of each selection change; it may stay
        /// null.
        /// </summary>
        public static readonly DependencyProperty OnSelectionCommandProperty =
            DependencyProperty.Register("OnSelectionCommand", typeof (ICommand),
                typeof (VerticalOscilloBox));

        public ICommand OnSelectionCommand
        {
            get { return (ICommand) GetValue(OnSelectionCommandProperty); }
            set { SetValue(OnSelectionCommandProperty, value); }
        }

        /// <summary>
        /// Run with the new position when the user moves the play position.
        /// </summary>
        public static readonly DependencyProperty OnUserPlayPositionCommandProperty =
            DependencyProperty.Register("OnUserPlayPositionCommand", typeof (ICommand),
                typeof (VerticalOscilloBox));

        public ICommand OnUserPlayPositionCommand
        {
            get { return (ICommand) GetValue(OnUserPlayPositionCommandProperty); }
            set { SetValue(OnUserPlayPositionCommandProperty, value); }
        }

        /// <summary>
        /// Run with the repeat range after it has been applied to the channels.
        /// </summary>
        public static readonly DependencyProperty OnUserRepeatPositionCommandProperty =
            DependencyProperty.Register("OnUserRepeatPositionCommand", typeof (ICommand), 
            typeof (VerticalOscilloBox));

        public ICommand OnUserRepeatPositionCommand
        {
            get { return (ICommand) GetValue(OnUserRepeatPositionCommandProperty); }
            set { SetValue(OnUserRepeatPositionCommandProperty, value); }
        }

        /// <summary>
        /// Only assigning a different collection rebuilds the channels; adding items to or removing
        /// them from the same collection does not invoke the callback.
        /// </summary>
        public static readonly DependencyProperty OscillogramDataListProperty =
            DependencyProperty.Register("OscillogramDataList", typeof (ObservableCollection<FullOscillogramData>),
                typeof (VerticalOscilloBox), new UIPropertyMetadata(OscillogramDataList_Changed));

        public ObservableCollection<FullOscillogramData> OscillogramDataList
        {
            get { return (ObservableCollection<FullOscillogramData>) GetValue(OscillogramDataListProperty); }
            set { SetValue(OscillogramDataListProperty, value); }
        }

        private static void OscillogramDataList_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var presenter = d as VerticalOscilloBox;
            if (presenter == null)
            {
                return;
            }
            presenter.ApplyOscilloData();
        }

        /// <summary>
        /// Acts as a one-way trigger: a change to true disposes the control, and a change to false
        /// does nothing.
        /// </summary>
        public static readonly DependencyProperty IsDisposedProperty =
            DependencyProperty.Register("IsDisposed", typeof (bool), typeof (VerticalOscilloBox),
                new UIPropertyMetadata(IsDisposedChanged));

        private static void IsDisposedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var presenter = d as VerticalOscilloBox;
            if (presenter == null)
            {
                return;
            }

            if ((bool) e.NewValue)
            {
                presenter.Dispose();
            }
        }

        public bool IsDisposed
        {
            get { return (bool) GetValue(IsDisposedProperty); }
            set { SetValue(IsDisposedProperty, value); }
        }

        /// <summary>
        /// Each change adds or removes selection layers on the main channels, and ApplyOscilloData
        /// applies the mode again after a rebuild.
        /// </summary>
        public static readonly DependencyProperty PlayerPresentationModeProperty =
            DependencyProperty.Register("PlayerPresentationMode", typeof (PlayerPresentationMode),
                typeof (VerticalOscilloBox), new UIPropertyMetadata(PresentationMode_Changed));

        public PlayerPresentationMode PlayerPresentationMode
        {
            get { return (PlayerPresentationMode) GetValue(PlayerPresentationModeProperty); }
            set { SetValue(PlayerPresentationModeProperty, value); }
        }


        private static void PresentationMode_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var presenter = d as VerticalOscilloBox;
            if (presenter == null)
            {
                return;
            }
            presenter.ApplyPresentationMode();
        }

        //Позиция проигрывания
        public static readonly DependencyProperty PlayPositionProperty =
            DependencyProperty.Register("PlayPosition", typeof (double), typeof (VerticalOscilloBox));

        public double PlayPosition
        {
            get { return (double) GetValue(PlayPositionProperty); }
            set { SetValue(PlayPositionProperty, value); }
        }

        //Длительность проигрывания
        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register("Duration", typeof (double), typeof (VerticalOscilloBox),
                new UIPropertyMetadata(Duration_Changed));

        /// <summary>
        /// Relays Duration changes as a PropertyChanged event, which is how IDurationProvider
        /// consumers observe them.
        /// </summary>
        private static void Duration_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var presenter = d as VerticalOscilloBox;
            if (presenter != null)
            {
                presenter.OnPropertyChanged("Duration");
            }
        }

        public double Duration
        {
            get { return (double) GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        /// <summary>
        /// Used until the list box size is known; see ApplyOscilloData and
        /// OscilloListBox_OnSizeChanged.
        /// </summary>
        private double _oscillogramChannelHeight = 50;
        /// <summary>
        /// Controls that receive visible-range updates in OnOnVisibleDataChanged; DurationTimeLine
        /// is kept first, and loaded controls append themselves.
        /// </summary>
        private readonly IList<IScaledControl> _scaledDataPresenters = new List<IScaledControl>();

        /// <summary>
        /// The collections are created before InitializeComponent so they are never null;
        /// DurationTimeLine exists only once InitializeComponent has run, so it is registered
        /// afterwards.
        /// </summary>
        public VerticalOscilloBox()
        {
            OscilloManagers = new ObservableCollection<OscilloLayersManager>();
            MiniOscilloManagers = new ObservableCollection<OscilloLayersManager>();
            InitializeComponent(); 
            _scaledDataPresenters.Add(DurationTimeLine);
           
        }

        public double OscillogramChannelHeight
        {
            get { return _oscillogramChannelHeight; }
            // Raises the notification on every assignment, even when the value is unchanged.
            set
            {
                _oscillogramChannelHeight = value;
                LogLib.Logger.GetLogger().Debug("Channel height "+value);
                OnPropertyChanged("OscillogramChannelHeight");
            }
        }

        /// <summary>
        /// ApplyOscilloData replaces the whole collection rather than filling it item by item, and
        /// the setter raises its own notification.
        /// </summary>
        public ObservableCollection<OscilloLayersManager> OscilloManagers
        {
            get { return _oscilloManagers; }
            private set
            {
                _oscilloManagers = value;
                OnPropertyChanged("OscilloManagers");
            }
        }

        public ObservableCollection<OscilloLayersManager> MiniOscilloManagers
        {
            get { return _miniOscilloManagers; }
            private set
            {
                _miniOscilloManagers = value;
                OnPropertyChanged("MiniOscilloManagers");
            }
        }

        /// <summary>
        /// Null while no data is shown; its setter does not notify, so ApplyOscilloData raises the
        /// change itself.
        /// </summary>
        public TimeLayersManager TimeLayerManager { get; private set; }

        /// <summary>
        /// Tears down and rebuilds all layer managers for the current OscillogramDataList. Old
        /// managers are disposed before the collections are cleared, and the registry of scaled
        /// controls is reset to DurationTimeLine; with no data, the method stops after publishing a
        /// null TimeLayerManager.
        /// </summary>
        private void ApplyOscilloData()
        {
            // Controls registered through Loaded are dropped here and come back only if they load
            // again.
            _scaledDataPresenters.Clear();
            
            foreach (var oscilloManager in OscilloManagers)
            {
                oscilloManager.Dispose();
            }
            foreach (var miniManager in MiniOscilloManagers)
            {
                miniManager.Dispose();
            }

            if (TimeLayerManager != null)
            {
                TimeLayerManager.Dispose();
            }
            
            OscilloManagers.Clear();
            MiniOscilloManagers.Clear();
            
            TimeLayerManager = null;

   
            _scaledDataPresenters.Add(DurationTimeLine);
            // Null or empty data leaves only DurationTimeLine registered and both manager
            // collections empty.
            if (OscillogramDataList == null || OscillogramDataList.Count == 0)
            {
                OnPropertyChanged("TimeLayerManager");
                return;
            }
            // OscilloTimeLine joins the registry only when there is data to scroll.
            _scaledDataPresenters.Add(OscilloTimeLine);
            var timeLayersManager = new TimeLayersManager(ScaleType.Real);
            timeLayersManager.AddLayer(new TimeLineLayer(this));
            timeLayersManager.AddLayer(new PlayPositionLayer(this, false));
            TimeLayerManager = timeLayersManager;
              
            // Managers are gathered in plain lists and then published as new collections, so bound
            // views see one replacement instead of many additions.
            var oscilloLayerManger = new List<OscilloLayersManager>();
            var miniOscilloLayerManger = new List<OscilloLayersManager>();
            foreach (var fullOscillogram in OscillogramDataList)
            {
                // Each channel gets two managers over the same data: one at Real scale for the
                // main list and one at Mini scale for the mini-map.
                OscilloLayersManager oscilloLayersManager = new OscilloLayersManager(this);
                oscilloLayersManager.SetOscilloData(fullOscillogram, ScaleType.Real);
                oscilloLayerManger.Add(oscilloLayersManager);


                OscilloLayersManager mini = new OscilloLayersManager(this);
                mini.SetOscilloData(fullOscillogram, ScaleType.Mini);
                miniOscilloLayerManger.Add(mini);
            }

            OscilloManagers = new ObservableCollection<OscilloLayersManager>(oscilloLayerManger);
            MiniOscilloManagers = new ObservableCollection<OscilloLayersManager>(miniOscilloLayerManger);

            OnPropertyChanged("OscilloManagers");
            OnPropertyChanged("MiniOscilloManagers");
            // TimeLayerManager has no notifying setter, so its change is announced here along with
            // the two collections.
            OnPropertyChanged("TimeLayerManager");

            if (OscillogramDataList.Count != 0)
            {
                // Six pixels are held back from the list height and the rest is split evenly, so
                // 206 pixels over 4 channels gives 50 each. Before layout ActualHeight is 0, so
                // the size handler computes the height again later.
                OscillogramChannelHeight = (OscilloListBox.ActualHeight-6)/OscillogramDataList.Count;
            }
            // New managers start with an inactive selection layer, so the current mode is
            // reapplied to them.
            ApplyPresentationMode();
            
            
        }


        /// <summary>
        /// Only the main managers get selection layers; the mini-map managers are left as they are.
        /// </summary>
        private void ApplyPresentationMode ()
        {
            switch (PlayerPresentationMode)
            {
                case PlayerPresentationMode.Common:
                    foreach (var oscilloManager in OscilloManagers)
                    {
                        oscilloManager.RemoveSelectionLayer();
                    }
                    break;
                case PlayerPresentationMode.User:

                    foreach (var oscilloManager in OscilloManagers)
                    {
                        oscilloManager.AddSelectionLayer();
                    }
                    break;
                default:
                    // Any value other than Common or User throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Registers any loaded sender that implements IScaledControl; a List allows duplicates, so
        /// a control that loads twice gets each update twice.
        /// </summary>
        private void OscilloControlLoaded(Object sender, RoutedEventArgs e)
        {
            if (sender is IScaledControl)
            {
                _scaledDataPresenters.Add(sender as IScaledControl);
            }
        }



        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OscilloListBox_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (OscillogramDataList == null || OscillogramDataList.Count == 0)
            {
                return;
            }
            // E.g. a new height of 306 with 3 channels gives 100 per channel; with no data the
            // height is left unchanged.
            OscillogramChannelHeight = (e.NewSize.Height - 6)/OscillogramDataList.Count;
        }

        /// <summary>
        /// Pushes the sender's ScaleInfo to every other registered control so all views show the
        /// same range, then shows the mini-map only while wheel zoom is active. The sender is
        /// skipped by an Equals comparison; a null ScaleInfo is still forwarded but hides the
        /// mini-map.
        /// </summary>
        private void OnOnVisibleDataChanged(OscilloLayerBase<OscilloAsyncRenderer>.OscillogrammEventArgs oscillogrammEventArgs)
        {
            foreach (var oscilloPresenter in _scaledDataPresenters)
            {
                if (!object.Equals(oscilloPresenter, oscillogrammEventArgs.Sender))
                {
                    oscilloPresenter.SetVisiblePosition(oscillogrammEventArgs.ScaleInfo);
                }
            }
            ShowMiniMap = oscillogrammEventArgs.ScaleInfo != null && oscillogrammEventArgs.ScaleInfo.MouseWeelCount != 0;
        }

        private bool _showMiniMap;
        private bool _alwaysHideMiniMap;
        private ObservableCollection<OscilloLayersManager> _oscilloManagers;
        private ObservableCollection<OscilloLayersManager> _miniOscilloManagers;

        public bool ShowMiniMap
        {
            // AlwaysHideMiniMap overrides the stored flag, which keeps its own value so the
            // mini-map can reappear once the override is lifted.
            get { return _showMiniMap && !AlwaysHideMiniMap; }
            private set
            {
                _showMiniMap = value;
                OnPropertyChanged("ShowMiniMap");
            }
        }


        /// <summary>
        /// Raises no notification, so a binding to ShowMiniMap sees this change only after the next
        /// ShowMiniMap assignment.
        /// </summary>
        public bool AlwaysHideMiniMap
        {
            get { return _alwaysHideMiniMap; }
            set { _alwaysHideMiniMap = value; }
        }

        /// <summary>
        /// Execute is called directly, without consulting CanExecute.
        /// </summary>
        private void OscilloPresenter_OnSelectionChanged(SelectionSegmenatationChangedArgs rectangleEdges)
        {
            if (OnSelectionCommand != null)
            {
                OnSelectionCommand.Execute(rectangleEdges);
            }
        }

        /// <summary>
        /// Like the selection handler, this is skipped when no command is bound and calls Execute
        /// without CanExecute.
        /// </summary>
        private void LayersPresenter_OnUserPlayPositionChanged(double position)
        {
            if (OnUserPlayPositionCommand != null)
            {
                OnUserPlayPositionCommand.Execute(position);
            }
        }

        /// <summary>
        /// Disposes the mini-map managers, the main managers, the time-layer manager and
        /// DurationTimeLine, and empties both manager collections. TimeLayerManager keeps its
        /// reference to the disposed manager, and the registry of scaled controls is not cleared.
        /// </summary>
        public void Dispose()
        {
            foreach (var mini in MiniOscilloManagers)
            {
                mini.Dispose();
            }

            foreach (var oscilloManager in OscilloManagers)
            {
                oscilloManager.Dispose();
            }

            if (TimeLayerManager != null)
            {
                TimeLayerManager.Dispose();
            }
            
            OscilloManagers.Clear();
            MiniOscilloManagers.Clear();
            
            DurationTimeLine.Dispose();
        }

        /// <summary>
        /// Either end of the range may be null; each change is passed to the main channels through
        /// LayersRepeat.
        /// </summary>
        public static readonly DependencyProperty PlayRepeatPositionProperty =
            DependencyProperty.Register("PlayRepeatPosition", typeof (Tuple<double?, double?>),
                typeof (VerticalOscilloBox),
                new UIPropertyMetadata(RepeatPosition_Changed));

        private static void RepeatPosition_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var presenter = d as VerticalOscilloBox;
            if (presenter != null)
            {
                // A null tuple is passed on as null.
                presenter.LayersRepeat((Tuple<double?, double?>) e.NewValue);
            }
        }

        public Tuple<double?, double?> PlayRepeatPosition
        {
            get { return (Tuple<double?, double?>) GetValue(PlayRepeatPositionProperty); }
            set { SetValue(PlayRepeatPositionProperty, value); }
        }

        /// <summary>
        /// The range is applied to the channels before the command runs; if the command assigns
        /// PlayRepeatPosition a different tuple, RepeatPosition_Changed applies that one too.
        /// </summary>
        private void LayersPresenter_OnUserRepeatPositionChanged(Tuple<double?, double?> obj)
        {
            LayersRepeat(obj);

            if (OnUserRepeatPositionCommand != null)
            {
                OnUserRepeatPositionCommand.Execute(obj);
            }
        }

        /// <summary>
        /// Only the main managers receive the range; the mini-map managers do not.
        /// </summary>
        private void LayersRepeat(Tuple<double?, double?> obj)
        {
            foreach (var manager in OscilloManagers)
            {
                manager.RepeatPosition(obj);
            }
        }
    }
}
