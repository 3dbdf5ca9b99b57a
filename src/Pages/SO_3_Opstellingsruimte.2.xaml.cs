using DataFilterCore;
using DevExpress.Maui.Core;
using DevExpress.Maui.Editors;
using TordafenObjects.Database;
using TordafenObjects.Model;
using System.Diagnostics;
using System.Timers;

namespace TORDAFEN.Pages {
    public partial class SOOpstellingsruimte : ContentPage {

        private int scanTimeOut = 0;
        private readonly System.Timers.Timer? timer;
        private int policyNr = 0;
        private SO_3_Opstellingsruimte? so_3_Opstellingsruimte;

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

        public SOOpstellingsruimte() {
            InitializeComponent();
            // The timer fires every 5 seconds and repeats until OnDisappearing stops it.
            this.timer = new System.Timers.Timer(5000); // Interval in milliseconds
            this.timer.AutoReset = true; // Set to false if it should only execute once
        }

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
            this.Gemeten_CO_PPM_Bij_Vollast.SetValue(NumericEdit.MinValueProperty, -5m);
            this.Gemeten_CO_PPM_Bij_Vollast.SetValue(NumericEdit.MaxValueProperty, 5m);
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

        private static Setter DynamicSetter(BindableProperty property, string key) =>
            new() { Property = property, Value = new Microsoft.Maui.Controls.Internals.DynamicResource(key) };

        /// <summary>
        /// Every editor style is a filled box with a 5-unit focus border. The floating label is
        /// added only when requested; DateEdit is the one style built without it.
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

        /// <summary>
        /// AutoRows(3) gives three auto-height rows, with indexes 0 to 2.
        /// </summary>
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
        /// The choice boxes bind to Antwoord items: they show AntwoordTekst and return
        /// AntwoordWaarde as the selected value that is later cast to int.
        /// </summary>
        private static ComboBoxEdit CreateChoiceEdit(Style style) => new() {
            LabelText = "Maak keuze",
            IsLabelFloating = false,
            ValueMember = "AntwoordWaarde",
            DisplayMember = "AntwoordTekst",
            Style = style
        };

        /// <summary>
        /// Each appearance reloads the answers, resets the counters and attaches the Elapsed
        /// handler once. OnDisappearing detaches it again, so repeated navigation never stacks
        /// handlers.
        /// </summary>
        protected override void OnAppearing() {
            base.OnAppearing();
            SelectionChanged();
            this.scanTimeOut = 0;
            this.policyNr = 0;
            this.timer!.Elapsed += OnTimedEvent!;
            this.timer!.AutoReset = true; // Set to false if it should only execute once
            this.timer!.Start();
        }

        protected override void OnDisappearing() {
            base.OnDisappearing();
            if(this.timer is not null) {
                this.timer.Stop();
                this.timer.Elapsed -= OnTimedEvent!;
            }
        }

        protected void ComboBoxEdit_ValueChanged(object? sender, EventArgs e) => this.SelectionChanged();

        /// <summary>
        /// This fills every choice box from AntwoordFieldList, filtered by VeldNaam, and selects
        /// the stored answer. The record is fetched only when none is held yet, so later reloads
        /// reuse the same instance. With no record at all, the controls keep their current
        /// contents.
        /// </summary>
        private void SelectionChanged() {
            if(this.so_3_Opstellingsruimte is null) {
                this.so_3_Opstellingsruimte = Sync_DataAccess_SQLite.ToonLaatsteOpstellingsruimte(); //get the last record  
            }
            if(this.so_3_Opstellingsruimte is null) {
               return;
            }
            this.Gemeten_CO_PPM_Bij_Vollast.Value = this.so_3_Opstellingsruimte.GemetenPPM;
            var selectionsContext = new TordafenContext();
            // If the first query throws, the error is shown and options stays null. The Find call
            // below then runs on that null value.
            OptieCollection? options = null!;
            try {
                options = new(
                    from x in selectionsContext.AntwoordFieldList
                    where x.VeldNaam == "CoInOpstellingsruimte"
                    select new Antwoord { AntwoordTekst = x.AntwoordTekst, AntwoordWaarde = x.AntwoordWaarde }
                );
            } catch( Exception ex ) {
                App.DisplayOptionsError(ex);
            }
            this.Gemeten_CO_PPM_Bij_Vollast_Veilig.ItemsSource = options;
            this.Gemeten_CO_PPM_Bij_Vollast_Veilig.DisplayMember = "AntwoordTekst";
            this.Gemeten_CO_PPM_Bij_Vollast_Veilig.ValueMember = "AntwoordWaarde";
            // Answers are matched on the text form of the stored integer. When nothing matches,
            // the previous selection stays in place.
            var selectedAntwoord = options.Find(so_3_Opstellingsruimte.ConformCoInOpstellingsruimte.ToString()!);
            if(selectedAntwoord != null) {
                this.Gemeten_CO_PPM_Bij_Vollast_Veilig.SelectedItem = selectedAntwoord;
            }
            options = new OptieCollection(
                from x in selectionsContext.AntwoordFieldList
                where x.VeldNaam == "LuchtToeAfvoer"
                select new Antwoord { AntwoordTekst = x.AntwoordTekst, AntwoordWaarde = x.AntwoordWaarde }
            );
            this.LuchtToeAfvoerOpeningenAanwezig.ItemsSource = options;
            this.LuchtToeAfvoerOpeningenAanwezig.DisplayMember = "AntwoordTekst";
            this.LuchtToeAfvoerOpeningenAanwezig.ValueMember = "AntwoordWaarde";
            selectedAntwoord = options.Find(so_3_Opstellingsruimte.LuchtToeAfvoer.ToString()!);
            if(selectedAntwoord != null) {
                this.LuchtToeAfvoerOpeningenAanwezig.SelectedItem = selectedAntwoord;
            }
            options = new OptieCollection(
                from x in selectionsContext.AntwoordFieldList
                where x.VeldNaam == "EnkelConformConcept"
                select new Antwoord { AntwoordTekst = x.AntwoordTekst, AntwoordWaarde = x.AntwoordWaarde }
            );
            // Both manufacturer-conformity boxes get the same OptieCollection instance, built from
            // the "EnkelConformConcept" list.
            this.ToestelMontageConformVoorschrift.ItemsSource = options;
            this.ToestelMontageConformVoorschrift.DisplayMember = "AntwoordTekst";
            this.ToestelMontageConformVoorschrift.ValueMember = "AntwoordWaarde";
            selectedAntwoord = options.Find(so_3_Opstellingsruimte.ToestelMontageVgsFabrikantGecontroleerd.ToString()!);
            if(selectedAntwoord != null) {
                this.ToestelMontageConformVoorschrift.SelectedItem = selectedAntwoord;
            }
            this.OpstellingsruimteConformVoorschrift.ItemsSource = options;
            this.OpstellingsruimteConformVoorschrift.DisplayMember = "AntwoordTekst";
            this.OpstellingsruimteConformVoorschrift.ValueMember = "AntwoordWaarde";
            selectedAntwoord = options.Find(so_3_Opstellingsruimte.OpstellingsruimteVgsFabrikantGecontroleerd.ToString()!);
            if(selectedAntwoord != null) {
                this.OpstellingsruimteConformVoorschrift.SelectedItem = selectedAntwoord;
            }
            // The flue check uses the "EnkelConformConcept" list too, but as a separate
            // collection. Its selection does not share state with the two boxes above.
            options = new OptieCollection(
                from x in selectionsContext.AntwoordFieldList
                where x.VeldNaam == "EnkelConformConcept"
                select new Antwoord { AntwoordTekst = x.AntwoordTekst, AntwoordWaarde = x.AntwoordWaarde }
            );
            this.RookAfv_LuchtToev_GecontroleerdEnOK.ItemsSource = options;
            this.RookAfv_LuchtToev_GecontroleerdEnOK.DisplayMember = "AntwoordTekst";
            this.RookAfv_LuchtToev_GecontroleerdEnOK.ValueMember = "AntwoordWaarde";
            selectedAntwoord = options.Find(so_3_Opstellingsruimte.RookAfv_LuchtToev_GecontroleerdEnOK.ToString()!);
            if(selectedAntwoord != null) {
                this.RookAfv_LuchtToev_GecontroleerdEnOK.SelectedItem = selectedAntwoord;
            }
            options = new OptieCollection(
                from x in selectionsContext.AntwoordFieldList
                where x.VeldNaam == "UitmondingGecontroleerd"
                select new Antwoord { AntwoordTekst = x.AntwoordTekst, AntwoordWaarde = x.AntwoordWaarde }
            );
            this.UitmondingVerdunningsfactorGecontroleerd.ItemsSource = options;
            this.UitmondingVerdunningsfactorGecontroleerd.DisplayMember = "AntwoordTekst";
            this.UitmondingVerdunningsfactorGecontroleerd.ValueMember = "AntwoordWaarde";
            selectedAntwoord = options.Find(so_3_Opstellingsruimte.UitmondingVerdunningsfactorGecontroleerd.ToString()!);
            if(selectedAntwoord != null) {
                this.UitmondingVerdunningsfactorGecontroleerd.SelectedItem = selectedAntwoord;
            }
            this.OpstellingsRuimteNotitie.Text = so_3_Opstellingsruimte.Notitie;
            // This is recorded last, so the timer only starts comparing once the page is fully
            // loaded.
            this.policyNr = Connect_to_Prevent.GetPolicyNr();
        } // SelectionChanged

        /// <summary>
        /// Every choice box must have a selection: a null SelectedValue throws when cast to int.
        /// The record is created only if no record was loaded.
        /// </summary>
        protected void btnOK_Clicked(object? sender, EventArgs e) {
            so_3_Opstellingsruimte ??= new();
            so_3_Opstellingsruimte.GemetenPPM = this.Gemeten_CO_PPM_Bij_Vollast.Value;
            so_3_Opstellingsruimte.ConformCoInOpstellingsruimte = (int)this.Gemeten_CO_PPM_Bij_Vollast_Veilig.SelectedValue!;
            so_3_Opstellingsruimte.LuchtToeAfvoer = (int)this.LuchtToeAfvoerOpeningenAanwezig.SelectedValue!;
            so_3_Opstellingsruimte.ToestelMontageVgsFabrikantGecontroleerd = (int)this.ToestelMontageConformVoorschrift.SelectedValue!;
            so_3_Opstellingsruimte.OpstellingsruimteVgsFabrikantGecontroleerd = (int)this.OpstellingsruimteConformVoorschrift.SelectedValue!;
            so_3_Opstellingsruimte.RookAfv_LuchtToev_GecontroleerdEnOK = (int)this.RookAfv_LuchtToev_GecontroleerdEnOK.SelectedValue!;
            so_3_Opstellingsruimte.UitmondingVerdunningsfactorGecontroleerd = (int)this.UitmondingVerdunningsfactorGecontroleerd.SelectedValue!;
            so_3_Opstellingsruimte.Notitie = this.OpstellingsRuimteNotitie.Text;
            // The record is saved locally first. The policy update is then started without waiting
            // for it, and the page closes immediately.
            Sync_DataAccess_SQLite.SyncAndSave(this.so_3_Opstellingsruimte);
            _ = Connect_to_Prevent.UpdateAsync(this.policyNr);
            App.NavigateBack();
        } // btnOK_Clicked

        protected void btnCancel_Clicked(object? sender, EventArgs e) => App.NavigateBack();

        /// <summary>
        /// Controle of het toestel in orde is. Controleer alle gegevens.
        /// </summary>
        /// <returns></returns>
        public bool TSI_OK() {
            if(0 == (int)this.Gemeten_CO_PPM_Bij_Vollast_Veilig.SelectedValue! ) { //Meting is niet OIC.
                return false;
            }
            if(0 == (int)this.LuchtToeAfvoerOpeningenAanwezig.SelectedValue! ) { //luchttoe- en afvoer is niet OK
                return false;
            }
            if(1 != (int)this.RookAfv_LuchtToev_GecontroleerdEnOK.SelectedValue! ) { //luchttoe- en afvoer niet OK
                return false;
            }

            if(3 == (int)this.UitmondingVerdunningsfactorGecontroleerd.SelectedValue! ) { //Uitmonding is niet in orde
                return false;
            }
            return true;
        } // TSI_OK


        /// <summary>
        /// Runs on a thread-pool thread every 5000 ms, so any UI work must go through the
        /// Dispatcher. It reloads the page only when the policy number has changed since the last
        /// load.
        /// </summary>
        private async void OnTimedEvent(object sender, ElapsedEventArgs e) {
            this.scanTimeOut = 0;
            // A policyNr of zero means SelectionChanged has not yet completed since OnAppearing
            // reset it. Until then, ticks only write a debug line.
            if(this.policyNr > 0) {
                var pNrNow = Connect_to_Prevent.GetPolicyNr();
                if(pNrNow == this.policyNr) return;
                await this.Dispatcher.DispatchAsync(() => {
                    this.SelectionChanged();
                    App.UpdatingText = "";
                });
                // This is assigned after the reload, so a tick that fires while the reload is
                // running still sees the old number. Such a tick can then trigger a second reload.
                this.policyNr = pNrNow;
            } else {
                Debug.WriteLine("Policynummer is nog niet beschikbaar.");
            }
        } // OnTimedEvent
    } // SOOpstellingsruimte
}
