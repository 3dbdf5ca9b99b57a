using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using DevExpress.Maui.Core;
using Microsoft.Maui.Controls;
using TORDAFEN.Class;
using TORDAFEN.Messages;

namespace TORDAFEN.Pages
{
    public partial class SO_8_HandtekeningKlant : ContentPage
    {
        private DrawingView HandtekeningKlant;
        private DrawingView HandtekeningMonteur;
        private Image imgHandtekeningKlant;
        private Image imgHandtekeningMonteur;
        private DXButton btnWisKlant;
        private DXButton btnWisMonteur;
        private DXButton btnOK;
        private DXButton btnCancel;

        // The stored signatures, shown instead of the drawing surface until their clear button is tapped.
        private byte[] klant;
        private byte[] monteur;

        public SO_8_HandtekeningKlant()
        {
            InitializeComponent();

            var rec = TORDAFENGlobal.SO_record;
            ToonHandtekening(HandtekeningKlant, imgHandtekeningKlant, klant = rec.HandtekeningKlant);
            ToonHandtekening(HandtekeningMonteur, imgHandtekeningMonteur, monteur = rec.HandtekeningMonteur);
        }

        private static void ToonHandtekening(DrawingView view, Image image, byte[] data)
        {
            bool stored = data is { Length: > 0 };
            view.Lines.Clear();
            view.IsVisible = !stored;
            image.IsVisible = stored;
            image.Source = stored ? ImageSource.FromStream(() => new MemoryStream(data)) : null;
        }

        /// <summary>
        /// The drawn lines as PNG; while nothing is drawn the stored signature; null when there is neither.
        /// </summary>
        private static async Task<byte[]> Handtekening(DrawingView view, byte[] stored)
        {
            if (view.Lines.Count == 0)
                return stored is { Length: > 0 } ? stored : null;

            using var png = await view.GetImageStream(view.WidthRequest, view.HeightRequest);
            using var memstream = new MemoryStream();
            await png.CopyToAsync(memstream);
            return memstream.ToArray();
        }

        private void btnWisKlant_Clicked(object sender, EventArgs e) => ToonHandtekening(HandtekeningKlant, imgHandtekeningKlant, klant = null);

        private void btnWisMonteur_Clicked(object sender, EventArgs e) => ToonHandtekening(HandtekeningMonteur, imgHandtekeningMonteur, monteur = null);

        protected override bool OnBackButtonPressed()
        {
            Dispatcher.Dispatch(async () =>
            {
                bool leave = await DisplayAlert("Scherm sluiten?", "Eventuele wijzigingen worden niet opgeslagen als je terug bladert." +
                System.Environment.NewLine + System.Environment.NewLine + "Gebruik de OK-knop onder aan het scherm om de gegevens op te slaan en het scherm te sluiten." +
                System.Environment.NewLine + System.Environment.NewLine + "Wilt U dit scherm toch sluiten", "Ja", "Nee");
                if (leave)
                {
                    TORDAFENGlobal.SO_8PageLoaded = false;
                    await Navigation.PopModalAsync();
                }
            });

            return true;
        }

        async void btnOK_Clicked(object sender, EventArgs e)
        {
            try
            {
                byte[] handtekeningKlant = await Handtekening(HandtekeningKlant, klant);
                if (handtekeningKlant is null)
                {
                    await DisplayAlert("Handtekening", "De handtekening van de klant is verplicht.", "OK");
                    return;
                }

                var rec = TORDAFENGlobal.SO_record;
                rec.HandtekeningKlant = handtekeningKlant;
                rec.HandtekeningMonteur = await Handtekening(HandtekeningMonteur, monteur);

                TORDAFENFunctionsHelpers.SetFormCompleteFlag(TORDAFENGlobal.Enum_FormFlagPosition.Handtekening, 'J');
                rec.FormCompleteFlag = TORDAFENGlobal.FormCompleteFlag;
                rec.Save("TORDAFEN.Pages.SO_8_HandtekeningKlant.xaml.cs");
                WeakReferenceMessenger.Default.Send(new WODetailPageClosedMessage("SO_8_HandtekeningKlant"));
                TORDAFENGlobal.SO_8PageLoaded = false;

                await Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
                TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Pages.SO_8_HandtekeningKlant - btnOK_Clicked() - FOUT : " + ex.ToString(), 9, true);
                await DisplayAlert("WAARSCHUWING", "Er is een onverwachte fout opgetreden tijdens het opslaan van de handtekening!", "OK");
            }
        }

        async void btnCancel_Clicked(object sender, EventArgs e)
        {
            bool leave = await DisplayAlert("Scherm sluiten?", "Eventuele wijzigingen worden niet opgeslagen." +
            System.Environment.NewLine + System.Environment.NewLine + "Wilt U dit scherm toch sluiten", "Ja", "Nee");
            if (leave)
            {
                TORDAFENGlobal.SO_8PageLoaded = false;
                await Navigation.PopModalAsync();
            }
        }

        private static DXButton CreateButton(string text, string icon, EventHandler clicked)
        {
            var button = new DXButton
            {
                Content = text,
                Icon = ImageSource.FromFile(icon),
                IconPlacement = Dock.Left,
                DisabledBorderColor = Colors.DarkGray,
                PressedTextColor = Colors.Black,
                DisabledTextColor = Colors.DarkGray,
                PressedIconColor = Colors.White,
                DisabledIconColor = Colors.DarkGray,
                DisabledBackgroundColor = Colors.Brown
            };
            button.SetDynamicResource(DXViewBase.BorderThicknessProperty, "ButtonBorderThickness");
            button.SetDynamicResource(DXViewBase.BorderColorProperty, "ButtonBorderColor");
            button.SetDynamicResource(DXButtonBase.PressedBorderColorProperty, "ButtonPressedBorderColor");
            button.SetDynamicResource(DXContentPresenterBase.TextColorProperty, "ButtonTextColor");
            button.SetDynamicResource(DXContentPresenter.IconColorProperty, "ButtonIconColor");
            button.SetDynamicResource(VisualElement.BackgroundColorProperty, "ButtonBackgroundColor");
            button.SetDynamicResource(DXButtonBase.PressedBackgroundColorProperty, "ButtonPressedBackgroundColor");
            button.SetDynamicResource(DXViewBase.CornerRadiusProperty, "ButtonCornerRadius");
            button.Clicked += clicked;
            return button;
        }

        /// <summary>
        /// One column: caption, the drawing surface with the stored image in the same place, and its clear button.
        /// </summary>
        private View CreateSignatureColumn(string caption, out DrawingView view, out Image image, out DXButton clear, EventHandler clicked)
        {
            view = new DrawingView
            {
                WidthRequest = 550,
                HeightRequest = 250,
                BackgroundColor = Colors.White,
                LineColor = Colors.Black,
                LineWidth = TORDAFENGlobal.LijndikteHandtekening,
                IsMultiLineModeEnabled = true
            };
            image = new Image { WidthRequest = 550, HeightRequest = 250, BackgroundColor = Colors.White };
            clear = CreateButton("Wissen", "full_trash_bin_24dp", clicked);
            clear.HorizontalOptions = LayoutOptions.Start;

            return new VerticalStackLayout
            {
                Spacing = 5,
                Children =
                {
                    new Label { Text = caption, TextColor = Colors.Black, FontAttributes = FontAttributes.Bold },
                    new Border { Stroke = Colors.Black, StrokeThickness = 1, Content = new Grid { Children = { image, view } } },
                    clear
                }
            };
        }

        private void InitializeComponent()
        {
            Title = "SO_8_HandtekeningKlant";

            var scrollView = new ScrollView();
            scrollView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColor");

            var mainLayout = new VerticalStackLayout();
            mainLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColor");

            // Title bar
            var titleGrid = new Grid { Padding = new Thickness(5) };
            var titleLabel = new Label
            {
                Text = "HANDTEKENING",
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(10),
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                FontFamily = "Roboto-Bold"
            };
            titleLabel.SetDynamicResource(Label.TextColorProperty, "TitleBarTextColor");
            titleLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "TitleBarBackgroundColor");
            titleGrid.Children.Add(titleLabel);
            mainLayout.Children.Add(titleGrid);

            // Signatures
            var signatureGrid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) },
                ColumnSpacing = 10,
                Padding = new Thickness(5)
            };
            var klantColumn = CreateSignatureColumn("Handtekening klant", out HandtekeningKlant, out imgHandtekeningKlant, out btnWisKlant, btnWisKlant_Clicked);
            var monteurColumn = CreateSignatureColumn("Handtekening monteur: " + TORDAFENGlobal.MonteurNaam, out HandtekeningMonteur, out imgHandtekeningMonteur, out btnWisMonteur, btnWisMonteur_Clicked);
            Grid.SetColumn(monteurColumn, 1);
            signatureGrid.Children.Add(klantColumn);
            signatureGrid.Children.Add(monteurColumn);
            mainLayout.Children.Add(signatureGrid);

            // Buttons
            var buttonGrid = new Grid
            {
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
            btnOK = CreateButton("OK", "ok_24dp", btnOK_Clicked);
            Grid.SetColumn(btnOK, 2);
            buttonGrid.Children.Add(btnOK);
            btnCancel = CreateButton("Annuleren", "cancel_24dp", btnCancel_Clicked);
            Grid.SetColumn(btnCancel, 3);
            buttonGrid.Children.Add(btnCancel);
            mainLayout.Children.Add(buttonGrid);

            scrollView.Content = mainLayout;
            Content = scrollView;
        }
    }
}
