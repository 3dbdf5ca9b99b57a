// Stand-in for DevExpress.Maui.Editors (DevExpress .NET MAUI): the text, numeric, date, check and combo box editors as MAUI views.
using System.Collections;
using System.Globalization;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/maui", "DevExpress.Maui.Editors")]

namespace DevExpress.Maui.Editors
{
    public enum BoxMode { Filled, Outlined }

    public enum IconVisibility { Auto, Always, Never, WhenFocused }

    public enum CharacterCasing { Normal, Upper, Lower }

    /// <summary>A request for suggestions for the typed Text; the handler sets Request to the query that yields them.</summary>
    public class ItemsRequestEventArgs(string text) : EventArgs
    {
        public string Text { get; } = text;
        public Func<IEnumerable>? Request { get; set; }
    }

    /// <summary>Label, help and error texts and icons shared by all editors.</summary>
    public class EditBase : View
    {
        public static readonly BindableProperty BoxModeProperty = Create<BoxMode>(nameof(BoxMode), BoxMode.Filled);
        public static readonly BindableProperty FocusedBorderColorProperty = Create<Color?>(nameof(FocusedBorderColor));
        public static readonly BindableProperty FocusedBorderThicknessProperty = Create(nameof(FocusedBorderThickness), 2d);
        public static readonly BindableProperty IsLabelFloatingProperty = Create(nameof(IsLabelFloating), true);
        public static readonly BindableProperty TextHorizontalAlignmentProperty = Create(nameof(TextHorizontalAlignment), TextAlignment.Start);
        public static readonly BindableProperty TextVerticalAlignmentProperty = Create(nameof(TextVerticalAlignment), TextAlignment.Center);
        public static readonly BindableProperty LabelTextProperty = Create<string?>(nameof(LabelText));
        public static readonly BindableProperty LabelFontSizeProperty = Create(nameof(LabelFontSize), 14d);
        public static readonly BindableProperty LabelColorProperty = Create<Color?>(nameof(LabelColor));
        public static readonly BindableProperty HelpTextProperty = Create<string?>(nameof(HelpText));
        public static readonly BindableProperty ErrorTextProperty = Create<string?>(nameof(ErrorText));
        public static readonly BindableProperty HasErrorProperty = Create(nameof(HasError), false);
        public static readonly BindableProperty PlaceholderTextProperty = Create<string?>(nameof(PlaceholderText));
        public static readonly BindableProperty StartIconProperty = Create<ImageSource?>(nameof(StartIcon));
        public static readonly BindableProperty EndIconProperty = Create<ImageSource?>(nameof(EndIcon));
        public static readonly BindableProperty IsEndIconVisibleProperty = Create(nameof(IsEndIconVisible), true);
        public static readonly BindableProperty ClearIconVisibilityProperty = Create(nameof(ClearIconVisibility), IconVisibility.Auto);
        public static readonly BindableProperty IsReadOnlyProperty = Create(nameof(IsReadOnly), false);

        public BoxMode BoxMode { get => (BoxMode)GetValue(BoxModeProperty); set => SetValue(BoxModeProperty, value); }
        public Color? FocusedBorderColor { get => (Color?)GetValue(FocusedBorderColorProperty); set => SetValue(FocusedBorderColorProperty, value); }
        public double FocusedBorderThickness { get => (double)GetValue(FocusedBorderThicknessProperty); set => SetValue(FocusedBorderThicknessProperty, value); }
        public bool IsLabelFloating { get => (bool)GetValue(IsLabelFloatingProperty); set => SetValue(IsLabelFloatingProperty, value); }
        public TextAlignment TextHorizontalAlignment { get => (TextAlignment)GetValue(TextHorizontalAlignmentProperty); set => SetValue(TextHorizontalAlignmentProperty, value); }
        public TextAlignment TextVerticalAlignment { get => (TextAlignment)GetValue(TextVerticalAlignmentProperty); set => SetValue(TextVerticalAlignmentProperty, value); }
        public string? LabelText { get => (string?)GetValue(LabelTextProperty); set => SetValue(LabelTextProperty, value); }
        public double LabelFontSize { get => (double)GetValue(LabelFontSizeProperty); set => SetValue(LabelFontSizeProperty, value); }
        public Color? LabelColor { get => (Color?)GetValue(LabelColorProperty); set => SetValue(LabelColorProperty, value); }
        public string? HelpText { get => (string?)GetValue(HelpTextProperty); set => SetValue(HelpTextProperty, value); }
        /// <summary>Shown instead of HelpText while HasError is true.</summary>
        public string? ErrorText { get => (string?)GetValue(ErrorTextProperty); set => SetValue(ErrorTextProperty, value); }
        public bool HasError { get => (bool)GetValue(HasErrorProperty); set => SetValue(HasErrorProperty, value); }
        public string? PlaceholderText { get => (string?)GetValue(PlaceholderTextProperty); set => SetValue(PlaceholderTextProperty, value); }
        public ImageSource? StartIcon { get => (ImageSource?)GetValue(StartIconProperty); set => SetValue(StartIconProperty, value); }
        public ImageSource? EndIcon { get => (ImageSource?)GetValue(EndIconProperty); set => SetValue(EndIconProperty, value); }
        public bool IsEndIconVisible { get => (bool)GetValue(IsEndIconVisibleProperty); set => SetValue(IsEndIconVisibleProperty, value); }
        public IconVisibility ClearIconVisibility { get => (IconVisibility)GetValue(ClearIconVisibilityProperty); set => SetValue(ClearIconVisibilityProperty, value); }
        public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }

        public event EventHandler? EndIconClicked;

        /// <summary>Focus() gives the editor the focus (MAUI raises this request for a view without a handler).</summary>
#pragma warning disable CS0618
        public EditBase() => FocusChangeRequested += (s, e) => { ((IView)this).IsFocused = e.Focus; e.Result = true; };
#pragma warning restore CS0618

        /// <summary>A tap on the end icon: raises EndIconClicked if the icon is set, visible and the editor enabled.</summary>
        public void RaiseEndIconClicked()
        {
            if (EndIcon != null && IsEndIconVisible && IsEnabled)
                EndIconClicked?.Invoke(this, EventArgs.Empty);
        }

        internal static BindableProperty Create<T>(string name, T defaultValue = default!, BindableProperty.CoerceValueDelegate? coerce = null, BindableProperty.BindingPropertyChangedDelegate? changed = null)
            => BindableProperty.Create(name, typeof(T), typeof(EditBase), defaultValue, coerceValue: coerce, propertyChanged: changed);
    }

    /// <summary>An editor whose value is a typed text; CharacterCasing, a digit Mask and MaxCharacterCount shape the text.</summary>
    public class TextEditBase : EditBase
    {
        public static readonly BindableProperty TextProperty = Create<string?>(nameof(Text), "", (b, v) => ((TextEditBase)b).Shape((string?)v));
        public static readonly BindableProperty KeyboardProperty = Create(nameof(Keyboard), Keyboard.Default);
        public static readonly BindableProperty CharacterCasingProperty = Create(nameof(CharacterCasing), CharacterCasing.Normal, changed: Reshape);
        public static readonly BindableProperty MaskProperty = Create<string?>(nameof(Mask), changed: Reshape);
        public static readonly BindableProperty MaxCharacterCountProperty = Create(nameof(MaxCharacterCount), 0, changed: Reshape);
        public static readonly BindableProperty FontSizeProperty = Create(nameof(FontSize), 14d);
        public static readonly BindableProperty PlaceholderColorProperty = Create<Color?>(nameof(PlaceholderColor));
        public static readonly BindableProperty PaddingProperty = Create(nameof(Padding), default(Thickness));

        public string? Text { get => (string?)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
        public CharacterCasing CharacterCasing { get => (CharacterCasing)GetValue(CharacterCasingProperty); set => SetValue(CharacterCasingProperty, value); }
        /// <summary>"0" = a required digit, "9" = an optional digit.</summary>
        public string? Mask { get => (string?)GetValue(MaskProperty); set => SetValue(MaskProperty, value); }
        public int MaxCharacterCount { get => (int)GetValue(MaxCharacterCountProperty); set => SetValue(MaxCharacterCountProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public Color? PlaceholderColor { get => (Color?)GetValue(PlaceholderColorProperty); set => SetValue(PlaceholderColorProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }

        /// <summary>The Enter/Done key.</summary>
        public event EventHandler? Completed;

        public void SendCompleted()
        {
            if (IsEnabled)
                Completed?.Invoke(this, EventArgs.Empty);
        }

        string? Shape(string? text)
        {
            if (text == null) return null;
            if (CharacterCasing == CharacterCasing.Upper) text = text.ToUpper(CultureInfo.CurrentCulture);
            else if (CharacterCasing == CharacterCasing.Lower) text = text.ToLower(CultureInfo.CurrentCulture);
            // Only a mask made wholly of 0 and 9 has any effect in this stub, and it just keeps
            // the first Mask.Length ASCII digits, treating required and optional digits alike; any
            // other mask, such as one with letter placeholders or literal characters, is ignored
            // here, unlike DevExpress editors, which apply those masks.
            if (!string.IsNullOrEmpty(Mask) && Mask.All(c => c is '0' or '9'))
                text = new string(text.Where(char.IsAsciiDigit).Take(Mask.Length).ToArray());
            if (MaxCharacterCount > 0 && text.Length > MaxCharacterCount) text = text[..MaxCharacterCount];
            return text;
        }

        static void Reshape(BindableObject b, object o, object n) => b.CoerceValue(TextProperty);
    }

    public class TextEdit : TextEditBase { }

    public class PasswordEdit : TextEditBase { }

    public class MultilineEdit : TextEditBase
    {
        public static readonly BindableProperty MaxLineCountProperty = Create(nameof(MaxLineCount), 0);

        public int MaxLineCount { get => (int)GetValue(MaxLineCountProperty); set => SetValue(MaxLineCountProperty, value); }
    }

    /// <summary>Value is kept within MinValue..MaxValue.</summary>
    public class NumericEdit : EditBase
    {
        public static readonly BindableProperty ValueProperty = Create<decimal?>(nameof(Value), null, (b, v) => ((NumericEdit)b).Clamp((decimal?)v));
        public static readonly BindableProperty MinValueProperty = Create<decimal?>(nameof(MinValue), changed: Reclamp);
        public static readonly BindableProperty MaxValueProperty = Create<decimal?>(nameof(MaxValue), changed: Reclamp);
        public static readonly BindableProperty StepValueProperty = Create<decimal>(nameof(StepValue), 1m);
        public static readonly BindableProperty DisplayFormatProperty = Create<string?>(nameof(DisplayFormat));
        public static readonly BindableProperty MaxDecimalDigitCountProperty = Create(nameof(MaxDecimalDigitCount), 2);
        public static readonly BindableProperty IsUpDownIconVisibleProperty = Create(nameof(IsUpDownIconVisible), false);
        public static readonly BindableProperty SelectValueOnFocusProperty = Create(nameof(SelectValueOnFocus), false);

        public decimal? Value { get => (decimal?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public decimal? MinValue { get => (decimal?)GetValue(MinValueProperty); set => SetValue(MinValueProperty, value); }
        public decimal? MaxValue { get => (decimal?)GetValue(MaxValueProperty); set => SetValue(MaxValueProperty, value); }
        public decimal StepValue { get => (decimal)GetValue(StepValueProperty); set => SetValue(StepValueProperty, value); }
        public string? DisplayFormat { get => (string?)GetValue(DisplayFormatProperty); set => SetValue(DisplayFormatProperty, value); }
        public int MaxDecimalDigitCount { get => (int)GetValue(MaxDecimalDigitCountProperty); set => SetValue(MaxDecimalDigitCountProperty, value); }
        public bool IsUpDownIconVisible { get => (bool)GetValue(IsUpDownIconVisibleProperty); set => SetValue(IsUpDownIconVisibleProperty, value); }
        public bool SelectValueOnFocus { get => (bool)GetValue(SelectValueOnFocusProperty); set => SetValue(SelectValueOnFocusProperty, value); }

        decimal? Clamp(decimal? v)
        {
            if (v is null) return null;
            if (MinValue is decimal min && v < min) v = min;
            if (MaxValue is decimal max && v > max) v = max;
            return v;
        }

        static void Reclamp(BindableObject b, object o, object n) => b.CoerceValue(ValueProperty);
    }

    /// <summary>Date is kept at or before MaxDate; DisplayText is the date in DisplayFormat, empty without a date.</summary>
    public class DateEdit : EditBase
    {
        public static readonly BindableProperty DateProperty = Create<DateTime?>(nameof(Date), null, (b, v) => v is DateTime d && d > ((DateEdit)b).MaxDate ? ((DateEdit)b).MaxDate : v, Redisplay);
        public static readonly BindableProperty MaxDateProperty = Create(nameof(MaxDate), DateTime.MaxValue, changed: (b, o, n) => b.CoerceValue(DateProperty));
        public static readonly BindableProperty DisplayFormatProperty = Create<string?>(nameof(DisplayFormat), changed: Redisplay);
        public static readonly BindableProperty IsDateIconVisibleProperty = Create(nameof(IsDateIconVisible), true);
        static readonly BindablePropertyKey DisplayTextPropertyKey = BindableProperty.CreateReadOnly(nameof(DisplayText), typeof(string), typeof(DateEdit), "");
        public static readonly BindableProperty DisplayTextProperty = DisplayTextPropertyKey.BindableProperty;

        public DateTime? Date { get => (DateTime?)GetValue(DateProperty); set => SetValue(DateProperty, value); }
        public DateTime MaxDate { get => (DateTime)GetValue(MaxDateProperty); set => SetValue(MaxDateProperty, value); }
        public string? DisplayFormat { get => (string?)GetValue(DisplayFormatProperty); set => SetValue(DisplayFormatProperty, value); }
        public bool IsDateIconVisible { get => (bool)GetValue(IsDateIconVisibleProperty); set => SetValue(IsDateIconVisibleProperty, value); }
        public string DisplayText => (string)GetValue(DisplayTextProperty);

        static void Redisplay(BindableObject b, object o, object n)
        {
            var e = (DateEdit)b;
            e.SetValue(DisplayTextPropertyKey, e.Date?.ToString(string.IsNullOrEmpty(e.DisplayFormat) ? "d" : e.DisplayFormat) ?? "");
        }
    }

    public class CheckEdit : View
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(CheckEdit), false);
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(CheckEdit));

        public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public string? Label { get => (string?)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
    }

    /// <summary>
    /// A drop-down list. SelectedIndex, SelectedItem, SelectedValue (the item's ValueMember) and DisplayText
    /// (its DisplayMember) stay in step whichever is set; a value that is not in the list clears the selection.
    /// SelectionChanged is raised whenever the selected item changes.
    /// </summary>
    public class ComboBoxEdit : EditBase
    {
        public static readonly BindableProperty ItemsSourceProperty = Create<IEnumerable?>(nameof(ItemsSource), changed: (b, o, n) => ((ComboBoxEdit)b).Resolve());
        public static readonly BindableProperty SelectedIndexProperty = Create(nameof(SelectedIndex), -1, changed: (b, o, n) => ((ComboBoxEdit)b).Select((int)n));
        public static readonly BindableProperty SelectedItemProperty = Create<object?>(nameof(SelectedItem), changed: (b, o, n) => ((ComboBoxEdit)b).Select(((ComboBoxEdit)b).Items.IndexOf(n)));
        public static readonly BindableProperty SelectedValueProperty = Create<object?>(nameof(SelectedValue), changed: (b, o, n) => ((ComboBoxEdit)b).Resolve());
        public static readonly BindableProperty ValueMemberProperty = Create<string?>(nameof(ValueMember), changed: (b, o, n) => ((ComboBoxEdit)b).Refresh());
        public static readonly BindableProperty DisplayMemberProperty = Create<string?>(nameof(DisplayMember), changed: (b, o, n) => ((ComboBoxEdit)b).Refresh());
        /// <summary>
        /// Stored only: this stub never filters ItemsSource, whereas the DevExpress ComboBoxEdit
        /// narrows the drop-down list to items matching the typed text when filtering is enabled.
        /// </summary>
        public static readonly BindableProperty IsFilterEnabledProperty = Create(nameof(IsFilterEnabled), false);
        public static readonly BindableProperty FilterConditionProperty = Create(nameof(FilterCondition), DevExpress.Maui.Core.DataFilterCondition.Default);
        public static readonly BindableProperty FilterComparisonTypeProperty = Create(nameof(FilterComparisonType), StringComparison.CurrentCulture);
        public static readonly BindableProperty NoResultsFoundTextProperty = Create<string?>(nameof(NoResultsFoundText));
        static readonly BindablePropertyKey DisplayTextPropertyKey = BindableProperty.CreateReadOnly(nameof(DisplayText), typeof(string), typeof(ComboBoxEdit), "");
        public static readonly BindableProperty DisplayTextProperty = DisplayTextPropertyKey.BindableProperty;

        public IEnumerable? ItemsSource { get => (IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public object? SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public object? SelectedValue { get => GetValue(SelectedValueProperty); set => SetValue(SelectedValueProperty, value); }
        public string? ValueMember { get => (string?)GetValue(ValueMemberProperty); set => SetValue(ValueMemberProperty, value); }
        public string? DisplayMember { get => (string?)GetValue(DisplayMemberProperty); set => SetValue(DisplayMemberProperty, value); }
        public bool IsFilterEnabled { get => (bool)GetValue(IsFilterEnabledProperty); set => SetValue(IsFilterEnabledProperty, value); }
        public DevExpress.Maui.Core.DataFilterCondition FilterCondition { get => (DevExpress.Maui.Core.DataFilterCondition)GetValue(FilterConditionProperty); set => SetValue(FilterConditionProperty, value); }
        public StringComparison FilterComparisonType { get => (StringComparison)GetValue(FilterComparisonTypeProperty); set => SetValue(FilterComparisonTypeProperty, value); }
        public string? NoResultsFoundText { get => (string?)GetValue(NoResultsFoundTextProperty); set => SetValue(NoResultsFoundTextProperty, value); }
        public string DisplayText => (string)GetValue(DisplayTextProperty);

        public event EventHandler? SelectionChanged;

        bool syncing;

        List<object?> Items => ItemsSource?.Cast<object?>().ToList() ?? new();

        /// <summary>The text the list shows for an item (its DisplayMember).</summary>
        public string GetDisplayText(object? item) => Member(item, DisplayMember)?.ToString() ?? "";

        static object? Member(object? item, string? member) =>
            item == null || string.IsNullOrEmpty(member) ? item : item.GetType().GetProperty(member)?.GetValue(item);

        // Finds SelectedValue in the list; without a list the value waits for one.
        void Resolve()
        {
            if (syncing) return;
            if (ItemsSource == null) { Select(-1, keepValue: true); return; }
            var value = SelectedValue;
            Select(value == null ? -1 : Items.FindIndex(i => Same(Member(i, ValueMember), value)));
        }

        void Refresh()
        {
            if (ItemsSource != null) Select(SelectedIndex);
        }

        static bool Same(object? a, object? b) => Equals(a, b) || (a != null && b != null && a.ToString() == b.ToString());

        void Select(int index, bool keepValue = false)
        {
            if (syncing) return;
            var items = Items;
            if (index < 0 || index >= items.Count) index = -1;
            var item = index < 0 ? null : items[index];
            bool changed = !Equals(item, oldItem) || index != oldIndex;
            syncing = true;
            try
            {
                SelectedIndex = index;
                SelectedItem = item;
                if (!keepValue) SelectedValue = Member(item, ValueMember);
                SetValue(DisplayTextPropertyKey, GetDisplayText(item));
            }
            finally { syncing = false; }
            oldIndex = index; oldItem = item;
            if (changed) SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        int oldIndex = -1;
        object? oldItem;
    }
}
