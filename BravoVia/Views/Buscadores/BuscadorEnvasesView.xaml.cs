/*
 * Compiled-XAML page that gives its base list view the item template defined in its own resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views.Buscadores
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuscadorEnvasesView : Views.Base.ViewList
	{
        public BuscadorEnvasesView()
        {
            InitializeComponent();

        }

        protected override DataTemplate GetItemTemplate()
        {
            // A resource under this key that is not a DataTemplate yields null rather than an
            // exception.
            return Resources["envasesTemplate"] as DataTemplate;
        }
    }
}
