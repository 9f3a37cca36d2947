using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rendara.XamarinDialogServiceBase;
using Rendara.XamarinNavigationServiceBase;
using Rendara.XamarinViewModelsBase;
using Rendara.UtilsBase;

using BravoVia.Model.EntidadesQuatera.Operaciones;
using BravoVia.Services.WebService;
using BravoVia.Model.EntidadesXamarin.Operaciones;


namespace BravoVia.Views.RegistroOperaciones
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DestinoVentaViewControl : ContentView
    {
        private readonly IWebService _webservice;
        protected readonly IDialogService _dialogService;
        private List<OperacionesEnvaseVentaXEntity> _lista = new List<OperacionesEnvaseVentaXEntity>();

        public IList<OperacionVentaEntity> VentaList
        {
            get
            {
                return (IList<OperacionVentaEntity>)GetValue(VentaListProperty);
            }
            set
            {
                SetValue(VentaListProperty, value);
            }
        }

        static void VentaListChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as DestinoVentaViewControl).listaVenta.ItemsSource = newValue as IList<OperacionVentaEntity>;
        }

        private int? _idVenta;

        public int? IdVenta
        {
            get => _idVenta;
            set
            {
                _idVenta = value;
                OnPropertyChanged();
                // Every assignment, including null from ResetData, starts a reload; LoadVenta
                // skips the fetch when the value is null.
                LoadVenta();
            }
        }

        private string _codigoProducto;
        public string CodigoProducto
        {
            get => _codigoProducto;
            set
            {
                _codigoProducto = value;
                OnPropertyChanged();
            }
        }

        private OperacionesEnvaseVentaXEntity _currentVentaX;

        public OperacionesEnvaseVentaXEntity CurrentVentaX
        {
            get => _currentVentaX;
            set
            {
                _currentVentaX = value;
                OnPropertyChanged();
                // Labels are only refreshed for a non-null value, so clearing the selection leaves
                // the previous details on screen.
                LoadData();
            }
        }

        public List<OperacionesEnvaseVentaXEntity> Lista 
        { 
            get => _lista; 
            set 
            { 
                _lista = value;
                OnPropertyChanged();
            }
        }

        public int CantidadDestino
        {
            get => (int)GetValue(CantidadDestinoProperty);
            set => SetValue(CantidadDestinoProperty, value);
        }

        public int CantidadOrigen
        {
            get => (int)GetValue(CantidadOrigenProperty);
            set => SetValue(CantidadOrigenProperty, value);
        }

        public DestinoVentaViewControl()
        {
            InitializeComponent();

            // Only the layout root binds to this control, leaving the control's own BindingContext
            // to the parent page.
            LayoutRoot.BindingContext = this;
            _webservice = Locator.Instance.Resolve<IWebService>();
            _dialogService = Locator.Instance.Resolve<IDialogService>();

            CreateCommands();
            listaVenta.ItemTapped += ListaEnvase_ItemTapped;
        }

        private void ListaEnvase_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var selected = sender as ListView;
            if (selected != null)
            {
                // Clearing the selection lets the same row be tapped again and removes the
                // highlight.
                selected.SelectedItem = null;
            }
        }

        public void CreateCommands()
        {
            anadirEnvaseButton.Command = new Command(AddOperacionItem);
        }

        private void AddOperacionItem(object obj)
        {
            // The candidate is appended before validation so Repetido can detect a duplicate Id by
            // grouping; on rejection the same last entry is removed again, keeping Lista in step
            // with the visible list.
            Lista.Add(CurrentVentaX);

            // HayEnvase only checks IdVenta, so a null CurrentVentaX with a set IdVenta still
            // passes and fails later in ConvertOpVenta.
            if (!HayEnvase() || Repetido())
            {
                _dialogService.ShowError(Resources.AppResource.VentaRepetida);
                Lista.RemoveAt(Lista.Count - 1);
                return;
            }


            ((IList<OperacionVentaEntity>)listaVenta.ItemsSource).Add(ConvertOpVenta());


            ResetData();

        }

        private bool Repetido()
        {
            // Grouping by Id collapses duplicates: three entries with Ids 4, 7, 4 give two groups
            // against a count of three, so the candidate is a repeat.
            var cont = Lista.GroupBy(oe => oe.Id).ToList().Count();
            var cont2 = Lista.Count();

            return cont != cont2;
        }

        private void ResetData()
        {
            CodigoProducto = string.Empty;
            IdVenta = null;
            CurrentVentaX = null;
        }

        private OperacionVentaEntity ConvertOpVenta()
        {
            var e = new OperacionVentaEntity();

            e.IdVentaDetalle = CurrentVentaX.Id;
            e.FechaVenta = CurrentVentaX.Fecha;
            e.NumeroVenta = CurrentVentaX.NNota.ToString();
            e.NFactura = CurrentVentaX.NFactura;
            e.CuentaNombre = CurrentVentaX.Cuenta;
            e.Producto = CurrentVentaX.Producto;
            e.Unidades = CurrentVentaX.Unidades;
            e.Serie = CurrentVentaX.Serie.ToString();
            e.PrecioUnitario = CurrentVentaX.PrecioUnitario;

            // The running total grows here, so it stays correct only while every accepted entry
            // passes through this method exactly once.
            CantidadDestino += (int)CurrentVentaX.Unidades;

            return e;
        }

        private void LoadData()
        {
            if(CurrentVentaX != null)
            {
                lblCuenta.Text = CurrentVentaX.CuentaString;
                lblFecha.Text = CurrentVentaX.Fecha.ToString();
                lblPrecio.Text = CurrentVentaX.PrecioString;
                lblProducto.Text = CurrentVentaX.ProductoString;
                lblSerie.Text = CurrentVentaX.SerieString;
            }
        }

        private bool HayEnvase()
        {
            return IdVenta != null;
        }

        /// <summary>
        /// Async void: the setter that calls this does not wait, so CurrentVentaX arrives later
        /// than IdVenta changes, and a fast second change can be overwritten by an earlier
        /// response.
        /// </summary>
        private async void LoadVenta()
        {
            try
            {
                InitOcupado(Resources.AppResource.Cargando);
                if (IdVenta != null)
                {
                    var data = await _webservice.GetEnvaseVentaById((int)IdVenta, string.Empty, string.Empty);
                    // An empty result sets CurrentVentaX to null.
                    CurrentVentaX = data.FirstOrDefault();
                }
            }
            finally
            {
                FinishOcupado();
            }
        }

        private void BtnBorrar_Clicked(object sender, EventArgs e)
        {
            // The row's position in ItemsSource is used to index Lista, which relies on both lists
            // always being appended and removed together in the same order.
            var aux = ((IList<OperacionVentaEntity>)listaVenta.ItemsSource).IndexOf((sender as ImageButton).BindingContext as OperacionVentaEntity);

            var op = Lista[aux];
            // Subtract the units of the removed sale so CantidadDestino keeps matching the sum of
            // the remaining entries.
            CantidadDestino -= (int)op.Unidades;

            Lista.RemoveAt(aux);

            ((IList<OperacionVentaEntity>)listaVenta.ItemsSource).Remove((sender as ImageButton).BindingContext as OperacionVentaEntity);

            // Clearing IdVenta also triggers LoadVenta, which shows and hides the busy overlay
            // without fetching.
            IdVenta = null;
            CurrentVentaX = null;
        }

        private void FinishOcupado()
        {
            busySl.IsVisible = false;
            busyIndicator.IsVisible = false;
            busyIndicator.IsRunning = false;
            busyMessage.Text = string.Empty;
            listaVenta.Opacity = 1;
        }

        private void InitOcupado(string mensaje)
        {
            busyIndicator.IsVisible = true;
            busyIndicator.IsRunning = true;
            busyMessage.Text = mensaje;
            listaVenta.Opacity = 0.2;
            busySl.IsVisible = true;
        }
    }
}
