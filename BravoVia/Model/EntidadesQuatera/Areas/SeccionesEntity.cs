/*
 * Describes a section within a location, linked through IdLocalizacion, with a code, name,
 * modification time and a combined name set from outside. Each setter calls OnPropertyChanged for
 * its own property, and ValidateEntity yields one message for each blank code or name.
 */
using Rendara.StandardEntities;
using BravoVia.Resources;
using System;
using System.Collections.Generic;

namespace BravoVia.Model.EntidadesQuatera.Areas
{
    public class SeccionesEntity : SearcherEntidad
    {
        private int _idLocalizacion;
        private string _codigo;
        private string _nombre;
        private DateTime? _fechaModificacion;
        private string _nombreAreaLocalizacionSeccion;

        public int IdLocalizacion
        {
            get { return _idLocalizacion; }
            set { _idLocalizacion = value; OnPropertyChanged(nameof(IdLocalizacion)); }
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

        public DateTime? FechaModificacion
        {
            get { return _fechaModificacion; }
            set { _fechaModificacion = value; OnPropertyChanged(nameof(FechaModificacion)); }
        }

        /// <summary>
        /// Stored exactly as given; nothing in this class builds it from the area, location and
        /// section names.
        /// </summary>
        public string NombreAreaLocalizacionSeccion
        {
            get { return _nombreAreaLocalizacionSeccion; }
            set { _nombreAreaLocalizacionSeccion = value; OnPropertyChanged(nameof(NombreAreaLocalizacionSeccion)); }
        }

        public override string DisplayValue => Id.ToString();

        /// <summary>
        /// Whitespace-only text counts as missing, so Codigo "  " fails. IdLocalizacion is not
        /// checked, so 0 passes.
        /// </summary>
        public override IEnumerable<string> ValidateEntity()
        {
            if (string.IsNullOrWhiteSpace(Codigo))
            {
                yield return AppResource.Secciones_DebeEspecificarCodigoSeccion;
            }

            if (string.IsNullOrWhiteSpace(Nombre))
            {
                yield return AppResource.Secciones_DebeEspecificarNombreSeccion;
            }
        }

    }
}
