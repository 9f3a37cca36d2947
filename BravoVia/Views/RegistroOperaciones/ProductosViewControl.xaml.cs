/*
 * Lets the user pick a warehouse and a product, enter a quantity, and add raw-material lines to a
 * bound list shown in listaMateriaPrima, or delete lines from it. The constructor binds the XAML
 * to the control itself, resolves the web and dialog services, wires the add command and starts
 * loading warehouses. Setting IdProducto fetches the product, and setting CurrentProducto fills
 * the labels. AddOperacionItem checks the choice against Lista, appends to Lista and the displayed
 * list, and then resets the inputs. InitOcupado and FinishOcupado show and hide one shared busy
 * overlay around each load.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BravoVia.Controls;
using BravoVia.Helpers;
using BravoVia.Model.EntidadesQuatera.Almacen.Almacen;
using BravoVia.Model.EntidadesQuatera.ERP.Productos;
using BravoVia.Model.Operaciones.EntidadQuatera;
using BravoVia.Resources;
using BravoVia.Services.WebService;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rendara.XamarinLogBase;
using Rendara.XamarinViewModelsBase;
using Rendara.XamarinServiciosWebExtensionBase;

#endregion


namespace BravoVia.Views.RegistroOperaciones
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductosViewControl : ContentView
    {
        /// <summary>
        /// Two-way bindable list with a null default, so the control shows no rows until a list is
        /// bound.
        /// </summary>
        public static readonly BindableProperty MateriaPrimaListProperty =
          BindableProperty.Create(propertyName: nameof(MateriaPrimaList),
          returnType: typeof(IList<OperacionMateriaPrimaEntity>),
          declaringType: typeof(ProductosViewControl),
          defaultValue: null,
          defaultBindingMode: BindingMode.TwoWay,
          propertyChanged: MateriaPrimaListChanged);


        public IList<OperacionMateriaPrimaEntity> MateriaPrimaList
        {
            get { return (IList<OperacionMateriaPrimaEntity>)GetValue(MateriaPrimaListProperty); }
            set { SetValue(MateriaPrimaListProperty, value); }
        }

        /// <summary>
        /// The bound list becomes ItemsSource itself, so later adds and removes on ItemsSource
        /// change the caller's list. A null newValue empties the view.
        /// </summary>
        private static void MateriaPrimaListChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ProductosViewControl control = (ProductosViewControl)bindable;
            control.listaMateriaPrima.ItemsSource = (IList<OperacionMateriaPrimaEntity>)newValue;
        }
        string _nombre;
        public string Nombre
        {
            get { return _nombre; }
            set
            {
                _nombre = value;
                OnPropertyChanged(nameof(Nombre));
            }
        }

        decimal _cantidad;
        public decimal Cantidad
        {
            get
            {
                return _cantidad;
            }

            set
            {
                _cantidad = value;
                OnPropertyChanged(nameof(Cantidad));
            }
        }

        ProductoServicioEntity _currentProducto;
        /// <summary>
        /// LoadData fills the labels only for a non-null product, so setting null leaves the labels
        /// as they are; LoadProducto clears them itself.
        /// </summary>
        public ProductoServicioEntity CurrentProducto
        {
            get { return _currentProducto; }
            set
            {
                _currentProducto = value;
                LoadData();
                OnPropertyChanged(nameof(CurrentProducto));
            }
        }

        /// <summary>
        /// Starts empty so bindings see a list before LoadAlmacen ends; after a failed load it
        /// holds null.
        /// </summary>
        List<AlmacenEntity> _almacenEntityList = new List<AlmacenEntity>();
        public List<AlmacenEntity> AlmacenEntityList
        {
            get { return _almacenEntityList; }
            set
            {
                _almacenEntityList = value;
                OnPropertyChanged(nameof(AlmacenEntityList));
            }
        }

        AlmacenEntity _almacenSelected;
        public AlmacenEntity AlmacenSelected
        {
            get { return _almacenSelected; }
            set
            {
                _almacenSelected = value;
                OnPropertyChanged(nameof(AlmacenSelected));
            }
        }

        int _idAlmacen;

        public int IdAlmacen
        {
            get { return _idAlmacen; }
            set
            {
                _idAlmacen = value;
                OnPropertyChanged(nameof(IdAlmacen));
            }
        }

        int? _idProducto;

        public int? IdProducto
        {
            get
            {
                return _idProducto;
            }

            set
            {
                _idProducto = value;
                OnPropertyChanged(nameof(IdProducto));
                // LoadProducto is async void and starts on every set, including the null set made
                // by ResetData. A slow earlier request can finish last; LoadProducto then drops its
                // reply.
                LoadProducto();
            }
        }

        /// <summary>
        /// Holds only the lines added through this control; AddOperacionItem checks duplicates
        /// against it and BtnBorrar_Clicked removes matches from it.
        /// </summary>
        List<OperacionMateriaPrimaEntity> _lista = new List<OperacionMateriaPrimaEntity>();
        public List<OperacionMateriaPrimaEntity> Lista
        {
            get { return _lista; }
            set
            {
                _lista = value;
                OnPropertyChanged(nameof(Lista));
            }
        }

        private readonly IWebService _webService;
        private readonly Rendara.XamarinDialogServiceBase.IDialogService _dialogService;
        /// <summary>
        /// InitializeComponent must run first because the later steps use the named elements.
        /// SetDefaultValues is async void, so the constructor returns while the warehouses are
        /// still loading.
        /// </summary>
        public ProductosViewControl()
        {
            InitializeComponent();
            LayoutRoot.BindingContext = this;
            _webService = Locator.Instance.Resolve<IWebService>();
            _dialogService = Locator.Instance.Resolve<Rendara.XamarinDialogServiceBase.IDialogService>();
            CreateCommands();
            SetDefaultValues();
        }

        /// <summary>
        /// The tap handler is attached only after the warehouse load. If GetAllAlmacenes throws,
        /// the await rethrows here and the handler is never attached.
        /// </summary>
        private async void SetDefaultValues()
        {
            await LoadAlmacen();
            listaMateriaPrima.ItemTapped += ListaMateriaPrima_ItemTapped;
        }

        /// <summary>
        /// Clears the selection after each tap so that no row stays highlighted.
        /// </summary>
        private void ListaMateriaPrima_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ListView lv = sender as ListView;
            if (lv != null)
            {
                lv.SelectedItem = null;
            }
        }

        /// <summary>
        /// The tapped button's BindingContext is its row item. The index found in ItemsSource is
        /// then used on MateriaPrimaList, which relies on both being the same list, as
        /// MateriaPrimaListChanged arranges. Errors are logged, and the finally block always hides
        /// the overlay.
        /// </summary>
        private void BtnBorrar_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                InitOcupado(AppResource.Cargando);
                var index = ((IList<OperacionMateriaPrimaEntity>)listaMateriaPrima.ItemsSource).IndexOf((OperacionMateriaPrimaEntity)((ImageButton)sender).BindingContext);
                if (index >= 0)
                {
                    OperacionMateriaPrimaEntity materiaPrima = MateriaPrimaList[index];
                    MateriaPrimaList.RemoveAt(index);
                    // Removes the last line with the removed line's warehouse and product, if any.
                    var producto = Lista.LastOrDefault(w => w.IdAlmacen == materiaPrima.IdAlmacen && w.IdProductoServicio == materiaPrima.IdProductoServicio);
                    // A line loaded with the operation has no match in Lista, so only the
                    // displayed list loses it.
                    if (producto != null)
                        Lista.Remove(producto);
                }
            }
            catch (System.Exception ex)
            {
                GlobalValues.LOG.WriteLogErr(typeof(RecursosViewControl).ToString(), nameof(BtnBorrar_Clicked), ex);
            }
            finally
            {
                FinishOcupado();

            }
        }

        public void CreateCommands()
        {
            // The command has no CanExecute, so the button stays enabled and AddOperacionItem does
            // the checks.
            anadirmateriaPrimaButton.Command = new Command(() => AddOperacionItem());
        }

        void AddOperacionItem()
        {
            // Checks run in this order: a missing warehouse reports ValidacionAlmacen; a missing or
            // not yet loaded product or a duplicate reports RecursoRepetido.
            if (AlmacenSelected == null)
            {
                _dialogService.ShowError(AppResource.ValidacionAlmacen);
                return;
            }

            // Repetido checks only Lista, the lines added here, not those loaded with the
            // operation. The picked line goes into Lista and comes out again when it is refused.
            Lista.Add(HayProducto() && CurrentProducto != null ? ConvertProducto() : null);
            // Example: Lista holds (1,3) and the user picks warehouse 1 and product 3. The add
            // gives two items in one group, so Repetido is true, the error shows and the new line
            // is removed. Short-circuiting keeps Repetido from grouping a null entry.
            if (!HayProducto() || CurrentProducto == null || Repetido())
            {
                _dialogService.ShowError(AppResource.RecursoRepetido);
                Lista.RemoveAt(Lista.Count - 1);
                return;
            }

            ((IList<OperacionMateriaPrimaEntity>)listaMateriaPrima.ItemsSource).Add(Lista.Last());
            // AlmacenSelected is kept, so more products can be added for the same warehouse in a
            // row.
            ResetData();
        }

        bool Repetido()
        {
            // Duplicates exist when there are fewer distinct warehouse and product pairs than items.
            // Example: (1,3), (1,3), (1,5) give 2 groups against 3 items, so Repetido returns true.
            return Lista.GroupBy(oe => new { oe.IdAlmacen, oe.IdProductoServicio }).ToList().Count() != Lista.Count();
        }

        /// <summary>
        /// Needs non-null CurrentProducto and AlmacenSelected, which AddOperacionItem checks first.
        /// NombreAlmacen takes the warehouse's Codigo.
        /// </summary>
        OperacionMateriaPrimaEntity ConvertProducto()
        {

            return new OperacionMateriaPrimaEntity()
            {
                IdProductoServicio = CurrentProducto.Id,
                IdAlmacen = AlmacenSelected.Id,
                IdOperacion = 0,
                Unidades = Cantidad,
                NombreProducto = CurrentProducto.Nombre,
                NombreAlmacen = AlmacenSelected.Codigo,
             };
        }

        /// <summary>
        /// Also sets Nombre, so bindings on Nombre follow the loaded product.
        /// </summary>
        private void LoadData()
        {
            if (CurrentProducto!=null)
            {
                Nombre = CurrentProducto.Nombre;
                labelCodigo.Text = CurrentProducto.Codigo;
                labelNombre.Text = CurrentProducto.Nombre;
            }
        }


        bool HayProducto()
        {
            return IdProducto.HasValue;
        }

        /// <summary>
        /// Clearing IdProducto first starts LoadProducto, which clears CurrentProducto and the
        /// labels at once, since it reaches no await. The lines after it then clear the quantity
        /// and the search control.
        /// </summary>
        void ResetData()
        {
            IdProducto = null;
            Cantidad = decimal.Zero;
            CurrentProducto = null;
            Nombre = string.Empty;
            this.buscadorProductos.EditValue = null;
            this.buscadorProductos.DisplayValue = null;
        }

        private async Task LoadAlmacen()
        {
            try
            {
                InitOcupado(AppResource.Cargando);
                // A failed call answers null and leaves no warehouse to pick; the finally block
                // hides the busy overlay.
                AlmacenEntityList = (await _webService.GetAllAlmacenes())?.ToList();
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// LoadProducto has no catch, so a failing GetProducto raises from this async void method
        /// after the finally block has hidden the overlay. The early return still runs the finally
        /// block.
        /// </summary>
        private async void LoadProducto()
        {
            try
            {
                InitOcupado(AppResource.Cargando);
                if (HayProducto())
                {
                    var idProducto = IdProducto;
                    var producto = await _webService.GetProducto(IdProducto.Value);
                    // A reply for a product that is no longer the picked one is dropped.
                    if (idProducto == IdProducto) CurrentProducto = producto;
                    return;
                }

                CurrentProducto = null;
                labelCodigo.Text = string.Empty;
                labelNombre.Text = string.Empty;
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// The overlay keeps no count: any FinishOcupado hides it, even while another load that
        /// called InitOcupado is still running.
        /// </summary>
        private void FinishOcupado()
        {
            this.busySl.IsVisible = false;
            this.busyIndicator.IsVisible = false;
            this.busyIndicator.IsRunning = false;
            this.busyMessage.Text = string.Empty;
            this.listaMateriaPrima.Opacity = 1;
        }

        /// <summary>
        /// Dims the list to 0.2 opacity and shows the spinner with the given message over it.
        /// </summary>
        private void InitOcupado(string cargando)
        {
            this.busyIndicator.IsVisible = true;
            this.busyIndicator.IsRunning = true;
            this.busyMessage.Text = cargando;
            this.listaMateriaPrima.Opacity = .2;
            this.busySl.IsVisible = true;
        }
    }
}
