/*
 * Wraps an ACCESSCODE business object as a view model, exposing its code and description as
 * properties that read and write straight through to the wrapped object.
 */
using System.Web;
using ValviVik.CribMaster.Data;
using Csla.WORMapper;
using PrireZa.Web.Base;
using System.ComponentModel.DataAnnotations;

namespace CMWeb.Models
{
    public class AccessCodeModel : ViewModelBase<ACCESSCODE>, IViewModel
    {
        static string pk;
        /// <summary>
        /// Creates a new ACCESSCODE when the static pk is null or empty, otherwise loads the one it
        /// names; pk is shared by every instance.
        /// </summary>
        public AccessCodeModel()
        {
            if (string.IsNullOrEmpty(pk))
                ModelObject = ACCESSCODE.Create();
            else ModelObject = ACCESSCODE.Get(pk);
        }

        /// <summary>
        /// Always loads by Id, never falling back to Create.
        /// </summary>
        public AccessCodeModel(string Id)
        {
            ModelObject = ACCESSCODE.Get(Id);
        }
         public string AccessCode
        {
            get
            {
                return ModelObject.AccessCode;
            }

            set
            {
                ModelObject.AccessCode = value;
            }
        }
        public string AccessCodeDescription
        {
            get
            {
                return ModelObject.AccessCodeDescription;
            }

            set
            {
                ModelObject.AccessCodeDescription = value;
            }
        }
    }
}
