/*
 * Defines an operation type: name, description, nullable origin and destination kinds, lot
 * generation flags, a flag and link for an escandallo type, a modifiable flag, and the list of
 * analytic types attached to it. Setters notify their own property. The GeneraLoteEnDestino setter
 * also clears GeneraLoteManual when lot generation at the destination is turned off.
 * IsTipoOperacionSinOrigen is derived from Origen on each read. ValidateEntity collects every rule
 * the entity breaks as user-facing messages.
 */
using Rendara.StandardEntities;
using BravoVia.Resources;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BravoVia.Model.EntidadesQuatera.TiposOperaciones
{
    public class TipoOperacionEntity : SearcherEntidad
    {
        #region Propiedades privadas
        private string _nombre;
        private string _descripcion;
        /// <summary>
        /// Nullable enum, so null means no origin chosen, and ValidateEntity reports that case.
        /// </summary>
        private TipoProcesoOrigen? _origen;
        private TipoProcesoDestino? _destino;
        private bool _generaLoteEnDestino;
        /// <summary>
        /// Three states. It is forced to false, not null, whenever GeneraLoteEnDestino is set to
        /// false.
        /// </summary>
        private bool? _generaLoteManual;
        private bool _necesitaEscandallo;
        /// <summary>
        /// The escandallo type id and name are stored independently of NecesitaEscandallo; nothing
        /// here requires one when the flag is true.
        /// </summary>
        private int? _idTipoEscandallo;
        private string _nombreTipoEscandallo;
        private bool _modificable;
        /// <summary>
        /// Null until assigned. Adding or removing items raises the collection's own events, not a
        /// TiposAnaliticas notification, which only fires when the whole collection is replaced.
        /// </summary>
        private ObservableCollection<TipoOperacionTipoAnaliticaEntity> _tiposAnaliticas;

        #endregion

        #region Propiedades públicas
        public string Nombre
        {
            get
            {
                return _nombre;
            }

            set
            {
                _nombre = value;
                OnPropertyChanged("Nombre");
            }
        }

        public string Descripcion
        {
            get
            {
                return _descripcion;
            }

            set
            {
                _descripcion = value;
                OnPropertyChanged("Descripcion");
            }
        }

        public TipoProcesoOrigen? Origen
        {
            get
            {
                return _origen;
            }

            set
            {
                _origen = value;
                OnPropertyChanged("Origen");
            }
        }

        public TipoProcesoDestino? Destino
        {
            get
            {
                return _destino;
            }

            set
            {
                _destino = value;
                OnPropertyChanged("Destino");
            }
        }

        public bool GeneraLoteEnDestino
        {
            get
            {
                return _generaLoteEnDestino;
            }

            set
            {
                _generaLoteEnDestino = value;

                // Setting the flag to false also sets GeneraLoteManual to false, and that
                // notification is raised before this property's own. Setting it to true leaves
                // GeneraLoteManual as it was, for example null stays null.
                if (GeneraLoteEnDestino.Equals(false))
                    GeneraLoteManual = false;

                OnPropertyChanged("GeneraLoteEnDestino");
            }
        }

        public bool? GeneraLoteManual
        {

            get
            {
                return _generaLoteManual;
            }

            set
            {
                _generaLoteManual = value;
                OnPropertyChanged("GeneraLoteManual");
            }
        }

        public bool NecesitaEscandallo
        {
            get
            {
                return _necesitaEscandallo;
            }

            set
            {
                _necesitaEscandallo = value;
                OnPropertyChanged("NecesitaEscandallo");
            }
        }

        public int? IdTipoEscandallo
        {
            get
            {
                return _idTipoEscandallo;
            }

            set
            {
                _idTipoEscandallo = value;
                OnPropertyChanged("IdTipoEscandallo");
            }
        }

        public string NombreTipoEscandallo
        {
            get
            {
                return _nombreTipoEscandallo;
            }

            set
            {
                _nombreTipoEscandallo = value;
                OnPropertyChanged("NombreTipoEscandallo");
            }
        }

        public bool Modificable
        {
            get
            {
                return _modificable;
            }

            set
            {
                _modificable = value;
                OnPropertyChanged("Modificable");
            }
        }

        public ObservableCollection<TipoOperacionTipoAnaliticaEntity> TiposAnaliticas
        {
            get
            {
                return _tiposAnaliticas;
            }

            set
            {
                _tiposAnaliticas = value;
                OnPropertyChanged("TiposAnaliticas");
            }
        }

        public bool IsTipoOperacionSinOrigen
        {
            get
            {
                // True only for the three listed origins. A null Origen compares unequal to each
                // of them, so it gives false, and so does any other origin such as the
                // destination-style kinds.
                return (Origen == TipoProcesoOrigen.SinEnvaseOrigen) || (Origen == TipoProcesoOrigen.Recuento) || (Origen == TipoProcesoOrigen.Regularizacion);
            }
        }
        public override string DisplayValue
        {
            get { return Id.ToString(); }
        }


		/// <summary>
		/// A lazy iterator that keeps checking after a failure, so all broken rules are reported.
		/// For example, a non-modifiable entity with no name and no origin yields three messages,
		/// and four if Destino is also null.
		/// </summary>
		public override IEnumerable<string> ValidateEntity()
		{
			// A non-modifiable type produces this message even when every other field is valid.
			if (!Modificable)
				yield return AppResource.OperacionesTrazabilidad_MensajeEntidadNoModificable;

			if ((string.IsNullOrWhiteSpace(Nombre)))
                yield return AppResource.OperacionesTrazabilidad_DebeEspecificarNombre;

            if (!Origen.HasValue)
                yield return AppResource.OperacionesTrazabilidad_DebeEspecificarOrigen;

            if (!Destino.HasValue)
                yield return AppResource.OperacionesTrazabilidad_DebeEspecificarDestino;
        }
        #endregion
    }
}
