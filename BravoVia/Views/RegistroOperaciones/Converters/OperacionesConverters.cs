using BravoVia.Model.EntidadesQuatera.TiposOperaciones;
using BravoVia.Model.Operaciones.EntidadQuatera;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BravoVia.Views.RegistroOperaciones.Converters
{
    /// <summary>
    /// Base de los convertidores de visibilidad: devuelve true si el valor es un T que cumple la
    /// condición; un valor nulo o de otro tipo da false.
    /// </summary>
    public abstract class VisibilidadConverterBase<T> : IValueConverter
    {
        protected abstract bool EsVisible(T item);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is T item && EsVisible(item);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Visible si el tipo de operación tiene envases de origen.
    /// </summary>
    public class TipoOperacionOrigenEnvaseToVisibilityConverter : VisibilidadConverterBase<TipoOperacionEntity>
    {
        protected override bool EsVisible(TipoOperacionEntity tipo) => tipo.Origen == TipoProcesoOrigen.Envase;
    }

    /// <summary>
    /// Visible si el origen del tipo de operación es una compra.
    /// </summary>
    public class TipoOperacionOrigenCompraToVisibilityConverter : VisibilidadConverterBase<TipoOperacionEntity>
    {
        protected override bool EsVisible(TipoOperacionEntity tipo) => tipo.Origen == TipoProcesoOrigen.Compra;
    }

    /// <summary>
    /// Visible si el tipo de operación no tiene envase de origen.
    /// </summary>
    public class TipoOperacionOrigenSinEnvaseToVisibilityConverter : VisibilidadConverterBase<TipoOperacionEntity>
    {
        protected override bool EsVisible(TipoOperacionEntity tipo) => tipo.Origen == TipoProcesoOrigen.SinEnvaseOrigen;
    }

    /// <summary>
    /// Visible si el origen del tipo de operación es un ticket.
    /// </summary>
    public class TipoOperacionTicketToVisibilityConverter : VisibilidadConverterBase<TipoOperacionEntity>
    {
        protected override bool EsVisible(TipoOperacionEntity tipo) => tipo.Origen == TipoProcesoOrigen.Ticket;
    }

    /// <summary>
    /// Visible si el tipo de operación tiene envases de destino.
    /// </summary>
    public class TipoOperacionDestinoEnvaseToVisibilityConverter : VisibilidadConverterBase<TipoOperacionEntity>
    {
        protected override bool EsVisible(TipoOperacionEntity tipo) => tipo.Destino == TipoProcesoDestino.Envase;
    }

    /// <summary>
    /// Visible si el destino del tipo de operación es un almacén.
    /// </summary>
    public class TipoOperacionDestinoAlmacenToVisibilityConverter : VisibilidadConverterBase<TipoOperacionEntity>
    {
        protected override bool EsVisible(TipoOperacionEntity tipo) => tipo.Destino == TipoProcesoDestino.Almacen;
    }

    /// <summary>
    /// Visible si el destino del tipo de operación es una venta.
    /// </summary>
    public class TipoOperacionDestinoVentaToVisibilityConverter : VisibilidadConverterBase<TipoOperacionEntity>
    {
        protected override bool EsVisible(TipoOperacionEntity tipo) => tipo.Destino == TipoProcesoDestino.Venta;
    }

    /// <summary>
    /// Visible si la línea de envase es de origen.
    /// </summary>
    public class TipoListaEnvaseOrigenVisibilityConverter : VisibilidadConverterBase<OperacionEnvaseEntity>
    {
        protected override bool EsVisible(OperacionEnvaseEntity envase) => !envase.EsDestino;
    }

    /// <summary>
    /// Visible si la línea de envase es de destino.
    /// </summary>
    public class TipoListaEnvaseDestinoVisibilityConverter : VisibilidadConverterBase<OperacionEnvaseEntity>
    {
        protected override bool EsVisible(OperacionEnvaseEntity envase) => envase.EsDestino;
    }

    /// <summary>
    /// Visible si hay valor: un texto no vacío o cualquier otro objeto no nulo.
    /// </summary>
    public class VisibilityAddButton : VisibilidadConverterBase<object>
    {
        protected override bool EsVisible(object valor) => !(valor is string texto) || !string.IsNullOrWhiteSpace(texto);
    }

    /// <summary>
    /// Visible si hay un escandallo seleccionado.
    /// </summary>
    public class VisibilityEscandallo : VisibilidadConverterBase<object>
    {
        protected override bool EsVisible(object escandallo) => true;
    }

    /// <summary>
    /// Opacidad total inversa: true da 0 (oculto) y false da 1 (visible).
    /// </summary>
    public class InverseBoolToTotalOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool valor && valor ? 0.0 : 1.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
