/*
 * Error model carrying a message, with two subclasses that add the name of the failing field or
 * the failing rule.
 */
namespace QlmWebService.Model
{
  using System.Xml.Serialization;

  /// <summary>
  /// XmlInclude lets XmlSerializer write and read the two subclasses wherever a member is typed as
  /// Error, marking each instance with an xsi:type attribute.
  /// </summary>
  [XmlInclude(typeof(InputValidationError))]
  [XmlInclude(typeof(BusinessRuleError))]
  public class Error
  {
    private string message;

    public string Message
    {
      get { return message; }
      set { message = value; }
    }
  }

  public class InputValidationError : Error
  {
    private string fieldName;

    public string FieldName
    {
      get { return fieldName; }
      set { fieldName = value; }
    }
  }

  public class BusinessRuleError : Error
  {
    private string ruleName;

    public string RuleName
    {
      get { return ruleName; }
      set { ruleName = value; }
    }
  }
}
