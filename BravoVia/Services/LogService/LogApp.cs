/*
 * Stores each log entry as a Log row in the SQLite store, using the ISqliteService that was
 * resolved from the service locator at construction. Exceptions raised while building or starting
 * the save are swallowed.
 */
using Rendara.XamarinLog;
using Rendara.XamarinSqliteBase;
using Rendara.XamarinViewModelsBase;
using BravoVia.Model.LogModel;
using System;

namespace BravoVia.Services.LogService
{
    public class LogApp : LogManager
    {
        private ISqliteService _sqliteService;

        public LogApp()
        {
            // An ISqliteService must already be registered with the locator when LogApp is
            // constructed.
            _sqliteService= Locator.Instance.Resolve<ISqliteService>();
        }

        public override void WriteLog(DateTime fecha, string level, string tag, string message)
        {
            try
            {
                Log log = new Log()
                {
                    Date = fecha,
                    Level = level,
                    Tag = tag,
                    Message = message
                };

                // The save task is not awaited, so WriteLog returns before the row is written, and
                // the catch only sees errors thrown synchronously by this call.
                _sqliteService.SaveItemAsync<Log>(log);
            }
            catch (Exception)
            {
            }

        }
    }
}
