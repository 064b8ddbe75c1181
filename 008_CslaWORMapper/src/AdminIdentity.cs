using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Reflection;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace Csla.WORMapper
{
  /// <summary>
  /// Custom identity implementation for general authentication
  /// of users.
  /// </summary>
  [Serializable()]
  internal class AdminIdentity : ReadOnlyBase<AdminIdentity>, IIdentity, ISerializable
  {

    #region Identity criteria
    
    /// <summary>
    /// Criteria object used to load the identity object.
    /// </summary>
    [Serializable()]
    private class Criteria
    {
      private string userName;
      private string passWord;
      public string Username
      {
        get { return this.userName; }
      }

      public string Password
      {
        get { return this.passWord; }
        set { this.passWord = value; }
      }

      public Criteria(string userName, string passWord)
      {
        this.userName = userName;
        this.passWord = passWord;
      }
    }
    #endregion
    #region Constructors

    private List<string> _roles = new List<string>();
    /// <summary>
    /// Starts as true; only UnauthenticatedIdentity sets it to false.
    /// </summary>
    private bool _isAuthenticated = true;

    /// <summary>
    /// Create a new identity object from scratch.
    /// </summary>
    private AdminIdentity()
    {
      Debug.WriteLine(string.Format("Admin Identity constructed on Thread {0}",System.AppDomain.GetCurrentThreadId()));
    }

    internal static AdminIdentity UnauthenticatedIdentity()
    {
      var identity = new AdminIdentity();
      identity._isAuthenticated = false;
      return identity;
    }

    #endregion

    #region Identity/Authentication

    /// <summary>
    /// The type of authentication used.
    /// </summary>
    public string AuthenticationType
    {
      get { return "Csla"; }
    }

    /// <summary>
    /// True if the user is authenticated.
    /// </summary>
    public bool IsAuthenticated
    {
      get { return this._isAuthenticated; }
    }

    /// <summary>
    /// The current user's name.
    /// </summary>
    public string Name
    {
      // Fixed value; the user name passed to GetIdentity does not affect it.
      get { return "sa"; }
    }
    #endregion

    #region Role Membership

    /// <summary>
    /// Check if the user is in a given role.
    /// </summary>
    /// <param name="role">Role name as a string.</param>
    /// <returns>True if the user belongs to the role.</returns>
    internal bool IsInRole(string role)
    {
      return true;
    }
    #endregion
    #region  Cache Support

    /// <summary>
    /// Returns the value used to cache the
    /// business object graph to the ApplicationContext.
    /// </summary>
    protected override object GetIdValue()
    {
      // Every instance returns the same id value, so all instances share one cache entry.
      return "AdminIdentity";
    }

    #endregion

    #region  Serialization Support

    internal static AdminIdentity GetIdentity(string userName, string passWord)
    {
        var identity = new AdminIdentity();
        return identity;
    }

    /// <summary>
    /// This method implements .NET serialization support. It
    /// is used by the .NET serialization support to serialize
    /// the identity's state as a <see cref="GenericIdentity" />
    /// across application domains.
    /// </summary>
    /// <param name="info">Serialization info.</param>
    /// <param name="context">Serialization context.</param>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // Across app domains this identity is written as a GenericIdentity. SetType makes the
      // deserializer rebuild that type, carrying only Name and AuthenticationType, so
      // _isAuthenticated does not cross.
      if (context.State == StreamingContextStates.CrossAppDomain)
      {
        var principal = new System.Security.Principal.GenericIdentity(Name, this.AuthenticationType);
        info.SetType(principal.GetType());
        // GetSerializableMembers and GetObjectData return arrays in the same order, so index i
        // pairs each member name with its value.
        MemberInfo[] serializableMembers = FormatterServices.GetSerializableMembers(principal.GetType());
        object[] objectFields = FormatterServices.GetObjectData(principal, serializableMembers);
        for (int i = 0; i < serializableMembers.Length; i++)
          info.AddValue(serializableMembers[i].Name, objectFields[i]);
      }
      else
      {
        // Only _isAuthenticated is written. The deserializing constructor reads this exact key, so
        // both must change together. Roles are not written, so _roles comes back empty.
        info.AddValue("_isAuthenticated", this._isAuthenticated);
      }
    }

    /// <summary>
    /// This is a special constructor used by the
    /// .NET serialization to recreate the identity.
    /// </summary>
    /// <param name="info">Serialization info.</param>
    /// <param name="context">Serialization context.</param>
    protected AdminIdentity(SerializationInfo info, StreamingContext context)
    {
      // The key must match the one written in GetObjectData.
      this._isAuthenticated = info.GetBoolean("_isAuthenticated");
    }
    #endregion
  }
}
