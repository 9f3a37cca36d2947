/*
 * Drives a filtered list of operations. ProcessData loads the people list and then sets the filter
 * properties, and each filter setter starts LoadOperaciones without awaiting it. LoadOperaciones
 * validates the filters and asks the web service for at most NUM_OPERACIONES_LISTA operations. The
 * result goes through OperacionesList, whose setter fills the state and responsible names, and
 * then the dates are moved to local time and the count dialogs are shown. Selecting a row
 * navigates to RegistroOperacionesViewModel with the row's Id, and AddItemCommand navigates there
 * with no data.
 */
using BravoVia.ViewModels.Base;
using BravoVia.Model.Operaciones;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using BravoVia.Resources;
using System.Collections.ObjectModel;
using BravoVia.Helpers;
using BravoVia.Model.EstadoOperacion;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using BravoVia.Model.Operaciones.EntidadQuatera;
using BravoVia.Model.EntidadesQuatera.ERP;
using BravoVia.Views.Planificacion;

namespace BravoVia.ViewModels.Planificacion
{
    public class ListaOperacionesViewModel : ViewModelWebServiceBase<OperacionesXEntity>
    {
        /// <summary>
        /// Sent to GetFilteredOperations as the limit, and also used as the threshold for the alert
        /// in ShowNumeroItemsSuperadoMessage.
        /// </summary>
        private readonly int NUM_OPERACIONES_LISTA = 50;
        readonly List<EstadoOperacionEntity> _estadoOperacionesList = new List<EstadoOperacionEntity>();
        /// <summary>
        /// Fixed at construction to January 1 of the year before the current one, so a view model
        /// built during year N searches from January 1 of N-1. It is the start of the range when
        /// SeleccionIntervalo is false.
        /// </summary>
        readonly DateTime firstDay = new DateTime(DateTime.Now.Year - 1, 1, 1);
        private List<OperacionEntity> _operacionesList;
        private DateTime? _fechaDesdeSelected;
        private DateTime? _fechaHastaSelected;
        /// <summary>
        /// Returns the shared GlobalValues list on every get. ProcessData and EstadoOperacion match
        /// state Ids against it.
        /// </summary>
        public ObservableCollection<EstadoOperacionEntity> EstadoOperacionesList { get { return GlobalValues.EstadoOperacionesList; } }
        private EstadoOperacionEntity _estadoSelected;
        private PersonaEntity _persona;
        private ObservableCollection<PersonaEntity> _personasEnumerable;
        private bool _seleccionIntervalo;
        private OperacionEntity _operacionSelected;

        public List<OperacionEntity> OperacionesList
        {
            get => _operacionesList;
            set
            {
                _operacionesList = value;
                OnPropertyChanged("OperacionesList");
                // Runs after the change notification and fills NombreEstadoOperacion and
                // Responsable on the items just assigned.
                EstadoOperacion();
            }
        }
        public DateTime? FechaDesdeSelected
        {
            get => _fechaDesdeSelected;
            set
            {
                _fechaDesdeSelected = value;
                OnPropertyChanged("FechaDesdeSelected");
                // LoadOperaciones is started but not awaited, so each filter change launches its
                // own load. The other filter setters work the same way.
                LoadOperaciones();
            }
        }
        public DateTime? FechaHastaSelected
        {
            get => _fechaHastaSelected;
            set
            {
                _fechaHastaSelected = value;
                OnPropertyChanged("FechaHastaSelected");
                LoadOperaciones();
            }
        }

        public EstadoOperacionEntity EstadoSelected
        {
            get => _estadoSelected;
            set
            {
                _estadoSelected = value;
                OnPropertyChanged("EstadoSelected");
                LoadOperaciones();
            }
        }

        public PersonaEntity Persona
        {
            get => _persona;
            set
            {
                _persona = value;
                OnPropertyChanged(nameof(Persona));
                LoadOperaciones();
            }
        }
        public ObservableCollection<PersonaEntity> PersonasEnumerable
        {
            get => _personasEnumerable;
            set
            {
                _personasEnumerable = value;
                OnPropertyChanged(nameof(PersonasEnumerable));
            }
        }

        public bool SeleccionIntervalo 
        { 
            get => _seleccionIntervalo;
            set
            {
                _seleccionIntervalo = value;
                OnPropertyChanged(nameof(SeleccionIntervalo)); 
                LoadOperaciones();
            }
        }

        public OperacionEntity OperacionSelected
        {
            get => _operacionSelected;
            set
            {
                _operacionSelected = value;
                OnPropertyChanged("OperacionSelected");
                // Not awaited. A null selection, or one with Id 0, returns without navigating.
                NavigateToRegistroOpSelected();
            }
        }

        public ListaOperacionesViewModel()
        {

        }

        /// <summary>
        /// Personas are loaded first because the Persona match on the last line needs
        /// PersonasEnumerable. On the first run Persona is still null, so each earlier setter's
        /// LoadOperaciones returns at its guard, and only the Persona setter issues a request. If
        /// LoadPersonas failed or no Nombre equals FullName, Persona stays null and no list is
        /// loaded.
        /// </summary>
        public override async Task ProcessData()
        {
            await LoadPersonas();

            SeleccionIntervalo = false;// no permite seleccionar intervalo de fecha
            FechaDesdeSelected = DateTime.Today;
            FechaHastaSelected = DateTime.Today;
            EstadoSelected = GlobalValues.EstadoOperacionesList.Where(e => e.Id == 0).FirstOrDefault();
            Persona = PersonasEnumerable?.FirstOrDefault(p => p.Nombre.Equals(GlobalValues.TokenUsuario.FullName));           

        }
        public ICommand AddItemCommand { get; set; }

        protected override void CreateCommands()
        {
            base.CreateCommands();
            AddItemCommand = new Command( async () =>
            {
                await NavegationRegistro();
            });
        }
        async Task NavegationRegistro()
        {

            try
            {
                InitOcupado(AppResource.Cargando);
                await _navigationService.NavigateToAsync<RegistroOperacionesViewModel>();
            }
            catch (Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(ListaOperacionesViewModel).ToString(), "NavegationRegistro", e);
            }
            finally 
            {              
                FinishOcupado();
            }
          

        }

        async Task NavigateToRegistroOpSelected()
        {
            try
            {
                // The field is checked first, so the null reset from OnDisappearing stops here. Id
                // 0 is also treated as no selection.
                if (_operacionSelected == null || OperacionSelected.Id == 0)
                {
                    return;
                }
                InitOcupado(AppResource.Cargando);
                // envia a la vista el id de la operacion seleccionada.
                await _navigationService.NavigateToAsync<RegistroOperacionesViewModel>(OperacionSelected.Id);
            }
            catch (Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(ListaOperacionesViewModel).ToString(), "NavigateToRegistroOpSelected", e);
            }
            finally 
            {            
                FinishOcupado();
            }          
         

        }



        public override void OnDisappearing()
        {
            base.OnDisappearing();
            // Clearing the selection lets the same row be tapped again when the page returns. The
            // setter's navigation call returns at its null check.
            OperacionSelected = null;
        }

        async Task LoadOperaciones()
        {

            try
            {
                InitOcupado(AppResource.Cargando);
                // CheckDates runs first and shows its error whenever Desde is later than Hasta,
                // even when SeleccionIntervalo is false and those dates go unused. A null Persona
                // or a null date stops the load without a message.
                if (CheckDates() || Persona == null || FechaDesdeSelected == null || FechaHastaSelected == null)
                {
                    FinishOcupado();
                    return;
                }
                // With SeleccionIntervalo false, the picked dates are ignored and the range runs
                // from firstDay to today.
                if (!SeleccionIntervalo)
                {
                    await GetListaOperaciones(firstDay, DateTime.Today);
                }
                else
                {
                    await GetListaOperaciones(FechaDesdeSelected, FechaHastaSelected);
                }
            }
            catch (Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(ListaOperacionesViewModel).ToString(), "LoadOperaciones", e);
            }
            finally 
            {
                
                FinishOcupado();
            }         
        }

        private async Task GetListaOperaciones(DateTime? fechaDesde, DateTime? fechaHasta )
        {
            try
            {
                InitOcupado(AppResource.Cargando);

                // Both bounds are converted to UTC before the call. They are non-null here because
                // LoadOperaciones checked them.
                IEnumerable<OperacionEntity> resultado =  await WebService.GetFilteredOperations(NUM_OPERACIONES_LISTA,Persona.Id,fechaDesde.Value.ToUniversalTime(), fechaHasta.Value.ToUniversalTime(), EstadoSelected.Id);
                // The setter fills the names before ConvertToLocalTime runs, so the time fields
                // change after the list notification has already been raised.
                OperacionesList = resultado.ToList();
                ConvertToLocalTime();
                ShowNumeroItemsSuperadoMessage();
                ShowErrorMessage();
            }
            catch (Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(ListaOperacionesViewModel).ToString(), "GetListaOperaciones", e);
            }
            finally 
            {
                
                FinishOcupado();
            }           
        }
       
        /// <summary>
        /// Returns true, after showing ErrorFechas, only when both dates are set and Desde is later
        /// than Hasta. A null on either side makes the lifted comparison false.
        /// </summary>
        private bool CheckDates()
        {
            if (FechaDesdeSelected > FechaHastaSelected)
            {
                _dialogService.ShowError(AppResource.ErrorFechas);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Uses FechaPlanificacionUTC when present and FechaUTC otherwise, and overwrites the value
        /// with its local time. For example, 08:30 UTC in a UTC+2 zone becomes 10:30, and
        /// HoraPlanificacionUTC becomes "10:30". The second ToLocalTime leaves the already local
        /// value unchanged.
        /// </summary>
        private void ConvertToLocalTime()
        {
            OperacionesList.ForEach(o =>
            {
                if (o.FechaPlanificacionUTC != null)
                {
                    o.FechaPlanificacionUTC = o.FechaPlanificacionUTC.Value.ToLocalTime();
                    o.HoraPlanificacionUTC = o.FechaPlanificacionUTC.Value.ToLocalTime().ToString("HH:mm"); // HHMM                  
                }
                else
                {                   
                    // If both dates are null, .Value throws. GetListaOperaciones catches and logs
                    // the exception, so the count dialogs after this call are skipped.
                    o.FechaUTC = o.FechaUTC.Value.ToLocalTime();
                    o.HoraPlanificacionUTC = o.FechaUTC.Value.ToLocalTime().ToString("HH:mm");
                }
            });
        }
        private void ShowErrorMessage()
        {
            // A count is never negative, so this fires only for an empty result.
            if (OperacionesList.Count <= 0)
            {
                _dialogService.ShowError(AppResource.NoHayRegistros);
            }
        }

        private void ShowNumeroItemsSuperadoMessage()
        {
            // Only a result larger than the limit shows the alert: 51 items with a limit of 50
            // does, exactly 50 does not. The alert is not awaited.
            if (OperacionesList.Count > NUM_OPERACIONES_LISTA)
            {
                _dialogService.ShowAlertAsync(
                    $"{AppResource.CincuentaUltimos} {NUM_OPERACIONES_LISTA} {AppResource.RegistroRecientes} {Environment.NewLine} {NUM_OPERACIONES_LISTA}"
                    , AppResource.Aviso, AppResource.Aceptar);
            }
        }

        private void EstadoOperacion()
        {
            try
            {
                // Each operation whose IdEstadoOperacion matches a state gets that state's name
                // and, in the same step, its Responsable. Unmatched operations keep both fields
                // unchanged. An exception is logged and leaves the later items unfilled.
                foreach (var item in OperacionesList)
                {
                    var estado = item.IdEstadoOperacion;
                    foreach (var estadoOperacion in EstadoOperacionesList)
                    {
                        if (estado == estadoOperacion.Id)
                        {
                            item.NombreEstadoOperacion = estadoOperacion.Nombre;
                            item.Responsable = LoadPersonaOperacion(item);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(ListaOperacionesViewModel).ToString(), "LoadOperaciones", e);
            }          
        }

        public async Task LoadPersonas()
        {
            try
            {
                InitOcupado(AppResource.Cargando);
                var list = await WebService.GetAllPersonas();
                
                // The list is sorted by Nombre before being wrapped. If the call fails,
                // PersonasEnumerable keeps its earlier value, which is null on the first load.
                PersonasEnumerable = new ObservableCollection<PersonaEntity>(list.OrderBy(p => p.Nombre).ToList());
            }
            catch (Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(ListaOperacionesViewModel).ToString(), "LoadOperaciones", e);
            }
            finally 
            {
                
                FinishOcupado();
            }
         
        }

        /// <summary>
        /// An operation with no responsible person, or one missing from PersonasEnumerable, gets
        /// none, and the remaining items are still filled.
        /// </summary>
        private string LoadPersonaOperacion(OperacionEntity item)
        {
            // Takes the first person whose Id equals IdResponsable.
            return PersonasEnumerable.Where(p => p.Id == item.IdResponsable).FirstOrDefault()?.Nombre;
        }
    }

}
