/*
 * Declares a dispatch-only COM event interface for Word application events, so a .NET sink can
 * receive them by dispatch identifier. Each method is one event, and its DispId must equal the
 * number the event source uses, or the event never reaches it.
 */
namespace TranscrAddin
{
    using Microsoft.Office.Interop.Word;
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// InterfaceIsIDispatch means events arrive through IDispatch::Invoke by DispId, not by
    /// declaration order, so methods may be listed in any order.
    /// </summary>
    [Guid("000209FE-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface DWordApplicationEvents9
    {
        [DispId(1)]
        void Startup();
        [DispId(2)]
        void Quit();
        [DispId(3)]
        void DocumentChange();
        [DispId(4)]
        void DocumentOpen(Document doc);
        /// <summary>
        /// Cancel is passed by reference, so a handler can set it to true and the caller reads that
        /// value back after the call.
        /// </summary>
        [DispId(6)]
        void DocumentBeforeClose(Document doc, ref bool Cancel);
        [DispId(7)]
        void DocumentBeforePrint(Document doc, ref bool Cancel);
        [DispId(8)]
        void DocumentBeforeSave(Document doc, ref bool SaveAsUI, [In, Out] ref bool Cancel);
        [DispId(9)]
        void NewDocument(Document doc);
        [DispId(10)]
        void WindowActivate(Document doc, Microsoft.Office.Interop.Word.Window wn);
        [DispId(11)]
        void WindowDeactivate(Document doc, Microsoft.Office.Interop.Word.Window wn);
        [DispId(12)]
        void WindowSelectionChange(Selection sel);
        [DispId(13)]
        void WindowBeforeRightClick(Selection sel, ref bool Cancel);
        [DispId(14)]
        void WindowBeforeDoubleClick(Selection sel, ref bool Cancel);
        /// <summary>
        /// 0x19 is decimal 25.
        /// </summary>
        [DispId(0x19)]
        void WindowSize(Document doc, Microsoft.Office.Interop.Word.Window wn);
    }
}
