using BravoVia.Admin;
using BravoVia.Helpers;
using BravoVia.Model.Operaciones.Constantes;
using BravoVia.Model.Operaciones.EntidadQuatera;
using BravoVia.Views.Popup.App;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views.RegistroOperaciones
{
    public partial class EnvaseEnvaseViewControl : ContentView
    {
        /// <summary>
        /// Two-way by default, so replacing the list from inside the control also updates the bound
        /// page property. EnvaseListChanged runs only when the new list is a different reference;
        /// adding items to the same list does not trigger it.
        /// </summary>
        public static readonly BindableProperty EnvaseListProperty =
            BindableProperty.Create(propertyName: "EnvaseList", returnType: typeof(IList<OperacionEnvaseEntity>), declaringType: typeof(EnvaseEnvaseViewControl), defaultValue: default(IList<OperacionEnvaseEntity>), defaultBindingMode: BindingMode.TwoWay, propertyChanged: EnvaseListChanged);

        /// <summary>
        /// No default is given, so this is false until bound.
        /// </summary>
        public static readonly BindableProperty EsDestinoProperty =
            BindableProperty.Create(propertyName: "EsDestino", returnType: typeof(bool), declaringType: typeof(EnvaseEnvaseViewControl));

        /// <summary>
        /// Defaults to 0 when unbound.
        /// </summary>
        public static readonly BindableProperty CantidadOrigenProperty =
            BindableProperty.Create(propertyName: "CantidadOrigen", returnType: typeof(int), declaringType:typeof(EnvaseEnvaseViewControl));

        public static readonly BindableProperty CantidadDestinoProperty =
            BindableProperty.Create(propertyName: "CantidadDestino", returnType: typeof(int), declaringType: typeof(EnvaseEnvaseViewControl));
    }
}
