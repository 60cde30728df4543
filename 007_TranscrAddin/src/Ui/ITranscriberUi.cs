/*
 * The user-interface contract the add-in logic calls. It covers message boxes and dialogs, the
 * player window and its view model, recognition progress and state, recording indicators, menus,
 * toolbars, shortcuts, and ribbon callbacks. The logic drives the interface through these methods
 * and reads back the selected player, the current player position and the options in use. Ribbon
 * state is supplied on demand through the GetRibbon methods, each given the control Office is
 * asking about.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Timers;

using ASRInteraction;
using HotKeysControl;
using PlayerGUI;

using Microsoft.Office.Core;

using SoundPlayer;
using TranscrAddin.Forms;
using TranscrAddin.Logic;

namespace TranscrAddin.Ui {
    internal interface ITranscriberUi {
        PlayerWrapper PlayerWrapperSelected { get; }

        int GetSelectedASRThemeIndex();
        void ShowNoHaspErrorMessage();
        void SetRecognitionProgress(int progress);
        void SetRecognitionState(string state);
        /// <summary>
        /// Both overloads return the WinForms DialogResult of the button the user pressed; the
        /// second also chooses the icon.
        /// </summary>
        DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons messageBoxButtons);
        DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon icon);
        /// <summary>
        /// Returns a bool and reports through modificationFlags which option groups changed. For
        /// example, speakers and hotkeys both changed gives SpeakersModified | HotKeysModified,
        /// that is 1 | 8 = 9.
        /// </summary>
        bool ShowOptionsDialog(TranscrOptions transcrOptions, OptionsForm.GetPedalDevicesDel getPedals, out ModificationFlags modificationFlags);
        SoundPlayerViewModel PlayerManager { get; }
        SoundPlayerForm PlayerWindow { get; }
       
        bool ShowMicRecOptionsDialog();
        void CreateUi(List<ThemeSelection> themes);
        void CreateSpeakersItems(System.Collections.Specialized.StringCollection speakers);
        void PlayerBeginInvoke(Delegate _delegate);
        void OnRewindChanged(TranscriberPlayerWrapper.RewindDirection currentState);
        void UninitAndRemovePlayerWindow();
        void DeleteAll();
        void OnRecognitionStarted(TranscriberLogic.RecognitionMode mode);
        void OnRecognitionFinished(List<ThemeSelection> themes);
        void CreateMenuBarAttachDetachItems();
        void UninitMainWindowHandle();
        void AssureCursorVisible();
        void UpdateUi(TranscriberPlayerWrapper.PlayerActions action);
        bool AssurePlayerVisible();
        void SetReadOnlyMode(bool p);
        void DeleteMenuAndToolBarIfExist();
        void EnableTranscrMenuIfExists(bool exists);
        /// <summary>
        /// A read-write int, so the logic both reads the position shown in the player and sets it.
        /// </summary>
        int PlayerPositionText { get; set; }
        TranscrOptions TranscriberOptions { get; }

        int DeleteMenuBarAttachDetachItems();
        void SetFocusToEditor(bool bAlsoActivateWindow);
        void SetFileSize(string str);
        void SetSoundFileName(string soundFileName, string tooltipText, bool isFileOpened);
        /// <summary>
        /// The hotkey set to unbind is passed in as an argument rather than read from the current
        /// options.
        /// </summary>
        void UnbindPlayerShortCuts(HotKeysControl.HotKeys oldHotKeys);
        void CreateShortCuts();
        void SetRecordRecognitionStarted();
        void SetRecordingStarted();
        void SetRecordingStopped();
       
        void ShowOscillogram(string strFileName);
        void ChangePlayerVisibility();

        /// <summary>
        /// The Office ribbon object passed to the UI. Calling IRibbonUI.Invalidate on it makes
        /// Office call the GetRibbon callbacks again.
        /// </summary>
        IRibbonUI RibbonUI { get; }
        ProgressBarForm ProgressBarForm { get; }

        void UpdateRibbon();
        /// <summary>
        /// Each ribbon callback receives an IRibbonControl, and its Id tells which ribbon control
        /// triggered the call or is being queried.
        /// </summary>
        void OnRibbonButtonClick(IRibbonControl control);
        string GetRibbonLabelText(IRibbonControl control);
        string GetRibbonToolTipText(IRibbonControl control);
        bool GetRibbonVisible(IRibbonControl control);
        bool GetRibbonButtonEnabled(IRibbonControl control);
        bool GetRibbonToggleButtonPressed(IRibbonControl control);
        Bitmap GetRibbonButtonImage(IRibbonControl control);
    }
}
