/*
 * Builds the device-details page entirely in code. It creates per-editor styles, registers them in
 * the page Resources, and stacks a title, a grid of device fields, a note editor and an OK/Cancel
 * button row inside a scroll view. Event handlers for loading, selection changes, QR icon clicks
 * and the buttons are attached here.
 */
#pragma warning disable

using DevExpress.Maui.Core;
using DevExpress.Maui.Editors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;

namespace TORDAFEN.Pages {
    public partial class SOToestelgegevens : global::Microsoft.Maui.Controls.ContentPage {
        /// <summary>
        /// Lists brands, storing MerkID as the value and showing MerkNaam.
        /// </summary>
        private ComboBoxEdit mrkID;
        private ComboBoxEdit TypeID;
        private TextEdit Serienummer;
        private TextEdit Bouwjaar;
        private DateEdit DatumGeplaatst1eIngebruikstelling;
        private TextEdit pincodeqrsticker;
        /// <summary>
        /// Shares the EndIconClicked handler with pincodeqrsticker, so that handler must use its
        /// sender to tell the two fields apart.
        /// </summary>
        private TextEdit toestelnummerqrsticker;
        private MultilineEdit ToestelNotitie;
        private Grid ButtonGrid;
        private DXButton btnOK;
        private DXButton btnCancel;
        
        /// <summary>
        /// These attributes promise the compiler that every listed field is assigned once this
        /// method returns.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute(nameof(mrkID))]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute(nameof(TypeID))]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute(nameof(Serienummer))]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute(nameof(Bouwjaar))]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute(nameof(DatumGeplaatst1eIngebruikstelling))]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute(nameof(pincodeqrsticker))]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute(nameof(toestelnummerqrsticker))]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute(nameof(ToestelNotitie))]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute(nameof(ButtonGrid))]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute(nameof(btnOK))]
        [global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute(nameof(btnCancel))]
        private void InitializeComponent() {
            var textEditStyle = new Style(typeof(TextEdit));
            textEditStyle.Setters.Add(new Setter { Property = EditBase.BoxModeProperty, Value = BoxMode.Filled });
            textEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderColorProperty, Value = new DynamicResource("FocusedBorderColor") });
            textEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderThicknessProperty, Value = 5d });
            textEditStyle.Setters.Add(new Setter { Property = EditBase.IsLabelFloatingProperty, Value = true });

            var multilineEditStyle = new Style(typeof(MultilineEdit));
            multilineEditStyle.Setters.Add(new Setter { Property = EditBase.BoxModeProperty, Value = BoxMode.Filled });
            multilineEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderColorProperty, Value = new DynamicResource("FocusedBorderColor") });
            multilineEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderThicknessProperty, Value = 5d });
            multilineEditStyle.Setters.Add(new Setter { Property = EditBase.IsLabelFloatingProperty, Value = true });
            multilineEditStyle.Setters.Add(new Setter { Property = EditBase.TextHorizontalAlignmentProperty, Value = TextAlignment.Start });
            multilineEditStyle.Setters.Add(new Setter { Property = EditBase.TextVerticalAlignmentProperty, Value = TextAlignment.Start });

            var numericEditStyle = new Style(typeof(NumericEdit));
            numericEditStyle.Setters.Add(new Setter { Property = EditBase.BoxModeProperty, Value = BoxMode.Filled });
            numericEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderColorProperty, Value = new DynamicResource("FocusedBorderColor") });
            numericEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderThicknessProperty, Value = 5d });
            numericEditStyle.Setters.Add(new Setter { Property = EditBase.IsLabelFloatingProperty, Value = true });

            var buttonStyle = new Style(typeof(DXButton));
            buttonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("ButtonBackgroundColor") });
            buttonStyle.Setters.Add(new Setter { Property = DXViewBase.BorderThicknessProperty, Value = new DynamicResource("ButtonBorderThickness") });
            buttonStyle.Setters.Add(new Setter { Property = DXViewBase.BorderColorProperty, Value = new DynamicResource("ButtonBorderColor") });
            buttonStyle.Setters.Add(new Setter { Property = DXButtonBase.PressedBorderColorProperty, Value = new DynamicResource("ButtonPressedBorderColor") });
            buttonStyle.Setters.Add(new Setter { Property = DXButtonBase.PressedBackgroundColorProperty, Value = new DynamicResource("ButtonPressedBackgroundColor") });
            buttonStyle.Setters.Add(new Setter { Property = DXButtonBase.DisabledBorderColorProperty, Value = new DynamicResource("ButtonDisabledBackgroundColor") });
            buttonStyle.Setters.Add(new Setter { Property = DXButtonBase.PressedTextColorProperty, Value = new DynamicResource("ButtonPressedTextColor") });
            buttonStyle.Setters.Add(new Setter { Property = DXButtonBase.DisabledTextColorProperty, Value = new DynamicResource("ButtonDisabledTextColor") });
            buttonStyle.Setters.Add(new Setter { Property = DXContentPresenterBase.FontFamilyProperty, Value = "Roboto-Bold" });
            buttonStyle.Setters.Add(new Setter { Property = DXContentPresenterBase.FontAttributesProperty, Value = FontAttributes.Bold });
            buttonStyle.Setters.Add(new Setter { Property = DXContentPresenter.IconColorProperty, Value = new DynamicResource("ButtonIconColor") });
            buttonStyle.Setters.Add(new Setter { Property = DXButtonBase.PressedIconColorProperty, Value = new DynamicResource("ButtonPressedIconColor") });
            buttonStyle.Setters.Add(new Setter { Property = DXButtonBase.DisabledIconColorProperty, Value = new DynamicResource("ButtonDisabledIconColor") });
            buttonStyle.Setters.Add(new Setter { Property = DXButtonBase.DisabledBackgroundColorProperty, Value = new DynamicResource("ButtonDisabledBackgroundColor") });
            buttonStyle.Setters.Add(new Setter { Property = DXViewBase.CornerRadiusProperty, Value = new DynamicResource("ButtonCornerRadius") });
            buttonStyle.Setters.Add(new Setter { Property = DXContentPresenter.IconPlacementProperty, Value = Dock.Left });
            buttonStyle.Setters.Add(new Setter { Property = DXContentPresenterBase.TextColorProperty, Value = new DynamicResource("ButtonTextColor") });
            buttonStyle.Setters.Add(new Setter { Property = DXContentPresenterBase.TextHorizontalAlignmentProperty, Value = TextAlignment.End });

            var comboBoxEditStyle = new Style(typeof(ComboBoxEdit));
            comboBoxEditStyle.Setters.Add(new Setter { Property = EditBase.BoxModeProperty, Value = BoxMode.Filled });
            comboBoxEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderColorProperty, Value = new DynamicResource("FocusedBorderColor") });
            comboBoxEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderThicknessProperty, Value = 5d });

            var dateEditStyle = new Style(typeof(DateEdit));
            dateEditStyle.Setters.Add(new Setter { Property = EditBase.BoxModeProperty, Value = BoxMode.Filled });
            dateEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderColorProperty, Value = new DynamicResource("FocusedBorderColor") });
            dateEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderThicknessProperty, Value = 5d });

            var resources = new ResourceDictionary();
            resources.Add("TextEditStyle", textEditStyle);
            resources.Add("MultilineEditStyle", multilineEditStyle);
            resources.Add("NumericEditStyle", numericEditStyle);
            resources.Add("dxButtonStyle", buttonStyle);
            resources.Add("ComboBoxEditStyle", comboBoxEditStyle);
            resources.Add("DateEditKey", dateEditStyle);

            Loaded += ContentPage_Loaded;
            Title = "Toestelgegevens";
            Resources = resources;

            var scrollView = new ScrollView();
            scrollView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColor");

            var mainStack = new VerticalStackLayout();
            mainStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColor");

            var titleGrid = new Grid { Padding = new Thickness(5d) };
            var titleLabel = new Label
            {
                Text = "TOESTELGEGEVENS",
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(10d),
                FontSize = 16d,
                FontAttributes = FontAttributes.Bold,
                FontFamily = "Roboto-Bold"
            };
            Grid.SetRow(titleLabel, 0);
            titleLabel.SetDynamicResource(Label.TextColorProperty, "TitleBarTextColor");
            titleLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "TitleBarBackgroundColor");
            titleGrid.Children.Add(titleLabel);
            mainStack.Children.Add(titleGrid);

            var fieldsGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)),
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(new GridLength(450d)),
                    new ColumnDefinition(new GridLength(450d)),
                    new ColumnDefinition(GridLength.Star)),
                ColumnSpacing = 10d,
                RowSpacing = 0d,
                Padding = new Thickness(5d)
            };
            Grid.SetRow(fieldsGrid, 3);

            mrkID = new ComboBoxEdit
            {
                IsReadOnly = false,
                Style = comboBoxEditStyle,
                LabelText = "Merk gasverbrandingstoestel",
                ValueMember = "MerkID",
                DisplayMember = "MerkNaam",
                StartIcon = ImageSource.FromFile("edit_black_24dp"),
                PlaceholderText = "Selecteer hier het Merk toestel.",
                HelpText = "* Verplicht",
                NoResultsFoundText = "Geen gegevens gevonden.",
                IsFilterEnabled = true,
                FilterCondition = DataFilterCondition.Contains,
                FilterComparisonType = System.StringComparison.CurrentCultureIgnoreCase
            };
            Grid.SetRow(mrkID, 0);
            Grid.SetColumn(mrkID, 0);
            mrkID.SelectionChanged += mrkID_SelectionChanged;
            fieldsGrid.Children.Add(mrkID);

            TypeID = new ComboBoxEdit
            {
                Style = comboBoxEditStyle,
                LabelText = "Type gasverbrandingstoestel",
                ValueMember = "TypeID",
                DisplayMember = "TypeNaam",
                StartIcon = ImageSource.FromFile("edit_black_24dp"),
                PlaceholderText = "Selecteer hier het Type toestel.",
                HelpText = "* Verplicht",
                NoResultsFoundText = "Geen gegevens gevonden.",
                IsFilterEnabled = true,
                FilterCondition = DataFilterCondition.Contains,
                FilterComparisonType = System.StringComparison.CurrentCultureIgnoreCase
            };
            Grid.SetRow(TypeID, 0);
            Grid.SetColumn(TypeID, 1);
            TypeID.SelectionChanged += TypeID_SelectionChanged;
            fieldsGrid.Children.Add(TypeID);

            Serienummer = new TextEdit
            {
                Style = textEditStyle,
                LabelText = "Serienummer",
                ErrorText = "",
                HelpText = " ",
                StartIcon = ImageSource.FromFile("edit_black_24dp"),
                PlaceholderText = "Vul hier het serienummer in",
                CharacterCasing = CharacterCasing.Upper
            };
            Grid.SetRow(Serienummer, 0);
            Grid.SetColumn(Serienummer, 2);
            Grid.SetColumnSpan(Serienummer, 2);
            fieldsGrid.Children.Add(Serienummer);

            Bouwjaar = new TextEdit
            {
                Style = textEditStyle,
                LabelText = "Bouwjaar",
                ErrorText = "",
                HelpText = " ",
                StartIcon = ImageSource.FromFile("edit_black_24dp"),
                PlaceholderText = "Vul hier het bouwjaar van het toestel in",
                Mask = "0000",
                CharacterCasing = CharacterCasing.Upper,
                Keyboard = Keyboard.Telephone
            };
            Grid.SetRow(Bouwjaar, 2);
            Grid.SetColumn(Bouwjaar, 0);
            Grid.SetColumnSpan(Bouwjaar, 1);
            fieldsGrid.Children.Add(Bouwjaar);

            DatumGeplaatst1eIngebruikstelling = new DateEdit
            {
                Style = dateEditStyle,
                StartIcon = ImageSource.FromFile("cake_black_24dp"),
                LabelText = "Datum geplaatst/1e ingebruikstelling",
                TextHorizontalAlignment = TextAlignment.End,
                ErrorText = "",
                HelpText = " ",
                IsDateIconVisible = true,
                ClearIconVisibility = IconVisibility.Never,
                DisplayFormat = "dd-MM-yyyy",
                PlaceholderText = "Vul hier de datum wanneer toestel is geplaatst"
            };
            Grid.SetRow(DatumGeplaatst1eIngebruikstelling, 2);
            Grid.SetColumn(DatumGeplaatst1eIngebruikstelling, 1);
            fieldsGrid.Children.Add(DatumGeplaatst1eIngebruikstelling);

            pincodeqrsticker = new TextEdit
            {
                Style = textEditStyle,
                LabelText = "PIN QR-Sticker",
                ErrorText = "",
                HelpText = " ",
                StartIcon = ImageSource.FromFile("edit_black_24dp"),
                PlaceholderText = "Vul hier de PIN in",
                CharacterCasing = CharacterCasing.Upper,
                EndIcon = ImageSource.FromFile("qr_code_scan_24dp")
            };
            Grid.SetRow(pincodeqrsticker, 4);
            Grid.SetColumn(pincodeqrsticker, 0);
            pincodeqrsticker.EndIconClicked += pincodeqrsticker_EndIconClicked;
            fieldsGrid.Children.Add(pincodeqrsticker);

            toestelnummerqrsticker = new TextEdit
            {
                Style = textEditStyle,
                LabelText = "Toestelnummer QR-Sticker",
                ErrorText = "",
                HelpText = " ",
                StartIcon = ImageSource.FromFile("edit_black_24dp"),
                PlaceholderText = "Vul hier het toestelnummer in.",
                CharacterCasing = CharacterCasing.Upper,
                EndIcon = ImageSource.FromFile("qr_code_scan_24dp")
            };
            Grid.SetRow(toestelnummerqrsticker, 4);
            Grid.SetColumn(toestelnummerqrsticker, 1);
            toestelnummerqrsticker.EndIconClicked += pincodeqrsticker_EndIconClicked;
            fieldsGrid.Children.Add(toestelnummerqrsticker);

            mainStack.Children.Add(fieldsGrid);

            var noteStack = new VerticalStackLayout { Padding = new Thickness(5d, 0d) };
            ToestelNotitie = new MultilineEdit
            {
                Style = multilineEditStyle,
                Margin = new Thickness(0d),
                ClearIconVisibility = IconVisibility.Always,
                MaxCharacterCount = 500,
                MaxLineCount = 10,
                PlaceholderText = "",
                LabelText = "Notitie",
                LabelColor = Colors.Black,
                StartIcon = ImageSource.FromFile("edit_black_24dp"),
                IsReadOnly = false
            };
            noteStack.Children.Add(ToestelNotitie);
            mainStack.Children.Add(noteStack);

            ButtonGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star)),
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(new GridLength(200d)),
                    new ColumnDefinition(new GridLength(200d))),
                ColumnSpacing = 3d,
                Padding = new Thickness(5d)
            };

            btnOK = new DXButton
            {
                Content = "OK",
                BorderColor = Colors.LightGray,
                DisabledBorderColor = Colors.DarkGray,
                PressedTextColor = Colors.Black,
                DisabledTextColor = Colors.DarkGray,
                Icon = ImageSource.FromFile("ok_24dp"),
                IconPlacement = Dock.Left,
                PressedIconColor = Colors.White,
                DisabledIconColor = Colors.DarkGray,
                DisabledBackgroundColor = Colors.Brown
            };
            Grid.SetColumn(btnOK, 2);
            Grid.SetRow(btnOK, 1);
            btnOK.SetDynamicResource(DXViewBase.BorderThicknessProperty, "ButtonBorderThickness");
            btnOK.SetDynamicResource(DXButtonBase.PressedBorderColorProperty, "ButtonPressedBorderColor");
            btnOK.SetDynamicResource(DXContentPresenterBase.TextColorProperty, "ButtonTextColor");
            btnOK.SetDynamicResource(DXContentPresenter.IconColorProperty, "ButtonIconColor");
            btnOK.SetDynamicResource(VisualElement.BackgroundColorProperty, "ButtonBackgroundColor");
            btnOK.SetDynamicResource(DXButtonBase.PressedBackgroundColorProperty, "ButtonPressedBackgroundColor");
            btnOK.SetDynamicResource(DXViewBase.CornerRadiusProperty, "ButtonCornerRadius");
            btnOK.Clicked += btnOK_Clicked;
            ButtonGrid.Children.Add(btnOK);

            btnCancel = new DXButton
            {
                Content = "Annuleren",
                Icon = ImageSource.FromFile("cancel_24dp"),
                IconPlacement = Dock.Left,
                BorderColor = Colors.LightGray,
                DisabledBorderColor = Colors.DarkGray,
                PressedTextColor = Colors.Black,
                DisabledTextColor = Colors.DarkGray,
                PressedIconColor = Colors.White,
                DisabledIconColor = Colors.DarkGray,
                DisabledBackgroundColor = Colors.Brown
            };
            Grid.SetColumn(btnCancel, 3);
            Grid.SetRow(btnCancel, 1);
            btnCancel.SetDynamicResource(DXViewBase.BorderThicknessProperty, "ButtonBorderThickness");
            btnCancel.SetDynamicResource(DXButtonBase.PressedBorderColorProperty, "ButtonPressedBorderColor");
            btnCancel.SetDynamicResource(DXContentPresenterBase.TextColorProperty, "ButtonTextColor");
            btnCancel.SetDynamicResource(DXContentPresenter.IconColorProperty, "ButtonIconColor");
            btnCancel.SetDynamicResource(VisualElement.BackgroundColorProperty, "ButtonBackgroundColor");
            btnCancel.SetDynamicResource(DXButtonBase.PressedBackgroundColorProperty, "ButtonPressedBackgroundColor");
            btnCancel.SetDynamicResource(DXViewBase.CornerRadiusProperty, "ButtonCornerRadius");
            btnCancel.Clicked += btnCancel_Clicked;
            ButtonGrid.Children.Add(btnCancel);

            mainStack.Children.Add(ButtonGrid);

            scrollView.Content = mainStack;
            Content = scrollView;
        }
    }
}

#pragma warning restore
