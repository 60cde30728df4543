// Stand-in for the Infragistics WinForms library (not served by any registry): the grid, tab
// control, toolbars manager, dock manager and tool-tip manager, on the standard WinForms controls,
// with their layouts saved to and loaded from XML streams.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>A DataGridView with one band; its layout covers the columns, the sort and the filter.</summary>
    public class UltraGrid : DataGridView
    {
        public UltraGrid()
        {
            DisplayLayout = new UltraGridLayout(this);
            Rows = new RowsCollection(this, DisplayLayout.Bands[0]);
        }

        public UltraGridLayout DisplayLayout { get; private set; }
        public new RowsCollection Rows { get; private set; }

        /// <summary>The list the grid shows, when it can be sorted and filtered.</summary>
        internal IBindingListView BoundList
        {
            get { return DataSource == null || BindingContext == null ? null : ((CurrencyManager)BindingContext[DataSource, DataMember]).List as IBindingListView; }
        }
    }

    public class UltraGridLayout
    {
        private readonly UltraGrid _Grid;

        internal UltraGridLayout(UltraGrid grid)
        {
            _Grid = grid;
            Bands = new ReadOnlyCollection<UltraGridBand>(new[] { new UltraGridBand(grid) });
        }

        public ReadOnlyCollection<UltraGridBand> Bands { get; private set; }

        public void SaveAsXml(Stream stream)
        {
            IBindingListView list = _Grid.BoundList;
            new XElement("Layout",
                new XAttribute("Filter", list != null && list.SupportsFiltering ? list.Filter ?? "" : ""),
                new XAttribute("SortKey", _Grid.SortedColumn != null ? _Grid.SortedColumn.Name : ""),
                new XAttribute("SortDescending", _Grid.SortOrder == SortOrder.Descending),
                Bands[0].Columns.Select(column => new XElement("Column",
                    new XAttribute("Key", column.Key), new XAttribute("Width", column.Width),
                    new XAttribute("Hidden", column.Hidden), new XAttribute("VisiblePosition", column.Header.VisiblePosition)))).Save(stream);
        }

        public void LoadFromXml(Stream stream)
        {
            XElement layout = XElement.Load(stream);
            foreach (XElement saved in layout.Elements("Column").OrderBy(saved => (int)saved.Attribute("VisiblePosition")))
            {
                DataGridViewColumn column = _Grid.Columns[(string)saved.Attribute("Key")];
                if (column == null)
                    continue;
                column.Width = (int)saved.Attribute("Width");
                column.Visible = !(bool)saved.Attribute("Hidden");
                column.DisplayIndex = Math.Min((int)saved.Attribute("VisiblePosition"), _Grid.Columns.Count - 1);
            }
            IBindingListView list = _Grid.BoundList;
            if (list != null && list.SupportsFiltering)
                list.Filter = (string)layout.Attribute("Filter");
            DataGridViewColumn sorted = _Grid.Columns[(string)layout.Attribute("SortKey")];
            if (sorted != null && list != null && list.SupportsSorting)
                _Grid.Sort(sorted, (bool)layout.Attribute("SortDescending") ? ListSortDirection.Descending : ListSortDirection.Ascending);
        }
    }

    public class UltraGridBand
    {
        internal UltraGridBand(UltraGrid grid)
        {
            Columns = new ColumnsCollection(grid);
            SortedColumns = new SortedColumnsCollection(grid);
        }

        public ColumnsCollection Columns { get; private set; }
        public SortedColumnsCollection SortedColumns { get; private set; }
    }

    public class ColumnsCollection : IEnumerable<UltraGridColumn>
    {
        private readonly UltraGrid _Grid;

        internal ColumnsCollection(UltraGrid grid)
        {
            _Grid = grid;
        }

        public int Count { get { return _Grid.Columns.Count; } }

        public UltraGridColumn this[string key]
        {
            get
            {
                DataGridViewColumn column = _Grid.Columns[key];
                if (column == null)
                    throw new ArgumentException("no column " + key, "key");
                return new UltraGridColumn(column);
            }
        }

        public IEnumerator<UltraGridColumn> GetEnumerator()
        {
            foreach (DataGridViewColumn column in _Grid.Columns)
                yield return new UltraGridColumn(column);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class UltraGridColumn
    {
        private readonly DataGridViewColumn _Column;

        internal UltraGridColumn(DataGridViewColumn column)
        {
            _Column = column;
            Header = new ColumnHeader(column);
        }

        public string Key { get { return _Column.Name; } }
        public int Width { get { return _Column.Width; } set { _Column.Width = value; } }
        public bool Hidden { get { return !_Column.Visible; } set { _Column.Visible = !value; } }
        public ColumnHeader Header { get; private set; }
    }

    public class ColumnHeader
    {
        private readonly DataGridViewColumn _Column;

        internal ColumnHeader(DataGridViewColumn column)
        {
            _Column = column;
        }

        public int VisiblePosition { get { return _Column.DisplayIndex; } set { _Column.DisplayIndex = value; } }
    }

    public class RowsCollection
    {
        internal RowsCollection(UltraGrid grid, UltraGridBand band)
        {
            Band = band;
            ColumnFilters = new ColumnFiltersCollection(grid);
        }

        public UltraGridBand Band { get; private set; }
        public ColumnFiltersCollection ColumnFilters { get; private set; }
    }

    public class ColumnFiltersCollection
    {
        private readonly UltraGrid _Grid;

        internal ColumnFiltersCollection(UltraGrid grid)
        {
            _Grid = grid;
        }

        public void ClearAllFilters()
        {
            IBindingListView list = _Grid.BoundList;
            if (list != null && list.SupportsFiltering)
                list.RemoveFilter();
        }
    }

    public class SortedColumnsCollection
    {
        private readonly UltraGrid _Grid;

        internal SortedColumnsCollection(UltraGrid grid)
        {
            _Grid = grid;
        }

        public void Clear()
        {
            IBindingListView list = _Grid.BoundList;
            if (list != null && list.SupportsSorting)
                list.RemoveSort();
        }
    }
}

namespace Infragistics.Win.UltraWinTabControl
{
    /// <summary>A TabControl whose tab order, by tab name, is saved to and loaded from XML.</summary>
    public class UltraTabControl : TabControl
    {
        public void SaveTabOrderAsXml(Stream stream)
        {
            new XElement("TabOrder", TabPages.Cast<TabPage>().Select(page => new XElement("Tab", new XAttribute("Key", page.Name)))).Save(stream);
        }

        public void LoadTabOrderFromXml(Stream stream)
        {
            int index = 0;
            foreach (XElement saved in XElement.Load(stream).Elements("Tab"))
            {
                TabPage page = TabPages[(string)saved.Attribute("Key")];
                if (page == null)
                    continue;
                TabPages.Remove(page);
                TabPages.Insert(index++, page);
            }
        }
    }
}

namespace Infragistics.Win
{
    /// <summary>
    /// A manager of the controls inside DockWithinContainer: saves and loads the name, dock,
    /// location and size of the ones it manages.
    /// </summary>
    public abstract class ContainerLayoutManager : Component
    {
        protected ContainerLayoutManager()
        {
        }

        protected ContainerLayoutManager(IContainer container)
        {
            container.Add(this);
        }

        public Control DockWithinContainer { get; set; }

        protected abstract bool Manages(Control control);

        private IEnumerable<Control> Managed(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                if (Manages(control))
                    yield return control;
                foreach (Control child in Managed(control))
                    yield return child;
            }
        }

        protected void Save(Stream stream)
        {
            new XElement("Layout", Managed(DockWithinContainer).Select(control => new XElement("Control",
                new XAttribute("Name", control.Name), new XAttribute("Dock", control.Dock),
                new XAttribute("X", control.Left), new XAttribute("Y", control.Top),
                new XAttribute("Width", control.Width), new XAttribute("Height", control.Height)))).Save(stream);
        }

        protected void Load(Stream stream)
        {
            Dictionary<string, Control> controls = Managed(DockWithinContainer).ToDictionary(control => control.Name);
            foreach (XElement saved in XElement.Load(stream).Elements("Control"))
            {
                Control control;
                if (!controls.TryGetValue((string)saved.Attribute("Name"), out control))
                    continue;
                control.Dock = (DockStyle)Enum.Parse(typeof(DockStyle), (string)saved.Attribute("Dock"));
                control.Bounds = new Rectangle((int)saved.Attribute("X"), (int)saved.Attribute("Y"), (int)saved.Attribute("Width"), (int)saved.Attribute("Height"));
            }
        }
    }
}

namespace Infragistics.Win.UltraWinToolbars
{
    /// <summary>Manages the tool strips inside its container.</summary>
    public class UltraToolbarsManager : ContainerLayoutManager
    {
        public UltraToolbarsManager()
        {
        }

        public UltraToolbarsManager(IContainer container) : base(container)
        {
        }

        protected override bool Manages(Control control)
        {
            return control is ToolStrip;
        }

        public void SaveAsXml(Stream stream, bool saveUserCustomizations)
        {
            Save(stream);
        }

        public void LoadFromXml(Stream stream)
        {
            Load(stream);
        }
    }
}

namespace Infragistics.Win.UltraWinDock
{
    /// <summary>Manages the docked panes (other than tool strips) inside its container.</summary>
    public class UltraDockManager : ContainerLayoutManager
    {
        public UltraDockManager()
        {
        }

        public UltraDockManager(IContainer container) : base(container)
        {
        }

        protected override bool Manages(Control control)
        {
            return control.Dock != DockStyle.None && control.Dock != DockStyle.Fill && !(control is ToolStrip);
        }

        public void SaveAsXML(Stream stream)
        {
            Save(stream);
        }

        public void LoadFromXML(Stream stream)
        {
            Load(stream);
        }
    }
}

namespace Infragistics.Win.UltraWinToolTip
{
    /// <summary>Shows one tool tip at a time, next to the mouse, with the text set for the control.</summary>
    public class UltraToolTipManager : Component
    {
        private readonly ToolTip _ToolTip = new ToolTip();
        private readonly Dictionary<Control, UltraToolTipInfo> _Infos = new Dictionary<Control, UltraToolTipInfo>();
        private Control _Shown;

        public UltraToolTipManager(IContainer container)
        {
            container.Add(this);
        }

        public UltraToolTipInfo GetUltraToolTip(Control control)
        {
            UltraToolTipInfo info;
            if (!_Infos.TryGetValue(control, out info))
                _Infos[control] = info = new UltraToolTipInfo();
            return info;
        }

        public void ShowToolTip(Control control)
        {
            HideToolTip();
            Point point = control.PointToClient(Cursor.Position);
            _ToolTip.Show(GetUltraToolTip(control).ToolTipText, control, point.X + 16, point.Y + 16);
            _Shown = control;
        }

        public void HideToolTip()
        {
            if (_Shown != null)
                _ToolTip.Hide(_Shown);
            _Shown = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _ToolTip.Dispose();
            base.Dispose(disposing);
        }
    }

    public class UltraToolTipInfo
    {
        public string ToolTipText { get; set; }
    }
}
