/*
 * Supplies the PropertyGrid drop-down editor for a WavDevsList: a checklist of every system wave
 * output device, with the current selection pre-checked. When the drop-down closes, the checked
 * items replace the selection.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.ComponentModel;

namespace UserProfile
{
    public class WavDevsListEditor : UITypeEditor
    {
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // DropDown makes the grid show an arrow button and host the control passed to
            // DropDownControl below the property row.
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (editorService == null)
            {
                // Without the editor service there is no drop-down host, so null is returned and
                // nothing is edited.
                return null;
            }
            WavDevsList selWavDevs = value as WavDevsList;

            CheckedListBox listBox = new CheckedListBox();            
            listBox.CheckOnClick = true;
            listBox.BorderStyle = BorderStyle.None;
            foreach (WavDev dev in WavDevsList.SystemWavDevs)
                listBox.Items.Add(dev);
            // Matching is by name through ToString, so a saved selection whose device indices have
            // shifted still checks the right entries.
            for (int i = 0; i < listBox.Items.Count; i++)
            {
                foreach (WavDev dev in selWavDevs.SelWavDevs)
                {
                    if (((WavDev)listBox.Items[i]).ToString() == dev.ToString())
                    {
                        listBox.SetItemChecked(i, true);
                        break;
                    }
                }
            }
            // DropDownControl blocks until the drop-down closes, so the code after it reads the
            // final check state.
            editorService.DropDownControl(listBox);
            // The selection is rebuilt from the checked items, which are the cached SystemWavDevs
            // objects themselves. IsChanged is set on every close, even without edits, and the
            // same instance is returned after being changed in place.
            selWavDevs.SelWavDevs.Clear();
            foreach (WavDev dev in listBox.CheckedItems)
                selWavDevs.SelWavDevs.Add(dev);
            selWavDevs.IsChanged = true;
            return value;
        }
    }
}
