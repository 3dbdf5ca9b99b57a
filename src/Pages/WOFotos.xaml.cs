/*
 * Lists work-order photos from the shared table's default view, filtered by record;
 * pull-to-refresh rebinds the list.
 */
using TORDAFEN.Class;

namespace TORDAFEN.Pages;

public partial class WOFotos : ContentPage
{
    public WOFotos()
    {
        InitializeComponent();
        
        fotoset.ItemsSource = TORDAFENGlobal.tblWerkorderFotos.DefaultView;
        // For recordID 42 this gives "woID=42 OR woID=0", so rows with woID 0 also show.
        fotoset.FilterString = "woID="+TORDAFENGlobal.recordID+" OR woID=0";
    }


    #region Fotoset
    private void fotoset_PullToRefresh(object sender, EventArgs e)
    {
        fotoset.IsRefreshing = true;
        fotoset.ItemsSource = TORDAFENGlobal.tblWerkorderFotos;
        fotoset.IsRefreshing = false;
    }


    #endregion
}
