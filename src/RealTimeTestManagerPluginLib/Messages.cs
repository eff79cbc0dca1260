/*
 * Holds integer message identifiers as constants, numbered one after another from 1 to 7.
 */
using System;

namespace MessageHandlerTest
{
  public static class Messages
  {
    /// <summary>
    /// Simple message with no parameter
    /// </summary>
    public const Int32 SimpleMessage = 1;

    /// <summary>
    /// The five parameter messages take ids 2 through 6, and SimpleAdvice follows with 7.
    /// </summary>
    public const Int32 ParameterMessage1 = 2;
    public const Int32 ParameterMessage2 = 3;
    public const Int32 ParameterMessage3 = 4;
    public const Int32 ParameterMessage4 = 5;
    public const Int32 ParameterMessage5 = 6;
    public const Int32 SimpleAdvice = 7;
  }
}
