// Stand-in for PostSharp.Extensibility (PostSharp is not served here). Without the weaver there is
// no build to fail, so Message.Write reports the message on the error output.
using System;
using System.Reflection;

namespace PostSharp.Extensibility
{
    public enum SeverityType
    {
        Error
    }

    public class MessageLocation
    {
        private readonly MemberInfo _member;

        private MessageLocation(MemberInfo member)
        {
            _member = member;
        }

        public static MessageLocation Of(MemberInfo member)
        {
            return new MessageLocation(member);
        }

        public override string ToString()
        {
            return _member?.DeclaringType + "." + _member?.Name;
        }
    }

    public static class Message
    {
        public static void Write(MessageLocation location, SeverityType severity, string messageId, string messageFormat, params object[] args)
        {
            Console.Error.WriteLine("{0}: {1} {2}: {3}", location, severity, messageId, string.Format(messageFormat, args));
        }
    }
}
