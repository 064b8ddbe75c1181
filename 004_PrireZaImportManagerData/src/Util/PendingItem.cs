/*
 * Declares two small contracts, each exposing one get-only string: a primary description and a
 * user value prefix.
 */
using Wilson.ORMapper;

using PrireZa.ImportManager.Data;
using PrireZa.ImportManager.Data.Interfaces;
namespace PrireZa.ImportManager.Data.Util
{
    #region ObjectBase Functions
    public interface IPrimaryDescription {
        #region public interface properties
        string PrimaryDescription { get; }
        #endregion
    }
    #endregion

    #region ORM Functions
    public interface IUserValuePrefix {
        #region public interface properties
        /// <summary>
        /// Being get-only in the interface, an implementing class may still add its own setter.
        /// </summary>
        string UserValuePrefix { get; }
        #endregion
    }

    #endregion
}
