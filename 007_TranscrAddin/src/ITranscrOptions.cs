/*
 * Contract for transcription options: pedal and microphone-recording settings, rewind,
 * player-window and toolbar preferences, hotkeys, and calls to save options and reload hotkey
 * settings.
 */
using System.Xml.Serialization;

using HotKeysControl;

namespace TranscrAddin
{
    public interface ITranscrOptions 
    {
        /// <summary>
        /// The pedal and recording settings objects have getters only; callers change values inside
        /// the returned objects rather than replacing them.
        /// </summary>
        PedalSettings PedalOptions { get; }
        MicRecSettings MicRecOptions { get; }

        [XmlIgnore] int BookmarksAverageLatency { get; set; }

        double RewindOnPause { get; set; }
        bool PlayerWindowInside  { get; set; }
        int ToolBarButtonsDisplayStyle { get; set; }
        [XmlIgnore] HotKeys HotKeys { get; set; }

        void SaveOptions();
        void ReadHotkeysSettings();
    }
}
