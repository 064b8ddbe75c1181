using Wilson.ORMapper;

using PrireZa.ImportManager.Data;
using PrireZa.ImportManager.Data.Interfaces;
namespace PrireZa.ImportManager.Data.Util
{
    public partial class Utilities
    {
 
    }
}    
