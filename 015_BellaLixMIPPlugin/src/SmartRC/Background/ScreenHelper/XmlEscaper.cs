using System.Text.RegularExpressions;


namespace BellaLix.MIPPlugin.SmartRC.Background.ScreenHelper
{
  public class XmlEscaper
  {
    /// <summary>
    /// Escapes XML data in a text string, without performing XML parsing
    /// Allows for incorrectly formatted XML data in the input while still producing valid escaped XML
    /// Matches tag pairs using regex.
    /// </summary>
    /// <param name="rawXml">Input data XML data</param>
    /// <returns></returns>
    public static string EscapeXmlContentUnsafe(string rawXml)
    {
      // Regex for matching just the text content inside a tag containing 0 or more angle brackets
      //  matches =>  >..<   or   >..>..<...<   ,   where ... is any content     (this is not valid XML)
      // source: https://stackoverflow.com/questions/28691643/regex-match-non-nested-angle-brackets
      const string pattern1 = @">(.*?)<";

      // REGEX for matching tag attributes inside a tag
      //  matches =>  ' title = "..." '   where '' is any whitespace-only (can include newlines) and '...' has no whitespace
      const string pattern2 = @"(\s[\w\:\-]+)=(['""])(.*?)\2";

      // Perform replacement of tag content and attributes
      var sanitized = Regex.Replace(rawXml, pattern1, (match) =>
      {
        // Lazy match: the text between a '>' and the next '<' is escaped, so any stray '>' inside
        // that text is encoded too.
        string input = match.Groups[1].Value;
        return ">" + EscapeUnsafeXmlChars(input) + "<";
      }, RegexOptions.Singleline);
      // Runs after the element pass, so attribute values are matched in tags whose text content
      // has already been escaped.
      sanitized = Regex.Replace(sanitized, pattern2, (match) =>
      {
        string attribute_name = match.Groups[1].Value;
        string quote_token = match.Groups[2].Value;
        string input = match.Groups[3].Value;
        return attribute_name + "=" + quote_token + EscapeUnsafeXmlChars(input) + quote_token;
      }, RegexOptions.Singleline);

      return sanitized;
    }

    /// <summary>
    /// Given a string representing any part of an XML string, replaces the specific characters with escape codes and returns it.
    /// Escapes all ampersands (&), angle brackets (<) and quote characters (" or ')
    ///   unless the ampersand starts a numeric character reference or one of the predefined XML entities
    /// Resulting string can be included as an Element value or an Attribute value in an XML string, 
    ///   assuming the attribute value is enclosed in my " or ' quotes.
    /// </summary>
    private static string EscapeUnsafeXmlChars(string input)
    {
      // Escape ampersands that are not part of a valid escape code
      var match_pattern = @"&(?!#\d+;|#x[0-9a-fA-F]+;|amp;|lt;|gt;|quot;|apos;)";
      // Ampersands go first; otherwise the '&' in the entities added below would be escaped a
      // second time. For example, "a&b" becomes "a&amp;b", while "&lt;" stays as it is.
      input = Regex.Replace(input, match_pattern, "&amp;");
      input = input.Replace("<", "&lt;");
      input = input.Replace(">", "&gt;");
      input = input.Replace("\"", "&quot;");
      input = input.Replace("'", "&apos;");
      return input;
    }
  }
}
