// Stand-in for DevExpress.Maui.Core (DevExpress .NET MAUI): DXButton and its base classes, UseDevExpress, shared enums.
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Hosting;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/maui", "DevExpress.Maui.Core")]

namespace DevExpress.Maui
{
    public static class MauiAppBuilderExtensions
    {
        // No platform renderers exist here: the controls are plain MAUI views, so nothing to register.
        public static MauiAppBuilder UseDevExpress(this MauiAppBuilder builder, bool useLocalization = true) => builder;
    }
}

namespace DevExpress.Maui.Core
{
    public enum Dock { Left }

    public enum DataFilterCondition { Default, Contains }

    public class DXViewBase : View
    {
        public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(nameof(BorderThickness), typeof(Thickness), typeof(DXViewBase), default(Thickness));
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(DXViewBase));
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(DXViewBase), default(CornerRadius));

        public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }

    public class DXContentPresenterBase : DXViewBase
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(object), typeof(DXContentPresenterBase));
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(DXContentPresenterBase));
        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(DXContentPresenterBase), FontAttributes.None);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(DXContentPresenterBase), 14d);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(DXContentPresenterBase));
        public static readonly BindableProperty TextHorizontalAlignmentProperty = BindableProperty.Create(nameof(TextHorizontalAlignment), typeof(TextAlignment), typeof(DXContentPresenterBase), TextAlignment.Center);
        public static readonly BindableProperty HorizontalContentAlignmentProperty = BindableProperty.Create(nameof(HorizontalContentAlignment), typeof(LayoutAlignment), typeof(DXContentPresenterBase), LayoutAlignment.Center);

        /// <summary>The caption text (or a view) the button shows.</summary>
        public object? Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public string? FontFamily { get => (string?)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public TextAlignment TextHorizontalAlignment { get => (TextAlignment)GetValue(TextHorizontalAlignmentProperty); set => SetValue(TextHorizontalAlignmentProperty, value); }
        public LayoutAlignment HorizontalContentAlignment { get => (LayoutAlignment)GetValue(HorizontalContentAlignmentProperty); set => SetValue(HorizontalContentAlignmentProperty, value); }
    }

    public class DXContentPresenter : DXContentPresenterBase
    {
        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(ImageSource), typeof(DXContentPresenter));
        public static readonly BindableProperty IconColorProperty = BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(DXContentPresenter));
        public static readonly BindableProperty IconPlacementProperty = BindableProperty.Create(nameof(IconPlacement), typeof(Dock), typeof(DXContentPresenter), Dock.Left);
        public static readonly BindableProperty IconIndentProperty = BindableProperty.Create(nameof(IconIndent), typeof(double), typeof(DXContentPresenter), 0d);
        public static readonly BindableProperty ShowIconProperty = BindableProperty.Create(nameof(ShowIcon), typeof(bool), typeof(DXContentPresenter), true);

        public ImageSource? Icon { get => (ImageSource?)GetValue(IconProperty); set => SetValue(IconProperty, value); }
        public Color IconColor { get => (Color)GetValue(IconColorProperty); set => SetValue(IconColorProperty, value); }
        public Dock IconPlacement { get => (Dock)GetValue(IconPlacementProperty); set => SetValue(IconPlacementProperty, value); }
        public double IconIndent { get => (double)GetValue(IconIndentProperty); set => SetValue(IconIndentProperty, value); }
        public bool ShowIcon { get => (bool)GetValue(ShowIconProperty); set => SetValue(ShowIconProperty, value); }
    }

    public class DXButtonBase : DXContentPresenter
    {
        public static readonly BindableProperty PressedBackgroundColorProperty = BindableProperty.Create(nameof(PressedBackgroundColor), typeof(Color), typeof(DXButtonBase));
        public static readonly BindableProperty PressedBorderColorProperty = BindableProperty.Create(nameof(PressedBorderColor), typeof(Color), typeof(DXButtonBase));
        public static readonly BindableProperty PressedTextColorProperty = BindableProperty.Create(nameof(PressedTextColor), typeof(Color), typeof(DXButtonBase));
        public static readonly BindableProperty PressedIconColorProperty = BindableProperty.Create(nameof(PressedIconColor), typeof(Color), typeof(DXButtonBase));
        public static readonly BindableProperty DisabledBackgroundColorProperty = BindableProperty.Create(nameof(DisabledBackgroundColor), typeof(Color), typeof(DXButtonBase));
        public static readonly BindableProperty DisabledBorderColorProperty = BindableProperty.Create(nameof(DisabledBorderColor), typeof(Color), typeof(DXButtonBase));
        public static readonly BindableProperty DisabledTextColorProperty = BindableProperty.Create(nameof(DisabledTextColor), typeof(Color), typeof(DXButtonBase));
        public static readonly BindableProperty DisabledIconColorProperty = BindableProperty.Create(nameof(DisabledIconColor), typeof(Color), typeof(DXButtonBase));
        public static readonly BindableProperty UseRippleEffectProperty = BindableProperty.Create(nameof(UseRippleEffect), typeof(bool), typeof(DXButtonBase), false);

        public Color PressedBackgroundColor { get => (Color)GetValue(PressedBackgroundColorProperty); set => SetValue(PressedBackgroundColorProperty, value); }
        public Color PressedBorderColor { get => (Color)GetValue(PressedBorderColorProperty); set => SetValue(PressedBorderColorProperty, value); }
        public Color PressedTextColor { get => (Color)GetValue(PressedTextColorProperty); set => SetValue(PressedTextColorProperty, value); }
        public Color PressedIconColor { get => (Color)GetValue(PressedIconColorProperty); set => SetValue(PressedIconColorProperty, value); }
        public Color DisabledBackgroundColor { get => (Color)GetValue(DisabledBackgroundColorProperty); set => SetValue(DisabledBackgroundColorProperty, value); }
        public Color DisabledBorderColor { get => (Color)GetValue(DisabledBorderColorProperty); set => SetValue(DisabledBorderColorProperty, value); }
        public Color DisabledTextColor { get => (Color)GetValue(DisabledTextColorProperty); set => SetValue(DisabledTextColorProperty, value); }
        public Color DisabledIconColor { get => (Color)GetValue(DisabledIconColorProperty); set => SetValue(DisabledIconColorProperty, value); }
        public bool UseRippleEffect { get => (bool)GetValue(UseRippleEffectProperty); set => SetValue(UseRippleEffectProperty, value); }

        public event EventHandler? Clicked;

        /// <summary>A tap: raises Clicked, unless the button is disabled or hidden.</summary>
        public void SendClicked()
        {
            // Only the Clicked event fires here, and only for an enabled, visible button.
            // DXButtonBase in this stub has no Command or CommandParameter, whereas the DevExpress
            // DXButton also runs its Command when tapped.
            if (IsEnabled && IsVisible)
                Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class DXButton : DXButtonBase { }
}
