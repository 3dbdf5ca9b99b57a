/*
 * Builds the work order list page in code: a title bar, a single-selection data grid of work
 * orders, a five-button toolbar, a popup for picking the type of work order to add, and a waiting
 * popup with a spinner. Shared styles are stored in the page's resource dictionary. Theme values
 * such as colors, corner radii and grid row height come from dynamic resources looked up by key.
 * InitializeComponent creates every control the fields hold, so it must run before any field is
 * read.
 */
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;
using CommunityToolkit.Maui.Camera;
using TORDAFEN.Model;
using DevExpress.Maui.Controls;
using DevExpress.Maui.Core;
using DevExpress.Maui.DataGrid;
using DevExpress.Maui.Editors;

namespace TORDAFEN;

public partial class Werkorderlijst : ContentPage
{
    /// <summary>
    /// Each of these fields stays null until InitializeComponent assigns it.
    /// </summary>
    private DataGridView WOGridView;
    private DXButton btnReload;
    private DXButton btnAdd;
    private DXButton btnEdit;
    private DXButton btnDelete;
    private DXButton btnOK;
    private DXPopup PopUpSelectType;
    private Label OpmerkingenPopUpTitle;
    private DXButton btnStoringOnderhoud;
    private DXButton btnInbedrijfstellen;
    private DXButton btnPopUpCancel;
    private DXPopup PopUpWaiting;
    private Button popuptext;


    private static Setter CreateSetter(BindableProperty property, object value) =>
        new Setter { Property = property, Value = value };

    /// <summary>
    /// A DynamicResource is looked up by key at runtime and is applied again if that resource
    /// changes later.
    /// </summary>
    private static Setter CreateDynamicSetter(BindableProperty property, string key) =>
        new Setter { Property = property, Value = new DynamicResource(key) };

    /// <summary>
    /// The NumericEdit style is built with a non-floating label, and the TextEdit and MultilineEdit
    /// styles with a floating one. Callers may add more setters to the returned style, as the
    /// MultilineEdit style does for text alignment.
    /// </summary>
    private static Style CreateEditStyle(Type targetType, bool isLabelFloating)
    {
        var style = new Style(targetType);
        style.Setters.Add(CreateSetter(EditBase.BoxModeProperty, BoxMode.Filled));
        style.Setters.Add(CreateDynamicSetter(EditBase.FocusedBorderColorProperty, "FocusedBorderColor"));
        style.Setters.Add(CreateSetter(EditBase.FocusedBorderThicknessProperty, 5d));
        style.Setters.Add(CreateSetter(EditBase.IsLabelFloatingProperty, isLabelFloating));
        return style;
    }

    private static Style CreateButtonStyle()
    {
        var style = new Style(typeof(DXButton));
        style.Setters.Add(CreateDynamicSetter(VisualElement.BackgroundColorProperty, "ButtonBackgroundColor"));
        style.Setters.Add(CreateDynamicSetter(DXViewBase.BorderThicknessProperty, "ButtonBorderThickness"));
        style.Setters.Add(CreateDynamicSetter(DXViewBase.BorderColorProperty, "ButtonBorderColor"));
        style.Setters.Add(CreateDynamicSetter(DXButtonBase.PressedBorderColorProperty, "ButtonPressedBorderColor"));
        style.Setters.Add(CreateDynamicSetter(DXButtonBase.PressedBackgroundColorProperty, "ButtonPressedBackgroundColor"));
        style.Setters.Add(CreateDynamicSetter(DXButtonBase.DisabledBorderColorProperty, "ButtonDisabledBackgroundColor"));
        style.Setters.Add(CreateDynamicSetter(DXContentPresenterBase.TextColorProperty, "ButtonTextColor"));
        style.Setters.Add(CreateDynamicSetter(DXButtonBase.PressedTextColorProperty, "ButtonPressedTextColor"));
        style.Setters.Add(CreateDynamicSetter(DXButtonBase.DisabledTextColorProperty, "ButtonDisabledTextColor"));
        style.Setters.Add(CreateDynamicSetter(DXContentPresenter.IconColorProperty, "ButtonIconColor"));
        style.Setters.Add(CreateDynamicSetter(DXButtonBase.PressedIconColorProperty, "ButtonPressedIconColor"));
        style.Setters.Add(CreateDynamicSetter(DXButtonBase.DisabledIconColorProperty, "ButtonDisabledIconColor"));
        style.Setters.Add(CreateDynamicSetter(DXButtonBase.DisabledBackgroundColorProperty, "ButtonDisabledBackgroundColor"));
        style.Setters.Add(CreateDynamicSetter(DXViewBase.CornerRadiusProperty, "ButtonCornerRadius"));
        style.Setters.Add(CreateSetter(DXContentPresenter.IconPlacementProperty, Dock.Left));
        style.Setters.Add(CreateSetter(DXContentPresenterBase.HorizontalContentAlignmentProperty, LayoutAlignment.Start));
        style.Setters.Add(CreateSetter(DXContentPresenterBase.FontFamilyProperty, "Roboto-Bold"));
        style.Setters.Add(CreateSetter(DXContentPresenterBase.FontSizeProperty, 12d));
        return style;
    }

    /// <summary>
    /// Every toolbar button goes in row 0. The column index starts at 1, because column 0 of the
    /// toolbar grid is a star-sized spacer that pushes the buttons to the right.
    /// </summary>
    private static DXButton CreateToolbarButton(Style style, int column, string text, string icon, EventHandler clicked)
    {
        var button = new DXButton
        {
            Style = style,
            Content = text,
            Icon = ImageSource.FromFile(icon)
        };
        Grid.SetRow(button, 0);
        Grid.SetColumn(button, column);
        button.Clicked += clicked;
        return button;
    }

    /// <summary>
    /// Popup buttons get no Style. Each one sets its own dynamic resources and is placed in column
    /// 0 at the given row of the three-row, 60-unit-high type grid.
    /// </summary>
    private static DXButton CreatePopUpButton(string text, int row, string icon, EventHandler clicked)
    {
        var button = new DXButton
        {
            Content = text,
            HorizontalContentAlignment = LayoutAlignment.Start,
            PressedBackgroundColor = Color.FromArgb("#E8E8E8"),
            Icon = ImageSource.FromFile(icon),
            IconIndent = 10d,
            Margin = new Thickness(15d, 0d, 15d, 10d)
        };
        Grid.SetRow(button, row);
        Grid.SetColumn(button, 0);
        button.SetDynamicResource(DXContentPresenterBase.TextColorProperty, "ButtonTextColor");
        button.SetDynamicResource(DXViewBase.BorderColorProperty, "ButtonBorderColor");
        button.SetDynamicResource(VisualElement.BackgroundColorProperty, "ButtonBackgroundColor");
        button.SetDynamicResource(DXContentPresenter.IconColorProperty, "ButtonIconColor");
        button.SetDynamicResource(DXViewBase.CornerRadiusProperty, "ButtonCornerRadius");
        button.Clicked += clicked;
        return button;
    }

    /// <summary>
    /// Resources are assigned first, then the layout is stacked: title, grid, toolbar, and both
    /// popups, which start closed. The grid has eight columns, and KlantID is hidden. Adres and
    /// Woonplaats are unbound string columns built by joining address fields with spaces. For
    /// example, street "Dorpsstraat", number 5 and an empty suffix give "Dorpsstraat 5 ".
    /// </summary>
    private void InitializeComponent()
    {
        var resources = new ResourceDictionary();
        resources.Add("TextEditStyle", CreateEditStyle(typeof(TextEdit), true));
        var multilineEditStyle = CreateEditStyle(typeof(MultilineEdit), true);
        multilineEditStyle.Setters.Add(CreateSetter(EditBase.TextHorizontalAlignmentProperty, TextAlignment.Start));
        multilineEditStyle.Setters.Add(CreateSetter(EditBase.TextVerticalAlignmentProperty, TextAlignment.Start));
        resources.Add("MultilineEditStyle", multilineEditStyle);
        resources.Add("NumericEditStyle", CreateEditStyle(typeof(NumericEdit), false));
        var buttonStyle = CreateButtonStyle();
        resources.Add("dxButtonStyle", buttonStyle);
        Resources = resources;
        Title = "Werkorderlijst";

        var mainLayout = new VerticalStackLayout { Padding = new Thickness(5d) };
        mainLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColor");

        // Title bar
        var titleGrid = new Grid { Padding = new Thickness(5d) };
        var titleLabel = new Label
        {
            Text = "WERKORDERS",
            TextColor = Colors.White,
            VerticalOptions = LayoutOptions.Center,
            Padding = new Thickness(10d),
            FontSize = 16d,
            FontAttributes = FontAttributes.Bold,
            FontFamily = "Roboto-Bold"
        };
        Grid.SetRow(titleLabel, 0);
        titleLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "TitleBarBackgroundColor");
        titleGrid.Children.Add(titleLabel);
        mainLayout.Children.Add(titleGrid);

        // Work order grid
        var gridContainer = new Grid { Padding = new Thickness(5d) };
        WOGridView = new DataGridView
        {
            ColumnHeaderHeight = 50d,
            AllowInitiallySelectedRow = false,
            MaximumHeightRequest = 580d,
            BorderThickness = new Thickness(1d),
            BorderColor = Colors.DarkGrey,
            BackgroundColor = Colors.WhiteSmoke,
            IsHorizontalScrollBarVisible = true,
            IsVerticalScrollBarVisible = true,
            AllowSort = false,
            SelectionMode = DevExpress.Maui.DataGrid.SelectionMode.Single,
            IndicatorColor = Color.FromArgb("#8E2020")
        };
        WOGridView.SetDynamicResource(DataGridView.RowHeightProperty, "DataGridViewRowHeigth");
        WOGridView.Tap += WOGridView_Tap;
        WOGridView.DoubleTap += WOGridView_DoubleTap;
        WOGridView.CustomCellAppearance += WOGridView_CustomCellAppearance;

        var cellAppearance = new CellAppearance
        {
            Padding = new Thickness(5d),
            BackgroundColor = Colors.White,
            BorderColor = Color.FromArgb("#515151"),
            FontSize = 18d,
            FontColor = Colors.Black
        };
        cellAppearance.SetDynamicResource(CellAppearance.SelectionColorProperty, "GridSelectionColor");
        cellAppearance.SetDynamicResource(CellAppearance.SelectionFontColorProperty, "GridSelectionFontColor");
        WOGridView.CellAppearance = cellAppearance;

        WOGridView.ColumnHeaderAppearance = new ColumnHeaderAppearance
        {
            BackgroundColor = Colors.White,
            BorderColor = Color.FromArgb("#515151"),
            FontSize = 16d,
            FontColor = Colors.Black,
            FontAttributes = FontAttributes.Bold,
            HorizontalLineThickness = 2d
        };

        WOGridView.Columns.Add(new TextColumn
        {
            FieldName = "woID",
            Caption = "#",
            MinWidth = 50d,
            Width = new GridLength(50d),
            VerticalContentAlignment = TextAlignment.Start
        });
        WOGridView.Columns.Add(new ComboBoxColumn
        {
            FieldName = "woSoort",
            Caption = "WO Soort",
            MinWidth = 50d,
            Width = new GridLength(50d),
            VerticalContentAlignment = TextAlignment.Start
        });
        WOGridView.Columns.Add(new TextColumn
        {
            FieldName = "woGeplandeTijd",
            Caption = "Start-Einde",
            MinWidth = 50d,
            Width = new GridLength(150d),
            VerticalContentAlignment = TextAlignment.Center,
            IsVisible = true
        });
        WOGridView.Columns.Add(new TextColumn
        {
            FieldName = "KlantID",
            Caption = "KlantID",
            MinWidth = 50d,
            Width = new GridLength(150d),
            VerticalContentAlignment = TextAlignment.Start,
            IsVisible = false
        });
        WOGridView.Columns.Add(new TextColumn
        {
            FieldName = "KlantNaam",
            Caption = "Klant",
            MinWidth = 50d,
            Width = new GridLength(200d),
            VerticalContentAlignment = TextAlignment.Start
        });
        WOGridView.Columns.Add(new TextColumn
        {
            FieldName = "KlantAdres",
            UnboundType = UnboundDataType.String,
            Caption = "Adres",
            UnboundExpression = "[KlantStraatnaam] + ' ' + [KlantHuisnummer] + ' ' + [KlantHuisnummerToevoeging]",
            MinWidth = 50d,
            Width = new GridLength(350d),
            VerticalContentAlignment = TextAlignment.Start
        });
        WOGridView.Columns.Add(new TextColumn
        {
            FieldName = "KlantWPL",
            UnboundType = UnboundDataType.String,
            Caption = "Woonplaats",
            UnboundExpression = "[KlantPostcode] + ' ' + [KlantWoonplaats]",
            MinWidth = 50d,
            Width = new GridLength(350d),
            VerticalContentAlignment = TextAlignment.Start
        });
        WOGridView.Columns.Add(new TextColumn
        {
            FieldName = "KlantTelefoonnummer1",
            Caption = "Telefoon",
            MinWidth = 50d,
            Width = new GridLength(200d),
            VerticalContentAlignment = TextAlignment.Start
        });
        gridContainer.Children.Add(WOGridView);
        mainLayout.Children.Add(gridContainer);

        // Toolbar buttons
        var buttonGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star)),
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(250d)),
                new ColumnDefinition(new GridLength(250d)),
                new ColumnDefinition(new GridLength(250d)),
                new ColumnDefinition(new GridLength(250d)),
                new ColumnDefinition(new GridLength(250d))),
            ColumnSpacing = 5d,
            Padding = new Thickness(5d)
        };
        btnReload = CreateToolbarButton(buttonStyle, 1, "Lijst Verversen", "add_24dp", btnReload_Clicked);
        btnReload.UseRippleEffect = true;
        buttonGrid.Children.Add(btnReload);
        btnAdd = CreateToolbarButton(buttonStyle, 2, "Nieuw...", "add_24dp", btnAdd_Clicked);
        buttonGrid.Children.Add(btnAdd);
        btnEdit = CreateToolbarButton(buttonStyle, 3, "Bewerken...", "edit_black_24dp", btnEdit_Clicked);
        buttonGrid.Children.Add(btnEdit);
        btnDelete = CreateToolbarButton(buttonStyle, 4, "Verwijderen...", "full_trash_bin_24dp", btnDelete_Clicked);
        buttonGrid.Children.Add(btnDelete);
        btnOK = CreateToolbarButton(buttonStyle, 5, "OK", "exit_24dp", btnOK_Clicked);
        buttonGrid.Children.Add(btnOK);
        mainLayout.Children.Add(buttonGrid);

        // Popup for choosing the work order type
        PopUpSelectType = new DXPopup
        {
            IsOpen = false,
            AllowScrim = true,
            VerticalAlignment = PopupVerticalAlignment.Center,
            HorizontalAlignment = PopupHorizontalAlignment.Center,
            Margin = new Thickness(16d),
            WidthRequest = 700d
        };
        PopUpSelectType.SetDynamicResource(DXPopupBase.CornerRadiusProperty, "PopUpCornerRadius");

        var popUpLayout = new VerticalStackLayout();
        OpmerkingenPopUpTitle = new Label
        {
            Text = "Werkorder toevoegen",
            TextColor = Colors.Black,
            FontAttributes = FontAttributes.Bold,
            FontSize = 20d,
            Margin = new Thickness(14d, 4d, 4d, 4d),
            HorizontalTextAlignment = TextAlignment.Start
        };
        popUpLayout.Children.Add(OpmerkingenPopUpTitle);
        popUpLayout.Children.Add(new Label
        {
            Text = "Selecteer het type Werkorder dat U wilt toevoegen:",
            FontSize = 16d,
            TextColor = Colors.Black,
            Margin = new Thickness(24d)
        });

        var popUpGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)),
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto)),
            Padding = new Thickness(5d)
        };
        var reportImage = new Image { Source = ImageSource.FromFile("report") };
        Grid.SetRow(reportImage, 0);
        popUpGrid.Children.Add(reportImage);

        var typeButtonGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(new GridLength(60d)),
                new RowDefinition(new GridLength(60d)),
                new RowDefinition(new GridLength(60d))),
            ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star)),
            ColumnSpacing = 5d
        };
        Grid.SetColumn(typeButtonGrid, 1);
        btnStoringOnderhoud = CreatePopUpButton("In bedrijf stellen gasverbrandingstoestel na onderhoud of oplossen storing.", 0, "notes_black_24dp", btnStoringOnderhoud_Clicked);
        typeButtonGrid.Children.Add(btnStoringOnderhoud);
        btnInbedrijfstellen = CreatePopUpButton("Oplevering gasleiding-gasverbrandingstoestel.", 1, "notes_black_24dp", btnInbedrijfstellen_Clicked);
        typeButtonGrid.Children.Add(btnInbedrijfstellen);
        btnPopUpCancel = CreatePopUpButton("Annuleren", 2, "cancel_24dp", btnPopUpCancel_Clicked);
        typeButtonGrid.Children.Add(btnPopUpCancel);
        popUpGrid.Children.Add(typeButtonGrid);
        popUpLayout.Children.Add(popUpGrid);
        PopUpSelectType.Content = popUpLayout;
        mainLayout.Children.Add(PopUpSelectType);

        // Waiting popup
        PopUpWaiting = new DXPopup
        {
            IsOpen = false,
            BackgroundColor = Colors.Transparent
        };
        var waitingLayout = new StackLayout { HeightRequest = 200d, WidthRequest = 200d };
        var waitingGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto))
        };
        var activityIndicator = new ActivityIndicator
        {
            IsRunning = true,
            WidthRequest = 150d,
            HeightRequest = 150d
        };
        Grid.SetRow(activityIndicator, 0);
        activityIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "ActivityIndicatorColor");
        waitingGrid.Children.Add(activityIndicator);
        popuptext = new Button
        {
            Text = "Opslaan...",
            FontAttributes = FontAttributes.Bold,
            BackgroundColor = Colors.Transparent,
            IsEnabled = false
        };
        Grid.SetRow(popuptext, 1);
        popuptext.SetDynamicResource(Button.TextColorProperty, "WaitingTextColor");
        waitingGrid.Children.Add(popuptext);
        waitingLayout.Children.Add(waitingGrid);
        PopUpWaiting.Content = waitingLayout;
        mainLayout.Children.Add(PopUpWaiting);

        Content = mainLayout;
    }
}
