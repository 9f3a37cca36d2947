/*
 * Wraps a root page in a navigation page whose bar colors are copied from ConfigValues once, at
 * construction, so later changes to those settings don't reach existing instances.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rendara.XamarinNavigationService
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class CustomNavigationView : NavigationPage
    {
        public CustomNavigationView(Page root) : base(root)
        {
            SetBarColors();
        }

        void SetBarColors()
        {
            this.BarTextColor = ConfigValues.NavigationViewBarTextColor;
            this.BarBackgroundColor = ConfigValues.NavigationViewBarBackgroundColor;
        }
    }
}
