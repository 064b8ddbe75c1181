/*
 * Three security roles with underlying values 0, 1 and 2; Guest is the default value of an
 * unassigned variable.
 */
using System.Security.Principal;
using System.Security.Permissions;

using Csla;
using Csla.Security;
using Csla.Validation;
using Csla.Data;

using WMP = Csla.WORMapper.Properties;
using WUT = Csla.WORMapper.Util;

namespace Csla.WORMapper
{
    public enum SystemSecurityRole
    {
        Guest,
        SystemUser,
        SuperUser
    }
}
