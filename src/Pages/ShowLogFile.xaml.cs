/*
 * Code-behind for a page that announces its load and unload as "ShowLogFile" through the default
 * weak-reference messenger, and closes the top modal page when the back button is pressed.
 */
using System;
using TORDAFEN.Messages;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using CommunityToolkit.Mvvm.Messaging;

namespace TORDAFEN.Pages
{
    public partial class ShowLogFile : ContentPage
    {
        public ShowLogFile()
        {
            InitializeComponent();
        }

        private void ContentPage_Loaded(object sender, EventArgs e)
        {
            WeakReferenceMessenger.Default.Send<PageLoadedMessage>(new PageLoadedMessage("ShowLogFile"));
        }

        private void ContentPage_Unloaded(object sender, EventArgs e)
        {
            WeakReferenceMessenger.Default.Send<PageClosedMessage>(new PageClosedMessage("ShowLogFile"));
        }

        protected override bool OnBackButtonPressed()
        {
            Navigation.PopModalAsync();
            // Returning true marks the back press as handled, so only the modal pop above runs;
            // that pop is not awaited.
            return true;
        }
    }
}
