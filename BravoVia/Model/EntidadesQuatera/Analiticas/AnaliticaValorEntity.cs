/*
 * Holds one analytic value: a free-text value, a decimal value and the analytic type it belongs
 * to, and each setter calls OnPropertyChanged for its own property. Setting TipoAnalitica copies
 * the type's name and unit into their own properties. ValorAnaliticaString renders ValorNumerico
 * with fixed separators, so ValorNumerico's setter also announces that text.
 */
using Rendara.StandardEntities;
using BravoVia.Model.Operaciones.EntidadQuatera;
using System.Collections.ObjectModel;
using System.Globalization;

namespace BravoVia.Model.EntidadesQuatera.Analiticas
{
    public class AnaliticaValorEntity : SearcherEntidad
    {
        private string _valorGenerico;
        private decimal _valorNumerico;
        private int _idTipoAnalitica;
        private TipoAnaliticaEntity _tipoAnalitica;
        private ObservableCollection<OperacionEntity> _operaciones;
        private bool _calculado;
        private string _nombreTipoAnalitica;
        private string _nombreUnidad;
        private int? _idAGAnaliticaHuerfana;

        public string ValorGenerico
        {
            get { return _valorGenerico; }
            set { _valorGenerico = value; OnPropertyChanged(nameof(ValorGenerico)); }
        }

        public decimal ValorNumerico
        {
            get { return _valorNumerico; }
            // ValorAnaliticaString is computed from this field, so it is announced here too;
            // without that, bound text would keep showing the old number.
            set { _valorNumerico = value; OnPropertyChanged(nameof(ValorNumerico)); OnPropertyChanged(nameof(ValorAnaliticaString)); }
        }

        public TipoAnaliticaEntity TipoAnalitica
        {
            get { return _tipoAnalitica; }
            set {
                _tipoAnalitica = value;
                // The names are copied before TipoAnalitica is announced, and a null type clears
                // both. A later direct assignment to NombreTipoAnalitica or NombreUnidad is kept,
                // and IdTipoAnalitica is never set from the type.
                NombreTipoAnalitica = value?.Nombre;
                NombreUnidad = value?.UndMedidaNombre;

                OnPropertyChanged(nameof(TipoAnalitica));
            }
        }

        public string NombreTipoAnalitica
        {
            get { return _nombreTipoAnalitica; }
            set { _nombreTipoAnalitica = value; OnPropertyChanged(nameof(NombreTipoAnalitica)); }
        }

        public ObservableCollection<OperacionEntity> Operaciones
        {
            get { return _operaciones; }
            set { _operaciones = value; OnPropertyChanged(nameof(Operaciones)); }
        }

        public bool Calculado
        {
            get { return _calculado; }
            set { _calculado = value; OnPropertyChanged(nameof(Calculado)); }
        }

        public int IdTipoAnalitica
        {
            get { return _idTipoAnalitica; }
            set { _idTipoAnalitica = value; OnPropertyChanged(nameof(IdTipoAnalitica)); }
        }

        public string NombreUnidad
        {
            get { return _nombreUnidad; }
            set { _nombreUnidad = value; OnPropertyChanged(nameof(NombreUnidad)); }
        }

        public int? IdAGAnaliticaHuerfana
        {
            get { return _idAGAnaliticaHuerfana; }
            set { _idAGAnaliticaHuerfana = value; OnPropertyChanged(nameof(IdAGAnaliticaHuerfana)); }
        }

        public string ValorAnaliticaString
        {
            get
            {
                // The separators are fixed rather than taken from the current culture, and the
                // group size stays at the NumberFormatInfo default of three.
                var provider = new NumberFormatInfo
                {
                    NumberDecimalSeparator = ",",
                    NumberGroupSeparator = "."
                };

                // Four decimals are always written. For example, 1234.5 gives "1.234,5000" and 0
                // gives "0,0000", and any digits past the fourth decimal are rounded away.
                return ValorNumerico.ToString("#,##0.0000", provider);
            }
        }

        /// <summary>
        /// Shows the numeric Id, not the value or the type name.
        /// </summary>
        public override string DisplayValue => Id.ToString();
    }
}
