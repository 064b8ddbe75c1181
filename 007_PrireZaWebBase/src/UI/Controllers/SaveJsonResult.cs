using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Csla.Validation;
using Csla.WORMapper.Util;

namespace PrireZa.Web.Base.UI.Controllers
{
    /// <summary>
    /// What a Save action answers the page with: whether the object is valid, its key, its broken
    /// rules (Severity, RuleName, Description, Property) and what the action adds.
    /// </summary>
    public class SaveJsonResult
    {
        public SaveJsonResult(object model)
        {
            Csla.Core.BusinessBase bo = model as Csla.Core.BusinessBase;
            if (bo != null)
            {
                Success = bo.IsValid;
                BrokenRules = bo.BrokenRulesCollection
                    .Select(r => new { r.Severity, r.RuleName, r.Description, r.Property })
                    .ToList();
            }

            IPrimaryKey key = model as IPrimaryKey;
            if (key != null && key.GetPrimaryKeyValue() != null)
                ResultObjectId = key.GetPrimaryKeyValue().ToString();
        }

        public bool Success { get; private set; }
        public string ResultObjectId { get; private set; }
        public IEnumerable BrokenRules { get; private set; }

        public string GridKey { get; set; }
        public KeyValuePair<string, string>[] UpdateFields { get; set; }
        public bool IsNew { get; set; }
        public bool IsActiveRecordDirty { get; set; }
    }
}
