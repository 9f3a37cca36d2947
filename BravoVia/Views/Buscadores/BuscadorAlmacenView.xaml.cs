/*
 * ViewList subclass that takes its item template from the "almacenTemplate" entry in its own XAML
 * resources.
 */
using BravoVia.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views.Buscadores
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BuscadorAlmacenView : ViewList
	{
		public BuscadorAlmacenView ()
		{
			InitializeComponent ();
		}

        protected override DataTemplate GetItemTemplate()
        {
            // The as cast yields null if that resource is not a DataTemplate.
            return Resources["almacenTemplate"] as DataTemplate;
        }
    }
}
