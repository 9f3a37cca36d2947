/*
 * Holds a person record on top of SearcherEntidad: identifying and personal details, department
 * and role ids with their names, optional user and group links, a synchronisation id, a daily time
 * band, a tax id, a geolocation flag and raw signature and photo bytes. Every setter stores the
 * value as given and then raises a change notification carrying the property's name, so bound
 * views re-read it. No setter validates, trims or converts anything. The entity shows itself by
 * its numeric Id rather than by its name.
 */
using System;
using Rendara.StandardEntities;
using Newtonsoft.Json;

namespace BravoVia.Model.EntidadesQuatera.ERP
{
	public class PersonaEntity : SearcherEntidad
	{
		#region Propiedades privadas
		/// <summary>
		/// Plain int, so it reads 0 until it is assigned; nothing here enforces uniqueness.
		/// </summary>
		private int _numero;
		private string _nombre;
		private string _genero;
		private string _idioma;
		private string _nacionalidad;
		private string _lugarNacimiento;
		/// <summary>
		/// Nullable, so null stands for an unknown birth date rather than DateTime.MinValue.
		/// </summary>
		private DateTime? _fechaNacimiento;
		private string _estadoCivil;
		/// <summary>
		/// Date paired with EstadoCivil; the two setters are independent, so changing one leaves
		/// the other untouched.
		/// </summary>
		private DateTime? _fechaCambioEC;
		/// <summary>
		/// Non-nullable id that reads 0 until set. In contrast, IdUsuario and IdGrupo below can be
		/// null when there is no link.
		/// </summary>
		private int _idDepartamento;
		private string _nombreDepartamento;
		private int _idRol;
		private string _nombreRol;
		private int? _idUsuario;
		private int? _idGrupo;
		private string _idSincronizacion;
		/// <summary>
		/// Start, end and frequency of the time band are three independent nullable values. Nothing
		/// here ties them together, so any of them can be null while the others are set.
		/// </summary>
		private TimeSpan? _inicioFranjaHoraria;
		private TimeSpan? _finFranjaHoraria;
		private TimeSpan? _frecuenciaFranjaHoraria;
		private string _nif;
		/// <summary>
		/// Three states: true, false, or null when the value is not known.
		/// </summary>
		private bool? _tieneGeoLocalizacion;
		private int? _idPresentacionEDIFACTModelo511;
		/// <summary>
		/// Firma and Imagen hold the bytes of the signature and of the photo.
		/// </summary>
		private byte[] _firma;
		private byte[] _imagen;
		#endregion

		#region Constructor
		public PersonaEntity() : base()
		{

		}
		#endregion

		#region Propiedades públicas
		public int Numero
		{
			get
			{
				return _numero;
			}

			set
			{
				_numero = value;
				// The string passed here must match the property name exactly, because listeners
				// match on it. Renaming a property without updating this literal silently stops
				// its notifications.
				OnPropertyChanged("Numero");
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

		public string Genero
		{
			get
			{
				return _genero;
			}

			set
			{
				_genero = value;
				OnPropertyChanged("Genero");
			}
		}

		public string Idioma
		{
			get
			{
				return _idioma;
			}

			set
			{
				_idioma = value;
				OnPropertyChanged("Idioma");
			}
		}

		public string Nacionalidad
		{
			get
			{
				return _nacionalidad;
			}

			set
			{
				_nacionalidad = value;
				OnPropertyChanged("Nacionalidad");
			}
		}

		public string LugarNacimiento
		{
			get
			{
				return _lugarNacimiento;
			}

			set
			{
				_lugarNacimiento = value;
				OnPropertyChanged("LugarNacimiento");
			}
		}

		public DateTime? FechaNacimiento
		{
			get
			{
				return _fechaNacimiento;
			}

			set
			{
				_fechaNacimiento = value;
				OnPropertyChanged("FechaNacimiento");
			}
		}

		public string EstadoCivil
		{
			get
			{
				return _estadoCivil;
			}

			set
			{
				_estadoCivil = value;
				OnPropertyChanged("EstadoCivil");
			}
		}

		public DateTime? FechaCambioEC
		{
			get
			{
				return _fechaCambioEC;
			}

			set
			{
				_fechaCambioEC = value;
				OnPropertyChanged("FechaCambioEC");
			}
		}

		public int IdDepartamento
		{
			get
			{
				return _idDepartamento;
			}

			set
			{
				_idDepartamento = value;
				OnPropertyChanged("IdDepartamento");
			}
		}

		public string NombreDepartamento
		{
			get
			{
				return _nombreDepartamento;
			}

			set
			{
				_nombreDepartamento = value;
				OnPropertyChanged("NombreDepartamento");
			}
		}

		public int IdRol
		{
			get
			{
				return _idRol;
			}

			set
			{
				_idRol = value;
				OnPropertyChanged("IdRol");
			}
		}

		public string NombreRol
		{
			get
			{
				return _nombreRol;
			}

			set
			{
				_nombreRol = value;
				OnPropertyChanged("NombreRol");
			}
		}

		public int? IdUsuario
		{
			get
			{
				return _idUsuario;
			}

			set
			{
				_idUsuario = value;
				OnPropertyChanged("IdUsuario");
			}
		}

		public int? IdGrupo
		{
			get
			{
				return _idGrupo;
			}

			set
			{
				_idGrupo = value;
				OnPropertyChanged("IdGrupo");
			}
		}

		public string IdSincronizacion
		{
			get
			{
				return _idSincronizacion;
			}

			set
			{
				_idSincronizacion = value;
				OnPropertyChanged("IdSincronizacion");
			}
		}

		public TimeSpan? InicioFranjaHoraria
		{
			get
			{
				return _inicioFranjaHoraria;
			}

			set
			{
				_inicioFranjaHoraria = value;
				OnPropertyChanged("InicioFranjaHoraria");
			}
		}

		public TimeSpan? FinFranjaHoraria
		{
			get
			{
				return _finFranjaHoraria;
			}

			set
			{
				_finFranjaHoraria = value;
				OnPropertyChanged("FinFranjaHoraria");
			}
		}

		public TimeSpan? FrecuenciaFranjaHoraria
		{
			get
			{
				return _frecuenciaFranjaHoraria;
			}

			set
			{
				_frecuenciaFranjaHoraria = value;
				OnPropertyChanged("FrecuenciaFranjaHoraria");
			}
		}

		public string Nif
		{
			get
			{
				return _nif;
			}

			set
			{
				_nif = value;
				OnPropertyChanged("Nif");
			}
		}

		public bool? TieneGeoLocalizacion
		{
			get
			{
				return _tieneGeoLocalizacion;
			}

			set
			{
				_tieneGeoLocalizacion = value;
				OnPropertyChanged("TieneGeoLocalizacion");
			}
		}

		public int? IdPresentacionEDIFACTModelo511
		{
			get
			{
				return _idPresentacionEDIFACTModelo511;
			}

			set
			{
				_idPresentacionEDIFACTModelo511 = value;
				OnPropertyChanged("IdPresentacionEDIFACTModelo511");
			}
		}

		/// <summary>
		/// The setter stores the array reference it receives. Changing bytes inside that array
		/// afterwards raises no notification; only assigning a new array does.
		/// </summary>
		public byte[] Firma
		{
			get
			{
				return _firma;
			}

			set
			{
				_firma = value;
				OnPropertyChanged("Firma");
			}
		}

		public byte[] Imagen
		{
			get
			{
				return _imagen;
			}

			set
			{
				_imagen = value;
				OnPropertyChanged("Imagen");
			}
		}

		public override string DisplayValue
		{
			// Display is the Id as text, for example "42", not Nombre.
			get { return Id.ToString(); }
		}

		#endregion
	}
}
