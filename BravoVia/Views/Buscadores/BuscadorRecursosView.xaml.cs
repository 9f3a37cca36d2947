/*
 * A XAML-compiled ViewList page whose list items use the "recursosTemplate" resource from its XAML
 * as their template.
 */
using BravoVia.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views.Buscadores
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuscadorRecursosView : ViewList
    {
        public BuscadorRecursosView()
        {
            InitializeComponent();
        }

        protected override DataTemplate GetItemTemplate()
        {
            // The "as" cast returns null if that resource is not a DataTemplate.
            return Resources["recursosTemplate"] as DataTemplate;
        }
    }
}
