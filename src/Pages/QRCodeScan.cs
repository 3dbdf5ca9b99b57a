/*
 * A modal page that takes a photo, reads a QR code from it, writes the code's text into the
 * TextEdit it was given, and then pops itself. Scan only starts the capture; the picture comes
 * back through MediaCaptured, which decodes the bytes with SkiaSharp and ZXing and hands the UI
 * work to the dispatcher. When no code is found, an alert asks for another try and the page stays
 * open; Annuleren pops it without touching the field. Both ways out call PopModalAsync, so the
 * page has to be pushed modally.
 */
using CommunityToolkit.Maui.Views;
using DevExpress.Maui.Core;
using DevExpress.Maui.Editors;
using SkiaSharp;
using ZXing;
using ZXing.Common;

namespace TORDAFEN.Pages;

/// <summary>
/// Takes a picture, reads the QR code in it and puts its text into the field whose end icon opened
/// this page; closing with Annuleren leaves the field as it was.
/// </summary>
public class QRCodeScan : ContentPage
{
    /// <summary>
    /// Written only on a successful decode, just before the page is popped.
    /// </summary>
    private readonly TextEdit veld;
    private readonly CameraView GA_CameraView;
    private readonly DXButton btnScan;
    private readonly DXButton btnCancel;

    public QRCodeScan(TextEdit veld)
    {
        this.veld = veld;

        Title = "QRCodeScan";
        // Dynamic resources, so the colours follow the resource values when these change.
        SetDynamicResource(BackgroundColorProperty, "PageBackgroundColor");

        var titleLabel = new Label
        {
            Text = "QR-code scannen",
            Padding = new Thickness(10),
            FontSize = 16,
            FontAttributes = FontAttributes.Bold,
            FontFamily = "Roboto-Bold"
        };
        titleLabel.SetDynamicResource(Label.TextColorProperty, "TitleBarTextColor");
        titleLabel.SetDynamicResource(BackgroundColorProperty, "TitleBarBackgroundColor");

        GA_CameraView = new CameraView { WidthRequest = 600, HeightRequest = 450, HorizontalOptions = LayoutOptions.Center };
        GA_CameraView.MediaCaptured += GA_CameraView_MediaCaptured;

        btnScan = CreateButton("Scan", "qr_code_scan_24dp", 1);
        btnScan.Clicked += btnScan_Clicked;
        btnCancel = CreateButton("Annuleren", "cancel_24dp", 2);
        btnCancel.Clicked += btnCancel_Clicked;

        // The star column takes the spare width and pushes the two 200-wide buttons to the right:
        // Scan in column 1, Annuleren in column 2.
        var buttonGrid = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(new GridLength(200)), new ColumnDefinition(new GridLength(200)) },
            ColumnSpacing = 5,
            Padding = new Thickness(5),
            Children = { btnScan, btnCancel }
        };

        Content = new ScrollView { Content = new VerticalStackLayout { Children = { titleLabel, GA_CameraView, buttonGrid } } };
    }

    /// <summary>
    /// The column is set here, so the grid's children need no placement of their own; all styling
    /// comes from dynamic resources.
    /// </summary>
    private static DXButton CreateButton(string text, string icon, int column)
    {
        var button = new DXButton { Content = text, Icon = ImageSource.FromFile(icon), IconPlacement = Dock.Left };
        Grid.SetColumn(button, column);
        button.SetDynamicResource(DXViewBase.BorderThicknessProperty, "ButtonBorderThickness");
        button.SetDynamicResource(DXViewBase.BorderColorProperty, "ButtonBorderColor");
        button.SetDynamicResource(DXContentPresenterBase.TextColorProperty, "ButtonTextColor");
        button.SetDynamicResource(DXContentPresenter.IconColorProperty, "ButtonIconColor");
        button.SetDynamicResource(VisualElement.BackgroundColorProperty, "ButtonBackgroundColor");
        button.SetDynamicResource(DXButtonBase.PressedBackgroundColorProperty, "ButtonPressedBackgroundColor");
        button.SetDynamicResource(DXViewBase.CornerRadiusProperty, "ButtonCornerRadius");
        return button;
    }

    /// <summary>
    /// An async void handler: a failed capture is caught, logged and shown here instead of escaping
    /// the handler.
    /// </summary>
    private async void btnScan_Clicked(object sender, EventArgs e)
    {
        try
        {
            // The picture arrives later through MediaCaptured.
            await GA_CameraView.CaptureImage(CancellationToken.None);
        }
        catch (Exception ex)
        {
            TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Pages.QRCodeScan - btnScan_Clicked() - FOUT : " + ex.ToString());
            await DisplayAlert("WAARSCHUWING", "Er is een onverwachte fout opgetreden tijdens het maken van de foto!", "OK");
        }
    }

    private void GA_CameraView_MediaCaptured(object sender, MediaCapturedEventArgs e)
    {
        // Decoded where the event is raised (off the UI thread on a device); only the UI work is
        // dispatched.
        using var memstream = new MemoryStream();
        // The media stream is copied to a byte array because decoding reads the picture twice,
        // first for its size and then in full.
        e.Media.CopyTo(memstream);
        string tekst = DecodeQRCode(memstream.ToArray());

        // Dispatch moves the alert, the field update and the pop onto the UI thread.
        Dispatcher.Dispatch(async () =>
        {
            // Returning keeps the page open, so the user can scan again.
            if (tekst is null)
            {
                await DisplayAlert("QR-code", "Er is geen QR-code gevonden op de foto." + Environment.NewLine + Environment.NewLine + "Probeer het opnieuw.", "OK");
                return;
            }

            veld.Text = tekst;
            await Navigation.PopModalAsync();
        });
    }

    private async void btnCancel_Clicked(object sender, EventArgs e)
    {
        await Navigation.PopModalAsync();
    }

    /// <summary>
    /// Returns the text of the QR code in an encoded picture (JPEG, PNG...), or null when the
    /// picture can't be read or holds no QR code.
    /// </summary>
    public static string DecodeQRCode(byte[] image)
    {
        // Reads only the header; an unknown or broken format gives zero width or height, and then
        // null here.
        SKImageInfo info = SKBitmap.DecodeBounds(image);
        if (info.Width == 0 || info.Height == 0)
            return null;

        using SKBitmap bitmap = SKBitmap.Decode(image, info.WithColorType(SKColorType.Bgra8888).WithAlphaType(SKAlphaType.Premul));
        if (bitmap is null)
            return null;

        var source = new RGBLuminanceSource(bitmap.Bytes, bitmap.Width, bitmap.Height, RGBLuminanceSource.BitmapFormat.BGRA32);
        // AutoRotate and TryHarder make the search slower but more thorough, and only QR codes are
        // looked for.
        var reader = new BarcodeReaderGeneric
        {
            AutoRotate = true,
            Options = new DecodingOptions { TryHarder = true, PossibleFormats = new[] { BarcodeFormat.QR_CODE } }
        };
        // Null when ZXing finds no code.
        return reader.Decode(source)?.Text;
    }
}
