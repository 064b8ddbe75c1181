/*
 * Declares User6 as a serializable UserTable paired with UserItem6; adding, editing, deleting and
 * viewing each carry a User6-prefixed permission name.
 */
using System;
using Csla.WORMapper;
using Wilson.ORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [Permission(PermissionType.Add, "User6:Add"),
    Permission(PermissionType.Edit, "User6:Edit"),
    Permission(PermissionType.Delete, "User6:Delete"),
    Permission(PermissionType.View, "User6:View"),
    ]
    public class User6 : UserTable<User6, UserItem6>
    {
     }
}
