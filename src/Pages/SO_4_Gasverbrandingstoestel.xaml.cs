/*
 * Shows a modal page for checking an indoor gas installation and edits the shared record
 * TORDAFENGlobal.SO_record. The constructor builds the controls in code, fills both combo boxes
 * from the shared Ja/Nee/n.v.t. list, and loads the record's values into the editors. OK validates
 * the form, copies the values back, sets the completion flag, saves, sends a closed message and
 * pops the page. Cancel and the back button ask first and then pop without saving. Every path that
 * closes the page clears SO_4PageLoaded.
 */
using CommunityToolkit.Mvvm.Messaging;
using DevExpress.Maui.Core;
using DevExpress.Maui.Editors;
using Microsoft.Maui.Controls.Internals;
using System.Dynamic;
using static System.Net.Mime.MediaTypeNames;
using TORDAFEN.Class;
using TORDAFEN.Messages;

namespace TORDAFEN.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
[QueryProperty(nameof(ObjectID), "ObjectID")]

public partial class SOGasverbrandingstoestel : ContentPage
{
	#region "Variables"
	/// <summary>
	/// Set from the "ObjectID" navigation query parameter through the QueryProperty attribute.
	/// </summary>
	public int ObjectID { get; set; }
	public string SO_id { get; set; }

	/// <summary>
	/// These editors are created in InitializeComponent, so it must run before anything reads or
	/// writes them.
	/// </summary>
	private NumericEdit DrukvalBinneninstMbar3Min;
	private ComboBoxEdit GasdichtheidBinneninstVoldoet;
	private ComboBoxEdit GasleidingGecontroleerd;
	private MultilineEdit OpmerkingControleGasBinnenInst;
	private Grid ButtonGrid;
	private DXButton btnOK;
	private DXButton btnCancel;

	#endregion

	public SOGasverbrandingstoestel() : base()
	{
		InitializeComponent();

		// The list is filled before it is assigned as ItemsSource, and both combo boxes get that
		// same list instance.
		TORDAFENFunctionsHelpers.VulJaneeNVTLijst();

		GasdichtheidBinneninstVoldoet.ItemsSource = TORDAFENGlobal.JaNeeNVTlijst;
		GasleidingGecontroleerd.ItemsSource = TORDAFENGlobal.JaNeeNVTlijst;

		// Choices are stored as list positions: Ja 0, Nee 1, n.v.t. 2; -1 shows as unanswered.
		var rec = TORDAFENGlobal.SO_record;
		DrukvalBinneninstMbar3Min.Value = rec.DrukvalBinneninstMbar3Min;
		GasdichtheidBinneninstVoldoet.SelectedIndex = rec.GasdichtheidBinneninstVoldoet;
		GasleidingGecontroleerd.SelectedIndex = rec.GasleidingGecontroleerd;
		OpmerkingControleGasBinnenInst.Text = rec.OpmerkingControleGasBinnenInst;
	}

	protected override bool OnBackButtonPressed()
	{
		// The override must return at once, so the question runs in a dispatched callback.
		Dispatcher.Dispatch(async () =>
		{
			bool leave = await DisplayAlert("Scherm sluiten?", "Eventuele wijzigingen worden niet opgeslagen als je terug bladert." +
			System.Environment.NewLine + System.Environment.NewLine + "Gebruik de OK-knop onder aan het scherm om de gegevens op te slaan en het scherm te sluiten." +
			System.Environment.NewLine + System.Environment.NewLine + "Wilt U dit scherm toch sluiten", "Ja", "Nee");
			if (leave)
			{
				TORDAFENGlobal.SO_4PageLoaded = false;
				await Navigation.PopModalAsync();
			}
		});

		// Returning true cancels the default back navigation, so the page closes only through the
		// confirmed pop above.
		return true;
	}

	async void btnOK_Clicked(object sender, EventArgs e)
	{
		// Validate returns true on error: the page stays open with the marked fields.
		if (Validate()) return;

		// The flag is set before it is copied onto the record, and the record is saved before the
		// closed message goes out.
		TORDAFENFunctionsHelpers.SetFormCompleteFlag(TORDAFENGlobal.Enum_FormFlagPosition.Gasverbrandingstoestel, 'J');
		TORDAFENGlobal.SO_record.FormCompleteFlag = TORDAFENGlobal.FormCompleteFlag;
		TORDAFENGlobal.SO_record.Save("TORDAFEN.Pages.SO_4_Gasverbrandingstoestel.xaml.cs");
		WeakReferenceMessenger.Default.Send(new WODetailPageClosedMessage("SO_4_Gasverbrandingstoestel"));
		TORDAFENGlobal.SO_4PageLoaded = false;

		await Navigation.PopModalAsync();
	}

	async void btnCancel_Clicked(object sender, EventArgs e)
	{
		bool leave = await DisplayAlert("Scherm sluiten?", "Eventuele wijzigingen worden niet opgeslagen." +
		System.Environment.NewLine + System.Environment.NewLine + "Wilt U dit scherm toch sluiten", "Ja", "Nee");
		if (leave)
		{
			TORDAFENGlobal.SO_4PageLoaded = false;
			await Navigation.PopModalAsync();
		}
	}

	/// <summary>
	/// Returns true when a required field is empty; only when all pass are the values copied into
	/// the shared record.
	/// </summary>
	bool Validate()
	{
		bool error = false;

		// Error marks are cleared first, so a field the user has corrected since the last attempt
		// loses its mark.
		DrukvalBinneninstMbar3Min.HasError = false;
		GasdichtheidBinneninstVoldoet.HasError = false;
		GasleidingGecontroleerd.HasError = false;

		// Only a null value counts as empty, so a measured drop of 0 is accepted.
		if (DrukvalBinneninstMbar3Min.Value == null)
		{
			DrukvalBinneninstMbar3Min.HasError = true;
			error = true;
		}

		// A SelectedIndex below zero means no choice was made, for example when the record held
		// -1.
		if (GasdichtheidBinneninstVoldoet.SelectedIndex < 0)
		{
			GasdichtheidBinneninstVoldoet.HasError = true;
			error = true;
		}

		if (GasleidingGecontroleerd.SelectedIndex < 0)
		{
			GasleidingGecontroleerd.HasError = true;
			error = true;
		}

		// When there is an error the record is not changed, so a form that is only partly valid
		// never overwrites the stored answers.
		if (error) return error;

		var rec = TORDAFENGlobal.SO_record;
		rec.DrukvalBinneninstMbar3Min = DrukvalBinneninstMbar3Min.Value;
		rec.GasdichtheidBinneninstVoldoet = GasdichtheidBinneninstVoldoet.SelectedIndex;
		rec.GasleidingGecontroleerd = GasleidingGecontroleerd.SelectedIndex;
		// Null text stays null, and text made only of spaces is stored as an empty string.
		rec.OpmerkingControleGasBinnenInst = OpmerkingControleGasBinnenInst.Text?.Trim();

		return false;
	}

	/// <summary>
	/// Builds the whole page in code, including the styles, the title bar, the question grid, the
	/// remarks box and the buttons, and wires the button handlers.
	/// </summary>
	private void InitializeComponent()
	{
		var resources = new ResourceDictionary();

		var textEditStyle = new Style(typeof(TextEdit));
		textEditStyle.Setters.Add(new Setter { Property = EditBase.BoxModeProperty, Value = BoxMode.Filled });
		textEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderColorProperty, Value = new DynamicResource("FocusedBorderColor") });
		textEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderThicknessProperty, Value = 5d });
		textEditStyle.Setters.Add(new Setter { Property = EditBase.IsLabelFloatingProperty, Value = true });
		resources.Add("TextEditStyle", textEditStyle);

		var multilineEditStyle = new Style(typeof(MultilineEdit));
		multilineEditStyle.Setters.Add(new Setter { Property = EditBase.BoxModeProperty, Value = BoxMode.Filled });
		multilineEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderColorProperty, Value = new DynamicResource("FocusedBorderColor") });
		multilineEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderThicknessProperty, Value = 5d });
		multilineEditStyle.Setters.Add(new Setter { Property = EditBase.IsLabelFloatingProperty, Value = true });
		multilineEditStyle.Setters.Add(new Setter { Property = EditBase.TextHorizontalAlignmentProperty, Value = TextAlignment.Start });
		multilineEditStyle.Setters.Add(new Setter { Property = EditBase.TextVerticalAlignmentProperty, Value = TextAlignment.Start });
		resources.Add("MultilineEditStyle", multilineEditStyle);

		var numericEditStyle = new Style(typeof(NumericEdit));
		numericEditStyle.Setters.Add(new Setter { Property = EditBase.BoxModeProperty, Value = BoxMode.Filled });
		numericEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderColorProperty, Value = new DynamicResource("FocusedBorderColor") });
		numericEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderThicknessProperty, Value = 5d });
		numericEditStyle.Setters.Add(new Setter { Property = EditBase.IsLabelFloatingProperty, Value = true });
		resources.Add("NumericEditStyle", numericEditStyle);

		var dxButtonStyle = new Style(typeof(DXButton));
		dxButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("ButtonBackgroundColor") });
		dxButtonStyle.Setters.Add(new Setter { Property = DXViewBase.BorderThicknessProperty, Value = new DynamicResource("ButtonBorderThickness") });
		dxButtonStyle.Setters.Add(new Setter { Property = DXViewBase.BorderColorProperty, Value = new DynamicResource("ButtonBorderColor") });
		dxButtonStyle.Setters.Add(new Setter { Property = DXButtonBase.PressedBorderColorProperty, Value = new DynamicResource("ButtonPressedBorderColor") });
		dxButtonStyle.Setters.Add(new Setter { Property = DXButtonBase.PressedBackgroundColorProperty, Value = new DynamicResource("ButtonPressedBackgroundColor") });
		dxButtonStyle.Setters.Add(new Setter { Property = DXButtonBase.DisabledBorderColorProperty, Value = new DynamicResource("ButtonDisabledBackgroundColor") });
		dxButtonStyle.Setters.Add(new Setter { Property = DXButtonBase.PressedTextColorProperty, Value = new DynamicResource("ButtonPressedTextColor") });
		dxButtonStyle.Setters.Add(new Setter { Property = DXButtonBase.DisabledTextColorProperty, Value = new DynamicResource("ButtonDisabledTextColor") });
		dxButtonStyle.Setters.Add(new Setter { Property = DXContentPresenterBase.FontFamilyProperty, Value = "Roboto-Bold" });
		dxButtonStyle.Setters.Add(new Setter { Property = DXContentPresenterBase.FontAttributesProperty, Value = FontAttributes.Bold });
		dxButtonStyle.Setters.Add(new Setter { Property = DXContentPresenter.IconColorProperty, Value = new DynamicResource("ButtonIconColor") });
		dxButtonStyle.Setters.Add(new Setter { Property = DXButtonBase.PressedIconColorProperty, Value = new DynamicResource("ButtonPressedIconColor") });
		dxButtonStyle.Setters.Add(new Setter { Property = DXButtonBase.DisabledIconColorProperty, Value = new DynamicResource("ButtonDisabledIconColor") });
		dxButtonStyle.Setters.Add(new Setter { Property = DXButtonBase.DisabledBackgroundColorProperty, Value = new DynamicResource("ButtonDisabledBackgroundColor") });
		dxButtonStyle.Setters.Add(new Setter { Property = DXViewBase.CornerRadiusProperty, Value = new DynamicResource("ButtonCornerRadius") });
		dxButtonStyle.Setters.Add(new Setter { Property = DXContentPresenter.IconPlacementProperty, Value = Dock.Left });
		dxButtonStyle.Setters.Add(new Setter { Property = DXContentPresenterBase.TextColorProperty, Value = new DynamicResource("ButtonTextColor") });
		dxButtonStyle.Setters.Add(new Setter { Property = DXContentPresenterBase.TextHorizontalAlignmentProperty, Value = TextAlignment.End });
		resources.Add("dxButtonStyle", dxButtonStyle);

		var comboBoxEditStyle = new Style(typeof(ComboBoxEdit));
		comboBoxEditStyle.Setters.Add(new Setter { Property = EditBase.BoxModeProperty, Value = BoxMode.Filled });
		comboBoxEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderColorProperty, Value = new DynamicResource("FocusedBorderColor") });
		comboBoxEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderThicknessProperty, Value = 5d });
		comboBoxEditStyle.Setters.Add(new Setter { Property = EditBase.IsLabelFloatingProperty, Value = true });
		resources.Add("ComboBoxEditStyle", comboBoxEditStyle);

		var dateEditStyle = new Style(typeof(DateEdit));
		dateEditStyle.Setters.Add(new Setter { Property = EditBase.BoxModeProperty, Value = BoxMode.Filled });
		dateEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderColorProperty, Value = new DynamicResource("FocusedBorderColor") });
		dateEditStyle.Setters.Add(new Setter { Property = EditBase.FocusedBorderThicknessProperty, Value = 5d });
		resources.Add("DateEditKey", dateEditStyle);

		Title = "SOGasverbrandingstoestel";
		Resources = resources;

		var scrollView = new ScrollView();
		scrollView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColor");

		var mainLayout = new VerticalStackLayout();
		mainLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColor");

		// Title bar
		var titleGrid = new Grid { Padding = new Thickness(5) };
		var titleLabel = new Label
		{
			Text = "CONTROLE GAS-BINNENINSTALLATIE (DRUKVAL MAXIMAAL 1 MBAR/3 MIN. BIJ WERKDRUK)",
			VerticalOptions = LayoutOptions.Center,
			Padding = new Thickness(10),
			FontSize = 16,
			FontAttributes = FontAttributes.Bold,
			FontFamily = "Roboto-Bold"
		};
		Grid.SetRow(titleLabel, 0);
		titleLabel.SetDynamicResource(Label.TextColorProperty, "TitleBarTextColor");
		titleLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "TitleBarBackgroundColor");
		titleGrid.Children.Add(titleLabel);
		mainLayout.Children.Add(titleGrid);

		// Questions
		var questionGrid = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto)
			},
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(new GridLength(350))
			},
			RowSpacing = 5,
			ColumnSpacing = 5,
			Padding = new Thickness(5)
		};
		Grid.SetRow(questionGrid, 2);

		var gasdichtheidLabel = new Label
		{
			Text = "Gasdichtheid van de gas-binneninst. (bij werkdruk) voldoet",
			TextColor = Colors.Black,
			FontAttributes = FontAttributes.Bold,
			VerticalOptions = LayoutOptions.Center
		};
		Grid.SetRow(gasdichtheidLabel, 0);
		Grid.SetColumn(gasdichtheidLabel, 0);
		Grid.SetColumnSpan(gasdichtheidLabel, 2);
		questionGrid.Children.Add(gasdichtheidLabel);

		DrukvalBinneninstMbar3Min = new NumericEdit
		{
			Style = numericEditStyle,
			LabelText = "Drukval in mBar/3Min.",
			ErrorText = "De gemeten waarde is veplicht",
			PlaceholderText = "Voer hier de waarde in",
			SelectValueOnFocus = true,
			MaxDecimalDigitCount = 1,
			DisplayFormat = "n1",
			ClearIconVisibility = IconVisibility.Never,
			IsUpDownIconVisible = true
		};
		Grid.SetRow(DrukvalBinneninstMbar3Min, 0);
		Grid.SetColumn(DrukvalBinneninstMbar3Min, 1);
		questionGrid.Children.Add(DrukvalBinneninstMbar3Min);

		GasdichtheidBinneninstVoldoet = new ComboBoxEdit
		{
			LabelText = "Maak keuze",
			IsLabelFloating = false,
			ValueMember = "AntwoordWaarde",
			DisplayMember = "AntwoordTekst",
			Style = comboBoxEditStyle
		};
		Grid.SetRow(GasdichtheidBinneninstVoldoet, 0);
		Grid.SetColumn(GasdichtheidBinneninstVoldoet, 2);
		questionGrid.Children.Add(GasdichtheidBinneninstVoldoet);

		var gasleidingLabel = new Label
		{
			Text = "Gasleiding in opstellngsruimte is gecontroleerd op beschadigingen / corrosie etc.",
			TextColor = Colors.Black,
			FontAttributes = FontAttributes.Bold,
			VerticalOptions = LayoutOptions.Center
		};
		Grid.SetRow(gasleidingLabel, 1);
		Grid.SetColumn(gasleidingLabel, 0);
		Grid.SetColumnSpan(gasleidingLabel, 2);
		questionGrid.Children.Add(gasleidingLabel);

		GasleidingGecontroleerd = new ComboBoxEdit
		{
			LabelText = "Maak keuze",
			IsLabelFloating = false,
			ValueMember = "AntwoordWaarde",
			DisplayMember = "AntwoordTekst",
			Style = comboBoxEditStyle
		};
		Grid.SetRow(GasleidingGecontroleerd, 1);
		Grid.SetColumn(GasleidingGecontroleerd, 2);
		questionGrid.Children.Add(GasleidingGecontroleerd);

		mainLayout.Children.Add(questionGrid);

		// Remarks
		var remarksLayout = new VerticalStackLayout { Padding = new Thickness(5) };
		OpmerkingControleGasBinnenInst = new MultilineEdit
		{
			Style = multilineEditStyle,
			Margin = new Thickness(0),
			ClearIconVisibility = IconVisibility.Never,
			MaxCharacterCount = 500,
			MaxLineCount = 10,
			PlaceholderText = "Vul hier de eventuele opmerkingen/notitie m.b.t. de opstellingsruimte in.",
			StartIcon = ImageSource.FromFile("edit_black_24dp"),
			TextVerticalAlignment = TextAlignment.Start,
			LabelText = "Opmerking(en)",
			IsLabelFloating = false,
			LabelColor = Colors.Black
		};
		remarksLayout.Children.Add(OpmerkingControleGasBinnenInst);
		mainLayout.Children.Add(remarksLayout);

		// Buttons
		ButtonGrid = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto)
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

		btnOK = new DXButton
		{
			Content = "OK",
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
		Grid.SetRow(btnOK, 0);
		btnOK.SetDynamicResource(DXViewBase.BorderThicknessProperty, "ButtonBorderThickness");
		btnOK.SetDynamicResource(DXViewBase.BorderColorProperty, "ButtonBorderColor");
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
			DisabledBorderColor = Colors.DarkGray,
			PressedTextColor = Colors.Black,
			DisabledTextColor = Colors.DarkGray,
			PressedIconColor = Colors.White,
			DisabledIconColor = Colors.DarkGray,
			DisabledBackgroundColor = Colors.Brown
		};
		Grid.SetColumn(btnCancel, 3);
		Grid.SetRow(btnCancel, 0);
		btnCancel.SetDynamicResource(DXViewBase.BorderThicknessProperty, "ButtonBorderThickness");
		btnCancel.SetDynamicResource(DXViewBase.BorderColorProperty, "ButtonBorderColor");
		btnCancel.SetDynamicResource(DXButtonBase.PressedBorderColorProperty, "ButtonPressedBorderColor");
		btnCancel.SetDynamicResource(DXContentPresenterBase.TextColorProperty, "ButtonTextColor");
		btnCancel.SetDynamicResource(DXContentPresenter.IconColorProperty, "ButtonIconColor");
		btnCancel.SetDynamicResource(VisualElement.BackgroundColorProperty, "ButtonBackgroundColor");
		btnCancel.SetDynamicResource(DXButtonBase.PressedBackgroundColorProperty, "ButtonPressedBackgroundColor");
		btnCancel.SetDynamicResource(DXViewBase.CornerRadiusProperty, "ButtonCornerRadius");
		btnCancel.Clicked += btnCancel_Clicked;
		ButtonGrid.Children.Add(btnCancel);

		mainLayout.Children.Add(ButtonGrid);

		scrollView.Content = mainLayout;
		Content = scrollView;
	}
}
