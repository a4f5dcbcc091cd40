/*
 * A class with no fields, no base type beyond object and no serialization methods.
 */
namespace belmelio.logic.Managing.Messages
{
public class ErrorMessage
{
  public ErrorMessage()
  {
  }
}
}
