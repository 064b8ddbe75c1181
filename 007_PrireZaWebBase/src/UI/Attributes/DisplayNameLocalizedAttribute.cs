using System.ComponentModel;
using PrireZa.Web.Base.Resources;

namespace PrireZa.Web.Base.UI.Attributes
{
    /// <summary>
    /// Localizes Display name for the given Culture that is assigned
    /// </summary>
    public class DisplayNameLocalizedAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// The key is looked up once, when the attribute is built. A missing key gives a null
        /// display name.
        /// </summary>
        public DisplayNameLocalizedAttribute(string resourceKey)
            : base(PrireZa.Web.Base.Resources.WebKeywords.ResourceManager.GetString(resourceKey))
        {
        }
    }
}
