/*
 * Declares User4 as a serializable UserTable paired with UserItem4; adding, editing, deleting and
 * viewing each carry a User4-prefixed permission name.
 */
using System;
using Csla.WORMapper;
using Wilson.ORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [Permission(PermissionType.Add, "User4:Add"),
    Permission(PermissionType.Edit, "User4:Edit"),
    Permission(PermissionType.Delete, "User4:Delete"),
    Permission(PermissionType.View, "User4:View"),
    ]
    public class User4 : UserTable<User4, UserItem4>
    {
     }
}
