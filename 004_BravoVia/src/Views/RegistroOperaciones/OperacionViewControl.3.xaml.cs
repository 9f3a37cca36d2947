using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views.RegistroOperaciones
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OperacionViewControl : ContentView
    {
    }
}
