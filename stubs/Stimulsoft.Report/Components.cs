// Part of the Stimulsoft Reports stand-in: the report components (Stimulsoft.Report.Components) and
// the text alignments of Stimulsoft.Base.Drawing. Sizes and alignments are kept, not laid out.
using System.Collections.Generic;
using System.Drawing;
using Stimulsoft.Base.Drawing;

namespace Stimulsoft.Base.Drawing
{
    public enum StiTextHorAlignment { Left, Center, Right, Width }

    public enum StiVertAlignment { Top, Center, Bottom }
}

namespace Stimulsoft.Report.Components
{
    /// <summary>Text with {expressions} in it, filled in when the report renders.</summary>
    public class StiExpression
    {
        public StiExpression() { }

        public StiExpression(string value) { Value = value; }

        public string Value { get; set; }

        public static implicit operator StiExpression(string value) { return new StiExpression(value); }

        public override string ToString() { return Value; }
    }

    /// <summary>The value whose change starts a new group, e.g. "{Items.Crib}".</summary>
    public class StiGroupConditionExpression : StiExpression
    {
        public StiGroupConditionExpression(string value) : base(value) { }
    }

    public abstract class StiComponent
    {
        public string Name { get; set; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public bool Enabled { get; set; } = true;
    }

    public class StiComponentsCollection : List<StiComponent> { }

    public abstract class StiContainer : StiComponent
    {
        public StiComponentsCollection Components { get; } = new StiComponentsCollection();
    }

    public class StiMargins
    {
        public double Left { get; set; }
        public double Right { get; set; }
        public double Top { get; set; }
        public double Bottom { get; set; }
    }

    public class StiPage : StiContainer
    {
        public StiMargins Margins { get; } = new StiMargins();
    }

    public abstract class StiBand : StiContainer { }

    public class StiHeaderBand : StiBand { }

    public class StiFooterBand : StiBand { }

    /// <summary>Printed once for each row of the data source it names.</summary>
    public class StiDataBand : StiBand
    {
        public string DataSourceName { get; set; }
    }

    /// <summary>Printed before the rows of the data band that follows it, where its condition's value changes.</summary>
    public class StiGroupHeaderBand : StiBand
    {
        public StiGroupConditionExpression Condition { get; set; }
    }

    /// <summary>Printed after the rows of the data band before it, where a group ends.</summary>
    public class StiGroupFooterBand : StiBand { }

    public class StiSimpleText : StiComponent
    {
        public StiExpression Text { get; set; } = new StiExpression();
    }

    public class StiText : StiSimpleText
    {
        public StiTextHorAlignment HorAlignment { get; set; }
        public StiVertAlignment VertAlignment { get; set; }
        public Font Font { get; set; }
    }
}
