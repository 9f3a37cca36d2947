/*
 * Holds one set of login data (subscription, user, password, remember flag, token, device numbers
 * and environment id) as a row type built on SqliteBaseItem that also implements ICredenciales.
 * Every setter stores the value and then raises OnPropertyChanged with the property's own name, so
 * bound views refresh on each assignment.
 */
using Rendara.StandardLoginServiceBase;
using Rendara.XamarinSqliteBase.Model;

namespace BravoVia.Model
{
    public class Credenciales : SqliteBaseItem, ICredenciales
    {
        private string _suscripcion;
        private string _usuario;
        private string _password;
        private bool _recordarPassword;
        private int? _numeroDispositivoFrontal;
        private string _token;
        private int? _numeroDispositivoLocal;
        private int _idEntorno;

        /// <summary>
        /// Suscripcion, Usuario and Password start as empty strings, so a new instance never
        /// returns null for them. Token starts null, the flag false, IdEntorno 0 and both device
        /// numbers null.
        /// </summary>
        public Credenciales() : base()
        {
            _suscripcion = string.Empty;
            _usuario = string.Empty;
            _password = string.Empty;
        }

        /// <summary>
        /// Suscripción del usuario.
        /// </summary>
        public string Suscripcion { get => _suscripcion; set { _suscripcion = value; OnPropertyChanged(nameof(Suscripcion)); } }
        /// <summary>
        /// Usuario usado en la aplicacion
        /// </summary>
        public string Usuario { get => _usuario; set { _usuario = value; OnPropertyChanged(nameof(Usuario)); } }
        /// <summary>
        /// Password usado en la aplicacion
        /// </summary>
        public string Password { get => _password; set { _password = value; OnPropertyChanged(nameof(Password)); } }
        /// <summary>
        /// Booleano que indica si se recuerda el password del usuario
        /// </summary>
        public bool RecordarPassword { get => _recordarPassword; set { _recordarPassword = value; OnPropertyChanged(nameof(RecordarPassword)); } }
        /// <summary>
        /// Nullable, so a missing device number stays null instead of becoming 0.
        /// </summary>
        public int? NumeroDispositivoFrontal { get => _numeroDispositivoFrontal; set { _numeroDispositivoFrontal = value; OnPropertyChanged(nameof(NumeroDispositivoFrontal)); } }
        public string Token { get => _token; set { _token = value; OnPropertyChanged(nameof(Token)); } }
        public int? NumeroDispositivoLocal { get => _numeroDispositivoLocal; set { _numeroDispositivoLocal = value; OnPropertyChanged(nameof(NumeroDispositivoLocal)); } }
        public int IdEntorno { get => _idEntorno; set { _idEntorno = value; OnPropertyChanged(nameof(IdEntorno)); } }
    }
}
