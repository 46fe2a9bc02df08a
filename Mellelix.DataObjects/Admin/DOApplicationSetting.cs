namespace Mellelix.DataObjects.Admin
{
    /// <summary>The database's one row of application settings; each area declares its own fields.</summary>
    public partial class DOApplicationSetting : DOBase
    {
        public int ApplicationSettingID { get; set; }
    }
}
