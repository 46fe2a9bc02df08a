using System;

namespace Mellelix.DataObjects
{
    /// <summary>Base of every data object: the store keeps and hands out copies.</summary>
    [Serializable]
    public abstract class DOBase
    {
        public DOBase Clone()
        {
            return (DOBase)MemberwiseClone();
        }
    }

    /// <summary>Marks a data object's key where it is not named after the class (DOProduct: ProductID).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class KeyAttribute : Attribute
    {
    }
}
