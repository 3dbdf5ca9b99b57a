/*
 * Splash page driven by two messages on the default weak-reference messenger: one replaces its
 * status text, the other pops the top modal page.
 */
using CommunityToolkit.Mvvm.Messaging;
using TORDAFEN.Messages;

namespace TORDAFEN.Pages
{
    public partial class SplashPage : ContentPage
    {
        public SplashPage()
        {
            InitializeComponent();
            // Registration happens in the constructor, so messages sent before the page exists are
            // not received.
            WeakReferenceMessenger.Default.Register<CloseSplashPage>(this, (r, m) =>
            {
                CloseSplashPage(m.Value);
            });
            WeakReferenceMessenger.Default.Register<SplashPageMessage>(this, (r, m) =>
            {
                SplashPageMessage(m.Value);
            });
        }

        private async void CloseSplashPage(string Message)
        {
            await Navigation.PopModalAsync();
        }

        private void SplashPageMessage(string Message)
        {
            message.Text = Message;
        }
    }
}
