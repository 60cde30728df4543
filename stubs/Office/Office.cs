// Stand-in for the part of the shared office interop (Microsoft.Office.Core) that the add-in calls
// and that its embedded copy (007_TranscrAddin/src/Microsoft/Office/Core) does not declare: the
// command bars with their buttons and combo boxes, and the UI language. Compiled into TranscrAddin.
namespace Microsoft.Office.Core
{
    using Accessibility;

    public interface _IMsoDispObj
    {
    }

    public interface _IMsoOleAccDispObj : _IMsoDispObj, IAccessible
    {
    }

    public interface CommandBars
    {
        CommandBar ActiveMenuBar { get; }
        /// <summary>The command bar with this name.</summary>
        CommandBar this[object Index] { get; }
        CommandBar Add(object Name, object Position, object MenuBar, object Temporary);
    }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    public interface CommandBarButton : CommandBarControl
    {
        bool Enabled { get; set; }
        bool Visible { get; set; }
        MsoButtonState State { get; set; }
        MsoButtonStyle Style { get; set; }
        string Tag { get; set; }
        string TooltipText { get; set; }
        string ShortcutText { get; set; }
        stdole.IPictureDisp Picture { get; set; }
        stdole.IPictureDisp Mask { get; set; }
        CommandBar Parent { get; }
        void Delete(object Temporary);
        event _CommandBarButtonEvents_ClickEventHandler Click;
    }

    public delegate void _CommandBarComboBoxEvents_ChangeEventHandler(CommandBarComboBox Ctrl);

    public interface CommandBarComboBox : CommandBarControl
    {
        bool Enabled { get; set; }
        bool Visible { get; set; }
        string Tag { get; set; }
        string TooltipText { get; set; }
        string Text { get; set; }
        /// <summary>1-based index of the chosen item; 0 when none is chosen.</summary>
        int ListIndex { get; set; }
        int ListCount { get; }
        int Width { get; set; }
        CommandBar Parent { get; }
        /// <summary>The text of the item at a 1-based index.</summary>
        string this[int Index] { get; }
        void AddItem(string Text, object Index);
        void Clear();
        event _CommandBarComboBoxEvents_ChangeEventHandler Change;
    }

    public enum MsoBarPosition
    {
        msoBarTop = 1,
    }

    public enum MsoLanguageID
    {
        msoLanguageIDSpanish = 1034,
        msoLanguageIDRussian = 1049,
        msoLanguageIDRussianMoldova = 2073,
        msoLanguageIDSpanishModernSort = 3082,
        msoLanguageIDSpanishGuatemala = 4106,
        msoLanguageIDSpanishCostaRica = 5130,
        msoLanguageIDSpanishPanama = 6154,
        msoLanguageIDSpanishDominicanRepublic = 7178,
        msoLanguageIDSpanishVenezuela = 8202,
        msoLanguageIDSpanishColombia = 9226,
        msoLanguageIDSpanishPeru = 10250,
        msoLanguageIDSpanishArgentina = 11274,
        msoLanguageIDSpanishEcuador = 12298,
        msoLanguageIDSpanishChile = 13322,
        msoLanguageIDSpanishUruguay = 14346,
        msoLanguageIDSpanishParaguay = 15370,
        msoLanguageIDSpanishBolivia = 16394,
        msoLanguageIDSpanishElSalvador = 17418,
        msoLanguageIDSpanishHonduras = 18442,
        msoLanguageIDSpanishNicaragua = 19466,
        msoLanguageIDSpanishPuertoRico = 20490,
    }
}
