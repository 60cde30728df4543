/*
 * Dialog for editing transcription options: an ordered list of speaker names, plus buttons that
 * open pedal, hotkey and recognition-connection sub-dialogs. Speaker names are copied from the
 * shared TranscrOptions into the list box on Load, and written back in list order only when OK is
 * clicked. Each edit or accepted sub-dialog ORs a bit into _modificationFlags, which the caller
 * reads through GetModificationFlags after the form closes. Hotkeys are assigned to the options
 * object as soon as their sub-dialog returns OK, whatever this form's own result.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Infragistics.Win;
using Infragistics.Win.Misc;
using System.Threading;
using HotKeysControl;
using PedalsProcessing;
using Infragistics.Win.UltraWinEditors;
using TranscrAddin.Properties;
using TranscrAddin.Logic;
namespace TranscrAddin.Forms
{
    [ComVisible(false)]
    public partial class OptionsForm : Form
    {
        /// <summary>
        /// Supplies the pedal devices to offer; it is invoked each time the pedal settings dialog
        /// opens, so the list is fetched fresh each time.
        /// </summary>
        public delegate PedalInformation[] GetPedalDevicesDel();

        readonly TranscrOptions _transcrOptions;
        readonly GetPedalDevicesDel _getPedalDevicesList;

        public OptionsForm(TranscrOptions transcrOptions, GetPedalDevicesDel getPedals)
        {
            TranscriberLogic.Logger.Debug("OptionsForm culture: " + Thread.CurrentThread.CurrentCulture.Name + " UIculture: " + Thread.CurrentThread.CurrentUICulture.Name);
            _transcrOptions = transcrOptions;
            _getPedalDevicesList =  getPedals;
            InitializeComponent();
            panelVNSettings.Visible = false;
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            // The trimmed name is written back so the box shows exactly what would be stored; a
            // name of only spaces becomes empty and adds nothing.
            string name = textBoxName.Text.Trim();
            textBoxName.Text = name;

            if (name == "")
            {
                return;
            }
            // Duplicates are refused with a tooltip on the Add button instead of being added
            // twice.
            if (listBoxSpeakers.FindStringExact(name) >= 0)
            {
                toolTip1.Show(Resources.SpeakerNameAlreadyExists, sender as System.Windows.Forms.IWin32Window);
                return;
            }

            listBoxSpeakers.Items.Add(name);
            // Selects the new entry, which is always last, and clears the box for the next name.
            listBoxSpeakers.SelectedIndex = listBoxSpeakers.Items.Count - 1;
            textBoxName.Text = "";
            textBoxName.Focus();
            _modificationFlags |= ModificationFlags.SpeakersModified;
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            int index = listBoxSpeakers.SelectedIndex;
            if (index >= 0)
            {
                listBoxSpeakers.Items.RemoveAt(index);
                _modificationFlags |= ModificationFlags.SpeakersModified;
            }
        }

        private void buttonUp_Click(object sender, EventArgs e)
        {
            int index = listBoxSpeakers.SelectedIndex;
            // Index 0 is skipped because the first item cannot move higher; -1 means nothing is
            // selected.
            if (index > 0)
            {
                // Inserts a copy above, then removes the original, which the insert pushed to
                // index+1. Example: [A,B,C] with C (2) selected becomes [A,C,B,C], then [A,C,B].
                listBoxSpeakers.Items.Insert(index - 1, listBoxSpeakers.SelectedItem);
                listBoxSpeakers.SelectedIndex = index - 1;
                listBoxSpeakers.Items.RemoveAt(index + 1);
                _modificationFlags |= ModificationFlags.SpeakersModified;
            }
        }

        private void buttonDown_Click(object sender, EventArgs e)
        {
            int index = listBoxSpeakers.SelectedIndex;
            // The last item cannot move lower. Example: [A,B,C] with A (0) selected: inserting at
            // 2 gives [A,B,A,C], removing 0 gives [B,A,C].
            if (index >= 0 && index < listBoxSpeakers.Items.Count - 1)
            {
                listBoxSpeakers.Items.Insert(index + 2, listBoxSpeakers.SelectedItem);
                listBoxSpeakers.SelectedIndex = index + 2;
                listBoxSpeakers.Items.RemoveAt(index);
                _modificationFlags |= ModificationFlags.SpeakersModified;
            }
        }

        private void OptionsForm_Load(object sender, EventArgs e)
        {
            TranscriberLogic.Logger.Debug("OptionsForm_Load culture: " + Thread.CurrentThread.CurrentCulture.Name + " UIculture: " + Thread.CurrentThread.CurrentUICulture.Name);
            for (int i = 0; i < _transcrOptions.SpeakerNames.Count; i++)
            {
                string name = _transcrOptions.SpeakerNames[i];
                // Stored names are trimmed on display, so OK writes back the trimmed form.
                name = name.Trim();
                listBoxSpeakers.Items.Add(name);
            }
            if (_transcrOptions == null)
            {
                TranscriberLogic.Logger.Error("TranscrOptions is null");
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // делаем принудительное обновление списка спикеров
            _transcrOptions.SpeakerNames.Clear();
            // Rebuilds the whole list in display order on every OK, whether or not the speaker
            // flag is set; the button's DialogResult then closes the form.
            foreach (var item in listBoxSpeakers.Items)
            {
                string name = item.ToString();
                _transcrOptions.SpeakerNames.Add(name);
            }
        }

        private void ultraButtonPedalSettings_Click(object sender, EventArgs e)
        {
            PedalSettingsForm pedalSettingsForm = new PedalSettingsForm(_transcrOptions.PedalOptions, _getPedalDevicesList());
            pedalSettingsForm.Owner = this;
            if (pedalSettingsForm.ShowDialog() == DialogResult.OK)
            {
                // Set only when the pedal dialog is accepted.
                _modificationFlags |= ModificationFlags.PedalModified;
                // выставляем в false, чтоб в следующий раз сообщение выдалось
                Settings.Default.PedalErrorReported = false;
                Settings.Default.Save();
            }
        }

        private void ultraButtonHotkeysSettings_Click(object sender, EventArgs e)
        {
            // The using block disposes the hotkey dialog once its result has been read.
            using (HotKeysForm dlg = new HotKeysForm())
            {
                dlg.HotKeys = _transcrOptions.HotKeys;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    _transcrOptions.HotKeys = dlg.HotKeys;
                    _modificationFlags |= ModificationFlags.HotKeysModified;
                }
            }
        }

        /// <summary>
        /// Meant to be read after the dialog closes; the flags only ever gain bits while the form
        /// is open.
        /// </summary>
        internal ModificationFlags GetModificationFlags()
        {
            return this._modificationFlags;
        }

        private void buttonServerRecognizerSettings_Click(object sender, EventArgs e)
        {
            using (VNWebSettingsForm vnws = new VNWebSettingsForm(this._transcrOptions.RecognitionConnectionSettings))
            {
                if (vnws.ShowDialog() == DialogResult.OK)
                {
                    _modificationFlags |= ModificationFlags.VNWebSettingsModified;
                }
            }
        }
    }
}
