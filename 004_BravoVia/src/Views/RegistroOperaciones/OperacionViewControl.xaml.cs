using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views.RegistroOperaciones
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OperacionViewControl : ContentView
	{
		public OperacionViewControl ()
		{
			InitializeComponent ();
		}

		private void MasDatos_Clicked(object sender, EventArgs e)
		{
            masDatosLayout.IsVisible = !masDatosLayout.IsVisible;
            // The label flips by comparing against the current resource text.
            masDatosButton.Text = masDatosButton.Text == Resources.AppResource.MasDatos ? Resources.AppResource.MenosDatos : Resources.AppResource.MasDatos;
        }

        /// <summary>
        /// Clears the chosen bill of materials and empties its raw material, resource and finished
        /// product lists. Every step casts BindingContext with "as", so a context of any other type
        /// gives null and a NullReferenceException.
        /// </summary>
        private void DeleteButton_Clicked(object sender, EventArgs e)
        {
            // The display binding is dropped before the selection is cleared.
            escandalloPicker.ItemDisplayBinding = null;

            (this.BindingContext as ViewModels.Planificacion.RegistroOperacionesViewModel).EscandalloSelected = null;

            (this.BindingContext as ViewModels.Planificacion.RegistroOperacionesViewModel).OpMateriaPrimaList.Clear();
            (this.BindingContext as ViewModels.Planificacion.RegistroOperacionesViewModel).OpRecursoList.Clear();
            (this.BindingContext as ViewModels.Planificacion.RegistroOperacionesViewModel).OpProductoTerminadoList.Clear();
        }

        /// <summary>
        /// Copies the picker's Date, time of day included, to the view model on each selection.
        /// </summary>
        private void DatePickerPlanificacion_DateSelected(object sender, DateChangedEventArgs e)
        {
            (this.BindingContext as ViewModels.Planificacion.RegistroOperacionesViewModel).FechaPlanificacionSelected = datePickerPlanificacion.Date;
        }

        private void DatePickerUTC_DateSelected(object sender, DateChangedEventArgs e)
        {
            (this.BindingContext as ViewModels.Planificacion.RegistroOperacionesViewModel).FechaUTCSelected = datePickerUTC.Date;
        }
    }
}
