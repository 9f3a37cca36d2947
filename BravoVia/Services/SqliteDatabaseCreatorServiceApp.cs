/*
 * Creates the Credenciales and Log tables and then turns on write-ahead logging. All of this runs
 * while holding the base class's shared async mutex, so only one caller at a time can run this
 * setup.
 */
using Rendara.XamarinSqlite;
using Rendara.XamarinSqliteBase;
using BravoVia.Model;
using BravoVia.Model.LogModel;
using System;
using System.Threading.Tasks;

namespace BravoVia.Services
{
    public class SqliteDatabaseCreatorServiceApp : SqliteDatabaseCreatorService, ISqliteDatabaseCreatorService
    {

        public override async Task CreateDatabaseAsync()
        {
            using (await SqliteDatabaseCreatorService.Mutex.LockAsync().ConfigureAwait(false))
            {
                // Errors from table creation are swallowed, so write-ahead logging is still
                // enabled even if a table fails to be created.
                try
                {
                    await SqlCon.CreateTableAsync<Credenciales>(SQLite.CreateFlags.None).ConfigureAwait(false);
                    await SqlCon.CreateTableAsync<Log>(SQLite.CreateFlags.None).ConfigureAwait(false);
                }
                catch (Exception)
                {
                }
                // This runs outside the try, so any failure here reaches the caller.
                await SqlCon.EnableWriteAheadLoggingAsync();
            }
        }
    }
}
