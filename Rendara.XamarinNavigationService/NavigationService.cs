/*
 * Maps view model types to page types and navigates by them. Each navigate call goes through
 * CreateAndBindPage, which looks up the page type registered by AddPageViewModelMapping, creates
 * the page, binds the supplied view model or one resolved from Locator, and hooks its appearing
 * and disappearing events. InternalNavigateToAsync then places the page: a menu-and-detail page or
 * a SimplePageViewTypes page replaces the main page, and any other page is pushed on the detail
 * stack or the main navigation stack. Last, InitViewModel runs the view model's init with the id
 * or parameters. Popups take the same binding path but are shown through PopupNavigation.
 */
using Rendara.XamarinNavigationServiceBase;
using Rendara.XamarinViewModelsBase;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rendara.XamarinNavigationService
{
	public class NavigationService : INavigationService
	{
		protected Application CurrentApplication
		{
			get { return Application.Current; }
		}

		/// <summary>
		/// Keys are view model types and values are page types. Dictionary.Add throws on a
		/// duplicate key, so each view model maps to one page.
		/// </summary>
		protected readonly Dictionary<Type, Type> _mappings;

		public NavigationService()
		{
			_mappings = new Dictionary<Type, Type>();
		}

		/// <summary>
		/// Back navigation is off, so the start page shows no back button. StartPageViewModelType
		/// must be set and mapped beforehand.
		/// </summary>
		public async Task NavigateToStart() {
			await NavigateToAsync(ConfigValues.StartPageViewModelType, false, false);
		}

		/// <summary>
		/// The runtime type of the given instance selects the mapped page, and that instance itself
		/// becomes the binding context.
		/// </summary>
		public async Task NavigateToAsync(IViewModelBase viewModel,  bool backNavigation = true, bool pushPage = false)
		{
			await InternalNavigateToAsync(viewModel, null, null, null, null, backNavigation, pushPage);
		}

		public async Task NavigateToAsync(IViewModelBase viewModel, object parameter,  object parameter2 = null,  object mensaje = null, bool backNavigation = true, bool pushPage = false)
		{
			await InternalNavigateObjectToAsync(viewModel, parameter, null, parameter2, mensaje, backNavigation, pushPage);
		}

		public async Task NavigateToAsync<TViewModel>(bool backNavigation = true, bool pushPage = false) where TViewModel : IViewModelBase
		{
			await InternalNavigateToAsync(typeof(TViewModel), null,null, null, null, backNavigation, pushPage);
		}

		/// <summary>
		/// The parameter reaches both the view model's init and OnAppearing, which gets it on every
		/// appearance.
		/// </summary>
		public async Task NavigateToAsync<TViewModel>(object parameter, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false) where TViewModel : IViewModelBase
		{
			await InternalNavigateObjectToAsync(typeof(TViewModel), parameter, null, parameter2, mensaje, backNavigation, pushPage);
		}

		public async Task NavigateToAsync(Type viewModelType, bool backNavigation = true, bool pushPage = false)
		{
			await InternalNavigateToAsync(viewModelType,null, null, null, null, backNavigation, pushPage);
		}

		public async Task NavigateToAsync(Type viewModelType, object parameter, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false)
		{
			await InternalNavigateToAsync(viewModelType, parameter, null, parameter2, mensaje, backNavigation, pushPage);
		}

		/// <summary>
		/// The id takes precedence: a CRUD view model gets InitCrud with the id, and no parameter
		/// is passed to init.
		/// </summary>
		public async Task NavigateToItemAsync<TViewModel>(int id, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false) where TViewModel : IViewModelCrud
		{
			await InternalNavigateToAsync(typeof(TViewModel), null, id, parameter2, mensaje, backNavigation, pushPage);
		}

		/// <summary>
		/// Here the parameter still reaches OnAppearing, but InitCrud receives the id, parameter2
		/// and mensaje, not the parameter.
		/// </summary>
		public async Task NavigateToItemAsync<TViewModel>(int id, object parameter, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false) where TViewModel : IViewModelCrud
		{
			await InternalNavigateToAsync(typeof(TViewModel), parameter, id, parameter2, mensaje, backNavigation, pushPage);
		}

		public async Task NavigateToItemAsync(Type viewModelType, int id, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false)
		{
			await InternalNavigateToAsync(viewModelType,null, id, parameter2, mensaje, backNavigation, pushPage);
		}

		/// <summary>
		/// Disposes the view model of the page being popped: the top of the detail stack in a
		/// menu-and-detail layout, else the top of the main page's stack.
		/// </summary>
		public async Task NavigateBackAsync()
		{
			// Inspects the detail's stack when the main page is menu-and-detail, else the main
			// page's own stack. If Detail is null, the main page is used instead.
			var pila = ((CurrentApplication.MainPage as MasterDetailViewBase)?.Detail ?? CurrentApplication.MainPage)?.Navigation.NavigationStack;
			// Disposes only when more than one page is stacked, so a lone root page keeps its view
			// model.
			if (pila?.Count > 1 && pila[pila.Count - 1].BindingContext is IViewModelBase currentPageContext)
			{
				currentPageContext.Dispose();
			}

			if (CurrentApplication.MainPage is MasterDetailViewBase)
			{
				await (CurrentApplication.MainPage as MasterDetailViewBase).Detail.Navigation.PopAsync();
			}
			else if (CurrentApplication.MainPage != null)
			{
				await CurrentApplication.MainPage.Navigation.PopAsync();
			}
		}

		/// <summary>
		/// Removes the page just below the top of the detail stack. With the stack [A, B, C] it
		/// removes B, leaving [A, C]. It needs at least two stacked pages, does nothing unless the
		/// main page is menu-and-detail, and doesn't dispose the removed page's view model.
		/// </summary>
		public async Task RemoveLastFromBackStackAsync()
		{
			if (CurrentApplication.MainPage is MasterDetailViewBase mp)
			{
				(mp.Detail).Navigation.RemovePage((mp.Detail).Navigation.NavigationStack[(mp.Detail).Navigation.NavigationStack.Count - 2]);
			}

			// Completes synchronously; the await only gives the async method something to await.
			await Task.FromResult(true);
		}

		/// <summary>
		/// No id is given here, so a CRUD view model is initialized with the parameter.
		/// </summary>
		public async Task NavigateToPopupAsync<TViewModel>(bool animate, object parameter2 = null, object mensaje = null) where TViewModel : IViewModelBase
		{
			await this.InternalNavigateToPopupAsync<TViewModel>(null, null, animate, parameter2, mensaje);
		}

		public async Task NavigateToPopupAsync<TViewModel>(object parameter, bool animate, object parameter2 = null, object mensaje = null) where TViewModel : IViewModelBase
		{
			await this.InternalNavigateToPopupAsync<TViewModel>(null, parameter, animate, parameter2, mensaje);
		}

		/// <summary>
		/// With an id, a CRUD view model gets InitCrud with the id, while the parameter still
		/// reaches OnAppearing.
		/// </summary>
		public async Task NavigateToItemPopupAsync<TViewModel>(int id, bool animate, object parameter2, object mensaje = null) where TViewModel : IViewModelCrud
		{
			await this.InternalNavigateToPopupAsync<TViewModel>(id, null, animate, parameter2, mensaje);
		}

		public async Task NavigateToItemPopupAsync<TViewModel>(int id, object parameter, bool animate, object parameter2, object mensaje = null) where TViewModel : IViewModelCrud
		{
			await this.InternalNavigateToPopupAsync<TViewModel>(id, parameter, animate, parameter2, mensaje);
		}

		/// <summary>
		/// Picks the init by view model kind. A CRUD view model gets InitCrud with the id when one
		/// is given, else with the parameter. Other view models get the fullest InitAsync overload
		/// the arguments allow. A binding context that implements neither gets no init.
		/// </summary>
		private async Task InitViewModel(Page page, int? id, object parameter, object parameter2 = null, object mensaje = null)
		{
			if (page.BindingContext is IViewModelCrud crudVM)
			{
				if (id != null)
				{
					await crudVM.InitCrud(id, parameter2, mensaje);
				}
				else
				{
					await crudVM.InitCrud(parameter, parameter2, mensaje);
				}
			}
			else if (page.BindingContext is IViewModelBase baseVM)
			{
				// A string mensaje takes the three-argument form even when parameter2 is null. A
				// non-string mensaje is dropped: with mensaje = 5 and parameter2 = null, only
				// InitAsync(parameter) runs.
				if(mensaje != null && mensaje is string)
				{
					await baseVM.InitAsync(parameter, parameter2, mensaje.ToString());
				}else if(parameter2 != null)
				{
					await baseVM.InitAsync(parameter, parameter2);
				}
				else
				{
					await baseVM.InitAsync(parameter);
				}
			}
		}

		/// <summary>
		/// The popup is pushed before its view model is initialized, so it can show while init
		/// still runs. A mapped page that isn't a PopupPage throws, after its page and view model
		/// were already created.
		/// </summary>
		private async Task InternalNavigateToPopupAsync<TViewModel>(int? id, object parameter, bool animate, object parameter2 = null, object mensaje = null) where TViewModel : IViewModelBase
		{
			Page page = CreateAndBindPage(typeof(TViewModel), parameter, null);
			if (page is PopupPage popupPage)
			{
				await PopupNavigation.Instance.PushAsync(popupPage, animate);
				await InitViewModel(page, id, parameter, parameter2, mensaje);
			}
			else
			{
				throw new ArgumentException(string.Format("The type ${0} its not a PopupPage type", typeof(TViewModel)));
			}
		}

		/// <summary>
		/// The supplied instance is bound rather than a new one from Locator.
		/// </summary>
		private async Task InternalNavigateToAsync(IViewModelBase viewModel, object parameter, int? id, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false)
		{
			var page = CreateAndBindPage(viewModel.GetType(), parameter,viewModel);

			await InternalNavigateToAsync(page, id, parameter, parameter2, mensaje, backNavigation, pushPage);
		}

		private async Task InternalNavigateObjectToAsync(IViewModelBase viewModel, object parameter, int? id, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false)
		{
			var page = CreateAndBindPage(viewModel.GetType(), parameter,viewModel);

			await InternalNavigateToAsync(page, id, parameter, parameter2, mensaje, backNavigation, pushPage);
		}


		private async Task InternalNavigateObjectToAsync(Type viewModelType, object parameter, int? id, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false)
		{
			var page = CreateAndBindPage(viewModelType, parameter, null);

			await InternalNavigateToAsync(page, id, parameter, parameter2, mensaje, backNavigation, pushPage);
		}

		/// <summary>
		/// Passes no instance, so CreateAndBindPage resolves the view model from Locator.
		/// </summary>
		private async Task InternalNavigateToAsync(Type viewModelType, object parameter, int? id, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false)
		{
			var page = CreateAndBindPage(viewModelType, parameter, null);

			await InternalNavigateToAsync(page, id, parameter, parameter2, mensaje, backNavigation, pushPage);
		}

		/// <summary>
		/// Steps run in this order: place the page, adjust back navigation, then initialize the
		/// view model. Init therefore runs after the page is already shown.
		/// </summary>
		private async Task InternalNavigateToAsync(Page page, int? id, object parameter = null, object parameter2 = null, object mensaje = null, bool backNavigation = true, bool pushPage = false)
		{
			if (page is MasterDetailViewBase)
			{
				// Replacing the main page discards every current navigation stack.
				CurrentApplication.MainPage = page;
			}
			else if(ConfigValues.SimplePageViewTypes.Contains(page.GetType()))
			{
				// SimplePageViewTypes is matched on the exact page type, so subclasses don't
				// match. It must be non-null whenever a page that isn't menu-and-detail is
				// navigated to.
				CurrentApplication.MainPage = new CustomNavigationView(page);
			}
			else
			{
				if (CurrentApplication.MainPage is MasterDetailViewBase mainPage)
				{
					var detailPage = mainPage.Detail as CustomNavigationView;

					if (detailPage != null)
					{
						var currentDPage = detailPage.CurrentPage;
						// Skips the push when the current detail page has the same type, unless
						// pushPage forces it. The new page is then never shown, yet its view model
						// is still initialized below.
						if (pushPage || currentDPage.GetType() != page.GetType())
							await detailPage.PushAsync(page);
					}
					else
					{
						// A detail that is null or isn't a CustomNavigationView is replaced by a
						// new one rooted at the page.
						detailPage = new CustomNavigationView(page);
						mainPage.Detail = detailPage;
					}

					// Closes the menu after every navigation in the menu-and-detail layout.
					mainPage.IsPresented = false;
				}
				else
				{
					if (CurrentApplication.MainPage is CustomNavigationView navigationPage)
					{
						await navigationPage.PushAsync(page);
					}
					else
					{
						// With no navigation page as the main page, the page becomes the root of a
						// new one.
						CurrentApplication.MainPage = new CustomNavigationView(page);
					}
				}
			}

			// Without back navigation only the back button is hidden; the stack itself is left as
			// it is.
			if (!backNavigation)
			{
				// Hide back button
				NavigationPage.SetHasBackButton(page, false);
			}
			else
			{
				// In the menu-and-detail layout, a page type already lower on the detail stack
				// collapses the stack back to it. With [A, B, C, B'] after pushing B', the match
				// is B at i = 1. B's view model is disposed, then j = 2 removes C and disposes its
				// view model, and j = 1 removes B, leaving [A, B'].
				if (CurrentApplication.MainPage is MasterDetailViewBase mainPage)
				{
					// Count - 1 leaves out the top entry.
					for (int i = 0; i < mainPage.Detail.Navigation.NavigationStack.Count - 1; i++)
					{
						var currentPage = mainPage.Detail.Navigation.NavigationStack[i];
						if (currentPage.GetType() == page.GetType())
						{
							if (currentPage.BindingContext is IViewModelBase currentPageViewModel)
								currentPageViewModel.Dispose();

							// Walks downward, so removing index j leaves the indices below it
							// unchanged.
							for (int j = mainPage.Detail.Navigation.NavigationStack.Count - 2; j >= i; j--)
							{
								// The matched page's view model is disposed above; each page between goes with its own.
								if (j > i && mainPage.Detail.Navigation.NavigationStack[j].BindingContext is IViewModelBase paginaViewModelBase)
									paginaViewModelBase.Dispose();
								//Remove All paginas ad detailPage
								mainPage.Detail.Navigation.RemovePage(mainPage.Detail.Navigation.NavigationStack[j]);
							}
							// Stops at the lowest match; a higher page of the same type was
							// already removed in this pass.
							break;
						}
					}
				}
			}


			await InitViewModel(page, id, parameter, parameter2, mensaje);


		}

		protected Type GetPageTypeForViewModel(Type viewModelType)
		{
			if (!_mappings.ContainsKey(viewModelType))
			{
				// Every navigation target must be registered through AddPageViewModelMapping
				// before use.
				throw new KeyNotFoundException(string.Format("No map for ${0} was found on navigation mappings", viewModelType));
			}

			return _mappings[viewModelType];
		}



		protected Page CreateAndBindPage(Type viewModelType, CustomParam parameter, IViewModelBase viewModel)
		{
			// The CustomParam travels as a plain object; the general overload captures it for
			// OnAppearing.
			return CreateAndBindPage(viewModelType, parameter as object, viewModel);
		}

		protected Page CreateAndBindPage(Type viewModelType, object parameter, IViewModelBase viewModel)
		{
			Type pageType = GetPageTypeForViewModel(viewModelType);

			if (pageType == null)
			{
				// Reached only when a mapping was registered with a null page type.
				throw new Exception(string.Format("Mapping type for {0} is not a page", viewModelType));
			}

			// The page type needs a public parameterless constructor and must derive from Page,
			// otherwise as Page gives null.
			Page page = Activator.CreateInstance(pageType) as Page;

			// A supplied instance wins; otherwise Locator resolves one by the view model type.
			page.BindingContext = viewModel != null ? viewModel : Locator.Instance.Resolve(viewModelType) as IViewModelBase;

			// The same parameter object goes to OnAppearing each time the page appears, for
			// example again when a page pushed over it is popped. The binding context is read when
			// the event fires, so a later change of BindingContext is followed.
			page.Appearing += (sender, e) =>
			{
				(((Page)sender).BindingContext as IViewModelBase).OnAppearing(parameter);
			};

			page.Disappearing += (sender, e) =>
			{
				((IViewModelBase)((Page)sender).BindingContext).OnDisappearing();
			};

			return page;
		}

		/// <summary>
		/// Add throws ArgumentException for a view model type that is already mapped, so each type
		/// can be registered once.
		/// </summary>
		public void AddPageViewModelMapping(Type viewModel, Type view)
		{
			_mappings.Add(viewModel, view);
		}
	}
}
