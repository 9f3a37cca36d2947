using Nito.AsyncEx;
using Rendara.XamarinLogBase;
using Rendara.XamarinSqliteBase;
using Rendara.XamarinSqliteBase.Model;
using SQLite;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rendara.XamarinSqlite
{
    /// <summary>
    /// Crea la base de datos local en la ruta que da la plataforma. Las subclases crean sus tablas
    /// bajo el Mutex, que también toma el SqliteService, de modo que nadie lee antes de que existan.
    /// </summary>
    public class SqliteDatabaseCreatorService : ISqliteDatabaseCreatorService
    {
        public static readonly AsyncLock Mutex = new AsyncLock();

        private static readonly Lazy<SQLiteAsyncConnection> _conexion = new Lazy<SQLiteAsyncConnection>(
            () => new SQLiteAsyncConnection(DependencyService.Get<ISqliteClientService>().GetPath()));

        internal static SQLiteAsyncConnection Conexion => _conexion.Value;

        protected SQLiteAsyncConnection SqlCon => Conexion;

        public virtual Task CreateDatabaseAsync()
        {
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Lectura y grabación de filas de la base de datos local.
    /// </summary>
    public class SqliteService : ISqliteService
    {
        public async Task<List<T>> GetItemsAsync<T>(Expression<Func<T, bool>> predicate) where T : SqliteBaseItem, new()
        {
            using (await SqliteDatabaseCreatorService.Mutex.LockAsync().ConfigureAwait(false))
            {
                var tabla = SqliteDatabaseCreatorService.Conexion.Table<T>();
                return await (predicate == null ? tabla : tabla.Where(predicate)).ToListAsync().ConfigureAwait(false);
            }
        }

        public async Task<int> SaveItemAsync<T>(T item) where T : SqliteBaseItem, new()
        {
            using (await SqliteDatabaseCreatorService.Mutex.LockAsync().ConfigureAwait(false))
            {
                var conexion = SqliteDatabaseCreatorService.Conexion;
                return item.Id == 0 ? await conexion.InsertAsync(item).ConfigureAwait(false) : await conexion.UpdateAsync(item).ConfigureAwait(false);
            }
        }
    }
}

namespace Rendara.XamarinLog
{
    /// <summary>
    /// Todas las escrituras acaban en WriteLog(fecha, nivel, tag, mensaje), que cada aplicación
    /// guarda donde quiera.
    /// </summary>
    public class LogManager : ILogManager
    {
        public void WriteLogErr(string tag, string method, Exception ex)
        {
            WriteLog(LevelLog.ERROR, tag, method, ex?.ToString());
        }

        public void WriteLog(LevelLog level, string tag, string method, string message)
        {
            WriteLog(DateTime.Now, level.ToString(), tag, $"{method}: {message}");
        }

        public void WriteLog(string tag, string method, string message)
        {
            WriteLog(LevelLog.INFO, tag, method, message);
        }

        public virtual void WriteLog(DateTime fecha, string level, string tag, string message)
        {
            Debug.WriteLine($"{fecha:O} {level} {tag} {message}");
        }
    }
}
