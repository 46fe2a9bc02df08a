namespace Mellelix.ViewModels
{
    /// <summary>Adds or edits a periodic charge.</summary>
    public partial class AddEditPeriodicChargeViewModel : InfEditableValidatingViewModelBase
    {
    }
}
