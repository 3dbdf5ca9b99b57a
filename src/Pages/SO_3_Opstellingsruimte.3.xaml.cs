namespace TORDAFEN.Pages;

using DevExpress.Maui.CollectionView;
using DevExpress.Maui.DataGrid;
using Microsoft.Maui.Layouts;

#pragma warning disable MVVMTK0045 // dit kan bij WinRT geen probleem zijn omdat WinRT geen XAML compiler heeft.


public partial class SOOpstellingsruimte : ContentPage
{
    static SOOpstellingsruimte _instance;
    public SOOpstellingsruimte()
	{        
        InitializeComponent();        

        // In design mode the page only builds its layout and is never stored as the shared
        // instance.
        if (Globals.Design)
            return;

        // Each construction overwrites the shared instance, so the newest page wins.
        _instance = this;      
    }
}
