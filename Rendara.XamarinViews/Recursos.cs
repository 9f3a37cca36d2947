using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rendara.XamarinResources.ImageResource
{
    /// <summary>
    /// Imagen incrustada en el ensamblado que devuelve GetAssembly.
    /// </summary>
    [ContentProperty(nameof(Source))]
    public abstract class BaseImageResourceExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public abstract Assembly GetAssembly();

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return Source == null ? null : ImageSource.FromResource(Source, GetAssembly());
        }

        /// <summary>
        /// Las imágenes son de la aplicación, así que se buscan en su ensamblado.
        /// </summary>
        public static ImageSource GetImage(string source)
        {
            return ImageSource.FromResource(source, Application.Current.GetType().Assembly);
        }
    }

    public static class ImageResourceExtensions
    {
        public static ImageSource GetImage(this string source)
        {
            return BaseImageResourceExtension.GetImage(source);
        }
    }
}

namespace Rendara.XamarinResources.Translate
{
    /// <summary>
    /// Texto traducido del fichero de recursos; si falta la clave se muestra la clave.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public abstract class BaseTranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public abstract string GetResourceId();

        public abstract CultureInfo GetCultureInfo();

        public abstract Assembly GetAssembly();

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return string.Empty;
            return new ResourceManager(GetResourceId(), GetAssembly()).GetString(Text, GetCultureInfo()) ?? Text;
        }
    }
}
