/*
 * Tabbed page whose code only loads its compiled XAML layout when constructed.
 */
using Rendara.XamarinViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FichaEnvaseView : TabbedPage
    {
        public FichaEnvaseView()
        {
            // Builds the tabs and elements declared in the page's XAML.
            InitializeComponent();

            
        }
    }
}
