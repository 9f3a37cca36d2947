// Stand-in for the device plug-ins that no package registry serves (Rg.Plugins.Popup, Plugin.Multilingual,
// Plugin.DeviceInfo) and for the connectivity check of Xamarin.Essentials, whose served cross-platform build
// throws on a plain .NET host. Only the members the app calls are here.
using System;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    /// <summary>
    /// Stand-in: a page shown over the current one.
    /// </summary>
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Services
{
    using Rg.Plugins.Popup.Pages;

    public interface IPopupNavigation
    {
        Task PushAsync(PopupPage page, bool animate = true);
    }

    /// <summary>
    /// Stand-in: pushes the popup modally on the main page.
    /// </summary>
    public class PopupNavigation : IPopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigation();

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            return Application.Current.MainPage.Navigation.PushModalAsync(page, animate);
        }
    }
}

namespace Plugin.Multilingual
{
    public interface IMultilingual
    {
        CultureInfo CurrentCultureInfo { get; set; }
    }

    /// <summary>
    /// Stand-in: the app's chosen culture, the device's by default.
    /// </summary>
    public class CrossMultilingual : IMultilingual
    {
        public static IMultilingual Current { get; } = new CrossMultilingual();

        public CultureInfo CurrentCultureInfo { get; set; } = CultureInfo.CurrentUICulture;
    }
}

namespace Plugin.DeviceInfo.Abstractions
{
    public interface IDeviceInfo
    {
        string Id { get; }
        string DeviceName { get; }
    }
}

namespace Plugin.DeviceInfo
{
    using Plugin.DeviceInfo.Abstractions;

    /// <summary>
    /// Stand-in: this machine is the device; its id comes from BRAVOVIA_DEVICE_ID or the machine name.
    /// </summary>
    public class CrossDeviceInfo : IDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new CrossDeviceInfo();

        public string Id => Environment.GetEnvironmentVariable("BRAVOVIA_DEVICE_ID") ?? Environment.MachineName;

        public string DeviceName => Environment.MachineName;
    }
}

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    /// <summary>
    /// Stand-in: reports internet access when this machine has a network interface up.
    /// </summary>
    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess =>
            NetworkInterface.GetAllNetworkInterfaces().Any(i => i.OperationalStatus == OperationalStatus.Up) ? NetworkAccess.Internet : NetworkAccess.None;
    }
}
