using System.Linq;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;

namespace Rendara.XamarinViewModelsBase
{
    /// <summary>
    /// Contrato de los view models que el servicio de navegación inicializa y libera.
    /// </summary>
    public interface IViewModelBase : IDisposable
    {
        Task InitAsync(object navigationData);
        Task InitAsync(object navigationData, object parameter2);
        Task InitAsync(object navigationData, object parameter2, string mensaje);
        void OnAppearing(object parameter);
        void OnDisappearing();
    }

    /// <summary>
    /// View model de edición de una entidad, inicializado con su id o con un parámetro.
    /// </summary>
    public interface IViewModelCrud : IViewModelBase
    {
        Task InitCrud(object parameter, object parameter2, object mensaje);
    }

    /// <summary>
    /// Contenedor de dependencias: construye cada tipo con los servicios que pide su constructor.
    /// </summary>
    public class Locator
    {
        public static Locator Instance { get; } = new Locator();

        private readonly Dictionary<Type, Type> _tipos = new Dictionary<Type, Type>();
        private readonly Dictionary<Type, Lazy<object>> _singletons = new Dictionary<Type, Lazy<object>>();

        public void Register<T>() => Register<T, T>();

        public void Register<TInterface, TImpl>() where TImpl : TInterface
        {
            _tipos[typeof(TInterface)] = typeof(TImpl);
            _singletons.Remove(typeof(TInterface));
        }

        public void RegisterSingleton<TInterface, TImpl>() where TImpl : TInterface
        {
            _tipos[typeof(TInterface)] = typeof(TImpl);
            _singletons[typeof(TInterface)] = new Lazy<object>(() => Build(typeof(TImpl)));
        }

        public T Resolve<T>() => (T)Resolve(typeof(T));

        /// <summary>
        /// Los tipos concretos no registrados también se construyen; una interfaz sin registrar devuelve null.
        /// </summary>
        public object Resolve(Type type)
        {
            if (_singletons.TryGetValue(type, out var singleton))
                return singleton.Value;
            if (_tipos.TryGetValue(type, out var impl))
                return Build(impl);
            return type.IsAbstract ? null : Build(type);
        }

        private object Build(Type type)
        {
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            var argumentos = Array.ConvertAll(constructor.GetParameters(), p => Resolve(p.ParameterType));
            try
            {
                return constructor.Invoke(argumentos);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }
    }
}

namespace Rendara.XamarinNavigationServiceBase
{
    using Rendara.XamarinViewModelsBase;

    /// <summary>
    /// Navegación entre view models; cada view model se muestra con la página asociada.
    /// </summary>
    public interface INavigationService
    {
        Task NavigateToStart();
        Task NavigateToAsync(Type viewModelType, bool backNavigation = true, bool pushPage = false);
        Task NavigateToAsync(Type viewModelType, object parameter, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false);
        Task NavigateToAsync<TViewModel>(bool backNavigation = true, bool pushPage = false) where TViewModel : IViewModelBase;
        Task NavigateToAsync<TViewModel>(object parameter, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false) where TViewModel : IViewModelBase;
        Task NavigateToItemAsync(Type viewModelType, int id, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false);
        Task NavigateBackAsync();
        void AddPageViewModelMapping(Type viewModel, Type view);
    }

    /// <summary>
    /// Parámetro con nombre que se pasa en la navegación.
    /// </summary>
    public class CustomParam
    {
        public string ParamName { get; set; }
        public object Params { get; set; }
    }
}

namespace Rendara.XamarinDialogServiceBase
{
    /// <summary>
    /// Mensajes al usuario.
    /// </summary>
    public interface IDialogService
    {
        void ShowError(string message, bool flag = false);
        Task ShowAlertAsync(string message, string title, string accept);
        Task<bool> ConfirmationAction(string message, string title);
        void ShowSplash(string message);
    }
}

namespace Rendara.XamarinSqliteBase
{
    using Rendara.XamarinSqliteBase.Model;

    public interface ISqliteService
    {
        /// <summary>
        /// Sin predicado devuelve todas las filas.
        /// </summary>
        Task<List<T>> GetItemsAsync<T>(Expression<Func<T, bool>> predicate) where T : SqliteBaseItem, new();
        /// <summary>
        /// Inserta la fila nueva o actualiza la existente por su Id.
        /// </summary>
        Task<int> SaveItemAsync<T>(T item) where T : SqliteBaseItem, new();
    }

    public interface ISqliteDatabaseCreatorService
    {
        Task CreateDatabaseAsync();
    }

    /// <summary>
    /// Lo aporta cada plataforma: la ruta del fichero de base de datos.
    /// </summary>
    public interface ISqliteClientService
    {
        string GetPath();
    }
}

namespace Rendara.XamarinSqliteBase.Model
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using SQLite;

    /// <summary>
    /// Fila de una tabla local.
    /// </summary>
    public class SqliteBaseItem : INotifyPropertyChanged
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

namespace Rendara.XamarinLogBase
{
    public enum LevelLog
    {
        INFO,
        WARNING,
        ERROR
    }

    public interface ILogManager
    {
        void WriteLogErr(string tag, string method, Exception ex);
        void WriteLog(LevelLog level, string tag, string method, string message);
        void WriteLog(string tag, string method, string message);
    }
}

namespace Rendara.UtilsBase
{
    public interface IUtilsService
    {
        object GetResourceValue(string keyName);
    }
}

namespace Rendara.StandardEntitiesBase
{
    public interface IEntidadDominioBaseConId
    {
        int Id { get; }
    }

    /// <summary>
    /// Entidad que puede elegirse en un buscador: su valor y su texto.
    /// </summary>
    public interface ISearcherEntidad
    {
        int? EditValue { get; }
        string DisplayValue { get; }
    }

    public interface IEntidadDocumento
    {
        bool ImpuestosIncluidos { get; }
        decimal TotalBaseImponible { set; }
        decimal TotalBruto { set; }
        decimal TotalImporte { set; }
        decimal TotalImpuesto { set; }
        decimal TotalDescuento { set; }
    }

    public interface IEntidadDocumentoDetalle
    {
        decimal Unidades { get; }
        decimal PrecioUnidad { get; }
        decimal PorcentajeImpuesto { get; }
        decimal DescuentoUnidad { get; }
        decimal DescuentoPorcentaje { get; }
        decimal Bruto { get; set; }
        decimal Descuento { get; set; }
        decimal BaseImponible { get; set; }
        decimal Impuestos { get; set; }
        decimal Importe { get; set; }
    }
}

namespace Rendara.StandardLoginServiceBase
{
    /// <summary>
    /// Usuario al que pertenece un token.
    /// </summary>
    public class TokenUsuario
    {
        public string FullName { get; set; }
        public TokenUsuarioErp Erp { get; set; }
    }

    public class TokenUsuarioErp
    {
        public int PersonaAsociada { get; set; }
    }

    public interface ICredenciales
    {
    }
}

namespace Rendara.XamarinServiciosWebBase
{
    public interface IApiClient
    {
    }

    /// <summary>
    /// Sobre de las respuestas V2.
    /// </summary>
    public interface IResponse<T>
    {
        bool success { get; set; }
        int code { get; set; }
        string message { get; set; }
        T response { get; set; }
    }

    public class Response<T> : IResponse<T>
    {
        public bool success { get; set; }
        public int code { get; set; }
        public string message { get; set; }
        public T response { get; set; }
    }

    public enum TypeService
    {
        Response,
        NoResponse,
        Tipo2,
        Tipo3
    }
}

namespace Rendara.XamarinServiciosWebExtensionBase
{
    public interface IBaseWebService
    {
        Task<bool> ComprobarConexion();
        Task<bool> EnvioEmail(string uri, string token, object message);
    }
}
