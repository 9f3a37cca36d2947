/*
 * Holds the lot configuration: a date format, two flags for whether the product code and the
 * container code are used, and an integer setting. Every setter raises a property change through
 * the base class. SerializeJson writes the public properties with Newtonsoft.Json, and
 * DeserializeJson reads them back into a new instance.
 */
using BravoVia.Model.EntidadesQuatera.Base.Configuration;
using Newtonsoft.Json;

namespace BravoVia.Model.EntidadesQuatera.Agricola.Lotes
{
    public class ConfiguracionLoteEntity : ConfigurationBase
    {

        private readonly bool CODIGOENVASE = true;
        private readonly int AUTONUMERICO = 6;

        public ConfiguracionLoteEntity()
        {
        }

        /// <summary>
        /// Newtonsoft.Json builds the object through this constructor, matching JSON properties to
        /// its parameters by name without regard to case. A property missing from the JSON gets its
        /// parameter's default: null, false or 0.
        /// </summary>
        [JsonConstructor]
        public ConfiguracionLoteEntity(string formatoFecha, bool codigoProducto, bool codigoEnvase, int autonumerico)
        {
            // The values go through the property setters, so each assignment raises a change
            // notification while the object is still being built.
            FormatoFecha = formatoFecha;
            CodigoProducto = codigoProducto;
            CodigoEnvase = codigoEnvase;
            Autonumerico = autonumerico;
        }



        private string _formatoFecha;

        public string FormatoFecha
        {
            get => _formatoFecha;
            set
            {
                _formatoFecha = value;
                OnPropertyChanged(nameof(FormatoFecha));
            }
        }

        private bool _codigoProducto;

        public bool CodigoProducto
        {
            get => _codigoProducto;
            set
            {
                _codigoProducto = value;
                OnPropertyChanged(nameof(CodigoProducto));
            }
        }

        private bool _codigoEnvase;

        public bool CodigoEnvase
        {
            get => _codigoEnvase;
            set
            {
                _codigoEnvase = value;
                OnPropertyChanged(nameof(CodigoEnvase));
            }
        }

        private int _autonumerico;

        public int Autonumerico
        {
            get => _autonumerico;
            set
            {
                _autonumerico = value;
                OnPropertyChanged(nameof(Autonumerico));
            }
        }

        /// <summary>
        /// Ignores the current instance and returns a new ConfiguracionLoteEntity built from the
        /// text, through the JsonConstructor above.
        /// </summary>
        public override IConfigurationSerializable DeserializeJson(string json)
        {
            return JsonConvert.DeserializeObject<ConfiguracionLoteEntity>(json);
        }

        public override string SerializeJson()
        {
            // Newtonsoft.Json serializes public members by default, so the private readonly fields
            // above are left out of the text.
            return JsonConvert.SerializeObject(this);
        }
    }
}
