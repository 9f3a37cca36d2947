/*
 * Holds a product or service record on top of SearcherEntidad: name, code, description, an
 * optional cost, three optional rates and a unit of measure. Each setter stores the value and
 * raises a change notification with its property name. The display value is the name.
 */
using Rendara.StandardEntities;
using System;

namespace BravoVia.Model.EntidadesQuatera.ERP.Productos
{
	public class ProductoServicioEntity : SearcherEntidad
	{
		#region Propiedades privadas
		private string _nombre;

		private string _codigo;

		private string _descripcion;

		/// <summary>
		/// Double? lets null mean no cost entered, which is kept apart from a real cost of 0.
		/// </summary>
		private Double? _coste;

		/// <summary>
		/// The three rates are independent slots; nothing in this class picks or orders among them.
		/// </summary>
		private Double? _tarifa1;

		private Double? _tarifa2;

		private Double? _tarifa3;

		private string _unidadMedida;
		#endregion

		#region Constructor
		public ProductoServicioEntity() : base()
		{


		}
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

		public Double? Coste
		{
			get
			{
				return _coste;
			}

			set
			{
				_coste = value;
				OnPropertyChanged("Coste");
			}
		}

		public Double? Tarifa1
		{
			get
			{
				return _tarifa1;
			}

			set
			{
				_tarifa1 = value;
				OnPropertyChanged("Tarifa1");
			}
		}

		public Double? Tarifa2
		{
			get
			{
				return _tarifa2;
			}

			set
			{
				_tarifa2 = value;
				OnPropertyChanged("Tarifa2");
			}
		}

		public Double? Tarifa3
		{
			get
			{
				return _tarifa3;
			}

			set
			{
				_tarifa3 = value;
				OnPropertyChanged("Tarifa3");
			}
		}

		public string UnidadMedida
		{
			get
			{
				return _unidadMedida;

			}

			set
			{
				_unidadMedida = value;
				OnPropertyChanged("UnidadMedida");
			}
		}

		/// <summary>
		/// Shows Nombre, so an unnamed product displays as null.
		/// </summary>
		public override string DisplayValue
		{
			get { return Nombre; }
		}
		#endregion
	}
}
