/*
 * Base for menu-and-detail pages: a subclass overrides MasterBehaviorPage to choose the menu
 * behavior, and null keeps the platform default.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rendara.XamarinNavigationService
{
    public class MasterDetailViewBase : MasterDetailPage
    {
        public virtual MasterBehavior? MasterBehaviorPage => null;
        public MasterDetailViewBase()
        {
            // This runs before any subclass constructor body, so the override must not depend on
            // state set there.
            if(MasterBehaviorPage != null)
            {
                this.MasterBehavior = MasterBehaviorPage.Value;
            }
        }
    }
}
