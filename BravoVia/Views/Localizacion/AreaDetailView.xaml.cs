/*
 * A Xamarin.Forms page that builds its own AreaDetailViewModel and, while on screen, watches it so
 * the section picker receives focus once more than one section is loaded. The handler is attached
 * in OnAppearing, removed in OnDisappearing, and also removes itself after focusing, so focus
 * moves at most once per appearance.
 */
namespace BravoVia.Views.Localizacion
{
    using System.Linq;
    using Rendara.XamarinViews;
    using BravoVia.ViewModels.Localizacion;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AreaDetailView : ViewBase
    {
        public AreaDetailView()
        {
            this.InitializeComponent();
            this.CreateBaseControls(this.Content);

            this.BindingContext = new AreaDetailViewModel();
        }

        private void AreaDetailView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A null property name signals that all properties may have changed, so the list is
            // rechecked then too.
            if (e.PropertyName == nameof(AreaDetailViewModel.Secciones) || e.PropertyName == null)
            {
                var lista = (((AreaDetailViewModel)this.BindingContext).Secciones);
                // Focus needs a real choice: with one section the handler stays attached and keeps
                // waiting.
                if (lista != null && lista.Any() && lista.Count > 1)
                {
                    PickerSecciones.Focus();
                    ((AreaDetailViewModel)this.BindingContext).PropertyChanged -= AreaDetailView_PropertyChanged;
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ((AreaDetailViewModel)this.BindingContext).PropertyChanged += AreaDetailView_PropertyChanged;
        }

        /// <summary>
        /// Detaching here stops the view model from calling into the page after it leaves the
        /// screen.
        /// </summary>
        protected override void OnDisappearing()
        {
            ((AreaDetailViewModel)this.BindingContext).PropertyChanged -= AreaDetailView_PropertyChanged;
            base.OnDisappearing();
        }
    }
}
