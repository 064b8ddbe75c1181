/*
 * Declares a WCF service contract whose single operation takes no arguments and returns a list of
 * strings.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace ValviVik.CribMaster.Util.Communication
{
  [ServiceContract(Namespace = "http://www.toolstore.example/StringPipe")]
  public interface IPipeService
  {
    [OperationContract]
   List<String> PipeOut();
  }
}
