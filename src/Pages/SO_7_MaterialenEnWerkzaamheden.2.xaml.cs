using CommunityToolkit.Maui.Core;
using DevExpress.Maui.CollectionView;
using DevExpress.Maui.Core;
using TORDAFEN.Model;
using TORDAFEN.Services;
using TORDAFEN.ViewModels;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace TORDAFEN.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SOMaterialenEnWerkzaamheden : ContentPage
{
    private SchedulerOrderViewModel _viewModel;
    private async void FromDateEditor_ValueChanged(object? sender, DevExpress.Maui.Editors.ValueChangedEventArgs e)
    {
        await DatumVanEnTm_changed(sender, e);
    }
    private async void ToDateEditor_ValueChanged(object? sender, DevExpress.Maui.Editors.ValueChangedEventArgs e)
    {
        await DatumVanEnTm_changed(sender, e);
    }

    private async Task DatumVanEnTm_changed(object? sender, DevExpress.Maui.Editors.ValueChangedEventArgs e)
    {
        // De actie pas uitvoeren als de waarde is gewijzigd
        if (FromDateEditor.Date != null && ToDateEditor.Date != null)
        {
            try
            {
                await GetSalesOrdersFromDatabase();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Fout", "Fout bij verversen van orderregels uit database. " + ex.Message, "OK");
            }
        }
    }
    private DateTime _menuOperationStartTime;
    private const int MenuOperationDelayMs = 200; // 200ms delay for menu operations
    private void OnSOMateriaalEnWerkenHeideSwiped(object sender, EventArgs e)
    {
        // Roep de SwipeToClose methode aan op de gesloten sidebar
        SwipeHelper.SwipeToClose(this);
    }
    public SOMaterialenEnWerkzaamheden()
	{
		InitializeComponent();

		// Initialiseer de ViewModel
		_viewModel = new SchedulerOrderViewModel();

        // Stel de BindingContext in
        this.BindingContext = _viewModel;

		// Initialize the ProductHoofdpaginaViewModel. Wordt gebruikt in xaml fotoCollectionView3
		ProductenHoofdPaginaViewModel viewModel = new();
		// A separate context stops this view from inheriting the page's SchedulerOrderViewModel.
		fotoCollectionView3.BindingContext = viewModel;

		// laad diverse data uit database naar de grids
		LoadDataFromSQLServer();

		//Initialiseer FlyoutPage menu
		InitMenu();
	}
	
    private void LoadDataFromSQLServer()
    {
        // Optioneel: Standaard datumgrenzen instellen
        FromDateEditor.Date = DateTime.Now;
        ToDateEditor.Date = DateTime.Now;
        // Haal sales order artikelen op
        _ = GetSalesOrdersFromDatabase();
    }

    // Maak de event handler method async
    private async void DXButton_Click(object sender, EventArgs e)
    {
        try
        {
            // Roep pasde benodigde methode aan met de await
            await GetSalesOrdersFromDatabase();
        }
        catch (Exception ex)
        {
            await DisplayAlert("Fout", "Fout bij verversen van orderregels uit database. " + ex.Message, "OK");
        }
        // Reset de status van de knop na het uitvoeren
        ((DXButton)sender).IsEnabled = true;
    }
    public async Task GetSalesOrdersFromDatabase()
    {
        // Roep de ViewModel methode aan
        await _viewModel.GetSchedulerOrdersFromDatabase(FromDateEditor.Date, ToDateEditor.Date);
        // Bovenstaande methode is in SchedulerOrderViewModel
    }
    private void InitMenu()
    {
        bool isPad = DeviceInfo.Idiom == DeviceIdiom.Tablet;

        var menu = new Menu.MainMenu();
        ((ContentView)this.FlyoutView).Content = menu.BuildFlyoutMenu();

        this.MenuHamburgerButton.Clicked += async (s, e) =>
        {
            // Clicks within 200 ms of the last accepted open or close are ignored; for example, a
            // click 150 ms after one is dropped, and one at 250 ms goes through.
            if ((DateTime.Now - this._menuOperationStartTime).TotalMilliseconds > SOMaterialenEnWerkzaamheden.MenuOperationDelayMs)
            {

                // Only phones toggle the flyout from this button; on tablets the click does
                // nothing.
                if (!isPad)
                {
                    // Controleer de huidige staat
                    bool isAnimating = this.IsAnimating;

                    // Skipping while the flyout animates keeps an open and a close from
                    // overlapping.
                    if (isAnimating == false)
                    {
                        // Stel de vertragingsstart in op de huidige tijd
                        this._menuOperationStartTime = DateTime.Now;

                        if (this.IsPresented == false)
                        {
                            // This isn't awaited, so the button rotation runs alongside the flyout
                            // animation.
                            this.PresentAndAnimateAsync();
                            // Voeg de rotatie-animatie toe
                            _ = (s as Button)?.RotateTo(-90, 500, Easing.CubicOut);

                        }
                        else
                        {
                            this.CollapseAsync();
                            // Draai de knop terug
                            _ = (s as Button)?.RotateTo(90, 500, Easing.CubicOut);
                        }
                    }
                }
            }

        };
        RowsCounterTitle2.TextColor = Color.FromArgb("#2b4c59");
        RowsCounterCount2.TextColor = Color.FromArgb("#2b4c59");

    }

    // Kopsjabloon met prijslijst-icoon voor de kolom artikelomschrijving
    private static DataTemplate CreateArtikelomschrijvingHeaderTemplate()
    {
        return new DataTemplate(() =>
        {
            var header = new StackLayout { Orientation = StackOrientation.Horizontal };
            header.Children.Add(new Image
            {
                Source = ImageSource.FromFile("euro_price_list_icon_24dp.png"),
                VerticalOptions = LayoutOptions.Center
            });
            header.Children.Add(new Label
            {
                Text = " Artikelomschrijving",
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Colors.Black
            });
            return header;
        });
    }

    private void ListView_Scrolled(object sender, ItemsViewScrolledEventArgs e)
    {
        ProductenHoofdPaginaViewModel miv = new();
        // Every scroll event binds a new instance, dropping state held by the previous one.
        fotoCollectionView3.BindingContext = miv;
    }
}
