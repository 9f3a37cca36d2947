/*
 * Abstract page base that asks the subclass for a fresh list item template each time it appears,
 * starts its animation and focuses the search bar, then stops the animation when the page
 * disappears.
 */
using Rendara.StandardEntities;
using Rendara.Utils;
using Rendara.XamarinViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BravoVia.Views.Base
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public abstract partial class ViewList : ViewBase
    {
        private DataTemplate _itemTemplate;

        protected abstract DataTemplate GetItemTemplate();

        public DataTemplate ItemTemplate
        {
            get => _itemTemplate;

            set
            {
                _itemTemplate = value;
                // Raising the change notification lets bindings to ItemTemplate pick up the newly
                // assigned template.
                OnPropertyChanged("ItemTemplate");
            }
        }

        public ViewList()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the XAML-built Content is passed on.
            CreateBaseControls(Content);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Fetched on every appearance rather than once in the constructor.
            ItemTemplate = GetItemTemplate();
            animation.StartAnimation();
            sbSearcher.Focus();
        }

        protected override void OnDisappearing()
        {
            animation.StopAnimation();
            base.OnDisappearing();
        }
    }
}
