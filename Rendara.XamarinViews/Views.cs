/*
 * Provides a base page that lays a busy overlay over any content, and a dialog service that shows
 * alerts on the application's current main page. The overlay binds to Busy and BusyMessage on
 * whatever BindingContext the page inherits, so the view model drives it. The dialogs take their
 * button texts from ConfigValues, which must be set before any dialog that reads them is shown.
 */
using Rendara.XamarinDialogServiceBase;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rendara.XamarinViews
{
    /// <summary>
    /// Página base: pone sobre el contenido el indicador de ocupado del view model.
    /// </summary>
    public class ViewBase : ContentPage
    {
        /// <summary>
        /// Call this with the page's real content. It replaces Content with a single-cell Grid, and
        /// the busy panel, added second, is drawn over that content.
        /// </summary>
        protected void CreateBaseControls(View content)
        {
            var indicador = new ActivityIndicator();
            indicador.SetBinding(ActivityIndicator.IsRunningProperty, "Busy");
            var mensaje = new Label { HorizontalTextAlignment = TextAlignment.Center };
            mensaje.SetBinding(Label.TextProperty, "BusyMessage");
            var panelOcupado = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Children = { indicador, mensaje }
            };
            panelOcupado.SetBinding(IsVisibleProperty, "Busy");
            Content = new Grid { Children = { content, panelOcupado } };
        }
    }
}

namespace Rendara.XamarinDialogService
{
    /// <summary>
    /// Textos de los diálogos, fijados al arrancar la aplicación.
    /// </summary>
    public static class ConfigValues
    {
        public static string LoadingDefaultMessage;
        public static string OkText;
        public static string CancelText;
    }

    /// <summary>
    /// Diálogos sobre la página principal de la aplicación.
    /// </summary>
    public class DialogService : IDialogService
    {
        /// <summary>
        /// This is read on each call, so dialogs appear over whichever page is the main page at
        /// that moment.
        /// </summary>
        private Page Pagina => Application.Current.MainPage;

        public void ShowError(string message, bool flag = false)
        {
            // The Task is not awaited, so ShowError returns while the alert is still open.
            Pagina.DisplayAlert(string.Empty, message, ConfigValues.OkText);
        }

        public Task ShowAlertAsync(string message, string title, string accept)
        {
            return Pagina.DisplayAlert(title, message, accept);
        }

        public Task<bool> ConfirmationAction(string message, string title)
        {
            // The Task gives true when the OkText button is pressed and false for the CancelText
            // button.
            return Pagina.DisplayAlert(title, message, ConfigValues.OkText, ConfigValues.CancelText);
        }

        public void ShowSplash(string message)
        {
            Pagina.DisplayAlert(string.Empty, message, ConfigValues.OkText);
        }
    }
}
