/*
 * Code-behind for a XAML-compiled content page whose constructor only loads its markup-defined
 * layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InitialView : ContentPage
	{
		public InitialView ()
		{
			InitializeComponent ();
		}
	}
}
