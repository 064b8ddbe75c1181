/*
 * Declares User2 as a serializable UserTable paired with UserItem2; viewing, editing, deleting and
 * adding each carry a User2-prefixed permission name.
 */
using System;
using Csla.WORMapper;
using Wilson.ORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [Permission(PermissionType.View, "User2:View"),
     Permission(PermissionType.Edit, "User2:Edit"),
     Permission(PermissionType.Delete, "User2:Delete"),
     Permission(PermissionType.Add, "User2:Add")]
    
    public class User2 : UserTable<User2, UserItem2>
    {
     }
}
