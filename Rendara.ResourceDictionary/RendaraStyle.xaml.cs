/*
 * Xamarin.Forms resource dictionary whose entries come from its paired XAML markup.
 */
namespace Rendara.ResourceDictionary
{
    public partial class RendaraStyle : Xamarin.Forms.ResourceDictionary
	{
		public RendaraStyle ()
		{
			// Loads the XAML-defined resources; without this call the dictionary stays empty.
			InitializeComponent ();
		}
	}
}
