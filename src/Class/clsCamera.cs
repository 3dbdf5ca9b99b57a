/*
 * Takes a photo through MAUI's MediaPicker and copies it into the app's private data directory
 * under the file name the picker reports.
 */
namespace TORDAFEN.Class
{
    internal class clsCamera
    {
        //https://learn.microsoft.com/en-us/dotnet/maui/platform-integration/media/picker?view=net-maui-8.0&tabs=android
        public async Task CaptureAndSavePhotoAsync()
        {
            // Missing camera support and denied permission are swallowed silently, and any other
            // error is only printed to the console, so the caller cannot tell whether a photo was
            // saved.
            try
            {
                // Returns null when the user cancels, and then nothing is written.
                var photo = await MediaPicker.CapturePhotoAsync();
                if (photo != null)
                {
                    // Save the file into local storage
                    using Stream stream = await photo.OpenReadAsync();
                    // File.Create overwrites an earlier photo with the same file name.
                    string localPath = Path.Combine(FileSystem.AppDataDirectory, photo.FileName);

                    using FileStream fileStream = File.Create(localPath);
                    await stream.CopyToAsync(fileStream);

                    Console.WriteLine($"Photo saved to: {localPath}");
                }
            }
            catch (FeatureNotSupportedException)
            {
            }
            catch (PermissionException)
            {
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error: {ex.Message}");
            }
        }

    }
}
