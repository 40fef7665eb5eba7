// Stand-in for DevExpress (WPF part), written from the program's callers: the data grid on a plain WPF DataGrid, with
// grouping, a criteria filter, layout save/restore, cell menus and CSV/XLSX export of the visible columns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Xml.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Data;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Printing;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// This stub has only None and AddNew; the DevExpress enum also has KeepOld and RemoveOld.
    /// </summary>
    public enum AutoGenerateColumnsMode
    {
        None,
        AddNew
    }

    // Where a table view offers a row for adding an item: none, or below the rows (as a plain data grid does).
    public enum NewItemRowPosition
    {
        /// <summary>
        /// Top is absent here; the DevExpress enum also has Top, for a new-item row above the data
        /// rows.
        /// </summary>
        None,
        Bottom
    }

    // Holds the rows and columns; its View (a TableView) shows them.
    public class GridControl : Decorator
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(object),
            typeof(GridControl), new PropertyMetadata((d, e) => ((GridControl)d).Refresh()));

        public static readonly DependencyProperty AutoGenerateColumnsProperty = DependencyProperty.Register(nameof(AutoGenerateColumns),
            typeof(AutoGenerateColumnsMode), typeof(GridControl), new PropertyMetadata(AutoGenerateColumnsMode.None, (d, e) => ((GridControl)d).Refresh()));

        private readonly List<string> groups = new List<string>();
        private TableView view;
        private string filterString;
        private ICollectionView rows;

        public GridControl()
        {
            Focusable = true;
            Columns.CollectionChanged += (s, e) =>
            {
                var added = (e.NewItems ?? new object[0]).Cast<GridColumn>().ToList();
                foreach (var column in added)
                {
                    column.Owner = this;
                    column.EditSettings?.SetBinding(FrameworkContentElement.DataContextProperty, new Binding(nameof(DataContext)) { Source = this });
                }
                // As in DevExpress, the generated columns follow the view's own and hold only the fields that none of those holds.
                if (added.Any(c => !c.Generated) && Columns.Any(c => c.Generated))
                {
                    foreach (var column in Columns.Where(c => c.Generated).ToList()) Columns.Remove(column);
                    GenerateColumns();
                }
                UpdateColumns();
            };
            View = new TableView();
        }

        // The rows the user selected, kept in the list that the view model binds (added and removed as the selection changes).
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(nameof(SelectedItems), typeof(IList),
            typeof(GridControl));

        public IList SelectedItems
        {
            get => (IList)GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }

        // The row of the current cell (the one the user last clicked).
        public object CurrentItem => view.CurrentItem;

        public object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public AutoGenerateColumnsMode AutoGenerateColumns
        {
            get => (AutoGenerateColumnsMode)GetValue(AutoGenerateColumnsProperty);
            set => SetValue(AutoGenerateColumnsProperty, value);
        }

        public ObservableCollection<GridColumn> Columns { get; } = new ObservableCollection<GridColumn>();

        public ObservableCollection<GridControlBand> Bands { get; } = new ObservableCollection<GridControlBand>();

        public TableView View
        {
            get => view;
            set
            {
                view?.Columns.Clear();
                view = value;
                view.Grid = this;
                view.SelectionChanged += (s, e) =>
                {
                    if (SelectedItems == null) return;
                    foreach (var item in e.RemovedItems) SelectedItems.Remove(item);
                    foreach (var item in e.AddedItems) if (!SelectedItems.Contains(item)) SelectedItems.Add(item);
                };
                Child = view;
                Refresh();
            }
        }

        // Criteria such as "[A] IS NOT NULL AND [B] != '' AND [C] >= 1".
        public string FilterString
        {
            get => filterString;
            set
            {
                filterString = value;
                if (rows != null) rows.Filter = CriteriaOperator.Parse(value);
            }
        }

        public void ClearGrouping()
        {
            groups.Clear();
            rows?.GroupDescriptions.Clear();
        }

        public void GroupBy(string fieldName) => GroupBy(fieldName, false);

        // Nested under the groups made before; sortGroups orders the groups by the field.
        public void GroupBy(string fieldName, bool sortGroups)
        {
            groups.Add(fieldName);
            rows?.GroupDescriptions.Add(new PropertyGroupDescription(fieldName));
            if (sortGroups) rows?.SortDescriptions.Add(new SortDescription(fieldName, ListSortDirection.Ascending));
        }

        /// <summary>
        /// Only positions from zero to the row count minus one count as valid in this stub; in
        /// DevExpress, negative handles name group rows and are valid too.
        /// </summary>
        public bool IsValidRowHandle(int rowHandle) => rowHandle >= 0 && rowHandle < view.Items.Count;

        /// <summary>
        /// This stub writes only each column's field name, visibility, width and position, plus the
        /// grouped fields, in an XML shape of its own; a DevExpress layout also keeps sorting,
        /// filtering and more, in its own format.
        /// </summary>
        public void SaveLayoutToStream(Stream stream)
        {
            new XElement("Layout",
                Columns.Select(c => new XElement("Column", new XAttribute("FieldName", c.FieldName), new XAttribute("Visible", c.Visible),
                    new XAttribute("Width", c.ActualWidth), new XAttribute("Index", c.DisplayIndex))),
                groups.Select(g => new XElement("Group", g))).Save(stream);
        }

        public void RestoreLayoutFromStream(Stream stream)
        {
            var layout = XElement.Load(stream);
            foreach (var element in layout.Elements("Column"))
            {
                var column = Columns.FirstOrDefault(c => c.FieldName == (string)element.Attribute("FieldName"));
                if (column == null) continue;
                column.Visible = (bool)element.Attribute("Visible");
                if ((double)element.Attribute("Width") > 0) column.Width = (double)element.Attribute("Width");
                var index = (int)element.Attribute("Index");
                if (index >= 0 && index < view.Columns.Count) column.DisplayIndex = index;
            }
            ClearGrouping();
            foreach (var group in layout.Elements("Group")) GroupBy(group.Value);
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (e.NewFocus == this) view.Focus();
        }

        private void Refresh()
        {
            rows = ItemsSource == null ? null : new CollectionViewSource { Source = ItemsSource }.View;
            if (rows != null)
            {
                // Without a filter string the source's own filter stays (a BindingList takes none).
                if (filterString != null) rows.Filter = CriteriaOperator.Parse(filterString);
                foreach (var group in groups) rows.GroupDescriptions.Add(new PropertyGroupDescription(group));
            }
            view.ItemsSource = rows;
            GenerateColumns();
            UpdateColumns();
        }

        private void GenerateColumns()
        {
            var itemType = ItemType();
            if (AutoGenerateColumns == AutoGenerateColumnsMode.AddNew && itemType != null)
            {
                foreach (var property in itemType.GetProperties().Where(p => p.GetIndexParameters().Length == 0 && Columns.All(c => c.FieldName != p.Name)))
                    Columns.Add(new GridColumn { FieldName = property.Name, Generated = true });
            }
        }

        private Type ItemType()
        {
            var type = (ItemsSource is ICollectionView collectionView ? collectionView.SourceCollection : ItemsSource)?.GetType().GetInterfaces()
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))?.GetGenericArguments()[0];
            return type != null && type != typeof(object) ? type : rows?.Cast<object>().FirstOrDefault()?.GetType();
        }

        private void UpdateColumns()
        {
            var itemType = ItemType();
            view.Columns.Clear();
            foreach (var column in Columns)
            {
                column.Bind(itemType?.GetProperty(column.FieldName));
                view.Columns.Add(column);
            }
            view.UpdateColumnLists();
        }
    }

    public class GridColumn : DataGridTextColumn
    {
        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register(nameof(Visible), typeof(bool),
            typeof(GridColumn), new PropertyMetadata(true, (d, e) => ((GridColumn)d).UpdateVisibility()));

        internal GridControl Owner { get; set; }

        internal bool Generated { get; set; }

        public string FieldName { get; set; }

        public bool ReadOnly { get; set; }

        // A combo box of these settings shows and edits the field's value as the item of that value.
        public ComboBoxEditSettings EditSettings { get; set; }

        public bool Visible
        {
            get => (bool)GetValue(VisibleProperty);
            set => SetValue(VisibleProperty, value);
        }

        public GridControlBand ParentBand => Owner?.Bands.FirstOrDefault(b => b.Columns.Contains(this));

        // A cell shows this template with an EditGridCellData of its row as the content.
        public DataTemplate CellTemplate { get; set; }

        internal void UpdateVisibility()
        {
            Visibility = Visible && ParentBand?.Visible != false ? Visibility.Visible : Visibility.Collapsed;
            Owner?.View.UpdateColumnLists();
        }

        internal void Bind(PropertyInfo property)
        {
            var writable = property?.CanWrite == true;
            Binding = new Binding(FieldName) { Mode = writable ? BindingMode.TwoWay : BindingMode.OneWay };
            IsReadOnly = ReadOnly || !writable;
            Header = Header ?? FieldName;
        }

        internal object ValueOf(object row) => row?.GetType().GetProperty(FieldName)?.GetValue(row);

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            if (EditSettings != null)
            {
                var comboBox = EditSettingsComboBox(new Binding(FieldName) { Mode = BindingMode.OneWay });
                comboBox.IsHitTestVisible = false;
                return comboBox;
            }
            return CellTemplate == null ? base.GenerateElement(cell, dataItem)
                : new ContentPresenter { ContentTemplate = CellTemplate, Content = new EditGridCellData { RowData = new RowData { Row = dataItem } } };
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem) =>
            EditSettings == null ? base.GenerateEditingElement(cell, dataItem) : EditSettingsComboBox(Binding);

        private ComboBox EditSettingsComboBox(BindingBase valueBinding)
        {
            var comboBox = new ComboBox { DisplayMemberPath = EditSettings.DisplayMember, SelectedValuePath = EditSettings.ValueMember };
            comboBox.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(EditSettings.ItemsSource)) { Source = EditSettings });
            comboBox.SetBinding(Selector.SelectedValueProperty, valueBinding);
            return comboBox;
        }
    }

    public class GridControlBand
    {
        private bool visible = true;

        public ObservableCollection<GridColumn> Columns { get; } = new ObservableCollection<GridColumn>();

        public bool Visible
        {
            get => visible;
            set
            {
                visible = value;
                foreach (var column in Columns) column.UpdateVisibility();
            }
        }
    }

    public class TableView : DataGrid, IPrintableControl
    {
        private static readonly DependencyPropertyKey VisibleColumnsKey = DependencyProperty.RegisterReadOnly(nameof(VisibleColumns),
            typeof(IList<GridColumn>), typeof(TableView), new PropertyMetadata(new GridColumn[0]));

        private static readonly DependencyPropertyKey ColumnChooserColumnsKey = DependencyProperty.RegisterReadOnly(nameof(ColumnChooserColumns),
            typeof(IList<GridColumn>), typeof(TableView), new PropertyMetadata(new GridColumn[0]));

        public static readonly DependencyProperty VisibleColumnsProperty = VisibleColumnsKey.DependencyProperty;

        public static readonly DependencyProperty ColumnChooserColumnsProperty = ColumnChooserColumnsKey.DependencyProperty;

        public static readonly DependencyProperty AllowEditingProperty = DependencyProperty.Register(nameof(AllowEditing), typeof(bool),
            typeof(TableView), new PropertyMetadata(true, (d, e) => ((TableView)d).IsReadOnly = !(bool)e.NewValue));

        private static GroupStyle groupStyle;

        private object valueBeforeEdit;

        public TableView()
        {
            AutoGenerateColumns = false;
            CanUserAddRows = false;
            CanUserDeleteRows = false;
            GroupStyle.Add(groupStyle ??= new GroupStyle
            {
                HeaderTemplate = (DataTemplate)XamlReader.Parse("<DataTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'>" +
                    "<TextBlock FontWeight='Bold' Margin='4,6,4,2' Text='{Binding Name}'/></DataTemplate>")
            });
        }

        public event CellValueChangedEventHandler CellValueChanged;

        public GridControl Grid { get; internal set; }

        // The visible columns in display order, and the hidden ones; each change sets a new list.
        public IList<GridColumn> VisibleColumns => (IList<GridColumn>)GetValue(VisibleColumnsProperty);

        public IList<GridColumn> ColumnChooserColumns => (IList<GridColumn>)GetValue(ColumnChooserColumnsProperty);

        /// <summary>
        /// This stub stores the value and nothing reads it; in DevExpress it shows or hides the
        /// panel above the rows where the user drags column headers to group by them.
        /// </summary>
        public bool ShowGroupPanel { get; set; }

        public bool AllowEditing
        {
            get => (bool)GetValue(AllowEditingProperty);
            set => SetValue(AllowEditingProperty, value);
        }

        public NewItemRowPosition NewItemRowPosition
        {
            get => CanUserAddRows ? NewItemRowPosition.Bottom : NewItemRowPosition.None;
            set => CanUserAddRows = value != NewItemRowPosition.None;
        }

        public bool AutoWidth
        {
            get => ColumnWidth.IsStar;
            set => ColumnWidth = value ? new DataGridLength(1, DataGridLengthUnitType.Star) : DataGridLength.Auto;
        }

        // Items of the context menu of a row's cell; each sees a GridCellMenuInfo of that row as its DataContext.
        public List<BarButtonItem> RowCellMenuCustomizations { get; } = new List<BarButtonItem>();

        public List<BarButtonItem> CellMenuCustomizations { get; } = new List<BarButtonItem>();

        public void ExportToCsv(string path)
        {
            var lines = Table().Select(values => string.Join(",", values.Select(v =>
            {
                var text = Convert.ToString(v, CultureInfo.CurrentCulture);
                return text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";
            })));
            File.WriteAllLines(path, lines, Encoding.UTF8);
        }

        // A minimal SpreadsheetML workbook with one sheet: a header row, then a row per shown row.
        public void ExportToXlsx(string path)
        {
            // Cells hold raw values only, with no formatting from the view and no group rows; the
            // DevExpress export writes the view's formatting and its group rows as well.
            const string relationships = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            XNamespace x = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            XNamespace r = relationships;
            using (var package = Package.Open(path, FileMode.Create))
            {
                var workbook = package.CreatePart(new Uri("/xl/workbook.xml", UriKind.Relative), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml");
                var sheet = package.CreatePart(new Uri("/xl/worksheets/sheet1.xml", UriKind.Relative), "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml");
                package.CreateRelationship(workbook.Uri, TargetMode.Internal, relationships + "/officeDocument");
                var sheetId = workbook.CreateRelationship(new Uri("worksheets/sheet1.xml", UriKind.Relative), TargetMode.Internal, relationships + "/worksheet").Id;
                using (var stream = workbook.GetStream())
                    new XElement(x + "workbook", new XAttribute(XNamespace.Xmlns + "r", relationships),
                        new XElement(x + "sheets", new XElement(x + "sheet", new XAttribute("name", "Sheet1"), new XAttribute("sheetId", 1), new XAttribute(r + "id", sheetId))))
                        .Save(stream);
                using (var stream = sheet.GetStream())
                    new XElement(x + "worksheet", new XElement(x + "sheetData", Table().Select(values => new XElement(x + "row", values.Select(v =>
                        v is sbyte || v is byte || v is short || v is ushort || v is int || v is uint || v is long || v is ulong || v is float || v is double || v is decimal
                            ? new XElement(x + "c", new XElement(x + "v", Convert.ToString(v, CultureInfo.InvariantCulture)))
                            : new XElement(x + "c", new XAttribute("t", "inlineStr"), new XElement(x + "is", new XElement(x + "t", Convert.ToString(v, CultureInfo.CurrentCulture)))))))))
                        .Save(stream);
            }
        }

        // The visible columns' headers, then their values for each shown row (filtered, in view order).
        internal IEnumerable<object[]> Table()
        {
            var columns = VisibleColumns.OrderBy(c => c.DisplayIndex).ToList();
            yield return columns.Select(c => c.Header).ToArray();
            foreach (var row in Items) yield return columns.Select(c => c.ValueOf(row)).ToArray();
        }

        internal void UpdateColumnLists()
        {
            SetValue(VisibleColumnsKey, Grid.Columns.Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList());
            SetValue(ColumnChooserColumnsKey, Grid.Columns.Where(c => !c.Visible).ToList());
        }

        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);
            var row = ContainerFromElement(this, e.OriginalSource as DependencyObject) as DataGridRow;
            var items = RowCellMenuCustomizations.Concat(CellMenuCustomizations).ToList();
            if (row == null || items.Count == 0) return;
            BarButtonItem.ShowMenu(items, this, new GridCellMenuInfo { Row = new RowData { Row = row.Item } });
            e.Handled = true;
        }

        // The value before the edit is read as it begins (an editor may write its value at once), the committed one once the edit is done.
        protected override void OnBeginningEdit(DataGridBeginningEditEventArgs e)
        {
            base.OnBeginningEdit(e);
            valueBeforeEdit = (e.Column as GridColumn)?.ValueOf(e.Row.Item);
        }

        protected override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
        {
            base.OnCellEditEnding(e);
            if (e.Cancel || e.EditAction != DataGridEditAction.Commit || !(e.Column is GridColumn column)) return;
            var row = e.Row.Item;
            var oldValue = valueBeforeEdit;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                var value = column.ValueOf(row);
                if (!Equals(oldValue, value))
                    CellValueChanged?.Invoke(this, new CellValueChangedEventArgs { Cell = new CellValue { Row = row, Property = column.FieldName }, Value = value, OldValue = oldValue });
            }));
        }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValue Cell { get; internal set; }

        public object Value { get; internal set; }

        public object OldValue { get; internal set; }
    }

    public class CellValue
    {
        public object Row { get; internal set; }

        public string Property { get; internal set; }
    }

    public class GridCellMenuInfo
    {
        public RowData Row { get; internal set; }
    }

    public class EditGridCellData
    {
        public RowData RowData { get; internal set; }
    }
}

namespace DevExpress.Xpf.Data
{
    public class RowData
    {
        public object Row { get; internal set; }
    }
}

namespace DevExpress.Data.Filtering
{
    // Evaluates a conjunction of "[Field] IS [NOT] NULL" and "[Field] op literal" clauses; values compare as numbers when both are numbers.
    internal static class CriteriaOperator
    {
        private static readonly Regex Clause = new Regex(@"^\[(?<field>[^\]]+)\]\s*(?:IS\s+(?<not>NOT\s+)?NULL|(?<op>==|!=|<>|>=|<=|=|>|<)\s*(?<value>'(?:[^']|'')*'|\S+))$", RegexOptions.IgnoreCase);

        /// <summary>
        /// This stub gives a predicate, or null for blank text, and reads only clauses joined by
        /// AND; any other clause throws FormatException here. The DevExpress Parse returns a
        /// CriteriaOperator tree, and its language also has OR, NOT, functions and more.
        /// </summary>
        internal static Predicate<object> Parse(string criteria)
        {
            if (string.IsNullOrWhiteSpace(criteria)) return null;
            var tests = Regex.Split(criteria.Trim(), @"\s+AND\s+", RegexOptions.IgnoreCase).Select(text =>
            {
                var match = Clause.Match(text.Trim());
                if (!match.Success) throw new FormatException($"Unsupported criteria: {text}");
                var field = match.Groups["field"].Value;
                if (!match.Groups["op"].Success)
                {
                    var notNull = match.Groups["not"].Success;
                    return (Func<object, bool>)(row => (Value(row, field) != null) == notNull);
                }
                var op = match.Groups["op"].Value;
                var literal = match.Groups["value"].Value;
                if (literal.StartsWith("'")) literal = literal.Substring(1, literal.Length - 2).Replace("''", "'");
                return row =>
                {
                    var value = Value(row, field);
                    if (value == null) return op == "!=" || op == "<>";
                    var text = Convert.ToString(value, CultureInfo.InvariantCulture);
                    var order = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var a)
                        && double.TryParse(literal, NumberStyles.Float, CultureInfo.InvariantCulture, out var b)
                        ? a.CompareTo(b) : string.CompareOrdinal(text, literal);
                    switch (op)
                    {
                        case "!=": case "<>": return order != 0;
                        case ">=": return order >= 0;
                        case "<=": return order <= 0;
                        case ">": return order > 0;
                        case "<": return order < 0;
                        default: return order == 0;
                    }
                };
            }).ToList();
            return row => tests.All(test => test(row));
        }

        private static object Value(object row, string field) => row?.GetType().GetProperty(field)?.GetValue(row);
    }
}
