/*
 * Carries an edit's previous and new values, both typed as object.
 */
namespace BravoVia.Controls
{
    public class EditValueChangeArgs
    {
        public object OldValue { get; set; }
        public object NewValue { get; set; }
    }
}
