/*
 * Drives the in-process app through TabletApp to check the customer signature page, the photo page
 * and the QR scan. Each test starts the app and opens order woID 1 from the day's list into SO_1.
 * It acts on controls inside Act and waits with Until, then checks the page stack, the shared
 * TORDAFENGlobal tables and files in the backoffice folders. Camera input comes from image files
 * written into the app data camera folder before the capture is triggered. A section that is
 * opened but not saved is closed with Cancel, so later tests can open it again.
 */
using System.Runtime.InteropServices;
using DevExpress.Maui.Core;
using DevExpress.Maui.DataGrid;
using DevExpress.Maui.Editors;
using SkiaSharp;
using TORDAFEN.Class;
using TORDAFEN.Pages;
using CommunityToolkit.Maui.Views;

namespace TORDAFEN.Tests;

public class PhotoSignatureTests
{
    /// <summary>
    /// Creates the folder if it is missing each time it is read, then returns its absolute path.
    /// </summary>
    static string CameraFolder => Directory.CreateDirectory(Path.Combine(Backoffice.AppData, "camera")).FullName;

    /// <summary>Starts the app and opens order woID 1 from the day's list.</summary>
    static async Task<SO_1> OpenOrder()
    {
        var main = await TabletApp.Start();
        await TabletApp.Act(() => TabletApp.Get<DXButton>(main, "btnWerkorderLijst").SendClicked());
        await TabletApp.Until(() => TabletApp.Top is Werkorderlijst);
        var grid = TabletApp.Get<DataGridView>(TabletApp.Top, "WOGridView");
        int row = -1;
        // Until re-runs the lambda, so row is reassigned on every try; -1 means the order is not
        // listed yet. The cast requires every woID cell to hold an int.
        await TabletApp.Until(() => (row = Enumerable.Range(0, grid.VisibleRowCount).FirstOrDefault(r => (int)grid.GetCellValue(r, "woID")! == 1, -1)) >= 0);
        await TabletApp.Act(() => grid.SendDoubleTap(row));
        await TabletApp.Until(() => TabletApp.Top is SO_1);
        return (SO_1)TabletApp.Top;
    }

    static async Task<SO_8_HandtekeningKlant> OpenSignature(SO_1 so1)
    {
        await TabletApp.Act(() => TabletApp.Get<DXButton>(so1, "btnHandtekening").SendClicked());
        // The button is expected to push the signature page synchronously inside Act, so there is
        // no Until here.
        return Assert.IsType<SO_8_HandtekeningKlant>(TabletApp.Top);
    }

    /// <summary>Annuleren, answered "Ja": the section closes (and clears its open guard for the next tests).</summary>
    static async Task Cancel(Page section)
    {
        // The answer is queued before the click so the confirmation that the cancel button raises
        // can take it.
        TabletApp.Answers.Enqueue("Ja");
        await TabletApp.Act(() => TabletApp.Get<DXButton>(section, "btnCancel").SendClicked());
        await TabletApp.Until(() => TabletApp.Top is SO_1);
    }

    static byte[] Encode(SKBitmap bitmap, SKEncodedImageFormat format)
    {
        using var image = SKImage.FromBitmap(bitmap);
        // ToArray copies the encoded bytes out of the SKData, so they stay usable after the image
        // is disposed at the end of the method.
        return image.Encode(format, 90).ToArray();
    }

    [Fact]
    public async Task Signature_is_stored_as_a_png_of_the_drawn_lines_and_ticked()
    {
        var so1 = await OpenOrder();
        var so8 = await OpenSignature(so1);
        var klant = TabletApp.Get<DrawingView>(so8, "HandtekeningKlant");
        await TabletApp.Act(() =>
        {
            // Two strokes go on the customer pad and one on the technician pad; only the customer
            // pad's line count is checked.
            klant.AddLine([new(10, 100), new(200, 20), new(400, 150)]);
            klant.AddLine([new(50, 200), new(500, 200)]);
            TabletApp.Get<DrawingView>(so8, "HandtekeningMonteur").AddLine([new(20, 20), new(300, 120)]);
        });
        Assert.Equal(2, klant.Lines.Count);
        // The pad's stroke width comes from the global setting, not from a value on the page.
        Assert.Equal(TORDAFENGlobal.LijndikteHandtekening, klant.LineWidth);

        await TabletApp.Act(() => TabletApp.Get<DXButton>(so8, "btnOK").SendClicked());
        await TabletApp.Until(() => TabletApp.Top is SO_1);

        var png = TORDAFENGlobal.SO_record.HandtekeningKlant;
        using (var bitmap = SKBitmap.Decode(png))
        {
            // The codec reads the format from the stored bytes, so this proves a PNG was stored
            // and not just some decodable image.
            Assert.Equal(SKEncodedImageFormat.Png, SKCodec.Create(new MemoryStream(png)).EncodedFormat);
            Assert.Contains(bitmap.Pixels, p => p.Red < 64);    // the strokes are drawn
        }
        Assert.NotNull(TORDAFENGlobal.SO_record.HandtekeningMonteur);
        // The x8 marker on SO_1 is the section's completion tick and becomes visible only after a
        // successful OK.
        Assert.True(TabletApp.Get<VisualElement>(so1, "x8").IsVisible);
        var row = TORDAFENGlobal.tblWerkorders.Select("woID = 1")[0];
        Assert.Equal(png, (byte[])row["HandtekeningKlant"]);
        // FormCompleteFlag holds one character per section; the character at the signature
        // position becomes 'J' on save.
        Assert.Equal('J', ((string)row["FormCompleteFlag"])[(int)TORDAFENGlobal.Enum_FormFlagPosition.Handtekening]);

        // Opened again, the stored signature is shown; OK keeps it.
        so8 = await OpenSignature(so1);
        // On reopening, the stored image replaces the drawing pad.
        Assert.True(TabletApp.Get<Image>(so8, "imgHandtekeningKlant").IsVisible);
        Assert.False(TabletApp.Get<DrawingView>(so8, "HandtekeningKlant").IsVisible);
        await Cancel(so8);
        Assert.Empty(TabletApp.Errors);
    }

    [Fact]
    public async Task OK_without_the_customers_signature_is_refused()
    {
        var so1 = await OpenOrder();
        var so8 = await OpenSignature(so1);
        await TabletApp.Act(() => TabletApp.Get<DrawingView>(so8, "HandtekeningMonteur").AddLine([new(20, 20), new(300, 120)]));

        await TabletApp.Act(() => TabletApp.Get<DXButton>(so8, "btnOK").SendClicked());

        // The refusal shows up three ways: an alert, the page stays on top, and no signature is
        // stored and no tick shown.
        Assert.Contains(TabletApp.Alerts, a => a.Contains("handtekening van de klant is verplicht"));
        Assert.Same(so8, TabletApp.Top);
        Assert.Null(TORDAFENGlobal.SO_record.HandtekeningKlant);
        Assert.False(TabletApp.Get<VisualElement>(so1, "x8").IsVisible);
        await Cancel(so8);
    }

    [Fact]
    public async Task Photo_is_saved_for_the_order_counted_and_uploaded()
    {
        var so1 = await OpenOrder();
        using var picture = new SKBitmap(64, 48);
        picture.Erase(SKColors.CornflowerBlue);
        // A plain 64x48 picture. Because the saved row must equal these exact bytes, the test
        // requires the photo file to be stored unchanged.
        var jpeg = Encode(picture, SKEncodedImageFormat.Jpeg);
        File.WriteAllBytes(Path.Combine(CameraFolder, "IMG_0001.jpg"), jpeg);

        await TabletApp.Act(() => TabletApp.Get<DXButton>(so1, "btnFoto").SendClicked());
        var foto = Assert.IsType<MaakFoto>(TabletApp.Top);
        var camera = TabletApp.Get<CameraView>(foto, "GA_CameraView");
        // Three zoom-plus taps must end at zoom factor 1.3, compared to three decimal places.
        await TabletApp.Act(() => { for (int i = 0; i < 3; i++) TabletApp.Get<DXButton>(foto, "btnZoomPlus").SendClicked(); });
        Assert.Equal(1.3f, camera.ZoomFactor, 3);
        await TabletApp.Act(() => TabletApp.Get<DXButton>(foto, "btnMaakFoto").SendClicked());
        // After a capture the preview image is shown and the live camera is hidden.
        await TabletApp.Until(() => TabletApp.Get<Image>(foto, "fotoimage").IsVisible && !camera.IsVisible);

        await TabletApp.Act(() => TabletApp.Get<DXButton>(foto, "btnSavePhoto").SendClicked());
        var rows = TORDAFENGlobal.tblWerkorderFotos.Select("woID = 1");
        Assert.Single(rows);
        Assert.Equal(jpeg, (byte[])rows[0]["woFotoImage"]);
        // The description is a file name of the form foto_, 8 digits, underscore, 6 digits, .jpg.
        Assert.Matches(@"^foto_\d{8}_\d{6}\.jpg$", (string)rows[0]["woFotoOmschrijving"]);
        // Saving returns the page to the live camera for the next picture.
        Assert.True(camera.IsVisible);

        await TabletApp.Act(() => TabletApp.Get<DXButton>(foto, "btnClose").SendClicked());
        Assert.Same(so1, TabletApp.Top);
        var gemaakt = TabletApp.Get<DXButton>(so1, "btnGemaakteFotos");
        // The photo count appears in SO_1's button label once the photo page is closed.
        Assert.Equal("Gemaakte foto's (1)", gemaakt.Content);

        await TabletApp.Act(() => gemaakt.SendClicked());
        var lijst = TabletApp.Get<DataGridView>(Assert.IsType<WOFotos>(TabletApp.Top), "fotoset");
        Assert.Equal(1, lijst.VisibleRowCount);
        // A pull-to-refresh reloads the same single row and must end with the refresh indicator
        // off.
        await TabletApp.Act(() => lijst.SendPullToRefresh());
        Assert.Equal(1, lijst.VisibleRowCount);
        Assert.False(lijst.IsRefreshing);
        // If the page does not handle the back press (returns false), the modal is popped
        // directly.
        await TabletApp.Act(() => { if (!TabletApp.Top.SendBackButtonPressed()) TabletApp.Top.Navigation.PopModalAsync(); });
        Assert.Same(so1, TabletApp.Top);

        // SO_1's OK saves the day and sends the photos with it.
        await TabletApp.Act(() => TabletApp.Get<DXButton>(so1, "btnKlantgegevens_1").SendClicked());
        await TabletApp.Act(() => TabletApp.Get<DXButton>(TabletApp.Top, "btnOK").SendClicked());
        await TabletApp.Until(() => TabletApp.Top is SO_1 && TabletApp.Get<VisualElement>(so1, "x1").IsVisible);
        var upload = Path.Combine(Backoffice.Sftp, "Upload", $"MC01_{Backoffice.Today}_WO_Fotos.xml");
        // Both the uploaded copy and the local copy are deleted, so the checks below can only pass
        // on files written by this OK.
        File.Delete(upload);
        File.Delete(Path.Combine(Backoffice.AppData, Path.GetFileName(upload)));
        // "Nee" answers the question that SO_1's OK asks before it returns to the work-order list.
        TabletApp.Answers.Enqueue("Nee");
        await TabletApp.Act(() => TabletApp.Get<DXButton>(so1, "btnOK").SendClicked());
        await TabletApp.Until(() => File.Exists(upload) && TabletApp.Top is Werkorderlijst);
        Assert.True(File.Exists(Path.Combine(Backoffice.AppData, Path.GetFileName(upload))));
        // The photo travels inside the upload XML as Base64 of the exact JPEG bytes.
        Assert.Contains(Convert.ToBase64String(jpeg), File.ReadAllText(upload));
        Assert.Empty(TabletApp.Errors);
    }

    [Fact]
    public async Task QR_text_lands_in_the_field_whose_icon_was_tapped()
    {
        var so1 = await OpenOrder();
        // ZXing renders "PIN-4711-AB" as a 300x300 QR code with a margin of 2 into a raw 32-bit
        // pixel buffer.
        var qr = new ZXing.BarcodeWriterPixelData
        {
            Format = ZXing.BarcodeFormat.QR_CODE,
            Options = new ZXing.Common.EncodingOptions { Width = 300, Height = 300, Margin = 2 }
        }.Write("PIN-4711-AB");
        using (var bitmap = new SKBitmap(new SKImageInfo(qr.Width, qr.Height, SKColorType.Bgra8888, SKAlphaType.Premul)))
        {
            // The bytes are copied straight into the bitmap's pixel memory, which has the same
            // 32-bit BGRA layout.
            Marshal.Copy(qr.Pixels, 0, bitmap.GetPixels(), qr.Pixels.Length);
            File.WriteAllBytes(Path.Combine(CameraFolder, "qr.png"), Encode(bitmap, SKEncodedImageFormat.Png));
        }

        await TabletApp.Act(() => TabletApp.Get<DXButton>(so1, "btnToestelgegevens_2").SendClicked());
        var so2 = Assert.IsType<SOToestelgegevens>(TabletApp.Top);
        var pin = TabletApp.Get<TextEdit>(so2, "pincodeqrsticker");
        var toestelnummer = TabletApp.Get<TextEdit>(so2, "toestelnummerqrsticker");
        string before = toestelnummer.Text;
        // Tapping the end icon of the pin field opens the scanner, and that field is the one that
        // receives the text.
        await TabletApp.Act(() => pin.RaiseEndIconClicked());
        var scan = Assert.IsType<QRCodeScan>(TabletApp.Top);

        await TabletApp.Act(() => TabletApp.Get<DXButton>(scan, "btnScan").SendClicked());
        // The scan pops back to the same SOToestelgegevens instance, so the editors captured
        // before are the ones checked.
        await TabletApp.Until(() => TabletApp.Top == so2);
        Assert.Equal("PIN-4711-AB", pin.Text);
        // The other QR field keeps the value it had before the scan.
        Assert.Equal(before, toestelnummer.Text);
        await Cancel(so2);
        Assert.Empty(TabletApp.Errors);
    }
}
