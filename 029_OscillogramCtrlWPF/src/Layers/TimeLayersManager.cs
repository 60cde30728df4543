/*
 * Holds an ordered, observable list of layers for one scale type and disposes them together.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace OscillogramCtrlWPF.Layers
{
    public class TimeLayersManager: BasePropertyChangeNotifier, ILayerManager
    {
        public ObservableCollection<ILayer> Layers { get; private set; }

        public TimeLayersManager(ScaleType scaleType)
        {
            ScaleType = scaleType;
            Layers = new ObservableCollection<ILayer>();
        }

        public void AddLayer(ILayer layer)
        {
            Layers.Add(layer);
        }

        /// <summary>
        /// Disposes every layer but leaves it in Layers, so afterwards the collection still holds
        /// the disposed layers.
        /// </summary>
        public void Dispose()
        {
            foreach (var layersManager in Layers)
            {
                layersManager.Dispose();
            }
        }

        public ScaleType ScaleType{ get; set; }
    }
}
