/*
 * Code-behind for a Xamarin.Forms view whose layout comes from its compiled XAML.
 */
namespace BravoVia.Views.Envases
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AnaliticasDataTemplate : ContentView
	{
		public AnaliticasDataTemplate()
		{

			// Builds the XAML-declared content; named elements stay null until this runs.
			InitializeComponent();
		}        
    }
}
