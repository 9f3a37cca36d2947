/*
 * Describes a location inside an area, linked to it by IdArea. It holds a code, name, color
 * string, position and size as doubles, an ordering Index, a nullable IdAlmacen with its name, and
 * a collection of SeccionesEntity. Each setter calls OnPropertyChanged for its own property. The
 * constructor creates Secciones so it is not null after construction, and ValidateEntity yields
 * one message for each blank code, name or color.
 */
using Rendara.StandardEntities;
using BravoVia.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BravoVia.Model.EntidadesQuatera.Areas
{
    public class LocalizacionesEntity : SearcherEntidad
    {
        private int _idArea;
        private string _nombre;
        private string _codigo;
        private string _color;
        /// <summary>
        /// Coordinates and size have no range checks here, so negative or zero values are stored
        /// and pass validation.
        /// </summary>
        private double _xCoord;
        private double _yCoord;
        private double _width;
        private double _height;
        private ObservableCollection<SeccionesEntity> _secciones;
        private int _index;
        private DateTime? _fechaModificacion;
        /// <summary>
        /// Nullable here, while AreasEntity.IdAlmacen is a plain int, so a location can hold no
        /// value at all.
        /// </summary>
        private int? _idAlmacen;
        private string _nombreAlmacen;

        public int IdArea
        {
            get { return _idArea; }
            set { _idArea = value; OnPropertyChanged(nameof(IdArea)); }
        }

        public string Nombre
        {
            get { return _nombre; }
            set { _nombre = value; OnPropertyChanged(nameof(Nombre)); }
        }

        public string Codigo
        {
            get { return _codigo; }
            set { _codigo = value; OnPropertyChanged(nameof(Codigo)); }
        }

        public string Color
        {
            get { return _color; }
            set { _color = value; OnPropertyChanged(nameof(Color)); }
        }

        public double XCoord
        {
            get { return _xCoord; }
            set { _xCoord = value; OnPropertyChanged(nameof(XCoord)); }
        }

        public double YCoord
        {
            get { return _yCoord; }
            set { _yCoord = value; OnPropertyChanged(nameof(YCoord)); }
        }

        public double Width
        {
            get { return _width; }
            set { _width = value; OnPropertyChanged(nameof(Width)); }
        }

        public double Height
        {
            get { return _height; }
            set { _height = value; OnPropertyChanged(nameof(Height)); }
        }

        public DateTime? FechaModificacion
        {
            get { return _fechaModificacion; }
            set { _fechaModificacion = value; OnPropertyChanged(nameof(FechaModificacion)); }
        }

        public int? IdAlmacen
        {
            get { return _idAlmacen; }
            set { _idAlmacen = value; OnPropertyChanged(nameof(IdAlmacen)); }
        }

        public int Index
        {
            get { return _index; }
            set { _index = value; OnPropertyChanged(nameof(Index)); }
        }

        public ObservableCollection<SeccionesEntity> Secciones
        {
            get { return _secciones; }
            set { _secciones = value; OnPropertyChanged(nameof(Secciones)); }
        }

        public string NombreAlmacen
        {
            get { return _nombreAlmacen; }
            set { _nombreAlmacen = value; OnPropertyChanged(nameof(NombreAlmacen)); }
        }

        public override string DisplayValue => Id.ToString();

        /// <summary>
        /// Assigned through the property, so the new collection is also announced. A later
        /// assignment can still replace it with null.
        /// </summary>
        public LocalizacionesEntity()
        {
            Secciones = new ObservableCollection<SeccionesEntity>();
        }

        /// <summary>
        /// Only these three fields are checked, each with IsNullOrWhiteSpace. An IdArea of 0 and
        /// any geometry pass. For example, Color "" together with Nombre " " yields two messages.
        /// </summary>
        public override IEnumerable<string> ValidateEntity()
        {
            if (string.IsNullOrWhiteSpace(Codigo))
            {
                yield return AppResource.Localizaciones_DebeEspecificarCodigoLocalizacion;
            }

            if (string.IsNullOrWhiteSpace(Nombre))
            {
                yield return AppResource.Localizaciones_DebeEspecificarNombreLocalizacion;
            }

            if (string.IsNullOrWhiteSpace(Color))
            {
                yield return AppResource.Localizaciones_DebeEspecificarColorLocalizacion;
            }
        }
    }
}
