/*
 * Presents one operation as a searchable, bindable row: its date and time, type, state, resource,
 * product, origin or destination side, and the volumes moved and held. The class carries
 * DataContract, so Json.NET reads and writes only those members declared here that carry
 * JsonProperty. The JSON key "Fecha" fills FechaUTC, and the string property Fecha is left out.
 * Display texts such as Fecha, Hora and the volume strings are computed from stored values, and
 * the setters of those values also raise change notification for the texts.
 */
using Rendara.StandardEntities;
using Rendara.StandardEntitiesBase;
using Newtonsoft.Json;
using BravoVia.Resources;
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace BravoVia.Model.Operaciones
{
    [DataContract]
    [Serializable]
    public class OperacionesXEntity : SearcherEntidad
    {
        private DateTime? _fechaUTC;
        private DateTime _fechaPlanificacionUTC;
        private string _fecha;
        private string _nombreTipoOperacion;
        private int _idEnvase;
        private string _nombreEstadoOperacion;
        private string _nombreRecurso;
        private int _idTipoOperacion;
        private bool _esDestino;
        private string _operacion;
        private string _producto;
        private decimal _volumenTrasiego;
        private decimal _volumenEnvase;

        /// <summary>
        /// Fecha and Hora are both read from this value, so both are announced when it changes.
        /// </summary>
        [JsonProperty(PropertyName = "Fecha")]
        public DateTime? FechaUTC { get => _fechaUTC;
            set 
            { 
                _fechaUTC = value;
                OnPropertyChanged(nameof(FechaUTC));
                OnPropertyChanged(nameof(Fecha));
                OnPropertyChanged(nameof(Hora));
            } 
        }
        [JsonProperty(PropertyName = "Volumen Envase")]
        public decimal VolumenEnvase { get => _volumenEnvase;
            set 
            { 
                _volumenEnvase = value;
                OnPropertyChanged(nameof(VolumenEnvase));
                OnPropertyChanged(nameof(VolumenEnvaseString));
            } 
        }
        public int IdEnvase { get => _idEnvase; 
            set 
            { 
                _idEnvase = value;
                OnPropertyChanged(nameof(IdEnvase));
            } 
        }
        [JsonProperty]
        public string Producto { get => _producto;
            set 
            { 
                _producto = value;
                OnPropertyChanged(nameof(Producto));
            } 
        }
        [JsonProperty(PropertyName = "Operación")]
        public string Operacion { get => _operacion;
            set 
            { 
                _operacion = value;
                OnPropertyChanged(nameof(Operacion));
            } 
        }
        /// <summary>
        /// Read from the JSON key "Volumen Operación"; VolumenOperacionString is built from it.
        /// </summary>
        [JsonProperty(PropertyName = "Volumen Operación")]
        public decimal VolumenTrasiego { get => _volumenTrasiego;
            set 
            { 
                _volumenTrasiego = value;
                OnPropertyChanged(nameof(VolumenTrasiego));
                OnPropertyChanged(nameof(VolumenOperacionString));
            } 
        }

        #region Properties
        public DateTime FechaPlanificacionUTC { get => _fechaPlanificacionUTC; set { _fechaPlanificacionUTC = value; OnPropertyChanged(nameof(FechaPlanificacionUTC)); } }
        public string NombreTipoOperacion { get => _nombreTipoOperacion; set { _nombreTipoOperacion = value; OnPropertyChanged(nameof(NombreTipoOperacion)); } }

        // Fecha en formato dd/MM/yyyy.
        public string Fecha
        {
            // Formats the nullable date as day/month/year; a null value gives an empty string.
            get
            {
                return $"{_fechaUTC:dd/MM/yyyy}";
            }
            set
            {
                _fecha = value;
                OnPropertyChanged(nameof(Fecha));
            }
        }

        // Hora en formato HH:mm.
        public string Hora
        {
            get
            {
                // Returns the time in 24-hour form, or an empty string when there is no date. The
                // value is formatted as stored, with no time-zone conversion.
                if(_fechaUTC.HasValue)
                {
                    return FechaUTC?.ToString("HH:mm");
                }
                return "";
            }
        }

        public string NombreEstadoOperacion { get => _nombreEstadoOperacion; set { _nombreEstadoOperacion = value; OnPropertyChanged(nameof(NombreEstadoOperacion)); } }
        public string NombreRecurso { get => _nombreRecurso; set { _nombreRecurso = value; OnPropertyChanged(nameof(NombreRecurso)); } }
        public string VolumenOperacionString
        {
            get
            {
                // A nonzero volume is truncated to an int and grouped with the Spanish separator,
                // so 12500.7 becomes "12.500" followed by the Litro label. Volumes outside the int
                // range make ToInt32 throw OverflowException.
                if(VolumenTrasiego != 0)
                {
                    return $"{AppResource.VolumenOperacion} {decimal.ToInt32(VolumenTrasiego).ToString("##,#", CultureInfo.GetCultureInfo("es-ES"))} {AppResource.Litro}";
                }
                // Zero prints the decimal as is, without the unit label.
                return $"{AppResource.VolumenOperacion} {VolumenTrasiego}";
            }
        }
        public string VolumenEnvaseString
        {
            get
            {
                // Same rule as the operation volume: nonzero values are truncated and grouped, and
                // zero is printed plainly without the unit.
                if (VolumenEnvase != 0)
                    return $"{AppResource.VolumenEnvase} {decimal.ToInt32(VolumenEnvase).ToString("##,#", CultureInfo.GetCultureInfo("es-ES"))} {AppResource.Litro}";
                return $"{AppResource.VolumenEnvase} {VolumenEnvase}";
            }
        }
        public string NombreRecursoString
        {
            get
            {
                // Returns an empty string so that no bare label shows when there is no resource
                // name.
                if (string.IsNullOrEmpty(NombreRecurso))
                {
                    return string.Empty;
                }
                return $"{AppResource.RecursoNombre} {NombreRecurso}";
            }
        }
        public int IdTipoOperacion { get => _idTipoOperacion; set { _idTipoOperacion = value; OnPropertyChanged(nameof(IdTipoOperacion)); } }
        [JsonProperty]
        public bool EsDestino
        {
            get => _esDestino;
            set
            {
                _esDestino = value;
                OnPropertyChanged(nameof(EsDestino));
                OnPropertyChanged(nameof(EsDestinoString));
            }
        }
        public string EsDestinoString
        {
            get
            {
                // False maps to the Origen text and true to the Destino text. The format call has
                // no arguments, so the resource text comes back unchanged.
                if (!EsDestino)
                {
                    return string.Format(AppResource.Origen);
                }
                return string.Format(AppResource.Destino);
            }
        }

        #endregion

        /// <summary>
        /// The searcher shows the operation by its numeric Id.
        /// </summary>
        public override string DisplayValue => Id.ToString();
    }
}
