/*
 * Base for read-only CSLA objects filled from one mapped object. DataPortal_Fetch gets the
 * ObjectSpace for the subclass's DatabaseKey; Fetch turns the criteria into a key with
 * GetUniqueIdentifier, loads that T, copies its values onto this instance with DataMapper and then
 * calls Init. Subclasses must override GetUniqueIdentifier, since the default throws
 * NotSupportedException.
 */
using System;
using Csla;
using Csla.Data;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;

namespace Csla.WORMapper
{
    [Serializable()]
    public abstract class WORMapperReadOnlyBase<T>
        : ReadOnlyBase<T>
        where T : WORMapperReadOnlyBase<T>
    {
        protected override void DataPortal_Fetch(object criteria)
        {
            ObjectSpace objectSpace = Cfg.GetObjectSpace(this.DatabaseKey);
            this.Fetch(criteria, objectSpace);
        }

        protected abstract string DatabaseKey
        {
            get;
        }

        protected virtual object GetUniqueIdentifier(object criteria)
        {
            throw new NotSupportedException();
        }

        protected virtual void Fetch(object businessCriteria, ObjectSpace session)
        {
            object key = GetUniqueIdentifier(businessCriteria);

            T obj = session.GetObject<T>(key);

            DataMapper.Map(obj, this);
            this.Init();
        }

        protected internal virtual void Init()
        {
        }
    }
}
