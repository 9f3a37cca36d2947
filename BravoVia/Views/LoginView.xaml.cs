/*
 * Builds the login page from XAML without a navigation bar, then passes its content to the base
 * view's control setup.
 */
using Rendara.XamarinViews;
using Xamarin.Forms;

namespace BravoVia.Views
{
    public partial class LoginView : ViewBase
    {
        public LoginView()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // Must follow InitializeComponent, which loads the XAML that fills Content.
            CreateBaseControls(this.Content);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
