/*
 * Declares User1 as a serializable UserTable paired with UserItem1; adding, editing, deleting and
 * viewing each carry a User1-prefixed permission name.
 */
using System;
using Csla.WORMapper;
using Wilson.ORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [Permission(PermissionType.Add, "User1:Add"),
    Permission(PermissionType.Edit, "User1:Edit"),
    Permission(PermissionType.Delete, "User1:Delete"),
    Permission(PermissionType.View, "User1:View"),
    ]
    public class User1 : UserTable<User1, UserItem1>
    {
     }
}
