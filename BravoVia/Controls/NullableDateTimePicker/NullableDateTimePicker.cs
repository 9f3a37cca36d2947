using System;
using Xamarin.Forms;

namespace BravoVia.Controls.NullableDateTimePicker
{
    /// <summary>
    /// Date picker that can show and bind an empty date through NullableData while DatePicker.Date
    /// stays non-null.
    /// </summary>
    public class NullableDateTimePicker : DatePicker
    {
        private string _format;

        /// <summary>
        /// A change that comes through a binding bypasses the setter, so the callback refreshes
        /// the displayed date too.
        /// </summary>
        public static readonly BindableProperty NullableDataProperty =
          BindableProperty.Create(nameof(NullableData), typeof(DateTime?), typeof(Views.RegistroOperaciones.OperacionViewControl), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((NullableDateTimePicker)b).UpdateDate());
        
        public string DateFormat
        {
            get { return Format; }
            set { Format = value; }
        }
        public DateTime? NullableData
        {
            get { return (DateTime?)GetValue(NullableDataProperty); }
            set
            {
                SetValue(NullableDataProperty, value);
                UpdateDate();
            }
        }

        /// <summary>
        /// With a date the saved format is put back before the date is applied; without one the
        /// current format is saved and a blank one shows no date.
        /// </summary>
        void UpdateDate()
        {
            if (NullableData.HasValue)
            {
                if (_format != null) Format = _format;
                Date = NullableData.Value;
            }
            else
            {
                if (Format != " ") _format = Format;
                Format = " ";
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A new binding context may bring a different NullableData, so the displayed date is
            // refreshed.
            UpdateDate();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(Date))
            {
                // Every Date change writes NullableData, so picking a date turns an empty value
                // into that date.
                NullableData = Date;
            }
        }
    }
}
