// The user's actions, one command a line; run on the main thread. Returns a message, or null when done.
using System.Globalization;
using System.Reflection;
using CommunityToolkit.Maui.Views;
using DevExpress.Maui.Core;
using DevExpress.Maui.DataGrid;
using DevExpress.Maui.Editors;

namespace TORDAFEN.Example;

static class Commands
{
    public const string Help = "commands: tap <name|text> | type <editor> <text> | enter <editor> | icon <editor> | choose <combo> <item> | "
        + "row <grid> <handle> | double <grid> <handle> | swipe <grid> <handle> <item> | pull <grid> | draw <name> x,y x,y ... | "
        + "back | sleep | resume | quit";

    /// <summary>
    /// Splits on spaces and drops empty words, so repeated spaces collapse and target and text are
    /// rejoined with single spaces. A null result means success or a blank line. A text starting
    /// with "?" is an error: the host prints it and does not show the screen again. Any other text
    /// is printed, and then the screen is shown.
    /// </summary>
    public static string? Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return null;
        string rest = string.Join(' ', words.Skip(1));
        // The first window, or null before the app has one; sleep and resume then do nothing.
        var window = (IWindow?)Application.Current?.Windows.FirstOrDefault();
        switch (words[0].ToLowerInvariant())
        {
            case "tap": return Tap(rest);
            // The kind filter limits the match to editors, check editors and input views, so a
            // label or button with the same text is not taken as the target.
            case "type": return WithTarget<View>(words, Type, v => v is EditBase or CheckEdit or InputView);
            case "enter": return Act<TextEditBase>(rest, t => t.SendCompleted());
            case "icon": return Act<EditBase>(rest, e => e.RaiseEndIconClicked());
            case "choose": return WithTarget<ComboBoxEdit>(words, Choose);
            // These four verbs share Grid, which parses its own arguments and tests the verb
            // again.
            case "row" or "double" or "swipe" or "pull": return Grid(words);
            case "draw": return WithTarget<DrawingView>(words, Draw);
            case "back": return Back();
            // The window is told it lost the foreground before it is stopped; resume reverses that
            // order.
            case "sleep": window?.Deactivated(); window?.Stopped(); return null;
            case "resume": window?.Resumed(); window?.Activated(); return null;
            default: return "? " + Help;
        }
    }

    /// <summary>
    /// The whole rest of the line is the key, so enter and icon take no text after the editor's
    /// name.
    /// </summary>
    static string? Act<T>(string key, Action<T> act) where T : class
    {
        if (Screen.Find<T>(key) is not { } target) return $"? no {typeof(T).Name} '{key}' on the screen";
        act(target);
        return null;
    }

    /// <summary>Commands "verb target text": the target is the longest leading run of words that names a control.</summary>
    static string? WithTarget<T>(string[] words, Func<T, string, string?> act, Func<T, bool>? kind = null) where T : class
    {
        // Tries the longest run first: for "type Aantal 12,5" it asks for "Aantal 12,5" and then
        // "Aantal"; if that names an editor, the editor gets "12,5". When the run takes all the
        // words, the text is empty, and Type reads empty text as clearing a number or date.
        for (int n = words.Length - 1; n >= 1; n--)
            if (Screen.Find(string.Join(' ', words[1..(n + 1)]), kind) is { } target)
                return act(target, string.Join(' ', words[(n + 1)..]));
        return $"? no {typeof(T).Name} named {string.Join(' ', words.Skip(1))}";
    }

    /// <summary>
    /// Cases are tried in order, so DevExpress buttons are matched before standard buttons, and any
    /// other view is tapped through its tap gesture recognizers.
    /// </summary>
    static string? Tap(string key)
    {
        switch (Screen.Find<View>(key))
        {
            case DXButtonBase b: b.SendClicked(); return null;
            case Button b: if (b.IsEnabled) b.SendClicked(); return null;
            // Flips the check: unchecked or undetermined (null) becomes checked, and checked
            // becomes unchecked.
            case CheckEdit c: if (c.IsEnabled) c.IsChecked = c.IsChecked != true; return null;
            case View v when v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() is { Count: > 0 } taps:
                // SendTapped is looked up by reflection with any visibility. It is invoked with
                // the view as its first argument and null for each further parameter.
                var send = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)!;
                foreach (var t in taps) send.Invoke(t, send.GetParameters().Select((p, i) => i == 0 ? v : null).ToArray());
                return null;
            default: return $"? nothing to tap named '{key}'";
        }
    }

    /// <summary>Typing: the editor gets the focus, its value, and loses the focus.</summary>
    static string? Type(View v, string text)
    {
        // Numbers and dates are read with Dutch conventions: "1.234,5" gives 1234.5, and dates put
        // the day before the month.
        var nl = CultureInfo.GetCultureInfo("nl-NL");
        ((IView)v).IsFocused = true;
        switch (v)
        {
            case TextEditBase t: t.Text = text; break;
            case InputView i: i.Text = text; break;
            // Empty text clears the value to null. Text that does not parse skips this case and
            // ends in the error below.
            case NumericEdit n when text == "" || decimal.TryParse(text, nl, out _): n.Value = text == "" ? null : decimal.Parse(text, nl); break;
            case DateEdit d when text == "" || DateTime.TryParse(text, nl, out _): d.Date = text == "" ? null : DateTime.Parse(text, nl); break;
            // Matched case-insensitively: "ja", "true" or "1" checks the box, and any other text
            // unchecks it.
            case CheckEdit c: c.IsChecked = text.ToLowerInvariant() is "ja" or "true" or "1"; break;
            // Focus is taken back here too, so a failed type leaves no editor focused.
            default: ((IView)v).IsFocused = false; return $"? cannot type '{text}' into {v.GetType().Name}";
        }
        ((IView)v).IsFocused = false;
        return null;
    }

    static string? Choose(ComboBoxEdit combo, string text)
    {
        // A missing items source counts as an empty list, so every choice then fails with the
        // message below.
        var items = combo.ItemsSource?.Cast<object?>().ToList() ?? [];
        // An exact display-text match wins. Otherwise the first item whose text starts with the
        // given text is taken, even when several do, unlike Screen.Find.
        var item = items.FirstOrDefault(i => combo.GetDisplayText(i).Equals(text, StringComparison.OrdinalIgnoreCase))
            ?? items.FirstOrDefault(i => combo.GetDisplayText(i).StartsWith(text, StringComparison.OrdinalIgnoreCase));
        if (item == null) return $"? no item '{text}'";
        combo.SelectedItem = item;
        return null;
    }

    /// <summary>
    /// Each word is one "x,y" point in invariant culture, so "10.5,20" is (10.5, 20). One bad point
    /// rejects the whole line before anything is drawn.
    /// </summary>
    static string? Draw(DrawingView view, string points)
    {
        var line = new List<PointF>();
        foreach (var p in points.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            var xy = p.Split(',');
            if (xy.Length != 2 || !float.TryParse(xy[0], CultureInfo.InvariantCulture, out var x) || !float.TryParse(xy[1], CultureInfo.InvariantCulture, out var y))
                return $"? '{p}' is not x,y";
            line.Add(new PointF(x, y));
        }
        view.AddLine(line);
        return null;
    }

    /// <summary>
    /// The grid name is the single second word, unlike WithTarget. Pull needs nothing more; the
    /// other verbs need a row handle from 0 to VisibleRowCount minus one.
    /// </summary>
    static string? Grid(string[] words)
    {
        // When the grid word is missing, ElementAtOrDefault gives null, so the message shows an
        // empty name.
        if (words.Length < 2 || Screen.Find<DataGridView>(words[1]) is not { } grid) return $"? no grid '{words.ElementAtOrDefault(1)}'";
        if (words[0] == "pull") { grid.SendPullToRefresh(); return null; }
        if (words.Length < 3 || !int.TryParse(words[2], out int handle) || handle < 0 || handle >= grid.VisibleRowCount) return "? no such row";
        if (words[0] == "row") grid.SendTap(handle);
        else if (words[0] == "double") grid.SendDoubleTap(handle);
        else
        {
            string caption = string.Join(' ', words.Skip(3));
            // Captions are compared case-insensitively across the start items and then the end
            // items; the first match is tapped.
            if (grid.StartSwipeItems.Concat(grid.EndSwipeItems).FirstOrDefault(s => string.Equals(s.Caption, caption, StringComparison.OrdinalIgnoreCase)) is not { } item)
                return $"? no swipe item '{caption}'";
            grid.SendSwipeItemTap(item, handle);
        }
        return null;
    }

    /// <summary>Android's back button: the top page may handle it; otherwise a modal page is popped.</summary>
    static string? Back()
    {
        var page = Screen.TopPage();
        // True from SendBackButtonPressed means the page handled the press itself, and nothing
        // more happens.
        if (page == null || page.SendBackButtonPressed()) return null;
        // The pop is not awaited, so Run returns before it finishes. When no modal page is
        // stacked, the press changes nothing.
        if (page.Navigation.ModalStack.Count > 0) page.Navigation.PopModalAsync();
        return null;
    }
}
