/*
 * Gives the helper its fixed-asset and upgrade objects, each built on first use and then reused.
 */
namespace Mellelix.BFClient
{
    public partial class ClientHelper
    {
        private ClientFixedAsset clientFixedAsset;
        private ClientUpgrade clientUpgrade;

        public ClientFixedAsset ClientFixedAsset => clientFixedAsset ?? (clientFixedAsset = new ClientFixedAsset(this));

        /// <summary>
        /// Built without the helper, unlike the other areas.
        /// </summary>
        public ClientUpgrade ClientUpgrade => clientUpgrade ?? (clientUpgrade = new ClientUpgrade());
    }
}
