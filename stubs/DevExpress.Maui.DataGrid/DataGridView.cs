// Stand-in for DevExpress.Maui.DataGrid.DataGridView (DevExpress .NET MAUI data grid). The shown rows are the
// source's rows after FilterString, the auto filter row and column sorting; row handles are 0..VisibleRowCount-1.
// Filters, sorting and unbound expressions run on a private DataTable copy through DataView/DataColumn expressions.
// The host acts as the user through the Send* methods and reads the grid through GetCellDisplayText & co.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using DevExpress.Maui.Core;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/maui", "DevExpress.Maui.DataGrid")]

namespace DevExpress.Maui.DataGrid;

[ContentProperty(nameof(Columns))]
public class DataGridView : View
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object),
        typeof(DataGridView), propertyChanged: (b, o, n) => ((DataGridView)b).OnItemsSourceChanged());
    public static readonly BindableProperty FilterStringProperty = BindableProperty.Create(nameof(FilterString), typeof(string),
        typeof(DataGridView), propertyChanged: (b, o, n) => ((DataGridView)b).RefreshData());
    public static readonly BindableProperty RowHeightProperty = BindableProperty.Create(nameof(RowHeight), typeof(double), typeof(DataGridView), -1d);
    public static readonly BindableProperty AutoFilterRowHeightProperty = BindableProperty.Create(nameof(AutoFilterRowHeight), typeof(double), typeof(DataGridView), -1d);
    public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(DataGridView), false);

    const string IndexColumn = "\u0001row";
    readonly List<object> items = new();
    readonly List<DataRow> shadowRows = new();
    DataTable shadow = new();
    DataView? sourceView;
    INotifyCollectionChanged? sourceList;
    object? selected;
    bool dirty = true;
    CellAppearance? cellAppearance;
    ColumnHeaderAppearance? columnHeaderAppearance;
    TotalSummaryAppearance? totalSummaryAppearance;

    public DataGridView()
    {
        Columns.CollectionChanged += (s, e) =>
        {
            foreach (Element c in e.OldItems ?? Array.Empty<Element>()) RemoveLogicalChild(c);
            foreach (Element c in e.NewItems ?? Array.Empty<Element>()) AddLogicalChild(c);
            RefreshData();
        };
    }

    public object? ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public string? FilterString { get => (string?)GetValue(FilterStringProperty); set => SetValue(FilterStringProperty, value); }
    public double RowHeight { get => (double)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
    public double AutoFilterRowHeight { get => (double)GetValue(AutoFilterRowHeightProperty); set => SetValue(AutoFilterRowHeightProperty, value); }
    public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }

    public GridColumnCollection Columns { get; } = new();
    public ObservableCollection<GridColumnSummary> TotalSummaries { get; } = new();
    public ObservableCollection<GridSwipeItem> StartSwipeItems { get; } = new();
    public ObservableCollection<GridSwipeItem> EndSwipeItems { get; } = new();

    public double ColumnHeaderHeight { get; set; } = -1;
    /// <summary>
    /// This value is only stored. The stub has no cell editors, so the value changes nothing here,
    /// whereas in DevExpress it picks the gesture that opens a cell editor.
    /// </summary>
    public EditorShowMode EditorShowMode { get; set; }
    public bool AllowInitiallySelectedRow { get; set; } = true;
    public bool AllowSort { get; set; } = true;
    public SelectionMode SelectionMode { get; set; } = SelectionMode.Single;
    public bool ShowAutoFilterRow { get; set; }
    public bool ShowFilterIcon { get; set; }
    public bool IsPullToRefreshEnabled { get; set; }
    public bool IsHorizontalScrollBarVisible { get; set; }
    public bool IsVerticalScrollBarVisible { get; set; }
    public Thickness BorderThickness { get; set; }
    public Color? BorderColor { get; set; }
    public Color? IndicatorColor { get; set; }
    public SwipeItemAppearance? SwipeItemAppearance { get; set; }
    public CellAppearance? CellAppearance { get => cellAppearance; set => Adopt(ref cellAppearance, value); }
    public ColumnHeaderAppearance? ColumnHeaderAppearance { get => columnHeaderAppearance; set => Adopt(ref columnHeaderAppearance, value); }
    public TotalSummaryAppearance? TotalSummaryAppearance { get => totalSummaryAppearance; set => Adopt(ref totalSummaryAppearance, value); }

    public event EventHandler<DataGridGestureEventArgs>? Tap;
    public event EventHandler<DataGridGestureEventArgs>? DoubleTap;
    public event EventHandler<CustomCellAppearanceEventArgs>? CustomCellAppearance;
    public event EventHandler? PullToRefresh;

    public int VisibleRowCount { get { EnsureRows(); return items.Count; } }

    public int SelectedRowHandle
    {
        get { EnsureRows(); return IndexOf(selected); }
        set => selected = GetRowItem(value);
    }

    public object? SelectedItem
    {
        get => SelectedRowHandle >= 0 ? selected : null;
        set => selected = value;
    }

    public object? GetRowItem(int rowHandle)
    {
        EnsureRows();
        return rowHandle >= 0 && rowHandle < items.Count ? items[rowHandle] : null;
    }

    /// <summary>The field's value in the shown row (unbound columns: their expression), null for DBNull or no row.</summary>
    public object? GetCellValue(int rowHandle, string fieldName)
    {
        var item = GetRowItem(rowHandle);
        if (item == null) return null;
        var column = Columns[fieldName];
        var value = column is { IsUnbound: true } ? shadowRows[rowHandle][column.FieldName] : ReadField(item, fieldName);
        return value is DBNull ? null : value;
    }

    public void DeleteRow(int rowHandle)
    {
        var item = GetRowItem(rowHandle);
        if (item is DataRowView row) row.Delete();
        else if (item != null && ItemsSource is IList list) list.Remove(item);
        RefreshData();
    }

    public void RefreshData() => dirty = true;

    // ---- the host acts as the user ----

    public void SendTap(int rowHandle) => Gesture(rowHandle, Tap);

    public void SendDoubleTap(int rowHandle) => Gesture(rowHandle, DoubleTap);

    /// <summary>Swipes the row and taps the item (sender of its Tap event: this grid).</summary>
    public void SendSwipeItemTap(GridSwipeItem swipeItem, int rowHandle) =>
        swipeItem.RaiseTap(this, new SwipeItemTapEventArgs(rowHandle, GetRowItem(rowHandle)));

    public void SendPullToRefresh()
    {
        if (!IsPullToRefreshEnabled) return;
        IsRefreshing = true;
        PullToRefresh?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Taps a column header: a HeaderContentTemplate's tap recognizers get the tap, otherwise the column's
    /// sort order toggles (Ascending/Descending, other columns unsorted) when sorting is allowed.</summary>
    public void SendColumnHeaderTap(GridColumn column)
    {
        if (column.HeaderContentTemplate != null && column.HeaderView == null && column.HeaderContentTemplate.CreateContent() is View view)
        {
            view.Parent = this;
            column.HeaderView = view;
        }
        var taps = column.HeaderView?.GetVisualTreeDescendants().OfType<View>()
            .SelectMany(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Select(t => (v, t))).ToList();
        if (taps is { Count: > 0 })
        {
            var send = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)!;
            foreach (var (v, t) in taps)
                send.Invoke(t, send.GetParameters().Select((p, i) => i == 0 ? v : null).ToArray());
            return;
        }
        if (!AllowSort || !column.AllowSort) return;
        var order = column.SortOrder == DataSortOrder.Ascending ? DataSortOrder.Descending : DataSortOrder.Ascending;
        foreach (var c in Columns.Where(c => c != column)) c.SortOrder = DataSortOrder.None;
        column.SortOrder = order;
    }

    // ---- the host reads the grid ----

    public string GetCellDisplayText(int rowHandle, string fieldName) =>
        Format(GetCellValue(rowHandle, fieldName), Columns[fieldName]?.DisplayFormat);

    /// <summary>Raises CustomCellAppearance for the cell, starting from CellAppearance (selection colours on the
    /// selected row), and returns what the handlers left.</summary>
    public CustomCellAppearanceEventArgs GetCellAppearance(int rowHandle, string fieldName)
    {
        bool isSelected = rowHandle >= 0 && rowHandle == SelectedRowHandle;
        var e = new CustomCellAppearanceEventArgs(rowHandle, fieldName)
        {
            BackgroundColor = isSelected ? CellAppearance?.SelectionColor : CellAppearance?.BackgroundColor,
            FontColor = isSelected ? CellAppearance?.SelectionFontColor : CellAppearance?.FontColor,
        };
        CustomCellAppearance?.Invoke(this, e);
        return e;
    }

    /// <summary>Sum/Min/Max/Average over the field's non-null values in the shown rows, Count = shown rows;
    /// null when the field is unknown to the source.</summary>
    public object? GetTotalSummaryValue(GridColumnSummary summary)
    {
        EnsureRows();
        if (summary.Type == DataSummaryType.Count) return items.Count;
        if (!shadow.Columns.Contains(summary.FieldName)) return null;
        var values = Enumerable.Range(0, items.Count).Select(h => GetCellValue(h, summary.FieldName)).OfType<object>().ToList();
        var numbers = values.Select(v => Convert.ToDecimal(v, CultureInfo.InvariantCulture));
        return summary.Type switch
        {
            DataSummaryType.Sum => numbers.Sum(),
            DataSummaryType.Average => values.Count > 0 ? numbers.Average() : null,
            DataSummaryType.Min => values.Count > 0 ? values.Min() : null,
            DataSummaryType.Max => values.Count > 0 ? values.Max() : null,
            _ => null,
        };
    }

    public string GetTotalSummaryText(GridColumnSummary summary) =>
        Format(GetTotalSummaryValue(summary), string.IsNullOrEmpty(summary.DisplayFormat) ? "{0}" : summary.DisplayFormat);

    // ---- rows ----

    void Gesture(int rowHandle, EventHandler<DataGridGestureEventArgs>? handler)
    {
        var item = GetRowItem(rowHandle);
        // Multiple acts like Single here: one selected item, replaced on each tap. DevExpress
        // keeps several rows selected in Multiple mode.
        if (item != null && SelectionMode != SelectionMode.None) selected = item;
        handler?.Invoke(this, new DataGridGestureEventArgs(rowHandle, item));
    }

    void Adopt<T>(ref T? field, T? value) where T : Element
    {
        if (field != null) RemoveLogicalChild(field);
        field = value;
        if (value != null) AddLogicalChild(value);
    }

    void OnItemsSourceChanged()
    {
        if (sourceView != null) sourceView.ListChanged -= OnSourceChanged;
        if (sourceList != null) sourceList.CollectionChanged -= OnSourceChanged;
        sourceView = ItemsSource switch { DataView v => v, DataTable t => new DataView(t), _ => null };
        sourceList = sourceView == null ? ItemsSource as INotifyCollectionChanged : null;
        if (sourceView != null) sourceView.ListChanged += OnSourceChanged;
        if (sourceList != null) sourceList.CollectionChanged += OnSourceChanged;
        RefreshData();
        selected = AllowInitiallySelectedRow ? GetRowItem(0) : null;
    }

    void OnSourceChanged(object? sender, EventArgs e) => dirty = true;

    int IndexOf(object? item) => item == null ? -1 :
        items.FindIndex(i => Equals(i, item) || (i is DataRowView a && item is DataRowView b && a.Row == b.Row));

    static object? ReadField(object item, string field) => item is DataRowView row
        ? (row.Row.Table.Columns.Contains(field) ? row[field] : null)
        : item.GetType().GetProperty(field)?.GetValue(item);

    /// <summary>Copies the source rows into a private table (source fields + unbound expression columns + the
    /// source index), filters and sorts it with a DataView and keeps the resulting order.</summary>
    void EnsureRows()
    {
        if (!dirty) return;
        dirty = false;
        items.Clear();
        shadowRows.Clear();
        var source = sourceView != null ? sourceView.Cast<object>().ToList()
            : ItemsSource is IEnumerable e && ItemsSource is not string ? e.Cast<object>().ToList() : new List<object>();
        shadow = new DataTable();
        if (sourceView?.Table != null)
            foreach (DataColumn c in sourceView.Table.Columns) shadow.Columns.Add(c.ColumnName, c.DataType);
        else if (source.Count > 0)
            foreach (var p in source[0].GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0))
                shadow.Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);
        var unbound = Columns.Where(c => c.IsUnbound).ToList();
        foreach (var c in unbound.Where(c => shadow.Columns.Contains(c.FieldName))) shadow.Columns.Remove(c.FieldName);
        var bound = shadow.Columns.Cast<DataColumn>().ToList();
        foreach (var c in unbound.Where(c => !shadow.Columns.Contains(c.FieldName)))
        {
            var column = shadow.Columns.Add(c.FieldName, UnboundClrType(c.UnboundType));
            // DevExpress evaluates UnboundExpression in its criteria language. Criteria functions
            // that DataColumn expressions lack (for example Concat or Now()) are rejected here,
            // and the catch below leaves the column with no expression, so it reads null on every
            // row.
            try { column.Expression = UnboundToDataExpression(c); }
            catch (Exception ex) when (ex is EvaluateException or SyntaxErrorException) { }
        }
        shadow.Columns.Add(IndexColumn, typeof(int));
        shadow.BeginLoadData();
        for (int i = 0; i < source.Count; i++)
        {
            var row = shadow.NewRow();
            foreach (var c in bound) row[c] = ReadField(source[i], c.ColumnName) ?? DBNull.Value;
            row[IndexColumn] = i;
            shadow.Rows.Add(row);
        }
        shadow.EndLoadData();

        var view = new DataView(shadow);
        try { view.Sort = string.Join(", ", Columns.Where(c => c.SortOrder != DataSortOrder.None && shadow.Columns.Contains(c.FieldName))
            .Select(c => $"[{c.FieldName}] {(c.SortOrder == DataSortOrder.Ascending ? "ASC" : "DESC")}")); }
        catch (ArgumentException) { }
        try { view.RowFilter = RowFilter(); }
        catch (Exception ex) when (ex is EvaluateException or SyntaxErrorException) { return; } // a criteria that does not evaluate shows no rows
        foreach (DataRowView v in view)
        {
            items.Add(source[(int)v.Row[IndexColumn]]);
            shadowRows.Add(v.Row);
        }
    }

    /// <summary>FilterString (criteria syntax: only == and != differ from DataView syntax) AND the auto filter row.</summary>
    string RowFilter()
    {
        var parts = new List<string>();
        // Criteria-language functions such as StartsWith([Field], 'x') or Contains([Field], 'x')
        // are valid in a DevExpress FilterString but are not DataView syntax. This rewrite does
        // not translate them, so such a filter fails below and the grid shows no rows.
        if (!string.IsNullOrWhiteSpace(FilterString))
            parts.Add(string.Join("'", FilterString.Split('\'').Select((s, i) => i % 2 == 0 ? s.Replace("==", "=").Replace("!=", "<>") : s)));
        foreach (var c in Columns)
        {
            var text = Convert.ToString(c.AutoFilterValue, CultureInfo.CurrentCulture);
            if (string.IsNullOrEmpty(text) || !c.AllowAutoFilter) continue;
            // By name, so Core's DataFilterCondition may hold any of Default/StartsWith/Contains/Equals.
            var condition = c.AutoFilterCondition.ToString();
            if (condition == "Default") condition = c is TextColumn ? "StartsWith" : "Equals";
            var field = $"Convert([{c.FieldName}], 'System.String')";
            var literal = text.Replace("'", "''");
            var pattern = Regex.Replace(literal, @"[\*%\[\]]", "[$0]");
            parts.Add(condition switch
            {
                "Equals" => $"{field} = '{literal}'",
                "Contains" => $"{field} LIKE '%{pattern}%'",
                _ => $"{field} LIKE '{pattern}%'",
            });
        }
        return string.Join(" AND ", parts.Select(p => $"({p})"));
    }

    /// <summary>A String unbound column joins its fields as text, an empty field counting as ''.</summary>
    static string UnboundToDataExpression(GridColumn c) => c.UnboundType == UnboundDataType.String
        ? Regex.Replace(c.UnboundExpression, @"\[([^\]]+)\]", m => $"ISNULL(Convert([{m.Groups[1].Value}], 'System.String'), '')")
        : c.UnboundExpression;

    static Type UnboundClrType(UnboundDataType type) => type switch
    {
        UnboundDataType.Integer => typeof(int),
        UnboundDataType.Decimal => typeof(decimal),
        UnboundDataType.DateTime => typeof(DateTime),
        UnboundDataType.String => typeof(string),
        UnboundDataType.Boolean => typeof(bool),
        _ => typeof(object),
    };

    static string Format(object? value, string? format) => value switch
    {
        null => "",
        byte[] bytes => $"[image, {bytes.Length} bytes]",
        _ when string.IsNullOrEmpty(format) => Convert.ToString(value, CultureInfo.CurrentCulture) ?? "",
        _ when format.Contains('{') => string.Format(CultureInfo.CurrentCulture, format, value),
        IFormattable f => f.ToString(format, CultureInfo.CurrentCulture),
        _ => value.ToString() ?? "",
    };
}
