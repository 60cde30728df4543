/*
 * Holds one rule's settings: an id byte, a sub id byte, an interword flag and an enabled flag, all
 * starting at zero or false.
 */
using System;

namespace Grammar
{
    public class RuleInfo: IDisposable
    {
        protected byte m_id;
        protected byte m_sub_id;
        protected bool m_isInterword;
        protected bool m_isEnabled;

        public RuleInfo()
        {
            m_id = 0;
            m_sub_id = 0;
            m_isInterword = false;
            m_isEnabled = false;
        }
        public virtual byte RuleId { set { m_id = value; } get { return m_id; } }
        public virtual byte sub_id { set { m_sub_id = value; } get { return m_sub_id; } }
        public virtual bool isInterword { set { m_isInterword = value; } get { return m_isInterword; } }
        public virtual bool isEnabled { set { m_isEnabled = value; } get { return m_isEnabled; } }

        /// <summary>
        /// Empty hook for subclasses to release their own resources; Dispose calls it with true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {

        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
