/*
 * Stores one log record with a timestamp, level, tag and message on the shared BaseItemQuatera
 * base. Every setter raises change notification for its own property, so bound log lists refresh
 * as fields are filled.
 */
using Rendara.StandardEntitiesBase;
using Rendara.XamarinSqliteBase.Model;
using BravoVia.Model.Base;
using System;
using SQLite;

namespace BravoVia.Model.LogModel
{
    public class Log : BaseItemQuatera
    {
        private DateTime _date;
        private string _level;
        private string _tag;
        private string _message;

        public DateTime Date { get => _date; set { _date = value;OnPropertyChanged(nameof(Date));  } }

        public string Level { get => _level; set { _level = value; OnPropertyChanged(nameof(Level)); } }

        public string Tag { get => _tag; set { _tag = value; OnPropertyChanged(nameof(Tag)); } }

        public string Message { get => _message; set { _message = value; OnPropertyChanged(nameof(Message)); } }
    }
}
