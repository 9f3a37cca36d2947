/*
 * Represents a lot with its code, operation and container links, numbering and generation date,
 * and adds a rule check plus a conversion from lot code to number. The linked container, container
 * operation and operation objects are marked JsonIgnore, so only the id fields travel in JSON.
 * ValidateEntity reports a missing lot code, and LoteToInt turns the last six characters of the
 * code into an int.
 */
using Rendara.StandardEntities;
using Rendara.StandardEntitiesBase;
using Newtonsoft.Json;
using BravoVia.Model.EntidadesQuatera.Envases;
using BravoVia.Resources;
using System;
using System.Collections.Generic;

namespace BravoVia.Model.Operaciones.EntidadQuatera
{
    public class LoteEntity : SearcherEntidad
    {
        private string _lote;
        private int _idOperacion;
        private int _idOperacionEnvase;
        private int _idProductoServicio2N;
        private int? _numeracion;
        private int _idEnvase;
        private DateTime? _fechaGeneracion;

        private EnvasesEntity _envase;
        private OperacionEnvaseEntity _operacionEnvaseEntity;
        private OperacionEntity _operacionEntity;

        public string Lote { get => _lote; set { _lote = value; OnPropertyChanged(nameof(Lote)); } }
        public int IdOperacionEnvase { get => _idOperacionEnvase; set { _idOperacionEnvase = value; OnPropertyChanged(nameof(IdOperacionEnvase)); } }
        public int IdProductoServicio2N { get => _idProductoServicio2N; set { _idProductoServicio2N = value; OnPropertyChanged(nameof(IdProductoServicio2N)); } }
        public int? Numeracion { get => _numeracion; set { _numeracion = value; OnPropertyChanged(nameof(Numeracion)); } }
        public int IdEnvase { get => _idEnvase; set { _idEnvase = value; OnPropertyChanged(nameof(IdEnvase)); } }
        public int IdOperacion { get => _idOperacion; set { _idOperacion = value; OnPropertyChanged(nameof(IdOperacion)); } }
        public DateTime? FechaGeneracion { get => _fechaGeneracion; set { _fechaGeneracion = value; OnPropertyChanged(nameof(FechaGeneracion)); } }

        [JsonIgnore]
        public EnvasesEntity Envase { get => _envase; set { _envase = value; OnPropertyChanged(nameof(Envase)); } }
        [JsonIgnore]
        public OperacionEnvaseEntity OperacionEnvaseEntity { get => _operacionEnvaseEntity; set { _operacionEnvaseEntity = value; OnPropertyChanged(nameof(OperacionEnvaseEntity)); } }
        [JsonIgnore]
        public OperacionEntity OperacionEntity { get => _operacionEntity; set { _operacionEntity = value; OnPropertyChanged(nameof(OperacionEntity)); } }

        /// <summary>
        /// The searcher shows the lot by its numeric Id, not by the Lote text.
        /// </summary>
        public override string DisplayValue => Id.ToString();
        /// <summary>
        /// Yields one message when Lote is null, empty or only whitespace and nothing otherwise, so
        /// an empty result means the entity passes.
        /// </summary>
        public override IEnumerable<string> ValidateEntity()
        {
            if (string.IsNullOrWhiteSpace(Lote)) yield return $"{AppResource.NLote} {AppResource.Obligatorio}";
        }

        /// <summary>
        /// Método de conversión de lote a entero.
        /// </summary>
        /// <param name="lote"></param>
        /// <returns></returns>
        public static int LoteToInt(string lote)
        {
            // Stays 0 for codes shorter than six characters; TryParse also writes 0 when parsing
            // fails.
            int returnValue = 0;
            // Cogemos los últimos 6 dígitos de el lote apartir de la posición -6, pasamos a entero y si falla devolvemos 0.
            if (lote.Length - 6 >= 0)
            {
                // For example, "LT000123" gives "000123" and so 123, while "LT12A456" gives
                // "12A456" and so 0. A sign counts as one of the six characters, as in "-12345".
                int.TryParse(lote.Substring(lote.Length - 6), out returnValue);
            }

            return returnValue;
        }
    }
}
