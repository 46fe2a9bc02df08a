namespace Mellelix.ViewModels
{
    /// <summary>A GL account and its bank details.</summary>
    public class FinAccountViewModel : InfEditableValidatingViewModelBase
    {
    }
}
