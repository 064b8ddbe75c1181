 /*
  * Defines the serializable request status list as a SystemValueList that adds only one thing, an
  * SVType override returning the fixed code 39; all other behaviour comes from the generic base.
  */
 using System;
 using System.Collections.Generic;
 using Csla;
 using Csla.WORMapper;
 using Csla.WORMapper.Util;
 using ValviVik.CribMaster.Util;

 namespace ValviVik.CribMaster.Data.NameValueLists
 {
     /// <summary>
     /// Editable Root List class for RequestStatus
     /// </summary>
     [Serializable]
     public class RequestStatusList :
         SystemValueList<RequestStatusList>
     

     {
         #region Protected Properties
         protected override int SVType
         {
             get { return 39;  }
         }
         #endregion Protected Properties
     }
 }
