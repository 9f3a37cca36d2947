/*
 * Drives a screen that creates or edits an operation. It loads lookup lists from the web service
 * and saves the completed operation back through it. ProcessData loads operation types, people,
 * escandallos and almacenes in that order, then picks defaults. LoadEntity fetches a stored
 * operation, keeps a clone in OpSelected and copies its values into the bound properties. Setters
 * for the type, the escandallo and the dates have side effects: they clear child lists, fetch
 * escandallo detail or toggle hour pickers. Saving copies the bound values into Entity, fetches
 * the type's analytics, validates and posts; on success it clears the form and navigates back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Rendara.StandardEntities;
using Rendara.XamarinViews;
using BravoVia.Helpers;
using BravoVia.Model.EntidadesQuatera.Almacen.Almacen;
using BravoVia.Model.EntidadesQuatera.Envases;
using BravoVia.Model.EntidadesQuatera.ERP;
using BravoVia.Model.EntidadesQuatera.ERP.Productos;
using BravoVia.Model.EntidadesQuatera.Escandallos;
using BravoVia.Model.EntidadesQuatera.Operaciones;
using BravoVia.Model.EntidadesQuatera.Recursos;
using BravoVia.Model.EntidadesQuatera.TiposOperaciones;
using BravoVia.Model.EstadoOperacion;
using BravoVia.Model.Operaciones.EntidadQuatera;
using BravoVia.Resources;
using BravoVia.ViewModels.Base;
using Xamarin.Forms;
using static BravoVia.Helpers.GlobalValues;
using BravoVia.Model.EntidadesQuatera.Consultas.HelperConsultas;
using static BravoVia.Model.EntidadesQuatera.TiposOperaciones.TipoOperacionEntity;

namespace BravoVia.ViewModels.Planificacion
{
    public class RegistroOperacionesViewModel : ViewModelWebServiceBase<OperacionEntity>
    {

        #region Variables temporales
        /// <summary>
        /// Operation types, sorted by Nombre in LoadTipoOperacion. TipoOperacionDefault, BorrarTodo
        /// and ObtenerOperacion all pick the selected type from this list.
        /// </summary>
        private List<TipoOperacionEntity> _tipoOperacionEntityList = new List<TipoOperacionEntity>();
        public List<TipoOperacionEntity> TipoOperacionEntityList
        {
            get { return _tipoOperacionEntityList; }
            set
            {
                _tipoOperacionEntityList = value;
                OnPropertyChanged("TipoOperacionEntityList");
            }
        }

        /// <summary>
        /// Filled by LoadEscandallos from GetAllEscandallo. The detail of a chosen entry is fetched
        /// separately by Id into EscandalloEntityDetailSelected.
        /// </summary>
        private List<EscandalloEntity> _escandalloEntityList = new List<EscandalloEntity>();
        public List<EscandalloEntity> EscandalloEntityList
        {
            get { return _escandalloEntityList; }
            set
            {
                _escandalloEntityList = value;
                OnPropertyChanged("EscandalloEntityList");
            }
        }

        private List<EnvasesEntity> _envasesList = new List<EnvasesEntity>();
        public List<EnvasesEntity> EnvasesList
        {
            get { return _envasesList; }
            set
            {
                _envasesList = value;
                OnPropertyChanged("EnvasesList");
            }
        }

        /// <summary>
        /// Origin and destination envase rows are kept apart for display. GetOperacionesEnvases
        /// merges them for saving, and SetOperacionesEnvases splits a loaded operation's rows by
        /// EsDestino.
        /// </summary>
        ObservableCollection<OperacionEnvaseEntity> _envaseListShowOrigen;
        ObservableCollection<OperacionEnvaseEntity> _envaseListShowDestino;


        ObservableCollection<OperacionCompraEntity> _opCompraList;
        ObservableCollection<OperacionVentaEntity> _opVentaList;
        ObservableCollection<OperacionRecursoEntity> _opRecursoList;
        ObservableCollection<OperacionMateriaPrimaEntity> _opMateriaPrimaList;
        ObservableCollection<OperacionProductoTerminadoEntity> _opProductoTerminadoList;

        ObservableCollection<AlmacenEntity> _almacenEntityList;

        ObservableCollection<EstadoOperacionEntity> _estadoOperacionesList;
        ObservableCollection<PersonaEntity> _personasEnumerable;
        EstadoOperacionEntity _estadoSelected;
        TipoOperacionEntity _tipoOperacionSelected;
        PersonaEntity _persona;
        EscandalloEntity _escandalloSelected;
        EscandalloEntity escandalloEntityDetailSelected;
        ProductoServicioEntity _productoSelected;

        /// <summary>
        /// The Selected dates are bound to the pickers and are filled in local time by TimeDefault
        /// and CheckNull. SaveOperation adds the matching hour to each and converts it to UTC. The
        /// Aux copies are set from them by UpdateFechaPlanificacion, UpdateFecha and CheckNull.
        /// </summary>
        DateTime? _fechaPlanificacionSelected, _fechaUTCSelected;
        DateTime? _fechaPlanificacionAux, _fechaAux;
        TimeSpan _horaUTC, _horaPlanificacion;
        bool _visibilityHoraPlanificacion, _visibilityHora;
        /// <summary>
        /// These only ever receive 0 or 1 in this class, and always change together with the
        /// matching Visibility flag: a hidden hour picker goes with opacity 0.
        /// </summary>
        int _opacityFechaPlanificacion, _opacityFecha;
        /// <summary>
        /// Totals shown for origin and destination. CalcularCantidadOrigen and
        /// CalcularCantidadDestino compute them, and ResetEntityList and BorrarTodo reset them to
        /// 0.
        /// </summary>
        int _cantidadOrigen, _cantidadDetino;

        string _observaciones;

        #endregion

        #region ObservableCollection y Comanados de la View

        /// <summary>
        /// Returns the shared global list itself. EstadoDefault copies it before removing entries,
        /// so the global list is left untouched.
        /// </summary>
        public ObservableCollection<EstadoOperacionEntity> GlobalEstadosOperacionesList
        {
            get
            {
                return GlobalValues.EstadoOperacionesList;
            }
        }

        /// <summary>
        /// Holds that copy, minus the state with Id 0. The EstadoSelected lookups in
        /// ObtenerOperacion and BorrarTodo search it, so EstadoDefault must have filled it first.
        /// </summary>
        public ObservableCollection<EstadoOperacionEntity> EstadoOperacionesList
        {
            get
            {
                return _estadoOperacionesList;
            }
            set
            {
                _estadoOperacionesList = value;
                OnPropertyChanged("EstadoOperacionesList");
            }
        }

        public EstadoOperacionEntity EstadoSelected
        {
            get { return _estadoSelected; }
            set
            {
                _estadoSelected = value;
                OnPropertyChanged("EstadoSelected");
            }
        }

        /// <summary>
        /// Every assignment, including the same value or null, broadcasts the type and then runs
        /// ResetEntityList, which clears Entity's child collections and zeroes both totals.
        /// ObtenerOperacion therefore computes the totals only after it has chosen the type.
        /// </summary>
        public TipoOperacionEntity TipoOperacionSelected
        {
            get
            {
                return _tipoOperacionSelected;
            }
            set
            {
                _tipoOperacionSelected = value;
                OnPropertyChanged("TipoOperacionSelected");
                // The type is sent as a SearcherEntidad with this view model as sender, under the
                // SAVED_ITEM message, so subscribers for ViewModelBase senders receive it.
                MessagingCenter.Send<Rendara.XamarinViewModels.ViewModelBase, SearcherEntidad>(this, Rendara.XamarinViewModels.NavigatorCustomMessageBase.SAVED_ITEM, TipoOperacionSelected);
                ResetEntityList();
            }
        }

        public ObservableCollection<OperacionRecursoEntity> OpRecursoList
        {
            get { return _opRecursoList; }
            set
            {
                _opRecursoList = value;
                OnPropertyChanged("OpRecursoList");
            }
        }

        public ObservableCollection<OperacionEnvaseEntity> EnvaseListShowOrigen
        {
            get
            {
                return _envaseListShowOrigen;
            }
            set
            {
                _envaseListShowOrigen = value;
                OnPropertyChanged("EnvaseListShowOrigen");
            }
        }

        public ObservableCollection<OperacionEnvaseEntity> EnvaseListShowDestino
        {
            get
            {
                return _envaseListShowDestino;
            }
            set
            {
                _envaseListShowDestino = value;
                OnPropertyChanged("EnvaseListShowDestino");
            }
        }

        public PersonaEntity Persona
        {
            get
            {
                return _persona;
            }
            set
            {
                _persona = value;
                OnPropertyChanged("Persona");
            }
        }

        public ObservableCollection<PersonaEntity> PersonasEnumerable
        {
            get { return _personasEnumerable; }
            set
            {
                _personasEnumerable = value;
                OnPropertyChanged("PersonasEnumerable");
            }
        }

        /// <summary>
        /// A non-null value starts LoadDetalleEscandallo without awaiting it, so PropertyChanged is
        /// raised before the detail lists are replaced. Setting null leaves the current lists as
        /// they are.
        /// </summary>
        public EscandalloEntity EscandalloSelected
        {
            get
            {
                return _escandalloSelected;
            }
            set
            {
                _escandalloSelected = value;
                if (EscandalloSelected != null)
                {
                    LoadDetalleEscandallo(EscandalloSelected.Id);
                }
                OnPropertyChanged("EscandalloSelected");
            }
        }

        /// <summary>
        /// Every set, from the picker or from code, runs UpdateFechaPlanificacion after notifying.
        /// That copies the value to FechaPlanificacionAux and may show or hide the planning hour
        /// picker.
        /// </summary>
        public DateTime? FechaPlanificacionSelected
        {
            get
            {
                return _fechaPlanificacionSelected;
            }
            set
            {
                _fechaPlanificacionSelected = value;
                OnPropertyChanged("FechaPlanificacionSelected");
                UpdateFechaPlanificacion();
            }
        }

        public DateTime? FechaPlanificacionAux
        {
            get { return _fechaPlanificacionAux; }
            set
            {
                _fechaPlanificacionAux = value;
                OnPropertyChanged("FechaPlanificacionAux");
            }
        }
        
        public DateTime? FechaUTCAux
        {
            get { return _fechaAux; }
            set
            {
                _fechaAux = value;
                OnPropertyChanged("FechaUTCAux");
            }
        }

        /// <summary>
        /// As with the planning date, each set runs UpdateFecha, which copies the value into
        /// FechaUTCAux and may show or hide the operation hour picker.
        /// </summary>
        public DateTime? FechaUTCSelected
        {
            get
            {
                return _fechaUTCSelected;
            }
            set
            {
                _fechaUTCSelected = value;
                OnPropertyChanged("FechaUTCSelected");
                UpdateFecha();
            }
        }

        public string Observaciones
        {
            get { return _observaciones; }
            set
            {
                _observaciones = value;
                OnPropertyChanged("Observaciones");
            }
        }

        public ObservableCollection<OperacionMateriaPrimaEntity> OpMateriaPrimaList
        {
            get { return _opMateriaPrimaList; }
            set
            {
                _opMateriaPrimaList = value;
                OnPropertyChanged("OpMateriaPrimaList");
            }
        }

        /// <summary>
        /// The full escandallo fetched by Id in LoadDetalleEscandallo. It is null when that fetch
        /// returns null.
        /// </summary>
        public EscandalloEntity EscandalloEntityDetailSelected
        {
            get
            {
                return escandalloEntityDetailSelected;
            }

            set
            {
                escandalloEntityDetailSelected = value;
                OnPropertyChanged("EscandalloEntityDetailSelected");
            }
        }

        public ObservableCollection<OperacionProductoTerminadoEntity> OpProductoTerminadoList
        {
            get { return _opProductoTerminadoList; }
            set
            {
                _opProductoTerminadoList = value;
                OnPropertyChanged("OpProductoTerminadoList");
            }
        }

        public ObservableCollection<OperacionCompraEntity> OpCompraList
        {
            get { return _opCompraList; }
            set
            {
                _opCompraList = value;
                OnPropertyChanged("OpCompraList");
            }
        }

        public ObservableCollection<OperacionVentaEntity> OpVentaList
        {
            get { return _opVentaList; }
            set
            {
                _opVentaList = value;
                OnPropertyChanged("OpVentaList");
            }
        }

        /// <summary>
        /// Working copy of the loaded operation, made by cloning Entity in LoadOperacionesSelected.
        /// Until then it is a fresh OperacionEntity, so TimeDefault and the Update methods can read
        /// its Id directly. Bound edits reach Entity only when SaveOperation copies them there.
        /// </summary>
        private OperacionEntity _opSelected = new OperacionEntity();
        public OperacionEntity OpSelected
        {
            get { return _opSelected; }
            set
            {
                _opSelected = value;
                OnPropertyChanged("OpSelected");
            }
        }

        /// <summary>
        /// Origin total. For envase origins it is stored negative, as CalcularCantidadOrigen shows.
        /// </summary>
        public int CantidadOrigen
        {
            get
            {
                return _cantidadOrigen;
            }
            set
            {
                _cantidadOrigen = value;
                OnPropertyChanged("CantidadOrigen");
            }
        }

        public int CantidadDetino
        {
            get
            {
                return _cantidadDetino;
            }
            set
            {
                _cantidadDetino = value;
                OnPropertyChanged("CantidadDetino");
            }
        }

        public ObservableCollection<AlmacenEntity> AlmacenEntityList
        {
            get { return _almacenEntityList; }
            set
            {
                _almacenEntityList = value;
                OnPropertyChanged("AlmacenEntityList");
            }
        }

        public ProductoServicioEntity ProductoSelected
        {
            get
            {
                return _productoSelected;
            }
            set
            {
                _productoSelected = value;
                OnPropertyChanged("ProductoSelected");
            }
        }

        /// <summary>
        /// Ids that BorrarTodo uses to reset the type and state after a successful save.
        /// ProcessData uses TipoOperacionDefault and EstadoDefault instead, which choose by other
        /// rules.
        /// </summary>
        private readonly int TIPO_OPERACION_TRASIEGO = 17;
        private readonly int ESTADO_OPERACION_TRASIEGO = 1;

        public TimeSpan HoraUTC
        {
            get
            {
                return _horaUTC;
            }
            set
            {
                _horaUTC = value;
                OnPropertyChanged("HoraUTC");
            }
        }

        public TimeSpan HoraPlanificacion
        {
            get
            {
                return _horaPlanificacion;
            }
            set
            {
                _horaPlanificacion = value;
                OnPropertyChanged("HoraPlanificacion");
            }
        }

        /// <summary>
        /// Set together with OpacityFechaPlanificacion (true with 1, false with 0) by TimeDefault,
        /// CheckNull and UpdateFechaPlanificacion.
        /// </summary>
        public bool VisibilityHoraPlanificacion
        {
            get { return _visibilityHoraPlanificacion; }
            set
            {
                _visibilityHoraPlanificacion = value;
                OnPropertyChanged("VisibilityHoraPlanificacion");
            }
        }

        public int OpacityFechaPlanificacion
        {
            get { return _opacityFechaPlanificacion; }
            set
            {
                _opacityFechaPlanificacion = value;
                OnPropertyChanged("OpacityFechaPlanificacion");
            }
        }

      
        public bool VisibilityHora
        {
            get { return _visibilityHora; }
            set
            {
                _visibilityHora = value;
                OnPropertyChanged("VisibilityHora");
            }
        }

    
        public int OpacityFecha
        {
            get { return _opacityFecha; }
            set
            {
                _opacityFecha = value;
                OnPropertyChanged("OpacityFecha");
            }
        }

        #endregion

        #region comandos

        /// <summary>
        /// Assigned in CreateCommands.
        /// </summary>
        public ICommand SaveOperationCommand { get; set; }

        #endregion

        /// <summary>
        /// Creates the collections that BorrarTodo, GetOperacionesEnvases and the total
        /// calculations work on, so they exist before any load. PersonasEnumerable,
        /// EstadoOperacionesList and AlmacenEntityList stay null until ProcessData fills them.
        /// </summary>
        public RegistroOperacionesViewModel()
        {
            _envaseListShowDestino = new ObservableCollection<OperacionEnvaseEntity>();
            _envaseListShowOrigen = new ObservableCollection<OperacionEnvaseEntity>();
            _opCompraList = new ObservableCollection<OperacionCompraEntity>();
            _opVentaList = new ObservableCollection<OperacionVentaEntity>();
            _opRecursoList = new ObservableCollection<OperacionRecursoEntity>();
            _opMateriaPrimaList = new ObservableCollection<OperacionMateriaPrimaEntity>();
            _opProductoTerminadoList = new ObservableCollection<OperacionProductoTerminadoEntity>();
        }



        #region metodos

        #region Webservices

        /// <summary>
        /// The loads run one after another, and later steps depend on earlier ones: the Persona
        /// match needs PersonasEnumerable, and TipoOperacionDefault needs the type list. The Load
        /// methods have no catch, so the first failure skips all remaining loads and defaults and
        /// is only logged here.
        /// </summary>
        public async override Task ProcessData()
        {
            try
            {
                InitOcupado(AppResource.Cargando);
                VisibilityHoraPlanificacion = true;
                await LoadTipoOperacion();
                await LoadResponsable();
                await LoadEscandallos();
                await LoadAlmacen();
                // The current user is found by comparing Nombre with the token's FullName. With no
                // match, Persona stays null.
                Persona = PersonasEnumerable.Where(p => p.Nombre == GlobalValues.TokenUsuario?.FullName).FirstOrDefault();
                // Setting the default type fires the type setter's message and ResetEntityList,
                // which skips its clearing when Entity is null.
                TipoOperacionDefault();
                EstadoDefault();
                TimeDefault();
            }
            catch (Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(RegistroOperacionesViewModel).ToString(), "ProcessData", e);
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// Clears every child collection on Entity and zeroes both totals; a null Entity skips the
        /// clearing. Once SaveOperation has assigned the view-model collections to Entity, those
        /// same collection objects are the ones emptied here.
        /// </summary>
        void ResetEntityList()
        {
            try
            {
                InitOcupado(AppResource.Cargando);

                if (Entity != null)
                {
                    Entity.OperacionesCompras.Clear();
                    Entity.OperacionesEnvases.Clear();
                    Entity.OperacionesVentas.Clear();
                    Entity.OperacionesMateriasPrimas.Clear();
                    Entity.OperacionesProductosTerminados.Clear();
                    Entity.OperacionesRecursos.Clear();

                    CantidadDetino = 0;
                    CantidadOrigen = 0;
                }
            }
            catch (Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(RegistroOperacionesViewModel).ToString(), "ProcessData", e);
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// Prefers the first type whose Origen and Destino are both Envase; otherwise takes the
        /// first in the sorted list, or null when the list is empty. Example: types sorted as A
        /// (Compra to Envase) then B (Envase to Envase) selects B.
        /// </summary>
        void TipoOperacionDefault()
        {
            if (TipoOperacionEntityList.Where(to => (to.Origen == TipoProcesoOrigen.Envase && to.Destino == TipoProcesoDestino.Envase)).FirstOrDefault() != null)
            {
                TipoOperacionSelected = TipoOperacionEntityList.Where(to => (to.Origen == TipoProcesoOrigen.Envase && to.Destino == TipoProcesoDestino.Envase )).FirstOrDefault();
            }
            else
            {
                TipoOperacionSelected = TipoOperacionEntityList.FirstOrDefault();
            }
        }

        /// <summary>
        /// Only a new operation (OpSelected.Id 0) gets the current date and time in both pickers,
        /// with both hour pickers shown. A stored operation gets its values from CheckNull. Because
        /// Id is 0, the Update methods triggered by these sets only refresh the Aux copies.
        /// </summary>
        void TimeDefault()
        {
            if (OpSelected.Id == 0)
            {
                FechaUTCSelected = DateTime.Now;
                FechaPlanificacionSelected = DateTime.Now;
                HoraPlanificacion = DateTime.Now.TimeOfDay;
                HoraUTC = DateTime.Now.TimeOfDay;
                OpacityFechaPlanificacion = 1;
                OpacityFecha = 1;
                VisibilityHoraPlanificacion = true;
                VisibilityHora = true;
            }
        }

        /// <summary>
        /// Copies the global list and drops the entry with Id 0; when there is none, the Remove
        /// call removes nothing. It then selects the ID_PLANIFICADA state, or null if that is
        /// absent.
        /// </summary>
        void EstadoDefault()
        {
            EstadoOperacionesList = new ObservableCollection<EstadoOperacionEntity>(GlobalEstadosOperacionesList);
            EstadoOperacionesList.Remove(EstadoOperacionesList.Where(e => e.Id == 0).FirstOrDefault());

            EstadoSelected = EstadoOperacionesList.Where(e => e.Id == Consulta_AGTipoEstadosOperaciones.ID_PLANIFICADA).FirstOrDefault();
        }

        /// <summary>
        /// The command only awaits SaveOperation, which handles its own exceptions and busy state.
        /// </summary>
        protected override void CreateCommands()
        {
            base.CreateCommands();

            SaveOperationCommand = new Command(async () => {
                await SaveOperation();
            });
        }

        /// <summary>
        /// Replaces the time part of each date that has a value with its hour picker's value; a
        /// null date stays null. Because it assigns through the setters, UpdateFechaPlanificacion
        /// and UpdateFecha run again.
        /// </summary>
        void TimeOperation()
        {
            if (FechaPlanificacionSelected.HasValue)
            {
                FechaPlanificacionSelected = FechaPlanificacionSelected.Value.Date.Add(HoraPlanificacion);
            }

            if (FechaUTCSelected.HasValue)
            {
                FechaUTCSelected = FechaUTCSelected.Value.Date.Add(HoraUTC);
            }
        }

        /// <summary>
        /// Copies the form into Entity: the Id, the dates as UTC, the escandallo, state and type
        /// ids, comments, child lists and the responsible person. The type's analytics are fetched
        /// before SaveExecute, so the posted type carries its TiposAnaliticas. Any exception, such
        /// as a null EstadoSelected or TipoOperacionSelected, is only logged and nothing is sent.
        /// </summary>
        async Task SaveOperation()
        {
            try
            {
                InitOcupado(AppResource.Cargando);

                try
                {
                    if (Entity != null)
                        Entity.Id = OpSelected.Id;

                    // The chosen hour is added to the date before the UTC conversion below.
                    // Example: date 10/03 plus 08:30 gives 10/03 08:30 local time. The hour goes on
                    // the day alone, so a second save without reloading gives the same time.
                    TimeOperation();

                    

                    // ToUniversalTime treats a Local or Unspecified value as local time. For
                    // example, 10/03 08:30 at UTC+1 becomes 07:30 UTC.
                    Entity.FechaPlanificacionUTC = FechaPlanificacionSelected?.ToUniversalTime();
                    Entity.FechaUTC = FechaUTCSelected?.ToUniversalTime();
                    // Escandallo and responsible are optional and stored as null when not chosen.
                    // State and type are read without a null check.
                    Entity.IdEscandallo = EscandalloSelected?.Id;
                    Entity.IdEstadoOperacion = EstadoSelected.Id;
                    Entity.IdTipoOperacion = TipoOperacionSelected.Id;
                    Entity.Observaciones = Observaciones;
                    // The saved envase list is a new collection with origin rows first and
                    // destination rows after, told apart by each row's EsDestino.
                    Entity.OperacionesEnvases = GetOperacionesEnvases();
                    // These are the view-model collections themselves, so later Clear calls on
                    // them in BorrarTodo or ResetEntityList also empty what Entity holds.
                    Entity.OperacionesRecursos = OpRecursoList;
                    // Every raw-material row gets its IdOperacion set to the operation Id.
                    OpMateriaPrimaList.ToList().ForEach(c => c.IdOperacion = Entity.Id);
                    Entity.OperacionesMateriasPrimas = OpMateriaPrimaList;
                    Entity.OperacionesProductosTerminados= OpProductoTerminadoList;
                    Entity.OperacionesCompras = OpCompraList;
                    Entity.OperacionesVentas = OpVentaList;
                    Entity.IdResponsable = Persona?.Id;
                    // Entity.TipoOperacion references the selected type, whose TiposAnaliticas
                    // LoadAnaliticaOperacion replaces next.
                    Entity.TipoOperacion = TipoOperacionSelected;
                    await LoadAnaliticaOperacion();
                    await SaveExecute();
                }
                catch (Exception e)
                {
                    GlobalValues.LOG.WriteLogErr(typeof(RegistroOperacionesViewModel).ToString(), "SaveOperation", e);
                }
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// Returns a new collection, empty when both lists are null; the row objects are shared
        /// with the display lists. Example: two origin rows and one destination row give three
        /// rows, origin first.
        /// </summary>
        ObservableCollection<OperacionEnvaseEntity> GetOperacionesEnvases()
        {
            List<OperacionEnvaseEntity> envasesList = new List<OperacionEnvaseEntity>();

            if (EnvaseListShowOrigen != null)
            {
                envasesList.AddRange(EnvaseListShowOrigen);
            }
            if (EnvaseListShowDestino != null)
            {
                envasesList.AddRange(EnvaseListShowDestino);
            }

            return new ObservableCollection<OperacionEnvaseEntity>(envasesList);
        }

        /// <summary>
        /// Splits the loaded operation's envase rows into two new collections by EsDestino, so each
        /// row lands in exactly one list.
        /// </summary>
        void SetOperacionesEnvases()
        {
            EnvaseListShowDestino = new ObservableCollection<OperacionEnvaseEntity>(OpSelected.OperacionesEnvases.Where(i => i.EsDestino));
            EnvaseListShowOrigen = new ObservableCollection<OperacionEnvaseEntity>(OpSelected.OperacionesEnvases.Where(i => !i.EsDestino));
        }

        /// <summary>
        /// Returns true only when ValidateEntity yields no messages and, for the ID_EJECUTADA
        /// state, the service reports no later operations. Each validation message is shown in its
        /// own alert before returning false. A null from CheckNextOperacion, which it returns on
        /// error, counts as no later operations. Any exception gives false.
        /// </summary>
        async Task<bool> Validaciones()
        {
            try
            {

                InitOcupado(AppResource.Cargando);
                List<string> validations = Entity.ValidateEntity().ToList();

                if (validations != null && validations.Count > 0)
                {
                    await ProcessErrors(validations);
                    return false;
                }

                if (Entity.IdEstadoOperacion == Consulta_AGTipoEstadosOperaciones.ID_EJECUTADA)
                {
                    List<int> idsSiguienteOperaciones = await CheckNextOperacion();
                    if (idsSiguienteOperaciones != null && idsSiguienteOperaciones.Count > 0)
                    {
                        await _dialogService.ShowAlertAsync(AppResource.OperacionContieneOperacionesPosteriores, AppResource.Aviso, AppResource.OkLabel);
                        return false;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(RegistroOperacionesViewModel).ToString(), "Validaciones", e);
                return false;
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// Validation, posting and the result alert happen in that order. A failed validation
        /// returns quietly after its own alerts. A false result from SendOperacion shows the
        /// save-error alert.
        /// </summary>
        async Task SaveExecute()
        {
            try
            {
                if (!(await Validaciones()))
                    return;

                bool resultPost;
                try
                {
                    InitOcupado(AppResource.Cargando);
                    resultPost = await SendOperacion();
                }
                finally
                {
                    FinishOcupado();
                }

                // On success the form is reset by BorrarTodo before navigating back, and the
                // method returns before reaching the error alert.
                if (resultPost)
                {
                    try
                    {
                        InitOcupado(AppResource.Cargando);
                        await _dialogService.ShowAlertAsync(AppResource.OperacionOK, AppResource.Aviso, AppResource.Aceptar);

                        BorrarTodo();
                        await _navigationService.NavigateBackAsync();
                        return;
                    }
                    finally
                    {
                        FinishOcupado();
                    }
                }

                await _dialogService.ShowAlertAsync(AppResource.ErrorGuardarOperacion, AppResource.Aviso, AppResource.OkLabel);
            }
            catch (Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(RegistroOperacionesViewModel).ToString(), "SaveExecute", e);
            }
        }

        /// <summary>
        /// Asks the service which operations follow Entity. On any exception it returns null, so
        /// callers must handle null as Validaciones does.
        /// </summary>
        async Task<List<int>> CheckNextOperacion()
        {
            try
            {
                InitOcupado(AppResource.Cargando);

                return await WebService.GetNextOperaciones(Entity);
            }
            catch (Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(RegistroOperacionesViewModel).ToString(), "CheckNextOperacion", e);
                return null;
            }
            finally
            {
                FinishOcupado();
            }

        }

        /// <summary>
        /// Resets the form to the fixed Trasiego type and state ids rather than the ProcessData
        /// defaults. The first exception stops the remaining resets and is logged. Setting the type
        /// fires its message and ResetEntityList again. Setting EscandalloSelected to null starts
        /// no detail load.
        /// </summary>
        void BorrarTodo()
        {
            try
            {
                Observaciones = null;
                EstadoSelected = EstadoOperacionesList.Where(e => e.Id == ESTADO_OPERACION_TRASIEGO).FirstOrDefault();
                TipoOperacionSelected = TipoOperacionEntityList.Where(to => to.Id == TIPO_OPERACION_TRASIEGO).FirstOrDefault();
                EscandalloSelected = null;
                OpRecursoList.Clear();
                OpMateriaPrimaList.Clear();
                OpProductoTerminadoList.Clear();
                OpCompraList.Clear();
                OpVentaList.Clear();
                // Matches the current user again, as ProcessData does, so the next entry starts
                // with the same responsible person.
                Persona = PersonasEnumerable.Where(p => p.Nombre == GlobalValues.TokenUsuario.FullName).FirstOrDefault();
                EnvaseListShowOrigen.Clear();
                EnvaseListShowDestino.Clear();

                CantidadOrigen = 0;
                CantidadDetino = 0;
                ProductoSelected = null;
            }
            catch(Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(RegistroOperacionesViewModel).ToString(), "BorrarTodo", e);
            }

        }

        /// <summary>
        /// Alerts are awaited one after another, in the order of the messages.
        /// </summary>
        async Task ProcessErrors(IEnumerable<string> entityMessages)
        {
            foreach (var item in entityMessages)
            {
                await _dialogService.ShowAlertAsync(item, AppResource.Aviso, AppResource.OkLabel);
            }
        }

        /// <summary>
        /// Success means only that SaveOperacion returned a non-null entity. That entity is not
        /// used and Entity is not updated from it. Exceptions are logged and count as failure.
        /// </summary>
        public async Task<bool> SendOperacion()
        {
            try
            {
                InitOcupado(AppResource.Cargando);


                var entity = await WebService.SaveOperacion(Entity);

                if (entity != null)
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(RegistroOperacionesViewModel).ToString(), "SendOperacion", e);
                return false;
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// Empties the current raw-material collection before ConvertEscandallo replaces all three
        /// detail properties with new collections.
        /// </summary>
        private void UpdateDetailEscandallos(EscandalloEntity escandalloSelected)
        {
            OpMateriaPrimaList.Clear();
            ConvertEscandallo(escandalloSelected);
        }

        /// <summary>
        /// Turns the escandallo's raw materials, resources and finished products into operation
        /// rows, copying Id and Unidades from each escandallo row. Resources get a new
        /// RecursoEntity with its fields copied. The properties are replaced only after every row
        /// is built. A failure partway keeps the old resource and finished-product lists, but the
        /// raw-material list is already empty. Purchases, sales and envase rows are not changed.
        /// </summary>
        private void ConvertEscandallo(EscandalloEntity escandalloSelected)
        {
            ObservableCollection<OperacionMateriaPrimaEntity> opMateriaPrimaList = new ObservableCollection<OperacionMateriaPrimaEntity>();
            ObservableCollection<OperacionRecursoEntity> opRecursoList = new ObservableCollection<OperacionRecursoEntity>();
            ObservableCollection<OperacionProductoTerminadoEntity> opProductoTerminadosList = new ObservableCollection<OperacionProductoTerminadoEntity>();

            foreach (var materiaPrima in escandalloSelected.MateriasPrimas)
            {
                OperacionMateriaPrimaEntity entity = new OperacionMateriaPrimaEntity
                {
                    Id = materiaPrima.Id,
                    Unidades = materiaPrima.Unds,
                    NombreProducto = materiaPrima.NombreProducto,
                    IdProductoServicio = materiaPrima.IdProducto,
                };
                opMateriaPrimaList.Add(entity);
            }

            foreach (EscandalloRecursoEntity recursoEntity in escandalloSelected.Recursos)
            {
                RecursoEntity recurso = new RecursoEntity
                {
                    Id = recursoEntity.Recurso.Id,
                    Nombre = recursoEntity.Recurso.Nombre,
                    Descripcion = recursoEntity.Recurso.Descripcion,
                    IdTipoRecurso = recursoEntity.Recurso.IdTipoRecurso,
                    IdUndMedida = recursoEntity.Recurso.IdUndMedida,
                    UndMedidaNombre = recursoEntity.Recurso.UndMedidaNombre,
                    CosteUnd = recursoEntity.Recurso.CosteUnd,
                    CosteProporcional = recursoEntity.Recurso.CosteProporcional,
                    IdPersona = recursoEntity.Recurso.IdPersona,
                    PersonaNombre = recursoEntity.Recurso.PersonaNombre,
                    Definibles = recursoEntity.Recurso.Definibles
                };

                OperacionRecursoEntity operacionRecursoEntity = new OperacionRecursoEntity
                {
                    Recurso = recurso,
                    Unidades = recursoEntity.Unds,
                    Id = recursoEntity.Id,
                    Definibles = recursoEntity.Definibles
                };

                opRecursoList.Add(operacionRecursoEntity);
            }

            foreach (var productoTerminado in escandalloSelected.ProductosTerminados)
            {
                OperacionProductoTerminadoEntity entity = new OperacionProductoTerminadoEntity
                {
                    Id = productoTerminado.Id,
                    IdProductoAgricola = productoTerminado.IdProducto,
                    Unidades = productoTerminado.Unds,
                    Definibles = productoTerminado.Definibles
                };
                opProductoTerminadosList.Add(entity);
            }

            OpMateriaPrimaList = opMateriaPrimaList;
            OpRecursoList = opRecursoList;
            OpProductoTerminadoList = opProductoTerminadosList;
        }


        /// <summary>
        /// The parameter must be a boxed int, or the cast throws before any load. The operation is
        /// fetched first and then copied into the bound properties.
        /// </summary>
        public override async Task LoadEntity(object parameter)
        {
            int id = (int)parameter;

            await LoadOperacionesSelected(id);
            await ObtenerOperacion();
        }

        /// <summary>
        /// Fills the form from OpSelected. Dates come first through CheckNull, then almacén ids and
        /// envase rows, then the remaining fields. The lookups search TipoOperacionEntityList,
        /// PersonasEnumerable and EstadoOperacionesList, which ProcessData fills.
        /// </summary>
        async Task ObtenerOperacion()
        {
            try
            {
                InitOcupado(AppResource.Cargando);

                if (OpSelected?.Id != 0)
                {
                    CheckNull();
                    await SetIdAlmacenEnvase();
                    SetOperacionesEnvases();
                    Observaciones = OpSelected.Observaciones;
                    OpRecursoList = OpSelected.OperacionesRecursos;
                    OpMateriaPrimaList = OpSelected.OperacionesMateriasPrimas;
                    // Setting the type clears Entity's child collections and zeroes the totals,
                    // which are recalculated at the end. If no type matches,
                    // LoadAnaliticaOperacion throws and the remaining fields stay unset.
                    TipoOperacionSelected = TipoOperacionEntityList
                        .Where(e => e.Id == OpSelected.IdTipoOperacion).FirstOrDefault();
                    await LoadAnaliticaOperacion();
                    Persona = PersonasEnumerable
                        .Where(e => e.Id == OpSelected.IdResponsable).FirstOrDefault();
                    OpCompraList = OpSelected.OperacionesCompras;
                    OpVentaList = OpSelected.OperacionesVentas;
                    EstadoSelected = EstadoOperacionesList
                        .Where(e => e.Id == OpSelected.IdEstadoOperacion).FirstOrDefault();
                    CalcularCantidadDestino();
                    CalcularCantidadOrigen();

                }

            }
            catch (Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(RegistroOperacionesViewModel).ToString(), "ObtenerOperacion", e);
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// For each envase row, looks up the localización of its envase's section and stores that
        /// localización's IdAlmacen, or 0 when it has none. Lookups run one at a time. An envase
        /// without IdSeccion throws, which stops the loop and leaves the later rows unset.
        /// </summary>
        private async Task SetIdAlmacenEnvase()
        {
            try
            {
                base.InitOcupado();

                foreach (var item in OpSelected.OperacionesEnvases)
                {
                    BravoVia.Model.EntidadesQuatera.Areas.LocalizacionesEntity localizacion = await WebService.GetLocalizacionBySeccion(item.EnvaseEntity.IdSeccion.Value);
                    item.IdAlmacenEnvase = localizacion.IdAlmacen ?? 0;
                }
            }
            catch(Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(RegistroOperacionesViewModel).ToString(), "SetIdAlmacenEnvase", e);
            }
            finally
            {
                base.FinishOcupado();
            }
        }

        private void CheckNull()
        {
            // A missing planning date hides its hour picker and sets its opacity to 0. A present
            // one shows the hour, in local time as the operation date below.
            if (OpSelected.FechaPlanificacionUTC == null)
            {
                FechaPlanificacionAux = OpSelected.FechaPlanificacionUTC;
                // Assigning null through the setter runs UpdateFechaPlanificacion, which for a
                // stored operation with no planning date also hides the hour picker.
                FechaPlanificacionSelected = OpSelected.FechaPlanificacionUTC;
                VisibilityHoraPlanificacion = false;
                OpacityFechaPlanificacion = 0;
            }
            else
            {
                FechaPlanificacionAux = OpSelected.FechaPlanificacionUTC.Value.ToLocalTime();
                FechaPlanificacionSelected = FechaPlanificacionAux;
                HoraPlanificacion = OpSelected.FechaPlanificacionUTC.Value.ToLocalTime().TimeOfDay;
                VisibilityHoraPlanificacion = true;
                OpacityFechaPlanificacion = 1;
            }

            if (OpSelected.FechaUTC == null)
            {
                FechaUTCAux = OpSelected.FechaUTC;
                FechaUTCSelected = OpSelected.FechaUTC;
                VisibilityHora = false;
                OpacityFecha = 0;
            }
            else
            {
                // As the planning date, FechaUTC is shown in local time, and HoraUTC takes the
                // time of day from that local value.
                FechaUTCAux = OpSelected.FechaUTC.Value.ToLocalTime();
                FechaUTCSelected = FechaUTCAux;
                HoraUTC = OpSelected.FechaUTC.Value.ToLocalTime().TimeOfDay;
                VisibilityHora = true;
                OpacityFecha = 1;
            }
        }

        /// <summary>
        /// Keeps FechaPlanificacionAux in step on every call. For a stored operation (Id not 0)
        /// that had no planning date, a non-null pick is written into
        /// OpSelected.FechaPlanificacionUTC as picked, without conversion, and shows the hour
        /// picker; a null hides it. After the first non-null pick, later calls only update Aux.
        /// Example: editing an operation with no date and picking 12/04 shows the hour and stores
        /// 12/04.
        /// </summary>
        private void UpdateFechaPlanificacion()
        {
            FechaPlanificacionAux = FechaPlanificacionSelected;

            if (OpSelected.Id != 0)
            {
                if (OpSelected.FechaPlanificacionUTC == null)
                {
                    if (OpSelected.FechaPlanificacionUTC == null)
                    {
                        if (FechaPlanificacionSelected != null)
                        {
                            OpSelected.FechaPlanificacionUTC = FechaPlanificacionSelected;
                            VisibilityHoraPlanificacion = true;
                            OpacityFechaPlanificacion = 1;
                            return;
                        }
                    }

                    if (FechaPlanificacionAux != null)
                    {
                        if (FechaPlanificacionSelected != null)
                        {
                            VisibilityHoraPlanificacion = true;
                            OpacityFechaPlanificacion = 1;
                            return;
                        }
                    }

                    VisibilityHoraPlanificacion = false;
                    OpacityFechaPlanificacion = 0;
                }
            }
        }

        /// <summary>
        /// Mirrors UpdateFechaPlanificacion for the operation date. FechaUTCAux follows each set.
        /// For a stored operation without FechaUTC, a first non-null pick is stored in
        /// OpSelected.FechaUTC and shows the hour picker, while null hides it.
        /// </summary>
        private void UpdateFecha()
        {
            FechaUTCAux = FechaUTCSelected;

            if (OpSelected.Id != 0)
            {
                if (OpSelected.FechaUTC == null)
                {
                    if (OpSelected.FechaUTC == null)
                    {
                        if (FechaUTCSelected != null)
                        {
                            OpSelected.FechaUTC = FechaUTCSelected;
                            VisibilityHora = true;
                            OpacityFecha = 1;
                            return;
                        }
                    }

                    if (FechaUTCAux != null)
                    {
                        if (FechaUTCSelected != null)
                        {
                            VisibilityHora = true;
                            OpacityFecha = 1;
                            return;
                        }
                    }

                    VisibilityHora = false;
                    OpacityFecha = 0;
                }
            }
        }

        /// <summary>
        /// Chooses by OpSelected.TipoOperacion.Destino. Envase sums VolumenTrasiego over the
        /// destination rows and casts the sum to int; Venta sums each row's Unidades through
        /// Convert.ToInt32. Other destinations keep the previous total. A null type or a conversion
        /// error sets it to 0. Example: destination envases of 300 and 200 give 500.
        /// </summary>
        public void CalcularCantidadDestino()
        {
            try
            {

                switch (OpSelected.TipoOperacion.Destino)
                {
                    case TipoProcesoDestino.Envase:
                        CantidadDetino = (int)EnvaseListShowDestino.Sum(e => e.VolumenTrasiego);
                        break;
                    case TipoProcesoDestino.Venta:
                        CantidadDetino = OpVentaList.Sum(v => Convert.ToInt32(v.Unidades));
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(RegistroOperacionesViewModel).ToString(), "CalcularCantidadDestino", e);
                CantidadDetino = 0;
            }
        }

        /// <summary>
        /// Envase origins are summed and negated. Compra sums the purchase rows' Unidades, so
        /// purchases of 40 and 60 give 100. Other origins keep the previous value.
        /// </summary>
        public void CalcularCantidadOrigen()
        {
            try
            {

                switch (OpSelected.TipoOperacion.Origen)
                {
                    case TipoProcesoOrigen.Envase:
                        // Container origin totals are stored negated, as outflow. For example,
                        // containers of 300 and 200 give -500. OpSelected.TipoOperacion must be
                        // loaded, or the catch resets the total to 0.
                        CantidadOrigen = -(int)EnvaseListShowOrigen.Sum(e => e.VolumenTrasiego);
                        break;
                    case TipoProcesoOrigen.Compra:
                        CantidadOrigen = OpCompraList.Sum(v => Convert.ToInt32(v.Unidades));
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(RegistroOperacionesViewModel).ToString(), "CalcularCantidadDestino", e);
                CantidadOrigen = 0;
            }
        }

        #endregion
        #region LoadWebServices

        /// <summary>
        /// Entity receives the fetched operation and OpSelected a clone of it, or null when Entity
        /// is null. If the fetch throws, both keep their previous values and the origin total is
        /// set to 0.
        /// </summary>
        async Task LoadOperacionesSelected(int id)
        {
            try
            {

                InitOcupado(AppResource.Cargando);
                Entity = await WebService.GetOperacionEntity(id);

                OpSelected = Entity?.Clone() as OperacionEntity;
            }
            catch(Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(RegistroOperacionesViewModel).ToString(), "LoadOperacionesSelected", e);
                CantidadOrigen = 0;
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// Has no catch, so errors reach ProcessData and stop the loads after this one.
        /// </summary>
        async Task LoadEscandallos()
        {
            try
            {
                InitOcupado(AppResource.Cargando);

                EscandalloEntityList = (await WebService.GetAllEscandallo()).ToList();
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// This runs fire-and-forget from the EscandalloSelected setter. The detail lists are
        /// rebuilt once the fetch ends; a failure is logged here, as nothing awaits this method.
        /// </summary>
        async void LoadDetalleEscandallo(int id)
        {
            try
            {
                InitOcupado(AppResource.Cargando);

                EscandalloEntityDetailSelected = await WebService.GetEscandallo(id);

                // If GetEscandallo returns null, the conversion throws on MateriasPrimas, and the
                // catch below logs it.
                UpdateDetailEscandallos(EscandalloEntityDetailSelected);
            }
            catch (Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(RegistroOperacionesViewModel).ToString(), "LoadDetalleEscandallo", e);
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// Has no catch. A null from GetAllAlmacenes makes the ObservableCollection constructor
        /// throw, and that error also reaches ProcessData.
        /// </summary>
        async Task LoadAlmacen()
        {
            try
            {
                InitOcupado(AppResource.Cargando);

                var almacenes = await WebService.GetAllAlmacenes();


                AlmacenEntityList = new ObservableCollection<AlmacenEntity>(almacenes);
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// Sorted ascending by Nombre, so the FirstOrDefault fallback in TipoOperacionDefault takes
        /// the alphabetically first type.
        /// </summary>
        async Task LoadTipoOperacion()
        {
            try
            {
                InitOcupado(AppResource.Cargando);

                IEnumerable<TipoOperacionEntity> tiposOperacion = await WebService.GetAllTipoOperacion();

                TipoOperacionEntityList = tiposOperacion.OrderBy(tp => tp.Nombre).ToList();
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// cargar el responsable que ha realizado la operacion
        /// </summary>
        /// <returns></returns>
        public async Task LoadResponsable()
        {

            try
            {
                InitOcupado(AppResource.Cargando);

                var personas = await WebService
                    .GetAllPersonas();

                // Sorted ascending by Nombre. There is no catch, so a failed fetch reaches the
                // caller.
                PersonasEnumerable = new ObservableCollection<PersonaEntity>(personas.OrderBy(p=> p.Nombre).ToList());
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// Obtenre los campos a definir para cada tipo de operacion seleccionada
        /// </summary>
        /// <returns></returns>
        public async Task LoadAnaliticaOperacion()
        {
            try
            {
                InitOcupado(AppResource.Cargando);

                // TipoOperacionSelected must be set, since its Id is read here. The fetched type's
                // TiposAnaliticas are copied into a new collection on the selected instance, which
                // Entity.TipoOperacion also references after SaveOperation. Errors reach the
                // caller.
                TipoOperacionEntity top = await WebService.GetTipoOperacion(TipoOperacionSelected.Id);
                TipoOperacionSelected.TiposAnaliticas =  new ObservableCollection<TipoOperacionTipoAnaliticaEntity>(top.TiposAnaliticas);
            }
            finally
            {
                FinishOcupado();
            }
        }

        #endregion
        #endregion
    }
}
