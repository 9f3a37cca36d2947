/*
 * Value converters for Xamarin.Forms bindings: busy flags to opacity, collections to emptiness
 * flags, bool negation, UTC and local dates, and nullable int and bool to values an editor can
 * show. Each converter is stateless and ignores both parameter and culture.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace Rendara.XamarinConverters
{
    /// <summary>
    /// Ocupado (true) atenúa el contenido.
    /// </summary>
    public class InverseBoolToOpacityConverter : IValueConverter
    {
        /// <summary>
        /// Only a boxed true dims the content to 0.2; false, null or any other value gives full
        /// opacity 1.0.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is true ? 0.2 : 1.0;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }

    /// <summary>
    /// true si la colección tiene elementos.
    /// </summary>
    public class CollectionToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Only the first element is fetched, so the cost doesn't depend on size. A string is also
        /// IEnumerable, so "" gives false and "a" gives true; null gives false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is IEnumerable lista && lista.GetEnumerator().MoveNext();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }

    /// <summary>
    /// true si la colección es nula o está vacía.
    /// </summary>
    public class InverseCollectionToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is IEnumerable lista && lista.GetEnumerator().MoveNext());

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }

    public class InverseBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Null or any non-bool value counts as false and so returns true; ConvertBack applies the
        /// same negation.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is true);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is true);
    }

    public class UtcToLocalDateTimeConverter : IValueConverter
    {
        /// <summary>
        /// DateTime.ToLocalTime leaves a value of Kind Local as it is and treats Unspecified as
        /// UTC. ConvertBack mirrors this and treats Unspecified as local.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is DateTime fecha ? fecha.ToLocalTime() : value;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value is DateTime fecha ? fecha.ToUniversalTime() : value;
    }

    public class DateTimeToTimeSpanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is DateTime fecha ? fecha.TimeOfDay : TimeSpan.Zero;

        /// <summary>
        /// Only the time survives the round trip: a picked 02:30 comes back as today at 02:30,
        /// whatever date the source held.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value is TimeSpan hora ? DateTime.Today.Add(hora) : value;
    }

    public class IntNullableToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value?.ToString() ?? string.Empty;

        /// <summary>
        /// Empty or non-numeric text gives null; "42" gives 42.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => int.TryParse(value as string, out int numero) ? numero : (int?)null;
    }

    public class BoolNullableToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is true;

        /// <summary>
        /// A bool comes back as itself; anything else, null included, becomes a null bool?.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value as bool?;
    }

    public class InverseBoolNullableToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is true);

        /// <summary>
        /// Null shows as true, and ConvertBack always yields a plain bool, never null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is true);
    }
}
