/*
 * Describes an area with a name, code, image reference and image bytes, business code and
 * modification time. It is linked through IdAlmacen and holds a collection of
 * LocalizacionesEntity, and each setter calls OnPropertyChanged for its own property.
 * ValidateEntity yields one message for each missing required field, so an empty result means the
 * area passed.
 */
using Rendara.StandardEntities;
using BravoVia.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BravoVia.Model.EntidadesQuatera.Areas
{
    public class AreasEntity : SearcherEntidad
    {
        private string _nombre;
        private string _codigo;
        private string _uriImagen;
        private DateTime? _fechaModificacion;
        private string _codigoNegocio;
        private int _idAlmacen;
        private byte[] _imagen;
        /// <summary>
        /// Starts null. Unlike LocalizacionesEntity's Secciones, no constructor here creates it, so
        /// readers must handle null.
        /// </summary>
        private ObservableCollection<LocalizacionesEntity> _localizaciones;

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

        public string UriImagen
        {
            get { return _uriImagen; }
            set { _uriImagen = value; OnPropertyChanged(nameof(UriImagen)); }
        }

        public DateTime? FechaModficacion
        {
            get { return _fechaModificacion; }
            set { _fechaModificacion = value; OnPropertyChanged(nameof(FechaModficacion)); }
        }

        public string CodigoNegocio
        {
            get { return _codigoNegocio; }
            set { _codigoNegocio = value; OnPropertyChanged(nameof(CodigoNegocio)); }
        }

        public int IdAlmacen
        {
            get { return _idAlmacen; }
            set { _idAlmacen = value; OnPropertyChanged(nameof(IdAlmacen)); }
        }

        public ObservableCollection<LocalizacionesEntity> Localizaciones
        {
            get { return _localizaciones; }
            set { _localizaciones = value; OnPropertyChanged(nameof(Localizaciones)); }
        }

        /// <summary>
        /// Stored alongside UriImagen. Validation checks only UriImagen, so an area that has bytes
        /// but no URI still fails.
        /// </summary>
        public byte[] Imagen
        {
            get { return _imagen; }
            set { _imagen = value; OnPropertyChanged(nameof(Imagen)); }
        }

        public override string DisplayValue => Id.ToString();

        /// <summary>
        /// The checks are lazy and independent, so they run only as the caller enumerates and
        /// several messages can come back. For example, Codigo "  " with IdAlmacen 0 yields both
        /// the code message and the IdAlmacen message.
        /// </summary>
        public override IEnumerable<string> ValidateEntity()
        {       
            if (string.IsNullOrWhiteSpace(Codigo))
            {
                yield return AppResource.Areas_DebeEspecificarCodigoArea;
            }

            if (string.IsNullOrWhiteSpace(Nombre))
            {
                yield return AppResource.Areas_DebeEspecificarNombreArea;
            }

            if (string.IsNullOrWhiteSpace(UriImagen))
            {
                yield return AppResource.Areas_DebeEspecificarImagenArea;
            }

            // 0 is the int default, so an area never given an IdAlmacen is rejected.
            if (IdAlmacen == 0)
            {
                yield return AppResource.Areas_DebeEspecificarAlmacenArea;
            }
        }
    }
}
