using CommunityToolkit.Mvvm.Messaging;
using DevExpress.Data.Filtering;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.Editors;
using DevExpress.Maui.Grid;
using TORDAFEN.Classes;
using TORDAFEN.Classes.Database;
using TORDAFEN.UserControls;
using TORDAFEN.ViewModels;
using static TORDAFEN.Classes.ImageHandler;
using static System.Reflection.Metadata.BlobBuilder;
namespace TORDAFEN.Pages;

public partial class SOOpstellingsruimte
{
	private sealed partial class fh
	{
		/// <summary>
		/// Does no setup of its own, so constructing an instance runs only the default field
		/// initialisation.
		/// </summary>
		public fh()
		{
		}
	}
}
