// Stand-in for CommunityToolkit.Maui's StatusBarBehavior and TouchBehavior: they keep the values XAML sets
// (there is no status bar or touch feedback to drive here).
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Behaviors;

public class StatusBarBehavior : Behavior<Page>
{
    public static readonly BindableProperty StatusBarColorProperty =
        BindableProperty.Create(nameof(StatusBarColor), typeof(Color), typeof(StatusBarBehavior), Colors.Transparent);

    public static readonly BindableProperty StatusBarStyleProperty =
        BindableProperty.Create(nameof(StatusBarStyle), typeof(StatusBarStyle), typeof(StatusBarBehavior), StatusBarStyle.Default);

    public Color StatusBarColor
    {
        get => (Color)GetValue(StatusBarColorProperty);
        set => SetValue(StatusBarColorProperty, value);
    }

    public StatusBarStyle StatusBarStyle
    {
        get => (StatusBarStyle)GetValue(StatusBarStyleProperty);
        set => SetValue(StatusBarStyleProperty, value);
    }
}

/// <summary>
/// Only PressedOpacity exists here; the toolkit's TouchBehavior also has commands and other pressed
/// and hover settings.
/// </summary>
public class TouchBehavior : Behavior<VisualElement>
{
    public static readonly BindableProperty PressedOpacityProperty =
        BindableProperty.Create(nameof(PressedOpacity), typeof(double), typeof(TouchBehavior), 1.0);

    public double PressedOpacity
    {
        get => (double)GetValue(PressedOpacityProperty);
        set => SetValue(PressedOpacityProperty, value);
    }
}
