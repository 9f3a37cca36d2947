/*
 * A Xamarin.Forms list page built on ViewList that draws its items with a data template from its
 * own XAML resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BravoVia.Views.Base;

namespace BravoVia.Views.Buscadores
{
		[XamlCompilation(XamlCompilationOptions.Compile)]
		public partial class BuscadorCompraEnvaseView
				:ViewList
		{
				public BuscadorCompraEnvaseView()
				{
						InitializeComponent();
				}

				protected override DataTemplate GetItemTemplate()
				{
						// The "as" cast returns null, rather than throwing, when the resource is
						// not a DataTemplate.
						return Resources["compraEnvaseTemplate"] as DataTemplate;
				}
		}
}
