/*
 * Holds the header data of an operation along with its child lists: containers, raw materials,
 * finished products, resources, purchases and sales. Every setter raises a property-change
 * notification so bound views refresh. Setting IdEstadoOperacion chooses the state validator that
 * ValidateEntity later calls, and ValidateEntity merges that validator's messages with those of
 * each child list into one list, where an empty list means no errors. The container list is split
 * on EsDestino into origin and destination views, which the group methods use to attach a
 * container group, clear its containers' batches and then create or relabel the group's batch.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Rendara.StandardEntities;
using Newtonsoft.Json;
using BravoVia.Model.EntidadesQuatera.Analiticas;
using BravoVia.Model.EntidadesQuatera.Operaciones;
using BravoVia.Model.EntidadesQuatera.TiposOperaciones;
using BravoVia.Model.Operaciones.EntidadQuatera.Validaciones;
using BravoVia.Resources;

//****************************************************************
//***
//***  Clase implementada para guardar los datos de cabecera de una operación
//***
//****************************************************************

namespace BravoVia.Model.Operaciones.EntidadQuatera
{
    /// <summary>
    /// Derives from SearcherEntidad, whose OnPropertyChanged every setter here calls, and overrides
    /// its DisplayValue and ValidateEntity.
    /// </summary>
    public class OperacionEntity : SearcherEntidad
    {
        private string _estado;
        private DateTime? _fechaPlanificacionUTC;
        private DateTime? _fechaUTC;
        private int? _idEscandallo;
        private int _idEstadoOperacion;
        private int _idTipoOperacion;
        private string _nombreTipoOperacion;
        private int? _idResponsable;
        private string _responsable;

        private string _observaciones;
        private string _numero;
        private string _nombreEstadoOperacion;
        private string _nombreRecurso;
        /// <summary>
        /// Child lists; the constructor sets each one to an empty collection before any caller can
        /// touch them.
        /// </summary>
        private ObservableCollection<OperacionEnvaseEntity> _operacionesEnvases;
        private ObservableCollection<OperacionMateriaPrimaEntity> _operacionesMateriasPrimas;
        private ObservableCollection<OperacionProductoTerminadoEntity> _operacionesProductosTerminados;
        private ObservableCollection<OperacionRecursoEntity> _operacionesRecursos;
        private ObservableCollection<OperacionCompraEntity> _operacionesCompras;
        private ObservableCollection<OperacionVentaEntity> _operacionesVentas;
        private TipoOperacionEntity _tipoOperacion;
        private string _escandallo;

        /// <summary>
        /// State-specific validator, rebuilt by the IdEstadoOperacion setter and null whenever that
        /// id is 0.
        /// </summary>
        private IValidationTipoEstado _validator;

        /// <summary>
        /// Ids of the destination and origin container groups, kept beside the group objects below;
        /// the Procesar methods set each id from the group's Id and clear id and group together.
        /// </summary>
        private int? _idOperacionGrupoEnvaseDestinoEntity;
        private int? _idOperacionGrupoEnvaseOrigenEntity;

        private OperacionGrupoEnvaseEntity _operacionGrupoEnvaseDestinoEntity;
        private OperacionGrupoEnvaseEntity _operacionGrupoEnvaseOrigenEntity;
        /// <summary>
        /// Planning time kept as text, separate from the nullable planning date; nothing here
        /// combines the two.
        /// </summary>
        private string _horaPlanificacionUTC;

        public DateTime? FechaPlanificacionUTC
        {
            get
            {
                return _fechaPlanificacionUTC;
            }
            set
            {
                _fechaPlanificacionUTC = value;
                OnPropertyChanged(nameof(FechaPlanificacionUTC));
            }
        }

        public DateTime? FechaUTC
        {
            get
            {
                return _fechaUTC;
            }
            set
            {
                _fechaUTC = value;
                OnPropertyChanged(nameof(FechaUTC));
            }

        }

        public int? IdEscandallo
        {
            get
            {
                return _idEscandallo;
            }
            set
            {
                _idEscandallo = value;
                OnPropertyChanged(nameof(IdEscandallo));
            }
        }

        /// <summary>
        /// State id that also drives validation: assigning 3, for example, stores 3 and asks
        /// ValidatorFactory for the validator of that state bound to this entity, while assigning 0
        /// drops the validator. ValidateEntity depends on this pairing, and the backing field is
        /// written only here.
        /// </summary>
        public int IdEstadoOperacion
        {
            get
            {
                return _idEstadoOperacion;
            }
            set
            {
                // Stored before the factory call, so the validator that receives this entity
                // already sees the new id if it reads it.
                _idEstadoOperacion = value;
                if (_idEstadoOperacion != 0)
                {
                    Validator = ValidatorFactory.Create(_idEstadoOperacion, this);
                }
                else
                {
                    Validator = null;
                }

                OnPropertyChanged(nameof(IdEstadoOperacion));
            }
        }

        public string NombreTipoOperacion
        {
            get
            {
                return _nombreTipoOperacion;
            }
            set
            {
                _nombreTipoOperacion = value;
                OnPropertyChanged(nameof(NombreTipoOperacion));
            }
        }

        /// <summary>
        /// Neither this id nor NombreTipoOperacion is kept in step with the TipoOperacion object;
        /// each is set on its own.
        /// </summary>
        public int IdTipoOperacion
        {
            get
            {
                return _idTipoOperacion;
            }
            set
            {
                _idTipoOperacion = value;
                OnPropertyChanged(nameof(IdTipoOperacion));
            }
        }

        public string Observaciones
        {
            get
            {
                return _observaciones;
            }
            set
            {
                _observaciones = value;
                OnPropertyChanged(nameof(Observaciones));
            }
        }

        /// <summary>
        /// Replacing a child list raises a change for this property; adding or removing items
        /// inside it only raises the collection's own events.
        /// </summary>
        public ObservableCollection<OperacionEnvaseEntity> OperacionesEnvases
        {
            get
            {
                return _operacionesEnvases;
            }
            set
            {
                _operacionesEnvases = value;
                OnPropertyChanged(nameof(OperacionesEnvases));
            }
        }

        public ObservableCollection<OperacionMateriaPrimaEntity> OperacionesMateriasPrimas
        {
            get
            {
                return _operacionesMateriasPrimas;
            }
            set
            {
                _operacionesMateriasPrimas = value;
                OnPropertyChanged(nameof(OperacionesMateriasPrimas));
            }
        }

        public ObservableCollection<OperacionProductoTerminadoEntity> OperacionesProductosTerminados
        {
            get
            {
                return _operacionesProductosTerminados;
            }
            set
            {
                _operacionesProductosTerminados = value;
                OnPropertyChanged(nameof(OperacionesProductosTerminados));
            }
        }

        public ObservableCollection<OperacionRecursoEntity> OperacionesRecursos
        {
            get
            {
                return _operacionesRecursos;
            }
            set
            {
                _operacionesRecursos = value;
                OnPropertyChanged(nameof(OperacionesRecursos));
            }
        }

        /// <summary>
        /// Read by the container validation for its IsTipoOperacionSinOrigen flag, and only when
        /// repeated containers are found.
        /// </summary>
        public TipoOperacionEntity TipoOperacion
        {
            get
            {
                return _tipoOperacion;
            }
            set
            {
                _tipoOperacion = value;
                OnPropertyChanged(nameof(TipoOperacion));
            }
        }

        public string Estado
        {
            get
            {
                return _estado;
            }
            set
            {
                _estado = value;
                OnPropertyChanged(nameof(Estado));
            }
        }

        public ObservableCollection<OperacionCompraEntity> OperacionesCompras
        {
            get
            {
                return _operacionesCompras;
            }
            set
            {
                _operacionesCompras = value;
                OnPropertyChanged(nameof(OperacionesCompras));
            }
        }

        public ObservableCollection<OperacionVentaEntity> OperacionesVentas
        {
            get
            {
                return _operacionesVentas;
            }
            set
            {
                _operacionesVentas = value;
                OnPropertyChanged(nameof(OperacionesVentas));
            }
        }

        public int? IdResponsable
        {
            get
            {
                return _idResponsable;
            }
            set
            {
                _idResponsable = value;
                OnPropertyChanged(nameof(IdResponsable));
            }
        }


        /// <summary>
        /// Private, yet it raises a property-change notification like the public properties.
        /// </summary>
        private IValidationTipoEstado Validator
        {
            get
            {
                return _validator;
            }
            set
            {
                _validator = value;
                OnPropertyChanged(nameof(Validator));
            }
        }

        /// <summary>
        /// Built anew on every read from the entries with EsDestino set. Adding to or removing from
        /// the result leaves OperacionesEnvases unchanged, but the entries are the same objects, so
        /// edits to them show in both. A null list yields an empty collection, and JsonIgnore keeps
        /// this derived view out of the serialized entity.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<OperacionEnvaseEntity> EnvasesDestino
        {
            get
            {
                if (this.OperacionesEnvases is null) return new ObservableCollection<OperacionEnvaseEntity>();
                return new ObservableCollection<OperacionEnvaseEntity>(this.OperacionesEnvases.Where(e=>e.EsDestino).ToList());
            }
        }

        /// <summary>
        /// Complement of EnvasesDestino: every entry whose EsDestino is false, so each container
        /// falls in exactly one of the two views. The copy and null rules are the same.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<OperacionEnvaseEntity> EnvasesOrigen
        {
            get
            {
                if (this.OperacionesEnvases is null) return new ObservableCollection<OperacionEnvaseEntity>();
                return new ObservableCollection<OperacionEnvaseEntity>(this.OperacionesEnvases.Where(e => !e.EsDestino).ToList());
            }
        }
        
        /// <summary>
        /// Counted on every read and 0 for a null list; no notification is raised for it, so a
        /// bound view sees a new count only when it reads the property again.
        /// </summary>
        public int NumProductosTerminados
        {
            get
            {
                if (this.OperacionesProductosTerminados is null) return 0;
                return this.OperacionesProductosTerminados.Count();
            }
        }

        /// <summary>
        /// Text kept next to IdEscandallo; setting one does not update the other, and the same
        /// holds for Responsable and IdResponsable.
        /// </summary>
        public string Escandallo
        {
            get
            {
                return _escandallo;
            }
            set
            {
                _escandallo = value;
                OnPropertyChanged(nameof(Escandallo));
            }
        }

        public string Responsable
        {
            get
            {
                return _responsable;
            }

            set
            {
                _responsable = value;
                OnPropertyChanged(nameof(Responsable));
            }
        }

        public string Numero
        {
            get
            {
                return _numero;
            }

            set
            {
                _numero = value;
                OnPropertyChanged(nameof(Numero));
            }
        }

        public int? IdOperacionGrupoEnvaseDestinoEntity
        {
            get
            {
                return _idOperacionGrupoEnvaseDestinoEntity;
            }

            set
            {
                _idOperacionGrupoEnvaseDestinoEntity = value;
                OnPropertyChanged(nameof(IdOperacionGrupoEnvaseDestinoEntity));
            }
        }

        public int? IdOperacionGrupoEnvaseOrigenEntity
        {
            get
            {
                return _idOperacionGrupoEnvaseOrigenEntity;
            }

            set
            {
                _idOperacionGrupoEnvaseOrigenEntity = value;
                OnPropertyChanged(nameof(IdOperacionGrupoEnvaseOrigenEntity));
            }
        }

        public OperacionGrupoEnvaseEntity OperacionGrupoEnvaseDestinoEntity
        {
            get
            {
                return _operacionGrupoEnvaseDestinoEntity;
            }

            set
            {
                _operacionGrupoEnvaseDestinoEntity = value;
                OnPropertyChanged(nameof(OperacionGrupoEnvaseDestinoEntity));
            }
        }

        public OperacionGrupoEnvaseEntity OperacionGrupoEnvaseOrigenEntity
        {
            get
            {
                return _operacionGrupoEnvaseOrigenEntity;
            }

            set
            {
                _operacionGrupoEnvaseOrigenEntity = value;
                OnPropertyChanged(nameof(OperacionGrupoEnvaseOrigenEntity));
            }
        }

        public string NombreEstadoOperacion
        {
            get
            {
                return _nombreEstadoOperacion;
            }

            set
            {
                _nombreEstadoOperacion = value;
                OnPropertyChanged(nameof(NombreEstadoOperacion));
            }
        }

        public string NombreRecurso
        {
            get
            {
                return _nombreRecurso;
            }

            set
            {
                _nombreRecurso = value;
                OnPropertyChanged(nameof(NombreRecurso));
            }
        }

        public string HoraPlanificacionUTC
        {
            get
            {
                return _horaPlanificacionUTC;
            }

            set
            {
                _horaPlanificacionUTC = value;
                OnPropertyChanged(nameof(HoraPlanificacionUTC));
            }
        }

        /// <summary>
        /// Empty display text, left out of JSON.
        /// </summary>
        [JsonIgnore]
        public override string DisplayValue => string.Empty;

        /// <summary>
        /// Starts every child list empty, so a new operation validates without null lists; going
        /// through the setters raises one notification per list.
        /// </summary>
        public OperacionEntity()
        {
            OperacionesEnvases = new ObservableCollection<OperacionEnvaseEntity>();
            OperacionesMateriasPrimas = new ObservableCollection<OperacionMateriaPrimaEntity>();
            OperacionesProductosTerminados = new ObservableCollection<OperacionProductoTerminadoEntity>();
            OperacionesRecursos = new ObservableCollection<OperacionRecursoEntity>();
            OperacionesCompras = new ObservableCollection<OperacionCompraEntity>();
            OperacionesVentas = new ObservableCollection<OperacionVentaEntity>();
        }

        /// <summary>
        /// Collects every message instead of stopping at the first, in a fixed order: state,
        /// containers, raw materials, finished products, resources, purchases, sales. With no state
        /// chosen, only the missing-state message is added for that part, because Validator is null
        /// whenever IdEstadoOperacion is 0.
        /// </summary>
        public override IEnumerable<string> ValidateEntity()
        {
            var retorno = new List<string>();

            if (IdEstadoOperacion == 0)
            {
                retorno.Add(AppResource.EstadoOperacionAgricola_DebeEspecificarEstadoOperacion);
            }
            else
            {
                // IdEstadoOperacion is nonzero here, so its setter has already asked
                // ValidatorFactory for this validator.
                retorno.AddRange(Validator.Validar());
            }

            retorno.AddRange(ValidateOperacionesEnvase());
            retorno.AddRange(ValidateMateriasPrimas());
            retorno.AddRange(ValidateProductosTerminados());
            retorno.AddRange(ValidateRecursos());
            retorno.AddRange(ValidateOperacionesCompra());
            retorno.AddRange(ValidateOperacionesVenta());

            return retorno;
        }

        //Validar operaciones envase, verificar si dos operaciones envase tienen el mismo envase
        protected IEnumerable<string> ValidateOperacionesEnvase()
        {
            var retorno = new List<string>();

            // The duplicate test runs first, so TipoOperacion is read only when two entries share
            // an IdEnvase; types flagged IsTipoOperacionSinOrigen accept repeated containers.
            if (HayEnvasesRepetidos() && !TipoOperacion.IsTipoOperacionSinOrigen)
            {
                retorno.Add(AppResource.Operaciones_ErrorEnvasesRepetidos);
            }

            foreach (var operacionEnvase in OperacionesEnvases)
            {
                // An IdAlmacenEnvase of 0 means no store was chosen; each such entry adds its own
                // message naming the container by NombreCodigo.
                if (operacionEnvase.IdAlmacenEnvase == 0)
                {
                    retorno.Add($"{AppResource.OperacionesAlmacen} {operacionEnvase.EnvaseEntity.NombreCodigo}");
                }
            }

            return retorno;
        }

        //Validar las materias primas de la operación.
        protected IEnumerable<string> ValidateMateriasPrimas()
        {
            var retorno = new List<string>();

            // Both the per-item checks and the duplicate test run only for a non-empty list; each
            // raw material adds its own messages first.
            if (HayMateriasPrimas())
            {
                foreach (var materiaPrima in OperacionesMateriasPrimas)
                {
                    retorno.AddRange(materiaPrima.ValidateEntity());
                }

                // Duplicates are judged on the pair of store and product, so the same product held
                // in two different stores is accepted.
                if (HayMateriasPrimasRepetidas())
                {
                    retorno.Add(AppResource.OperacionesTrazabilidad_ErrorMateriaPrimaRepetida);
                }
            }


            return retorno;
        }

        //Validar los productos terminados de la operación.
        protected IEnumerable<string> ValidateProductosTerminados()
        {
            var retorno = new List<string>();

            if (HayProductosTerminados())
            {
                foreach (var productoTerminado in OperacionesProductosTerminados)
                {
                    retorno.AddRange(productoTerminado.ValidateEntity());
                }
            }


            return retorno;
        }

        //Validar los recursos de la operación.
        protected IEnumerable<string> ValidateRecursos()
        {
            var retorno = new List<string>();

            if (HayRecursos())
            {
                foreach (var recurso in OperacionesRecursos)
                {
                    retorno.AddRange(recurso.ValidateEntity());
                }
            }

            // Unlike the raw-material check, this runs even for an empty list, where zero groups
            // equal zero items and it returns false.
            if (HayRecursosRepetidos())
            {
                retorno.Add(AppResource.Operaciones_ErrorRecursosRepetidos);
            }

            return retorno;
        }

        /// <summary>
        /// Delegates to each purchase's own ValidateEntity and adds no cross-item rule such as a
        /// duplicate test.
        /// </summary>
        protected IEnumerable<string> ValidateOperacionesCompra()
        {
            var retorno = new List<string>();

            if (HayOperacionesCompra())
            {
                foreach (var operacionCompra in OperacionesCompras)
                {
                    retorno.AddRange(operacionCompra.ValidateEntity());
                }
            }

            return retorno;
        }

        /// <summary>
        /// Same pattern for sales: only each sale's own messages, with no duplicate check across
        /// sales.
        /// </summary>
        protected IEnumerable<string> ValidateOperacionesVenta()
        {
            var retorno = new List<string>();

            if (HayOpercionesVenta())
            {
                foreach (var operacionVenta in OperacionesVentas)
                {
                    retorno.AddRange(operacionVenta.ValidateEntity());
                }
            }

            return retorno;
        }

        /// <summary>
        /// Each Hay helper treats a null list and an empty list alike and returns false for both.
        /// </summary>
        private bool HayOperacionesEnvase()
        {
            return OperacionesEnvases != null && OperacionesEnvases.Count > 0;
        }
        private bool HayMateriasPrimas()
        {
            return OperacionesMateriasPrimas != null && OperacionesMateriasPrimas.Count > 0;
        }

        private bool HayProductosTerminados()
        {
            return OperacionesProductosTerminados != null && OperacionesProductosTerminados.Count > 0;
        }

        private bool HayRecursos()
        {
            return OperacionesRecursos != null && OperacionesRecursos.Count > 0;
        }

        private bool HayOperacionesCompra()
        {
            return OperacionesCompras != null && OperacionesCompras.Count > 0;
        }

        private bool HayOpercionesVenta()
        {
            return OperacionesVentas != null && OperacionesVentas.Count > 0;
        }


        /// <summary>
        /// saber si la lista de matrias primas tiene dos matrias primas con el mismo idAlmacen y idProducto
        /// </summary>
        private bool HayMateriasPrimasRepetidas()
        {
           // Anonymous types compare by value, so each distinct (IdAlmacen, IdProductoServicio)
           // pair forms one group, and fewer groups than items means a pair repeats. Items (1,10),
           // (1,10), (2,10) give 2 groups against 3 items, so the result is true.
           return OperacionesMateriasPrimas.GroupBy(m => new { m.IdAlmacen, m.IdProductoServicio }).ToList().Count() !=
                   OperacionesMateriasPrimas.Count();
        }

        /// <summary>
        /// saber si la lista de operaciones envase tiene dos operaciones con el mismo idEnvase
        /// </summary>
        private bool HayEnvasesRepetidos()
        {
            // Ids 5, 5, 7 give 2 groups against 3 entries, so true; an empty list gives 0 against
            // 0, so false.
            return OperacionesEnvases.GroupBy(oe => oe.IdEnvase).ToList().Count() != OperacionesEnvases.Count();
        }

        /// <summary>
        /// Comprueba si hay algun recurso repetido.
        /// </summary>
        private bool HayRecursosRepetidos()
        {
            // Same count comparison, keyed on IdRecurso.
            return OperacionesRecursos.GroupBy(oe => oe.IdRecurso).ToList().Count() != OperacionesRecursos.Count();
        }

        /// <summary>
        /// Clears IdAGAnaliticaHuerfana on the analysis values of every container entry, origin and
        /// destination alike, and on the destination group's values when that group is set; the
        /// origin group's own values are not included.
        /// </summary>
        public void BorrarIdsAnaliticasHuerfanas()
        {
            // ToList gives a separate list, so the group's values can be appended without changing
            // any entry's AnaliticaValores.
            var analiticaValores = OperacionesEnvases.SelectMany(o => o.AnaliticaValores).ToList();

            if (OperacionGrupoEnvaseDestinoEntity != null)
                analiticaValores.AddRange(OperacionGrupoEnvaseDestinoEntity.AnaliticaValores.ToList());

            foreach (var analiticaValorEntity in analiticaValores)
            {
                analiticaValorEntity.IdAGAnaliticaHuerfana = null;
            }
        }

        /// <summary>
        /// Procesa el grupoEnvaseEntity Origen guardado en la BBDD
        /// </summary>
        public void ProcesarGrupoEnvasesOrigenEntity(bool esGrupoEnvaseOrigen, OperacionGrupoEnvaseEntity operacionGrupoEnvaseEntity, string loteOrigen)
        {
            // With the flag set, the group and its Id are stored first so that
            // BorrarLoteEnvasesOrigen finds a group and strips the batch from every origin
            // container, leaving the batch on the group only. With the flag cleared, group and id
            // are reset and the container batches stay as they were.
            if (esGrupoEnvaseOrigen)
            {
                OperacionGrupoEnvaseOrigenEntity = operacionGrupoEnvaseEntity;
                // Reads operacionGrupoEnvaseEntity.Id, so passing a null group with the flag set
                // throws here.
                IdOperacionGrupoEnvaseOrigenEntity = operacionGrupoEnvaseEntity.Id;

                BorrarLoteEnvasesOrigen();

                // A new batch is generated only when the group has no LoteEntity and its IdAGLote
                // is 0. Otherwise the existing LoteEntity is kept (a group stored with a batch but
                // loaded without its entity gets a new one), its Id is taken from IdAGLote
                // and its Lote text is overwritten. IdAGLote.Value throws
                // InvalidOperationException when IdAGLote has no value.
                if (OperacionGrupoEnvaseOrigenEntity.LoteEntity == null && OperacionGrupoEnvaseOrigenEntity.IdAGLote.Value == 0)
                {
                    OperacionGrupoEnvaseOrigenEntity.GeneraLote(loteOrigen);
                }
                else
                {
                    if (OperacionGrupoEnvaseOrigenEntity.LoteEntity == null) OperacionGrupoEnvaseOrigenEntity.LoteEntity = new LoteEntity();
                    OperacionGrupoEnvaseOrigenEntity.LoteEntity.Id = operacionGrupoEnvaseEntity.IdAGLote.Value;
                    OperacionGrupoEnvaseOrigenEntity.LoteEntity.Lote = loteOrigen;
                }
            }
            else
            {
                OperacionGrupoEnvaseOrigenEntity = null;
                IdOperacionGrupoEnvaseOrigenEntity = null;
            }
        }

        /// <summary>
        /// Procesa el grupoEnvaseEntity Destino guardado en la BBDD
        /// </summary>
        public void ProcesarGrupoEnvasesDestinoEntity(bool esGrupoEnvaseDestino, OperacionGrupoEnvaseEntity operacionGrupoEnvaseEntity, string loteDestino)
        {
            // Mirrors the origin method, except that the batch choice looks only at LoteEntity:
            // when one exists, its Id is kept and only its Lote text is replaced, and IdAGLote is
            // never read.
            if (esGrupoEnvaseDestino)
            {
                OperacionGrupoEnvaseDestinoEntity = operacionGrupoEnvaseEntity;
                IdOperacionGrupoEnvaseDestinoEntity = operacionGrupoEnvaseEntity.Id;

                // Runs after the group is assigned, so its null check passes and every destination
                // container loses its batch.
                BorrarLoteEnvasesDestino();

                if (OperacionGrupoEnvaseDestinoEntity.LoteEntity == null)
                {
                    OperacionGrupoEnvaseDestinoEntity.GeneraLote(loteDestino);
                }
                else
                {
                    OperacionGrupoEnvaseDestinoEntity.LoteEntity.Lote = loteDestino;
                }
            }
            else
            {
                OperacionGrupoEnvaseDestinoEntity = null;
                IdOperacionGrupoEnvaseDestinoEntity = null;
            }
        }

        /// <summary>
        /// Does nothing when no origin group is set; otherwise it touches only the containers whose
        /// EsDestino is false.
        /// </summary>
        private void BorrarLoteEnvasesOrigen()
        {
            if (OperacionGrupoEnvaseOrigenEntity == null) return;
            BorrarLoteEnvases(OperacionGrupoEnvaseOrigenEntity, EnvasesOrigen);
        }

        private void BorrarLoteEnvasesDestino()
        {
            if (OperacionGrupoEnvaseDestinoEntity == null) return;
            BorrarLoteEnvases(OperacionGrupoEnvaseDestinoEntity, EnvasesDestino);
        }

        /// <summary>
        /// Sets LoteEntity to null on each given container. EnvasesOrigen and EnvasesDestino hold
        /// the same objects as OperacionesEnvases, so the change reaches the entity's own list even
        /// though the view itself is a fresh collection.
        /// </summary>
        private void BorrarLoteEnvases(OperacionGrupoEnvaseEntity operacionGrupoEnvaseEntity,
            ObservableCollection<OperacionEnvaseEntity> operacionEnvaseEntities)
        {
            foreach (var operacionEnvaseEntity in operacionEnvaseEntities)
            {
                operacionEnvaseEntity.LoteEntity = null;
            }
        }
    }
}
