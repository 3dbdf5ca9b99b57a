/*
 * Empty ContentPage subclass with no content or behavior of its own.
 */
using Microsoft.Maui.Controls;

namespace TORDAFEN.Resources
{
	public class Styles : ContentPage
	{
		public Styles()
		{
		}
	}
}
