/*
 * Gives add-in logic the host Word application, its document and ribbon, plus ribbon-availability
 * and major-version checks.
 */
using Microsoft.Office.Core;
using MSWord = Microsoft.Office.Interop.Word;

namespace TranscrAddin.Logic {
    internal interface ITranscriberWordAddin {
        MSWord.Application ThisApplication { get; }
        MSWord.Document ThisDocument { get; }
        IRibbonUI RibbonUI { get; }
       
        bool IsRibbonUI();
        int GetWordMajorVersion();
    }
}
