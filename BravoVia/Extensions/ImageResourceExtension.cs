using Rendara.XamarinResources.ImageResource;
using System.Reflection;

namespace BravoVia.Extensions
{
    /// <summary>
    /// Resuelve los Imagenes almacenados en una librería .Net
    /// </summary>
    public class ImageResourceExtension : BaseImageResourceExtension
    {
        /// <summary>
        /// Images are looked up in the assembly that holds this class, so they must be embedded in
        /// this project.
        /// </summary>
        public override Assembly GetAssembly()
        {
            return typeof(ImageResourceExtension).GetTypeInfo().Assembly;
        }
    }
}
