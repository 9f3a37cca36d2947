using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views.Buscadores
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuscadorProductosResultanteView : Views.Base.ViewList
    {
        public BuscadorProductosResultanteView()
        {
            // Must run first so Resources holds the row template before GetItemTemplate reads it.
            InitializeComponent();
        }

        #region Quatera
        /// <summary>
        /// Devuelve la plantilla asociada a cada elemento de la lista. 
        /// </summary>
        protected override DataTemplate GetItemTemplate()
        {
            // The key must match the DataTemplate x:Key in the XAML resources; a mismatch makes
            // the cast yield null rather than throw.
            return Resources["produtosAgricolasTemplate"] as DataTemplate;
        }
        #endregion
    }
}
