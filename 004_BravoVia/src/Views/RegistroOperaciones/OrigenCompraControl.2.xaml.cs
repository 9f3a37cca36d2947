using BravoVia.Model.EntidadesQuatera.Operaciones;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views.RegistroOperaciones
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrigenCompraViewControl : ContentView
    {
        /// <summary>
        /// TwoWay lets a list replaced inside the control flow back to the bound screen;
        /// CompraListChanged runs on each replacement of the list instance, not on items added to
        /// it.
        /// </summary>
        public static readonly BindableProperty CompraListProperty =
            BindableProperty.Create("CompraList", typeof(IList<OperacionCompraEntity>), typeof(OrigenCompraViewControl), null, BindingMode.TwoWay, null, CompraListChanged);

        /// <summary>
        /// OneWay: the screen feeds this quantity in, and changes made inside the control are not
        /// pushed back.
        /// </summary>
        public static readonly BindableProperty CantidadOrigenProperty =
               BindableProperty.Create("CantidadOrigen", typeof(int), typeof(OrigenCompraViewControl), null, BindingMode.OneWay);

        public static readonly BindableProperty CantidadDestinoProperty =
               BindableProperty.Create("CantidadDestino", typeof(int), typeof(OrigenCompraViewControl), null, BindingMode.OneWay);
    }
}
