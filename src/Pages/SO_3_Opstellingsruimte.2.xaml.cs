/*
 * Builds the installation-room inspection page entirely in code. InitializeComponent registers
 * shared edit and button styles as page resources. It then stacks a title bar, four numbered
 * question sections, a note field and the OK/Cancel buttons inside a ScrollView. The static
 * helpers supply the repeated styles, auto-sized rows, labels and answer combo boxes. The fields
 * start as null! and are assigned only in InitializeComponent, so they hold no controls until it
 * has run.
 */
using DevExpress.Maui.Core;
using DevExpress.Maui.Editors;

namespace TORDAFEN.Pages {
    public partial class SOOpstellingsruimte : ContentPage {

        private NumericEdit Gemeten_CO_PPM_Bij_Vollast = null!;
        private ComboBoxEdit Gemeten_CO_PPM_Bij_Vollast_Veilig = null!;
        private Label xxxxx = null!;
        private Grid Grid2 = null!;
        private ComboBoxEdit LuchtToeAfvoerOpeningenAanwezig = null!;
        private ComboBoxEdit OpstellingsruimteConformVoorschrift = null!;
        private ComboBoxEdit ToestelMontageConformVoorschrift = null!;
        private ComboBoxEdit RookAfv_LuchtToev_GecontroleerdEnOK = null!;
        private ComboBoxEdit UitmondingVerdunningsfactorGecontroleerd = null!;
        private MultilineEdit OpstellingsRuimteNotitie = null!;
        private Grid ButtonGrid = null!;
        private DXButton btnOK = null!;
        private DXButton btnCancel = null!;

        /// <summary>
        /// The CO editor gets a minimum of 0 and a step of 1, so its up/down icons change the value
        /// in whole units and it can't go below zero.
        /// </summary>
        private void InitializeComponent() {
            var textEditStyle = CreateEditStyle(typeof(TextEdit), true);
            var multilineEditStyle = CreateEditStyle(typeof(MultilineEdit), true);
            var numericEditStyle = CreateEditStyle(typeof(NumericEdit), true);
            var buttonStyle = new Style(typeof(DXButton)) {
                Setters = {
                    DynamicSetter(VisualElement.BackgroundColorProperty, "ButtonBackgroundColor"),
                    DynamicSetter(DXViewBase.BorderThicknessProperty, "ButtonBorderThickness"),
                    DynamicSetter(DXViewBase.BorderColorProperty, "ButtonBorderColor"),
                    DynamicSetter(DXButtonBase.PressedBorderColorProperty, "ButtonPressedBorderColor"),
                    DynamicSetter(DXButtonBase.PressedBackgroundColorProperty, "ButtonPressedBackgroundColor"),
                    DynamicSetter(DXButtonBase.DisabledBorderColorProperty, "ButtonDisabledBackgroundColor"),
                    DynamicSetter(DXButtonBase.PressedTextColorProperty, "ButtonPressedTextColor"),
                    DynamicSetter(DXButtonBase.DisabledTextColorProperty, "ButtonDisabledTextColor"),
                    new Setter { Property = DXContentPresenterBase.FontFamilyProperty, Value = "Roboto-Bold" },
                    new Setter { Property = DXContentPresenterBase.FontAttributesProperty, Value = FontAttributes.Bold },
                    DynamicSetter(DXContentPresenter.IconColorProperty, "ButtonIconColor"),
                    DynamicSetter(DXButtonBase.PressedIconColorProperty, "ButtonPressedIconColor"),
                    DynamicSetter(DXButtonBase.DisabledIconColorProperty, "ButtonDisabledIconColor"),
                    DynamicSetter(DXButtonBase.DisabledBackgroundColorProperty, "ButtonDisabledBackgroundColor"),
                    DynamicSetter(DXViewBase.CornerRadiusProperty, "ButtonCornerRadius"),
                    new Setter { Property = DXContentPresenter.IconPlacementProperty, Value = Dock.Left },
                    DynamicSetter(DXContentPresenterBase.TextColorProperty, "ButtonTextColor"),
                    new Setter { Property = DXContentPresenterBase.TextHorizontalAlignmentProperty, Value = TextAlignment.End }
                }
            };
            var comboBoxEditStyle = CreateEditStyle(typeof(ComboBoxEdit), true);
            var dateEditStyle = CreateEditStyle(typeof(DateEdit), false);
            this.Resources = new ResourceDictionary {
                { "TextEditStyle", textEditStyle },
                { "MultilineEditStyle", multilineEditStyle },
                { "NumericEditStyle", numericEditStyle },
                { "dxButtonStyle", buttonStyle },
                { "ComboBoxEditStyle", comboBoxEditStyle },
                { "DateEditKey", dateEditStyle }
            };
            this.Title = "Opstellingsruimte";

            // Title bar
            var titleLabel = new Label {
                Text = "OPSTELLINGSRUIMTE",
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(10),
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                FontFamily = "Roboto-Bold"
            };
            titleLabel.SetDynamicResource(Label.TextColorProperty, "TitleBarTextColor");
            titleLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "TitleBarBackgroundColor");
            var titleGrid = new Grid();
            titleGrid.Add(titleLabel, 0, 0);

            var mainGrid = new Grid {
                RowDefinitions = AutoRows(8),
                ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(new GridLength(10))),
                Padding = new Thickness(5)
            };

            // 1 - CO measurement
            mainGrid.Add(CreateSectionHeader("1 - CO-meting in de opstellingsruimte (Eis is kleiner dan 5 ppm)"), 0, 0);
            var measurementGrid = new Grid {
                RowDefinitions = AutoRows(3),
                ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(new GridLength(300)), new ColumnDefinition(new GridLength(300))),
                ColumnSpacing = 10,
                Padding = new Thickness(3)
            };
            measurementGrid.Add(CreateQuestionLabel("De gemeten waarde CO in de opstellingsruimte bedraagt bij vollast:"), 0, 1);
            this.Gemeten_CO_PPM_Bij_Vollast = new NumericEdit {
                Style = numericEditStyle,
                LabelText = "Gemeten PPM CO bij vollast",
                ErrorText = "De gemeten waarde voor PPM is verplicht",
                HelpText = " ",
                PlaceholderText = "Voer hier de waarde in",
                SelectValueOnFocus = true,
                ClearIconVisibility = IconVisibility.Never,
                IsUpDownIconVisible = true
            };
            this.Gemeten_CO_PPM_Bij_Vollast.SetValue(NumericEdit.MinValueProperty, 0m);
            this.Gemeten_CO_PPM_Bij_Vollast.SetValue(NumericEdit.StepValueProperty, 1m);
            measurementGrid.Add(this.Gemeten_CO_PPM_Bij_Vollast, 1, 1);
            this.Gemeten_CO_PPM_Bij_Vollast_Veilig = CreateChoiceEdit(comboBoxEditStyle);
            this.Gemeten_CO_PPM_Bij_Vollast_Veilig.LabelText = "Maak keuze (*)";
            this.Gemeten_CO_PPM_Bij_Vollast_Veilig.HelpText = " ";
            measurementGrid.Add(this.Gemeten_CO_PPM_Bij_Vollast_Veilig, 2, 1);
            this.xxxxx = new Label {
                Padding = new Thickness(0),
                Text = "(*) Gemeten op een hoogte van circa 1,7 mtr en op circa 1 meter afstand van het toestel.",
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Colors.Black,
                FontAttributes = FontAttributes.Italic
            };
            Grid.SetColumnSpan(this.xxxxx, 5);
            measurementGrid.Add(this.xxxxx, 1, 2);
            mainGrid.Add(measurementGrid, 0, 1);

            // 2 - Air supply and exhaust openings
            mainGrid.Add(CreateSectionHeader("2 - Openingen voor luchttoevoer en ventilatieafvoer in de opstellingsruimte"), 0, 2);
            this.Grid2 = new Grid {
                RowDefinitions = AutoRows(1),
                ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(new GridLength(300))),
                ColumnSpacing = 15,
                RowSpacing = 0,
                Padding = new Thickness(5)
            };
            this.Grid2.Add(CreateQuestionLabel("Zijn de voorgeschreven lucht toe en afvoeropeningen aanwezig:"), 0, 0);
            this.LuchtToeAfvoerOpeningenAanwezig = CreateChoiceEdit(comboBoxEditStyle);
            this.LuchtToeAfvoerOpeningenAanwezig.PlaceholderText = "Kies waarde";
            this.Grid2.Add(this.LuchtToeAfvoerOpeningenAanwezig, 1, 0);
            mainGrid.Add(this.Grid2, 0, 3);

            // 3 - Installation room
            mainGrid.Add(CreateSectionHeader("3 - Opstellingsruimte"), 0, 4);
            var roomGrid = new Grid {
                RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(new GridLength(5))),
                ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(new GridLength(300))),
                ColumnSpacing = 15,
                Padding = new Thickness(5)
            };
            roomGrid.Add(CreateQuestionLabel("Is de opstellingsruimte op de juiste manier ingericht ? (confom voorschrift fabrikant):"), 0, 0);
            this.OpstellingsruimteConformVoorschrift = CreateChoiceEdit(comboBoxEditStyle);
            roomGrid.Add(this.OpstellingsruimteConformVoorschrift, 1, 0);
            roomGrid.Add(CreateQuestionLabel("Is het toestel conform installatievoorschriften van de fabrikant gemonteerd:"), 0, 1);
            this.ToestelMontageConformVoorschrift = CreateChoiceEdit(comboBoxEditStyle);
            roomGrid.Add(this.ToestelMontageConformVoorschrift, 1, 1);
            mainGrid.Add(roomGrid, 0, 5);

            // 4 - Air supply and flue gas exhaust of the appliance
            mainGrid.Add(CreateSectionHeader("4 - Controle luchttoevoer en rookgasafvoer van het gasverbrandingstoestel"), 0, 6);
            var flueGrid = new Grid {
                RowDefinitions = AutoRows(2),
                ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(new GridLength(300))),
                ColumnSpacing = 15,
                Padding = new Thickness(5)
            };
            flueGrid.Add(CreateQuestionLabel("De rookgasafvoer en de luchttoevoer zijn conform fabrikant gecontroleerd en in orde bevonden:"), 0, 0);
            this.RookAfv_LuchtToev_GecontroleerdEnOK = CreateChoiceEdit(comboBoxEditStyle);
            flueGrid.Add(this.RookAfv_LuchtToev_GecontroleerdEnOK, 1, 0);
            flueGrid.Add(CreateQuestionLabel("De uitmonding is gecontroleerd op verdunningsfactor (Kleiner dan 0,01) en hinder"), 0, 1);
            this.UitmondingVerdunningsfactorGecontroleerd = CreateChoiceEdit(comboBoxEditStyle);
            flueGrid.Add(this.UitmondingVerdunningsfactorGecontroleerd, 1, 1);
            mainGrid.Add(flueGrid, 0, 7);

            // Note
            this.OpstellingsRuimteNotitie = new MultilineEdit {
                Style = multilineEditStyle,
                Margin = new Thickness(0),
                ClearIconVisibility = IconVisibility.Always,
                MaxCharacterCount = 500,
                MaxLineCount = 10,
                PlaceholderText = "",
                TextVerticalAlignment = TextAlignment.Start,
                TextHorizontalAlignment = TextAlignment.Start,
                LabelText = "Notitie",
                StartIcon = ImageSource.FromFile("edit_black_24dp"),
                IsReadOnly = false
            };
            var noteLayout = new VerticalStackLayout { Padding = new Thickness(5, 0) };
            noteLayout.Add(this.OpstellingsRuimteNotitie);

            // Buttons
            this.ButtonGrid = new Grid {
                RowDefinitions = AutoRows(1),
                ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star), new ColumnDefinition(new GridLength(200)), new ColumnDefinition(new GridLength(200))),
                ColumnSpacing = 5,
                Padding = new Thickness(5)
            };
            Grid.SetRow(this.ButtonGrid, 8);
            this.btnOK = new DXButton {
                Content = "OK",
                Style = buttonStyle,
                Icon = ImageSource.FromFile("ok_24dp"),
                IconPlacement = Dock.Left
            };
            this.btnOK.Clicked += btnOK_Clicked;
            this.ButtonGrid.Add(this.btnOK, 2, 1);
            this.btnCancel = new DXButton {
                Content = "Annuleren",
                Icon = ImageSource.FromFile("cancel_24dp"),
                IconPlacement = Dock.Left,
                Style = buttonStyle
            };
            this.btnCancel.Clicked += btnCancel_Clicked;
            this.ButtonGrid.Add(this.btnCancel, 3, 1);

            var pageLayout = new VerticalStackLayout();
            pageLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColor");
            pageLayout.Add(titleGrid);
            pageLayout.Add(mainGrid);
            pageLayout.Add(noteLayout);
            pageLayout.Add(this.ButtonGrid);
            this.Content = new ScrollView { Content = pageLayout };
        } // InitializeComponent

        /// <summary>
        /// Wrapping the key in a DynamicResource makes the setter follow the resource's current
        /// value, so a changed theme color also reaches controls that are already built.
        /// </summary>
        private static Setter DynamicSetter(BindableProperty property, string key) =>
            new() { Property = property, Value = new Microsoft.Maui.Controls.Internals.DynamicResource(key) };

        /// <summary>
        /// Of the styles built here, only the date style passes false. A local IsLabelFloating
        /// value, such as the one CreateChoiceEdit sets, overrides this setter.
        /// </summary>
        private static Style CreateEditStyle(Type targetType, bool isLabelFloating) {
            var style = new Style(targetType) {
                Setters = {
                    new Setter { Property = EditBase.BoxModeProperty, Value = BoxMode.Filled },
                    DynamicSetter(EditBase.FocusedBorderColorProperty, "FocusedBorderColor"),
                    new Setter { Property = EditBase.FocusedBorderThicknessProperty, Value = 5d }
                }
            };
            if(isLabelFloating) {
                style.Setters.Add(new Setter { Property = EditBase.IsLabelFloatingProperty, Value = true });
            }
            return style;
        }

        private static RowDefinitionCollection AutoRows(int count) =>
            new(Enumerable.Range(0, count).Select(_ => new RowDefinition(GridLength.Auto)).ToArray());

        private static Label CreateSectionHeader(string text) => new() {
            Text = text,
            TextColor = Colors.Black,
            BackgroundColor = Colors.LightGray,
            VerticalOptions = LayoutOptions.Center,
            Padding = new Thickness(5),
            FontSize = 16,
            FontAttributes = FontAttributes.Bold,
            FontFamily = "Roboto-Bold"
        };

        private static Label CreateQuestionLabel(string text) => new() {
            Text = text,
            TextColor = Colors.Black,
            FontAttributes = FontAttributes.Bold,
            HorizontalTextAlignment = TextAlignment.Start,
            VerticalTextAlignment = TextAlignment.Center
        };

        /// <summary>
        /// Items shown in these combo boxes must expose AntwoordWaarde and AntwoordTekst
        /// properties. The first supplies the selected value and the second the shown text.
        /// </summary>
        private static ComboBoxEdit CreateChoiceEdit(Style style) => new() {
            LabelText = "Maak keuze",
            IsLabelFloating = false,
            ValueMember = "AntwoordWaarde",
            DisplayMember = "AntwoordTekst",
            Style = style
        };
    } // SOOpstellingsruimte
}
