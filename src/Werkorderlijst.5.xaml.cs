namespace TORDAFEN;
using System.Timers;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DevExpress.Maui.DataGrid;
using Microsoft.Maui.Graphics;
using System;
using Syncfusion.Maui.Core.Carousel;

public partial class Werkorderlijst : ContentPage
{
    public Werkorderlijst()
    {
        InitializeComponent();

		// Columns[2] is the third column as declared in the XAML, so reordering the columns
		// changes which field sorts the orders, newest or highest first. With fewer than three
		// columns this throws.
		dataGrid2.SortBy(dataGrid2.Columns[2], ColumnSortOrder.Descending);
		carousel.CurrentIndex = 1;
		carousel.SetDynamicResource(CarouselViewControl.BackgroundColorProperty,"TORDAFENSecondaryColor");

		// The field initializer below runs before this constructor body, so the template already
		// exists when this check runs.
		if (Calendar2ItemTemplate != null)
		{
			Calendar2.ItemTemplate = Calendar2ItemTemplate;
		}
	}


	// Float menu //////////////////////////////////////////////////////////////
	private void SwichOrderNo(object sender, EventArgs e)
	{
		ExpandOrderItems();
	}


	/// <summary>
	/// Toggles a single "Alle" count summary: if any group summary is present, the first one is
	/// removed, otherwise one is added. Summaries declared elsewhere would be removed by the first
	/// press instead.
	/// </summary>
	public void ExpandOrderItems()
	{
		if (dataGrid2.GroupSummaryItems.Count > 0)
		{
			dataGrid2.GroupSummaryItems.RemoveAt(0);
		}
		else
		{
			dataGrid2.GroupSummaryItems.Add(new GridSummaryItem
			{
				FieldName = "Alle",
				SummaryType = GridSummaryItemType.Count,
			});
		}
	}

	private async void VisitReport(object sender, EventArgs e)
	{
		// The "///" prefix makes this an absolute route, which replaces the current navigation
		// stack rather than pushing onto it.
		await Shell.Current.GoToAsync("///Werkbonnen");
	}


	private async void ImportWbs(object sender, EventArgs e)
	{
		// As an async void handler, any exception thrown by the import goes unobserved by the
		// caller and is raised on the UI context.
		await App.ViewModel.ImportFromServerPartition(1);
	}

	private async void ImportWos(object sender, EventArgs e)
	{
		await App.ViewModel.ImportFromServerPartition(2);
	}

	private async void ImportRaps(object sender, EventArgs e)
	{
		if (await App.ViewModel.GetClsRapsLinkRichUsingApi())
		{

		}
	}



	private void OnCurrentWoHeaderChanged(object sender, ItemSelectionChangedEventArgs e)
	{
		// Only a selection made by the user switches the carousel and refilters the schedules,
		// relationships and transactions. Programmatic selection changes skip all of that but
		// still recenter the map below.
		if (e.Reason == ItemSelectionChangeReason.UserSelection)
		{
			carousel.CurrentIndex = 0;
			// The filters read CurrentWoHeader after this call, so they act on whatever order it
			// leaves as current.
			App.ViewModel.TbClsWrkOrderSelectionChanged(sender, e);

			// CurrentWoHeader and its RltdProcessPlantRsrceDetail must both be set here. The !
			// only silences the compiler, and a null still throws.
			App.ViewModel.FilterClsRsdRsrceSchedules(App.ViewModel.CurrentWoHeader.RltdProcessPlantRsrceDetail!.RsrceLnkOid);
			App.ViewModel.FilterClsRrRltshpsRel(App.ViewModel.CurrentWoHeader.OwneProcessPlants);
			App.ViewModel.FilterClsActualTransactionWo(App.ViewModel.CurrentWoHeader.Oid);
			// This is queued rather than run inline, so the tab switch happens after this handler
			// has returned.
			MainThread.BeginInvokeOnMainThread(() => { tbFunction.NavigationPageIndex = (int)Def.Const.FunctionTabIndex.WO; });
		}

		// The null check is needed because this line also runs for non-user selection changes.
		if (App.ViewModel.CurrentWoHeader != null)
			Map2.CenterLocation = new Location() { Latitude = (double)App.ViewModel.CurrentWoHeader.SrvcAtLatitude, Longitude = (double)App.ViewModel.CurrentWoHeader.SrvcAtLongitude };
	}



	/// <summary>
	/// Any change of the current row, whatever its cause, sends the function tabs back to the work
	/// order page.
	/// </summary>
	private void OnCurrentWoHeaderCurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
	{
		MainThread.BeginInvokeOnMainThread(() => { tbFunction.NavigationPageIndex = (int)Def.Const.FunctionTabIndex.WO; });
	}

	/// <summary>
	/// The pager and the carousel share page indexes, so page N must correspond to carousel item N.
	/// </summary>
	private void PagerElement_PageIndexChanging(object? sender, PageIndexChangingEventArgs args)
	{
		carousel.CurrentIndex = args.NewPageIndex;
	}

	private void PagerElement_PageIndexChanged(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// The tab index is stored before the switch, so the switch reads the new page and not the
	/// previous one.
	/// </summary>
	private void VisitPage(object sender, PageIndexChangingEventArgs args)
	{
		tbFunction.NavigationPageIndex = args.NewPageIndex;
		switch (tbFunction.NavigationPageIndex)
		{
			case (int)Def.Const.FunctionTabIndex.DISTANCE:
				break;
			case (int)Def.Const.FunctionTabIndex.NOTE:
				break;
			case (int)Def.Const.FunctionTabIndex.PICCES:
				break;
			case (int)Def.Const.FunctionTabIndex.DRAWING:
				break;
			case (int)Def.Const.FunctionTabIndex.TIME:
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Each of the six calendars gets its own resource and its own appointment collection. The
	/// times are relative to DateTime.Today, which is taken when this runs. For example,
	/// 9:00–10:30, 10:00–11:20 and 11:00–12:10 overlap by 30 and 20 minutes.
	/// </summary>
	private void setupCalendar()
	{
		Resource rsrc1 = new Resource() { Id = 1, BackgroundColor = Colors.AliceBlue, TextColor = Colors.Red, Text = res_strings.Workplace1 };
		Resource rsrc2 = new Resource() { Id = 2, BackgroundColor = Colors.DarkGoldenrod, TextColor = Colors.Red, Text = res_strings.Workplace2 };
		Resource rsrc3 = new Resource() { Id = 3, BackgroundColor = Colors.LightCoral, TextColor = Colors.Blue, Text = res_strings.Workplace3 };
		Resource rsrc4 = new Resource() { Id = 4, BackgroundColor = Colors.IndianRed, TextColor = Colors.Navy, Text = res_strings.Workplace4 };
		Resource rsrc5 = new Resource() { Id = 5, BackgroundColor = Colors.LightSalmon, TextColor = Colors.DarkGreen, Text = res_strings.Workplace5 };
		Resource rsrc6 = new Resource() { Id = 6, BackgroundColor = Colors.Aqua, TextColor = Colors.Fuchsia, Text = res_strings.Workplace6 };


		ObservableCollection<Appointment> appointments1 = new ObservableCollection<Appointment> {
			new Appointment
			   {
				   Id = 1,
				   Start = DateTime.Today.AddHours(9),
				   End = DateTime.Today.AddHours(10).AddMinutes(30),
				   Text = "My appointment",
				   ResourceIds = new List<int>() { 1 },
			   },
			new Appointment
			   {
				   Id = 2,
				   Start = DateTime.Today.AddHours(10),
				   End = DateTime.Today.AddHours(11).AddMinutes(20),
				   Text = "Your appointment",
				   ResourceIds = new List<int>() { 2 },
			   },
			new Appointment
			   {
				   Id = 3,
				   Start = DateTime.Today.AddHours(11),
				   End = DateTime.Today.AddHours(12).AddMinutes(10),
				   Text = "Her appointment",
				   ResourceIds = new List<int>() { 3 },
			   }
		};
		ObservableCollection<Appointment> appointments2 = new ObservableCollection<Appointment> {
			new Appointment
			   {
				   Id = 1,
				   Start = DateTime.Today.AddHours(9),
				   End = DateTime.Today.AddHours(10).AddMinutes(30),
				   Text = "My appointment",
				   ResourceIds = new List<int>() { 1 },
			   },
			new Appointment
			   {
				   Id = 2,
				   Start = DateTime.Today.AddHours(10),
				   End = DateTime.Today.AddHours(11).AddMinutes(20),
				   Text = "Your appointment",
				   ResourceIds = new List<int>() { 2 },
			   },
			new Appointment
			   {
				   Id = 3,
				   Start = DateTime.Today.AddHours(11),
				   End = DateTime.Today.AddHours(12).AddMinutes(10),
				   Text = "Her appointment",
				   ResourceIds = new List<int>() { 3 },
			   }
		};
		ObservableCollection<Appointment> appointments3 = new ObservableCollection<Appointment> {
			new Appointment
			   {
				   Id = 1,
				   Start = DateTime.Today.AddHours(9),
				   End = DateTime.Today.AddHours(10).AddMinutes(30),
				   Text = "My appointment",
				   ResourceIds = new List<int>() { 1 },
			   },
			new Appointment
			   {
				   Id = 2,
				   Start = DateTime.Today.AddHours(10),
				   End = DateTime.Today.AddHours(11).AddMinutes(20),
				   Text = "Your appointment",
				   ResourceIds = new List<int>() { 2 },
			   },
			new Appointment
			   {
				   Id = 3,
				   Start = DateTime.Today.AddHours(11),
				   End = DateTime.Today.AddHours(12).AddMinutes(10),
				   Text = "Her appointment",
				   ResourceIds = new List<int>() { 3 },
			   }
		};
		ObservableCollection<Appointment> appointments4 = new ObservableCollection<Appointment> {
			new Appointment
			   {
				   Id = 1,
				   Start = DateTime.Today.AddHours(9),
				   End = DateTime.Today.AddHours(10).AddMinutes(30),
				   Text = "My appointment",
				   ResourceIds = new List<int>() { 1 },
			   },
			new Appointment
			   {
				   Id = 2,
				   Start = DateTime.Today.AddHours(10),
				   End = DateTime.Today.AddHours(11).AddMinutes(20),
				   Text = "Your appointment",
				   ResourceIds = new List<int>() { 2 },
			   },
			new Appointment
			   {
				   Id = 3,
				   Start = DateTime.Today.AddHours(11),
				   End = DateTime.Today.AddHours(12).AddMinutes(10),
				   Text = "Her appointment",
				   ResourceIds = new List<int>() { 3 },
			   }
		};
		ObservableCollection<Appointment> appointments5 = new ObservableCollection<Appointment> {
			new Appointment
			   {
				   Id = 1,
				   Start = DateTime.Today.AddHours(9),
				   End = DateTime.Today.AddHours(10).AddMinutes(30),
				   Text = "My appointment",
				   ResourceIds = new List<int>() { 1 },
			   },
			new Appointment
			   {
				   Id = 2,
				   Start = DateTime.Today.AddHours(10),
				   End = DateTime.Today.AddHours(11).AddMinutes(20),
				   Text = "Your appointment",
				   ResourceIds = new List<int>() { 2 },
			   },
			new Appointment
			   {
				   Id = 3,
				   Start = DateTime.Today.AddHours(11),
				   End = DateTime.Today.AddHours(12).AddMinutes(10),
				   Text = "Her appointment",
				   ResourceIds = new List<int>() { 3 },
			   }
		};
		ObservableCollection<Appointment> appointments6 = new ObservableCollection<Appointment> {
			new Appointment
			   {
				   Id = 1,
				   Start = DateTime.Today.AddHours(9),
				   End = DateTime.Today.AddHours(10).AddMinutes(30),
				   Text = "My appointment",
				   ResourceIds = new List<int>() { 1 },
			   },
			new Appointment
			   {
				   Id = 2,
				   Start = DateTime.Today.AddHours(10),
				   End = DateTime.Today.AddHours(11).AddMinutes(20),
				   Text = "Your appointment",
				   ResourceIds = new List<int>() { 2 },
			   },
			new Appointment
			   {
				   Id = 3,
				   Start = DateTime.Today.AddHours(11),
				   End = DateTime.Today.AddHours(12).AddMinutes(10),
				   Text = "Her appointment",
				   ResourceIds = new List<int>() { 3 },
			   }
		};

		Calendar calendar1 = new Calendar()
		{
			Title = "WOX",
			Appointments = appointments1,
			Resources = new ObservableCollection<Resource> { rsrc1 }
		};
		Calendar calendar2 = new Calendar()
		{
			Title = "COD-",
			Appointments = appointments2,
			Resources = new ObservableCollection<Resource> { rsrc2 }
		};
		Calendar calendar3 = new Calendar()
		{
			Title = "HHI",
			Appointments = appointments3,
			Resources = new ObservableCollection<Resource> { rsrc3 }
		};
		Calendar calendar4 = new Calendar()
		{
			Title = "HHE",
			Appointments = appointments4,
			Resources = new ObservableCollection<Resource> { rsrc4 }
		};
		Calendar calendar5 = new Calendar()
		{
			Title = "HHE",
			Appointments = appointments5,
			Resources = new ObservableCollection<Resource> { rsrc5 }
		};
		Calendar calendar6 = new Calendar()
		{
			Title = "HHE",
			Appointments = appointments6,
			Resources = new ObservableCollection<Resource> { rsrc6 }
		};


		// This replaces the whole collection, so any calendars set earlier are dropped.
		Calendar2.Calendars = new ObservableCollection<Calendar>
		{
			calendar1,
			calendar2,
			calendar3,
			calendar4,
			calendar5,
			calendar6
		};
	}


	/// <summary>
	/// The factory runs once per item, so every item gets its own layout. The label text is fixed
	/// and is not bound to item data.
	/// </summary>
	readonly DataTemplate? Calendar2ItemTemplate = new DataTemplate(() =>
	{
		// Create the main StackLayout to hold the image and text
		var stackLayout = new StackLayout
		{
			Orientation = StackOrientation.Horizontal
		};

		var image = new Image
		{
			Source = ImageSource.FromFile("city.png"), // Path to your image
			VerticalOptions = LayoutOptions.Center
		};

		var label = new Label
		{
			Text = " Postcode/Woonplaats",
			FontAttributes = FontAttributes.Bold,
			VerticalOptions = LayoutOptions.Center,
			TextColor = Colors.Black
		};

		// Add the image and label to the StackLayout
		stackLayout.Children.Add(image);
		stackLayout.Children.Add(label);

		// Return the StackLayout as the data template
		return stackLayout;
	});

}
