using BravoVia.Model.EntidadesQuatera.Operaciones;
using BravoVia.Model.EntidadesXamarin.Operaciones;
using BravoVia.Resources;
using BravoVia.Services.WebService;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views.RegistroOperaciones
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrigenCompraViewControl : ContentView
    {
        #region Attributes

        protected readonly Rendara.XamarinDialogServiceBase.IDialogService _dialogService;
        private readonly IWebService _webservice;
        private int? _idCompra;
        private string _codigoProducto;
        private OperacionesCompraXEntity _currentCompraX;
        private List<OperacionesCompraXEntity> _lista = new List<OperacionesCompraXEntity>();

        #endregion Attributes

        #region Properties

        public static readonly BindableProperty CompraListProperty =
                BindableProperty.Create(
                propertyName: nameof(CompraList),
                returnType: typeof(IList<OperacionCompraEntity>),
                declaringType: typeof(OrigenCompraViewControl),
                defaultValue: new List<OperacionCompraEntity>(),
                propertyChanged: CompraListChanged);

        public IList<OperacionCompraEntity> CompraList
        {
            get => (IList<OperacionCompraEntity>)GetValue(CompraListProperty);
            set => SetValue(CompraListProperty, value);
        }

        private static void CompraListChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((OrigenCompraViewControl)bindable).listaCompra.ItemsSource = (IList<OperacionCompraEntity>)newValue;
        }

        public int? IdCompra
        {
            get => _idCompra;
            set
            {
                _idCompra = value;
                OnPropertyChanged(nameof(IdCompra));
                // Setting the id starts loading its purchase; the setter returns before the load
                // finishes.
                LoadCompra();
            }
        }

        public string CodigoProducto
        {
            get => _codigoProducto;
            set
            {
                _codigoProducto = value;
                OnPropertyChanged(nameof(CodigoProducto));
            }
        }

        public OperacionesCompraXEntity CurrentCompraX
        {
            get => _currentCompraX;
            set
            {
                _currentCompraX = value;
                OnPropertyChanged(nameof(CurrentCompraX));
                // Labels are refreshed only for a non-null purchase, so clearing it leaves the
                // previous details on screen.
                LoadData();
            }
        }

        public List<OperacionesCompraXEntity> Lista
        {
            get => _lista;
            set
            {
                _lista = value;
                OnPropertyChanged(nameof(Lista));
            }
        }

        public static readonly BindableProperty CantidadOrigenProperty =
            BindableProperty.Create(
            propertyName: nameof(CantidadOrigen),
            returnType: typeof(int),
            declaringType: typeof(OrigenCompraViewControl),
            defaultValue: 0);

        public int CantidadOrigen
        {
            get => (int)GetValue(CantidadOrigenProperty);
            set => SetValue(CantidadOrigenProperty, value);
        }

        public static readonly BindableProperty CantidadDestinoProperty =
            BindableProperty.Create(
            propertyName: nameof(CantidadDestino),
            returnType: typeof(int),
            declaringType: typeof(OrigenCompraViewControl),
            defaultValue: 0);

        public int CantidadDestino
        {
            get => (int)GetValue(CantidadDestinoProperty);
            set => SetValue(CantidadDestinoProperty, value);
        }

        #endregion Properties

        #region Constructor

        public OrigenCompraViewControl()
        {
            InitializeComponent();
            LayoutRoot.BindingContext = this;
            _webservice = Rendara.XamarinViewModelsBase.Locator.Instance.Resolve<IWebService>();
            _dialogService = Rendara.XamarinViewModelsBase.Locator.Instance.Resolve<Rendara.XamarinDialogServiceBase.IDialogService>();
            CreateCommands();

            listaCompra.ItemTapped += ListaEnvase_ItemTapped;
        }

        private void ListaEnvase_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var list = sender as ListView;
            if (list != null)
            {
                // Clearing the selection lets the same row be tapped again and keeps no row
                // highlighted.
                list.SelectedItem = null;
            }
        }

        #endregion Constructor

        private void LoadData()
        {
            if (CurrentCompraX != null)
            {
                lblCuenta.Text = CurrentCompraX.CuentaString;
                lblFecha.Text = CurrentCompraX.Fecha.ToString("dd-MM-yyyy");
                lblPrecio.Text = CurrentCompraX.PrecioString;
                lblProducto.Text = CurrentCompraX.ProductoString;
                lblSerie.Text = CurrentCompraX.SerieString;
            }
        }

        /// <summary>
        /// Runs on every IdCompra assignment, including setting it to null, where HayEnvase skips
        /// the call and only the overlay flickers.
        /// </summary>
        private async void LoadCompra()
        {
            try
            {
                // The busy overlay is cleared in finally so a failing web call does not leave the
                // list dimmed.
                InitOcupado(AppResource.Cargando);

                if (HayEnvase())
                {
                    // Only the first returned purchase is kept; an empty result sets
                    // CurrentCompraX to null, which leaves the detail labels as they were.
                    IEnumerable<OperacionesCompraXEntity> compras = await _webservice.GetCompraEnvaseById(IdCompra.Value, string.Empty, string.Empty); 
                    CurrentCompraX = compras.FirstOrDefault();
                }
            }
            finally
            {
                FinishOcupado();
            }
        }

        public void CreateCommands()
        {
            anadirEnvaseButton.Command = new Command(AddOperacionItem);
        }

        private void AddOperacionItem(object obj)
        {
            if (!HayEnvase() || Repetido())
            {
                _dialogService.ShowError(AppResource.CompraRepetida);
                // The list is expected to already hold the just-picked purchase as its last entry,
                // so dropping the last item undoes only that pick; on an empty Lista this throws.
                // The same message is shown when no id is selected.
                Lista.RemoveAt(Lista.Count - 1);
                return;
            }

            ((IList<OperacionCompraEntity>)listaCompra.ItemsSource).Add(ConvertOpCompra());
            // Clearing IdCompra triggers LoadCompra again; with a null id it returns without a web
            // call.
            ResetData();
        }

        private void ResetData()
        {
            CodigoProducto = string.Empty;
            IdCompra = null;
            CurrentCompraX = null;
        }

        private bool HayEnvase()
        {
            return IdCompra.HasValue;
        }

        private bool Repetido()
        {
            // Grouping by Id yields fewer groups than items exactly when some Id occurs twice, so
            // a purchase already in Lista makes this true. An empty Lista is never a repeat.
            return Lista.GroupBy(oe => oe.Id).ToList().Count() != Lista.Count();

        }

        private OperacionCompraEntity ConvertOpCompra()
        {
            var operacion = new OperacionCompraEntity();

            operacion.FechaCompra = CurrentCompraX.Fecha;
            operacion.NumeroCompra = CurrentCompraX.NCompra;
            operacion.NFactura = CurrentCompraX.NFactura;
            operacion.CuentaNombre = CurrentCompraX.Cuenta;
            operacion.Producto = CurrentCompraX.Producto;
            operacion.Unidades = CurrentCompraX.Unidades;
            operacion.IdDetalleCompra = CurrentCompraX.Id;
            operacion.Serie = CurrentCompraX.Serie;
            operacion.PrecioUnitario = CurrentCompraX.Precio;

            // Adding here means the total grows only when a purchase is actually converted into
            // the list, not when it is merely loaded.
            CantidadOrigen += (int)CurrentCompraX.Unidades;

            return operacion;
        }

        private void BtnBorrar_Clicked(object sender, EventArgs e)
        {
            // Lista and the bound ItemsSource are treated as parallel lists: the tapped row's
            // index in one is used to remove from the other, so both must keep the same order and
            // length.
            int index = ((IList<OperacionCompraEntity>)listaCompra.ItemsSource).IndexOf((OperacionCompraEntity)((ImageButton)sender).BindingContext);

            var removeEntityX = Lista[index];
            Lista.RemoveAt(index);
            // Keeps CantidadOrigen as the sum of Unidades of the listed purchases, mirroring the
            // addition in ConvertOpCompra; the fraction is truncated on both sides, e.g. 2.7 units
            // adds and removes 2.
            CantidadOrigen -= (int)removeEntityX.Unidades;

            ((IList<OperacionCompraEntity>)listaCompra.ItemsSource).Remove((OperacionCompraEntity)((ImageButton)sender).BindingContext);

            IdCompra = null;
            CurrentCompraX = null;
        }

        private void FinishOcupado()
        {
            busySl.IsVisible = false;
            busyIndicator.IsVisible = false;
            busyIndicator.IsRunning = false;
            busyMessage.Text = string.Empty;

            listaCompra.Opacity = 1;
        }

        private void InitOcupado(string cargando)
        {
            busyIndicator.IsVisible = true;
            busyIndicator.IsRunning = true;
            busyMessage.Text = cargando;
            listaCompra.Opacity = 0.2;
            busySl.IsVisible = true;
        }
    }
}
