/*
 * Runs a modal camera page that shows a live preview, lets the user zoom by pinching or with step
 * buttons, takes a picture and stores it as a photo record. Taking a picture only starts a
 * capture. The MediaCaptured handler later copies the result into the shared
 * TORDAFENGlobal.imageBytes buffer and shows it in place of the live view. Saving writes that
 * buffer into TORDAFENGlobal.tblWerkorderFotos at TORDAFENGlobal.recordID, empties it and switches
 * back to the live view. The pinch and button handlers share one tracked zoom value, and the page
 * announces its opening and closing through messages and a global flag.
 */
using System;
using Microsoft.Maui.Dispatching;
using TORDAFEN.Class;
using TORDAFEN.Messages;
using CommunityToolkit.Mvvm.Messaging;
using Plugin.Maui.Audio;

using CommunityToolkit.Maui.Core;


using System.IO;

namespace TORDAFEN.Pages;

public partial class MaakFoto : ContentPage
{
    private ICameraProvider GA_cameraProvider;
    private bool blnPictureTaken = false;
    /// <summary>
    /// The page keeps its own zoom factor because pinch scales arrive as relative changes; the
    /// pinch and minus handlers never let it drop below 1.
    /// </summary>
    private float zoomActual = 1;
    private float zoomMax = 1;
    private int woID = 0;


    public MaakFoto(int woID)
    {
        InitializeComponent();

        TORDAFENFunctionsHelpers.WriteLogMessage2File("========[ Start laden Page: MaakFoto ]=======");

        // This stays true until OnDisappearing sets it back to false.
        TORDAFENGlobal.MaakFotoPageLoaded = true;

        var pinchGesture = new PinchGestureRecognizer();

        // The handler wired here is PinchGesture, the one with the capital P.
        pinchGesture.PinchUpdated += PinchGesture;

        this.GA_CameraView.GestureRecognizers.Add(pinchGesture);

        // Send a message that the photo page is loaded
        WeakReferenceMessenger.Default.Send(new WODetailPageLoadedMessage("MaakFoto"));

    }

    protected override void OnDisappearing()
    {
        WeakReferenceMessenger.Default.Send(new WODetailPageClosedMessage("MaakFoto"));
        TORDAFENGlobal.MaakFotoPageLoaded = false;
        base.OnDisappearing();
    }

    // Play application sound
    public async void PlaySound(string SoundName)
    {
        // The sound is read from the app package, so SoundName must be a packaged file name, such
        // as the shutter click used below.
        var sound = await Microsoft.Maui.Storage.FileSystem.OpenAppPackageFileAsync(SoundName);
        var player = AudioManager.Current.CreatePlayer(sound);

        player.Play();
    }

    private void PinchGesture(object? sender, PinchGestureUpdatedEventArgs e)
    {
        if (this.GA_CameraView == null || this.GA_CameraView.SelectedCamera == null)
        {
            return;
        }

        if (e.Status == GestureStatus.Running)
        {
            this.zoomMax = this.GA_CameraView.SelectedCamera.MaximumZoomFactor;
            // Each running update multiplies the tracked zoom, so scales of 1.2 then 1.1 starting
            // from 1.0 give 1.32, which is then clamped between 1 and the camera's maximum.
            this.zoomActual *= (float)e.Scale;
            this.zoomActual = Math.Clamp(this.zoomActual, 1, this.zoomMax);
            this.GA_CameraView.ZoomFactor = this.zoomActual;
        }
        else if (e.Status == GestureStatus.Completed)
        {
            // When the gesture ends, the tracked value is taken again from the view.
            this.zoomActual = this.GA_CameraView.ZoomFactor;
        }
    }


    private void pinchGesture(object? sender, PinchGestureUpdatedEventArgs e)
    {

    }


    private async void btnOK_Clicked(object sender, EventArgs e)
    {
        // The page is shown modally, so closing pops the modal stack, which triggers
        // OnDisappearing.
        await Navigation.PopModalAsync();
    }


    private async void btnCancel_Clicked(object sender, EventArgs e)
    {
        // Sluit de popup pagina
        await Navigation.PopModalAsync();
    }

    private void btnClear_Clicked(object sender, EventArgs e)
    {

        // This returns to the live preview and hides saving; the captured bytes in
        // TORDAFENGlobal.imageBytes stay in place until the next capture or save.
        this.GA_CameraView.IsVisible = true;
        this.fotoimage.IsVisible = false;

        this.btnClear.IsEnabled = false;
        this.btnSavePhoto.IsEnabled = false;
        this.btnSavePhoto.IsVisible = false; 
        this.btnMaakFoto.IsVisible = true;
    }


    private async void btnMaakFoto_Clicked(object sender, EventArgs e)
    {
        try
        {
            // The picture arrives later through MediaCaptured, which enables saving; this call
            // only starts the capture.
            await this.GA_CameraView.CaptureImage(CancellationToken.None);

            // PlaySound is async void, so this handler continues without waiting for the sound.
            PlaySound("camera_shutter_click.wav");

            // From here the user can discard the picture or save it, instead of taking another.
            this.btnClear.IsEnabled = true;
            this.btnMaakFoto.IsVisible = false;
            this.btnSavePhoto.IsVisible = true;

        }
        catch (Exception ex)
        {
            TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Pages.MaakFoto - btnMaakFoto_Clicked() - FOUT : " + ex.ToString());
            await DisplayAlert("WAARSCHUWING", "Er is een onverwachte fout opgetreden tijdens het maken van de foto!", "OK");
        }
    }


    /// <summary>
    /// Updates the page on the dispatcher, whichever thread raises the event, because the view,
    /// image and buttons must be touched there.
    /// </summary>
    private void GA_CameraView_MediaCaptured(object sender, CommunityToolkit.Maui.Views.MediaCapturedEventArgs e)
    {
        Dispatcher.DispatchAsync(async () =>
        {
            try
            {
                fotoimage.IsVisible = true;
                GA_CameraView.IsVisible = false;

                blnPictureTaken = true;

                using var memstream = new System.IO.MemoryStream();

                // The captured media is copied in full before its bytes become the shared buffer
                // that btnSavePhoto_Clicked writes out.
                await e.Media.CopyToAsync(memstream);

                TORDAFENGlobal.imageBytes = memstream.ToArray();                     
                // Saving is possible once the picture is there.
                this.btnSavePhoto.IsEnabled = true;

                memstream.Position = 0;

                // The factory hands the image a new MemoryStream, starting at position zero, each
                // time the image asks for one.
                fotoimage.Source = ImageSource.FromStream(() => new MemoryStream(memstream.ToArray()));
            }
            catch (Exception ex)
            {
                TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Pages.MaakFoto - GA_CameraView_MediaCaptured() - FOUT : " + ex.ToString(), 9, true);
            }
        });
    }

    private async void btnWisselCamera_Clicked(object sender, EventArgs e)
    {
        // Switching cameras only resets the tracked zoom to 1.
        this.zoomActual = 1;
 
    }

    private async void btnSavePhoto_Clicked(object sender, EventArgs e)
    {
        try
        {
            // The buffer is written into the "woFotoImage" column of the photo table row at the
            // shared record id.
            TORDAFENFunctionsHelpers.Save_ByteArrayToDatatable(TORDAFENGlobal.tblWerkorderFotos, TORDAFENGlobal.recordID, "woFotoImage", TORDAFENGlobal.imageBytes);

            // The buffer is emptied only after a successful write, so a failed write leaves the
            // bytes in place.
            TORDAFENGlobal.imageBytes = Array.Empty<byte>();
        }
        catch (Exception ex)
        {
            TORDAFENFunctionsHelpers.WriteLogMessage2File("TORDAFEN.Pages.MaakFoto - btnSavePhoto_Clicked() - FOUT : " + ex.ToString(), 9, true);
            await DisplayAlert("WAARSCHUWING", "Er is een onverwachte fout opgetreden tijdens het opslaan van de foto!", "OK");
        }
        finally
        {
            // This runs after success and failure alike, so the page always returns to the live
            // camera, ready for the next picture.
            this.GA_CameraView.IsVisible = true;
            this.fotoimage.IsVisible = false;
            this.btnSavePhoto.IsVisible = false;
            this.btnMaakFoto.IsVisible = true;
            this.btnClear.IsEnabled = false;
        }
    }

    private void btnZoomMin_Clicked(object sender, EventArgs e)
    {
        if (this.GA_CameraView == null || this.GA_CameraView.SelectedCamera == null)
        {
            return;
        }

        // Zoom steps down by 0.1 and stops at 1, so 1.05 becomes 1 and the view follows.
        this.zoomActual = Math.Max(this.zoomActual - 0.1F, 1);
        this.GA_CameraView.ZoomFactor = this.zoomActual;
    }

    private void btnZoomPlus_Clicked(object sender, EventArgs e)
    {
        if (this.GA_CameraView == null || this.GA_CameraView.SelectedCamera == null)
        {
            return;
        }

        // The maximum is read again here because it belongs to the currently selected camera.
        this.zoomMax = this.GA_CameraView.SelectedCamera.MaximumZoomFactor;

        // Zoom steps up by 0.1 but not past that maximum; with a maximum of 2, 1.95 becomes 2.
        this.zoomActual = Math.Min(this.zoomActual + 0.1F, this.zoomMax);
        this.GA_CameraView.ZoomFactor = this.zoomActual;
    }

    private async void btnClose_Clicked(object sender, EventArgs e)
    {       
        // Sluit de popup pagina
        await Navigation.PopModalAsync();
    }

    
}
