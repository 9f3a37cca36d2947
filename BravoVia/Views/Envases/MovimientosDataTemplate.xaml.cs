/*
 * Code-behind for a compiled-XAML Xamarin.Forms ContentView whose layout comes entirely from its
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views.Envases
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class MovimientosDataTemplate : ContentView
  {
    public MovimientosDataTemplate()
    {
      // Builds the XAML-declared children, so named elements stay null until this runs.
      InitializeComponent();
    }
  }
}
