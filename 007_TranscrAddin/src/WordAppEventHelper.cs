/*
 * Receives Word application events through a COM connection point and forwards them to an
 * AppEvents object. SetupConnection must be called first: it stores the AppEvents target,
 * registers this object as an event sink and keeps the returned cookie. RemoveConnection, which
 * Dispose also calls, unregisters the sink. Handlers with empty bodies ignore their events.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Word;

namespace TranscrAddin
{
    [ComVisible(false)]
    public class WordAppEventHelper : DWordApplicationEvents9, IDisposable
    {
        #region Fields (3)

        private UCOMIConnectionPoint m_oConnectionPoint;

        private int m_Cookie;

        internal AppEvents m_oAppEvents;

        /// <summary>
        /// While false, Quit, DocumentBeforeClose, WindowActivate and DocumentBeforeSave are
        /// dropped; NewDocument, DocumentOpen and DocumentChange are forwarded regardless.
        /// </summary>
        internal bool bAllEvents = false;
        #endregion Fields
        #region Constructors (1)

        public WordAppEventHelper()
        {
            m_oConnectionPoint = null;
            m_Cookie = 0;
        }

        #endregion Constructors
        #region Methods (17)

        /// <summary>
        /// Forwarding handlers dereference m_oAppEvents, which SetupConnection assigns before
        /// Advise, so it is set by the time events arrive.
        /// </summary>
        public void NewDocument(Document doc)
        {
            m_oAppEvents.App_NewDocument(doc);
        }


        public void DocumentOpen(Document doc)
        {
            m_oAppEvents.App_DocumentOpen(doc);
        }


        public void Startup()
        {
        }


        public void Quit()
        {
            if (bAllEvents)
            {
                m_oAppEvents.App_Quit();
            }
        }


        public void DocumentChange()
        {
              m_oAppEvents.App_DocumentChange();
        }


        public void DocumentBeforeClose(Document doc, ref bool Cancel)
        {
            if (bAllEvents)
            {
                // Cancel is passed by reference so that the AppEvents handler can stop the close.
                m_oAppEvents.App_DocumentBeforeClose(doc, ref Cancel);
            }
        }


        public void WindowActivate(Document doc, Window wn)
        {
            if (bAllEvents)
            {
                m_oAppEvents.App_WindowActivate(doc, wn);
            }
        }


        public void WindowDeactivate(Document doc, Window wn)
        {
        }


        public void DocumentBeforePrint(Document doc, ref bool Cancel)
        {
        }


        public void DocumentBeforeSave(Document doc, ref bool SaveAsUI, ref bool Cancel)
        {
            if (bAllEvents)
            {
                // SaveAsUI and Cancel are passed by reference, so the handler can change them.
                m_oAppEvents.App_DocumentBeforeSave(doc, ref SaveAsUI, ref Cancel);
            }
        }


        public void WindowSize(Document doc, Window wn)
        {
        }

        public void WindowSelectionChange(Selection sel)
        {
        }


        public void WindowBeforeRightClick(Selection sel, ref bool Cancel)
        {
        }


        public void WindowBeforeDoubleClick(Selection sel, ref bool Cancel)
        {
        }


        public void SetupConnection(AppEvents _oAppEvents)
        {
            m_oAppEvents = _oAppEvents;
            // A nonzero cookie means the sink is already registered; the target above is still
            // replaced, so later events go to the new AppEvents.
            if (m_Cookie != 0)
                return;

            // This GUID identifies the connection point looked up on the application object.
            Guid TargetGUID = new Guid("{000209FE-0000-0000-C000-000000000046}");
            UCOMIConnectionPointContainer oCPC = (UCOMIConnectionPointContainer)m_oAppEvents.ThisApplication;
            oCPC.FindConnectionPoint(ref TargetGUID, out m_oConnectionPoint);
            // Advise returns the cookie that Unadvise needs later.
            m_oConnectionPoint.Advise(this, out m_Cookie);
        }


        public void RemoveConnection()
        {
            // The cookie guard means repeated calls, including the one from Dispose, unregister
            // only once.
            if (m_Cookie != 0)
            {
                m_oConnectionPoint.Unadvise(m_Cookie);
                m_oConnectionPoint = null;
                m_Cookie = 0;
            }
        }


        public void Dispose()
        {
            RemoveConnection();
        }

        #endregion Methods
    }
}
