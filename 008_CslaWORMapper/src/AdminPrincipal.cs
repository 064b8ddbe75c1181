using System;
using System.Security.Principal;
using System.Runtime.Serialization;
using System.Reflection;

namespace Csla.WORMapper
{
  /// <summary>
  /// Custom principal object for administrative access.
  /// </summary>
  /// <remarks> 
  /// This is a simplistic principal object that
  /// uses the AdminIdentity as its identity.
  /// </remarks>
  [Serializable]
  public class AdminPrincipal : Csla.Security.BusinessPrincipalBase, ISerializable
  {

    #region Login/out methods

    /// <summary>
    /// Logs in the current user based on .NET security.
    /// </summary>
    public static bool LoginCurrentWindowsUser()
    {
        WindowsIdentity wi = WindowsIdentity.GetCurrent();
        if (wi != null)
        {
          // The Windows account name is passed as the user name, with a null password.
          var identity = AdminIdentity.GetIdentity(wi.Name, null);
          var principal = new AdminPrincipal(identity);
          // This replaces ApplicationContext.User, so later checks in this context see the new
          // principal.
          ApplicationContext.User = principal;
          return true;
        }
        return false;
    }

    /// <summary>
    /// Authenticate a given user.
    /// </summary>
    /// <param name="userName">User name.</param>
    /// <param name="password">Password.</param>
    /// <returns>True if the user is authenticated.</returns>
    public static bool Login(string userName, string password)
    {
        
      var identity = AdminIdentity.GetIdentity(userName,password);
      var principal = new AdminPrincipal(identity);
      ApplicationContext.User = principal;
      return true;
    }

    /// <summary>
    /// Log out the current user.
    /// </summary>
    public static void Logout()
    {
      // Logout installs a principal whose identity reports IsAuthenticated false; it does not set
      // User to null.
      var identity = AdminIdentity.UnauthenticatedIdentity();
      var principal = new AdminPrincipal(identity);
      ApplicationContext.User = principal;
    }
    #endregion

    #region Constructors

    /// <summary>Creates a new instance.</summary>
    /// <param name="ident">The identity.</param>
    public AdminPrincipal(IIdentity ident)
      : base(ident)
    {
    }
    #endregion

    #region Role Checking

    public override bool IsInRole(string role)
    {
        // The public constructor accepts any IIdentity, so this cast throws InvalidCastException
        // for a principal built with another identity type.
        var id = (AdminIdentity) Identity;
        return id.IsInRole(role);
    }

    #endregion

    #region  Serialization Support

    /// <summary>
    /// This method implements .NET serialization support. It
    /// is used by the .NET serialization support to serialize
    /// the principal's state, as a <see cref="GenericPrincipal" />
    /// when crossing application domains.
    /// </summary>
    /// <param name="info">Serialization info.</param>
    /// <param name="context">Serialization context.</param>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (context.State == StreamingContextStates.CrossAppDomain)
      {
        // Across app domains the receiver gets a GenericPrincipal with an empty role list, so
        // IsInRole there returns false for every role.
        var principal = new GenericPrincipal(Identity, new string[] { });
        info.SetType(principal.GetType());
        MemberInfo[] serializableMembers = FormatterServices.GetSerializableMembers(principal.GetType());
        object[] objectFields = FormatterServices.GetObjectData(principal, serializableMembers);
        for (int i = 0; i < serializableMembers.Length; i++)
          info.AddValue(serializableMembers[i].Name, objectFields[i]);
      }
      else
      {
        // Key "Identity" must match the one read by the deserializing constructor.
        info.AddValue("Identity", Identity);
      }
    }

    /// <summary>
    /// This is a special constructor used by the
    /// .NET serialization to recreate the principal.
    /// </summary>
    /// <param name="info">Serialization info.</param>
    /// <param name="context">Serialization context.</param>
    protected AdminPrincipal(SerializationInfo info, StreamingContext context)
      : base((IIdentity)info.GetValue("Identity", typeof(IIdentity)))
    {
    }
    #endregion
  }
}
