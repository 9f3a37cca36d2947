/*
 * Shows or hides the origin tab of this tabbed page depending on the selected operation type. Each
 * time the page appears it subscribes to the view models' saved-item message. When that message
 * arrives, ManageTabOrigen reads the operation type from the binding context and removes the tab
 * at index 1 or puts OrigenTab back there. A count of five or four tabs tells whether the origin
 * tab is currently shown.
 */
using System;

using Rendara.XamarinViewModels;
using Rendara.XamarinViewModelsBase;
using Rendara.StandardEntities;
using Rendara.StandardEntitiesBase;
using Rendara.XamarinResources;


using BravoVia.ViewModels.Planificacion;
using Rendara.XamarinNavigationService;
using BravoVia.Model.EntidadesQuatera.TiposOperaciones;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views.RegistroOperaciones
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistroOperacionesView : TabbedPage
    {
        #region VARIABLES
        ContentPage paginaOrigen;
        TipoOperacionEntity opSelected;
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Constructor de la vista RegistroOperacionesView
        /// </summary>
        public RegistroOperacionesView()
        {
            InitializeComponent();
        }

        #endregion

        #region EVENTOS
        /// <summary>
        /// Se suscribe al mensaje que se envía desde el ViewModel cuando se guarda un SearcherEntidad y ajusta la pestaña de origen.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Unsubscribing first stops handlers from piling up when the page appears again, so
            // each message runs ManageTabOrigen only once.
            MessagingCenter.Unsubscribe<ViewModelBase, SearcherEntidad>(this, NavigatorCustomMessageBase.SAVED_ITEM);
            MessagingCenter.Subscribe<ViewModelBase, SearcherEntidad>(this, NavigatorCustomMessageBase.SAVED_ITEM, ManageTabOrigen
                );
        }
        #endregion
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private void ManageTabOrigen(IViewModelBase sender, ISearcherEntidad selectedItem)
        {
            paginaOrigen = OrigenTab;
            // The binding context must be a RegistroOperacionesViewModel; any other type throws
            // InvalidCastException here.
            this.opSelected = ((RegistroOperacionesViewModel)this.BindingContext).TipoOperacionSelected;
            if (this.opSelected != null )
            {

                // These three origin kinds have no origin step, so their tab is hidden.
                if (this.opSelected.Origen == TipoProcesoOrigen.SinEnvaseOrigen || this.opSelected.Origen == TipoProcesoOrigen.Regularizacion || this.opSelected.Origen == TipoProcesoOrigen.Recuento)
                {
                    // Five children means the origin tab is at index 1; removing it leaves four.
                    // With any other count nothing changes.
                    if (Children.Count == 5)
                    {
                        Children.RemoveAt(1);
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // Four children means the tab was removed earlier. Inserting at index 1
                    // restores five, and the count check prevents a duplicate.
                    if (Children.Count == 4)
                    {
                        Children.Insert(1, OrigenTab);
                    }
                    else
                    {
                        return;
                    }
                }

            }
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {

        }

    }
}
