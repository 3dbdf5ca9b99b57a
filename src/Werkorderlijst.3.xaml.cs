#pragma warning disable CS1591

namespace TORDAFEN
{
    public partial class Werkorderlijst : global::Microsoft.Maui.Controls.ContentPage
    {
        
        private sealed class CustomerHeaderTemplate {
            /// <summary>
            /// Each call creates new controls, so every returned header is its own view tree and
            /// nothing is shared between calls.
            /// </summary>
            internal object LoadDataTemplate() {
                global::Microsoft.Maui.Controls.Image customerImage = new global::Microsoft.Maui.Controls.Image();
                global::Microsoft.Maui.Controls.Label customerLabel = new global::Microsoft.Maui.Controls.Label();
                global::Microsoft.Maui.Controls.StackLayout headerLayout = new global::Microsoft.Maui.Controls.StackLayout();
                headerLayout.SetValue(global::Microsoft.Maui.Controls.StackLayout.OrientationProperty, global::Microsoft.Maui.Controls.StackOrientation.Horizontal);
                customerImage.SetValue(global::Microsoft.Maui.Controls.Image.SourceProperty, global::Microsoft.Maui.Controls.ImageSource.FromFile("customer.png"));
                // Vertical centering on both children keeps the icon and the text aligned when
                // their heights differ.
                customerImage.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
                headerLayout.Children.Add(customerImage);
                // The leading space adds a gap between the icon and the text.
                customerLabel.SetValue(global::Microsoft.Maui.Controls.Label.TextProperty, @" Klant");
                customerLabel.SetValue(global::Microsoft.Maui.Controls.Label.FontAttributesProperty, global::Microsoft.Maui.Controls.FontAttributes.Bold);
                customerLabel.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
                customerLabel.SetValue(global::Microsoft.Maui.Controls.Label.TextColorProperty, global::Microsoft.Maui.Graphics.Colors.Black);
                headerLayout.Children.Add(customerLabel);
                // The stack is returned typed as object, so a caller must cast it to use it as a
                // view.
                return headerLayout;
            }
        }
    }
}
