/*
 * Watches the Close event of the transcriber's current document. InitDocEvents attaches Doc_Close
 * and UnInitDocEvents detaches it, each on whatever document TranscriberLogic reports at that
 * moment. When the document closes, the transcriber is unloaded through UnInitTranscriber(true),
 * and any error is shown in a message box.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using Application = Microsoft.Office.Interop.Word.Application;
using Document = Microsoft.Office.Interop.Word.Document;
using log4net;
using LogLib;
using TranscrAddin.Logic;
using TranscrAddin.Properties;

namespace TranscrAddin
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class DocEvents
	{
		internal TranscriberLogic transcriberLogic;

		internal Document ThisDocument { get { return transcriberLogic.ThisDocument; } }

		public DocEvents(TranscriberLogic _transcriberLogic)
		{
			transcriberLogic = _transcriberLogic;
		}

		/// <summary>
		/// Listens for the close of the transcriber document.
		/// </summary>
		internal void InitDocEvents()
		{
			((DocumentEvents2_Event)ThisDocument).Close += Doc_Close;
		}

		internal void UnInitDocEvents()
		{
			((DocumentEvents2_Event)ThisDocument).Close -= Doc_Close;
		}

		private void Doc_Close()
		{
			// Under Word major version 14 the close event does not start the unload here.
			// OnDocumentClose is internal, so it can also be called directly.
			if (transcriberLogic.Transcriber.GetWordMajorVersion() != 14)
				OnDocumentClose();
		}

		internal void OnDocumentClose()
		{
			try
			{
				TranscriberLogic.Logger.Info(@"Close not in background anymore");
				transcriberLogic.UnInitTranscriber(true);
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(Resources.DocCloseError, ex.Message),
						ex.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
