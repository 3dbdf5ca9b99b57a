// Stand-in for DevExpress.Maui.DataGrid (DevExpress .NET MAUI data grid): columns, summaries, swipe items,
// appearances, event args and enums that TORDAFEN's pages set or read.
using System.Collections.ObjectModel;
using DevExpress.Maui.Core;

namespace DevExpress.Maui.DataGrid;

public enum SelectionMode { None, Single, Multiple }
public enum EditorShowMode { Default, Tap, DoubleTap, LongPress, Never }
public enum UnboundDataType { Bound, Object, Integer, Decimal, DateTime, String, Boolean }
public enum DataSortOrder { None, Ascending, Descending }
public enum DataSummaryType { None, Sum, Min, Max, Count, Average }
public enum ColumnIconVisibility { Auto, Always, Never }

public class GridColumn : Element
{
    public static readonly BindableProperty HeaderBottomBorderColorProperty =
        BindableProperty.Create(nameof(HeaderBottomBorderColor), typeof(Color), typeof(GridColumn));

    string fieldName = "", unboundExpression = "";
    string? caption;
    UnboundDataType unboundType;
    DataSortOrder sortOrder;
    object? autoFilterValue;
    internal View? HeaderView;

    public string FieldName { get => fieldName; set => Set(ref fieldName, value); }
    /// <summary>The set caption, else the field name (what the header shows).</summary>
    public string Caption { get => string.IsNullOrEmpty(caption) ? FieldName : caption; set => caption = value; }
    public string UnboundExpression { get => unboundExpression; set => Set(ref unboundExpression, value ?? ""); }
    public UnboundDataType UnboundType { get => unboundType; set => Set(ref unboundType, value); }
    public DataSortOrder SortOrder { get => sortOrder; set => Set(ref sortOrder, value); }
    public object? AutoFilterValue { get => autoFilterValue; set => Set(ref autoFilterValue, value); }
    public DataFilterCondition AutoFilterCondition { get; set; } = DataFilterCondition.Default;
    public bool AllowAutoFilter { get; set; } = true;
    public bool AllowSort { get; set; } = true;
    public bool IsVisible { get; set; } = true;
    public string? DisplayFormat { get; set; }
    public double MinWidth { get; set; }
    public GridLength Width { get; set; } = GridLength.Star;
    public TextAlignment VerticalContentAlignment { get; set; } = TextAlignment.Center;
    public TextAlignment HorizontalContentAlignment { get; set; } = TextAlignment.Start;
    public TextAlignment HorizontalHeaderAlignment { get; set; } = TextAlignment.Start;
    public Color? HeaderBottomBorderColor { get => (Color?)GetValue(HeaderBottomBorderColorProperty); set => SetValue(HeaderBottomBorderColorProperty, value); }
    public DataTemplate? HeaderContentTemplate { get; set; }

    internal bool IsUnbound => UnboundExpression.Length > 0;

    void Set<T>(ref T field, T value)
    {
        field = value;
        (Parent as DataGridView)?.RefreshData();
    }
}

public class TextColumn : GridColumn
{
    public ColumnIconVisibility ClearIconVisibility { get; set; }
}

public class ComboBoxColumn : GridColumn { }

public class ImageColumn : GridColumn { }

public class GridColumnCollection : ObservableCollection<GridColumn>
{
    /// <summary>The first column bound to the field (case-insensitive), or null.</summary>
    public GridColumn? this[string fieldName] =>
        this.FirstOrDefault(c => string.Equals(c.FieldName, fieldName, StringComparison.OrdinalIgnoreCase));
}

public class GridColumnSummary
{
    public string FieldName { get; set; } = "";
    public DataSummaryType Type { get; set; }
    public string? DisplayFormat { get; set; }
}

public class GridSwipeItem
{
    public string? Caption { get; set; }
    public Color? BackgroundColor { get; set; }
    public ImageSource? Image { get; set; }
    public event EventHandler<SwipeItemTapEventArgs>? Tap;
    internal void RaiseTap(object sender, SwipeItemTapEventArgs e) => Tap?.Invoke(sender, e);
}

public class SwipeItemAppearance
{
    public double Width { get; set; }
}

public abstract class GridAppearanceBase : Element
{
    /// <summary>
    /// These are plain properties here, so a Binding or Style Setter aimed at them finds no
    /// BindableProperty, whereas DevExpress declares appearance properties as bindable. In this
    /// stub, only SelectionColor and SelectionFontColor on CellAppearance are bindable.
    /// </summary>
    public Color? BackgroundColor { get; set; }
    public Color? BorderColor { get; set; }
    public Color? FontColor { get; set; }
    public double FontSize { get; set; }
    public FontAttributes FontAttributes { get; set; }
    public Thickness Padding { get; set; }
}

public class CellAppearance : GridAppearanceBase
{
    public static readonly BindableProperty SelectionColorProperty =
        BindableProperty.Create(nameof(SelectionColor), typeof(Color), typeof(CellAppearance));
    public static readonly BindableProperty SelectionFontColorProperty =
        BindableProperty.Create(nameof(SelectionFontColor), typeof(Color), typeof(CellAppearance));

    public Color? SelectionColor { get => (Color?)GetValue(SelectionColorProperty); set => SetValue(SelectionColorProperty, value); }
    public Color? SelectionFontColor { get => (Color?)GetValue(SelectionFontColorProperty); set => SetValue(SelectionFontColorProperty, value); }
}

public class ColumnHeaderAppearance : GridAppearanceBase
{
    public double HorizontalLineThickness { get; set; }
    public Color? BottomBorderColor { get; set; }
}

public class TotalSummaryAppearance : GridAppearanceBase { }

public class DataGridGestureEventArgs(int rowHandle, object? item) : EventArgs
{
    public int RowHandle { get; } = rowHandle;
    public object? Item { get; } = item;
}

public class SwipeItemTapEventArgs(int rowHandle, object? item) : EventArgs
{
    public int RowHandle { get; } = rowHandle;
    public object? Item { get; } = item;
}

public class CustomCellAppearanceEventArgs(int rowHandle, string fieldName) : EventArgs
{
    public int RowHandle { get; } = rowHandle;
    public string FieldName { get; } = fieldName;
    public Color? BackgroundColor { get; set; }
    public Color? FontColor { get; set; }
}
