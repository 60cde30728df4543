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
      // Each entry is three pointer-sized slots: a class int, then name and mime pointers. A zero
      // name pointer ends the array, so entry i sits at offset i*3 slots.
      int slot = System.IntPtr.Size;
      while (*(System.IntPtr*)(items + slot) != System.IntPtr.Zero) {
        item = new FormatTranslationsItem();
        item._class = (FmtClass)(*(int*)items);
        item.FormatName = Module1.PtrToAnsiString(*(sbyte**)(items + slot));
        item._mime = Module1.PtrToAnsiString(*(sbyte**)(items + 2 * slot));
        _fmtTr.Add(item);

        ++i;
        items = fmts + i * 3 * slot;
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
