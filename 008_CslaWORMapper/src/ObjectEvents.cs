/*
 * Generic event handler delegate whose arguments are ObjectEventArgs of type T.
 */
using System.Web;

using Csla.WORMapper.Util;

using WCV = Csla.WORMapper.Validation;
namespace Csla.WORMapper
{
    public delegate void ObjectEventHandler <T> (object sender, ObjectEventArgs <T> args);
}
