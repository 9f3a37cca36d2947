/*
 * Code-behind for a XAML-compiled page that loads its markup, then passes the resulting content to
 * base setup.
 */
using Rendara.XamarinViews;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views.Planificacion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaOperacionesView : ViewBase
    {
        public ListaOperacionesView()
        {
            InitializeComponent();
            // Runs after InitializeComponent, because the XAML load is what fills base.Content.
            base.CreateBaseControls(base.Content);
        }
    }
}
