/*
 * A view whose button shows or hides an extra-details section and switches its label between two
 * localized strings.
 */
using BravoVia.Resources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views.Envases
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnvaseDataTemplate : ContentView
	{
		public EnvaseDataTemplate ()
		{
			InitializeComponent ();
		}

        private void MasDatos_Clicked(object sender, EventArgs e)
        {
            masDatosLayout.IsVisible = !masDatosLayout.IsVisible;
            // Any label other than MasDatos becomes MasDatos, so the label stays in step with the
            // section only if the two start in step.
            masDatosButton.Text = masDatosButton.Text == AppResource.MasDatos ? AppResource.MenosDatos : AppResource.MasDatos;
        }
    }
}
