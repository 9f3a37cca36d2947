/*
 * Defines a warehouse entity on top of SearcherEntidad with a description, a principal flag, a
 * code and an optional id for a new principal warehouse. Each setter stores its value and then
 * raises a change notification under the property's name, and the entity shows itself by its code.
 */
using Rendara.StandardEntities;

namespace BravoVia.Model.EntidadesQuatera.Almacen.Almacen
{
	public class AlmacenEntity : SearcherEntidad
	{
		#region Propiedades privadas
		private string _descripcion;
		private bool _principal;
		private string _codigo;
		/// <summary>
		/// Nullable, so null means no new principal warehouse has been given, which is distinct
		/// from id 0.
		/// </summary>
		private int? _idNuevoAlmacenPrincipal;
		#endregion

		#region Constructor
		public AlmacenEntity() : base()
		{


		}
		#endregion

		#region Propiedades públicas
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

		public bool Principal
		{
			get
			{
				return _principal;
			}

			set
			{
				_principal = value;
				OnPropertyChanged("Principal");
			}
		}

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

		public int? IdNuevoAlmacenPrincipal
		{
			get
			{
				return _idNuevoAlmacenPrincipal;
			}

			set
			{
				_idNuevoAlmacenPrincipal = value;
				OnPropertyChanged("IdNuevoAlmacenPrincipal");
			}
		}

		/// <summary>
		/// Returns Codigo as is, so an entity with no code shows as null.
		/// </summary>
		public override string DisplayValue
		{
			get { return Codigo; }
		}
		#endregion
	}
}
