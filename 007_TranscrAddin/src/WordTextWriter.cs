/*
 * Writes speech recognition results and progress into the active Word document. Output is queued
 * through PlayerBeginInvoke, and WriteOutputInternal then replaces the span between a Word
 * bookmark and the end of the last written text. Interim text is therefore rewritten on each call,
 * while text from final results is fixed by moving the bookmark past it. The cached positions are
 * shared across calls, and PrepareForNewSession sets them from the cursor before a session writes
 * output. Progress and errors go to TranscriberUi, and a fatal error also cancels recognition.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ASRInteraction;
using ASRInteraction.CustomEventArgs;
using log4net;
using Microsoft.Office.Interop.Word;
using TranscrAddin.Logic;
using TranscrAddin.Properties;


namespace TranscrAddin
{
	public class WordTextWriter : IOutputWriter
	{
        /// <summary>
        /// Name of the Word bookmark that marks where rewritable, non-final text begins.
        /// </summary>
        private const string FINAL_BOOKMARK = "FINAL_BM";
        internal static readonly ILog Logger = LogManager.GetLogger("WordTextWriter");
        private readonly TranscriberLogic _transcriberLogic;
        
        /// <summary>
        /// Last speaker whose title was written; 0 after PrepareForNewSession, so the first
        /// positive speaker number gets a title.
        /// </summary>
        private int _currentDictor;
        private int _currentTextPosition;
        /// <summary>
        /// Cached bookmark start, compared with the live bookmark to detect text the user inserted
        /// or removed before it.
        /// </summary>
        private int _finalBookmarkPosition;
        private Bookmark _finalBookmark;

	    public WordTextWriter(TranscriberLogic transcriberLogic)
		{
		    _transcriberLogic = transcriberLogic;
        }

        #region Implementation of IOutputWriter

        public void ReportFirstChannelStep(int timeInMilliseconds)
	    {
	        // The double cast avoids integer division: 30000 ms with a FileLength of 120000 gives
	        // 0.25 * 100 = 25.
	        int i = (int)((double)timeInMilliseconds / _transcriberLogic.FileLength * 100d);
	        ReportProgress(Resources.FirstChannelStep_Progress, i);
	    }

	    public void ReportSecondChannelStep(int timeInMilliseconds)
	    {
            int i = (int)((double)timeInMilliseconds / _transcriberLogic.FileLength * 100d);
	        ReportProgress(Resources.SecondChannelStep_Progress, i);
	    }

	    public void WriteError(string text, bool fatal)
	    {
	        // A fatal error stops recognition before the modal box appears; a non-fatal one is
	        // shown as the state text, and the -1 leaves the progress bar unchanged.
	        if (fatal)
	        {
	            _transcriberLogic.CancelRecognize();
	            MessageBox.Show(text, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
	        }
	        else
	        {
	            ReportProgress(text, -1);
	        }
	    }

	    public void WriteOutput(ITranscriberResult[] phrase, int dictorNumber)
        {
            // The caller returns at once, and the document is edited later on the thread that
            // PlayerBeginInvoke marshals to.
            _transcriberLogic.TranscriberUi.PlayerBeginInvoke(new MethodInvoker(() => WriteOutputInternal(phrase, dictorNumber)));
        }
        #endregion

        #region Implementation

	    public void ReportProgress (object state, int progress)
        {
            
            // Values above 100 are clamped; negative values skip the progress bar but still update
            // the state text.
            if (progress > 100)
                progress = 100;
            if (progress >= 0)
                _transcriberLogic.TranscriberUi.SetRecognitionProgress(progress);
            _transcriberLogic.TranscriberUi.SetRecognitionState(state.ToString());

        }

        private void WriteOutputInternal (ITranscriberResult[] phrase, int dictorNumber)
        {
            if (phrase.Length == 0)
                return;
            if (phrase.All(x => String.IsNullOrEmpty(x.Text)))
                return;
            StringBuilder sb = new StringBuilder();
            
            // Collapses a user's selection so that it is not replaced by recognized text.
            if(_transcriberLogic.ThisDocument.ActiveWindow.Selection.Start != _transcriberLogic.ThisDocument.ActiveWindow.Selection.End)
                _transcriberLogic.ThisDocument.ActiveWindow.Selection.Collapse(WdCollapseDirection.wdCollapseEnd);
            int diff;
            try
            {
                // Word moves bookmarks when text is edited before them. If the bookmark moved from
                // 100 to 105, diff is 5, and both cached positions shift by 5.
                diff = _finalBookmark.Start - _finalBookmarkPosition;
                _finalBookmarkPosition += diff;
                _currentTextPosition += diff;
            }
            catch (Exception except)
            {
                Logger.Error("Moving start bookmarks", except);
            }
            try
            {
                Logger.DebugFormat("Cursor position changed {0} to {1}", _currentTextPosition, _transcriberLogic.ThisDocument.ActiveWindow.Selection.End);
                if (_finalBookmarkPosition > _currentTextPosition)
                    MoveFinalBookmark();
                _transcriberLogic.ThisDocument.Range(_finalBookmarkPosition, _currentTextPosition).Select();
            }
            catch (Exception e)
            {
                // If the range cannot be selected, the end is clamped to the document length and
                // the bookmark is re-anchored before retrying.
                if (_currentTextPosition > _transcriberLogic.ThisDocument.Characters.Count)
                    _currentTextPosition = _transcriberLogic.ThisDocument.Characters.Count-1;
                Logger.InfoFormat("characters count = {0}", _transcriberLogic.ThisDocument.Characters.Count);
                Logger.Error(e);
                MoveFinalBookmark();
                _transcriberLogic.ThisDocument.Range(_finalBookmarkPosition, _currentTextPosition).Select();
            }
            try
            {
                foreach (ITranscriberResult str in phrase)		
                    if(!String.IsNullOrEmpty(str.Text))
                        sb.Append(str.Text).Append(" ");
                
                string text = sb.ToString();  
                // Unchanged interim text is not rewritten, and a title is written only when a
                // positive speaker number changes.
                if (!string.IsNullOrWhiteSpace(text) && !_transcriberLogic.ThisDocument.ActiveWindow.Selection.Text.Equals(text))
                {
                    if(_currentDictor != dictorNumber && dictorNumber > 0)
                        WriteTitle(dictorNumber);
                    _transcriberLogic.ThisDocument.ActiveWindow.Selection.Text = text;
                }
                foreach (ITranscriberResult result in phrase)
                {
                    if (!String.IsNullOrEmpty(result.Text) && result.ResultType == ResultType.Final)
                    {
                        if (!_transcriberLogic.PlayerWrapper.MbOtherSoundFileOpened)
                        {
                            _transcriberLogic.BookmarksUiLogic.AddBookmark(result.Begin,
                                result == phrase.First());
                            _transcriberLogic.TranscriberUi.AssureCursorVisible();
                            // Skips this result's text plus the space appended after it, so its
                            // bookmark and the final bookmark land after it.
                            _transcriberLogic.ThisDocument.ActiveWindow.Selection.Start += result.Text.Length + 1;
                            _transcriberLogic.ThisDocument.ActiveWindow.Selection.Collapse(
                                WdCollapseDirection.wdCollapseStart);
                        }
                        
                        MoveFinalBookmark();
                        _currentDictor = dictorNumber;
                    }
                }
                _transcriberLogic.ThisDocument.ActiveWindow.Selection.Collapse(WdCollapseDirection.wdCollapseEnd);
                _transcriberLogic.TranscriberUi.AssureCursorVisible();
                _currentTextPosition = _transcriberLogic.ThisDocument.ActiveWindow.Selection.End;
            }
            catch (Exception e)
            {
                Logger.Error("OutputWriter error", e);
            }
        }

	    
        private void MoveFinalBookmark ()
        {
            Range r = _transcriberLogic.ThisDocument.ActiveWindow.Selection.Range;
            _finalBookmarkPosition = r.Start;
            try
            {
                // Throws while _finalBookmark is null or invalid; the catch then adds a new
                // bookmark at the same spot.
                _finalBookmark.Start = _finalBookmark.End = r.Start;
                Logger.DebugFormat("{0} bookMark already exists", FINAL_BOOKMARK);
            }
            catch (Exception)
            {
                Logger.DebugFormat("{0} trying to add", FINAL_BOOKMARK);
                object o = (object)r;
                _finalBookmark = _transcriberLogic.ThisDocument.Bookmarks.Add(FINAL_BOOKMARK, ref o);
                _finalBookmark.Start = _finalBookmark.End = r.Start;
            }
        }

	    public void WriteTitle (int dictorNumber)
        {
            _transcriberLogic.ThisDocument.ActiveWindow.Selection.TypeParagraph();
            // Even speaker numbers are coloured blue-gray and odd ones black; names are looked up
            // zero-based, so speaker 1 uses index 0.
            _transcriberLogic.ThisDocument.ActiveWindow.Selection.Font.Color = dictorNumber % 2 == 0 ? WdColor.wdColorBlueGray : WdColor.wdColorBlack;
            string dictorName = _transcriberLogic.GetSpeakerName(dictorNumber - 1) + ": ";

            _transcriberLogic.ThisDocument.ActiveWindow.Selection.TypeText(dictorName);
        }
	    #endregion

        public void PrepareForNewSession ()
        {
            _currentDictor = 0;
            MoveFinalBookmark();
            _currentTextPosition = _transcriberLogic.ThisDocument.ActiveWindow.Selection.End;
        }


    }

}
