namespace FFMpegInterop {
  public class FormatTranslationsItem {
    public FmtClass _class;
    public string FormatName;
    public string _mime;
  }

  /// <summary>
  /// Format table copied once from a native array when the class is first used, then kept for the
  /// life of the process.
  /// </summary>
  public class FormatTranslations {
    private static System.Collections.Generic.List<FormatTranslationsItem> _fmtTr;

    static unsafe FormatTranslations() {
      _fmtTr = new System.Collections.Generic.List<FormatTranslationsItem>();
      FormatTranslationsItem item;
      byte* fmts = (byte*)Module1.GetFormatTranslations();
      int i = 0;
      byte* items = fmts;
      // Each entry is 12 bytes: a class int, then name and mime pointers. A zero name pointer ends
      // the array, so entry i sits at offset i*12, for example 24 for i=2.
      while (*(int*)(items + 4) != 0) {
        item = new FormatTranslationsItem();
        item._class = (FmtClass)(*(int*)items);
        item.FormatName = Module1.PtrToAnsiString((sbyte*)*(int*)(items + 4));
        item._mime = Module1.PtrToAnsiString((sbyte*)*(int*)(items + 8));
        _fmtTr.Add(item);

        ++i;
        items = fmts + i * 12;
      }
    }

    /// <summary>
    /// Returns the shared list itself, so changes made by a caller are seen by every other caller.
    /// </summary>
    public static System.Collections.Generic.List<FormatTranslationsItem> GetTranslationTable() {
      return _fmtTr;
    }
  }
}
