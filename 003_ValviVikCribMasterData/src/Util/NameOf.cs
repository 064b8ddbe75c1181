using System;
using System.Linq.Expressions;

namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// Gives the name of a property from a lambda, so a rename keeps change notifications and
    /// rules in step: NameOf.Property&lt;Gauge&gt;(x =&gt; x.SerialId) is "SerialId".
    /// </summary>
    public static class NameOf
    {
        public static string Property<T>(Expression<Func<T, object>> property)
        {
            Expression body = property.Body;
            // Value-type properties arrive boxed (a Convert around the member access).
            if (body is UnaryExpression unary)
                body = unary.Operand;
            return ((MemberExpression)body).Member.Name;
        }
    }
}
