/*
 * Xamarin.Forms list page that builds on ViewList and gives it a row template looked up from the
 * page's own XAML resources.
 */
using Rendara.StandardEntities;
using BravoVia.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views.Buscadores
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuscadorProductosView : ViewList
    {
        public BuscadorProductosView()
        {
            InitializeComponent();
        }

        protected override DataTemplate GetItemTemplate()
        {
            // The as cast yields null if the resource is not a DataTemplate.
            return (Resources["productosTemplate"] as DataTemplate);
        }
    }
}
