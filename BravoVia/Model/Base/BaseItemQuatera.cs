/*
 * Extends the SQLite base item with a nullable IdQuatera, which can stay unset, and raises a
 * change notification each time it is assigned.
 */
using System;
using Rendara.XamarinSqliteBase.Model;

namespace BravoVia.Model.Base
{
    public class BaseItemQuatera : SqliteBaseItem
    {
        private Nullable<Int32> _idQuatera;

        public Nullable<Int32> IdQuatera
        {
            get
            {
                return this._idQuatera;
            }
            set
            {
                this._idQuatera = value;
                OnPropertyChanged("IdQuatera");
            }
        }
    }
}
