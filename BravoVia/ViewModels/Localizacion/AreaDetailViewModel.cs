/*
 * Detail page for a location: it receives a LocalizacionesEntity, lists its sections, and shows
 * the containers of the selected section with a local text filter. Selecting a section drives the
 * flow: its setter updates the path text and reloads the containers from the web service. Tapping
 * a container opens its sheet in FichaEnvaseViewModel. _envasesListOrigen holds the last loaded
 * list, and EnvasesList is either that same list or a filtered copy of it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Rendara.XamarinNavigationService;
using BravoVia.Helpers;
using BravoVia.Model.EntidadesQuatera.Areas;
using BravoVia.Model.EntidadesQuatera.Envases;
using BravoVia.Services.WebService;
using BravoVia.ViewModels.Base;
using BravoVia.ViewModels.Envase;
using Xamarin.Forms;

namespace BravoVia.ViewModels.Localizacion
{
    public class AreaDetailViewModel : ViewModelWebServiceBase<AreasEntity>
    {
        LocalizacionesEntity _localizacion;
        List<SeccionesEntity> _seccionesList;
        List<EnvasesEntity> _envasesList;
        /// <summary>
        /// Unfiltered containers of the current section. BusquedaEnvases always filters from this
        /// list and never from EnvasesList, so the search can both narrow and widen.
        /// </summary>
        List<EnvasesEntity> _envasesListOrigen;
        EnvasesEntity _selectedItem;
        SeccionesEntity _selectedSeccion;
        /// <summary>
        /// True only when the location has more than one section; then the user picks one,
        /// otherwise LoadEntity selects the section itself.
        /// </summary>
        bool _pickerVisibility;
        string _searchText;
        string _ruta;
        public AreaDetailViewModel()
        {
        }

        public LocalizacionesEntity Localizacion
        {
            get { return _localizacion; }
            set
            {
                _localizacion = value;
                OnPropertyChanged(nameof(Localizacion));
            }
        }

        public bool PickerVisibility
        {
            get { return _pickerVisibility; }
            set
            {
                _pickerVisibility = value;
                OnPropertyChanged(nameof(PickerVisibility));
            }
        }

        public SeccionesEntity SelectedSeccion
        {
            get { return _selectedSeccion; }
            set
            {
                _selectedSeccion = value;
                OnPropertyChanged(nameof(SelectedSeccion));
                // Setting a section updates Ruta and starts ObtenerEnvases without awaiting it,
                // since a setter cannot await. The container list changes when that call
                // completes.
                Situacion();
                ObtenerEnvases();
            }
        }
        public List<SeccionesEntity> Secciones 
        { 
            get { return _seccionesList; } 
            set {
                _seccionesList = value;
                OnPropertyChanged(nameof(Secciones));
            }
        }
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
                // Every change of the text refilters at once, so SearchCommand only reapplies the
                // same filter.
                BusquedaEnvases();
            }
        }
        public List<EnvasesEntity> EnvasesList
        {
            get { return _envasesList; }
            set
            {
                _envasesList = value;
                OnPropertyChanged(nameof(EnvasesList));
            }
        }
        /// <summary>
        /// The selection is cleared right after navigating, so tapping the same container again
        /// opens its sheet again. The cleared value is notified, so the list drops its selection.
        /// </summary>
        public EnvasesEntity EnvaseSelect
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                // When the list echoes back the cleared null, it equals _selectedItem and returns
                // here, so no second navigation starts.
                if (value == _selectedItem)
                    return;

                _selectedItem = value;
                OnPropertyChanged(nameof(EnvaseSelect));
                // FichaEnvase is async void and not awaited, so the selection is cleared before
                // navigation finishes.
                FichaEnvase(EnvaseSelect);
                _selectedItem = null;
                OnPropertyChanged(nameof(EnvaseSelect));
            }
        }

        public List<EnvasesEntity> EnvasesListOrigen { 
            get { return this._envasesListOrigen; }
            set {
                this._envasesListOrigen = value;
                OnPropertyChanged(nameof(EnvasesListOrigen));
            } 
        }
        public String Ruta { 
            get { return this._ruta; } 
            set { 
                this._ruta = value; 
                OnPropertyChanged(nameof(Ruta));
            } 
        }

        public ICommand SearchCommand { get; set; }
        public ICommand Seleccion { get; set; }

        /// <summary>
        /// Resets the location and the three lists to new empty instances, so filtering runs over
        /// an empty list rather than null.
        /// </summary>
        public override async Task ProcessData()
        {
            await base.ProcessData();
            this.Localizacion = new LocalizacionesEntity();
            this.Secciones = new List<SeccionesEntity>();
            this.EnvasesList = new List<EnvasesEntity>();
            this.EnvasesListOrigen = new List<EnvasesEntity>();
        }
        protected override void CreateCommands()
        {
            base.CreateCommands();
            SearchCommand = new Command(BusquedaEnvases);
        }

        private void Situacion() {
            // The path reads "location / section" only when the location has several sections;
            // with one, Ruta stays as the location name set in LoadEntity.
            if (_localizacion.Secciones.Count > 1)
            {
                this.Ruta = this._localizacion.Nombre + " / " + this._selectedSeccion.Nombre;
            }
        }

        private async void FichaEnvase(object obj)
        {
            try
            {
                InitOcupado(Resources.AppResource.Cargando);
                    var parameter = new Rendara.XamarinNavigationServiceBase.CustomParam()
                    {
                        ParamName = "SelectedItem",
                        Params = obj,
                    };
                    // The tapped container travels as the Params of a CustomParam named
                    // SelectedItem, which FichaEnvaseViewModel.LoadEntity reads back as an
                    // EnvasesEntity.
                    await this._navigationService.NavigateToAsync<FichaEnvaseViewModel>(parameter);
            }
            catch (Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(AreaDetailViewModel).ToString(), nameof(FichaEnvase), e);
            }
            finally
            {
                FinishOcupado();
            }
        }

        private async void ObtenerEnvases()
        {
            try
            {
                InitOcupado(Resources.AppResource.Cargando);
                if(this._selectedSeccion != null)
                {
                    // The backing field is set without notification and EnvasesList then points at
                    // the same list. Text already typed is not reapplied to the new section's
                    // containers until the text changes or SearchCommand runs.
                    this._envasesListOrigen = (await WebService.GetEnvasesBySeccion(_selectedSeccion.Id)).ToList();
                    this.EnvasesList = _envasesListOrigen;
                }
            }
            catch (Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(AreaDetailViewModel).ToString(), nameof(ObtenerEnvases), e);
            }
            finally
            {
                FinishOcupado();
            }
        }

        public void BusquedaEnvases()
        {
            try
            {
                this.InitOcupado(Resources.AppResource.Cargando);
                // Empty or whitespace text restores the full list; the early return still passes
                // through finally, so the busy indicator is cleared.
                if(string.IsNullOrWhiteSpace(this._searchText))
                {
                    this.EnvasesList = this._envasesListOrigen;
                    return;
                }
                // Example: " Tinto " becomes "tinto", matching containers whose Descripcion,
                // Codigo, ProductoNombre or Nombre contains it in any case. Null or blank fields
                // are skipped, not dereferenced.
                var lowerSearch = this._searchText.ToLower().Trim();

                this.EnvasesList = this._envasesListOrigen.Where(e =>
                            (!string.IsNullOrWhiteSpace(e.Descripcion) && e.Descripcion.ToLower().Contains(lowerSearch)) ||
                            (!string.IsNullOrWhiteSpace(e.Codigo) && e.Codigo.ToLower().Contains(lowerSearch)) ||
                            (!string.IsNullOrWhiteSpace(e.ProductoNombre) && e.ProductoNombre.ToLower().Contains(lowerSearch)) ||
                            (!string.IsNullOrWhiteSpace(e.Nombre) && e.Nombre.ToLower().Contains(lowerSearch))
                        ).ToList();
            }
            catch(Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(AreaDetailViewModel).ToString(), nameof(BusquedaEnvases), e);
            }
            finally
            {
                this.FinishOcupado();
            }
        }

        public override async Task LoadEntity(object parameter)
        {
            await base.LoadEntity(parameter);
            var param = parameter as Rendara.XamarinNavigationServiceBase.CustomParam;
            // The location and sections are stored in backing fields without notification; the
            // OnPropertyChanged(null) at the end refreshes them.
            this._localizacion = (param.Params as LocalizacionesEntity);
            this._seccionesList = (_localizacion.Secciones).ToList();
            this.Ruta = this._localizacion.Nombre;
            // With zero or one section the picker is hidden. One section is selected
            // automatically, which loads its containers. With zero, FirstOrDefault gives null,
            // Ruta stays as the location name and ObtenerEnvases loads nothing.
            this.PickerVisibility = (this._seccionesList.Count() > 1);
            if (!PickerVisibility)
            {
                this.SelectedSeccion = _seccionesList.FirstOrDefault();
            }
            // A null property name tells listeners that every property changed, covering
            // Localizacion and Secciones, which were set without notification.
            OnPropertyChanged(null);
        }
    }
}
