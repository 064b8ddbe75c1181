/*
 * Declares UserItem2 as a serializable UserItem that adds no members of its own.
 */
using System;
using Csla.WORMapper;
using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    public class UserItem2 : UserItem<UserItem2>
    {
     }
}
