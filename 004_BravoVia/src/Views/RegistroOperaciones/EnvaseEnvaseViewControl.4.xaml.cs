using System;
using System.Runtime.CompilerServices;
using Rendara.Xamarin.DialogService;
using Rendara.Xamarin.DialogService.Controllers;
using Rendara.Xamarin.DialogService.DialogClass;
using Rendara.Xamarin.NavigationService;
using Rendara.XamarinNavigationService.Controls;
using BravoVia.Extensions;
using BravoVia.ViewModels.Buscadores;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views.RegistroOperaciones
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EnvaseEnvaseViewControl : ContentView
	{
		public EnvaseEnvaseViewControl ()
		{
			InitializeComponent ();
		}

		/// <summary>
		/// Builds one list row: three 30-unit rows for container, quantity and product name, and a
		/// 40-unit right column holding the delete button across all three rows.
		/// </summary>
		ViewCell CreateEnvaseViewCell()
		{
			var grid = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(4)
			};
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

			grid.Children.Add(CreateEnvaseLabel("EnvaseString", 0));
			grid.Children.Add(CreateEnvaseLabel("CantidadString", 1));
			grid.Children.Add(CreateEnvaseLabel("NombreProductoString", 2));

			var btnBorrar = new ImageButton
			{
				StyleId = "btnBorrar"
			};
			Grid.SetColumn(btnBorrar, 1);
			btnBorrar.Style = (Style)FindResource("DeleteItem");
			var imageResource = new ImageResourceExtension { Source = ((FileImageSource)FindResource("colorDelete")).File };
			// The markup extension is run by hand with a null service provider, since it is used
			// outside XAML here.
			btnBorrar.Source = (ImageSource)((IMarkupExtension)imageResource).ProvideValue(null);
			Grid.SetRowSpan(btnBorrar, 3);
			btnBorrar.Clicked += BtnBorrar_Clicked;
			grid.Children.Add(btnBorrar);

			return new ViewCell { View = grid };
		}

		Label CreateEnvaseLabel(string path, int row)
		{
			var label = new Label();
			Grid.SetRow(label, row);
			label.SetBinding(Label.TextProperty, path);
			label.Style = (Style)FindResource("EditViewLabel");
			return label;
		}

		/// <summary>
		/// Walks from this view up through its parents and returns the first resource with the key,
		/// falling back to the application resources; returns null when nothing is found, so the
		/// casts that use it give a null style or source.
		/// </summary>
		object FindResource(string key)
		{
			for (Element element = this; element != null; element = element.Parent)
			{
				if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out var value))
					return value;
			}

			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
				return appValue;

			return null;
		}

		void BtnBorrar_Clicked(object sender, EventArgs e)
		{
			// Hides the back button on the current page before the confirmation dialog opens.
			NavigationPage.SetHasBackButton(DialogViewController.GetCurrentPageView(), false);

			// The handler's second callback deletes the entry; it acts on whichever entry the view
			// model has selected, since no argument is passed to the command.
			DialogViewController.DisplayAlert(CrossMultilingual.Current.StringLocator.GetLocator(@"EnvaseDeleteTitle"), null, CrossMultilingual.Current.StringLocator.GetLocator(@"No"), CrossMultilingual.Current.StringLocator.GetLocator(@"Si"), null, new AlertDialogEventHandler(null, () =>
			{
				try
				{
					((OperacionesEnvasesViewModel)this.BindingContext).DeleteEnvaseCommand.Execute(null);

				}
				catch (Exception ex)
				{
					// A failed delete, including a binding context that is not
					// OperacionesEnvasesViewModel, is only logged and never shown to the user.
					LogClass.AddLog($@"RegistroOperaciones/BtnBorrar_Clicked: {ex.Message}");
				}
			}), true);
		}
	}
}
