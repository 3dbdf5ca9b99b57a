namespace TORDAFEN.Pages
{
    [XamlFilePath("Pages\\SO_5_AfstellingGasverbrandingstoestel.xaml")]
    public partial class SOAfstellingGasverbrandingstoestel : ContentPage
    {
        /// <summary>
        /// Code-behind for the page; its controls and bindings come from the linked XAML file.
        /// </summary>
        public SOAfstellingGasverbrandingstoestel()
        {
            // Must run first so the XAML controls exist before anything touches them.
            InitializeComponent();
        }

        private sealed partial class fu
        {
            public fu()
            {
            }
        }
    }
}
