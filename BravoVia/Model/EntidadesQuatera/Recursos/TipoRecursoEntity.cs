/*
 * Holds a resource type with a name and description, each setter raising its change notification,
 * and no explicit constructor. It shows itself by its Id. Validation yields a single message when
 * the name is null, empty or whitespace.
 */
using Rendara.StandardEntities;
using BravoVia.Resources;
using System.Collections.Generic;


namespace BravoVia.Model.EntidadesQuatera.Recursos
{
    public class TipoRecursoEntity : SearcherEntidad
    {
        #region Propiedades privadas
        private string _nombre;
        private string _descripcion;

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

        public override string DisplayValue
        {
            get { return Id.ToString(); }
        }

		/// <summary>
		/// A lazy iterator: the check runs only when enumerated, and no yielded item means the type
		/// is valid.
		/// </summary>
		public override IEnumerable<string> ValidateEntity()
		{
            if ((string.IsNullOrWhiteSpace(Nombre)))
                yield return AppResource.TiposRecursos_DebeEspecificarNombre;
        }

		#endregion
	}
}
