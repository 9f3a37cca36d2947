using Rendara.XamarinResources.Translate;
using System.Reflection;
using Plugin.Multilingual;
using System.Globalization;

namespace BravoVia.Extensions
{
    /// <summary>
    /// Resuelve los Resource usados en el Xaml incrustados en la propia aplicacion
    /// </summary>
    public class TranslateExtension : BaseTranslateExtension
    {
        public override string GetResourceId()
        {
            // Must match the namespace and name of the embedded resource file, or lookups find no
            // text.
            return "BravoVia.Resources.AppResource";
        }

        public override CultureInfo GetCultureInfo()
        {
            // Texts follow the culture chosen through Plugin.Multilingual rather than the device
            // culture, so a language change inside the app takes effect.
            return CrossMultilingual.Current.CurrentCultureInfo;
        }

        public override Assembly GetAssembly()
        {
            // The resource file is looked up in this project's own assembly.
            return typeof(TranslateExtension).GetTypeInfo().Assembly;
        }
    }
}
