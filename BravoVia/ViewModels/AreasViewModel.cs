/*
 * Lets the user step through a list of areas one at a time, showing each area's image and its
 * locations, and opens a detail page for a chosen location. PostLoadEntity fetches every area,
 * selects the first, resets the index and button flags, then loads that area's details. The next
 * and previous commands move _currentAreaIndex, set CurrentArea from AreasList and load again.
 * LoadAreaInfo fetches a missing image or location list by id and stores it on the entity itself,
 * so the items of AreasList act as the cache. A location picked through the Localizacion property
 * or SelectedItemCommand is passed to AreaDetailViewModel under the name "SelectedItem".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Rendara.StandardEntities;
using Rendara.XamarinNavigationServiceBase;
using Rendara.XamarinViewModels;
using BravoVia.Helpers;
using BravoVia.Model.EntidadesQuatera.Areas;
using BravoVia.Resources;
using BravoVia.ViewModels.Base;
using BravoVia.ViewModels.Localizacion;
using Xamarin.Forms;

namespace BravoVia.ViewModels
{
    public class AreasViewModel : ViewModelWebServiceBase<AreasEntity>
    {
        /// <summary>
        /// Areas from the service, in display order; _currentAreaIndex points into this list, and
        /// LoadAreaInfo fills its entities in place.
        /// </summary>
        private List<AreasEntity> _areasList;
        private ImageSource _currentImageArea;
        private AreasEntity _currentArea;
        private LocalizacionesEntity _localizacion;
        private LocalizacionesEntity _previus;
        private LocalizacionesEntity _next;
        private bool _nextVisible;
        private bool _prevVisible;
        private ObservableCollection<LocalizacionesEntity> _localizacionesList;
        /// <summary>
        /// Position of CurrentArea in AreasList. It is reset to 0 on load and changed only by the
        /// two navigation methods.
        /// </summary>
        private int _currentAreaIndex;

        public ObservableCollection<LocalizacionesEntity> LocalizacionesList
        {
            get => _localizacionesList;
            set
            {
                _localizacionesList = value;
                OnPropertyChanged("LocalizacionesList");
            }
        }
        public List<AreasEntity> AreasList
        {
            get => _areasList;
            set
            {
                _areasList = value;
                OnPropertyChanged("AreasList");
            }
        }
        public ImageSource CurrentImageArea
        {
            get => _currentImageArea;
            private set
            {
                _currentImageArea = value;
                OnPropertyChanged("CurrentImageArea");
            }
        }

        /// <summary>
        /// The change notice is raised only when the reference differs. LoadAreaInfo compares its
        /// captured area against this property to drop results that arrive late.
        /// </summary>
        public AreasEntity CurrentArea
        {
            get => _currentArea;
            private set
            {
                if (_currentArea != value)
                {
                    _currentArea = value;
                    OnPropertyChanged("CurrentArea");
                }
            }
        }

        public LocalizacionesEntity Previus
        {
            get => _previus;
            set
            {
                _previus = value;
                OnPropertyChanged("Previus");
            }
        }
        public LocalizacionesEntity Next
        {
            get => _next;
            set
            {
                _next = value;
                OnPropertyChanged("Next");
            }
        }
        public bool NextVisible
        {
            get => _nextVisible;
            set
            {
                _nextVisible = value;
                OnPropertyChanged("NextVisible");
            }
        }
        public bool PrevVisible
        {
            get => _prevVisible;
            set
            {
                _prevVisible = value;
                OnPropertyChanged("PrevVisible");
            }
        }
        public ICommand NavigateToPreviousAreaCommand { get; set; }
        public ICommand NavigateToNextAreaCommand { get; set; }
        public ICommand SelectedItemCommand { get; set; }

        /// <summary>
        /// A null result from the service leaves AreasList and CurrentArea null, and LoadAreaInfo
        /// then clears the image. The index is reset before the button flags are computed so that
        /// they match the first area.
        /// </summary>
        public override async Task PostLoadEntity()
        {
            var areas = await WebService.GetAllLocalizaciones();
            AreasList = areas != null ? areas.ToList() : null;
            CurrentArea = AreasList?.FirstOrDefault();
            _currentAreaIndex = 0;
            ManageNavigationButtonsVisibility();
            await LoadAreaInfo();
        }

        protected override void CreateCommands()
        {
            base.CreateCommands();
            NavigateToPreviousAreaCommand = new Command(NavigateToPreviousArea);
            NavigateToNextAreaCommand = new Command(NavigateToNextArea);
            SelectedItemCommand = new Command(TaptoAreasDialog);
        }

        private void ManageNavigationButtonsVisibility()
        {
            PrevVisible = false;
            // With three areas, Next shows and Previous is hidden. With one area, or a null list
            // (the lifted comparison of null > 1 is false), both are hidden.
            NextVisible = AreasList?.Count > 1;
        }

        /// <summary>
        /// Setting a non-null location opens its detail page at once. Setting null only raises the
        /// change notice.
        /// </summary>
        public LocalizacionesEntity Localizacion
        {
            get => _localizacion;
            set
            {
                _localizacion = value;
                OnPropertyChanged("Localizacion");
                if (_localizacion != null)
                {
                    TaptoAreasDialog(_localizacion);
                }
            }
        }
        /// <summary>
        /// Handler for SelectedItemCommand and the Localizacion setter. The busy indicator is
        /// cleared in finally even if navigation throws, and obj is passed on unchanged as the
        /// navigation parameter.
        /// </summary>
        private  async void TaptoAreasDialog(object obj)
        {
            try
            {
                InitOcupado(AppResource.Cargando);
                await _navigationService.NavigateToAsync<AreaDetailViewModel>(new CustomParam() { ParamName = "SelectedItem", Params = obj });
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// Fills in the image and locations of CurrentArea on first view and caches them on the
        /// entity, so revisiting an area makes no further service calls. Only the call of the area
        /// still current when it ends changes what is shown.
        /// </summary>
        private async Task LoadAreaInfo()
        {
            if (CurrentArea == null)
            {
                CurrentImageArea = null;
                return;
            }
            // The area is kept here, since CurrentArea may change while the service is awaited.
            var area = CurrentArea;
            try
            {
                InitOcupado(AppResource.Cargando);

                // Shared by both branches, so that when both image and locations are missing only
                // one service call is made. For example, with Imagen and Localizaciones both null,
                // the first branch fetches and the second reuses that result through ??. With only
                // Localizaciones null, the second branch makes the single call.
                AreasEntity localizacion = null;

                if (area.Imagen == null)
                {
                    localizacion = localizacion ?? await WebService.GetLocalizacionesById(area.Id);
                    area.Imagen = localizacion.Imagen;

                }
                if (area.Localizaciones == null)
                {
                    localizacion = localizacion ?? await WebService.GetLocalizacionesById(area.Id);
                    area.Localizaciones = localizacion.Localizaciones;
                }

                // A newer area was chosen meanwhile; its own call shows it.
                if (area != CurrentArea)
                {
                    return;
                }

                // SetImageArea reads CurrentArea, which equals area at this point after the check
                // above.
                SetImageArea();

                // The entity's own collection is assigned, so the view and the cached area share
                // one instance.
                LocalizacionesList = CurrentArea.Localizaciones;
            }
            catch (Exception ex)
            {
                GlobalValues.LOG.WriteLogErr(typeof(AreasViewModel).ToString(), "LoadAreaInfo", ex);
                // A failed call leaves nothing of the previous area on screen.
                if (area == CurrentArea)
                {
                    // An image already cached on the entity is still shown, while the location
                    // list is replaced by an empty one.
                    SetImageArea();
                    LocalizacionesList = new ObservableCollection<LocalizacionesEntity>();
                }
            }
            finally
            {
                FinishOcupado();
            }

        }

        /// <summary>
        /// Builds the image source for CurrentArea, or null when there is no image. The lambda
        /// reads CurrentArea each time a stream is requested, not when this method runs, and each
        /// request gets a new MemoryStream over the byte array.
        /// </summary>
        private void SetImageArea()
        {
            if (CurrentArea?.Imagen != null)
            {
                CurrentImageArea = ImageSource.FromStream(() => new MemoryStream(CurrentArea.Imagen));
            }
            else
            {
                CurrentImageArea = null;
            }
        }

        /// <summary>
        /// Moving forward always leaves a previous area, so both buttons are shown first. The index
        /// is then pre-incremented and tested against the last position. With 3 areas, going from
        /// index 0 gives 1, and 1+1=2 &lt; 3, so Next stays. Going from index 1 gives 2, and 3
        /// &lt;= 3, so Next is hidden. Taps can overlap because this is async void, which is why
        /// LoadAreaInfo checks whether its area is still current.
        /// </summary>
        private async void NavigateToNextArea(object obj)
        {
            NextVisible = true;
            PrevVisible = true;
            var cont = AreasList.Count;
            if (cont <= ++_currentAreaIndex + 1)
            {
                NavigateToPreviousAreaCommand.CanExecute(false);
                NextVisible = false;
            }
            CurrentArea = AreasList[_currentAreaIndex];
            await LoadAreaInfo();
        }

        /// <summary>
        /// Mirror of NavigateToNextArea. From index 2 the index drops to 1 and both buttons stay.
        /// From index 1 it drops to 0, which is &lt;= 0, so Previous is hidden.
        /// </summary>
        private async void NavigateToPreviousArea(object obj)
        {
            PrevVisible = true;
            NextVisible = true;
            if (--_currentAreaIndex <= 0)
            {
                NavigateToPreviousAreaCommand.CanExecute(false);
                PrevVisible = false;
            }
            CurrentArea = AreasList[_currentAreaIndex];
            await LoadAreaInfo();
        }
    }
}
