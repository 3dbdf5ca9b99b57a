/*
 * Builds a form page in code for recording the adjustment of a gas appliance. It has a title bar,
 * a grid of eight numeric measurement editors, four combo-box questions and OK/Cancel buttons.
 * InitializeComponent first fills the page's resource dictionary with styles, many of which
 * resolve colors by dynamic resource key at runtime. It then nests grids in a vertical stack
 * inside a scroll view, using the static helpers to place each view in its grid cell. The fields
 * keep the editors and buttons so the wired click handlers can reach them.
 */
using System.Globalization;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Handlers;
using CommunityToolkit.Mvvm.Input;
using DevExpress.Maui.Editors;

namespace TORDAFEN.Pages;

public partial class SOAfstellingGasverbrandingstoestel : ContentPage
{
    /// <summary>
    /// Each numeric editor shows values with format "n1" and accepts at most one decimal digit.
    /// </summary>
    private NumericEdit O2PercentageVollast;
    private NumericEdit CO2PercentageVollast;
    private NumericEdit COPPMVollast;
    private NumericEdit O2PercentageLaaglast;
    private NumericEdit CO2PercentageLaaglast;
    private NumericEdit COPPMLaaglast;
    private NumericEdit BranderdrukmBarLaaglast;
    private NumericEdit BranderdrukmBarVollast;
    /// <summary>
    /// The combo boxes bind ValueMember "AntwoordWaarde" and DisplayMember "AntwoordTekst", so the
    /// items they are given need properties with those names.
    /// </summary>
    private ComboBoxEdit AfregelwaardenVoldoenVoorschriftFabrikant;
    private ComboBoxEdit COwaardenInRookgasVoldoenWettelijkeEisen;
    private ComboBoxEdit WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt;
    private ComboBoxEdit OnderdrukInRookgasafvoerIsVoldoende;
    private Grid ButtonGrid;
    private DevExpress.Maui.Core.DXButton btnOK;
    private DevExpress.Maui.Core.DXButton btnCancel;


    /// <summary>
    /// Wrapping the key in a DynamicResource lets the style follow the resource when it is
    /// replaced, instead of fixing a value when the style is built.
    /// </summary>
    private static Setter DynamicSetter(BindableProperty property, string key)
    {
        return new Setter { Property = property, Value = new Microsoft.Maui.Controls.Internals.DynamicResource(key) };
    }

    private static Label CreateFieldLabel(string text, int row, int column)
    {
        var label = new Label
        {
            Text = text,
            TextColor = Colors.Black,
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetRow(label, row);
        Grid.SetColumn(label, column);
        return label;
    }

    /// <summary>
    /// Header buttons are disabled so they act as inert section headings, and they always sit in
    /// row 0.
    /// </summary>
    private static Button CreateHeaderButton(string text, int column, int columnSpan)
    {
        var button = new Button
        {
            Text = text,
            BackgroundColor = Colors.LightGray,
            TextColor = Colors.Black,
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center,
            IsEnabled = false,
            Padding = new Thickness(5)
        };
        Grid.SetRow(button, 0);
        Grid.SetColumn(button, column);
        Grid.SetColumnSpan(button, columnSpan);
        return button;
    }

    private static void PlaceInGrid(View view, int row, int column)
    {
        Grid.SetRow(view, row);
        Grid.SetColumn(view, column);
    }

    /// <summary>
    /// Values set here are local, so they take precedence over style setters. The pressed and
    /// disabled text and icon colors therefore stay fixed rather than following resource keys.
    /// </summary>
    private static void ApplyButtonResources(DevExpress.Maui.Core.DXButton button)
    {
        button.SetDynamicResource(DevExpress.Maui.Core.DXViewBase.BorderThicknessProperty, "ButtonBorderThickness");
        button.SetDynamicResource(DevExpress.Maui.Core.DXViewBase.BorderColorProperty, "ButtonBorderColor");
        button.SetDynamicResource(DevExpress.Maui.Core.DXButtonBase.PressedBorderColorProperty, "ButtonPressedBorderColor");
        button.SetValue(DevExpress.Maui.Core.DXButtonBase.DisabledBorderColorProperty, Colors.DarkGray);
        button.SetDynamicResource(DevExpress.Maui.Core.DXContentPresenterBase.TextColorProperty, "ButtonTextColor");
        button.SetValue(DevExpress.Maui.Core.DXButtonBase.PressedTextColorProperty, Colors.Black);
        button.SetValue(DevExpress.Maui.Core.DXButtonBase.DisabledTextColorProperty, Colors.DarkGray);
        button.SetDynamicResource(DevExpress.Maui.Core.DXContentPresenter.IconColorProperty, "ButtonIconColor");
        button.SetValue(DevExpress.Maui.Core.DXButtonBase.PressedIconColorProperty, Colors.White);
        button.SetValue(DevExpress.Maui.Core.DXButtonBase.DisabledIconColorProperty, Colors.DarkGray);
        button.SetDynamicResource(VisualElement.BackgroundColorProperty, "ButtonBackgroundColor");
        button.SetDynamicResource(DevExpress.Maui.Core.DXButtonBase.DisabledBackgroundColorProperty, "ButtonDisabledBackgroundColor");
        button.SetDynamicResource(DevExpress.Maui.Core.DXButtonBase.PressedBackgroundColorProperty, "ButtonPressedBackgroundColor");
        button.SetDynamicResource(DevExpress.Maui.Core.DXViewBase.CornerRadiusProperty, "ButtonCornerRadius");
    }

    /// <summary>
    /// The measurement grid keeps row 0 at a fixed 40 units for the headers, with the fields in
    /// rows 1 to 3. The two star columns in the button grid push OK and Cancel to the right.
    /// </summary>
    private void InitializeComponent()
    {
        var resources = new ResourceDictionary();

        var textEditStyle = new Style(typeof(TextEdit));
        textEditStyle.Setters.Add(new Setter { Property = EditBase.BoxModeProperty, Value = BoxMode.Filled });
        textEditStyle.Setters.Add(DynamicSetter(EditBase.FocusedBorderColorProperty, "FocusedBorderColor"));
        textEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderThicknessProperty, Value = 5d });
        textEditStyle.Setters.Add(new Setter { Property = EditBase.IsLabelFloatingProperty, Value = true });
        resources.Add("TextEditStyle", textEditStyle);

        var multilineEditStyle = new Style(typeof(MultilineEdit));
        multilineEditStyle.Setters.Add(new Setter { Property = EditBase.BoxModeProperty, Value = BoxMode.Filled });
        multilineEditStyle.Setters.Add(DynamicSetter(EditBase.FocusedBorderColorProperty, "FocusedBorderColor"));
        multilineEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderThicknessProperty, Value = 5d });
        multilineEditStyle.Setters.Add(new Setter { Property = EditBase.IsLabelFloatingProperty, Value = true });
        resources.Add("MultilineEditStyle", multilineEditStyle);

        var numericEditStyle = new Style(typeof(NumericEdit));
        numericEditStyle.Setters.Add(new Setter { Property = EditBase.BoxModeProperty, Value = BoxMode.Filled });
        numericEditStyle.Setters.Add(DynamicSetter(EditBase.FocusedBorderColorProperty, "FocusedBorderColor"));
        numericEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderThicknessProperty, Value = 5d });
        numericEditStyle.Setters.Add(new Setter { Property = EditBase.IsLabelFloatingProperty, Value = true });
        numericEditStyle.Setters.Add(new Setter { Property = NumericEdit.SelectValueOnFocusProperty, Value = true });
        resources.Add("NumericEditStyle", numericEditStyle);

        var dxButtonStyle = new Style(typeof(DevExpress.Maui.Core.DXButton));
        dxButtonStyle.Setters.Add(DynamicSetter(VisualElement.BackgroundColorProperty, "ButtonBackgroundColor"));
        dxButtonStyle.Setters.Add(DynamicSetter(DevExpress.Maui.Core.DXViewBase.BorderThicknessProperty, "ButtonBorderThickness"));
        dxButtonStyle.Setters.Add(DynamicSetter(DevExpress.Maui.Core.DXViewBase.BorderColorProperty, "ButtonBorderColor"));
        dxButtonStyle.Setters.Add(DynamicSetter(DevExpress.Maui.Core.DXButtonBase.PressedBorderColorProperty, "ButtonPressedBorderColor"));
        dxButtonStyle.Setters.Add(DynamicSetter(DevExpress.Maui.Core.DXButtonBase.PressedBackgroundColorProperty, "ButtonPressedBackgroundColor"));
        dxButtonStyle.Setters.Add(DynamicSetter(DevExpress.Maui.Core.DXButtonBase.DisabledBorderColorProperty, "ButtonDisabledBackgroundColor"));
        dxButtonStyle.Setters.Add(DynamicSetter(DevExpress.Maui.Core.DXButtonBase.PressedTextColorProperty, "ButtonPressedTextColor"));
        dxButtonStyle.Setters.Add(DynamicSetter(DevExpress.Maui.Core.DXButtonBase.DisabledTextColorProperty, "ButtonDisabledTextColor"));
        dxButtonStyle.Setters.Add(new Setter { Property = DevExpress.Maui.Core.DXContentPresenterBase.FontFamilyProperty, Value = "Roboto-Bold" });
        dxButtonStyle.Setters.Add(new Setter { Property = DevExpress.Maui.Core.DXContentPresenterBase.FontAttributesProperty, Value = FontAttributes.Bold });
        dxButtonStyle.Setters.Add(DynamicSetter(DevExpress.Maui.Core.DXContentPresenter.IconColorProperty, "ButtonIconColor"));
        dxButtonStyle.Setters.Add(DynamicSetter(DevExpress.Maui.Core.DXButtonBase.PressedIconColorProperty, "ButtonPressedIconColor"));
        dxButtonStyle.Setters.Add(DynamicSetter(DevExpress.Maui.Core.DXButtonBase.DisabledIconColorProperty, "ButtonDisabledIconColor"));
        dxButtonStyle.Setters.Add(DynamicSetter(DevExpress.Maui.Core.DXButtonBase.DisabledBackgroundColorProperty, "ButtonDisabledBackgroundColor"));
        dxButtonStyle.Setters.Add(DynamicSetter(DevExpress.Maui.Core.DXViewBase.CornerRadiusProperty, "ButtonCornerRadius"));
        dxButtonStyle.Setters.Add(new Setter { Property = DevExpress.Maui.Core.DXContentPresenter.IconPlacementProperty, Value = DevExpress.Maui.Core.Dock.Left });
        dxButtonStyle.Setters.Add(DynamicSetter(DevExpress.Maui.Core.DXContentPresenterBase.TextColorProperty, "ButtonTextColor"));
        dxButtonStyle.Setters.Add(new Setter { Property = DevExpress.Maui.Core.DXContentPresenterBase.TextHorizontalAlignmentProperty, Value = Microsoft.Maui.TextAlignment.End });
        resources.Add("dxButtonStyle", dxButtonStyle);

        var comboBoxEditStyle = new Style(typeof(ComboBoxEdit));
        comboBoxEditStyle.Setters.Add(new Setter { Property = EditBase.BoxModeProperty, Value = BoxMode.Filled });
        comboBoxEditStyle.Setters.Add(DynamicSetter(EditBase.FocusedBorderColorProperty, "FocusedBorderColor"));
        comboBoxEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderThicknessProperty, Value = 5d });
        comboBoxEditStyle.Setters.Add(new Setter { Property = EditBase.IsLabelFloatingProperty, Value = true });
        resources.Add("ComboBoxEditStyle", comboBoxEditStyle);

        var dateEditStyle = new Style(typeof(DateEdit));
        dateEditStyle.Setters.Add(new Setter { Property = EditBase.BoxModeProperty, Value = BoxMode.Filled });
        dateEditStyle.Setters.Add(DynamicSetter(EditBase.FocusedBorderColorProperty, "FocusedBorderColor"));
        dateEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderThicknessProperty, Value = 5d });
        resources.Add("DateEditKey", dateEditStyle);

        Resources = resources;
        Title = "SOAfstellingGasverbrandingstoestel";

        var scrollView = new ScrollView();
        scrollView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColor");
        var pageStack = new VerticalStackLayout();
        pageStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColor");

        // Title bar
        var titleGrid = new Grid { Padding = new Thickness(5) };
        var titleLabel = new Label
        {
            Text = "AFSTELLING VAN HET GASVERBRANDINGSTOESTEL COMFORM VOORSCHRIFTEN FABRIKANT",
            VerticalOptions = LayoutOptions.Center,
            Padding = new Thickness(5),
            FontSize = 16,
            FontAttributes = FontAttributes.Bold,
            FontFamily = "Roboto-Bold"
        };
        Grid.SetRow(titleLabel, 0);
        titleLabel.SetDynamicResource(Label.TextColorProperty, "TitleBarTextColor");
        titleLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "TitleBarBackgroundColor");
        titleGrid.Children.Add(titleLabel);
        pageStack.Children.Add(titleGrid);

        // Measurements
        var measurementGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(new GridLength(40)),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(200)),
                new ColumnDefinition(new GridLength(150)),
                new ColumnDefinition(new GridLength(200)),
                new ColumnDefinition(new GridLength(150)),
                new ColumnDefinition(new GridLength(175)),
                new ColumnDefinition(new GridLength(150))
            },
            ColumnSpacing = 10,
            Padding = new Thickness(10)
        };
        measurementGrid.Children.Add(CreateFieldLabel("O2 waarde bij vollast", 1, 0));
        measurementGrid.Children.Add(CreateFieldLabel("CO2 waarde bij vollast", 2, 0));
        measurementGrid.Children.Add(CreateFieldLabel("CO waarde bij vollast", 3, 0));
        measurementGrid.Children.Add(CreateFieldLabel("O2 waarde bij laaglast", 1, 2));
        measurementGrid.Children.Add(CreateFieldLabel("CO2 waarde bij laaglast", 2, 2));
        measurementGrid.Children.Add(CreateFieldLabel("CO waarde bij laaglast", 3, 2));
        measurementGrid.Children.Add(CreateHeaderButton("VERBRANDINGSGASSEN", 0, 4));
        measurementGrid.Children.Add(CreateHeaderButton("BRANDERDRUK", 4, 3));

        O2PercentageVollast = new NumericEdit
        {
            StyleId = "O2PercentageVollast",
            Style = numericEditStyle,
            LabelText = "%",
            LabelFontSize = 16,
            ErrorText = "Waarde is verplicht!",
            HelpText = "* verplicht",
            PlaceholderText = "Voer hier de waarde in",
            DisplayFormat = "n1",
            MaxDecimalDigitCount = 1
        };
        PlaceInGrid(O2PercentageVollast, 1, 1);
        measurementGrid.Children.Add(O2PercentageVollast);

        CO2PercentageVollast = new NumericEdit
        {
            StyleId = "CO2PercentageVollast",
            Style = numericEditStyle,
            LabelText = "%",
            LabelFontSize = 16,
            ErrorText = "Waarde is verplicht!",
            HelpText = "* verplicht",
            PlaceholderText = "Voer hier de waarde in",
            DisplayFormat = "n1",
            MaxDecimalDigitCount = 1
        };
        PlaceInGrid(CO2PercentageVollast, 2, 1);
        measurementGrid.Children.Add(CO2PercentageVollast);

        COPPMVollast = new NumericEdit
        {
            StyleId = "COPPMVollast",
            Style = numericEditStyle,
            LabelText = "PPM",
            ErrorText = "Waarde is verplicht!",
            PlaceholderText = "Voer hier de waarde in",
            HelpText = "* verplicht",
            DisplayFormat = "n1",
            MaxDecimalDigitCount = 1
        };
        PlaceInGrid(COPPMVollast, 3, 1);
        measurementGrid.Children.Add(COPPMVollast);

        O2PercentageLaaglast = new NumericEdit
        {
            StyleId = "O2PercentageLaaglast",
            Style = numericEditStyle,
            LabelText = "O2 %",
            ErrorText = "Waarde is verplicht!",
            PlaceholderText = "Voer hier de waarde in",
            HelpText = "* verplicht",
            DisplayFormat = "n1",
            MaxDecimalDigitCount = 1
        };
        PlaceInGrid(O2PercentageLaaglast, 1, 3);
        measurementGrid.Children.Add(O2PercentageLaaglast);

        CO2PercentageLaaglast = new NumericEdit
        {
            StyleId = "CO2PercentageLaaglast",
            Style = numericEditStyle,
            LabelText = "CO2 %",
            ErrorText = "Waarde is verplicht!",
            PlaceholderText = "Voer hier de waarde in",
            HelpText = "* verplicht",
            DisplayFormat = "n1",
            MaxDecimalDigitCount = 1
        };
        PlaceInGrid(CO2PercentageLaaglast, 2, 3);
        measurementGrid.Children.Add(CO2PercentageLaaglast);

        COPPMLaaglast = new NumericEdit
        {
            StyleId = "COPPMLaaglast",
            Style = numericEditStyle,
            LabelText = "CO PPM",
            ErrorText = "Waarde is verplicht",
            HelpText = "* verplicht",
            DisplayFormat = "n1",
            MaxDecimalDigitCount = 1
        };
        PlaceInGrid(COPPMLaaglast, 3, 3);
        measurementGrid.Children.Add(COPPMLaaglast);

        var branderdrukLaaglastLabel = CreateFieldLabel("Branderdruk bij laaglast", 1, 4);
        branderdrukLaaglastLabel.HorizontalOptions = LayoutOptions.Start;
        measurementGrid.Children.Add(branderdrukLaaglastLabel);
        var branderdrukVollastLabel = CreateFieldLabel("Branderdruk bij vollast", 2, 4);
        branderdrukVollastLabel.HorizontalOptions = LayoutOptions.Start;
        measurementGrid.Children.Add(branderdrukVollastLabel);

        BranderdrukmBarLaaglast = new NumericEdit
        {
            StyleId = "BranderdrukmBarLaaglast",
            Style = numericEditStyle,
            LabelText = "mbar",
            ErrorText = "Waarde is verplicht!",
            PlaceholderText = "Voer hier de waarde in",
            DisplayFormat = "n1",
            HelpText = "* verplicht",
            MaxDecimalDigitCount = 1
        };
        PlaceInGrid(BranderdrukmBarLaaglast, 1, 5);
        measurementGrid.Children.Add(BranderdrukmBarLaaglast);

        BranderdrukmBarVollast = new NumericEdit
        {
            StyleId = "BranderdrukmBarVollast",
            Style = numericEditStyle,
            LabelText = "mbar",
            ErrorText = "Waarde is verplicht!",
            PlaceholderText = "Voer hier de waarde in",
            DisplayFormat = "n1",
            HelpText = "* verplicht",
            MaxDecimalDigitCount = 1
        };
        PlaceInGrid(BranderdrukmBarVollast, 2, 5);
        measurementGrid.Children.Add(BranderdrukmBarVollast);

        pageStack.Children.Add(measurementGrid);

        // Questions
        var questionGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(300))
            },
            ColumnSpacing = 15,
            RowSpacing = 5,
            Padding = new Thickness(5)
        };
        questionGrid.Children.Add(CreateFieldLabel("Voldoen de afregelwaardes aan de voorschriften van de fabrikant?", 0, 0));
        questionGrid.Children.Add(CreateFieldLabel("Is er voldoende onderdruk in de rookgasafvoer aanwezig? (Bij open toestel type B11)", 3, 0));

        AfregelwaardenVoldoenVoorschriftFabrikant = new ComboBoxEdit
        {
            StyleId = "AfregelwaardenVoldoenVoorschriftFabrikant",
            LabelText = "Maak keuze",
            HelpText = "",
            ValueMember = "AntwoordWaarde",
            DisplayMember = "AntwoordTekst",
            Style = comboBoxEditStyle
        };
        PlaceInGrid(AfregelwaardenVoldoenVoorschriftFabrikant, 0, 1);
        questionGrid.Children.Add(AfregelwaardenVoldoenVoorschriftFabrikant);

        questionGrid.Children.Add(CreateFieldLabel("Voldoen de gemeten CO-waardes in de rookgassen aan de wettelijk gestelde eisen?", 1, 0));

        COwaardenInRookgasVoldoenWettelijkeEisen = new ComboBoxEdit
        {
            StyleId = "COwaardenInRookgasVoldoenWettelijkeEisen",
            LabelText = "Maak keuze",
            ValueMember = "AntwoordWaarde",
            DisplayMember = "AntwoordTekst",
            Style = comboBoxEditStyle
        };
        PlaceInGrid(COwaardenInRookgasVoldoenWettelijkeEisen, 1, 1);
        questionGrid.Children.Add(COwaardenInRookgasVoldoenWettelijkeEisen);

        questionGrid.Children.Add(CreateFieldLabel("Onderhoud / storing uitgevoerd conform fabrikant en goedgekeurde c.q. originele onderdelen gebruikt?", 2, 0));

        WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt = new ComboBoxEdit
        {
            StyleId = "WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt",
            LabelText = "Maak keuze",
            ValueMember = "AntwoordWaarde",
            DisplayMember = "AntwoordTekst",
            Style = comboBoxEditStyle
        };
        PlaceInGrid(WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt, 2, 1);
        questionGrid.Children.Add(WzhVlgnsFabrEnGoegekeurdeOnderdelenGebruikt);

        OnderdrukInRookgasafvoerIsVoldoende = new ComboBoxEdit
        {
            StyleId = "OnderdrukInRookgasafvoerIsVoldoende",
            LabelText = "Maak keuze",
            ValueMember = "AntwoordWaarde",
            DisplayMember = "AntwoordTekst",
            Style = comboBoxEditStyle
        };
        PlaceInGrid(OnderdrukInRookgasafvoerIsVoldoende, 3, 1);
        questionGrid.Children.Add(OnderdrukInRookgasafvoerIsVoldoende);

        pageStack.Children.Add(questionGrid);

        // Buttons
        ButtonGrid = new Grid
        {
            StyleId = "ButtonGrid",
            RowDefinitions =
            {
                new RowDefinition(new GridLength(40))
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(200)),
                new ColumnDefinition(new GridLength(200))
            },
            ColumnSpacing = 5,
            Padding = new Thickness(5)
        };

        btnOK = new DevExpress.Maui.Core.DXButton
        {
            StyleId = "btnOK",
            Content = "OK"
        };
        Grid.SetColumn(btnOK, 2);
        Grid.SetRow(btnOK, 0);
        ApplyButtonResources(btnOK);
        btnOK.SetValue(DevExpress.Maui.Core.DXContentPresenter.IconProperty, ImageSource.FromFile("ok_24dp"));
        btnOK.SetValue(DevExpress.Maui.Core.DXContentPresenter.IconPlacementProperty, DevExpress.Maui.Core.Dock.Left);
        btnOK.Clicked += btnOK_Clicked;
        ButtonGrid.Children.Add(btnOK);

        btnCancel = new DevExpress.Maui.Core.DXButton
        {
            StyleId = "btnCancel",
            Content = "Annuleren"
        };
        Grid.SetColumn(btnCancel, 3);
        Grid.SetRow(btnCancel, 0);
        btnCancel.SetValue(DevExpress.Maui.Core.DXContentPresenter.IconProperty, ImageSource.FromFile("cancel_24dp"));
        btnCancel.SetValue(DevExpress.Maui.Core.DXContentPresenter.IconPlacementProperty, DevExpress.Maui.Core.Dock.Left);
        ApplyButtonResources(btnCancel);
        btnCancel.Clicked += btnCancel_Clicked;
        ButtonGrid.Children.Add(btnCancel);

        pageStack.Children.Add(ButtonGrid);

        scrollView.Content = pageStack;
        Content = scrollView;
    }
}
