/*
 * Shows the names of enum T in a picker and keeps SelectedIndex matched with the two-way bindable
 * SelectedItem. When the user picks an entry, SelectItem parses the chosen text back to T. When
 * SelectedItem is set in code or by binding, SelectIndex looks up its name in Items.
 */
using System;
using Xamarin.Forms;

namespace BravoVia.Controls
{
    public class EnumPicker<T> : Picker
    where T : struct
    {
        public EnumPicker()
        {
            this.SelectedIndexChanged += this.OnSelectedIndexChanged;

            foreach (var name in Enum.GetValues(typeof(T)))
            {
                this.Items.Add(name.ToString());
            }

            // Selects the entry for default(T); if no member has value zero, "0" is never listed
            // and the index becomes -1.
            this.SelectIndex(this.SelectedItem);
        }

        public static BindableProperty SelectedItemProperty = BindableProperty.Create(
              "SelectedItem",
               typeof(T),
              typeof(EnumPicker<T>),
              default(T),
              BindingMode.TwoWay,
              propertyChanged: (bindable, oldvalue, newvalue) =>
              {
                  // The cast to EnumPicker is safe; if it was something else, this method would not be hooked up.
                  var picker = (EnumPicker<T>)bindable;
                  if (newvalue != null)
                  {
                      picker.SelectIndex((T)newvalue);
                  }
              });

        public T SelectedItem
        {
            get { return (T)this.GetValue(SelectedItemProperty); }
            set
            {
                this.SetValue(SelectedItemProperty, value);
                this.SelectIndex(value);
            }
        }

        private void OnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            this.SelectItem();
        }

        private void SelectItem()
        {
            // An index of -1 (no selection) or past the list resets SelectedItem to default(T).
            if (this.SelectedIndex < 0 || this.SelectedIndex > this.Items.Count - 1)
            {
                this.SelectedItem = default(T);
                return;
            }

            this.SelectedItem = (T)Enum.Parse(typeof(T), this.Items[this.SelectedIndex]);
        }

        private void SelectIndex(T value)
        {
            // Items hold ToString names, so an unlisted value gives -1.
            this.SelectedIndex = this.Items.IndexOf(value.ToString());
        }
    }
}
