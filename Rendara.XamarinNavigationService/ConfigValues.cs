/*
 * Static settings shared process-wide: navigation bar colors, the start view model type, and the
 * page types that become a new navigation root.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Rendara.XamarinNavigationService
{
    public class ConfigValues
    {
        public static Color NavigationViewBarTextColor;
        public static Color NavigationViewBarBackgroundColor;
        public static Type StartPageViewModelType;
        public static List<Type> SimplePageViewTypes;
    }
}
