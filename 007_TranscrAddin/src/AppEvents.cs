using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using TranscrAddin.Logic;

namespace TranscrAddin
{
	/// <summary>
	///     Word Application events handling
	/// </summary>
	[System.Runtime.InteropServices.ComVisible( false )]
	public class AppEvents
	{
		#region private fields

		private readonly bool m_bUseHelperAppEvents = true;
		private bool m_appDocumentChangeFirstCall = true;
		private WordAppEventHelper m_oAppEvents;

		#endregion

		#region public fields

		internal TranscriberLogic TranscriberLogic;
		internal bool BUserCanceledSavingDialog;
		internal bool m_bSaving;

		#endregion

		#region public properties

		internal Microsoft.Office.Interop.Word.Application ThisApplication
		{
			get { return TranscriberLogic.ThisApplication; }
		}

		internal Document ThisDocument
		{
			get { return TranscriberLogic.ThisDocument; }
		}

		#endregion

		#region constructor

		/// <summary>
		///     Constructor
		/// </summary>
		public AppEvents( TranscriberLogic transcriberLogic )
		{
			TranscriberLogic = transcriberLogic;
		}

		#endregion

		#region helpers

		private bool IsWord2010()
		{
			return TranscriberLogic.Transcriber.GetWordMajorVersion() == 14;
		}

		#endregion

		#region event subscription

		/// <summary>
		///     Connects to Word's application events at start-up. Until InitAppEvents only new,
		///     opened and changed documents are handled, so a transcriber document is picked up.
		/// </summary>
		internal void InitMainAppEvents()
		{
			if ( !m_bUseHelperAppEvents || m_oAppEvents != null )
				return;
			m_oAppEvents = new WordAppEventHelper();
			m_oAppEvents.SetupConnection( this );
		}

		/// <summary>
		///     While a transcriber document is open every application event is handled.
		/// </summary>
		internal void InitAppEvents()
		{
			InitMainAppEvents();
			if ( m_oAppEvents != null )
				m_oAppEvents.bAllEvents = true;
		}

		internal void UnInitAppEvents()
		{
			if ( m_oAppEvents != null )
				m_oAppEvents.bAllEvents = false;
		}

		#endregion

		#region event delegates

		internal void App_NewDocument( Document doc )
		{
			TakeDocument( doc );
		}

		internal void App_DocumentOpen( Document doc )
		{
			TakeDocument( doc );
		}

		/// <summary>
		///     The active document changed: a closed transcriber document is released. Only the first
		///     change takes the active document if it is a transcriber document (one already open when
		///     the add-in started); later ones leave a detached document detached.
		/// </summary>
		internal void App_DocumentChange()
		{
			// Before start-up has built the UI, start-up itself takes the document.
			if ( TranscriberLogic.TranscriberUi == null )
				return;

			try
			{
				TranscriberLogic.CheckIfCurrentDocumentCorrect();
				if ( m_appDocumentChangeFirstCall && ThisDocument == null && ThisApplication.Documents.Count > 0 )
					TakeDocument( ThisApplication.ActiveDocument );
				m_appDocumentChangeFirstCall = false;
				TranscriberLogic.TranscriberUi.UpdateRibbon();
			}
			catch ( Exception e )
			{
				TranscriberLogic.Error( e.Message + " App_DocumentChange error", e.Source );
			}
		}

		internal void App_Quit()
		{
			TranscriberLogic.Logger.Info( "App_Quit" );
			if ( TranscriberLogic.IsInited() )
				TranscriberLogic.UnInitTranscriber( true );
		}

		/// <summary>
		///     Starts the transcriber on a document with the transcriber template; the
		///     ThisDocument setter keeps only such a document.
		/// </summary>
		private void TakeDocument( Document doc )
		{
			if ( ThisDocument != null || TranscriberLogic.TranscriberUi == null )
				return;
			try
			{
				TranscriberLogic.ThisDocument = doc;
				if ( ThisDocument != null )
					TranscriberLogic.InitTranscriber();
			}
			catch ( Exception e )
			{
				TranscriberLogic.Error( e.Message + " TakeDocument error", e.Source );
			}
		}

		/////////////////////////////////////////////////////////////////////////////
		///
		/// <summary>
		///     App_WindowActivate - Event handler for Word.Application.ActivateEvent
		/// </summary>
		internal void App_WindowActivate( Document doc, Window window )
		{
			if ( ThisDocument == null )
				return;

			// Only the transcript document brings the player back into view.
			if ( doc != ThisDocument )
				return;
			TranscriberLogic.TranscriberUi.AssurePlayerVisible();
		} // App_WindowsActivate ()


		////////////////////////////////////////////////////////////////////////////////
		///
		/// <summary>
		///     App_DocumentBeforeClose ()
		///     Handles the case when the window is closed completely either by a menu
		///     item, the control button or by Alt-F4.
		///     Or when Word is closed and an open document should be closed.
		/// </summary>
		/// 
		internal void App_DocumentBeforeClose( Document Doc, ref bool Cancel )
		{
			// Sometimes ThisDocument is null (as a result of DocumentBeforeSave)
			if ( ThisDocument == null )
				return;

			if ( Doc != ThisDocument )
				return;

			try
			{
				PausePlayer();
				// Marks the template as saved so Word does not ask about it as well.
				TranscriberLogic.TemplateOn.Saved = true;
				if ( ThisDocument.Saved == false )
				{
					string sQuestion =
						string.Format(
							Properties.Resources.QuestionSaveChanges,
							ThisDocument.Name );
					DialogResult msgResult =
						MessageBox.Show( sQuestion,
										 Properties.Resources.Transcriber,
										 MessageBoxButtons.YesNoCancel );
					switch ( msgResult )
					{
						case DialogResult.Cancel:
							// Leaving at once keeps OnClose from running, since the finally block
							// checks Cancel.
							Cancel = true;
							return;
						case DialogResult.Yes:
							try
							{
								ThisDocument.Save();
							}
							catch ( Exception e )
							{
								TranscriberLogic.Logger.Debug( "AppEvents.App_DocumentBeforeClose", e );
							}
							// Set by the before-save handler when the save-as dialog is cancelled;
							// closing is then cancelled so the unsaved document stays open.
							if ( BUserCanceledSavingDialog )
							{
								_ = ThisDocument.Saved;
								Cancel = true;
							}
							break;
						case DialogResult.No:
							// Marking the document saved lets Word close it without its own
							// prompt.
							ThisDocument.Saved = true;
							break;
					}
				}
			}
			catch ( Exception e )
			{
				TranscriberLogic.Error( e.Message + " App_DocumentBeforeClose error", e.Source );
			}
			finally
			{
				// Close cleanup runs only when the close goes ahead, including after an exception
				// in the try.
				if ( !Cancel )
					OnClose();
			}
		} // App_DocumentBeforeClose ()


		private void OnClose()
		{
			// Close cleanup is forwarded only when the Word major version is 14.
			if ( IsWord2010() )
			{
				TranscriberLogic.DocEvents.OnDocumentClose();
			}
		}


		/////////////////////////////////////////////////////////////////////////////
		/// <summary>
		///     App_DocumentBeforeSave Event handler for DocumentEvents2.DocumentBeforeSave.
		///     We need to catch the case when the user saves with a different name, because then we must pause the player.
		/// </summary>
		internal void App_DocumentBeforeSave( Document Doc, ref bool SaveAsUI, ref bool Cancel )
		{
			if ( null == ThisDocument )
				return;
			if ( Doc != ThisDocument )
				return;

			BUserCanceledSavingDialog = false;
			// Read before the try; a null PlayerWrapper counts as not read-only.
			bool bModePlayReadOnlyBackup = TranscriberLogic.PlayerWrapper != null && TranscriberLogic.PlayerWrapper.MbModePlayReadOnly;

			try
			{
				// Stays true during the explicit Save below; the finally block always clears it.
				m_bSaving = true;
				if ( null != TranscriberLogic.PlayerWrapper )
				{
					if ( SaveAsUI && TranscriberLogic.LetSaveCustomName ) 
						// save with a different name, stop the player
						PausePlayer();

					if ( TranscriberLogic.PlayerWrapper.MbModePlayReadOnly )
						TranscriberLogic.TranscriberUi.SetReadOnlyMode( !bModePlayReadOnlyBackup );
				}

				TranscriberLogic.TemplateOn.Saved = true;
				if ( SaveAsUI )
				{
					if ( TranscriberLogic.LetSaveCustomName )
					{
						// Ask for a file name
						Dialog dlgSaveAs = ThisApplication.Dialogs[ WdWordDialog.wdDialogFileSaveAs ];
						// A default name: the transcriptor's file name without extension
						String sDefaultName = Path.GetFileNameWithoutExtension( TranscriberLogic.PlayerWrapper.FileName );
						// An audio file "interview.mp3" gives the default name "interview.doc".
						sDefaultName += ".doc";
						DlgsPropsMethods.DlgSetProperty(dlgSaveAs, "Name", sDefaultName);
						object oDummy = Type.Missing;
						// Show returns 0 or -2 when the user cancels; any other value means a name
						// was chosen and the save itself happens in a later event.
						switch ( dlgSaveAs.Show( ref oDummy ) )
						{
							case -2:// Word 2000 - Cancel button
							case 0:	 // User pressed Cancel
								BUserCanceledSavingDialog = true;
								break;
							default: // User pressed <OK> (or <Yes>)
									 // Let the save name for a later event
								break;
						} // switch
					} // if (TranscriberLogic.LetSaveCustomName)
					else
					{
						try
						{ // m_bSaving has to be true here, otherwise wrong text in file
							ThisDocument.Save();
						}
						catch ( Exception )
						{
						}
					}
					// Word's own save is always suppressed when SaveAsUI is set; the save is done
					// here or left to the dialog.
					Cancel = true;
				}
			}
			catch ( Exception e )
			{
				// On any error the save is treated as cancelled so Word does not save either.
				BUserCanceledSavingDialog = true;
				Cancel = true;
				TranscriberLogic.Error( e.Message + " App_DocumentBeforeSave error", e.Source );
			}
			finally
			{
				m_bSaving = false;
			}
			// Restores the read-only mode captured on entry if anything in the try changed it.
			if ( TranscriberLogic.PlayerWrapper != null && bModePlayReadOnlyBackup != TranscriberLogic.PlayerWrapper.MbModePlayReadOnly )
				TranscriberLogic.TranscriberUi.SetReadOnlyMode( bModePlayReadOnlyBackup );
		} // App_DocumentBeforeSave

		#endregion

		#region private helper methods

		private void PausePlayer()
		{
			if ( TranscriberLogic.PlayerWrapper != null &&
				 TranscriberLogic.PlayerWrapper.PlayerAction == TranscriberPlayerWrapper.PlayerActions.Playing )
			{
				// Only acts while playing; a stopped or already paused player is left alone.
				TranscriberLogic.SetRewindStateNone();
				TranscriberLogic.PlayerWrapper.PlayerPause( false );
				// Gives the player time to pause and the message loop a chance to process it
				// before Word continues.
				System.Threading.Thread.Sleep( 300 );
				System.Windows.Forms.Application.DoEvents();
			}
		}

		#endregion
	} // class AppEvents

	public class PositionEventArgs : EventArgs
	{
		public int Position { get; private set; }

		public PositionEventArgs( int position )
		{
			Position = position;
		}
	}

	public class RecordFileEventArgs : EventArgs
	{
		public string FilePath { get; private set; }

		public RecordFileEventArgs( string path )
		{
			FilePath = path;
		}
	}
}
