using System.Collections.Generic;
using Xamarin.Forms;
using BravoVia.ViewModels.Operaciones;
using System.Dynamic;
using Rendara.Log;
using BravoVia.Common;
using BravoVia.Model.EntidadesQuatera.Operaciones;

namespace BravoVia.Views.RegistroOperaciones
{
    public partial class DestinoVentaViewControl : ContentView
    {
        /// <summary>
        /// The getter casts the stored value, so it must hold an IList of OperacionVentaEntity or
        /// null.
        /// </summary>
        public IList<OperacionVentaEntity> VentaList
        {
            get => (IList<OperacionVentaEntity>)GetValue(VentaListProperty);
            set => SetValue(VentaListProperty, value);
        }

      

        public int CantidadDestino
        {
            get => (int)GetValue(CantidadDestinoProperty);
            set => SetValue(CantidadDestinoProperty, value);
        }

        public int CantidadOrigen
        {
            get => (int)GetValue(CantidadOrigenProperty);
            set => SetValue(CantidadOrigenProperty, value);
        }


        /// <summary>
        /// TwoWay lets a list assigned inside the control flow back to the bound source. Every
        /// change of this value, including a swap to another list or to null, runs
        /// VentaListChanged.
        /// </summary>
        public static readonly BindableProperty VentaListProperty = BindableProperty.Create(
            "VentaList",
            typeof(IList<OperacionVentaEntity>),
            typeof(DestinoVentaViewControl), null,
            BindingMode.TwoWay,
            propertyChanged: VentaListChanged);



        /// <summary>
        /// OneWay means the source sets this value. A value set inside the control is not pushed
        /// back to the binding.
        /// </summary>
        public static readonly BindableProperty CantidadOrigenProperty = BindableProperty.Create(
           "CantidadOrigen",
           typeof(int),
           typeof(DestinoVentaViewControl), null,
           BindingMode.OneWay);


        public static readonly BindableProperty CantidadDestinoProperty = BindableProperty.Create(
          "CantidadDestino",
          typeof(int),
          typeof(DestinoVentaViewControl), null,
          BindingMode.OneWay);

    }
}
