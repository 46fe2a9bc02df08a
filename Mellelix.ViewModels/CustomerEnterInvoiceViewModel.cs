namespace Mellelix.ViewModels
{
    /// <summary>Enters and posts a customer invoice.</summary>
    public partial class CustomerEnterInvoiceViewModel : InfEditableValidatingViewModelBase
    {
    }
}
