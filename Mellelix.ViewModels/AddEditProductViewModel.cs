/*
 * Drives the product add-and-edit screen. Setting CurrentProduct copies its text fields into
 * wrappers and builds one entry per pricing level that holds the product's promotions. It then
 * rebuilds the kitset tab through the OnCurrentProductChanged hook. AddPromoCodeCommand opens a
 * dialog for the selected level and keeps the promotion only when the dialog closes with true.
 * SaveProduct copies the wrappers back and gathers every level's promotions onto the product. It
 * then saves the product and calls OnProductSaved so the kitset components are stored too.
 * CurrentProduct must be set before either command runs, since both read it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cinch;
using Mellelix.CommonUtilities.Exceptions;
using Mellelix.DataObjects.Products;

namespace Mellelix.ViewModels
{
    /// <summary>Adds or edits a product: its fields, and promotions on its pricing levels.</summary>
    public partial class AddEditProductViewModel : InfEditableValidatingViewModelBase
    {
        /// <summary>
        /// Backing field; the kitset half of this class reads it directly rather than through the
        /// property.
        /// </summary>
        private DOProduct currentProduct;

        public AddEditProductViewModel()
        {
            SaveCommand = new SimpleCommand(x => SaveProduct());
            // Can run only while a pricing level is selected, because the new promotion takes that
            // level's ID.
            AddPromoCodeCommand = new SimpleCommand(x => AddPromoCode(), x => SelectedPricingLevel != null);
        }

        /// <summary>
        /// In AddNew mode a save sets IsDeleted to false; in other modes the flag is left as
        /// loaded.
        /// </summary>
        public ViewMode CurrentViewMode { get; set; }

        /// <summary>
        /// The wrappers hold the edited text apart from the product, so the product's own fields
        /// stay unchanged until SaveProduct copies the text back.
        /// </summary>
        public DataWrapper<string> ProductCode { get; } = new DataWrapper<string>();
        public DataWrapper<string> Description { get; } = new DataWrapper<string>();
        public DataWrapper<string> InternalNotes { get; } = new DataWrapper<string>();
        public DataWrapper<string> PublicNotes { get; } = new DataWrapper<string>();
        public DataWrapper<string> PromptNotes { get; } = new DataWrapper<string>();

        public List<ProductPricingLevelViewModel> PricingLevels { get; private set; }

        public ProductPricingLevelViewModel SelectedPricingLevel { get; set; }

        public AddEditPromoCodeViewModel AddEditPromoCodeVM { get; private set; }

        public ICommand SaveCommand { get; }

        public ICommand AddPromoCodeCommand { get; }

        public bool IsValid
        {
            // Needs a code and a description that are not blank; for example, a code of only
            // spaces fails.
            get { return !String.IsNullOrWhiteSpace(ProductCode.DataValue) && !String.IsNullOrWhiteSpace(Description.DataValue); }
        }

        /// <summary>The product being edited; setting it loads the fields and the pricing levels with its promotions.</summary>
        public DOProduct CurrentProduct
        {
            get { return currentProduct; }
            set
            {
                currentProduct = value;
                // The value must not be null, because its fields are read straight away.
                ProductCode.DataValue = value.ProductCode;
                Description.DataValue = value.Description;
                InternalNotes.DataValue = value.InternalNotes;
                PublicNotes.DataValue = value.PublicNotes;
                PromptNotes.DataValue = value.PromptNotes;
                // Makes one service call for the levels, plus one per level for its promotions;
                // for example, three levels make four calls.
                PricingLevels = CurrentClientHelper.ClientProducts.GetProductPricingLevels().Select(x => new ProductPricingLevelViewModel(x,
                    CurrentClientHelper.ClientProducts.GetProductPricingPromosByEntityID(x.PricingLevelID, value.ProductID, ProductPricingLevelType.PricingLevel, false, false))).ToList();
                // Cleared because the old selection belongs to the old list, so the add-promotion
                // condition fails until a level is picked again.
                SelectedPricingLevel = null;
                // Runs last, so the kitset tab is built for the product just set.
                OnCurrentProductChanged();
            }
        }

        partial void OnCurrentProductChanged();

        /// <summary>After the product is saved: store what the screen's other tabs hold.</summary>
        partial void OnProductSaved();

        private void AddPromoCode()
        {
            // The new promotion starts and ends today, is on the selected level, and points back
            // at the product by ID.
            AddEditPromoCodeVM = new AddEditPromoCodeViewModel(new DOProductPricingPromo
            {
                ProductID = currentProduct.ProductID,
                EntityID = SelectedPricingLevel.PricingLevelID,
                PricingLevelType = ProductPricingLevelType.PricingLevel,
                DateFrom = DateTime.Today,
                DateTo = DateTime.Today
            });
            // A false or null result drops the promotion; a kept one is only added to the level's
            // list and is not stored until SaveProduct.
            if (_uiVisualizerService.ShowDialog("AddEditPromoCodeView", AddEditPromoCodeVM) == true)
                SelectedPricingLevel.Promos.Add(AddEditPromoCodeVM.CurrentPromo);
        }

        /// <summary>Writes the fields back and saves; a new product stops being a draft.</summary>
        private void SaveProduct()
        {
            currentProduct.ProductCode = ProductCode.DataValue;
            currentProduct.Description = Description.DataValue;
            currentProduct.InternalNotes = InternalNotes.DataValue;
            currentProduct.PublicNotes = PublicNotes.DataValue;
            currentProduct.PromptNotes = PromptNotes.DataValue;
            // Rebuilt from all levels on each save; for example, levels holding 2 and 1 promotions
            // give a list of 3.
            currentProduct.PricingPromos = PricingLevels.SelectMany(x => x.Promos).ToList();
            if (CurrentViewMode == ViewMode.AddNew)
                currentProduct.IsDeleted = false;
            try
            {
                CurrentClientHelper.ClientProducts.SaveProduct(currentProduct);
                // Runs only after SaveProduct returns, so a validation error skips storing the
                // components.
                OnProductSaved();
            }
            catch (ValidationException ex)
            {
                // The message is shown and the screen stays open; any exception other than a
                // validation error propagates.
                _messageBoxService.ShowError(ex.Message);
            }
        }
    }

    /// <summary>A pricing level as the product screen shows it: the level and the product's promotions on it.</summary>
    public class ProductPricingLevelViewModel
    {
        public ProductPricingLevelViewModel(DOProductPricingLevel pricingLevel, IEnumerable<DOProductPricingPromo> promos)
        {
            PricingLevel = pricingLevel;
            // Copies the promotions into an observable list so a bound grid sees the additions
            // AddPromoCode makes.
            Promos = new ObservableCollection<DOProductPricingPromo>(promos);
        }

        public DOProductPricingLevel PricingLevel { get; }

        public int PricingLevelID
        {
            get { return PricingLevel.PricingLevelID; }
        }

        public ObservableCollection<DOProductPricingPromo> Promos { get; }

        /// <summary>
        /// Computed on each read; this class raises no change notice when Promos grows.
        /// </summary>
        public bool HasPricingPromotions
        {
            get { return Promos.Count > 0; }
        }
    }

    /// <summary>The promotion dialog: the caller keeps the promotion when the dialog closes with true.</summary>
    public class AddEditPromoCodeViewModel : InfEditableValidatingViewModelBase
    {
        public AddEditPromoCodeViewModel(DOProductPricingPromo promo)
        {
            CurrentPromo = promo;
            // Saving only closes the dialog with true; the caller decides whether to keep the
            // promotion, and nothing is stored here.
            SaveCommand = new SimpleCommand(x => RaiseCloseRequest(true));
        }

        public DOProductPricingPromo CurrentPromo { get; }

        public ICommand SaveCommand { get; }
    }
}
