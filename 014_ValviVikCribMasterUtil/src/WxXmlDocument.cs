/*
 * Extends XmlDocument with two sets of helpers. Readers fetch text from a child element, found by
 * XPath, or from a named attribute. They convert it to int, double, decimal, bool or DateTime and
 * catch conversion failures, returning 0, false, DateTime.MinValue, a caller default, or null for
 * nullable types. Writers build indented XML text by hand through Write, which targets MyWriter or
 * else MyStringWriter. XmlPush stacks each opened element name so that XmlPop closes them
 * innermost first, and the stack depth sets the indent. The writers never touch the document's own
 * node tree.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace ValviVik.CribMaster.Util
{
  public class WxXmlDocument : XmlDocument
  {
    /// <summary>
    /// Spaces per open element: the indent is this value times the number of open tags, so three
    /// open tags at the default give six spaces.
    /// </summary>
    private int _indentSpaces = 2;
    /// <summary>
    /// Appended after every element line by EndLine; the default is a carriage return followed by a
    /// line feed.
    /// </summary>
    private string _endLineString = "\r\n";
    /// <summary>
    /// Names opened by XmlPush and not yet closed; the last node is the innermost element, and
    /// Count drives indentation.
    /// </summary>
    private LinkedList<string> _xmlTags = new LinkedList<string>();
    /// <summary>
    /// When set, Write sends all output here and ignores MyStringWriter.
    /// </summary>
    private System.IO.StreamWriter _myWriter = null;
    /// <summary>
    /// Used by Write only when MyWriter is null; one of the two must be set before any writing
    /// method runs, because a null target makes Write throw NullReferenceException.
    /// </summary>
    private System.IO.StringWriter _mystringWriter = null;
    public int IndentSpaces
    {
      get { return _indentSpaces; }
      set { _indentSpaces = value; }
    }
    public string EndLineString
    {
      get { return _endLineString; }
      set { _endLineString = value; }
    }
    public System.IO.StreamWriter MyWriter
    {
      get { return _myWriter; }
      set { _myWriter = value; }
    }
    public System.IO.StringWriter MyStringWriter 
    {
      get { return _mystringWriter; }
      set { _mystringWriter = value; }
    }

    public WxXmlDocument() : base()
    {
    }
    /// <summary>
    /// Converts a string into a integer.
    /// </summary>
    /// <param name="tmpString">The string that needs to be converted.</param>
    /// <returns>The converted integer value, or 0 (zero) if convert failed.</returns>
    public int GetIntFromString(string tmpString)
    {
      int retval = 0;
      if (!String.IsNullOrEmpty(tmpString))
      {
        // Convert.ToInt32 throws for text such as "12a" or "3000000000" (outside int range), and
        // each of those cases returns 0.
        try
        {
          // Convert value into int
          retval = Convert.ToInt32(tmpString);
        }
        catch{} // If convert failed, just return the 0 we created earlier
      }
      return retval;
    }
    public double? GetNullableDoubleFromNode(XmlNode parentNode, string childName)
    {
      double? retval = null;
      string tmpVal = GetStringFromNode(parentNode, childName);
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try { retval = Convert.ToDouble(tmpVal); }
        catch { }
      }
      return retval;
    }

    /// <summary>
    /// A missing attribute or null parent comes back from GetStringFromAttribute as an empty
    /// string, so the result is null rather than an exception.
    /// </summary>
    public double? GetNullableDoubleFromAttribute(XmlNode parentNode, string attributeName)
    {
      double? retval = null;
        string tmpVal = GetStringFromAttribute(parentNode, attributeName);
        if (!String.IsNullOrEmpty(tmpVal))
        {
          try
          {
            retval = Convert.ToDouble(tmpVal);
          }
          catch { }
        }
      return retval;
    }
    /// <summary>
    /// Follows the same path as the nullable version, but missing or unparsable text becomes 0.0,
    /// which cannot be told apart from a stored zero.
    /// </summary>
    public double GetDoubleFromNode(XmlNode parentNode, string childName)
    {
      double retval = 0.00;
      string tmpVal = GetStringFromNode(parentNode, childName);
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try { retval = Convert.ToDouble(tmpVal); }
        catch { }
      }
      return retval;
    }

    public double GetDoubleFromAttribute(XmlNode parentNode, string attributeName)
    {
      double retval = 0.00;
      string tmpVal = GetStringFromAttribute(parentNode, attributeName);
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try
        {
          retval = Convert.ToDouble(tmpVal);
        }
        catch { } // If convert failed, just return the 0 we created earlier
      }
      return retval;
    }

    /// <summary>
    /// Convert.ToDecimal holds decimal text such as "0.1" exactly, unlike the double readers;
    /// missing or bad text yields null.
    /// </summary>
    public decimal? GetNullableDecimalFromNode(XmlNode parentNode, string childName)
    {
      decimal? retval = null;
      string tmpVal = GetStringFromNode(parentNode, childName);
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try { retval = Convert.ToDecimal(tmpVal); }
        catch { }
      }
      return retval;
    }

    public decimal? GetNullableDecimalFromAttribute(XmlNode parentNode, string attributeName)
    {
      decimal? retval = null;
      string tmpVal = GetStringFromAttribute(parentNode, attributeName);
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try
        {
          retval = Convert.ToDecimal(tmpVal);
        }
        catch { }
      }
      return retval;
    }

    /// <summary>
    /// Missing or unparsable text yields 0.
    /// </summary>
    public decimal GetDecimalFromNode(XmlNode parentNode, string childName)
    {
      decimal retval = 0;
      string tmpVal = GetStringFromNode(parentNode, childName);
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try { retval = Convert.ToDecimal(tmpVal); }
        catch { }
      }
      return retval;
    }

    public decimal GetDecimalFromAttribute(XmlNode parentNode, string attributeName)
    {
      decimal retval = 0;
      string tmpVal = GetStringFromAttribute(parentNode, attributeName);
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try
        {
          retval = Convert.ToDecimal(tmpVal);
        }
        catch { } // If convert failed, just return the 0 we created earlier
      }
      return retval;
    }

    /// <summary>
    /// Convert.ToDateTime parses with the current culture, so the order of day and month in numeric
    /// text depends on the machine's settings.
    /// </summary>
    public DateTime? GetNullableDateTimeFromNode(XmlNode parentNode, string childName)
    {
      DateTime? retval = null;
      string tmpVal = GetStringFromNode(parentNode, childName);
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try { retval = Convert.ToDateTime(tmpVal); }
        catch { }
      }
      return retval;
    }
    /// <summary>
    /// Characters 0–3 become the year, 4–5 the month and 6–7 the day, and anything after the eighth
    /// character is ignored. Text shorter than eight characters makes Substring throw. A
    /// non-numeric part becomes 0 through GetIntFromString, which the DateTime constructor rejects.
    /// Both cases end in null.
    /// </summary>
    public DateTime? GetNullableDateTimeFromNodeYYYYMMDD(XmlNode parentNode, string childName)
    {
      DateTime? retval = null;
      string tmpVal = GetStringFromNode(parentNode, childName);
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try {
          retval = new DateTime(
            GetIntFromString(tmpVal.Substring(0, 4)),
            GetIntFromString(tmpVal.Substring(4, 2)),
            GetIntFromString(tmpVal.Substring(6, 2)));
        }
        catch { }
      }
      return retval;
    }

    public DateTime? GetNullableDateTimeFromAttribute(XmlNode parentNode, string childName)
    {
      DateTime? retval = null;
      string tmpVal = GetStringFromAttribute(parentNode, childName);
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try { retval = Convert.ToDateTime(tmpVal); }
        catch { }
      }
      return retval;
    }
    /// <summary>
    /// Applies the same eight-character slicing to an attribute value; short or invalid text gives
    /// null.
    /// </summary>
    public DateTime? GetNullableDateTimeFromAttributeYYYYMMDD(XmlNode parentNode, string childName)
    {
      DateTime? retval = null;
      string tmpVal = GetStringFromAttribute(parentNode, childName);
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try
        {
          retval = new DateTime(
            GetIntFromString(tmpVal.Substring(0, 4)),
            GetIntFromString(tmpVal.Substring(4, 2)),
            GetIntFromString(tmpVal.Substring(6, 2)));
        }
        catch { }
      }
      return retval;
    }
    /// <summary>
    /// Unlike the other YYYYMMDD readers, this checks the length first, so text under eight
    /// characters returns DateTime.MinValue without reaching Substring. Invalid parts still fall to
    /// MinValue through the catch.
    /// </summary>
    public DateTime GetDateTimeFromNodeYYYYMMDD(XmlNode parentNode, string childName)
    {
      DateTime retval = DateTime.MinValue;
      string tmpVal = GetStringFromNode(parentNode, childName);
      if (!String.IsNullOrEmpty(tmpVal) && tmpVal.Length >7 )
      {
        try
        {
          retval = new DateTime(
            GetIntFromString(tmpVal.Substring(0, 4)),
            GetIntFromString(tmpVal.Substring(4, 2)),
            GetIntFromString(tmpVal.Substring(6, 2)));
        }
        catch { }
      }
      return retval;
    }
    /// <summary>
    /// Missing or unparsable text yields DateTime.MinValue.
    /// </summary>
    public DateTime GetDateTimeFromNode(XmlNode parentNode, string childName)
    {
      DateTime retval = DateTime.MinValue;
      string tmpVal = GetStringFromNode(parentNode, childName);
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try { retval = Convert.ToDateTime(tmpVal); }
        catch { }
      }
      return retval;
    }

    public DateTime GetDateTimeFromAttribute(XmlNode parentNode, string childName)
    {
      DateTime retval = DateTime.MinValue;
      string tmpVal = GetStringFromAttribute(parentNode, childName);
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try { retval = Convert.ToDateTime(tmpVal); }
        catch (Exception) { }
      }
      return retval;
    }

    /// <summary>
    /// There is no length check, so short text makes Substring throw, and the catch turns that into
    /// DateTime.MinValue.
    /// </summary>
    public DateTime GetDateTimeFromAttributeYYYYMMDD(XmlNode parentNode, string childName)
    {
      DateTime retval = DateTime.MinValue;
      string tmpVal = GetStringFromAttribute(parentNode, childName);
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try
        {
          retval = new DateTime(
          GetIntFromString(tmpVal.Substring(0, 4)),
          GetIntFromString(tmpVal.Substring(4, 2)),
          GetIntFromString(tmpVal.Substring(6, 2)));
        }
        catch (Exception) { }
      }
      return retval;
    }

    /// <summary>
    /// A missing child, non-numeric text and values outside int range all produce null.
    /// </summary>
    public int? GetNullableIntFromNode(XmlNode parentNode, string childName)
    {
      int? retval = null;
      string tmpVal = GetStringFromNode(parentNode, childName);
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try { retval = Convert.ToInt32(tmpVal); }
        catch { }
      }
      return retval;
    }

    public int? GetNullableIntFromAttribute(XmlNode parentNode, string attributeName)
    {
      int? retval = null;
      string tmpVal = GetStringFromAttribute(parentNode, attributeName);
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try
        {
          retval = Convert.ToInt32(tmpVal);
        }
        catch { }
      }
      return retval;
    }

    /// <summary>
    /// Reads parentNode's own first child rather than searching for a child element. A childless
    /// parent throws, since this access is outside the try. If the first child is an element, its
    /// Value is null and the result is 0.
    /// </summary>
    public int GetIntFromNode(XmlNode parentNode)
    {
      int retval = 0;
      string tmpVal = parentNode.FirstChild.Value;
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try { retval = Convert.ToInt32(tmpVal); }
        catch { }
      }
      return retval;
    }

    public int GetIntFromNode(XmlNode parentNode, string childName)
    {
      int retval = 0;
      string tmpVal = GetStringFromNode(parentNode, childName);
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try { retval = Convert.ToInt32(tmpVal); }
        catch { }
      }
      return retval;
    }
    /// <summary>
    /// defaultvalue is returned for missing, empty or unparsable text, so a caller can pass a value
    /// such as -1 to tell absence from a stored 0.
    /// </summary>
    public int GetIntFromNode(XmlNode parentNode, string childName, int defaultvalue)
    {
      int retval = defaultvalue;
      string tmpVal = GetStringFromNode(parentNode, childName);
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try { retval = Convert.ToInt32(tmpVal); }
        catch { }
      }
      return retval;
    }
    /// <summary>
    /// The outer catch absorbs the NullReferenceException raised when parentNode is null, is not an
    /// element (Attributes is null), or lacks the named attribute. Each of those returns 0.
    /// </summary>
    public int GetIntFromAttribute(XmlNode parentNode, string attributeName)
    {
      int retval = 0;
      try
      {
        string tmpVal = parentNode.Attributes.GetNamedItem(attributeName).Value;
        if (!String.IsNullOrEmpty(tmpVal))
        {
          try
          {
            retval = Convert.ToInt32(tmpVal);
          }
          catch (Exception) { } // If convert failed, just return the 0 we created earlier
        }
      }
      catch (Exception)
      {
      }
      return retval;
    }

    /// <summary>
    /// nodeString is an XPath expression evaluated from parentNode. No match passes null to the
    /// inner overload, which returns 0, and an invalid expression throws XPathException, which is
    /// caught here.
    /// </summary>
    public int GetIntFromAttribute(XmlNode parentNode, string nodeString, string attributeName)
    {
      int retval = 0;
      try
      {
        XmlNode ChildNode = parentNode.SelectSingleNode(nodeString);
        retval = this.GetIntFromAttribute(ChildNode, attributeName);
      }
      catch (Exception)
      {
      }
      return retval;
    }
    /// <summary>
    /// Same paths as the two-argument overload, but every failure leaves defaultvalue.
    /// </summary>
    public int GetIntFromAttribute(XmlNode parentNode, string attributeName, int defaultvalue)
    {
      int retval = defaultvalue;
      try
      {
        string tmpVal = parentNode.Attributes.GetNamedItem(attributeName).Value;
        if (!String.IsNullOrEmpty(tmpVal))
        {
          try
          {
            retval = Convert.ToInt32(tmpVal);
          }
          catch (Exception) { }
        }
      }
      catch (Exception)
      {
      }
      return retval;
    }
    /// <summary>
    /// Selects by XPath and then reads the attribute; no match, a missing attribute or an invalid
    /// expression all keep defaultvalue.
    /// </summary>
    public int GetIntFromAttribute(XmlNode parentNode, string nodeString, string attributeName, int defaultvalue)
    {
      int retval = defaultvalue;
      try
      {
        XmlNode ChildNode = parentNode.SelectSingleNode(nodeString);
        retval = this.GetIntFromAttribute(ChildNode, attributeName, defaultvalue);
      }
      catch (Exception)
      {
      }
      return retval;
    }
    
    /// <summary>
    /// Returns the first child's raw Value with no checks: a childless node throws, and an element
    /// first child gives null, not an empty string.
    /// </summary>
    public string GetStringFromNode(XmlNode parentNode)
    {
      string retval = parentNode.FirstChild.Value;
      return retval;
    }

    /// <summary>
    /// childName is an XPath expression relative to parentNode, so a path like "a/b" reaches a
    /// grandchild, and an invalid expression throws. Only the first child's value is taken, so an
    /// element whose first child is another element returns null, which callers treat like empty.
    /// </summary>
    public string GetStringFromNode(XmlNode parentNode, string childName)
    {
      string retval = string.Empty;
      XmlNode childNode = parentNode.SelectSingleNode(childName);
      if ((childNode != null) && (childNode.FirstChild != null))
      {
        retval = childNode.FirstChild.Value;
      }
      return retval;
    }

    /// <summary>
    /// A null parent, a node without attributes, or a missing attribute each return an empty
    /// string, which the typed attribute readers treat as absent.
    /// </summary>
    public string GetStringFromAttribute(XmlNode parentNode, string attributeName)
    {
      string retval = string.Empty;
      try
      {
        retval = parentNode.Attributes.GetNamedItem(attributeName).Value;
      }
      catch (Exception) { }
      return retval;
    }
    /// <summary>
    /// Selects by XPath first; no match or an invalid expression gives an empty string.
    /// </summary>
    public string GetStringFromAttribute(XmlNode parentNode, string nodeString, string attributeName)
    {
      string retval = string.Empty;
      try
      {
        XmlNode ChildNode = parentNode.SelectSingleNode(nodeString);
        retval = this.GetStringFromAttribute(ChildNode, attributeName);
      }
      catch (Exception) { }
      return retval;
    }

    /// <summary>
    /// Convert.ToBoolean accepts only "true" or "false" in any letter case, with surrounding white
    /// space allowed; text such as "1" or "yes" yields null.
    /// </summary>
    public bool? GetNullableBoolFromNode(XmlNode parentNode, string childName)
    {
      bool? retval = null;
      string tmpVal = GetStringFromNode(parentNode, childName);
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try { retval = Convert.ToBoolean(tmpVal); }
        catch { }
      }
      return retval;
    }

    public bool? GetNullableBoolFromAttribute(XmlNode parentNode, string attributeName)
    {
      bool? retval = null;
      string tmpVal = GetStringFromAttribute(parentNode, attributeName);
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try
        {
          retval = Convert.ToBoolean(tmpVal);
        }
        catch { }
      }
      return retval;
    }

    /// <summary>
    /// Missing or unparsable text gives false, the same as a stored False.
    /// </summary>
    public bool GetBoolFromNode(XmlNode parentNode, string childName)
    {
      bool retval = false;
      string tmpVal = GetStringFromNode(parentNode, childName);
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try { retval = Convert.ToBoolean(tmpVal); }
        catch { }
      }
      return retval;
    }

    public bool GetBoolFromAttribute(XmlNode parentNode, string attributeName)
    {
      bool retval = false;
      string tmpVal = GetStringFromAttribute(parentNode, attributeName);
      if (!String.IsNullOrEmpty(tmpVal))
      {
        try
        {
          retval = Convert.ToBoolean(tmpVal);
        }
        catch{ }
      }
      return retval;
    }
    /// <summary>
    /// Every writer funnels through here, and the text is passed on as given, without escaping or
    /// buffering.
    /// </summary>
    public void Write(string str)
    {
      if (MyWriter != null)
        MyWriter.Write(str);
      else
        MyStringWriter.Write(str);
    }

    public void EndLine()
    {
      Write(EndLineString);
    }
    /// <summary>
    /// Tag may hold several tags separated by '|'. Each opens on its own line one level deeper than
    /// the previous one. For example, "Order|Line id=\"1\"" writes &lt;Order&gt; and then,
    /// indented, &lt;Line id="1"&gt;, stacking "Order" and "Line". Tag text is written unescaped.
    /// </summary>
    public void XmlPush(string Tag)
    {
      string[] arrTags = Tag.Split('|');
      foreach (string s in arrTags)
      {
        string myTag = s;
        // The indent is written before the name is stacked, so the opening tag sits at its
        // parent's content depth.
        XmlIndent();
        // Anything after the first space is dropped from the stored name, so only the element
        // name is used for the closing tag; the full tag text, attributes included, is written.
        int i = myTag.IndexOf(" ");
        if (i > -1)
          myTag = myTag.Substring(0, i);

        _xmlTags.AddLast(myTag);
        Write("<");
        Write(s);
        Write(">");
        EndLine();
      }
    }

    ///<summary>
    ///Pops the node until cTo and delete all the child nodes.
    ///</summary>
    public void XmlPop(string cTo)
    {
      // An empty cTo closes one tag. Otherwise tags close innermost first and stop after the first
      // one named cTo, which is itself closed. If no open tag is named cTo, or cTo is null, every
      // open tag is closed.
      if (cTo == String.Empty)
        XmlPop();
      else
      {
        string tagName = String.Empty;
        string toTag = cTo;
        while (_xmlTags.Count > 0 && tagName != toTag) 
        {
          // The name is removed before XmlIndent, so the closing tag gets the same indent as its
          // opening line.
          tagName = _xmlTags.Last.Value;
          _xmlTags.RemoveLast();

          XmlIndent();
          Write("</");
          Write(tagName);
          Write(">");
          EndLine();
        }
      }
    }
    
    public void XmlPop()
    {
      // Does nothing when no tag is open.
      if (_xmlTags.Count > 0)
      {
        string s = _xmlTags.Last.Value;
        _xmlTags.RemoveLast();

        XmlIndent();
        Write("</");
      Write(s);
      Write(">");
      EndLine();
    }
    }

    private void XmlIndent()
    {
      // With two open tags and the default of 2, this writes four spaces.
      Write(String.Empty.PadLeft(_xmlTags.Count * _indentSpaces, ' '));
    }

    public void XmlWrite(string tag, string s)
    {
      // Null or empty text writes nothing, not even an empty element; the tag name itself is
      // written unescaped.
      if (!String.IsNullOrEmpty(s))
      {
        // '&' must be replaced first, or the ampersands introduced by the later entities would be
        // escaped again; "a<b&c" becomes "a&lt;b&amp;c".
        s = s.Replace("&", "&amp;");
        s = s.Replace("'", "&apos;");
        s = s.Replace("\"", "&quot;");
        s = s.Replace("<", "&lt;");
        s = s.Replace(">", "&gt;");

        XmlIndent();
        Write("<");
        Write(tag);
        Write(">");
        Write(s);
        Write("</");
        Write(tag);
        Write(">");
        EndLine();
      }
    }

    public void XmlWrite(string tag, bool b)
    {
      // Only true is written. False writes no element, which GetBoolFromNode reads back as false
      // anyway.
      if (b)
      {
        XmlIndent();
        Write("<");
        Write(tag);
        Write(">");
        Write("True");
        Write("</");
        Write(tag);
        Write(">");
        EndLine();
      }
    }
    public void XmlWrite(string tag, bool? b)
    {
      // Unlike the bool overload, false is written explicitly and only null is omitted, so
      // GetNullableBoolFromNode can tell false from unset.
      if (b.HasValue)
      {
        XmlIndent();
        Write("<");
        Write(tag);
        Write(">");
        if(b == true)
          Write("True");
        else
          Write("False");
        Write("</");
        Write(tag);
        Write(">");
        EndLine();
      }
    }

    public void XmlWrite(string tag, int i)
    {
      // Always written, including zero, unlike the string and bool overloads.
      XmlIndent();
      Write("<");
      Write(tag);
      Write(">");
      Write(i.ToString());
      Write("</");
      Write(tag);
      Write(">");
      EndLine();
    }
    
    public void XmlWrite(string tag, int? i)
    {
      // Null writes nothing.
      if (i.HasValue)
        XmlWrite(tag, i.Value);
    }

    public void XmlWrite(string tag, DateTime dt)
    {
      XmlIndent();
      Write("<");
      Write(tag);
      Write(">");
      // dt.ToString() uses the current culture's format, and the readers parse it with
      // Convert.ToDateTime under the current culture, so reading the text back relies on matching
      // culture settings.
      Write(dt.ToString());
      Write("</");
      Write(tag);
      Write(">");
      EndLine();
    }
    public void XmlWrite(string tag, DateTime? dt)
    {
      // Null writes nothing; otherwise the culture-formatted DateTime overload is used.
      if (dt.HasValue)
        XmlWrite(tag, dt.Value);
    }
  }
}
