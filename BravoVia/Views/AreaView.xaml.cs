/*
 * Loads the view's compiled XAML layout, then passes the resulting content to the base class.
 */
using Rendara.XamarinViews;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AreaView : ViewBase
    {
        public AreaView()
        {
            InitializeComponent();
            // Content is populated by InitializeComponent from the XAML, so this call must come
            // after it.
            CreateBaseControls(Content);
        }
    }
}
