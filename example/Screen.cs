// The top page as text, and the shown controls by name (x:Name field, StyleId) or by the text they show.
using System.Reflection;
using System.Text;
using CommunityToolkit.Maui.Views;
using DevExpress.Maui.Controls;
using DevExpress.Maui.Core;
using DevExpress.Maui.DataGrid;
using DevExpress.Maui.Editors;

namespace TORDAFEN.Example;

static class Screen
{
    /// <summary>
    /// Caps the rows written for a grid or list; their headers still give the full row count.
    /// </summary>
    const int MaxRows = 50;

    /// <summary>
    /// Takes the first window's page, then the last page on its modal stack if any, then a
    /// NavigationPage's current page, so a modal navigation page is unwrapped too.
    /// </summary>
    public static Page? TopPage()
    {
        var page = Application.Current?.Windows.FirstOrDefault()?.Page;
        if (page?.Navigation.ModalStack.LastOrDefault() is { } modal) page = modal;
        return page is NavigationPage nav ? nav.CurrentPage : page;
    }

    /// <summary>The shown elements of the top page (visible, popups only while open) with their popup depth.</summary>
    public static List<(Element Element, int Depth)> Shown()
    {
        var shown = new List<(Element, int)>();
        if (TopPage() is { } page) Walk(page, 0, shown);
        return shown;
    }

    static void Walk(Element e, int depth, List<(Element, int)> shown)
    {
        // An invisible element or a closed popup is dropped together with everything under it.
        if (e is VisualElement { IsVisible: false } || e is DXPopupBase { IsOpen: false }) return;
        // Each element is added before its children, so the list follows the visual tree
        // depth-first and Render prints parents above their contents.
        shown.Add((e, depth));
        // Grids, lists, buttons and editors are leaves: their inner parts are not listed, because
        // Line renders each of them whole.
        if (e is DataGridView or ListView or DXButtonBase or EditBase) return;
        // The popup itself stays at the outer depth; only its contents are indented one level
        // more.
        if (e is DXPopupBase) depth++;
        foreach (var child in ((IVisualTreeElement)e).GetVisualChildren().OfType<Element>()) Walk(child, depth, shown);
    }

    /// <summary>x:Name: the page's fields holding elements (XAML and code-built pages alike), else StyleId.</summary>
    public static string? Name(Element e)
    {
        // Walks the top page's class and its base classes down to Page, each with DeclaredOnly, so
        // private fields of base classes are seen too. The first field that holds this very
        // instance gives the name.
        for (var type = TopPage()?.GetType(); type != null && type != typeof(Page); type = type.BaseType)
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (typeof(Element).IsAssignableFrom(f.FieldType) && ReferenceEquals(f.GetValue(TopPage()), e)) return f.Name;
        // A StyleId that is empty or just the type's name counts as no name.
        return string.IsNullOrEmpty(e.StyleId) || e.StyleId == e.GetType().Name ? null : e.StyleId;
    }

    /// <summary>What the user reads on the element: a label's or button's text, an editor's label.</summary>
    public static string? Text(Element e) => e switch
    {
        Label l => l.Text ?? l.FormattedText?.ToString(),
        DXButtonBase b => b.Content as string ?? (b.Content as Element)?.GetVisualTreeDescendants().OfType<Label>().FirstOrDefault()?.Text,
        Button b => b.Text,
        EditBase ed => ed.LabelText,
        CheckEdit c => c.Label,
        _ => null,
    };

    /// <summary>
    /// Writes a header "== PageType: Title", with " (modal N)" when modal pages are stacked. Then
    /// it writes one line per shown element that Line can describe, indented 2 + 2 × depth spaces:
    /// 2 on the page, 4 inside one open popup.
    /// </summary>
    public static string Render()
    {
        var text = new StringBuilder();
        var page = TopPage();
        if (page == null) return "(no window yet)\n";
        text.AppendLine($"== {page.GetType().Name}: {page.Title}" + (page.Navigation.ModalStack.Count > 0 ? $" (modal {page.Navigation.ModalStack.Count})" : ""));
        foreach (var (e, depth) in Shown())
        {
            var line = Line(e);
            // Elements for which Line returns null, such as layouts or labels without text, get no
            // line, but their children still appear.
            if (line != null) text.Append(new string(' ', 2 + 2 * depth)).AppendLine(line);
        }
        return text.ToString();
    }

    static string? Line(Element e)
    {
        // The name carries its leading space, so an unnamed button reads "button [OK]" and a named
        // one "button btnOk [OK]".
        string name = Name(e) is { } n ? " " + n : "";
        string state = e is VisualElement { IsEnabled: false } ? " (disabled)" : "";
        // The error text is appended only while the editor reports an error.
        string error = e is EditBase { HasError: true } ed ? $"  ! {ed.ErrorText}" : "";
        // The first matching case wins, so an element of several listed types shows as the
        // earliest one. A CheckEdit reads ja or nee, with null shown as nee.
        return e switch
        {
            Label l when !string.IsNullOrEmpty(Text(l)) => $"label{name}: {Text(l)}",
            DXButtonBase or Button or ImageButton => $"button{name} [{Text(e)}]{state}",
            ComboBoxEdit c => $"combo{name} \"{c.LabelText}\": {c.DisplayText}{state}{error}  (items: {Items(c)})",
            TextEditBase t => $"edit{name} \"{t.LabelText}\": {t.Text}{state}{error}",
            NumericEdit num => $"edit{name} \"{num.LabelText}\": {num.Value}{state}{error}",
            DateEdit d => $"edit{name} \"{d.LabelText}\": {d.DisplayText}{state}{error}",
            CheckEdit c => $"check{name} \"{c.Label}\": {(c.IsChecked == true ? "ja" : "nee")}{state}",
            InputView i => $"edit{name}: {i.Text}{state}",
            DXPopupBase => $"popup{name} (open)",
            DataGridView g => Grid(g, name),
            ListView l => List(l, name),
            DrawingView d => $"drawing{name}: {d.Lines.Count} lines",
            CameraView => $"camera{name}",
            _ => null,
        };
    }

    static string Items(ComboBoxEdit c)
    {
        var items = c.ItemsSource?.Cast<object?>().Select(c.GetDisplayText).ToList() ?? [];
        // Shows at most 12 display texts; with 20 items the line ends in " ... (20)".
        return string.Join(" | ", items.Take(12)) + (items.Count > 12 ? $" ... ({items.Count})" : "");
    }

    static string Grid(DataGridView g, string name)
    {
        // Only visible columns are used: by caption in the header, and by field name for the
        // cells.
        var columns = g.Columns.Where(c => c.IsVisible).ToList();
        var text = new StringBuilder($"grid{name} ({g.VisibleRowCount} rows): {string.Join(" | ", columns.Select(c => c.Caption))}");
        // Rows are numbered by their handle from 0, the same number that the row, double and swipe
        // commands take.
        for (int h = 0; h < Math.Min(g.VisibleRowCount, MaxRows); h++)
            text.Append($"\n      [{h}] {string.Join(" | ", columns.Select(c => g.GetCellDisplayText(h, c.FieldName)))}");
        if (g.StartSwipeItems.Concat(g.EndSwipeItems).Any())
            text.Append("\n      swipe: " + string.Join(", ", g.StartSwipeItems.Concat(g.EndSwipeItems).Select(s => s.Caption)));
        return text.ToString();
    }

    /// <summary>A list's rows: the item template filled with each item, read as its labels.</summary>
    static string List(ListView l, string name)
    {
        var items = l.ItemsSource?.Cast<object>().ToList() ?? [];
        var text = new StringBuilder($"list{name} ({items.Count} rows)");
        foreach (var item in items.Take(MaxRows))
        {
            // Each item gets a fresh copy of the item template, and a ViewCell gives its View.
            // Without a template, or with other content, the row is the item's ToString.
            var row = l.ItemTemplate?.CreateContent() switch { ViewCell c => c.View, View v => v, _ => null };
            // Setting the item as binding context fills the template's labels; these are then read
            // in visual-tree order and joined with " | ".
            if (row != null) row.BindingContext = item;
            text.Append("\n      " + (row == null ? item.ToString() : string.Join(" | ", row.GetVisualTreeDescendants().OfType<Label>().Select(x => x.Text))));
        }
        return text.ToString();
    }

    /// <summary>The shown element of type T named or labelled so (exact, else the only one whose text starts so).</summary>
    public static T? Find<T>(string key, Func<T, bool>? kind = null) where T : class
    {
        // Candidates are the shown elements of type T that pass kind, in Shown's order, so the
        // first match is the earliest in the visual tree.
        var candidates = Shown().Select(s => s.Element).OfType<T>().Where(kind ?? (_ => true)).Cast<Element>().ToList();
        bool Is(string? s) => string.Equals(s?.Trim(), key, StringComparison.OrdinalIgnoreCase);
        // Name beats text: an exact name, trimmed and case-insensitive, is looked for first, then
        // an exact text.
        var found = candidates.FirstOrDefault(e => Is(Name(e))) ?? candidates.FirstOrDefault(e => Is(Text(e)));
        // Prefix matching uses the text only and counts only when exactly one candidate matches.
        // The key "Opsl" finds nothing when both "Opslaan" and "Opslaan als" are shown, but finds
        // "Opslaan" when it is the only one.
        var starting = candidates.Where(e => Text(e)?.StartsWith(key, StringComparison.OrdinalIgnoreCase) == true).ToList();
        return (found ?? (starting.Count == 1 ? starting[0] : null)) as T;
    }
}
