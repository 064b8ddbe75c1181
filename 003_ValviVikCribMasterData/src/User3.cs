/*
 * Declares User3 as a serializable UserTable paired with UserItem3; adding, editing, deleting and
 * viewing each carry a User3-prefixed permission name.
 */
using System;
using Csla.WORMapper;
using Wilson.ORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [Permission(PermissionType.Add, "User3:Add"),
    Permission(PermissionType.Edit, "User3:Edit"),
    Permission(PermissionType.Delete, "User3:Delete"),
    Permission(PermissionType.View, "User3:View"),
    ]
    public class User3 : UserTable<User3, UserItem3>
    {
     }
}
