/*
 * Links an analytic type to an operation type. It derives from EntidadDominioBase rather than
 * SearcherEntidad, so it has no display value or validation of its own. It holds the analytic
 * type's id, name and unit, a process type id, a flag and the optional calculation kind.
 * GestorCalculosAnaliticas reads that calculation kind to choose how a destination analytic value
 * is derived from the origin.
 */
using Rendara.StandardEntities;

namespace BravoVia.Model.EntidadesQuatera.TiposOperaciones
{
    public class TipoOperacionTipoAnaliticaEntity : EntidadDominioBase
    {
		#region Propiedades privadas
		private int _idTipoAnalitica;
		private string _nombreTipoAnalitica;
		private string _undMedidaTipoAnalitica;
        private int _idTipoProceso;
        /// <summary>
        /// GestorCalculosAnaliticas.Calcular does not consult this flag; it dispatches only on
        /// CalculoAPartirOrigen.
        /// </summary>
        private bool _resultadoCalculadoAPartirOrigen;
        /// <summary>
        /// Null here is treated as SinEspecificar by GestorCalculosAnaliticas.Calcular. With
        /// SinEspecificar the base result is returned with Calculado set to false.
        /// </summary>
        private TipoCalculoAnaliticaAPartirOrigen? _calculoAPartirOrigen;
		#endregion

		#region Propiedades públicas
		public int IdTipoAnalitica
        {
            get
            {
                return _idTipoAnalitica;
            }

            set
            {
                _idTipoAnalitica = value;
                OnPropertyChanged("IdTipoAnalitica");
            }
        }

        public string NombreTipoAnalitica
        {
            get
            {
                return _nombreTipoAnalitica;
            }

            set
            {
                _nombreTipoAnalitica = value;
                OnPropertyChanged("NombreTipoAnalitica");
            }
        }

        public string UndMedidaTipoAnalitica
        {
            get
            {
                return _undMedidaTipoAnalitica;
            }

            set
            {
                _undMedidaTipoAnalitica = value;
                OnPropertyChanged("UndMedidaTipoAnalitica");
            }
        }

        public int IdTipoProceso
        {
            get
            {
                return _idTipoProceso;
            }

            set
            {
                _idTipoProceso = value;
                OnPropertyChanged("IdTipoProceso");
            }
        }

        public bool ResultadoCalculadoAPartirOrigen
        {
            get
            {
                return _resultadoCalculadoAPartirOrigen;
            }

            set
            {
                _resultadoCalculadoAPartirOrigen = value;
                OnPropertyChanged("ResultadoCalculadoAPartirOrigen");
            }
        }

        public TipoCalculoAnaliticaAPartirOrigen? CalculoAPartirOrigen
		{
			get
			{
				return _calculoAPartirOrigen;
			}

			set
			{
				_calculoAPartirOrigen = value;
				OnPropertyChanged("CalculoAPartirOrigen");
			}
		}

		#endregion
	}

}
