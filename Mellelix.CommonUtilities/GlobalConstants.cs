using System;

namespace Mellelix.CommonUtilities
{
    public static class GlobalConstants
    {
        /// <summary>The earliest date the program stores: stands for "no date".</summary>
        public static readonly DateTime MinimumDate = new DateTime(1900, 1, 1);
    }
}
