/*
 * Builds and drives the add-in's user interface inside Word: a Transcriber popup on the main menu
 * bar, three command-bar toolbars, the ribbon callbacks, a floating sound player form, a
 * recognition progress form and a thread keyboard hook. Clicks from every surface end in the same
 * raise_* calls, so the menu, toolbar, ribbon and hotkeys share one path into the logic. The logic
 * reports back through UpdateUi, OnRecognitionStarted/Finished, SetRecording* and similar methods,
 * which set enabled and pressed states on the paired toolbar button and menu item and then
 * invalidate the ribbon. Flags such as m_isRecording, _isRecognizing and _currentPlayerAction are
 * the shared state those callbacks read.
 */
namespace TranscrAddin.Ui {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Runtime.Versioning;
    using System.Threading;
    using System.Windows.Forms;
    using HotKeysControl;
    using Infragistics.Win.Misc;
    using log4net;
    using ASRInteraction;
    using Logic;
    using Microsoft.Office.Core;
    using Microsoft.Office.Interop.Word;
    using TranscrAddin.Properties;
    using TranscrAddin.Forms;
    using Win32 = TranscrAddin.Forms.Win32;
    using System.Runtime.CompilerServices;
    using System.Linq;
    using System.Windows.Input;
    using SoundPlayer;
    using KeyEventArgs = System.Windows.Input.KeyEventArgs;
    using Application = Microsoft.Office.Interop.Word.Application;
    using KeyBinding = Microsoft.Office.Interop.Word.KeyBinding;

    [ComVisible(false)]
    public sealed partial class TranscriberUi : AbstractTranscriberUserActions, ITranscriberUi
    {
        #region Ribbon items
        /// <summary>
        /// Ribbon control ids compared in OnRibbonButtonClick and the Get* ribbon callbacks.
        /// BtnSpeaker is used as a prefix: a speaker control id such as "btnSpeaker3" is split
        /// after the prefix and the rest parsed as a 1-based speaker number.
        /// </summary>
        private const string BtnSpeaker = "btnSpeaker";
        private const string BtnOpen = "btnOpen";
        private const string BtnRecord = "btnRecord";
        private const string BtnRecognize = "btnRecognize";
        private const string BtnRespeaking = "btnRespeaking";
        private const string BtnGotoText = "btnGotoText";
        private const string BtnPlayFromLeftBm = "btnPlayFromLeftBm";
        private const string BtnPlayfromRightBm = "btnPlayFromRightBm";
        private const string BtnReadonlyMode = "btnReadonlyMode";
        private const string BtnOptions = "btnOptions";
        private const string BtnIsShowPlayer = "btnIsShowPlayer";
        private const string BtnIsShowMarks = "btnIsShowMarks";
        private const string BtnAttachDetachTranscriber = "btnAttachDetachTranscriber";

        #endregion

        /// <summary>
        /// Toolbar names taken from resources; the same strings create the toolbars in the
        /// Create*ToolBar methods and look them up again by name in DeleteMenuAndToolBarIfExist.
        /// </summary>
        private readonly string transcrToolbarName = Resources.TranscriberToolbar;
        private readonly string recognitionToolBarName = Resources.RecognitionToolBar;
        private readonly string playerToolbarName = Resources.PlayerToolBar;

        /// <summary>
        /// Pixel margins for IsPlayerWindowFullyVisible: the player's top edge must sit at least
        /// 100 px below Word's top, at least 70 px of the player must fit above Word's bottom, and
        /// at least 100 px of its width must overlap Word horizontally.
        /// </summary>
        private const int WORD_WINDOW_MENUS_TOOLBAR_HEIGHT = 100;
        private const int PLAYER_WINDOW_MIN_VISIBLE_HEIGHT = 70;
        private const int PLAYER_WINDOW_MIN_VISIBLE_WIDTH = 100;

        /// <summary>
        /// Minimum gap in milliseconds between two SetFocusToEditor calls that actually act.
        /// ApplyOptionsToPlayer also multiplies by this value of 1000 to turn seconds into
        /// milliseconds.
        /// </summary>
        private const int MIN_SETFOCUS_MSEC_PERIOD = 1000;

        /// <summary>
        /// Parallel lists filled by CreateSpeakersItems: entry i of the toolbar list and entry i of
        /// the menu list belong to the same speaker, which UpdateUi relies on when it walks both
        /// with one index.
        /// </summary>
        private readonly ArrayList _buttonsSpeakers = new ArrayList();
        private readonly ArrayList _menuItemsSpeakers = new ArrayList();

        /// <summary>
        /// Caption given to the Transcriber popup; FindMenu matches on it to find the popup again
        /// in EnableTranscrMenuIfExists and DeleteMenuAndToolBarIfExist.
        /// </summary>
        internal string transcrMenuCaption;

        /// <summary>
        /// Cached by FindMainMenus together with toolsMenu; a call with true always re-reads both.
        /// </summary>
        private CommandBar mainMenuBar;
        internal CommandBarPopup transcrMenu;
        private CommandBarButton menuItemPlay;
        private CommandBarButton menuItemPause;
        private CommandBarButton menuItemStop;
        private CommandBarButton menuItemOpenFile;
        private CommandBarButton menuItemGotoText;
        private CommandBarButton menuItemPlayFromLeftBm;
        private CommandBarButton menuItemPlayFromRightBm;
        internal CommandBarButton menuItemShowPlayerWindow;
        internal CommandBarButton menuItemRing;
        private CommandBarButton menuItemMode;
        private CommandBarButton menuItemMicRecord;
        private CommandBarButton menuItemMicRecordStop;
        private CommandBarButton menuItemOptions;
        private CommandBarButton menuItemAbout;
        private CommandBarButton menuItemHelp;
        private CommandBarButton menuItemRewindForward;
        private CommandBarButton menuItemRewindBackward;
        private CommandBarButton menuItemAccelerate;
        private CommandBarButton menuItemDeaccelerate;
        internal CommandBarPopup toolsMenu;
        public CommandBarButton menuItemTranscrDetach;
        private CommandBarButton menuItemTranscrAttach;
        private CommandBarButton menuItemRecognize;
        private CommandBarButton menuItemCancelRecognize;

        /// <summary>
        /// playerToolBar also serves as the marker that CreateUi has run: CreateUi,
        /// CreateShortCuts, UpdateUi, CorrectToolBarCaptionsDisplay and OnRewindChanged all test it
        /// before touching the controls.
        /// </summary>
        internal CommandBar playerToolBar;
        internal CommandBar transcriberToolBar;

        private CommandBarButton buttonPlay;
        private CommandBarButton buttonPause;
        private CommandBarButton buttonStop;
        private CommandBarButton buttonRewindForward;
        private CommandBarButton buttonRewindBackward;
        private CommandBarButton buttonAccelerate;
        private CommandBarButton buttonDeaccelerate;
        /// <summary>
        /// toolbLabelFile shows the sound file name and is resized by SetSoundFileName;
        /// toolbEditPos is an edit box whose typed text is passed on as a player position by
        /// toolbEditPos_Change and whose tooltip SetFileSize fills.
        /// </summary>
        internal CommandBarComboBox toolbLabelFile;
        private CommandBarButton buttonOpenFile;
        internal CommandBarComboBox toolbEditPos;
        private CommandBarButton buttonGotoText;
        private CommandBarButton buttonPlayFromLeftBm;
        private CommandBarButton buttonPlayFromRightBm;
        internal CommandBarButton buttonShowPlayerWindow;
        internal CommandBarButton buttonRing;
        private CommandBarButton buttonMode;
        private CommandBarButton buttonMicRecord;
        private CommandBarButton buttonMicRecordStop;
        private CommandBarButton buttonOptions;

        internal CommandBar recognitionToolBar;
        private CommandBarButton buttonRecognize;
        private CommandBarButton buttonCancelRecognize;
        /// <summary>
        /// Filled from the theme list at creation and refilled in OnRecognitionFinished, which
        /// keeps the previous selection by name.
        /// </summary>
        private CommandBarComboBox themesComboBox;

        /// <summary>
        /// Last action passed to UpdateUi; PlayPause reads it so the Alt+1 hotkey pauses while
        /// playing and plays otherwise.
        /// </summary>
        private TranscriberPlayerWrapper.PlayerActions _currentPlayerAction;

        private readonly TranscrOptions m_transcrOptions;
        /// <summary>
        /// Created once by CreateProgressBarForm and reused for the whole session;
        /// _progressBarForm_Closing turns every close into a hide.
        /// </summary>
        private ProgressBarForm _progressBarForm;

        private readonly ITranscriberWordAddin _transcriber;
        /// <summary>
        /// Fixed screen position, (50, 250) from the constructor, re-applied each time the progress
        /// form is shown.
        /// </summary>
        private readonly Point _progressBarFormLocation;

        private static readonly ILog Logger = LogManager.GetLogger("TranscriberUi");

        /// <summary>
        /// Set by playerWindow_Move; while true and Word's window is in normal state,
        /// SetDefaultCorrectPlayerWindowLocation glues the player to Word's bottom edge.
        /// </summary>
        private bool PlayerWindowIsDocked = true;
        /// <summary>
        /// Recording and recognition flags read by the ribbon callbacks and UpdateUi to pick
        /// labels, images and enabled states.
        /// </summary>
        private bool m_isRecording = false;
        internal bool m_bAttachDetachItemsCreated = false;
        private SoundPlayerForm _playerWindow;
        /// <summary>
        /// Holds Word's main window handle in hwndWord; 0 means not read yet, and GetAppHandle
        /// fills it on demand.
        /// </summary>
        private WindowHandle applicationWindowHandle = new WindowHandle();
        /// <summary>
        /// Starts at -1000 so the first SetFocusToEditor call is never throttled: with TickCount
        /// 5000, the test 5000 &lt; -1000 + 1000 fails and the call proceeds.
        /// </summary>
        private int m_nLastSetFocusTick = -1000; 
        /// <summary>
        /// handler keeps the delegate passed to SetWindowsHookEx reachable while the native hook
        /// holds a pointer to it; hookId is handed back to CallNextHookEx.
        /// </summary>
        private Win32.HookHandlerDelegate handler;
        private IntPtr hookId;
        /// <summary>
        /// Fixed gesture-to-action table filled by InitializeKeyCommands and scanned by
        /// HookCallback for every key message.
        /// </summary>
        private Dictionary<KeyGesture, Action> KeyCommands;
        private bool _isRecognizing  = false;

        /// <summary>
        /// Builds the whole legacy UI once: menu items first, then the three toolbars, then the
        /// player window. SwitchToRibbonUi may hide the bars just created, so they exist but stay
        /// invisible in a ribbon host. The progress form is created next and the keyboard hook is
        /// installed last.
        /// </summary>
        public void CreateUi(List<ThemeSelection> themes) {
            // A non-null playerToolBar means an earlier call already built the controls, so a
            // second call logs and leaves without creating duplicates.
            if (playerToolBar != null) {
                TranscriberLogic.Error("CreateUI() called second time!! Why??", "TranscriberUI");
                return;
            }
            TranscriberLogic.Logger.Debug("CreateUi()");
            
            transcrMenuCaption = Resources.TranscrMenuCaption;
            CreateMenuBarItems();
            CreatePlayerToolBar();
            CreateRecognitionToolBar(themes);
            CreateTranscriberToolbar();

            UpdatePlayerWindow();
            SwitchToRibbonUi();
            CreateProgressBarForm();

            SetHook();
        }

        /// <summary>
        /// When IsDisplayMenuAndToolbar is false, that is a ribbon host with
        /// AlwaysDisplayMenuAndToolbar off, the popup and all three toolbars are hidden. If a
        /// ribbon is present and Word's major version is 14 or higher, the Transcriber tab is
        /// activated. Any failure is logged and swallowed.
        /// </summary>
        private void SwitchToRibbonUi() {
            try {
                if (!IsDisplayMenuAndToolbar()) {
                    transcrMenu.Visible = false;
                    if (transcriberToolBar != null) {
                        transcriberToolBar.Visible = false;
                    }

                    if (playerToolBar != null) {
                        playerToolBar.Visible = false;
                    }

                    if (recognitionToolBar != null) {
                        recognitionToolBar.Visible = false;
                    }
                }

                if (_transcriber.RibbonUI != null &&
                    _transcriber.GetWordMajorVersion() >= 14) {
                    _transcriber.RibbonUI.ActivateTab("TranscriberTab");
                }
            } catch (Exception e) {
                TranscriberLogic.Error("SwitchToRibbonUI", e);
            }
        }

        /// <summary>
        /// Cancel from the form is routed to the same raise_OnCancelRecognize as the toolbar
        /// button. The form is then re-parented to Word's main window, and Closing is hooked so
        /// closing only hides it.
        /// </summary>
        private void CreateProgressBarForm() {
            try {
                _progressBarForm = new ProgressBarForm
                                        {
                                            Text = Resources.RecognitionProgress
                };
              _progressBarForm.Cancelled += buttonCancelRecognize_Click_fromProgressBar;
                var wndWord = GetAppHandle();
                // Reading Handle makes WinForms create the native window if it does not exist yet,
                // so SetParent has a real window to re-parent.
                var progressBarHandle = _progressBarForm.Handle;

                SetParent(progressBarHandle, new IntPtr(wndWord));
                _progressBarForm.Closing += _progressBarForm_Closing;
            } catch (Exception e) {
                TranscriberLogic.Error("CreateProgressBarForm", e);
            }
        }

        /// <summary>
        /// On Windows 10 and later the parent is set through SetWindowLongPtr with index -8; on
        /// older systems through the SetParent API.
        /// </summary>
        private void SetParent(IntPtr hwndChild, IntPtr hwndParent) {
            if (Environment.OSVersion.Version.Major >= 10) {               
                TranscrAddin.Forms.Win32.SetWindowLongPtr(hwndChild, -8, hwndParent);
            }
            else {
                TranscrAddin.Forms.Win32.SetParent(hwndChild, hwndParent);
            }
        }

        /// <summary>
        /// Adds a temporary, non-menu command bar at the top and fills it with the seven transport
        /// buttons, all text-only because no picture name is given. A failure part way leaves the
        /// buttons made so far in place and only logs.
        /// </summary>
        private void CreatePlayerToolBar() {
            try {
                playerToolBar = ThisApplication.CommandBars.Add(playerToolbarName, MsoBarPosition.msoBarTop, false, true);
                buttonPlay = AddToolButton(playerToolBar, Resources.TranscrMenuPlay, Resources.TranscrMenuPlayTT, "", buttonPlay_Click);
                buttonPause = AddToolButton(playerToolBar, Resources.TranscrMenuPause, Resources.TranscrMenuPauseTT, "", buttonPause_Click);
                buttonStop = AddToolButton(playerToolBar, Resources.TranscrMenuStop, Resources.TranscrMenuStopTT, "", buttonStop_Click);
                buttonRewindBackward = AddToolButton(playerToolBar, Resources.TranscrMenuBRwd, Resources.TranscrMenuBRwdTT, "", buttonRewindBackward_Click);
                buttonRewindForward = AddToolButton(playerToolBar, Resources.TranscrMenuFRwd, Resources.TranscrMenuFRwdTT, "", buttonRewindForward_Click);
                buttonDeaccelerate = AddToolButton(playerToolBar, Resources.TranscrMenuDeac, Resources.TranscrMenuDeacTT, "", buttonDeaccelerate_Click);
                buttonAccelerate = AddToolButton(playerToolBar, Resources.TranscrMenuAc, Resources.TranscrMenuAcTT, "", buttonAccelerate_Click);
                playerToolBar.Visible = true;
            } catch (Exception e) {
                TranscriberLogic.Error(e.Message + " CreatePlayerToolBar error", e.StackTrace);
            }
        }

        /// <summary>
        /// Fills the transcriber toolbar in this order: file-name box, Open, position box, Go to
        /// text, the two bookmark buttons, player window, Ring, Mode, record start and stop,
        /// Options. CreateSpeakersItems appends the speaker buttons after these later.
        /// </summary>
        private void CreateTranscriberToolbar() {
            try {
                transcriberToolBar = ThisApplication.CommandBars.Add(transcrToolbarName, MsoBarPosition.msoBarTop, false, true);
                toolbLabelFile = (CommandBarComboBox)transcriberToolBar.Controls.Add(MsoControlType.msoControlEdit, Missing.Value, Missing.Value, Missing.Value, true);
                toolbLabelFile.TooltipText = Resources.SoundFileNameTT;
                buttonOpenFile = AddToolButton(transcriberToolBar, Resources.TranscrMenuOpen, Resources.TranscrMenuOpenTT, "open.png", buttonOpenFile_Click);
                toolbEditPos = (CommandBarComboBox)transcriberToolBar.Controls.Add(MsoControlType.msoControlEdit, Missing.Value, Missing.Value, Missing.Value, true);
                toolbEditPos.TooltipText = Resources.SoundFileSizeTT;
                toolbEditPos.Change += toolbEditPos_Change;
                buttonGotoText = AddToolButton(transcriberToolBar, Resources.TranscrMenuGoTo, Resources.TranscrMenuGoToTT, "gotoText.png", buttonGotoText_Click);
                buttonPlayFromLeftBm = AddToolButton(transcriberToolBar, Resources.TranscrMenuLeft, Resources.TranscrMenuLeftTT, "playFromLeftBm.png", buttonPlayFromLeftBm_Click);
                buttonPlayFromRightBm = AddToolButton(transcriberToolBar, Resources.TranscrMenuRight, Resources.TranscrMenuRightTT, "playFromRightBm.png", buttonPlayFromRightBm_Click);
                buttonShowPlayerWindow = AddToolButton(transcriberToolBar, Resources.TranscrMenuPlWnd, Resources.TranscrMenuPlWndTT, "Player.png", buttonShowPlayerWindow_Click);
                buttonRing = AddToolButton(transcriberToolBar, Resources.TranscrMenuRing, Resources.TranscrMenuRingTT, "", buttonRing_Click);
                buttonMode = AddToolButton(transcriberToolBar, Resources.TranscrMenuMode, Resources.TranscrMenuModeTT, "mode.png", buttonMode_Click);
                buttonMicRecord = AddToolButton(transcriberToolBar, Resources.TranscrMenuMicRecord, Resources.TranscrMenuMicRecordTT, "recStart.png", buttonMicRecord_Click);
                buttonMicRecordStop = AddToolButton(transcriberToolBar, Resources.TranscrMenuMicStop, Resources.TranscrMenuMicStopTT, "", buttonMicRecordStop_Click);
                buttonOptions = AddToolButton(transcriberToolBar, Resources.TranscrMenuOptions, Resources.TranscrMenuOptionsTT, "options.png", buttonOptions_Click);
                transcriberToolBar.Visible = true;
            } catch (Exception e) {
                TranscriberLogic.Error(e.Message + " CreateTranscriberToolBar error", e.Source);
            }
        }

        /// <summary>
        /// The recognition toolbar holds Recognize, Cancel and the theme drop-down built by
        /// CreateCombobox from the given theme list.
        /// </summary>
        private void CreateRecognitionToolBar(List<ThemeSelection> themes) {
            try {
                recognitionToolBar = ThisApplication.CommandBars.Add(recognitionToolBarName, MsoBarPosition.msoBarTop, false, true);
                buttonRecognize = AddToolButton(recognitionToolBar, Resources.TranscrMenuRecognize, Resources.TranscrMenuRecognizeTT, "recognize.png", buttonRecognize_Click);
                buttonCancelRecognize = AddToolButton(recognitionToolBar, Resources.TranscrMenuCancelRecognize, Resources.TranscrMenuCancelRecognizeTT, "cancel.png", buttonCancelRecognize_Click);
                themesComboBox = CreateCombobox(recognitionToolBar.Controls, Resources.ChooseTheme, Resources.ChooseThemeTT, themes);
                recognitionToolBar.Visible = true;
            } catch (Exception e) {
                TranscriberLogic.Error(e.Message + " CreateRecognitionToolBar error", e.Source);
            }
        }

        /// <summary>
        /// The Transcriber menu of the main menu bar, with the same commands as the toolbars.
        /// </summary>
        private void CreateMenuBarItems() {
            try {
                // Forces a fresh lookup of the main menu bar; without it there is no bar to add
                // the popup to, so the method gives up.
                if (!FindMainMenus(true)) {
                    TranscriberLogic.Error("!FindMainMenus", "CreateMenuBarItems");
                    return;
                }

                // The popup is added as a temporary control. Its items use the same click handlers
                // as the toolbar buttons, so a menu click and a toolbar click run identical code;
                // Help and About exist only here.
                transcrMenu = (CommandBarPopup)mainMenuBar.Controls.Add(MsoControlType.msoControlPopup, Missing.Value, Missing.Value, Missing.Value, true);
                transcrMenu.Caption = transcrMenuCaption;
                transcrMenu.TooltipText = Resources.TranscrMenuTT;
                menuItemOpenFile = AddMenuItem(Resources.TranscrMenuOpen, Resources.TranscrMenuOpenTT, "open.png", buttonOpenFile_Click);
                menuItemPlay = AddMenuItem(Resources.TranscrMenuPlay, Resources.TranscrMenuPlayTT, "", buttonPlay_Click);
                menuItemPause = AddMenuItem(Resources.TranscrMenuPause, Resources.TranscrMenuPauseTT, "", buttonPause_Click);
                menuItemStop = AddMenuItem(Resources.TranscrMenuStop, Resources.TranscrMenuStopTT, "", buttonStop_Click);
                menuItemRewindBackward = AddMenuItem(Resources.TranscrMenuBRwd, Resources.TranscrMenuBRwdTT, "", buttonRewindBackward_Click);
                menuItemRewindForward = AddMenuItem(Resources.TranscrMenuFRwd, Resources.TranscrMenuFRwdTT, "", buttonRewindForward_Click);
                menuItemDeaccelerate = AddMenuItem(Resources.TranscrMenuDeac, Resources.TranscrMenuDeacTT, "", buttonDeaccelerate_Click);
                menuItemAccelerate = AddMenuItem(Resources.TranscrMenuAc, Resources.TranscrMenuAcTT, "", buttonAccelerate_Click);
                menuItemGotoText = AddMenuItem(Resources.TranscrMenuGoTo, Resources.TranscrMenuGoToTT, "gotoText.png", buttonGotoText_Click);
                menuItemPlayFromLeftBm = AddMenuItem(Resources.TranscrMenuLeft, Resources.TranscrMenuLeftTT, "playFromLeftBm.png", buttonPlayFromLeftBm_Click);
                menuItemPlayFromRightBm = AddMenuItem(Resources.TranscrMenuRight, Resources.TranscrMenuRightTT, "playFromRightBm.png", buttonPlayFromRightBm_Click);
                menuItemShowPlayerWindow = AddMenuItem(Resources.TranscrMenuPlWnd, Resources.TranscrMenuPlWndTT, "Player.png", buttonShowPlayerWindow_Click);
                menuItemRing = AddMenuItem(Resources.TranscrMenuRing, Resources.TranscrMenuRingTT, "", buttonRing_Click);
                menuItemMode = AddMenuItem(Resources.TranscrMenuMode, Resources.TranscrMenuModeTT, "mode.png", buttonMode_Click);
                menuItemMicRecord = AddMenuItem(Resources.TranscrMenuMicRecord, Resources.TranscrMenuMicRecordTT, "recStart.png", buttonMicRecord_Click);
                menuItemMicRecordStop = AddMenuItem(Resources.TranscrMenuMicStop, Resources.TranscrMenuMicStopTT, "", buttonMicRecordStop_Click);
                menuItemRecognize = AddMenuItem(Resources.TranscrMenuRecognize, Resources.TranscrMenuRecognizeTT, "recognize.png", buttonRecognize_Click);
                menuItemCancelRecognize = AddMenuItem(Resources.TranscrMenuCancelRecognize, Resources.TranscrMenuCancelRecognizeTT, "cancel.png", buttonCancelRecognize_Click);
                menuItemOptions = AddMenuItem(Resources.TranscrMenuOptions, Resources.TranscrMenuOptionsTT, "options.png", buttonOptions_Click);
                menuItemHelp = AddMenuItem(Resources.TranscrMenuHelp, Resources.TranscrMenuHelpTT, "", buttonHelp_Click);
                menuItemAbout = AddMenuItem(Resources.TranscrMenuAbout, Resources.TranscrMenuAboutTT, "", buttonAbout_Click);
            } catch (Exception e) {
                TranscriberLogic.Error(e.Message + " CreateMenuBarItems error", e.Source);
            }
        }

        /// <summary>
        /// Attach and detach items in the Tools menu, present whatever the document.
        /// </summary>
        public void CreateMenuBarAttachDetachItems() {
            // Set only after both items were added, so a failed attempt can be tried again while a
            // successful one is never repeated.
            if (m_bAttachDetachItemsCreated) {
                return;
            }
            try {
                if (!FindMainMenus(true)) {
                    TranscriberLogic.Error("!FindMainMenus", "CreateMenuBarAttachDetachItems");
                    return;
                }
                // Position -1 makes CreateMenuButton pass Missing.Value, which appends the item at
                // the end of the Tools menu.
                menuItemTranscrAttach = CreateMenuButton(toolsMenu, Resources.TranscrMenuAttach, Resources.TranscrMenuAttachTT, "", -1);
                menuItemTranscrAttach.Click += buttonTranscrAttach_Click;
                menuItemTranscrDetach = CreateMenuButton(toolsMenu, Resources.TranscrMenuDetach, Resources.TranscrMenuDetachTT, "", -1);
                menuItemTranscrDetach.Click += buttonTranscrDetach_Click;
                m_bAttachDetachItemsCreated = true;
            } catch (Exception e) {
                TranscriberLogic.Error("CreateMenuBarAttachDetachItems error", e);
            }
        }

        /// <summary>
        /// One toolbar button and one menu item per speaker, paired by index; each inserts its
        /// caption as a speaker heading.
        /// </summary>
        public void CreateSpeakersItems(System.Collections.Specialized.StringCollection speakers) {
            // Old speaker controls are removed first, so each call replaces the set instead of
            // appending. The loop stops early if either the toolbar or the menu is missing.
            // Pictures cycle through five images: i = 0 gives man1.bmp, i = 4 man5.bmp, i = 5
            // man1.bmp again. The ribbon is refreshed whether or not creation succeeded.
            DeleteSpeakersToolbarButtons();
            try {
                for (int i = 0; i < speakers.Count && transcriberToolBar != null && transcrMenu != null; i++) {
                    string pictureResName = "man" + (i % 5 + 1) + ".bmp";
                    _buttonsSpeakers.Add(AddToolButton(transcriberToolBar, speakers[i], Resources.TranscrMenuSpeakerReplicaTT, pictureResName, buttonInsertSpeakerReplica_Click));
                    _menuItemsSpeakers.Add(AddMenuItem(speakers[i], Resources.TranscrMenuSpeakerReplicaTT, pictureResName, buttonInsertSpeakerReplica_Click));
                }
            } catch (Exception e) {
                TranscriberLogic.Error("CreateSpeakersItems error", e);
            }
            UpdateRibbon();
        }

        /// <summary>
        /// Both lists are cleared in finally, so they never keep references to controls that a
        /// failed Delete left behind or already removed.
        /// </summary>
        private void DeleteSpeakersToolbarButtons() {
            try {
                foreach (CommandBarButton button in _buttonsSpeakers) {
                    button.Delete(false);
                }
                foreach (CommandBarButton menuItem in _menuItemsSpeakers) {
                    menuItem.Delete(false);
                }
            } catch (Exception e) {
                TranscriberLogic.Logger.Debug("Удаление кнопок дикторов", e);
            } finally {
                _buttonsSpeakers.Clear();
                _menuItemsSpeakers.Clear();
            }
        }

        /// <summary>
        /// Every transport button field is set to null in finally, even if a Delete throws, so
        /// later code never calls into a deleted control through these fields.
        /// </summary>
        private void DeletePlayerToolbarButtons() {
            try {
                foreach (CommandBarButton button in new[] { buttonPlay, buttonPause, buttonStop, buttonRewindBackward, buttonRewindForward, buttonDeaccelerate, buttonAccelerate }) {
                    if (button != null) {
                        button.Delete(false);
                    }
                }
            } catch (Exception e) {
                TranscriberLogic.Logger.Debug("Удаление кнопок плеера", e);
            } finally {
                buttonPlay = buttonPause = buttonStop = buttonRewindBackward = buttonRewindForward = buttonDeaccelerate = buttonAccelerate = null;
            }
        }

        /// <summary>
        /// Appends to transcrMenu; the click handler is attached only when the item was created,
        /// and null is returned on failure.
        /// </summary>
        private CommandBarButton AddMenuItem(string caption, string tip, string pictureResName, _CommandBarButtonEvents_ClickEventHandler click) {
            CommandBarButton menuItem = CreateMenuButton(transcrMenu, caption, tip, pictureResName, -1);
            if (menuItem != null) {
                menuItem.Click += click;
            }
            return menuItem;
        }

        /// <summary>
        /// Same as AddMenuItem but for a toolbar; the handler is attached only to a created button.
        /// </summary>
        private CommandBarButton AddToolButton(CommandBar toolBar, string caption, string tip, string pictureResName, _CommandBarButtonEvents_ClickEventHandler click) {
            CommandBarButton button = CreateToolButton(toolBar, caption, tip, pictureResName);
            if (button != null) {
                button.Click += click;
            }
            return button;
        }

        /// <summary>
        /// The host's main window; the add-in runs in the host's process.
        /// </summary>
        private int GetAppHandle() {
            // The add-in runs in Word's process, so the current process's main window is Word's.
            // The value is cached until UninitMainWindowHandle resets it to 0.
            if (applicationWindowHandle.hwndWord == 0) {
                applicationWindowHandle.hwndWord = (int)System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            }
            return applicationWindowHandle.hwndWord;
        }

        /// <summary>
        /// Needs CreateUi to have run first. For each configured hotkey, SetShortCutKeyBinding
        /// drops whatever Word had bound to that combination and binds it to the named macro. On
        /// success the key text is shown as the menu item's shortcut and appended to the toolbar
        /// tooltip; a failed binding leaves both unchanged. Play and Pause share one key.
        /// </summary>
        public void CreateShortCuts() {
            try {
                //delete default word shortcuts
                HotKeys keys = m_transcrOptions.HotKeys;

                if (playerToolBar == null) {
                    //если лазать по меню или кнопке старой панели тулбара с несуществующими хэндлами куллится вся Ворд
                    return;
                }

                KeyBinding binding = SetShortCutKeyBinding("trSAPlayerPlayOrPause", keys.PlayPause);
                if (binding != null) {
                    menuItemPlay.ShortcutText = menuItemPause.ShortcutText = binding.KeyString;
                    buttonPlay.TooltipText = Resources.TranscrMenuPlayTT + "  (" + binding.KeyString + ")";
                    buttonPause.TooltipText = Resources.TranscrMenuPauseTT + "  (" + binding.KeyString + ")";
                }

                binding = SetShortCutKeyBinding("trSAPlayerStop", keys.Stop);
                if (binding != null) {
                    menuItemStop.ShortcutText = binding.KeyString;
                    buttonStop.TooltipText = Resources.TranscrMenuStopTT + "  (" + binding.KeyString + ")";
                }

                binding = SetShortCutKeyBinding("trSAPlayerBackwardRewind", keys.RewindBackward);
                if (binding != null) {
                    menuItemRewindBackward.ShortcutText = binding.KeyString;
                    buttonRewindBackward.TooltipText = Resources.TranscrMenuBRwdTT + "  (" + binding.KeyString + ")";
                }

                binding = SetShortCutKeyBinding("trSAPlayerForwardRewind", keys.RewindForward);
                if (binding != null) {
                    menuItemRewindForward.ShortcutText = binding.KeyString;
                    buttonRewindForward.TooltipText = Resources.TranscrMenuFRwdTT + "  (" + binding.KeyString + ")";
                }

                binding = SetShortCutKeyBinding("trSAPlayerAccelerate", keys.Accelerate);
                if (binding != null) {
                    menuItemAccelerate.ShortcutText = binding.KeyString;
                    buttonAccelerate.TooltipText = Resources.TranscrMenuAcTT + "  (" + binding.KeyString + ")";
                }

                binding = SetShortCutKeyBinding("trSAPlayerDeaccelerate", keys.Deaccelerate);
                if (binding != null) {
                    menuItemDeaccelerate.ShortcutText = binding.KeyString;
                    buttonDeaccelerate.TooltipText = Resources.TranscrMenuDeacTT + "  (" + binding.KeyString + ")";
                }

                binding = SetShortCutKeyBinding("trSAPlayerGotoText", keys.GotoText);
                if (binding != null) {
                    menuItemGotoText.ShortcutText = binding.KeyString;
                    buttonGotoText.TooltipText = Resources.TranscrMenuGoToTT + "  (" + binding.KeyString + ")";
                }

                binding = SetShortCutKeyBinding("trSAPlayerPlayFromLeftBm", keys.PlayFromLeftBm);
                if (binding != null) {
                    menuItemPlayFromLeftBm.ShortcutText = binding.KeyString;
                    buttonPlayFromLeftBm.TooltipText = Resources.TranscrMenuLeftTT + "  (" + binding.KeyString + ")";
                }


                binding = SetShortCutKeyBinding("trSAPlayerPlayFromRightBm", keys.PlayFromRightBm);
                if (binding != null) {
                    menuItemPlayFromRightBm.ShortcutText = binding.KeyString;
                    buttonPlayFromRightBm.TooltipText = Resources.TranscrMenuRightTT + "  (" + binding.KeyString + ")";

                }

                binding = SetShortCutKeyBinding("trSAPlayerRing", keys.Ring);
                if (binding != null) {
                    menuItemRing.ShortcutText = binding.KeyString;
                    buttonRing.TooltipText = Resources.TranscrMenuRingTT + "  (" + binding.KeyString + ")";

                }

            } catch (Exception e) {
                TranscriberLogic.Error(e.Message + " CreateShortCuts error", e.Source);
            }
        }

        /// <summary>
        /// Icon-and-caption style used both when buttons are created and when
        /// CorrectToolBarCaptionsDisplay re-applies it.
        /// </summary>
        private Microsoft.Office.Core.MsoButtonStyle ToolBarButtonsDisplayStyle {
            get { return Microsoft.Office.Core.MsoButtonStyle.msoButtonIconAndWrapCaption; }
        }

        /// <summary>
        /// Re-applies the display style to every stored button across all three toolbars;
        /// buttonOptions_Click calls it after the options dialog.
        /// </summary>
        internal void CorrectToolBarCaptionsDisplay()
        {
            if (playerToolBar == null)
            {
                return;
            }

            Microsoft.Office.Core.MsoButtonStyle buttonStyle = ToolBarButtonsDisplayStyle;
            buttonRewindForward.Style =
                buttonRewindBackward.Style =
                    buttonAccelerate.Style =
                        buttonDeaccelerate.Style =
                            buttonPlay.Style = buttonPause.Style = buttonStop.Style = buttonOpenFile.Style = buttonGotoText.Style = buttonPlayFromLeftBm.Style =
                                                                                                                                   buttonPlayFromRightBm.Style =
                                                                                                                                   buttonShowPlayerWindow.Style =
                                                                                                                                   buttonRing.Style =
                                                                                                                                   buttonMode.Style =
                                                                                                                                   buttonMicRecord.Style =
                                                                                                                                   buttonMicRecordStop.Style =
                                                                                                                                   buttonRecognize.Style =
                                                                                                                                   buttonCancelRecognize.Style =
                                                                                                                                   buttonOptions.Style = buttonStyle;
        }

        /// <summary>
        /// While recognition runs, a second click does not start again: it toggles the progress
        /// form and mirrors that in the button's pressed state. Otherwise it asks the logic to
        /// start recognizing.
        /// </summary>
        private void buttonRecognize_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            TranscriberLogic.Logger.Debug("buttonRecognize_Click. _isRecognizing=" + _isRecognizing);
            if (_isRecognizing)
            {
                if (_progressBarForm.Visible) {
                    _progressBarForm.Hide();
                    buttonRecognize.State =
                        menuItemRecognize.State = MsoButtonState.msoButtonUp;
                }
                else {
                    _progressBarForm.Location = _progressBarFormLocation;
                    _progressBarForm.Show();

                    buttonRecognize.State =
                        menuItemRecognize.State = MsoButtonState.msoButtonDown;
                }
            }
            else
            {
                raise_OnRecognize();
            }
        }

        /// <summary>
        /// Cancel from the progress form and from the toolbar both end in raise_OnCancelRecognize.
        /// </summary>
        private void buttonCancelRecognize_Click_fromProgressBar(object sender, EventArgs args)
        {
            TranscriberLogic.Logger.Debug("buttonCancelRecognize_Click_fromProgressBar");
            raise_OnCancelRecognize();
        }

        private void buttonCancelRecognize_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            TranscriberLogic.Logger.Debug("buttonCancelRecognize_Click");
            raise_OnCancelRecognize();
        }

        /// <summary>
        /// Looks up Word's current binding for the key code and disables it so the key is free for
        /// the add-in's macro. Errors are logged with the key code and swallowed.
        /// </summary>
        private void RemoveKeyBindingIfExists(int keyCode) {
            try {
                object missing = Missing.Value;
                KeyBinding binding = ThisApplication.KeyBindings.Key(keyCode, ref missing);
                if (binding != null) {
                    TranscriberLogic.Logger.Info("Found KeyBinding " + binding.KeyString + " = " + binding.Command);
                    binding.Disable();
                    TranscriberLogic.Logger.Info("KeyBinding " + binding.KeyString + " disabled");
                }
            } catch (Exception e) {
                TranscriberLogic.Error(e.Message + " RemoveKeyBinding error " + keyCode.ToString(CultureInfo.InvariantCulture), e.Source);
            }
        }

        /// <summary>
        /// Binds the key code to a command of the given name. Returns null on failure, which makes
        /// CreateShortCuts skip updating that shortcut's captions.
        /// </summary>
        private KeyBinding AddKeyBinding(string strWordMacro, int keyCode) {
            try {
                object missingValue = Missing.Value;
                KeyBinding keyBinding = this.ThisApplication.KeyBindings.Add(WdKeyCategory.wdKeyCategoryCommand,
                                                                strWordMacro,
                                                                keyCode, ref missingValue, ref missingValue);
                return keyBinding;
            } catch (Exception e) {
                TranscriberLogic.Error(e.Message + " error AddKeyBinding " + keyCode + "  " + strWordMacro, e.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Searches the active menu bar by caption instead of using transcrMenu, so it works even
        /// after the field was cleared. No menu bar or no matching menu is a no-op.
        /// </summary>
        public void EnableTranscrMenuIfExists(bool enable) {
            try {
                CommandBar menuBar = ThisApplication.CommandBars.ActiveMenuBar;
                if (menuBar == null)
                    return;

                var menu = (CommandBarPopup)FindMenu(menuBar, transcrMenuCaption);
                if (menu != null) {
                    menu.Enabled = enable;
                }
            } catch (Exception exception) {
                TranscriberLogic.Logger.Error(exception);
            }
        }

        /// <summary>
        /// When a field is null, the control is looked up by caption or toolbar name, so controls
        /// left over from an earlier load are removed as well. Each toolbar has its own try so one
        /// failing deletion does not stop the rest.
        /// </summary>
        public void DeleteMenuAndToolBarIfExist() {
            if (!FindMainMenus(false)) {
                TranscriberLogic.Logger.Debug("DeleteMenuAndToolBarIfAre: !FindMainMenus");
                return;
            }

            if (transcrMenu == null) {
                transcrMenu = (CommandBarPopup) FindMenu(transcrMenuCaption);
            }
            if (transcrMenu != null) {
                TranscriberLogic.Logger.Info("Found Transcriber menu '" + transcrMenu.TooltipText + "' deleting!!!");
                transcrMenu.Delete(false);
                transcrMenu = null;
            }

            try {
                if (playerToolBar == null) {
                    playerToolBar = ThisApplication.CommandBars[playerToolbarName];
                }
                if (playerToolBar != null) {
                    TranscriberLogic.Logger.Info("Found Transcriber ToolBar '" + playerToolBar.Name + "' deleting!!!");
                    playerToolBar.Delete();
                    playerToolBar = null;
                }
            } catch (Exception exception) {
                TranscriberLogic.Logger.Error(exception);
            }

            try {
                if (recognitionToolBar == null) {
                    recognitionToolBar = ThisApplication.CommandBars[recognitionToolBarName];
                }
                if (recognitionToolBar != null) {
                    TranscriberLogic.Logger.Info("Found Transcriber ToolBar '" + recognitionToolBar.Name + "' deleting!!!");
                    recognitionToolBar.Delete();
                    recognitionToolBar = null;
                }
            }  catch (Exception exception) {
                TranscriberLogic.Logger.Error(exception);
            }

            try {
                if (transcriberToolBar == null) {
                    transcriberToolBar = ThisApplication.CommandBars[transcrToolbarName];
                }
                if (transcriberToolBar != null) {
                    TranscriberLogic.Logger.Info("Found Transcriber ToolBar '" + transcriberToolBar.Name + "' deleting!!!");
                    transcriberToolBar.Delete();
                    transcriberToolBar = null;
                }
            }  catch (Exception exception) {
                TranscriberLogic.Logger.Error(exception);
            }
        }

        /// <summary>
        /// With false, cached menus are reused; with true, both are re-read. The menu bar comes
        /// from the attached document when there is one, otherwise from the application. The Tools
        /// popup is located by a fixed control id. Returns false if either lookup finds nothing.
        /// </summary>
        public bool FindMainMenus(bool bUpdateEvenIfNotNull) {
            if (mainMenuBar == null || bUpdateEvenIfNotNull) {
                mainMenuBar = ThisDocument != null ? ThisDocument.CommandBars.ActiveMenuBar : ThisApplication.CommandBars.ActiveMenuBar;
                if (mainMenuBar == null) {
                    return false;
                }
            }

            if (toolsMenu == null || bUpdateEvenIfNotNull) {
                object id = 30007;
                object missing = Missing.Value;
                toolsMenu = (CommandBarPopup) mainMenuBar.FindControl(missing, id, missing, missing, missing);
                if (toolsMenu == null) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The action is stored before the null check so PlayPause knows the player state even when
        /// the legacy toolbars were never built.
        /// </summary>
        public void UpdateUi(TranscriberPlayerWrapper.PlayerActions action) {
            try {
                _currentPlayerAction = action;

                if (playerToolBar == null) {
                    return;
                }

                // Speaker buttons are disabled only when the document is protected with
                // wdAllowOnlyReading; other protection types leave them enabled.
                for (int i = 0; i < _buttonsSpeakers.Count; i++) {
                    var button = (CommandBarButton)_buttonsSpeakers[i];
                    var menuItem = (CommandBarButton) _menuItemsSpeakers[i];
                    button.Enabled = menuItem.Enabled = !(ThisDocument.ProtectionType == WdProtectionType.wdAllowOnlyReading);
                }

                try {
                    menuItemMode.Enabled = buttonMode.Enabled = true;
                } catch (Exception exception) {
                    TranscriberLogic.Logger.Debug("TUI.UpdateUI: ", exception);
                }

                // Playing: Play, Open and Record off, Pause, Stop and rewinds on. Paused: Play,
                // Open and Record on, Pause off. Stopped and NotLoaded: Pause and Stop off, Open
                // follows !m_isRecording and Ring pops up. NotLoaded also disables both rewinds.
                switch (action) {
                    case TranscriberPlayerWrapper.PlayerActions.Playing:
                        menuItemPlay.Enabled = buttonPlay.Enabled = false;
                        menuItemPause.Enabled = buttonPause.Enabled = true;
                        menuItemStop.Enabled = buttonStop.Enabled = true;
                        buttonOpenFile.Enabled = menuItemOpenFile.Enabled = false;
                        menuItemMicRecord.Enabled = buttonMicRecord.Enabled = false;
                        menuItemRewindBackward.Enabled = buttonRewindBackward.Enabled = true;
                        menuItemRewindForward.Enabled = buttonRewindForward.Enabled = true;
                        break;
                    case TranscriberPlayerWrapper.PlayerActions.Paused:
                        menuItemPlay.Enabled = buttonPlay.Enabled = true;
                        menuItemPause.Enabled = buttonPause.Enabled = false;
                        menuItemStop.Enabled = buttonStop.Enabled = true;
                        buttonOpenFile.Enabled = menuItemOpenFile.Enabled = true;
                        menuItemMicRecord.Enabled = buttonMicRecord.Enabled = true;
                        menuItemRewindBackward.Enabled = buttonRewindBackward.Enabled = true;
                        menuItemRewindForward.Enabled = buttonRewindForward.Enabled = true;
                        break;
                    case TranscriberPlayerWrapper.PlayerActions.Stopped:
                        menuItemPlay.Enabled = buttonPlay.Enabled = true;
                        menuItemPause.Enabled = buttonPause.Enabled = false;
                        menuItemStop.Enabled = buttonStop.Enabled = false;
                        buttonOpenFile.Enabled = menuItemOpenFile.Enabled = !m_isRecording;
                        menuItemMicRecord.Enabled = buttonMicRecord.Enabled = true;
                        menuItemRewindBackward.Enabled = buttonRewindBackward.Enabled = true;
                        menuItemRewindForward.Enabled = buttonRewindForward.Enabled = true;
                        menuItemRing.State = buttonRing.State = Microsoft.Office.Core.MsoButtonState.msoButtonUp;
                        break;
                    case TranscriberPlayerWrapper.PlayerActions.NotLoaded:
                        menuItemPlay.Enabled = buttonPlay.Enabled = true;
                        menuItemPause.Enabled = buttonPause.Enabled = false;
                        menuItemStop.Enabled = buttonStop.Enabled = false;
                        buttonOpenFile.Enabled = menuItemOpenFile.Enabled = !m_isRecording;
                        menuItemMicRecord.Enabled = buttonMicRecord.Enabled = true;
                        menuItemRewindBackward.Enabled = buttonRewindBackward.Enabled = false;
                        menuItemRewindForward.Enabled = buttonRewindForward.Enabled = false;
                        menuItemRing.State = buttonRing.State = Microsoft.Office.Core.MsoButtonState.msoButtonUp;
                        break;
                    default:
                        TranscriberLogic.Error("Action?", action.ToString());
                        break;
                }

                // Ring is usable only while audio is playing or paused.
                menuItemRing.Enabled = buttonRing.Enabled = action == TranscriberPlayerWrapper.PlayerActions.Playing ||
                                                            action == TranscriberPlayerWrapper.PlayerActions.Paused;
                UpdateMicRecUi();

            } catch (Exception e) {
                TranscriberLogic.Error(e.Message + " UpdateUI error", e.Source);
            }
        }

        /// <summary>
        /// Removes speaker items, transport buttons, the popup and all three toolbars. Each field
        /// is set to null in finally, so playerToolBar and the others read as gone even if a Delete
        /// failed, and a later CreateUi passes its guard and can rebuild.
        /// </summary>
        public void DeleteAll() {
            DeleteSpeakersToolbarButtons();

            DeletePlayerToolbarButtons();

            try {
                try {
                    if (transcrMenu != null) {
                        transcrMenu.Delete(false);
                    }
                } catch (Exception e) {
                    TranscriberLogic.Logger.Debug("Удаление transcrMenu", e);
                }
            } finally {
                transcrMenu = null;
                menuItemPlay = menuItemPause = menuItemStop = menuItemOpenFile = menuItemGotoText = menuItemPlayFromLeftBm = menuItemPlayFromRightBm = menuItemShowPlayerWindow = menuItemRing = menuItemMode = menuItemMicRecord = menuItemMicRecordStop = menuItemOptions = menuItemAbout = menuItemHelp = menuItemRewindForward = menuItemRewindBackward = menuItemAccelerate = menuItemDeaccelerate = null;
            }
            
            try {
                try {
                    if (playerToolBar != null) {
                        playerToolBar.Delete();
                    }
                } catch (Exception e) {
                    TranscriberLogic.Logger.Debug("Удаление playerToolBar", e);
                }
            } finally {
                playerToolBar = null;
            }

            try {
                try {
                    if (recognitionToolBar != null) {
                        recognitionToolBar.Delete();
                    }
                } catch (Exception e) {
                    TranscriberLogic.Logger.Debug("Удаление recognitionToolBar", e);
                }
            } finally {
                recognitionToolBar = null;
            }

            try {
               try {
                    if (transcriberToolBar != null) {
                        transcriberToolBar.Delete();
                    }
                } catch (Exception e) {
                    TranscriberLogic.Logger.Debug("Удаление transcriberToolBar", e);
                }
            } finally {
                transcriberToolBar = null;
            }
        }

        /// <summary>
        /// BuildKeyCode combines the key with up to three modifier arguments; absent modifiers are
        /// passed as Missing.Value. Returns null when the key code or binding cannot be made.
        /// </summary>
        private KeyBinding SetShortCutKeyBinding(string macroName, WdKey key,
                                                 object a, object b, object c) {
            try {
                int i = ThisApplication.BuildKeyCode(key, ref a, ref b, ref c);
                return AddKeyBinding(macroName, i);
            } catch (Exception e) {
                TranscriberLogic.Logger.Error("ShortCutKeyBinding : Не удалось забиндить комбинацию клавиш", e);
            }
            return null;
        }

        /// <summary>
        /// Builds the key code the same way as SetShortCutKeyBinding and disables any existing
        /// binding for it.
        /// </summary>
        private void RemoveShortCutKeyBinding(WdKey key,
                                                 object a, object b, object c) {
            try {
                int keyCode = ThisApplication.BuildKeyCode(key, ref a, ref b, ref c);
                RemoveKeyBindingIfExists(keyCode);
            } catch (Exception e) {
                TranscriberLogic.Logger.Error("ShortCutKeyBinding : Не удалось забиндить комбинацию клавиш", e);
            }
        }

        /// <summary>
        /// Keys.None means the hotkey is unset, so there is nothing to remove.
        /// </summary>
        private void RemoveShortCutKeyBinding(Keys keys)
        {
            if (keys == Keys.None)
            {
                return;
            }

            // & binds tighter than ^, so each term is either 0 or the modifier bit that is set,
            // and the XOR clears it, leaving the bare key. Example: Keys.Control | Keys.F5 is
            // 0x20074; 0x20074 ^ 0 ^ 0x20000 ^ 0 gives 0x74.
            WdKey key = (WdKey)((int)keys ^ (int)keys & (int)Keys.Alt ^ (int)keys & (int)Keys.Control ^ (int)keys & (int)Keys.Shift);
            object oCtrlKeyFlag = keys.HasFlag(System.Windows.Forms.Keys.Control) ? (object)WdKey.wdKeyControl : Missing.Value;
            object oShiftKeyFlag = keys.HasFlag(System.Windows.Forms.Keys.Shift) ? (object)WdKey.wdKeyShift : Missing.Value;
            object oAltKeyFlag = keys.HasFlag(System.Windows.Forms.Keys.Alt) ? (object)WdKey.wdKeyAlt : Missing.Value;
            RemoveShortCutKeyBinding(key, oCtrlKeyFlag, oShiftKeyFlag, oAltKeyFlag);
        }

        /// <summary>
        /// Removes whatever Word had bound to the combination, then binds it to macroName; returns
        /// null for Keys.None or on failure.
        /// </summary>
        private KeyBinding SetShortCutKeyBinding(string macroName, Keys keys)
        {
            if(keys == Keys.None)
            {
                return null;
            }

            WdKey key = (WdKey)((int)keys ^ (int)keys & (int)Keys.Alt ^ (int)keys & (int)Keys.Control ^ (int)keys & (int)Keys.Shift);
            object oCtrlKeyFlag = ((keys & Keys.Control) == Keys.Control) ? (object)WdKey.wdKeyControl : Missing.Value;
            object oShiftKeyFlag = ((keys & Keys.Shift) == Keys.Shift) ? (object)WdKey.wdKeyShift : Missing.Value;
            object oAltKeyFlag = ((keys & Keys.Alt) == Keys.Alt) ? (object)WdKey.wdKeyAlt : Missing.Value;
            RemoveShortCutKeyBinding(key, oCtrlKeyFlag, oShiftKeyFlag, oAltKeyFlag);
            return SetShortCutKeyBinding(macroName, key, 
                oCtrlKeyFlag, 
                oShiftKeyFlag, 
                oAltKeyFlag);
        }

        /// <summary>
        /// Removes Word bindings for every hotkey in oldKeys; entries set to Keys.None are skipped
        /// by the Keys overload.
        /// </summary>
        public void UnbindPlayerShortCuts(HotKeys oldKeys)
        {
            RemoveShortCutKeyBinding(oldKeys.PlayPause);
            RemoveShortCutKeyBinding(oldKeys.Stop);
            RemoveShortCutKeyBinding(oldKeys.RewindBackward);
            RemoveShortCutKeyBinding(oldKeys.RewindForward);
            RemoveShortCutKeyBinding(oldKeys.Accelerate);
            RemoveShortCutKeyBinding(oldKeys.Deaccelerate);
            RemoveShortCutKeyBinding(oldKeys.PlayFromLeftBm);
            RemoveShortCutKeyBinding(oldKeys.PlayFromRightBm);
            RemoveShortCutKeyBinding(oldKeys.Ring);
            RemoveShortCutKeyBinding(oldKeys.GotoText);
        }

        /// <summary>
        /// iSection records the last step reached and is included in the error log, so the log
        /// shows where creation stopped. A negative nPosBefore appends the item at the end.
        /// </summary>
        private CommandBarButton CreateMenuButton(CommandBarPopup parent, string caption, string tip,
                                                  string pictureResName, int nPosBefore) {
            int iSection = 0;

            try {
                iSection = 1;
                object before = nPosBefore >= 0 ? (object)nPosBefore : Missing.Value;

                iSection = 2;
#pragma warning disable 618
                // The tooltip passed on has a trailing space added.
                CommandBarButton commandBarButton = CreateButton(parent.Controls, caption, tip + " ", pictureResName, Missing.Value, before);
#pragma warning restore 618
                iSection = 3;
                if (commandBarButton == null) {
                    iSection = 4;
                    TranscriberLogic.Error("CreateMenuButton failed!! ", caption);
                }
                iSection = 5;
                return commandBarButton;
            } catch (Exception e) {
                TranscriberLogic.Error(e.Message + iSection + " CreateMenuButton error!! " + caption, e.Source);
            }

            return null;
        }

        /// <summary>
        /// A failure to set the style is logged but the button is still returned and usable.
        /// </summary>
        private CommandBarButton CreateToolButton(CommandBar parent, string caption, string tip, string pictureResName) {
            CommandBarButton commandBarButton = CreateButton(parent.Controls, caption, tip, pictureResName, Missing.Value, Missing.Value);
            if (commandBarButton == null)
                return null;
            try {
                commandBarButton.Style = ToolBarButtonsDisplayStyle;
            } catch (Exception e) {
                TranscriberLogic.Error(e.Message + " CreateToolButton error!! " + caption, e.Source);
            }
            return commandBarButton;
        }

        /// <summary>
        /// Returns null when Add fails; if a later step throws, the partly configured button is
        /// returned.
        /// </summary>
        private CommandBarButton CreateButton(CommandBarControls controls, string caption, string tip, string pictureResName, object id, object before) {
            CommandBarButton commandBarButton = null;
            try {
                commandBarButton = (CommandBarButton)controls.Add(MsoControlType.msoControlButton, id, Missing.Value, before, true);
                // The tag joins caption, the control's hash code, picture name, tooltip and parent
                // name, so two buttons with the same caption still get different tags.
                commandBarButton.Tag = caption + commandBarButton.GetHashCode() + pictureResName + tip + commandBarButton.Parent.Name;
                commandBarButton.Caption = caption;
                commandBarButton.TooltipText = tip;
                
                // An empty picture name means a text-only control.
                if (pictureResName != "") {
                    SetButtonPicture(commandBarButton, pictureResName);
                }
                commandBarButton.Enabled = true;
                commandBarButton.Visible = true;
            } catch (Exception e) {
                TranscriberLogic.Error(e.Message + "\nCreateButton(" + caption + ", " + pictureResName + ") error!! " , e.Source);
            }
            return commandBarButton;
        }

        /// <summary>
        /// CommandBarComboBox list indices are 1-based and 0 means no selection. With themes [A,
        /// B(selected), C], B is at list index 1 and ListIndex becomes 2. If no theme is marked
        /// selected, the first entry is chosen. The width is doubled to fit theme names.
        /// </summary>
        private CommandBarComboBox CreateCombobox(CommandBarControls controls, string caption, string tip, 
            IEnumerable<ThemeSelection> items)
        {
            CommandBarComboBox commandCombo = null;
            try {
                commandCombo = (CommandBarComboBox)controls.Add(MsoControlType.msoControlDropdown, Missing.Value, Missing.Value, Missing.Value, true);
                commandCombo.Tag = caption + commandCombo.GetHashCode() + tip + commandCombo.Parent.Name;
                commandCombo.Caption = caption;
                commandCombo.TooltipText = tip;

                List<ThemeSelection> list = items.ToList();
                foreach (ThemeSelection item in list) {
                    commandCombo.AddItem(item.Name, Missing.Value);
                    if (item.IsSelected) {
                        // If more than one theme is marked selected, the last one wins.
                        commandCombo.ListIndex = list.IndexOf(item) + 1;
                    }
                }

                if (commandCombo.ListCount > 0 &&
                    commandCombo.ListIndex == 0)
                {
                    commandCombo.ListIndex = 1;
                }

                commandCombo.Width *= 2;
                commandCombo.Enabled = true;
                commandCombo.Visible = true;
            } catch (Exception e) {
                TranscriberLogic.Error(e.Message + "\nCreateCombobox(" + caption + ", ) error!! ", e.StackTrace);
            }
            return commandCombo;
        }

        /// <summary>
        /// Builds a two-colour mask from the image: pure white pixels become white in the mask and
        /// everything else black, so white is treated as background. Load or conversion failures
        /// are logged and the button keeps no picture.
        /// </summary>
        private static void SetButtonPicture(CommandBarButton button, string pictureResName) {
            try {
                Image original = LoadImage(pictureResName);
                if (original == null) {
                    TranscriberLogic.Error("SetButtonPicture(" + pictureResName + ") could not load image", pictureResName);
                    return;
                }
                // The mask is a copy; the original is reused as the picture and is cast to Bitmap
                // to read its pixels.
                var mask = new Bitmap(original);
                var bmpPicture = (Bitmap)original;

                for (int iCurrRow = 0; iCurrRow < mask.Height; iCurrRow++) {
                    for (int iCurrCol = 0; iCurrCol < mask.Width; iCurrCol++) {
                        // Only an exact ARGB match with white counts; near-white pixels stay
                        // opaque.
                        if (bmpPicture.GetPixel(iCurrCol, iCurrRow).ToArgb() == Color.White.ToArgb()) {
                            mask.SetPixel(iCurrCol, iCurrRow, Color.White);
                        } else {
                            mask.SetPixel(iCurrCol, iCurrRow, Color.Black);
                        }
                    }
                }
                button.Picture = ConvertImage.ImageToIPicture(original);
                button.Mask = ConvertImage.ImageToIPicture(mask);
            } catch (Exception e) {
                TranscriberLogic.Logger.Error(e.Message + "\n\nSetButtonPicture(" + pictureResName + ") error!! ");
            }
        }

        //------------------------------ RIBBON BUTTONS FUNCTIONALITY --------------------------------------------
        public IRibbonUI RibbonUI
        {
            // Comes from the add-in object and is null in a host without ribbon; UpdateRibbon
            // checks for that.
            get { return _transcriber.RibbonUI; }
        }

        /// <summary>
        /// Dispatches a ribbon click by control id. Record and Recognize act as toggles driven by
        /// m_isRecording and _isRecognizing; read-only mode flips the document's actual protection
        /// state.
        /// </summary>
        public void OnRibbonButtonClick(IRibbonControl control)
        {
            TranscriberLogic.Logger.Debug("Ribbon button clicked " + control.Id);

            switch (control.Id) {
                case BtnOpen:
                    raise_OnOpenFile();
                    break;
                    
                case BtnRecord:
                    if (m_isRecording)
                    {
                        RecordStop();
                    }
                    else
                    {
                        RecordStart();
                    }
                    break;

                case BtnRecognize:
                    if (_isRecognizing)
                    {
                        raise_OnCancelRecognize();
                    }
                    else
                    {
                        raise_OnRecognize();
                    }
                    break;

                case BtnRespeaking:
                    raise_OnRespeaking();
                    break;

                case BtnGotoText:
                    raise_OnGotoText(PlayerPositionText);
                    break;

                case BtnPlayFromLeftBm:
                    raise_OnPlayFromLeftBookmark();
                    break;

                case BtnPlayfromRightBm:
                    raise_OnPlayFromRightBookmark();
                    break;

                case BtnReadonlyMode:
                    
                    // The current state is read from the document's protection, not from a stored
                    // flag, so the toggle stays right even if protection changed elsewhere.
                    bool isReadonly = IsReadOnlyModeNow();
                    isReadonly = !isReadonly;

                    SetReadOnlyMode(isReadonly);
                    break;

                case BtnOptions:
                    raise_OnShowTranscriberOptions();
                    break;

                case BtnIsShowPlayer:
                    raise_OnShowPlayer();
                    break;

                case BtnIsShowMarks:
                    raise_OnShowMarks();
                    break;

                case BtnAttachDetachTranscriber:
                    raise_OnAttachTemplate();
                    break;

                default: //speaker 

                    // Example: "btnSpeaker3" gives 3 and inserts SpeakerNames[2]. Numbers outside
                    // 1..10 or beyond the configured names are logged as unhandled.
                    if (control.Id.StartsWith(BtnSpeaker))
                    {
                        int speakerIndex = int.Parse(control.Id.Substring(BtnSpeaker.Length));
                        if (speakerIndex >= 1 && speakerIndex <= 10 &&
                            m_transcrOptions.SpeakerNames.Count >= speakerIndex)
                        {
                            InsertSpeakerReplica(this.m_transcrOptions.SpeakerNames[speakerIndex - 1]);
                        }
                        else
                        {
                            TranscriberLogic.Logger.Error("Ribbon button has no handler " + control.Id);
                        }
                    }
                    else
                    {
                        TranscriberLogic.Logger.Error("Ribbon button has no handler " + control.Id);
                    }
                    break;
            }

            // Invalidating after every click makes the ribbon query labels, images, pressed and
            // enabled states again, so a toggle shows its new state at once.
            UpdateRibbon();
        }

        /// <summary>
        /// Returns the caption for a ribbon control; Record and Recognize switch to their stop or
        /// cancel captions while active, and the show-player label follows the window's visibility.
        /// An unmapped id gets "NO TEXT FOR " plus the id.
        /// </summary>
        public string GetRibbonLabelText(IRibbonControl control)
        {
            switch (control.Id) {
                case "TranscriberTab":
                    return Resources.TranscrMenuCaption;

                case BtnOpen:
                    return Resources.TranscrMenuOpen;

                case BtnRecord:
                    if (m_isRecording)
                    {
                        return Resources.TranscrMenuMicStop;
                    }
                    else
                    {
                        return Resources.TranscrMenuMicRecord;
                    }

                case BtnRecognize:
                    if (_isRecognizing)
                    {
                        return Resources.TranscrMenuCancelRecognize;
                    }
                    
                    return Resources.TranscrMenuRecognize;

                case BtnRespeaking:
                    return Resources.TranscrMenuRespeaking;

                case BtnGotoText:
                    return Resources.TranscrMenuGoTo;

                case BtnPlayFromLeftBm:
                    return Resources.TranscrMenuSound;

                case BtnPlayfromRightBm:
                    return Resources.TranscrMenuRight;

                case BtnReadonlyMode:
                    return Resources.TranscrMenuMode;

                case BtnOptions:
                    return Resources.TranscrMenuOptions;

                case BtnIsShowPlayer:
                    if (_playerWindow == null || !_playerWindow.Visible)
                    {
                        return Resources.ShowPlayer;
                    }
                    else
                    {
                        return Resources.HidePlayer;
                    }

                case BtnIsShowMarks:
                    return Resources.ShowHideMarks;

                case BtnAttachDetachTranscriber:
                    return Resources.TranscrMenuCaption;

                case "grpSpeakers":
                    return Resources.SpeakersRibbonGroup;

                default:
                    // Speaker buttons show the configured name for numbers 1..10 that exist in
                    // SpeakerNames.
                    if (control.Id.StartsWith(BtnSpeaker))
                    {
                        int speakerIndex = int.Parse(control.Id.Substring(BtnSpeaker.Length));
                        if (speakerIndex >= 1 && speakerIndex <= 10 &&
                            m_transcrOptions.SpeakerNames.Count >= speakerIndex)
                        {
                            
                            return m_transcrOptions.SpeakerNames[speakerIndex - 1];
                        }
                    }
                    break;

            }
            return "NO TEXT FOR " + control.Id;
        }

        /// <summary>
        /// Tooltip counterpart of GetRibbonLabelText, with the same stop and cancel switches for
        /// Record and Recognize; unknown ids get "NO TT FOR " plus the id.
        /// </summary>
        public string GetRibbonToolTipText(IRibbonControl control)
        {
            switch (control.Id)
            {
                case BtnOpen:
                    return Resources.TranscrMenuOpenTT;

                case BtnRecord:
                    if (m_isRecording)
                    {
                        return Resources.TranscrMenuMicStopTT;
                    }
                    else
                    {
                        return Resources.TranscrMenuMicRecordTT;
                    }

                case BtnRecognize:
                    if (_isRecognizing)
                    {
                        return Resources.TranscrMenuCancelRecognizeTT;
                    }
                    else
                    {
                        return Resources.TranscrMenuRecognizeTT;
                    }

                case BtnRespeaking:
                    return Resources.TranscrMenuRespeakingTT;

                case BtnGotoText:
                    return Resources.TranscrMenuGoToTT;

                case BtnPlayFromLeftBm:
                    return Resources.TranscrMenuSoundTT;

                case BtnPlayfromRightBm:
                    return Resources.TranscrMenuRightTT;

                case BtnReadonlyMode:
                    return Resources.TranscrMenuModeTT;

                case BtnOptions:
                    return Resources.TranscrMenuOptionsTT;

                case BtnIsShowPlayer:
                    return Resources.ShowPlayer;

                case BtnIsShowMarks:
                    return Resources.ShowHideMarks;

                case BtnAttachDetachTranscriber:
                    return Resources.TranscrMenuAttachTT;
            }
            return "NO TT FOR " + control.Id;
        }

        /// <summary>
        /// The player window existing is taken as the sign that the transcriber is attached to this
        /// document.
        /// </summary>
        private bool IsTranscriberActive()
        {
            return _playerWindow != null;
        }

        /// <summary>
        /// The main and speaker groups show only in windows of this document once the player
        /// exists, the speaker group also needing at least one name. The attach/detach group is
        /// hidden in exactly that case and shown otherwise. Speaker buttons are visible for numbers
        /// 1..10 with a name; all other controls are visible.
        /// </summary>
        public bool GetRibbonVisible(IRibbonControl control)
        {
            if (control.Id == "grpTranscriber")
            {
                return IsTranscriberRibbonItem(control) && IsTranscriberActive();
            }
            else if (control.Id == "grpAttachDetachTranscriber")
            {
                if (IsTranscriberRibbonItem(control) && IsTranscriberActive())
                {
                    return false;
                }
            }
            else if (control.Id == "grpSpeakers")
            {
                return IsTranscriberRibbonItem(control) && IsTranscriberActive() && m_transcrOptions.SpeakerNames.Count > 0;
            }
            else if (control.Id.StartsWith(BtnSpeaker))
            {
                int speakerIndex = int.Parse(control.Id.Substring(BtnSpeaker.Length));
                return speakerIndex >= 1 && speakerIndex <= 10 &&
                            m_transcrOptions.SpeakerNames.Count >= speakerIndex;
            }
            return true;
        }

        /// <summary>
        /// IsSoundFileOpened returns true, so Recognize is enabled exactly when not recording,
        /// read-only mode when neither recording nor recognizing, and the remaining buttons are
        /// always enabled.
        /// </summary>
        public bool GetRibbonButtonEnabled(IRibbonControl control)
        {
            switch (control.Id)
            {
                case BtnOpen:
                    return true;
                case BtnRecord:
                    return true;
                case BtnRecognize:
                    return IsSoundFileOpened() && !m_isRecording;
                case BtnRespeaking:
                    return IsSoundFileOpened();
                case BtnGotoText:
                    return IsSoundFileOpened();
                case BtnPlayFromLeftBm:
                    return IsSoundFileOpened();
                case BtnPlayfromRightBm:
                    return IsSoundFileOpened();
                case BtnReadonlyMode:
                    return IsSoundFileOpened() && !m_isRecording && !_isRecognizing;
                case BtnOptions:
                    return true;
                case BtnAttachDetachTranscriber:
                    return true;
            }
            return true;
        }

        /// <summary>
        /// Any protection type other than wdNoProtection counts as read-only; with no document it
        /// reports false.
        /// </summary>
        private bool IsReadOnlyModeNow()
        {
            if (ThisDocument == null)
            {
                return false;
            }

            bool isReadonly = !(ThisDocument.ProtectionType == WdProtectionType.wdNoProtection);
            return isReadonly;
        }

        /// <summary>
        /// Pressed state for the toggle buttons: Record follows m_isRecording, read-only follows
        /// document protection, show-player follows the window's visibility; others are never
        /// pressed.
        /// </summary>
        public bool GetRibbonToggleButtonPressed(IRibbonControl control)
        {
            switch (control.Id)
            {
                case BtnRecord:
                    return m_isRecording;
                case BtnReadonlyMode:
                    return IsReadOnlyModeNow();
                case BtnIsShowPlayer:
                    return _playerWindow != null && _playerWindow.Visible;
            }
            return false;
        }

        /// <summary>
        /// Image resource name for a ribbon control. Speaker pictures cycle like
        /// CreateSpeakersItems: btnSpeaker1 gives (1-1)%5+1 = man1.bmp, btnSpeaker6 gives (6-1)%5+1
        /// = man1.bmp again. Unmatched ids get the logo image.
        /// </summary>
        public string GetImageNameForRibbonItem(IRibbonControl control)
        {
            switch (control.Id)
            {
                case BtnOpen:
                    return "open.png";
                case BtnRecord:
                    return "recStart.png";
                case BtnRecognize:
                    if (_isRecognizing)
                    {
                        return "cancel.png";
                    }
                    return "recognize.png";
                case BtnRespeaking:
                    return "32x32.ico";
                case BtnGotoText:
                    return "gotoText.png";
                case BtnPlayfromRightBm:
                    return "playFromRightBm.png";
                case BtnPlayFromLeftBm:
                    return "playFromLeftBm.png";
                case BtnReadonlyMode:
                    return "mode.png";
                case BtnOptions:
                    return "options.png";
                case BtnAttachDetachTranscriber:
                    return "48x48.ico";
                case BtnIsShowPlayer:
                    return "Player.png";
                default:
                    if (control.Id.StartsWith(BtnSpeaker))
                    {
                        int speakerIndex = int.Parse(control.Id.Substring(BtnSpeaker.Length));
                        if (speakerIndex >= 1 && speakerIndex <= 10 &&
                            m_transcrOptions.SpeakerNames.Count >= speakerIndex)
                        {
                            int picIndex = (speakerIndex - 1)%5;
                            return "man" + (picIndex + 1) + ".bmp";
                        }
                    }
                    break;
            }
            return "RALMEFEN_logo.bmp";
        }

        /// <summary>
        /// The resource image is copied into a new Bitmap before it is handed to the ribbon.
        /// </summary>
        public Bitmap GetRibbonButtonImage(IRibbonControl control)
        {
            var picName = GetImageNameForRibbonItem(control);
            var image = LoadImage(picName);            
            var bmp = new Bitmap(image);
            return bmp;
        }

        /// <summary>
        /// A ribbon control belongs to this transcriber only when its context is a Word window
        /// showing ThisDocument; any other context gives false.
        /// </summary>
        private bool IsTranscriberRibbonItem(IRibbonControl control)
        {
            if (!(control.Context is Window))
            {
                return false;
            }
            Window controlContextAsWindow = (control.Context as Window);
            return controlContextAsWindow.Document == ThisDocument;
        }

        /// <summary>
        /// Asks the ribbon to re-query every callback; a no-op in hosts without a ribbon.
        /// </summary>
        public void UpdateRibbon()
        {
            TranscriberLogic.Logger.Debug("UpdateRibbon");
            if (RibbonUI != null)
            {
                RibbonUI.Invalidate();
            }
        }

        /// <summary>
        /// Legacy menu and toolbars are shown when the host has no ribbon or the option forces them
        /// on.
        /// </summary>
        private bool IsDisplayMenuAndToolbar() {
            return !_transcriber.IsRibbonUI()
                   || m_transcrOptions.AlwaysDisplayMenuAndToolbar;
        }

        private bool IsSoundFileOpened()
        {
            return true;
        }
        //------------------------------ RIBBON BUTTONS FUNCTIONALITY --------------------------------------------

        public SoundPlayerViewModel PlayerManager
        {
            // Null until ShowPlayerWindow has created the form; PlayerPositionText and the
            // ring-length option code read through it.
            get
            {
                if (_playerWindow == null)
                {
                    return null;
                }
                return _playerWindow.PlayerViewModel;
            }
        }

        public SoundPlayerForm PlayerWindow {
            get { return _playerWindow; }
        }

        /// <summary>
        /// The player window's caption follows the name of the file the player opened.
        /// </summary>
        private void PlayerManagerOnFileOpened(string s)
        {
            _playerWindow.Text = s;
        }

        internal Application ThisApplication {
            get { return _transcriber.ThisApplication; }
        }
        internal Document ThisDocument
        {
            get { return _transcriber.ThisDocument; }
        }

        /// <summary>
        /// KeyCommands is filled here, before CreateUi installs the hook that reads it. The
        /// progress form position is fixed at (50, 250).
        /// </summary>
        internal TranscriberUi(ITranscriberWordAddin transcriber, TranscrOptions options) {
            _transcriber = transcriber;
            (TranscriberLogic.Logger).DebugFormat("ThisDocument={0}, ThisApplication={1}", ThisDocument, ThisApplication);
            m_transcrOptions = options;
            
            InitializeKeyCommands();

            _progressBarFormLocation = new Point(50, 250);
        }

        #region Tool Button Events

        /// <summary>
        /// Each toolbar and menu handler in this region logs the click and raises the matching
        /// logic event; menu items reuse these same handlers.
        /// </summary>
        private void buttonPlay_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            TranscriberLogic.Logger.Debug("buttonPlay_Click");
            raise_OnPlay();
        }

        private void buttonPause_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            TranscriberLogic.Logger.Debug("buttonPause_Click");
            raise_OnPause();
        }

        private void buttonStop_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            TranscriberLogic.Logger.Debug("buttonStop_Click");
            raise_OnStop();
        }

        private void buttonRewindBackward_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            TranscriberLogic.Logger.Debug("buttonRewindBackward_Click");
            raise_OnRewindBack();
        }

        private void buttonRewindForward_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            TranscriberLogic.Logger.Debug("buttonRewindForward_Click");
            raise_OnRewindForward();
        }

        private void buttonAccelerate_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            TranscriberLogic.Logger.Debug("buttonAccelerate_Click");
            raise_OnAccelerate();
        }

        private void buttonDeaccelerate_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            TranscriberLogic.Logger.Debug("buttonDeaccelerate_Click");
            raise_OnDeaccelerate();
        }

        private void buttonOpenFile_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            TranscriberLogic.Logger.Debug("buttonOpenFile_Click");
            raise_OnOpenFile();
        }

        private void buttonGotoText_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            TranscriberLogic.Logger.Debug("buttonGotoText_Click");
            raise_OnGotoText(PlayerPositionText);
        }

        private void buttonPlayFromLeftBm_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            TranscriberLogic.Logger.Debug("buttonPlayFromLeftBm_Click");
            raise_OnPlayFromLeftBookmark();
        }

        private void buttonPlayFromRightBm_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            TranscriberLogic.Logger.Debug("buttonPlayFromRightBm_Click");
            raise_OnPlayFromRightBookmark();
        }

        /// <summary>
        /// Computes the toggled visibility and mirrors it into both the button and the menu item,
        /// then UpdatePlayerWindow, which shows the player window.
        /// </summary>
        private void buttonShowPlayerWindow_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            TranscriberLogic.Logger.Debug("buttonShowPlayerWindow_Click");
            try {
                bool bIsVisible = (_playerWindow != null) && _playerWindow.Visible;
                bIsVisible = !bIsVisible;
                buttonShowPlayerWindow.State =
                    menuItemShowPlayerWindow.State = bIsVisible ? MsoButtonState.msoButtonDown : MsoButtonState.msoButtonUp;

                UpdatePlayerWindow();
            } catch (Exception e) {
                TranscriberLogic.Error(e.Message + " buttonShowPlayerWindow_Click error ", e.Source);
            }
        }

        /// <summary>
        /// The new state is the inverse of the clicked control's state and is copied to both the
        /// button and the menu item, so the two stay in step whichever was clicked.
        /// </summary>
        private void buttonRing_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            TranscriberLogic.Logger.Debug("buttonRing_Click");
            bool bIsChecked = ctrl.State == MsoButtonState.msoButtonDown;
            bIsChecked = !bIsChecked;

            buttonRing.State =
                menuItemRing.State = bIsChecked ? MsoButtonState.msoButtonDown : MsoButtonState.msoButtonUp;
            raise_OnRingMode(bIsChecked);
        }

        /// <summary>
        /// Shared by the ribbon toggle and the Mode button; the logic applies the actual protection
        /// change.
        /// </summary>
        public void SetReadOnlyMode(bool  isReadonly)
        {
            raise_OnReadonlyMode(isReadonly);
        }

        /// <summary>
        /// Same toggle scheme as Ring: flip the clicked control's state, mirror it to the pair,
        /// then pass the new value on.
        /// </summary>
        private void buttonMode_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            TranscriberLogic.Logger.Debug("buttonMode_Click");
            bool isReadonly = ctrl.State == MsoButtonState.msoButtonDown;
            isReadonly = !isReadonly;

            buttonMode.State =
                menuItemMode.State = isReadonly ? MsoButtonState.msoButtonDown : MsoButtonState.msoButtonUp;
            SetReadOnlyMode(isReadonly);
        }

        /// <summary>
        /// Opens the recorder options dialog on the current MicRecOptions; returns true only when
        /// the user confirms with OK.
        /// </summary>
        public bool ShowMicRecOptionsDialog() {
            var recorderForm = new RecorderForm(m_transcrOptions.MicRecOptions);

            if (recorderForm.ShowDialog() == DialogResult.OK) {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Only asks the logic to start; m_isRecording is set later when the logic calls
        /// SetRecordingStarted.
        /// </summary>
        private void RecordStart()
        {
            TranscriberLogic.Logger.Debug("RecordStart Click");

            raise_OnStartRecording();
        }

        /// <summary>
        /// The flag is cleared and the controls refreshed only after raise_OnStopRecording returns;
        /// if it throws, the error is logged and the flag stays set.
        /// </summary>
        private void RecordStop()
        {
            TranscriberLogic.Logger.Debug("RecordStop Click");
            try {
                raise_OnStopRecording();

                m_isRecording = false;
                UpdateMicRecUi();
            } catch (Exception e) {
                TranscriberLogic.Error("RecordStop error", e);
            }
        }

        private void buttonMicRecord_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            RecordStart();
        }

        private void buttonMicRecordStop_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            RecordStop();
        }

        /// <summary>
        /// Swaps the toolbar's start and stop buttons by visibility and the menu's by enabled
        /// state; a no-op when the transcriber toolbar was never built.
        /// </summary>
        internal void UpdateMicRecUi()
        {
            try
            {
                if (transcriberToolBar == null)
                    return;

                buttonMicRecord.Visible = !m_isRecording;
                buttonMicRecordStop.Visible = m_isRecording;
                menuItemMicRecord.Enabled = !m_isRecording;
                menuItemMicRecordStop.Enabled = m_isRecording;
            }
            catch (Exception e)
            {
                TranscriberLogic.Error("UpdateMicRecUI error", e);
            }
        }
        /// <summary>
        /// Integer truncation drops partial seconds: a ring length of 2500 ms becomes 2 s.
        /// </summary>
        private void LoadOptionsFromPlayer(TranscrOptions options)
        {
            options.RingLength = (int)(PlayerManager.RingLength / 1000.0); //msec --> sec
        }

        /// <summary>
        /// Example: 3 s becomes 3 * 1000 = 3000 ms.
        /// </summary>
        private void ApplyOptionsToPlayer(TranscrOptions options)
        {
            PlayerManager.RingLength = options.RingLength * MIN_SETFOCUS_MSEC_PERIOD; //sec --> msec
        }

        /// <summary>
        /// The options object is loaded from the player first so the dialog shows the current ring
        /// length. On OK the changed-settings flags are returned and the ring length is written
        /// back to the player; on cancel the flags are 0 and the player is untouched.
        /// </summary>
        public bool ShowOptionsDialog(TranscrOptions options, OptionsForm.GetPedalDevicesDel getPedals, out ModificationFlags modificationFlags)
        {
            LoadOptionsFromPlayer(options);
            var optionsForm = new OptionsForm(options, getPedals);
            if (optionsForm.ShowDialog() == DialogResult.OK)
            {
                modificationFlags = optionsForm.GetModificationFlags();
                ApplyOptionsToPlayer(options);
                return true;
            }

            modificationFlags = 0;
            return false;
        }

        /// <summary>
        /// The message box is owned by Word's window through applicationWindowHandle when that
        /// object exists.
        /// </summary>
        public void ShowNoHaspErrorMessage() {
            TranscriberLogic.Logger.Error("ShowNoHaspErrorMessage NoHaspFound!!!" + ThisDocument.Name);
            if (applicationWindowHandle != null) {
                MessageBox.Show(applicationWindowHandle, Resources.NoHaspFound, Resources.Transcriber, MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
            } else {
                MessageBox.Show(Resources.NoHaspFound, Resources.Transcriber, MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
            }
        }

        private void buttonOptions_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            TranscriberLogic.Logger.Debug("buttonOptions_Click");
            try
            {
                // After the options dialog, button styles and the player window are refreshed to
                // match any changed settings.
                FindMainMenus(true); //first find menus because raise_OnShowTranscriberOptions can call DestroyMenuAndToolBar
                raise_OnShowTranscriberOptions();
                CorrectToolBarCaptionsDisplay();
                UpdatePlayerWindow();
            }
            catch(Exception e) {
                TranscriberLogic.Error("buttonOptions_Click error", e);
            }
        }

        private void buttonAbout_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            TranscriberLogic.Logger.Debug("buttonAbout_Click");
            // Modal About dialog.
            AboutForm about = new AboutForm();
            about.ShowDialog();
        }

        /// <summary>
        /// Loads an image embedded as a manifest resource under "TranscrAddin.pictures."; a missing
        /// resource is logged and gives null.
        /// </summary>
        public static Image LoadImage(string filename)
        {
            Stream myStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("TranscrAddin.pictures." + filename);
            if (myStream == null)
            {
                TranscriberLogic.Error(filename, " LoadImage failed");
                return null;
            }
            Image image = Image.FromStream(myStream, true);

            return image;
        }

        /// <summary>
        /// Opens the PDF manual next to the add-in assembly for the current culture. Example:
        /// culture "de" gives Transcriber_manual\de\TranscriberVoice_manual_de.pdf. An empty
        /// language code or a missing file falls back to the "en" folder; if that is missing too,
        /// the error is logged and the open is still tried, its failure also being logged.
        /// </summary>
        private void buttonHelp_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            TranscriberLogic.Logger.Debug("buttonHelp_Click");
            var culture = Thread.CurrentThread.CurrentCulture;
            string twoLetterISOLanguageName = culture.TwoLetterISOLanguageName;
            if(twoLetterISOLanguageName == "")
            {
                twoLetterISOLanguageName = "en";
            }
            string exePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string sHelpFile = Path.Combine(exePath, string.Format("Transcriber_manual\\{0}\\TranscriberVoice_manual_{0}.pdf",  twoLetterISOLanguageName));
            if (!File.Exists(sHelpFile)) {
                TranscriberLogic.Logger.Warn(sHelpFile + " not found");
                twoLetterISOLanguageName = "en";
                sHelpFile = Path.Combine(exePath, string.Format("Transcriber_manual\\{0}\\TranscriberVoice_manual_{0}.pdf", twoLetterISOLanguageName));
                TranscriberLogic.Logger.Info(" opening " + sHelpFile);
                if (!File.Exists(sHelpFile)) {
                    TranscriberLogic.Error("File does not exist ", sHelpFile);
                }
            }
            try {
                System.Diagnostics.Process.Start(sHelpFile);
            }
            catch (Exception exception) {
                TranscriberLogic.Error("CannotOpenHelpFile " + sHelpFile, exception);
            }
        }
        
        /// <summary>
        /// EventHandler-shaped rewind handlers raising the same events as the toolbar rewind
        /// buttons.
        /// </summary>
        public void OnButtonForwardRewind_Click(object sender, EventArgs e)
        {
            TranscriberLogic.Logger.Debug("OnButtonForwardRewind_Click");
            raise_OnRewindForward();
        }

        public void OnButtonBackwardRewind_Click(object sender, EventArgs e)
        {
            TranscriberLogic.Logger.Debug("OnButtonBackwardRewind_Click");
            raise_OnRewindBack();
        }

        /// <summary>
        /// Returns a count, 1 when the caption was found and deleted and 0 otherwise, so callers
        /// can add up results; errors are logged and count as 0.
        /// </summary>
        private int DeleteMenuItem(CommandBarPopup commandBarPopup, string strResName, bool bSearchAllCultures)
        {
            int i = 0;
            int iSection = 0;
            try {
                if (DeleteMenuItem(commandBarPopup, strResName)) {
                    ++i;
                }

            } catch (Exception e) {
                TranscriberLogic.Error(" DeleteMenuItem(" + commandBarPopup.Caption + ", " + strResName + ") error" + iSection, e);
            }

            return i;
        }

        /// <summary>
        /// Finds the item by exact caption; false means there was no such item.
        /// </summary>
        private bool DeleteMenuItem(CommandBarPopup commandBarPopup, string strCaption) {
            CommandBarButton control = FindSubMenu(commandBarPopup, strCaption);
            if (control == null) {
                return false; //already removed
            }

            control.Delete(false);
            return true;

        }

        /// <summary>
        /// Clears the attach/detach fields and deletes both items from the Tools menu by caption.
        /// The Normal template is saved only when at least one item was actually removed. Returns
        /// the number removed.
        /// </summary>
        public int DeleteMenuBarAttachDetachItems()
        {
            int i = 0;
            int iSection = 0;
            try {
                if (!FindMainMenus(true)) {
                    TranscriberLogic.Error("!FindMainMenus", "DeleteMenuBarAttachDetachItems");
                    return i;
                }

                iSection = 2;

                menuItemTranscrAttach = null;
                i += DeleteMenuItem(toolsMenu, Resources.TranscrMenuAttach, true);

                iSection = 3;
                menuItemTranscrDetach = null;
                i += DeleteMenuItem(toolsMenu, Resources.TranscrMenuDetach, true);

                iSection = 4;
                if (i > 0) {
                    ThisApplication.NormalTemplate.Save();
                }

            } catch (Exception e) {
                TranscriberLogic.Error("DeleteMenuBarAttachDetachItems error" + iSection, e);
            }
            return i;
        }

        private void buttonTranscrAttach_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            TranscriberLogic.Logger.Info("buttonTranscrAttach_Click");
            raise_OnAttachTemplate();
        }

        private void buttonTranscrDetach_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            TranscriberLogic.Logger.Info("buttonTranscrDetach_Click");
            raise_OnDetachTemplate();
        }

        /// <summary>
        /// The typed text is parsed as a whole number and passed on as the new player position.
        /// </summary>
        private void toolbEditPos_Change(CommandBarComboBox ctrl)
        {
            TranscriberLogic.Logger.Debug("toolbEditPos_Change: " + ctrl.Text);
            raise_OnSetPlayerPosFromEdit(int.Parse(ctrl.Text));
        }

        /// <summary>
        /// Starts a new paragraph, types ": ", then puts the speaker name in front of it; after
        /// InsertBefore the selection covers only the name, which is made bold and 2 points
        /// smaller. MoveEnd by two characters extends over ": " and the final collapse leaves the
        /// cursor after it. Example: "Anna" produces a line starting "Anna: " with only "Anna"
        /// formatted.
        /// </summary>
        private void InsertSpeakerReplica(string speakerName) {
            try {
                ThisDocument.ActiveWindow.Selection.InsertParagraphAfter();
                object omyMove = WdCollapseDirection.wdCollapseEnd;
                object omyMove1 = WdCollapseDirection.wdCollapseStart;
                ThisDocument.ActiveWindow.Selection.Collapse(ref omyMove);
                ThisDocument.ActiveWindow.Selection.InsertAfter(": ");
                ThisDocument.ActiveWindow.Selection.Collapse(ref omyMove1);
                ThisDocument.ActiveWindow.Selection.InsertBefore(speakerName);
                ThisDocument.ActiveWindow.Selection.Font.Bold = 5;
                ThisDocument.ActiveWindow.Selection.Font.Size = ThisDocument.ActiveWindow.Selection.Font.Size - 2;
                object omyUnit = WdUnits.wdCharacter;
                object omyCount = 2;
                ThisDocument.ActiveWindow.Selection.MoveEnd(ref omyUnit, ref omyCount);
                ThisDocument.ActiveWindow.Selection.Collapse(ref omyMove);
            } catch (Exception e) {
                TranscriberLogic.Error("InsertSpeakerReplica", e);
            }
        }

        /// <summary>
        /// The button's caption is the speaker name set in CreateSpeakersItems, so it is inserted
        /// directly.
        /// </summary>
        private void buttonInsertSpeakerReplica_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            TranscriberLogic.Logger.Debug("buttonInsertSpeakerReplica_Click");
            InsertSpeakerReplica(ctrl.Caption);
        }

        /// <summary>
        /// Converts between screen pixels and Word points; Word's window position and size are in
        /// points while the form coordinates are in pixels.
        /// </summary>
        private int Form2wordCoord(int normalCoord)
        {
            object VarIsVertical = true;
            return (int) ThisApplication.PixelsToPoints(normalCoord, ref VarIsVertical);
        }

        private int Word2formCoord(int crazyWordCoord)
        {
            object VarIsVertical = true;
            return (int) ThisApplication.PointsToPixels(crazyWordCoord, ref VarIsVertical);
        }
        
        /// <summary>
        /// Flips visibility; needs the player window to exist.
        /// </summary>
        public void ChangePlayerVisibility() {
            _playerWindow.Visible = !_playerWindow.Visible;
        }

        /// <summary>
        /// KeyPreview lets the form see keys before its child controls. VisibleChanged refreshes
        /// the ribbon because the show-player label and pressed state depend on visibility; Move
        /// drives docking.
        /// </summary>
        private void InitPlayerWindowEvents() {
            _playerWindow.KeyPreview = true;
            _playerWindow.VisibleChanged += playerWindow_VisibleChanged;
            _playerWindow.Move += playerWindow_Move;
        }

        private void playerWindow_VisibleChanged(object sender, EventArgs eventArgs)
        {
            UpdateRibbon();
        }

        /// <summary>
        /// Detaches the handlers added by InitPlayerWindowEvents.
        /// </summary>
        internal void UnInitPlayerWindowEvents() {
            _playerWindow.KeyPreview = false;
            _playerWindow.Move -= playerWindow_Move;
            _playerWindow.VisibleChanged -= playerWindow_VisibleChanged;
        }
        
        /// <summary>
        /// Uses the toolbar's enabled states as the current player state: Play enabled means start
        /// playing, else Pause enabled means pause, else nothing happens.
        /// </summary>
        private void playerWindow_OnPlayButtonClick(int waveoutdevid)
        {
            TranscriberLogic.Logger.Debug("player window OnPlayButtonClick");
            if (buttonPlay.Enabled) {
                raise_OnPlay();
            }
            else if (buttonPause.Enabled)
            {
                raise_OnPause();
            }
            else {
                TranscriberLogic.Logger.Info("No handling on player window OnPlayButtonClick");
            }
        }

        /// <summary>
        /// Snaps the player back under Word when it was dragged close enough. Example: Word left at
        /// 100 px and player x at 180 px differ by 80, within 150; Word bottom at 900 px and player
        /// y at 910 differ by 10, within 15, so it counts as docked and is re-placed. Larger gaps
        /// mark it undocked. Skipped when the player is kept inside Word; an error closes the
        /// player window.
        /// </summary>
        private void playerWindow_Move(object sender, EventArgs e) {
            if (m_transcrOptions.PlayerWindowInside) {
                return;
            }
            try {
                int x = Word2formCoord(ThisApplication.Left);
                if (Math.Abs(x - _playerWindow.Location.X) > 150) {
                    PlayerWindowIsDocked = false;
                    return;
                }

                int top = Word2formCoord(ThisApplication.Top + ThisApplication.Height);
                if (Math.Abs(top - _playerWindow.Location.Y) > 15) {
                    PlayerWindowIsDocked = false;
                    return;
                }
                PlayerWindowIsDocked = true;
                SetDefaultCorrectPlayerWindowLocation();
            } catch (Exception exception) {
                TranscriberLogic.Error(exception.Message + " playerWindow_Move error", exception.Source);
                _playerWindow.Close();
            }
        }

        /// <summary>
        /// Mirrors the rewind direction into the pressed state of both rewind buttons and menu
        /// items; the direction not active pops up.
        /// </summary>
        public void OnRewindChanged(TranscriberPlayerWrapper.RewindDirection currentState)
        {
            if (playerToolBar == null)
            {
                return;
            }
            bool isForwardRewinding =  currentState == TranscriberPlayerWrapper.RewindDirection.Forward;
            bool isBackRewinding = currentState == TranscriberPlayerWrapper.RewindDirection.Backward;
            buttonRewindForward.State =
                    menuItemRewindForward.State = isForwardRewinding ? MsoButtonState.msoButtonDown : MsoButtonState.msoButtonUp;

            buttonRewindBackward.State =
                menuItemRewindBackward.State = isBackRewinding ? MsoButtonState.msoButtonDown : MsoButtonState.msoButtonUp;
        }
        
        /// <summary>
        /// Example with Word at top 0 and bottom 800 px: the player's top must lie between 100 and
        /// 730. Horizontally, the player's left must be at least 100 px left of Word's right edge
        /// and its right at least 100 px right of Word's left edge. A failed GetWindowRect counts
        /// as not visible.
        /// </summary>
        private bool IsPlayerWindowFullyVisible()
        {
            Win32.myRECT rect = new Win32.myRECT();
            if (!Win32.GetWindowRect((int)_playerWindow.Handle, ref rect))
            {
                TranscriberLogic.Logger.ErrorFormat("Win32.GetWindowRect({0}) failed", _playerWindow.Handle);
                return false;
            }

            TranscriberLogic.Logger.DebugFormat("player window rect: ({0},{1}),({2},{3})", rect.Left, rect.Top, rect.Right, rect.Bottom);
            TranscriberLogic.Logger.Debug("playerWindow.Location=" + _playerWindow.Location.ToString() + "; Bottom=" + _playerWindow.Bottom + "; Right=" + _playerWindow.Right);

            //player window should not overlap menus and toolbars
            if (
                (rect.Top < Word2formCoord(ThisApplication.Top) + WORD_WINDOW_MENUS_TOOLBAR_HEIGHT)
                || (rect.Top + PLAYER_WINDOW_MIN_VISIBLE_HEIGHT > (Word2formCoord(ThisApplication.Top + ThisApplication.Height)))
                )
            {
                TranscriberLogic.Logger.Debug("playerWindow does not fit vertically: PlayerWindowRect.Bottom=" + rect.Bottom
                    + " ThisApplication.Top=" + ThisApplication.Top + " ThisApplication.Height=" + ThisApplication.Height);
                return false;
            }

            if (
                 (rect.Left + PLAYER_WINDOW_MIN_VISIBLE_WIDTH > Word2formCoord(ThisApplication.Left + ThisApplication.Width))
                 || (rect.Right - PLAYER_WINDOW_MIN_VISIBLE_WIDTH < Word2formCoord(ThisApplication.Left))
                )
            {
                TranscriberLogic.Logger.Debug("playerWindow does not fit horizontally: PlayerWindowRect=" + rect.ToString() + " ThisApplication.Top=" + ThisApplication.Top + " ThisApplication.Height=" + ThisApplication.Height);
                return false;
            }
           
            return true;
        }

        /// <summary>
        /// Returns false when nothing was done: no player, player hidden, document window
        /// minimized, or player kept inside Word and already fully visible. Otherwise the player is
        /// re-placed and true is returned. When the player is not kept inside, every visible,
        /// non-minimized call re-places it.
        /// </summary>
        public bool AssurePlayerVisible()
        {
            try {
                if (_playerWindow == null) {
                    return false;
                }
                if (
                    (!_playerWindow.Visible)
                    || (ThisDocument.ActiveWindow.WindowState == WdWindowState.wdWindowStateMinimize)
                    || (m_transcrOptions.PlayerWindowInside && IsPlayerWindowFullyVisible())
                    ) {
                    return false;
                }

                SetDefaultCorrectPlayerWindowLocation();
                return true;
            } catch (Exception e) {
                TranscriberLogic.Error("AssurePlayerVisible", e);
            }
            return false;
        }

        /// <summary>
        /// Inside mode puts the player at a fixed (10, 220). A docked player with Word in normal
        /// state is moved to Word's bottom-left corner and stretched to Word's width, keeping its
        /// height. The player's visibility then follows Word's, and Word's window is reactivated so
        /// the document keeps focus.
        /// </summary>
        private void SetDefaultCorrectPlayerWindowLocation()
        {
            try {
                if (m_transcrOptions.PlayerWindowInside) {
                    _playerWindow.Location = new Point(10, 220);
                }
                else if (PlayerWindowIsDocked && ThisApplication.ActiveWindow.WindowState == WdWindowState.wdWindowStateNormal) {
                    _playerWindow.Location = new Point(Word2formCoord(ThisApplication.Left), Word2formCoord(ThisApplication.Top + ThisApplication.Height));
                    _playerWindow.Size = new Size(Word2formCoord(ThisApplication.Width), _playerWindow.Size.Height);

                    _playerWindow.Activate();
                    SetFocusToEditor(true);
                }

                
                _playerWindow.Visible = ThisApplication.Visible;
                _playerWindow.Show();
                if (ThisApplication.ActiveWindow.WindowState == WdWindowState.wdWindowStateNormal) {
                    ThisApplication.ActiveWindow.Activate();
                }
            } catch (Exception e) {
                TranscriberLogic.Error("SetDefaultCorrectPlayerWindowLocation", e);
            }
        }

        /// <summary>
        /// Makes the player a child of Word's main window using the same version-dependent
        /// SetParent as the progress form.
        /// </summary>
        private void UpdatePlayerWindowParent()
        {
            try {
                var playerHandle = _playerWindow.Handle;
                var wndWord = GetAppHandle();

                if (wndWord == 0)
                {
                    Logger.Error("Word window handle is not found!!! Player is outside word application!!!");
                }
                SetParent(playerHandle, new IntPtr(wndWord));
            } catch (Exception e) {
                TranscriberLogic.Error(e.Message + " playerWindow SetParent error", e.Source);
            }
        }

        /// <summary>
        /// Creates the player form on first use: FileOpened is subscribed before any file can open,
        /// the form is parented before it is positioned, and events are hooked after the first
        /// Show. Every call then matches Word's visibility and runs AssurePlayerVisible.
        /// </summary>
        private void ShowPlayerWindow()
        {
            try
            {
                if (_playerWindow == null)
                {
                    _playerWindow = new SoundPlayerForm();

                    PlayerManager.FileOpened += PlayerManagerOnFileOpened;

                    UpdatePlayerWindowParent();
                    SetDefaultCorrectPlayerWindowLocation();
                    _playerWindow.Show();
                    InitPlayerWindowEvents();
                }
                _playerWindow.Visible = ThisApplication.Visible;
                AssurePlayerVisible();
            } catch(Exception e) {
                TranscriberLogic.Error(e.Message + " ShowPlayerWindow() error ", e.Source);
            }
        }

        /// <summary>
        /// Installs a keyboard hook on the current thread only, so it sees key messages of Word's
        /// UI thread and not of other processes.
        /// </summary>
        private void SetHook() {
            handler = HookCallback;
            hookId = Win32.SetWindowsHookEx(Win32.WH_KEYBOARD, handler,
                Win32.GetModuleHandle(""),
                (uint)Win32.GetCurrentThreadId());
        }

        /// <summary>
        /// Fixed hotkeys handled by HookCallback, separate from the configurable HotKeys bound
        /// through Word in CreateShortCuts: Esc stop, Alt+1 play/pause, Alt+Left/Right step rewind,
        /// Alt+minus/plus speed, Alt+5 go to text, Alt+Z/X play from bookmarks, Ctrl+Space ring.
        /// </summary>
        private void InitializeKeyCommands() {

            KeyCommands = new Dictionary<KeyGesture, Action>
            {
                { new KeyGesture(Key.Escape), raise_OnStop },
                { new KeyGesture(Key.D1, ModifierKeys.Alt), PlayPause },
                { new KeyGesture(Key.Left, ModifierKeys.Alt), raise_OnRewindStepBack },
                { new KeyGesture(Key.Right, ModifierKeys.Alt), raise_OnRewindStepForward },
                { new KeyGesture(Key.OemMinus, ModifierKeys.Alt), raise_OnDeaccelerate },
                { new KeyGesture(Key.OemPlus, ModifierKeys.Alt), raise_OnAccelerate },
                { new KeyGesture(Key.D5, ModifierKeys.Alt), () =>
                {
                    raise_OnGotoText(PlayerPositionText);
                } },
                { new KeyGesture(Key.Z, ModifierKeys.Alt), raise_OnPlayFromLeftBookmark },
                { new KeyGesture(Key.X, ModifierKeys.Alt), raise_OnPlayFromRightBookmark },
                { new KeyGesture(Key.Space, ModifierKeys.Control), raise_OnRingModeChange }
            };
        }

        /// <summary>
        /// NotLoaded does nothing, Playing pauses, and Paused or Stopped start playback.
        /// </summary>
        private void PlayPause() {
            switch (_currentPlayerAction)
            {
                case TranscriberPlayerWrapper.PlayerActions.Playing:
                    raise_OnPause();
                    break;
                case TranscriberPlayerWrapper.PlayerActions.NotLoaded:
                    break;
                default:
                    raise_OnPlay();
                    break;
            }
        }

        /// <summary>
        /// wParam carries the virtual key code for WH_KEYBOARD and is converted to a WPF Key before
        /// matching against KeyCommands.
        /// </summary>
        private IntPtr HookCallback(int nCode, IntPtr wParam, ref Win32.KbHookStruct lParam) {
            if (nCode == Win32.HC_ACTION) {
                Key key = KeyInterop.KeyFromVirtualKey((int) wParam);

                foreach (var kvp in KeyCommands) {
                    KeyGesture gesture = kvp.Key;
                    // Each modifier must match exactly, pressed if and only if the gesture
                    // requires it. Example: the Alt+Z gesture is skipped for Ctrl+Alt+Z because
                    // Ctrl is down but not required.
                    if (((gesture.Modifiers & ModifierKeys.Control) != 0) ^
                        (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))) {
                        continue;
                    }
                    if (((gesture.Modifiers & ModifierKeys.Shift) != 0) ^
                        (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))) {
                        continue;
                    }
                    if (((gesture.Modifiers & ModifierKeys.Alt) != 0) ^
                        (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))) {
                        continue;
                    }
                    if (((gesture.Modifiers & ModifierKeys.Windows) != 0) ^
                        (Keyboard.IsKeyDown(Key.LWin) || Keyboard.IsKeyDown(Key.RWin))) {
                        continue;
                    }
                    // Also requires the key to be reported down at this moment.
                    if (gesture.Key == key && Keyboard.IsKeyDown(key)) {
                        kvp.Value();
                        // A nonzero return stops the message, so Word does not also act on the
                        // key; unmatched keys go on to the next hook.
                        return (IntPtr) 1;
                    }
                }
            }
            return Win32.CallNextHookEx(hookId, nCode, wParam, ref lParam);
        }

        /// <summary>
        /// Hides the player without disposing it, so ShowPlayerWindow can show the same instance
        /// again.
        /// </summary>
        private void HidePlayerWindow()
        {
            try {
                if (_playerWindow != null) {
                    _playerWindow.Visible = false;
                }
            } catch (Exception e) {
                TranscriberLogic.Error(e.Message + " HidePlayerWindow() error ", e.Source);
            }
        }

        private void UpdatePlayerWindow() {
            ShowPlayerWindow();
        }

        /// <summary>
        /// Handlers are detached before Close so closing does not run back into the VisibleChanged
        /// and Move handlers. Setting the field to null afterwards lets ShowPlayerWindow create a
        /// fresh form. iSection in the error log shows which step failed.
        /// </summary>
        public void UninitAndRemovePlayerWindow() {
            if (_playerWindow == null) {
                TranscriberLogic.Logger.Warn("Calling UninitAndRemovePlayerWindow while playerWindow == null");
                return;
            }
            int iSection = 0;
            try {
                TranscriberLogic.Logger.Info("Player uninit start");
                UnInitPlayerWindowEvents();
                iSection = 1;
                _playerWindow.bDefaultClosing = true;
                iSection = 2;
                _playerWindow.Close();
                iSection = 3;
                _playerWindow = null;
                TranscriberLogic.Logger.Info("Player uninit end");
            } catch (Exception e) {
                TranscriberLogic.Error(e.Message + " UninitAndRemovePlayerWindow error" + iSection, e.Source);
            }
        }

        /// <summary>
        /// Scrolls the active window so the current selection is on screen.
        /// </summary>
        public void AssureCursorVisible()
        {
            object oMissing = Missing.Value;
            ThisApplication.ActiveWindow.ScrollIntoView(ThisDocument.ActiveWindow.Selection.Range, ref oMissing);
        }
       
        /// <summary>
        /// Calls within 1000 ms of the last one that acted are ignored. Example: last at 5000, a
        /// call at 5400 returns early, a call at 6000 acts. If TickCount wraps to a negative value
        /// the first test fails and the call proceeds. With the flag set, Word is made visible and
        /// activated before the document window gets focus.
        /// </summary>
        public void SetFocusToEditor(bool bAlsoActivateWindow) {
            try {
                var tickCount = Environment.TickCount;//avoid many calls when setting focus to player window with only switch handling. avoid extra flicker
                if (tickCount > m_nLastSetFocusTick && tickCount < m_nLastSetFocusTick + MIN_SETFOCUS_MSEC_PERIOD) {
                    return;
                }

                m_nLastSetFocusTick = tickCount;
                if (bAlsoActivateWindow) {
                    ThisApplication.Visible = true;
                    ThisApplication.Activate();
                }
                ThisApplication.ActiveWindow.SetFocus();
            } catch (Exception e) {
                TranscriberLogic.Logger.Debug("SetFocusToEditor(" + bAlsoActivateWindow + ") error", e);
            }
        }

        #endregion

        #region menus
        /// <summary>
        /// Top-level search of the cached main menu bar by exact caption.
        /// </summary>
        private CommandBarControl FindMenu(string Caption) {
            return FindMenu(mainMenuBar, Caption);
        }
        /// <summary>
        /// Returns the first control whose caption matches exactly; null when none matches or
        /// enumeration fails.
        /// </summary>
        private CommandBarControl FindMenu(CommandBar commandBar, string Caption) {
            try {
                foreach (CommandBarControl commandBarControl in commandBar.Controls) {
                    if (commandBarControl.Caption == Caption) {
                        return commandBarControl;
                    }
                }
            } catch (Exception e) {
                TranscriberLogic.Error(e.Message + " FindMenu(" + commandBar.Name + ", " + Caption + ") error", e.Source);
            }
            return null;
        }

        /// <summary>
        /// Like FindMenu but inside a popup, and the match is cast to CommandBarButton.
        /// </summary>
        private CommandBarButton FindSubMenu(CommandBarPopup commandBarPopup, string Caption) {
            try {
                foreach (CommandBarControl commandBarControl in commandBarPopup.Controls) {
                    if (commandBarControl.Caption == Caption) {
                        return (CommandBarButton)commandBarControl;
                    }
                }
            } catch (Exception e) {
                TranscriberLogic.Error(e.Message + " FindSubMenu(" + commandBarPopup.Caption + ", " + Caption + ") error", e.Source);
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Clears the recognizing flag, restores the toolbar and menu states, rebuilds the theme
        /// list, refreshes the ribbon and hides the progress form. Recognize is re-enabled only if
        /// the new theme list is not empty.
        /// </summary>
        public void OnRecognitionFinished(List<ThemeSelection> themes) {
            _isRecognizing = false;
            
            try {
                if (recognitionToolBar != null) {
                    buttonMicRecord.Enabled = menuItemMicRecord.Enabled = true;
                    buttonRecognize.State = menuItemRecognize.State = MsoButtonState.msoButtonUp;
                    buttonRecognize.Enabled = menuItemRecognize.Enabled = themes.Count > 0;
                    buttonCancelRecognize.Enabled = menuItemCancelRecognize.Enabled = false;
                    buttonRecognize.State = MsoButtonState.msoButtonUp;
                    buttonMode.Enabled = true;


                    // The current selection is kept by name. Example: "B" was selected and the new
                    // list is [A, B], so ListIndex becomes 2. If the old name is gone, the first
                    // entry is selected.
                    var oldValue = "";
                    if ( themesComboBox.ListCount > 0) {
                        oldValue = themesComboBox[themesComboBox.ListIndex];
                    }
                    themesComboBox.Clear();
                    
                    var index = 0;
                    foreach (ThemeSelection item in themes) {
                        index++;
                        themesComboBox.AddItem(item.Name, Missing.Value);
                        if (oldValue == item.Name) {
                            themesComboBox.ListIndex = index;
                        }
                    }

                    if (themesComboBox.ListIndex == 0 &&
                        themesComboBox.ListCount > 0) {
                        themesComboBox.ListIndex = 1;
                    }
                }
            } catch (Exception e) {
                TranscriberLogic.Error(e);
            }

            UpdateRibbon(); // we need  this before hide of progress bar

            try {
                // The call may come from a worker thread, so hiding is marshalled to the thread
                // that owns the progress form.
                if (_progressBarForm.InvokeRequired)
                    _progressBarForm.Invoke((MethodInvoker)(() => {
                        HideProgressBarForm();
                    }));
                else
                    _progressBarForm.Hide();
            } catch (Exception e) {
                TranscriberLogic.Error(e);
            }

            
        }

        /// <summary>
        /// Sets the recognizing flag and disables recording and Mode while enabling Cancel. Only
        /// the Recognize mode resets and shows the progress form; HotRecognize leaves it hidden.
        /// </summary>
        public void OnRecognitionStarted(TranscriberLogic.RecognitionMode mode) {
            _isRecognizing = true;
            if (transcriberToolBar != null) {
                buttonRecognize.State =
                    menuItemRecognize.State = MsoButtonState.msoButtonDown;
                buttonMicRecord.Enabled = menuItemMicRecord.Enabled = false;
                buttonCancelRecognize.Enabled = menuItemCancelRecognize.Enabled = true;
                buttonMode.Enabled = false;
            }

            if (mode == TranscriberLogic.RecognitionMode.Recognize) {
                SetRecognitionProgress(0);
                SetRecognitionState("");
                _progressBarForm.Location = _progressBarFormLocation;
                _progressBarForm.Show();
            }
        }

        public int GetSelectedASRThemeIndex() {
            return 0;
        }

        /// <summary>
        /// Clears the cached window handle so the next GetAppHandle reads it again.
        /// </summary>
        public void UninitMainWindowHandle() {
            applicationWindowHandle.hwndWord = 0;
        }

        /// <summary>
        /// Called from other threads too: when needed, the method re-enters itself on the form's UI
        /// thread through Invoke and returns.
        /// </summary>
        public void SetRecognitionProgress(int progress) {
            if (_progressBarForm.InvokeRequired) {
                _progressBarForm.Invoke((MethodInvoker) (() => {
                    SetRecognitionProgress(progress);
                }));
                return;
            }
            _progressBarForm.SetProgress(progress);
        }

        /// <summary>
        /// Same marshalling as SetRecognitionProgress, for the status text.
        /// </summary>
        public void SetRecognitionState(string state) {
            if (_progressBarForm.InvokeRequired) {
                _progressBarForm.Invoke((MethodInvoker) (() => {
                     SetRecognitionState(state);
                }));
                return;
            }
            _progressBarForm.SetState(state);
        }

        public PlayerGUI.PlayerWrapper PlayerWrapperSelected { get; private set; }

        /// <summary>
        /// Truncates the player's position to an int; requires the player window to exist.
        /// </summary>
        public int PlayerPositionText {
            get { return (int) PlayerManager.Position; }
            set { }
        }

        /// <summary>
        /// Queues the action on the player window's UI thread without waiting.
        /// </summary>
        public void PlayerBeginInvoke(Delegate action) {
            _playerWindow.BeginInvoke(action);
        }

        /// <summary>
        /// Message boxes are owned by Word's window through applicationWindowHandle.
        /// </summary>
        public DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons messageBoxButtons) {
            return MessageBox.Show(applicationWindowHandle, text, caption, messageBoxButtons);
        }

        public DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon icon) {
            return MessageBox.Show(applicationWindowHandle, text, caption, messageBoxButtons, icon);
        }

        /// <summary>
        /// The file size text is shown as the position box's tooltip; no-op without the transcriber
        /// toolbar.
        /// </summary>
        public void SetFileSize(string str) {
            if (transcriberToolBar == null) {
                return;
            }
            toolbEditPos.TooltipText = str;
        }

        /// <summary>
        /// Does nothing before the player window exists. The player's caption shows the file name
        /// when a file is open and the tooltip text otherwise. Box width depends on name length:
        /// more than 30 characters gives 250, 18 to 30 gives 180, shorter gives 110.
        /// </summary>
        public void SetSoundFileName(string soundFileName, string tooltipText, bool isFileOpened) {
            if (_playerWindow == null) {
                return;
            }
            _playerWindow.Text = isFileOpened ? soundFileName : tooltipText;
            if (transcriberToolBar != null) {
                toolbLabelFile.Text = soundFileName;
                toolbLabelFile.TooltipText = tooltipText;
                if (soundFileName.Length > 30) {
                    toolbLabelFile.Width = 250;
                }
                else if (soundFileName.Length > 17) {
                    toolbLabelFile.Width = 180;
                }
                else {
                    toolbLabelFile.Width = 110;
                }
            }

            UpdateRibbon();
        }
        
        /// <summary>
        /// Closing is cancelled and turned into a hide, so the single form instance survives; the
        /// Recognize controls pop up and the ribbon is refreshed.
        /// </summary>
        private void _progressBarForm_Closing(object sender, CancelEventArgs args) {
            args.Cancel = true;
            _progressBarForm.Hide();

            if (recognitionToolBar != null) {
                buttonRecognize.State = menuItemRecognize.State = MsoButtonState.msoButtonUp;
            }

            UpdateRibbon();
        }

        public TranscrOptions TranscriberOptions {
            get { return m_transcrOptions; }
        }

        public ProgressBarForm ProgressBarForm {
            get { return _progressBarForm; }
        }

        /// <summary>
        /// Recording with live recognition: marks Recognize pressed, enters recognizing state in
        /// HotRecognize mode, so the progress form stays hidden, sets the recording flag, and
        /// leaves only Cancel enabled among the recognition buttons.
        /// </summary>
        public void SetRecordRecognitionStarted() {
            if (recognitionToolBar == null) {
                return;
            }
            
            buttonRecognize.State = MsoButtonState.msoButtonDown;
            OnRecognitionStarted(TranscriberLogic.RecognitionMode.HotRecognize);
            m_isRecording = true;
            UpdateMicRecUi();

            buttonRecognize.Enabled = false;
            buttonCancelRecognize.Enabled = true;
        }
        /// <summary>
        /// Called by the logic once recording has really started; it sets the flag that RecordStart
        /// leaves untouched.
        /// </summary>
        public void SetRecordingStarted() {
            try
            {
                m_isRecording = true;
                UpdateMicRecUi();
                TranscriberLogic.Logger.Info("UpdateMicRecUi");
            }
            catch (Exception e)
            {
                TranscriberLogic.Error("buttonMicRecord_Click error", e);
            }
        }

        public void ShowOscillogram(string soundFileName) {
            // Does nothing when the sound file does not exist.
            if (!File.Exists(soundFileName))
            {
                return;
            }
            var fileDescriptor = new PlayerGUI.UCPlayer.FileDescriptor
            {
                FileName = soundFileName,
                StartOffsetInMs = 0
            };
            var fdg = new PlayerGUI.UCPlayer.FilegroupDescriptor((string)null);
            fdg.AddFile(fileDescriptor);
        }

        /// <summary>
        /// Unlike RecordStop, also refreshes the ribbon itself, since this call comes from the
        /// logic rather than from a ribbon click.
        /// </summary>
        public void SetRecordingStopped() {
            try {
                m_isRecording = false;
                UpdateMicRecUi();
                TranscriberLogic.Logger.Info("UpdateMicRecUi");

                UpdateRibbon();
            }
            catch (Exception e) {
                TranscriberLogic.Error("SetRecordingStopped error", e);
            }
        }

        /// <summary>
        /// Used by OnRecognitionFinished when the hide has to run on the form's own thread.
        /// </summary>
        private void HideProgressBarForm() {
            _progressBarForm.Hide();
        }
    }
}
