// Stand-in for the host program's message service (torneTec.Common.MessageHandler). There is no
// message catalog here, so a message is written to standard output as one line: its severity,
// module name, main.sub.code and parameters; the code stands for the text.
using System;
using System.Collections.Generic;

namespace torneTec.Common.MessageHandler
{
    public enum Severity
    {
        Info,
        Warning,
        Error,
        Question
    }

    public enum DialogFormat
    {
        Ok_Dialog,
        Ok_Dialog_Warning,
        YesNo_Dialog_Defaultbutton_No,
        YesNoCancel_Dialog_Defaultbutton_No
    }

    /// <summary>
    /// A message with its number and the parameters that fill its catalog text.
    /// </summary>
    public class BaseMessage
    {
        private readonly List<object> m_Parameters = new List<object>();

        public BaseMessage(Severity severity)
        {
            Severity = severity;
        }

        public Severity Severity { get; private set; }
        public string ModuleName { get; set; }
        public int MainModuleNumber { get; set; }
        public int SubModuleNumber { get; set; }
        public int MessageCode { get; set; }
        public DialogFormat DialogFormat { get; set; }

        public void AddParameter(object parameter)
        {
            m_Parameters.Add(parameter);
        }

        public override string ToString()
        {
            string text = string.Format("{0} {1} {2}.{3}.{4}", Severity, ModuleName, MainModuleNumber, SubModuleNumber, MessageCode);
            foreach (object parameter in m_Parameters)
            {
                text += " | " + parameter;
            }
            return text;
        }
    }

    /// <summary>
    /// An open message group; disposing it closes the group.
    /// </summary>
    public interface IContext : IDisposable
    {
    }
}

namespace torneTec.Common.MessageHandler.MessageWrapper
{
    public interface IMessageWrapper : IDisposable
    {
        object Submit(BaseMessage msg);
        IContext CreateLazyContext(BaseMessage msg);
    }

    /// <summary>
    /// Writes each message as one line to standard output, indented under the groups open at the
    /// time. Submit returns null: no dialog is shown, so no button is pressed.
    /// </summary>
    public class MessageWrapper : IMessageWrapper
    {
        private int m_OpenGroups;

        public MessageWrapper(int mainModule, int subModule, string moduleName)
        {
        }

        public object Submit(BaseMessage msg)
        {
            Console.WriteLine(new string(' ', 2 * m_OpenGroups) + msg);
            return null;
        }

        public IContext CreateLazyContext(BaseMessage msg)
        {
            Submit(msg);
            return new Group(this, m_OpenGroups++);
        }

        public void Dispose()
        {
            m_OpenGroups = 0;
        }

        /// <summary>
        /// Closing a group closes the groups opened inside it as well.
        /// </summary>
        private class Group : IContext
        {
            private readonly MessageWrapper m_Owner;
            private readonly int m_Depth;

            public Group(MessageWrapper owner, int depth)
            {
                m_Owner = owner;
                m_Depth = depth;
            }

            public void Dispose()
            {
                m_Owner.m_OpenGroups = Math.Min(m_Owner.m_OpenGroups, m_Depth);
            }
        }
    }
}
