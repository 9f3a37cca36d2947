/*
 * Compiled-XAML list view that hands its base list the item template stored in its own resources
 * under "ventaEnvaseTemplate".
 */
using BravoVia.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views.Buscadores
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuscadorEnvaseVentaView : ViewList
    {
        public BuscadorEnvaseVentaView()
        {
            InitializeComponent();
        }

        protected override DataTemplate GetItemTemplate()
        {
            // The "as" cast yields null if that resource is not a DataTemplate.
            return Resources["ventaEnvaseTemplate"] as DataTemplate;
        }
    }
}
