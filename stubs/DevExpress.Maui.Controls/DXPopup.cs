// Stand-in for DevExpress.Maui.Controls (DevExpress .NET MAUI): DXPopup and BottomSheet as MAUI ContentViews.
using Microsoft.Maui;
using Microsoft.Maui.Controls;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/maui", "DevExpress.Maui.Controls")]

namespace DevExpress.Maui.Controls
{
    /// <summary>
    /// Only the alignment values used here exist; DevExpress's popup alignment enums have more.
    /// </summary>
    public enum PopupHorizontalAlignment { Center, Stretch }

    public enum PopupVerticalAlignment { Center }

    /// <summary>
    /// Holds its Content as a real child view; the content counts as shown only while IsOpen.
    /// </summary>
    public class DXPopupBase : ContentView
    {
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(DXPopupBase), false);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(DXPopupBase), default(CornerRadius));
        public static readonly BindableProperty AllowScrimProperty = BindableProperty.Create(nameof(AllowScrim), typeof(bool), typeof(DXPopupBase), false);
        public static readonly BindableProperty AllowShadowProperty = BindableProperty.Create(nameof(AllowShadow), typeof(bool), typeof(DXPopupBase), false);

        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public bool AllowScrim { get => (bool)GetValue(AllowScrimProperty); set => SetValue(AllowScrimProperty, value); }
        public bool AllowShadow { get => (bool)GetValue(AllowShadowProperty); set => SetValue(AllowShadowProperty, value); }
    }

    public class DXPopup : DXPopupBase
    {
        public static readonly BindableProperty HorizontalAlignmentProperty = BindableProperty.Create(nameof(HorizontalAlignment), typeof(PopupHorizontalAlignment), typeof(DXPopup), PopupHorizontalAlignment.Center);
        public static readonly BindableProperty VerticalAlignmentProperty = BindableProperty.Create(nameof(VerticalAlignment), typeof(PopupVerticalAlignment), typeof(DXPopup), PopupVerticalAlignment.Center);

        public PopupHorizontalAlignment HorizontalAlignment { get => (PopupHorizontalAlignment)GetValue(HorizontalAlignmentProperty); set => SetValue(HorizontalAlignmentProperty, value); }
        public PopupVerticalAlignment VerticalAlignment { get => (PopupVerticalAlignment)GetValue(VerticalAlignmentProperty); set => SetValue(VerticalAlignmentProperty, value); }
    }

    /// <summary>
    /// Adds nothing to the base here; DevExpress's BottomSheet has its own state and expansion
    /// settings.
    /// </summary>
    public class BottomSheet : DXPopupBase { }
}
