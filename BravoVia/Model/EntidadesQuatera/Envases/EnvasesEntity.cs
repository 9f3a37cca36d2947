/*
 * Models a container with its identity, type and group ids, capacity limits, placement, current
 * product, lot, quantity, and a collection of analytic values. Each setter calls OnPropertyChanged
 * for its own property and for any text derived from it. Nombre and Codigo feed NombreCodigo and
 * DisplayValue. The quantity, lot, product, lock, capacity, start-date and grade setters each
 * announce their matching String property. Those getters build labelled text from AppResource
 * strings, with litres truncated to whole numbers and grouped in es-ES style. ValidateEntity
 * yields one message per failed rule.
 */
using Rendara.StandardEntities;
using BravoVia.Model.Operaciones.EntidadQuatera;
using BravoVia.Resources;
using Newtonsoft.Json;
using BravoVia.Model.EntidadesQuatera.Analiticas;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace BravoVia.Model.EntidadesQuatera.Envases
{
    public class EnvasesEntity : SearcherEntidad
    {
        private int? _idTipoEnvase;
        private int? _idGrupoEnvase;
        private int? _idTipoMaderaEnvase;
        private string _nombre;
        private string _descripcion;
        private DateTime? _fechaCompra;
        private DateTime? _fechaVenta;
        private bool _bloqueado;
        private string _numeroFabricacion;
        private string _numeroSerie;
        private decimal? _litrosCapacidad;
        private decimal? _litrosMaximoLlenado;
        private int? _fila;
        private int? _posicion;
        private int? _cachon;
        private string _area;
        private string _nombreEnvase;
        private int _creacionMasiva;
        private string _codigo;
        private int _idArea;
        private int? _idSeccion;
        private int? _numeroUnidades;
        private string _codFormaEnvase;
        private string _nombreCodigo;
        private string _productoNombre;
        private int? _idProducto;
        private int? _idProductoAgricola;
        private string _codigoProducto;
        private string _numeroLote;
        private int? _idLote;
        /// <summary>
        /// Kept in memory only. The LoteEntity property is left out of JSON, and nothing here keeps
        /// it in step with IdLote or Lote.
        /// </summary>
        private LoteEntity _loteEntity;
        private decimal? _cantidadActual;
        private DateTime? _fechaInicializacion;
        private ObservableCollection<EnvaseAnaliticaEntity> _analiticasValores;
        private string _grado;
        private string _nombreAreaLocalizacionSeccion;

        public decimal? CantidadActual
        {
            get { return _cantidadActual; }
            // CantidadActualString is derived from this value, so it is announced as well.
            set { _cantidadActual = value; OnPropertyChanged(nameof(CantidadActual)); OnPropertyChanged(nameof(CantidadActualString)); }
        }

        public string Lote
        {
            // Backed by _numeroLote. LoteString reads the same field, so both are announced.
            get { return _numeroLote; }
            set { _numeroLote = value; OnPropertyChanged(nameof(Lote)); OnPropertyChanged(nameof(LoteString)); }
        }

        public string CodigoProducto
        {
            get { return _codigoProducto; }
            set { _codigoProducto = value; OnPropertyChanged(nameof(CodigoProducto)); }
        }


        public string ProductoNombre
        {
            get { return _productoNombre; }
            // ProductoActualString reads _productoNombre, so it is announced with this property.
            set { _productoNombre = value; OnPropertyChanged(nameof(ProductoNombre)); OnPropertyChanged(nameof(ProductoActualString)); }
        }

        public string NombreCodigo
        {
            // Built on every read from the fields. For example, Nombre "Tanque" and Codigo "T01"
            // give "Tanque - T01", and a null part becomes empty, so a null Codigo gives "Tanque -
            // ".
            get { return _nombre + " - " + _codigo; }
            set { _nombreCodigo = value; OnPropertyChanged(nameof(NombreCodigo)); }
        }

        public int? IdTipoEnvase
        {
            get { return _idTipoEnvase; }
            set { _idTipoEnvase = value; OnPropertyChanged(nameof(IdTipoEnvase)); }
        }

        public int? IdGrupoEnvase
        {
            get { return _idGrupoEnvase; }
            set { _idGrupoEnvase = value; OnPropertyChanged(nameof(IdGrupoEnvase)); }
        }

        public int? IdTipoMaderaEnvase
        {
            get { return _idTipoMaderaEnvase; }
            set { _idTipoMaderaEnvase = value; OnPropertyChanged(nameof(IdTipoMaderaEnvase)); }
        }

        public string Nombre
        {
            get { return _nombre; }
            set
            {
                _nombre = value;
                // NombreCodigo and DisplayValue are computed from Nombre, so they are announced
                // too; otherwise their bound text would go stale.
                OnPropertyChanged(nameof(Nombre));
                OnPropertyChanged(nameof(NombreCodigo));
                OnPropertyChanged(nameof(DisplayValue));
            }
        }

        public string Descripcion
        {
            get { return _descripcion; }
            set { _descripcion = value; OnPropertyChanged(nameof(Descripcion)); }
        }

        public DateTime? FechaCompra
        {
            get { return _fechaCompra; }
            set { _fechaCompra = value; OnPropertyChanged(nameof(FechaCompra)); }
        }

        public DateTime? FechaVenta
        {
            get { return _fechaVenta; }
            set { _fechaVenta = value; OnPropertyChanged(nameof(FechaVenta)); }
        }

        public bool Bloqueado
        {
            get { return _bloqueado; }
            set { _bloqueado = value; OnPropertyChanged(nameof(Bloqueado)); OnPropertyChanged(nameof(BloqueadoString)); }
        }

        public string NumeroFabricacion
        {
            get { return _numeroFabricacion; }
            set
            {
                // Blank or whitespace-only input is stored as null, so both "" and "  " read back
                // as null.
                if (string.IsNullOrWhiteSpace(value))
                {
                    _numeroFabricacion = null;
                }
                else
                {
                    _numeroFabricacion = value;
                }
                OnPropertyChanged(nameof(NumeroFabricacion));
            }
        }

        public string NumeroSerie
        {
            get { return _numeroSerie; }
            set
            {
                // Normalised the same way as NumeroFabricacion: blank input becomes null.
                if (string.IsNullOrWhiteSpace(value))
                {
                    _numeroSerie = null;
                }
                else
                {
                    _numeroSerie = value;
                }
                OnPropertyChanged(nameof(NumeroSerie));
            }
        }

        public decimal? LitrosCapacidad
        {
            get { return _litrosCapacidad; }
            // LitrosCapacidadString is derived from this value, so it is announced too.
            set { _litrosCapacidad = value; OnPropertyChanged(nameof(LitrosCapacidad)); OnPropertyChanged(nameof(LitrosCapacidadString)); }
        }

        public decimal? LitrosMaximoLlenado
        {
            get { return _litrosMaximoLlenado; }
            // Has no String counterpart; ValidateEntity is the only place that compares it with
            // LitrosCapacidad.
            set { _litrosMaximoLlenado = value; OnPropertyChanged(nameof(LitrosMaximoLlenado)); }
        }

        public int? Fila
        {
            get { return _fila; }
            set { _fila = value; OnPropertyChanged(nameof(Fila)); }
        }

        public int? Posicion
        {
            get { return _posicion; }
            set { _posicion = value; OnPropertyChanged(nameof(Posicion)); }
        }

        public int? Cachon
        {
            get { return _cachon; }
            set { _cachon = value; OnPropertyChanged(nameof(Cachon)); }
        }

        public int CreacionMasiva
        {
            get { return _creacionMasiva; }
            set { _creacionMasiva = value; OnPropertyChanged(nameof(CreacionMasiva)); }
        }

        public string Codigo
        {
            get { return _codigo; }
            set
            {
                _codigo = value;
                // Announces NombreCodigo and DisplayValue for the same reason as the Nombre
                // setter.
                OnPropertyChanged(nameof(Codigo));
                OnPropertyChanged(nameof(NombreCodigo));
                OnPropertyChanged(nameof(DisplayValue));
            }
        }

        public int IdArea
        {
            get { return _idArea; }
            set { _idArea = value; OnPropertyChanged(nameof(IdArea)); }
        }

        public int? IdSeccion
        {
            get { return _idSeccion; }
            set { _idSeccion = value; OnPropertyChanged(nameof(IdSeccion)); }
        }

        public int? NumeroUnidades
        {
            get { return _numeroUnidades; }
            set { _numeroUnidades = value; OnPropertyChanged(nameof(NumeroUnidades)); }
        }

        public string CodFormaEnvase
        {
            get { return _codFormaEnvase; }
            set { _codFormaEnvase = value; OnPropertyChanged(nameof(CodFormaEnvase)); }
        }

        public string NombreAreaLocalizacionSeccion
        {
            get { return _nombreAreaLocalizacionSeccion; }
            set { _nombreAreaLocalizacionSeccion = value; OnPropertyChanged(nameof(NombreAreaLocalizacionSeccion)); }
        }

        public int? IdLote
        {
            get { return _idLote; }
            set { _idLote = value; OnPropertyChanged(nameof(IdLote)); }
        }

        /// <summary>
        /// Newtonsoft.Json skips this property when serialising and deserialising, so only IdLote
        /// and Lote travel in JSON.
        /// </summary>
        [JsonIgnore]
        public LoteEntity LoteEntity
        {
            get { return _loteEntity; }
            set
            {
                _loteEntity = value;
                OnPropertyChanged(nameof(LoteEntity));
            }
        }

        public int? IdProducto
        {
            get { return _idProducto; }
            set { _idProducto = value; OnPropertyChanged(nameof(IdProducto)); }
        }

        public int? IdProductoAgricola
        {
            get { return _idProductoAgricola; }
            set { _idProductoAgricola = value; OnPropertyChanged(nameof(IdProductoAgricola)); }
        }

        public string Area
        {
            get { return _area; }
            set { _area = value; OnPropertyChanged(nameof(Area)); }
        }

        public string NombreEnvase
        {
            get { return _nombreEnvase; }
            set { _nombreEnvase = value; OnPropertyChanged(nameof(NombreEnvase)); }
        }

        public DateTime? FechaInicializacion
        {
            get { return _fechaInicializacion; }
            // FechaInicializacionString reads this field, so it is announced as well.
            set { _fechaInicializacion = value; OnPropertyChanged(nameof(FechaInicializacion)); OnPropertyChanged(nameof(FechaInicializacionString)); }
        }

        public ObservableCollection<EnvaseAnaliticaEntity> AnaliticasValores
        {
            get { return _analiticasValores; }
            set { _analiticasValores = value; OnPropertyChanged(nameof(AnaliticasValores)); }
        }

        public string Grado
        {
            get { return _grado; }
            // GradoString depends on this field, so it is announced as well.
            set { _grado = value; OnPropertyChanged(nameof(Grado)); OnPropertyChanged(nameof(GradoString)); }
        }

        /// <summary>
        /// Follows NombreCodigo, which is why the Nombre and Codigo setters also announce
        /// DisplayValue.
        /// </summary>
        public override string DisplayValue => NombreCodigo;

        public string BloqueadoString
        {
            get
            {
                // Reads _bloqueado, and Bloqueado's setter announces this property. The text is
                // the Estado label followed by the locked or unlocked label.
                if (_bloqueado)
                    return string.Format($"{AppResource.Estado} {AppResource.Bloqueado}");
                else
                    return string.Format($"{AppResource.Estado} {AppResource.NoBloqueado}");
            }
        }

        public string LoteString
        {
            get
            {
                // Only null yields an empty string; an empty lot number still produces the Lote
                // label followed by ": ".
                if (_numeroLote == null)
                    return string.Empty;

                return $"{AppResource.Lote}: {_numeroLote}";
            }
        }

        /// <summary>
        /// LitrosCapacidad's setter notifies this property too.
        /// </summary>
        public string LitrosCapacidadString
        {
            get
            {
                // A value is cut to whole litres by decimal.ToInt64. It truncates toward zero and
                // throws OverflowException outside the long range.
                if (LitrosCapacidad.HasValue)
                {
                    var culture = CultureInfo.GetCultureInfo("es-ES");
                    var litrosEntero = decimal.ToInt64(LitrosCapacidad.Value);
                    // "##,#" groups thousands with the es-ES separator, so 12345.9 becomes 12345
                    // and prints as "12.345". The pattern has no mandatory digit, so 0 prints as
                    // an empty string and leaves only the label and the unit.
                    var litrosFormateado = $"{litrosEntero.ToString("##,#", culture)}";

                    return string.Format($"{AppResource.CapacidadMaxima} {litrosFormateado} {AppResource.Litro}");
                }

                // A null capacity interpolates as empty, so the result is the label plus a
                // trailing space, with no unit.
                return string.Format($"{AppResource.CapacidadMaxima} {LitrosCapacidad}");
            }
        }

        public string CantidadActualString
        {
            get
            {
                // Null, zero and negative quantities all fall through to the final return, which
                // shows 0. A positive fraction such as 0.4 enters this branch and still truncates
                // to 0.
                if (CantidadActual.HasValue && CantidadActual > 0)
                {
                    var culture = CultureInfo.GetCultureInfo("es-ES");
                    var cantidadEntero = decimal.ToInt64(CantidadActual.Value);
                    // "#,0" keeps one mandatory digit, so 1500.75 prints as "1.500" and a
                    // truncated 0 prints as "0".
                    var cantidadFormateado = $"{cantidadEntero.ToString("#,0", culture)}";

                    return string.Format($"{AppResource.CantidadActual} {cantidadFormateado} {AppResource.Litro}");
                }

                // The literal 0 is interpolated before string.Format runs, so the result is the
                // quantity label, then 0, then the litre unit.
                return string.Format($"{AppResource.CantidadActual} {0} {AppResource.Litro}");
            }
        }

        public string ProductoActualString
        {
            get
            {
                // Null and empty names both choose the no-product text; a whitespace-only name is
                // shown as it is.
                if (!string.IsNullOrEmpty(_productoNombre))
                {
                    return $"{AppResource.Producto} {_productoNombre}";
                }

                return string.Format($"{AppResource.NoContieneProducto}");
            }
        }

        public string FechaInicializacionString
        {
            get
            {
                // Formats day, month, four-digit year and 24-hour time. In a custom format, "/"
                // and ":" take the current culture's date and time separators, so the output can
                // vary by culture.
                if (_fechaInicializacion.HasValue)
                    return string.Format($"{AppResource.FechaInicializacion} {string.Format("{0:dd/MM/yyyy HH:mm}", _fechaInicializacion)}");

                return string.Empty;
            }
        }

        public string GradoString
        {
            get
            {
                // Only null counts as missing; an empty grade still yields the Grado label and a
                // space.
                if (_grado != null)
                    return $"{AppResource.Grado} {Grado}";

                return string.Empty;
            }
        }

        /// <summary>
        /// The rules are checked in order and independently as the caller enumerates, so one
        /// container can produce several messages.
        /// </summary>
        public override IEnumerable<string> ValidateEntity()
        {
            // IsNullOrEmpty lets whitespace-only codes and names pass, unlike the
            // IsNullOrWhiteSpace checks in the area entities. The message names the field with
            // nameof, so it holds the literal Codigo or Nombre rather than a resource label.
            if (string.IsNullOrEmpty(this.Codigo))
            {
                yield return string.Format($"{AppResource.ErrorCampoObligatorio} {nameof(this.Codigo)} {AppResource.EsObligatorio}");
            }

            if (string.IsNullOrEmpty(this.Nombre))
            {
                yield return string.Format($"{AppResource.ErrorCampoObligatorio} {nameof(this.Nombre)} {AppResource.EsObligatorio}");
            }

            // Null and 0 both count as missing, while negative capacities pass this rule.
            if (!this.LitrosCapacidad.HasValue || this.LitrosCapacidad == 0)
            {
                yield return string.Format($"{AppResource.ErrorCampoObligatorio} {AppResource.Envases_LitrosCapacidad} {AppResource.EsObligatorio}");
            }

            if (!this.LitrosMaximoLlenado.HasValue || this.LitrosMaximoLlenado == 0)
            {
                yield return string.Format($"{AppResource.ErrorCampoObligatorio} {AppResource.Envases_LitrosMaximoLlenado} {AppResource.EsObligatorio}");
            }

            // Runs even when the earlier checks failed. Capacity 0 with a maximum fill of 5 gives
            // both the missing-capacity message and this one. Capacity 1000 with a maximum fill of
            // 1200 gives only this one.
            if (this.LitrosCapacidad.HasValue && this.LitrosMaximoLlenado.HasValue && this.LitrosMaximoLlenado > this.LitrosCapacidad)
            {
                yield return AppResource.Envases_MaximoLlenadoMayorQueCapacidad;
            }

            if (!this.IdTipoEnvase.HasValue)
            {
                yield return string.Format($"{AppResource.ErrorCampoObligatorio} {AppResource.Envases_TipoEnvase} {AppResource.EsObligatorio}");
            }

            // Only an explicit 0 is rejected; a null IdSeccion compares false with 0 and passes.
            if (this.IdSeccion == 0)
            {
                yield return AppResource.Envases_IdSeccion;
            }
        }
    }
}
