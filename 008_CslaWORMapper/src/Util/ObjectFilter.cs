using System;
using Wilson.ORMapper;
using Csla.Core.FieldManager;
using Csla.Core;
using Csla;
using Csla.Data;
using Csla.Validation;

namespace Csla.WORMapper.Util
{
    /// <summary>
    /// EventArgs class for FilterEvents
    /// </summary>
    public class FilterEventArgs : EventArgs
    {
        private object _source;
        private ReferentialIntegrityRule _rule;
        private SQLFilterBuilder _sourceFilter;
        private SQLFilterBuilder _additionalFilter;
        private object _tag;

        /// <summary>
        /// AdditionalFilter starts null, and a handler that leaves it null leaves the criteria
        /// unchanged.
        /// </summary>
        protected internal FilterEventArgs(object source, ReferentialIntegrityRule rule, SQLFilterBuilder filter)
        {
            this.Source = source;
            this.Rule = rule;
            this.SourceFilter = filter;
            this.AdditionalFilter = null;
        }

        /// <summary>
        /// Object triggering the FilterEvent
        /// </summary>
        public object Source
        {
            get { return _source; }
            protected internal set { _source = value; }
        }

        /// <summary>
        /// ReferentialIntegity rule of the triggering object
        /// </summary>
        public ReferentialIntegrityRule Rule
        {
            get { return _rule; }
            protected internal set { _rule = value; }
        }

        /// <summary>
        /// Current filter as provided by the source of the event
        /// </summary>
        public SQLFilterBuilder SourceFilter
        {
            get { return _sourceFilter; }
            protected internal set { _sourceFilter = value; }
        }

        /// <summary>
        /// If additional filter values are handled by child objetcs
        /// they can add the additional filter criteria by assigning a
        /// value to the AdditionalFilter property
        /// </summary>
        public SQLFilterBuilder AdditionalFilter
        {
            get { return _additionalFilter; }
            set { _additionalFilter = value; }
        }

        /// <summary>
        /// Can be used as an index
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

    }

    /// <summary>
    /// Provides a mechanism for child objects to manipulate their
    /// ChildList filtering so childs can be loaded limited to
    /// certain filter criteria.
    /// </summary>
    public class FilterProvider
    {
        /// <summary>
        /// One provider for the whole process, created on the first registration and null until
        /// then.
        /// </summary>
        private static FilterProvider _childListFilterProvider;

        internal event FilterEventHandler OnFilterEvent;

        internal void RaiseOnFilterEvent(object sender, object source, ReferentialIntegrityRule rule, ObjectQueryCriteria criteria)
        {
            // With no handlers, no filter is built and the criteria is left as is.
            if (OnFilterEvent != null)
            {
                SQLFilterBuilder filter = new SQLFilterBuilder(criteria);
                FilterEventArgs arg = new FilterEventArgs(source, rule, filter);
                // All handlers share one args object, so a later handler that sets
                // AdditionalFilter replaces an earlier one's value.
                OnFilterEvent(sender, arg);
                if (arg.AdditionalFilter != null)
                {
                    // Each side is wrapped in parentheses so an OR inside either keeps its
                    // grouping, giving (a OR b) AND (c).
                    SQLFilterBuilder builder = new SQLFilterBuilder();
                    builder.Append('(');
                    builder.Append(filter);
                    builder.Append(") AND (");
                    builder.Append(arg.AdditionalFilter);
                    builder.Append(')');
                    // Hands the combined filter to the caller's criteria object.
                    criteria.Assign(builder);
                }
            }
        }

        public static FilterProvider ChildListFilterProvider
        {
            get
            {
                return _childListFilterProvider;
            }
        }

        /// <summary>
        /// Handlers only accumulate. Registering the same handler twice makes it run twice, and
        /// this class offers no way to remove one.
        /// </summary>
        public static void RegisterChildFilterEventHandler(FilterEventHandler handler)
        {
            if (_childListFilterProvider == null)
                _childListFilterProvider = new FilterProvider();

            _childListFilterProvider.OnFilterEvent += handler;
        }
    }
}
