/*
 * Menu building blocks for Xamarin.Forms. CustomMenuItem carries the text, target type and icon of
 * one option. ControlMenu shows a list of such items and passes the tapped one to a bound command.
 * Data flows from Items into an inner ListView whose rows bind to Icon and Name, so items of any
 * other type need properties with those names. AnimatedImage and SwitchWithNoText are thin
 * subclasses of the built-in Image and Switch.
 */
using System;
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace Rendara.ControlsNuGet.Model
{
    /// <summary>
    /// Opción de menú: texto, view model al que lleva (puede ser null) e icono.
    /// </summary>
    public class CustomMenuItem
    {
        /// <summary>
        /// The values are set once here, and the properties have no setters, so an item never
        /// changes after it is created.
        /// </summary>
        public CustomMenuItem(string name, Type pageType, ImageSource icon)
        {
            Name = name;
            PageType = pageType;
            Icon = icon;
        }

        public string Name { get; }
        public Type PageType { get; }
        public ImageSource Icon { get; }
    }
}

namespace Rendara.ControlsNuGet.Controls
{
    /// <summary>
    /// Imagen que se anima en bucle mientras está visible.
    /// </summary>
    public class AnimatedImage : Image
    {
        public bool Loop { get; set; }

        /// <summary>
        /// Sets the Image property IsAnimationPlaying, which Xamarin.Forms uses to play animated
        /// sources such as GIFs; StopAnimation clears it.
        /// </summary>
        public void StartAnimation()
        {
            IsAnimationPlaying = true;
        }

        public void StopAnimation()
        {
            IsAnimationPlaying = false;
        }
    }

    /// <summary>
    /// Interruptor sin texto de encendido y apagado.
    /// </summary>
    public class SwitchWithNoText : Switch
    {
    }
}

namespace Rendara.ControlsNuGet.Controls.View
{
    /// <summary>
    /// Menú de opciones con icono y texto; al pulsar una se ejecuta ItemSelectedCommand con ella.
    /// </summary>
    public class ControlMenu : ContentView
    {
        /// <summary>
        /// The callback copies each new value straight into the inner ListView. _lista already
        /// exists before any binding can set Items, because the constructor creates it.
        /// </summary>
        public static readonly BindableProperty ItemsProperty = BindableProperty.Create(nameof(Items), typeof(IEnumerable), typeof(ControlMenu),
            propertyChanged: (bindable, oldValue, newValue) => ((ControlMenu)bindable)._lista.ItemsSource = (IEnumerable)newValue);

        public static readonly BindableProperty ItemSelectedCommandProperty = BindableProperty.Create(nameof(ItemSelectedCommand), typeof(ICommand), typeof(ControlMenu));

        private readonly ListView _lista;

        public IEnumerable Items
        {
            get => (IEnumerable)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public ICommand ItemSelectedCommand
        {
            get => (ICommand)GetValue(ItemSelectedCommandProperty);
            set => SetValue(ItemSelectedCommandProperty, value);
        }

        public ControlMenu()
        {
            _lista = new ListView
            {
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(() =>
                {
                    var icono = new Image { WidthRequest = 48, HeightRequest = 48 };
                    icono.SetBinding(Image.SourceProperty, "Icon");
                    var texto = new Label { VerticalOptions = LayoutOptions.Center };
                    texto.SetBinding(Label.TextProperty, "Name");
                    return new ViewCell { View = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = 10, Children = { icono, texto } } };
                })
            };
            // Clearing SelectedItem first keeps the row from staying highlighted, and a null
            // command makes a tap do nothing.
            _lista.ItemTapped += (sender, e) =>
            {
                _lista.SelectedItem = null;
                ItemSelectedCommand?.Execute(e.Item);
            };
            Content = _lista;
        }
    }
}
