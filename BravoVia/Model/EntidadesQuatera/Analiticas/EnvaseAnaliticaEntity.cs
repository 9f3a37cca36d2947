/*
 * Links a container to an analysis type and its value. It holds the raw IdEnvase and
 * IdTipoAnalitica keys alongside the related entity objects. Every setter stores the value and
 * then raises a change notification under the property's name.
 */
using System;
using BravoVia.Model.EntidadesQuatera.Envases;
using Rendara.StandardEntities;

namespace BravoVia.Model.EntidadesQuatera.Analiticas
{
    public class EnvaseAnaliticaEntity : EntidadDominioBaseConId
    {
        /// <summary>
        /// IdEnvase and Envase are stored separately, so assigning one does not update the other.
        /// Code that sets the object must also set the key if both are read.
        /// </summary>
        private Int32 _idEnvase;
        public Int32 IdEnvase
        {
            get
            {
                return this._idEnvase;
            }
            set
            {
                this._idEnvase = value;
                // The notification uses a string literal, so renaming the property means changing
                // this string too, or bindings stop updating.
                OnPropertyChanged("IdEnvase");
            }
        }

        private Int32 _idTipoAnalitica;
        public Int32 IdTipoAnalitica
        {
            get
            {
                return this._idTipoAnalitica;
            }
            set
            {
                this._idTipoAnalitica = value;
                OnPropertyChanged("IdTipoAnalitica");
            }
        }

        private EnvasesEntity _envase;
        public EnvasesEntity Envase
        {
            get
            {
                return this._envase;
            }
            set
            {
                this._envase = value;
                OnPropertyChanged("Envase");
            }
        }

        private TipoAnaliticaEntity _tipoAnalitica;
        public TipoAnaliticaEntity TipoAnalitica
        {
            get
            {
                return this._tipoAnalitica;
            }
            set
            {
                this._tipoAnalitica = value;
                OnPropertyChanged("TipoAnalitica");
            }
        }

        private AnaliticaValorEntity _analiticaValor;
        public AnaliticaValorEntity AnaliticaValor
        {
            get
            {
                return this._analiticaValor;
            }
            set
            {
                this._analiticaValor = value;
                OnPropertyChanged("AnaliticaValor");
            }
        }
    }
}
