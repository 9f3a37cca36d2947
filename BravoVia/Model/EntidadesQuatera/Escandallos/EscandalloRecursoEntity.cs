/*
 * Holds one resource line of an escandallo, made of a RecursoEntity and the units of it used, with
 * a change notification on each setter. It converts implicitly to an OperacionRecursoEntity.
 */
using Rendara.StandardEntities;
using BravoVia.Model.EntidadesQuatera.Recursos;
using BravoVia.Model.Operaciones.EntidadQuatera;

namespace BravoVia.Model.EntidadesQuatera.Escandallos
{
    public class EscandalloRecursoEntity : SearcherEntidad
    {
        #region Variables
        private int _idEscandallo;
        private RecursoEntity _recurso; 
        private decimal _unds;
        #endregion Variables

        #region Propiedades públicas

        public int IdEscandallo
        {
            get { return _idEscandallo; }
            set { _idEscandallo = value; OnPropertyChanged("IdEscandallo"); }
        }

        public RecursoEntity Recurso
        {
            get { return _recurso; }
            set { _recurso = value; OnPropertyChanged("Recurso"); }
        }

        public decimal Unds
        {
            get { return _unds; }
            set { _unds = value; OnPropertyChanged("Unds"); }
        }

        public override string DisplayValue
        {
            get { return Id.ToString(); }
        }

        #endregion Propiedades públicas
        
        #region Métodos públicos

        /// <summary>
        /// Fills IdRecurso from Recurso.Id, sets Recurso to the same Recurso, and copies Unds as
        /// Unidades. Id and IdEscandallo are not carried. A null source or a null Recurso throws
        /// NullReferenceException before any object is returned.
        /// </summary>
        public static implicit operator OperacionRecursoEntity(EscandalloRecursoEntity escandallo)
        {
            return new OperacionRecursoEntity()
            {
                IdRecurso = escandallo.Recurso.Id,
                Recurso = escandallo.Recurso,
                Unidades = escandallo.Unds
            };
        }
        #endregion Métodos públicos
    }
}
