/*
 * Shows a Windows Forms open or save dialog to pick a file path, and uses it to append result text
 * to a text file. SaveToFileResult relies on GetFileName returning null on cancel to report
 * File_No_Saved.
 */
using System;
using System.IO;
using System.Windows.Forms;
using VNWAgent.Data;
using VNWAgent.Properties;
using log4net;
using LogLib;

namespace VNWAgent.Helpers
{
    public class FileDialogManager
    {
        private static readonly ILog m_logger = Logger.GetLogger(typeof(FileDialogManager));
        private static ILog Log { get { return m_logger; } }

        public static string WAV_FMT = "Wave format|*.wav";
        public static string TXT_FMT = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
        public static string XML_FMT = "Xml files (*.xml)|*.xml|Text files (*.txt)|*.txt|All files (*.*)|*.*";

        // получить путь к файлу
        public static string GetFileName(string _format, bool _save, string _title = "")
        {
            Log.Debug("GetFileName()");
            
            FileDialog dialog = null;

            // сохранить
            if (_save)
                dialog = new SaveFileDialog();
            // открыть 
            else
                dialog = new OpenFileDialog();


            dialog.Filter = _format;
            if (!string.IsNullOrEmpty(_title)) dialog.Title = _title;
            else dialog.Title = "Путь отктрытия или сохранения файла в папке";

            DialogResult res = dialog.ShowDialog();

            // Cancel or None gives null; any other dialog result returns the chosen FileName.
            if (res == System.Windows.Forms.DialogResult.Cancel ||
                res == System.Windows.Forms.DialogResult.None)
                return null;
            else return dialog.FileName;
            
        }

        // сохранить в файл результаты
        public static Result SaveToFileResult(string _reslut)
        {
            Log.Debug("SaveToFileResult()");

            string text = FileDialogManager.GetFileName(FileDialogManager.TXT_FMT, true);
            if (!String.IsNullOrEmpty(text))
            {
                // The true argument appends to an existing file instead of overwriting it; the
                // writer is disposed before File_Saved is returned.
                using (StreamWriter sw = new StreamWriter(text, true))
                {
                    sw.Write(_reslut);
                }
                return Result.File_Saved;
            }
            return Result.File_No_Saved;
        }
    }
}
