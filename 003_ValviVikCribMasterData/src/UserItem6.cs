/*
 * Declares UserItem6 as a serializable UserItem that adds no members of its own.
 */
using System;
using Csla.WORMapper;
using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    public class UserItem6 : UserItem<UserItem6>
    {
     }
}
