/*
 * Holds an operation state with a code and a name on top of SearcherEntidad. Each setter raises a
 * change notification, and the entity shows itself by its Id.
 */
using Rendara.StandardEntities;

namespace BravoVia.Model.EstadoOperacion
{
	public class EstadoOperacionEntity : SearcherEntidad
	{
		#region Propiedades privadas
		private string _codigo;
		private string _nombre;
		#endregion

		#region Constructor
		public EstadoOperacionEntity() : base()
		{

		}
		#endregion

		#region Propiedades públicas
		public string Codigo
		{
			get
			{
				return _codigo;
			}
			set
			{
				_codigo = value;
				OnPropertyChanged("Codigo");
			}
		}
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
		/// <summary>
		/// Displays the Id as text, not Codigo or Nombre.
		/// </summary>
		public override string DisplayValue
		{
			get { return Id.ToString(); }
		}

		#endregion
	}
}
