 /*
  * Defines the serializable request detail status list as a SystemValueList that adds only one
  * thing, an SVType override returning the fixed code 40; all other behaviour comes from the
  * generic base.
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
     /// Editable Root List class for RequestDetailStatus
     /// </summary>
     [Serializable]
     public class RequestDetailStatusList :
         SystemValueList<RequestDetailStatusList>
     

     {
         #region Protected Properties
         protected override int SVType
         {
             get { return 40; }
         }
         #endregion Protected Properties
     }
 }
