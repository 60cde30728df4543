/*
 * Lists the user commands the add-in can raise as events. These cover playback, rewinding and
 * speed, bookmark playback, recognition, recording, window and mark visibility, modes and template
 * attachment. Subscribers attach handlers to react to each command. The interface holds no state
 * and sets no order between events.
 */
using System;
using PlayerGUI;

namespace TranscrAddin {
    internal interface ITranscriberUserActions {
        event EventHandler Play;
        event EventHandler Pause;
        event EventHandler StopPlay;
        event EventHandler OpenSoundFile;

        /// <summary>
        /// GotoText and SetPlayerPosFromEdit pass a PositionEventArgs rather than empty EventArgs,
        /// so handlers receive a position-specific argument object.
        /// </summary>
        event EventHandler<PositionEventArgs> GotoText;
        event EventHandler RewindBack;
        event EventHandler RewindForward;
        event EventHandler RewindStepBack;
        event EventHandler RewindStepForward;
        event EventHandler Accelerate;
        event EventHandler Deaccelerate;
        event EventHandler PlayFromLeftBookmark;
        event EventHandler PlayFromRightBookmark;
        event EventHandler Recognize;
        event EventHandler CancelRecognize;
        event EventHandler Respeaking;

        /// <summary>
        /// EventHandler&lt;EventArgs&gt; has the same signature as plain EventHandler, so handlers
        /// written for either delegate shape fit this event.
        /// </summary>
        event EventHandler<EventArgs> StartRecording;
        event EventHandler StopRecording;

        event EventHandler ChangePlayerVisibility;
        event EventHandler ChangeMarksVisibility;
        event EventHandler AboutProgram;
        event EventHandler Help;
        event EventHandler ShowTranscriberOptions;
        /// <summary>
        /// The mode toggles and SetTemplateSaved pass a StateEventArgs, giving handlers a state
        /// argument. RingModeChange, below, carries plain EventArgs.
        /// </summary>
        event EventHandler<StateEventArgs> SetRingMode;
        event EventHandler<StateEventArgs> SetReadonlyMode;
        event EventHandler<PositionEventArgs> SetPlayerPosFromEdit;

        event EventHandler<StateEventArgs> SetTemplateSaved;
        event EventHandler AttachTemplate;
        event EventHandler DetachTemplate;
        event EventHandler RingModeChange;
    }
}
