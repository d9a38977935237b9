using System;
using System.Collections.Generic;
using torneTec.Common.MessageHandler;
using torneTec.Common.MessageHandler.MessageWrapper;

namespace torneTec.MotionDesk.RoadPlugin.Messages
{
    /// <summary>
    /// This class implements a message wrapper for using the torneTec MessageService
    /// </summary>
    public class MessageManager : IDisposable
    {
        #region private members
        private const string m_ModuleName = "RoadGeometryGenerator";
        private const int m_MainModuleNumber = 31;
        private const int m_SubModuleNumber = 9;
        private static MessageManager instance;
        private IMessageWrapper m_messageWrapper = null;
        private Stack<IContext> m_contextCollection = new Stack<IContext>();
        #endregion

        #region ctors and dtors
        /// <summary>
        /// Private constructor; only Instance creates the object.
        /// </summary>
        private MessageManager()
        {
            m_messageWrapper = new MessageWrapper(m_MainModuleNumber, m_SubModuleNumber, m_ModuleName);
        }

        /// <summary>
        /// Implementation of IDisposable.Dispose
        /// </summary>
        public void Dispose()
        {
            if (this.m_messageWrapper != null)
            {
                this.m_messageWrapper.Dispose();
            }

            // Contexts left open are disposed in stack order, last opened first.
            if (this.m_contextCollection.Count > 0)
            {
                foreach (IContext item in m_contextCollection)
                {
                    item.Dispose();
                }

                this.m_contextCollection.Clear();
            }
        }
        #endregion

        #region public members

        /// <summary>
        /// Gets the singleton instance of the message wrapper
        /// </summary>
        public static MessageManager Instance
        {
            get
            {
                // Lazily creates the singleton without locking; first use is assumed to be from a
                // single thread.
                if (instance == null)
                {
                    instance = new MessageManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// Submits a message to the message service
        /// </summary>
        /// <param name="msg">Message as in derived BaseMessage</param>
        /// <returns>result which can be interpreted as ButtonPressed</returns>
        public object Submit(BaseMessage msg)
        {
            return SubmitInternal(msg);
        }

        // Open a message group wrapping LazyContext holding a BaseMessage at MessageService
        // parameters: 
        // -> msg : message which holds the message number and all the message data for printing
        public void OpenMessageGroup(BaseMessage msg)
        {
            // Groups are pushed only if a wrapper exists; CloseLastMessageGroup closes the most
            // recently opened one.
            if (this.m_messageWrapper != null)
            {
                this.m_contextCollection.Push(this.m_messageWrapper.CreateLazyContext(msg));
            }
        }

        // Close last opened message group wrapping
        public void CloseLastMessageGroup()
        {
            if (m_contextCollection.Count > 0)
            {
                this.m_contextCollection.Pop().Dispose();
            }
        }

        #endregion

        #region private members

        /// <summary>
        /// Calls Submit and utilizes the return value
        /// </summary>
        /// <param name="msg">Message as in derived BaseMessage</param>
        /// <returns>result which can be interpreted as ButtonPressed</returns>
        private object SubmitInternal(BaseMessage msg)
        {
            object res = null;

            // Returns null when there is no wrapper, so callers must handle a null result.
            if (this.m_messageWrapper != null)
            {
                res = this.m_messageWrapper.Submit(msg);
            }

            return res;
        }

        #endregion
    }


}
