/*
 * Describes an analysis type with a name, a description, a unit of measure and an editability
 * flag, and notifies on every property change. Its display text is its Id. ValidateEntity returns
 * the messages explaining why it fails validation, and the sequence is empty when it passes.
 */
using System;
using System.Collections.Generic;
using Rendara.StandardEntities;
using BravoVia.Resources;

namespace BravoVia.Model.EntidadesQuatera.Analiticas
{
    public class TipoAnaliticaEntity : SearcherEntidad
    {
        private string _nombre;
        public string Nombre
        {
            get
            {
                return this._nombre;
            }
            set
            {
                this._nombre = value;
                this.OnPropertyChanged("Nombre");
            }
        }

        private string _descripcion;
        public string Descripcion
        {
            get
            {
                return this._descripcion;
            }
            set
            {
                this._descripcion = value;
                this.OnPropertyChanged("Descripcion");
            }
        }

        private Int32 _idUndMedida;
        public Int32 IdUndMedida
        {
            get
            {
                return this._idUndMedida;
            }
            set
            {
                this._idUndMedida = value;
                this.OnPropertyChanged("IdUndMedida");
            }
        }

        private string _undMedidaNombre;
        public string UndMedidaNombre
        {
            get
            {
                return this._undMedidaNombre;
            }
            set
            {
                this._undMedidaNombre = value;
                this.OnPropertyChanged("UndMedidaNombre");
            }
        }

        /// <summary>
        /// This flag is false by default, so a new instance fails the first validation check until
        /// Modificable is set to true.
        /// </summary>
        private bool _modificable;
        public bool Modificable
        {
            get
            {
                return this._modificable;
            }
            set
            {
                this._modificable = value;
                this.OnPropertyChanged("Modificable");
            }
        }

        /// <summary>
        /// Shows the numeric Id as text rather than Nombre; for example, Id 12 gives "12".
        /// </summary>
        public override string DisplayValue => this.Id.ToString();

        /// <summary>
        /// As an iterator, the checks run only while the caller enumerates, and they do not stop at
        /// the first problem. With Modificable false, Nombre "  " and IdUndMedida 0, all three
        /// messages are yielded in this order.
        /// </summary>
        public override IEnumerable<string> ValidateEntity()
        {
            if (this.Modificable == false)
            {
                yield return AppResource.TiposAnaliticas_MensajeEntidadNoModificable;
            }
            if (string.IsNullOrWhiteSpace(this.Nombre))
            {
                yield return AppResource.TiposAnaliticas_DebeEspecificarNombre;
            }
            // A unit id of 0 counts as no unit chosen.
            if (this.IdUndMedida == 0)
            {
                yield return AppResource.TiposAnaliticas_DebeEspecificarUndMedida;
            }
        }
    }
}
