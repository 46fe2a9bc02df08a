namespace Mellelix.ViewModels
{
    /// <summary>A number field that offers the next number of its kind.</summary>
    public class AutoGenerateNumberViewModel : InfViewModelBase
    {
        public string NextAutoNumber { get; set; }
    }
}
