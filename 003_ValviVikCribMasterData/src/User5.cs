/*
 * Declares User5 as a serializable UserTable paired with UserItem5; adding, editing, deleting and
 * viewing each carry a User5-prefixed permission name.
 */
using System;
using Csla.WORMapper;
using Wilson.ORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [Permission(PermissionType.Add, "User5:Add"),
    Permission(PermissionType.Edit, "User5:Edit"),
    Permission(PermissionType.Delete, "User5:Delete"),
    Permission(PermissionType.View, "User5:View"),
    ]
    public class User5 : UserTable<User5, UserItem5>
    {
     }
}
