/*
 * Code-behind for a XAML-compiled page built on the navigation library's master-detail base class;
 * its constructor only loads the page's markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rendara.XamarinNavigationService;

namespace BravoVia.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainView : Rendara.XamarinNavigationService.MasterDetailViewBase
	{
		public MainView ()
		{
			InitializeComponent ();
		}
	}
}
