/*
 * Lets the user pick a resource, load its details through the web service, and add it with a
 * quantity to a bound list of operation-resource rows. Setting IdRecurso starts LoadRecurso, which
 * fetches the resource and stores it in CurrentRecurso; that setter fills the cost and name
 * labels. The add button then turns CurrentRecurso into an OperacionRecursoEntity, appends it to
 * the list view's ItemsSource and resets the inputs. Lista keeps the added RecursoEntity objects
 * alongside RecursoList for duplicate checks, and the delete button removes a row from both.
 * InitOcupado and FinishOcupado show and hide a busy overlay around this work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BravoVia.Controls;
using BravoVia.Model.EntidadesQuatera.Recursos;
using BravoVia.Model.Operaciones.EntidadQuatera;
using BravoVia.Resources;
using BravoVia.Services.WebService;
using BravoVia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rendara.XamarinDialogServiceBase;
using Rendara.XamarinViewModelsBase;
using BravoVia.Helpers;

namespace BravoVia.Views.RegistroOperaciones
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecursosViewControl : ContentView
    {
        public IList<OperacionRecursoEntity> RecursoList
        {
            get { return (IList<OperacionRecursoEntity>)GetValue(RecursoListProperty); }
            set { SetValue(RecursoListProperty, value); }
        }
        /// <summary>
        /// Two-way bindable list whose change callback hands every new value to the list view.
        /// </summary>
        public static readonly BindableProperty RecursoListProperty =
        BindableProperty.Create("RecursoList", typeof(IList<OperacionRecursoEntity>), typeof(RecursosViewControl), null, BindingMode.TwoWay, null, RecursoListChanged);

        /// <summary>
        /// If the new value is null or not an IList of OperacionRecursoEntity, the cast yields null
        /// and ItemsSource becomes null.
        /// </summary>
        private static void RecursoListChanged(BindableObject bindable, object oldValue, object newValue)
        {
            RecursosViewControl recursosViewControl = bindable as RecursosViewControl;
            IList<OperacionRecursoEntity> recursoList = newValue as IList<OperacionRecursoEntity>;
            recursosViewControl.listaRecursos.ItemsSource = recursoList;

        }

        private readonly IDialogService _dialogService;
        private readonly IWebService _webService;

        private decimal _cantidad;
        private int? _idRecurso;
        private string _nombre;
        private string _cantidadString;

        public int? IdRecurso
        {
            get
            {
                return _idRecurso;
            }
            set
            {
                _idRecurso = value;

                OnPropertyChanged(nameof(IdRecurso));

                // Every set starts an asynchronous load, even when the value is unchanged. Two
                // quick changes can finish out of order; LoadRecurso keeps only the reply for the
                // current IdRecurso.
                LoadRecurso();
            }
        }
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
        /// <summary>
        /// Assigning this field directly skips the setter, so the labels are not refreshed.
        /// </summary>
        public RecursoEntity _currentRecurso;
        /// <summary>
        /// Each set refreshes the labels through LoadData. Setting null leaves the labels holding
        /// their previous text, because LoadData writes nothing then.
        /// </summary>
        public RecursoEntity CurrentRecurso
        {
            get
            {
                return _currentRecurso;
            }

            set
            {
                _currentRecurso = value;
                OnPropertyChanged(nameof(CurrentRecurso));
                LoadData();
            }
        }
        public string Nombre
        {
            get
            {
                return _nombre;
            }

            set
            {
                _nombre = value;
                OnPropertyChanged(nameof(Nombre));
            }
        }
        /// <summary>
        /// Holds the RecursoEntity of each added row in the same order as the rows. It is used for
        /// the repeat check in AddOperacionItem and trimmed in BtnBorrar_Clicked.
        /// </summary>
        private List<RecursoEntity> _lista = new List<RecursoEntity>();
        public List<RecursoEntity> Lista
        {
            get { return _lista; }
            set
            {
                _lista = value;
                OnPropertyChanged(nameof(Lista));
            }
        }

        /// <summary>
        /// LayoutRoot binds to the control itself, so XAML bindings reach its properties. Cantidad
        /// starts at 1.
        /// </summary>
        public RecursosViewControl()
        {
            InitializeComponent();
            LayoutRoot.BindingContext = this;
            _dialogService = Locator.Instance.Resolve<IDialogService>();
            _webService = Locator.Instance.Resolve<IWebService>();

            Cantidad = 1;

            CreateCommands();

            listaRecursos.ItemTapped += ListaRecursos_ItemTapped;
        }

        /// <summary>
        /// Counts distinct Ids against the item count. For example, Ids 3, 5, 3 give two groups for
        /// three items, so the result is true.
        /// </summary>
        private bool Repetido()
        {
            return Lista.GroupBy(oe => oe.Id).ToList().Count() != Lista.Count();
        }

        /// <summary>
        /// Clearing the selection keeps a tapped row from staying highlighted.
        /// </summary>
        private void ListaRecursos_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            var lv = sender as ListView;
            if (lv != null) lv.SelectedItem = null;

        }
        public void CreateCommands()
        {
	        anadirRecursoButton.Command = new Command(AddOperacionItem);
        }
        private void LoadData()
        {
            if (CurrentRecurso != null)
            {
                labelCoste.Text = CurrentRecurso.CosteUnidadString;
                labelRecurso.Text = CurrentRecurso.RecursoNombreString;
            }

        }
        bool HayRecurso()
        {
            return IdRecurso.HasValue;
        }
        void AddOperacionItem()
        {
            // The picked resource goes into Lista before the check, and comes out again when it is
            // refused. A missing or not yet loaded resource and a repeated one show the same error
            // message.
            Lista.Add(CurrentRecurso);
            if (!HayRecurso() || CurrentRecurso == null || Repetido())
            {
                _dialogService.ShowError(AppResource.EnvaseRepetido);
                Lista.RemoveAt(Lista.Count - 1);
            }
            else
            {
                (listaRecursos.ItemsSource as IList<OperacionRecursoEntity>).Add(ConvertRecurso());
                ResetData();
            }
        }

        /// <summary>
        /// Clearing IdRecurso also fires LoadRecurso. With no id, that call only shows and hides
        /// the busy overlay.
        /// </summary>
        void ResetData()
        {
            Nombre = string.Empty;
            IdRecurso = null;
            Cantidad = 1;
            CurrentRecurso = null;
            buscadorRecursos.EditValue = null;
            buscadorRecursos.DisplayValue = null;

        }

        /// <summary>
        /// The finally block hides the overlay whether or not GetRecurso succeeds. No catch is
        /// present, so an exception from the call is not handled in this method.
        /// </summary>
        async void LoadRecurso()
        {
            try
            {
                InitOcupado(AppResource.Cargando);

                if (HayRecurso())
                {
                    // The id is captured before the await so that the check after it compares
                    // against the id the request was made for.
                    var idRecurso = IdRecurso;
                    var recurso = await _webService.GetRecurso((int)IdRecurso);
                    // A reply for a resource that is no longer the picked one is dropped.
                    if (idRecurso == IdRecurso) CurrentRecurso = recurso;
                }
            }
            finally
            {
                FinishOcupado();
            }
        }


        /// <summary>
        /// Builds an unsaved row with IdOperacion 0. CurrentRecurso must be non-null here.
        /// </summary>
        public OperacionRecursoEntity ConvertRecurso()
        {

            return new OperacionRecursoEntity
            {
                IdRecurso = CurrentRecurso.Id,
                IdOperacion = 0,
                Unidades = Cantidad,
                Recurso = CurrentRecurso
            };

        }

        /// <summary>
        /// The ImageButton's BindingContext is the row to delete. Its index in ItemsSource is used
        /// to remove from RecursoList, so both must be the same list. Any exception is logged, and
        /// the overlay is hidden in the finally block.
        /// </summary>
        void BtnBorrar_Clicked(object sender, EventArgs e)
        {
	        try
	        {
		        InitOcupado(AppResource.Cargando);

		        var recurso = (OperacionRecursoEntity) ((ImageButton) sender).BindingContext;
		        var index = ((IList<OperacionRecursoEntity>) listaRecursos.ItemsSource).IndexOf(recurso);
		        if (index >= 0)
		        {
			        var lineaRecurso = RecursoList[index];
			        RecursoList.RemoveAt(index);

			        // This keeps Lista matching RecursoList after a removal, dropping the last
			        // resource with the row's IdRecurso.
			        var recursoAnadido = Lista.LastOrDefault(w => w.Id == lineaRecurso.IdRecurso);
			        if (recursoAnadido != null) Lista.Remove(recursoAnadido);
		        }
	        }
	        catch (Exception exception)
	        {
		        GlobalValues.LOG.WriteLogErr(
			        typeof(RecursosViewControl).ToString(),
			        nameof(BtnBorrar_Clicked),
			        exception);
	        }
	        finally
	        {
		        FinishOcupado();
	        }
        }

        void FinishOcupado()
        {
	        busySl.IsVisible = false;
	        busyIndicator.IsVisible = false;
	        busyIndicator.IsRunning = false;
	        busyMessage.Text = string.Empty;
	        listaRecursos.Opacity = 1;
        }

        /// <summary>
        /// Shows the busy message and dims the list to 20% opacity until FinishOcupado restores it.
        /// </summary>
        void InitOcupado(string cargando)
        {
	        busyIndicator.IsVisible = true;
	        busyIndicator.IsRunning = true;
	        busyMessage.Text = cargando;
	        listaRecursos.Opacity = 0.2;
	        busySl.IsVisible = true;

        }

    }

}
