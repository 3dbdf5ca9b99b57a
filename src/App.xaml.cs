using TORDAFEN.Class;

namespace TORDAFEN;

/// <summary>
/// WerkorderData has no members and only a parameterless constructor.
/// </summary>
public class WerkorderData{
	public WerkorderData()
	{ 
	}
}
public partial class App : Application
{
	public App()
	{
		InitializeComponent();
		// The licence is registered after InitializeComponent and before CreateWindow builds the
		// first page.
		Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
	}

	/// <summary>
	/// Every window starts on TORDAFENMainPage, with no navigation stack around it.
	/// </summary>
	protected override Window CreateWindow(IActivationState? activationState)
	{
		return new Window(new TORDAFEN.Pages.TORDAFENMainPage());
	}
	/*
	  ====================================================================================
	  Doel			: Deze methode wordt altijd opgestart, als de app opgestart wordt met		
					  OnStart() kan je dus een eenmalige opstart doen maar dit is natuurlijk ook altijd als 
					  je het device helemaal uitzet.
	  Invoer param	: geen
	  ====================================================================================*/
	protected override void OnStart()
	{
		try
		{ 
			TORDAFENFunctionsHelpers.WriteLogMessage2File(@"TORDAFEN.App.xaml.cs #########################################################################");
			TORDAFENFunctionsHelpers.WriteLogMessage2File(@"TORDAFEN.App.xaml.cs OnStart() App. Versie : " + Microsoft.Maui.ApplicationModel.AppInfo.VersionString);
			TORDAFENFunctionsHelpers.WriteLogMessage2File(@"TORDAFEN.App.xaml.cs #########################################################################");
			// base.OnStart() sits inside the try block, so an exception from it is only logged and
			// startup goes on.
			base.OnStart();
		}
		catch (Exception ex)
		{
			TORDAFENFunctionsHelpers.WriteLogMessage2File(@"TORDAFEN.App - OnStart() - FOUT : " + ex.ToString());
		}
	}
	/*
	  ====================================================================================
	  Doel			: Deze methode wordt opgestart, als de app niet meer in beeld is maar de app
					  nog wel in de background draait. Als de app dus "gewoon" naar de background gaat
	  Invoer param	: geen
	  ====================================================================================*/
	protected override void OnSleep()
	{
		try
		{
			TORDAFENFunctionsHelpers.WriteLogMessage2File(@"+------------------------------------------------------------------------------------------------------------------------------+");
			TORDAFENFunctionsHelpers.WriteLogMessage2File(@"| TORDAFEN.App - OnSleep() - Start");
			TORDAFENFunctionsHelpers.WriteLogMessage2File(@"+------------------------------------------------------------------------------------------------------------------------------+");

			string msg = string.Empty;
			DateTime datum = TORDAFENGlobal.ProductieDatum;
			// The save uses the current production date and is tagged "OnSleep()" so its log
			// entries can be told apart from the save on resume.
			bool b = 	TORDAFENFunctionsHelpers.Save_WerkOrderDataTables(datum,true,msg,"OnSleep()");
			TORDAFENFunctionsHelpers.WriteLogMessage2File(@"+-----------------------------------------------------+");
			TORDAFENFunctionsHelpers.WriteLogMessage2File(@"| TORDAFEN.App - OnSleep() - Welterusten!");
			TORDAFENFunctionsHelpers.WriteLogMessage2File(@"+-----------------------------------------------------+");
		}
		catch (Exception ex)
		{
			TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.App - OnSleep() - FOUT : " + ex.ToString(), 9, true);
		}
		// base.OnSleep() runs outside the try block, so it is reached even when saving or logging
		// throws.
		base.OnSleep();
	}

	/*
	  ====================================================================================
	  Doel			: Deze methode wordt opgestart, als de app naar de foreground gaat.
					  Deze routine gaat kijken of we nog met dezelfde werkdag bezig zijn.
	  Invoer param	: geen
	  ====================================================================================*/
	protected override void OnResume()
	{ 
		TORDAFENFunctionsHelpers.WriteLogMessage2File(@"+-----------------------------------------------------+");
		TORDAFENFunctionsHelpers.WriteLogMessage2File(@"| TORDAFEN.App - OnResume() - Start...");
		TORDAFENFunctionsHelpers.WriteLogMessage2File(@"+-----------------------------------------------------+");
		
		// thisDay is only used in the log lines below; the new-day test itself uses
		// TORDAFENGlobal.ProductieDatum.
		DateTime thisDay = TORDAFENFunctionsHelpers.GetLastProductionDate(false);
		// The whole date is compared: a resume just after midnight counts as a new working day.
		if ((TORDAFENGlobal.ProductieDatum.Date != DateTime.Now.Date)){
			TORDAFENFunctionsHelpers.WriteLogMessage2File(@"| TORDAFEN.App - OnResume() - Resume op nieuwe werkdag. Vorige werkdag was : " + thisDay.ToString() + " Nieuwe werkdag is : " + DateTime.Now.ToString());
			
			DateTime datum = TORDAFENGlobal.ProductieDatum;
			//Als de app naar de background gaat, gaat full reset applicatie. Omdat we niet de dagmodus JA/NEE  vragen, krijgen we 
			//null terug. Daarom is deze string nodig.
			string msg = string.Empty;
			// The previous day's work orders are saved before the in-memory tables are cleared
			// below, so swapping this order would lose that day's data.
			bool b = TORDAFENFunctionsHelpers.Save_WerkOrderDataTables(datum, true, msg, "App.xaml.cs");

			//Resetten van TORDAFEN_global_vars variabelen
			TORDAFENFunctionsHelpers.WriteLogMessage2File(@"| TORDAFEN.App - OnResume() - Aantal records in tblWerkorders      : " + TORDAFENGlobal.tblWerkorders.Rows.Count.ToString());
			TORDAFENFunctionsHelpers.WriteLogMessage2File(@"| TORDAFEN.App - OnResume() - Aantal records in tblWerkorderkosten : " + TORDAFENGlobal.tblWerkorderKosten.Rows.Count.ToString());
			TORDAFENFunctionsHelpers.WriteLogMessage2File(@"| TORDAFEN.App - OnResume() - Aantal records in tblWerkorderFotos  : " + TORDAFENGlobal.tblWerkorderFotos.Rows.Count.ToString());
			// Photos and costs are cleared before the work orders, children before the parent
			// table.
			TORDAFENGlobal.tblWerkorderFotos.Clear();
			TORDAFENGlobal.tblWerkorderKosten.Clear();
			TORDAFENGlobal.tblWerkorders.Clear();
			// Dropping the reference to the data set lets the forced collection below reclaim the
			// previous day's data.
			TORDAFENGlobal.dsWO = null;

			// WaitForPendingFinalizers blocks the resume until finalizers have run, so a large
			// data set can delay the page coming back.
			GC.Collect();
			GC.WaitForPendingFinalizers();

			TORDAFENFunctionsHelpers.WriteLogMessage2File(@"+-----------------------------------------------------+");
			TORDAFENFunctionsHelpers.WriteLogMessage2File(@"| TORDAFEN.App - OnResume() - Einde...");
			TORDAFENFunctionsHelpers.WriteLogMessage2File(@"+-----------------------------------------------------+");
		}
		else{
			TORDAFENFunctionsHelpers.WriteLogMessage2File(@"| TORDAFEN.App - OnResume() - Resume op dezelfde werkdag (" + thisDay.ToString() +")");
		}
		
		TORDAFENFunctionsHelpers.WriteLogMessage2File(@"+-----------------------------------------------------+");
		TORDAFENFunctionsHelpers.WriteLogMessage2File(@"| TORDAFEN.App - OnResume() - Einde");
		TORDAFENFunctionsHelpers.WriteLogMessage2File(@"+-----------------------------------------------------+");
		base.OnResume();
	}
}
