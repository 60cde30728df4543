/*
 * Code-behind for a control that draws its layers on canvases and ties its width to its height
 * through the original frame's aspect ratio. Assigning SignallogramDataModule disposes the old
 * layers, creates a VideoLayer and then a FacesBordersLayer, and moves the Initialised
 * subscription to the new module. Each canvas that loads with a layer as its DataContext passes
 * that layer the shared SignalloScaleInfo and renders it. Size changes update the shared height
 * before they notify the layers.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

using SignallogramCtrWPF.Layers.BaseLayers;

namespace SignallogramCtrWPF.Layers
{
    public partial class SignallogramLayersPresenter
    {
        public static readonly DependencyProperty SignallogramDataModuleProperty = DependencyProperty.Register(
            "SignallogramDataModule",
            typeof (ISignallogramDataModule),
            typeof (SignallogramLayersPresenter),
            new UIPropertyMetadata(SignallogramDataManager_Changed));

        public ISignallogramDataModule SignallogramDataModule
        {
            get { return (ISignallogramDataModule)GetValue(SignallogramDataModuleProperty); }
            set { SetValue(SignallogramDataModuleProperty, value); }
        }

        static void SignallogramDataManager_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var sender = d as SignallogramLayersPresenter;
            if (sender == null) return;
            var oldValue = e.OldValue as ISignallogramDataModule;
            var newValue = e.NewValue as ISignallogramDataModule;
            if(oldValue != null)
                oldValue.Initialised -= sender.DataInitialized;
            if(newValue != null)
                newValue.Initialised += sender.DataInitialized;
            // This runs on every change, including a change to null, so the old layers are
            // disposed and unhooked from the old module.
            sender.ApplyFaceData();
        }
        private void DataInitialized()
        {
            // Once the module reports that it is initialised, its original size is known, so the
            // width is recomputed from the current height.
            Width = _scaleInfo.GetCurrentWidth(SignallogramDataModule);
        }

        private void ApplyFaceData()
        {
            foreach (var layer in Layers)
            {
                // Disposing lets each old layer unhook its Render from the module's events before
                // the layer is dropped.
                layer.Dispose();
            }
            Layers.Clear();
            if (SignallogramDataModule == null) return;

            Layers.Add(new VideoLayer(SignallogramDataModule));
            Layers.Add(new FacesBordersLayer(SignallogramDataModule));
            Width = _scaleInfo.GetCurrentWidth(SignallogramDataModule);
        }

        public ObservableCollection<ILayer> Layers { get; private set; }
        private readonly SignalloScaleInfo _scaleInfo = new SignalloScaleInfo();
        
        
        public SignallogramLayersPresenter()
        {
            Layers = new ObservableCollection<ILayer>();
            InitializeComponent();
        }

        private void Canvas_Loaded(object sender, System.EventArgs eventArgs)
        {
            var canvas = sender as Canvas;
            if (canvas == null) return;
            var layer = canvas.DataContext as ILayer;
            if (layer == null) return;
            // A height below 1 means that no size has been recorded yet, so the first canvas to
            // load seeds it from ActualHeight.
            if (_scaleInfo.CurrentHeight < 1)
                _scaleInfo.SetHeight(ActualHeight);

            if (SignallogramDataModule != null)
            {
                // Removing the handler before adding it keeps exactly one Initialised handler,
                // however many canvases load or reload.
                SignallogramDataModule.Initialised -= DataInitialized;
                SignallogramDataModule.Initialised += DataInitialized;
            }
            layer.SetCanvas(canvas, _scaleInfo);
        }

        private void Canvas_Unloaded(object sender, RoutedEventArgs e)
        {
            // A canvas unloading while its layer is still listed means the presenter itself is
            // unloading, so the Initialised handler is dropped; Canvas_Loaded restores it.
            var canvas = sender as Canvas;
            var layer = canvas == null ? null : canvas.DataContext as ILayer;
            if(SignallogramDataModule!=null && layer != null && Layers.Contains(layer))
                SignallogramDataModule.Initialised -= DataInitialized;
        }

        private void FaceLayersPresenter_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            _scaleInfo.SetHeight(e.NewSize.Height);
            // Without a module, the width falls back to 1000.
            Width = SignallogramDataModule  == null? 1000: _scaleInfo.GetCurrentWidth(SignallogramDataModule);
            foreach (var layer in Layers)
            {
                layer.SizeChanged(e.NewSize.Width, e.NewSize.Height);
            }
        }
    }
}
