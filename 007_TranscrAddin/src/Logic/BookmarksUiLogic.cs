/*
 * Keeps Word bookmarks that tie text positions to audio player positions: each marker's name is a
 * fixed prefix followed by the play position in milliseconds. During playback, AddBookMarkIfNeed
 * drops a marker at the caret after time throttles, and CanInsertBookMarkThere checks the
 * neighbouring markers, possibly deleting out-of-order ones. AddBookmark places a marker for an
 * explicit position with lighter checks. Lookups by text scan every document bookmark, while
 * lookups by play position use a cache that CreateTempBookmarkCollection rebuilds at most every
 * two seconds unless forced. GotoText uses that cache to move the selection to the text for a play
 * position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using LogLib;
using Microsoft.Office.Interop.Word;

namespace TranscrAddin.Logic
{
    public partial class BookmarksUiLogic
    {
        /// <summary>
        /// Used only in LeftBmIsTooClose: a left marker closer than this in characters triggers the
        /// stricter alternate time check.
        /// </summary>
        internal const int MIN_BOOKMARKS_CHAR_DISTANCE = 20;		// not less than 20 chars between bookmarks despite of msec distance

        /// <summary>10 sec</summary>
        internal const int ALT_BOOKMARKS_MSEC_DISTANCE_FROM_LEFT = 10000; // if cursor is not in the end of word (displaced from the end to the left) we have alternate bm addition conditions: ps for words < 3 sec alt dist to left is set to 10 seconds

        private const int FIND_BOOKMARK_DISPLACEMENT_SYMBOLS = 10;

        /// <summary>
        /// When the text gap is under MIN_BOOKMARKS_CHAR_DISTANCE, a caret less than this many
        /// characters past the left marker's start, that is at or before it, always counts as too
        /// close.
        /// </summary>
        internal const int ALT_BOOKMARKS_CHAR_DISTANCE_FROM_LEFT = 1; //alternate 1 char

        /// <summary>
        /// In CanInsertBookMarkThere, an out-of-order neighbour whose play position is within this
        /// many milliseconds of the current one blocks the insertion instead of being deleted.
        /// </summary>
        private const int INTERVAL_ALLOWING_CONFLICT_DELETIONS = 10000; // 10 sec

        /// <summary>
        /// Marker names are this prefix followed by the play position in milliseconds;
        /// IsPlayerBookmark and PlayerPosFromBookmark depend on that layout.
        /// </summary>
        internal const string BOOKMARK_PREFIX = @"player_bm_";

        private const double TEMP_BOOKMARK_COLLECTION_UPDATE_PERIOD = 2000; // msecs. смысл временного кэша: fast search cache for search during player playback - now it used during playing

        private const int MAX_BOOKMARK_COUNT = 1000;

        /// <summary>
        /// Cache from play position to marker, filled in ascending position order by
        /// CreateTempBookmarkCollection. The sound lookups walk it in that order and stop at the
        /// first larger key. It is null until first built and again after DeleteAllPlayerBookmarks.
        /// </summary>
        private Dictionary<int, Bookmark> m_tempBookmarks;
        /// <summary>
        /// Environment.TickCount value, in milliseconds, at the last cache rebuild.
        /// </summary>
        private double m_currentTempBookmarkUpdate;

        private readonly TranscriberPlayerWrapper _playerWrapper;

        private readonly ILog Logger = LogLib.Logger.GetLogger("BookmarksUiLogic");

        /// <summary>
        /// Play position of the last successful automatic addition. Starting at one below minus the
        /// minimum distance lets a first addition at position 0 pass the throttle, since 0 &lt; -1
        /// is false.
        /// </summary>
        internal int m_nLastBmAdditionTime = -TranscriberLogic.MinBookmarksMsecDistance - 1;
        /// <summary>
        /// Play position of the last addition attempt; -2001 likewise lets the 2000 ms try throttle
        /// pass at position 0.
        /// </summary>
        internal int m_nLastBmAdditionTry = -2001;

        public BookmarksUiLogic(TranscriberPlayerWrapper playerWrapper, Document thisDoc)
        {
            _playerWrapper = playerWrapper;
            ThisDocument = thisDoc;
        }

        /// <summary>
        /// Parses the number after the prefix, e.g. player_bm_00012345 gives 12345. Int32.Parse
        /// throws if the rest of the name is not an integer, so only names accepted by
        /// IsPlayerBookmark should reach it.
        /// </summary>
        internal static int PlayerPosFromBookmark(Bookmark bookmark)
        {
            return (int)Int32.Parse(bookmark.Name.Substring(BOOKMARK_PREFIX.Length));
        }

        internal static bool IsPlayerBookmark(Bookmark bookmark)
        {
            return bookmark.Name.StartsWith(BOOKMARK_PREFIX);
        }

        /// <summary>
        /// Takes a position in seconds, sets the player to it in milliseconds and reports whether
        /// the whole-second position changed. If the player rejects the value, playerPosition is
        /// overwritten with the player's current second. E.g. player at 12400 ms and input 15: 12
        /// before, 15 after, so it returns true.
        /// </summary>
        internal bool ParsePlayerPosFromEdit(ref int playerPosition)
        {
            var prevPlayerPosition = _playerWrapper.CurrentPosition / 1000;
            try
            {
                _playerWrapper.CurrentPosition = (int)(1000 * playerPosition);
            }
            catch (Exception) //player input error
            {
                playerPosition = _playerWrapper.CurrentPosition / 1000;
            }
            return prevPlayerPosition != _playerWrapper.CurrentPosition / 1000;
        }

        /// <summary>
        /// position is in milliseconds and bookmarksAverageLatency in seconds, so 30000 and 2 start
        /// the search at 28000. The caret goes to the cached marker at or before that play
        /// position, or to the document start when there is none or the cache is not built.
        /// </summary>
        internal void GotoText(int bookmarksAverageLatency, int position)
        {
            try
            {
                var startPosSearch = position - bookmarksAverageLatency*1000;
                Bookmark rightBookmark;
                var nextBookmark = GetBookmarksForSound(startPosSearch, out rightBookmark);
                ThisDocument.ActiveWindow.Selection.Start = nextBookmark != null ? nextBookmark.Start : ThisDocument.Content.Start;
                // In read-only playback the span up to the next marker, or to the document end, is
                // selected, and position 0 collapses it onto the document start. Otherwise the
                // selection is collapsed at its start.
                if (_playerWrapper.MbModePlayReadOnly)
                {
                    if (rightBookmark != null)
                        ThisDocument.ActiveWindow.Selection.End = position == 0 ? ThisDocument.Content.Start : rightBookmark.Start;
                    else
                        ThisDocument.ActiveWindow.Selection.End = position == 0 ? ThisDocument.Content.Start : ThisDocument.Content.End;
                }
                else
                    ThisDocument.ActiveWindow.Selection.End = ThisDocument.ActiveWindow.Selection.Start;
            }
            catch (Exception ex)
            {
                Logger.ErrorFormat(ex.Message + " GotoText error {0}", ex.StackTrace);
            }
        }


        protected Document ThisDocument { get; private set; }

        /// <summary>
        /// Decides whether an out-of-order left marker may be removed. It is true when no marker
        /// precedes it in the text, or when the preceding one has a play position not after the
        /// current one and is not too close to the caret. The preceding marker is returned through
        /// the ref argument, and any error gives false.
        /// </summary>
        private bool CanDeleteLeftBookmarkBecauseItsSingle(int nCursorPos, Bookmark bookmarkLeft, ref Bookmark bookmarkPrevLeft)
        {
            try
            {
                var nLeftBookMarkStart = bookmarkLeft.Start;
                // Searching from one character before the left marker's start finds the marker
                // preceding it rather than the left marker itself.
                bookmarkPrevLeft = GetLeftBookmarkForText(nLeftBookMarkStart - 1);

                if (bookmarkPrevLeft != null)
                {
                    var nPrevLeftPlayerPos = PlayerPosFromBookmark(bookmarkPrevLeft);

                    if (_playerWrapper.CurrentPosition < nPrevLeftPlayerPos)
                    {
                        return false;
                    }

                    if (!LeftBmIsTooClose(nCursorPos, nPrevLeftPlayerPos, bookmarkPrevLeft))
                    {
                        return true; //DELETE!!! LEFT IS DEPRECATED
                    }
                }
                else
                    return true;
            }
            catch (Exception ex)
            {
                TranscriberLogic.Error(ex.Message + " DeleteLeftBookmarkBecauseItsSingle error" + nCursorPos, ex.Source);
            }
            return false;
        }

        /// <summary>
        /// Mirror of the left check. It is true when no marker follows the right one in the text,
        /// or when the following one has a play position not before the current one and is not too
        /// close in time. The following marker is returned through the ref argument, and any error
        /// gives false.
        /// </summary>
        private bool CanDeleteRightBookmarkBecauseItsSingle(int nCursorPos, Bookmark bookmarkRight, ref Bookmark bookmarkNextRight)
        {
            try
            {
                var nRightBookMarkStart = bookmarkRight.Start;
                bookmarkNextRight = GetRightBookmarkForText(nRightBookMarkStart + 1); //+1 to make sure next is returned

                if (bookmarkNextRight != null)
                {
                    var nNextRightPlayerPos = PlayerPosFromBookmark(bookmarkNextRight);
                    if (_playerWrapper.CurrentPosition > nNextRightPlayerPos)
                    {
                        return false;
                    }

                    if (!RightBmIsTooClose(nNextRightPlayerPos))
                        return true; //DELETE!!! RIGHT IS DEPRECATED
                }
                else
                    return true;
            }
            catch (Exception ex)
            {
                TranscriberLogic.Error(ex.Message + " DeleteRightBookmarkBecauseItsSingle error" + nCursorPos, ex.Source);
            }
            return false;
        }

        /// <summary>
        /// Checks the markers on either side of the caret and, when allowed, deletes those whose
        /// play position is out of order, so a true result can come with deletions. A neighbour in
        /// order (left earlier, right later in play time) blocks only if it is too close. An
        /// out-of-order neighbour blocks if within INTERVAL_ALLOWING_CONFLICT_DELETIONS of the
        /// current position; otherwise it is marked for deletion. E.g. at 50000 ms a left marker at
        /// 55000 blocks, while one at 70000 is marked.
        /// </summary>
        private bool CanInsertBookMarkThere(int nCursorPos)
        {
            var bookmarkRight = GetRightBookmarkForText(nCursorPos);
            var bookmarkLeft = GetLeftBookmarkForText(nCursorPos);

            var nRightPlayerPos = -1;
            var nLeftPlayerPos = -1;

            var bLeftCanBeDeletedBecauseSingle = false;
            var bRightCanBeDeletedBecauseSingle = false;

            if (bookmarkLeft != null)
            {
                nLeftPlayerPos = PlayerPosFromBookmark(bookmarkLeft);
                if (nLeftPlayerPos < _playerWrapper.CurrentPosition)
                {
                    if (LeftBmIsTooClose(nCursorPos, nLeftPlayerPos, bookmarkLeft))
                        return false;
                }
                else
                {
                    if (nLeftPlayerPos - _playerWrapper.CurrentPosition < INTERVAL_ALLOWING_CONFLICT_DELETIONS)
                        return false; // here is forbiddance to RE_add just deleted bookmark 
                    bLeftCanBeDeletedBecauseSingle = true;
                }
            }

            if (bookmarkRight != null)
            {
                nRightPlayerPos = PlayerPosFromBookmark(bookmarkRight);
                if (nRightPlayerPos > _playerWrapper.CurrentPosition)
                {
                    if (RightBmIsTooClose(nRightPlayerPos))
                        return false;
                }
                else
                {
                    if (_playerWrapper.CurrentPosition - nRightPlayerPos < INTERVAL_ALLOWING_CONFLICT_DELETIONS)
                        return false; // here is forbiddance to RE_add just deleted bookmark  
                    bRightCanBeDeletedBecauseSingle = true;
                }
            }

            // Both deletion candidates are checked before either is deleted, so a refusal leaves
            // the document unchanged.
            if (bLeftCanBeDeletedBecauseSingle)
            {
                Bookmark bookmarkPrevLeft = null;
                if (!CanDeleteLeftBookmarkBecauseItsSingle(nCursorPos, bookmarkLeft, ref bookmarkPrevLeft))
                    return false;
            }

            if (bRightCanBeDeletedBecauseSingle)
            {
                Bookmark bookmarkNextRight = null;
                if (!CanDeleteRightBookmarkBecauseItsSingle(nCursorPos, bookmarkRight, ref bookmarkNextRight))
                    return false;
            }

            // else do stuff:
            // delete too close bookmarks first
            if (bLeftCanBeDeletedBecauseSingle)
            {
                Logger.Info(bookmarkLeft.Name + " мешала слева на позиции " + bookmarkLeft.Start + ", мы её убрали, чтобы создать метку " + MakeBookMarkName(_playerWrapper.CurrentPosition) + " на позиции " + nCursorPos);
                bookmarkLeft.Delete();
            }
            if (bRightCanBeDeletedBecauseSingle)
            {
                Logger.Info(bookmarkRight.Name + " мешала справа на позиции " + bookmarkRight.Start + ", мы её убрали, чтобы создать метку " + MakeBookMarkName(_playerWrapper.CurrentPosition) + " на позиции " + nCursorPos);
                bookmarkRight.Delete();
            }

            return true;
        }

        /// <summary>
        /// Only play time matters on the right: the marker is too close when it is less than
        /// MinBookmarksMsecDistance ahead of the current position.
        /// </summary>
        private bool RightBmIsTooClose(int nRightPlayerPos)
        {
            if (nRightPlayerPos < _playerWrapper.CurrentPosition + TranscriberLogic.MinBookmarksMsecDistance)
                return true;
            return false;
        }

        /// <summary>
        /// Too close when the play-time gap is under MinBookmarksMsecDistance. When the caret is
        /// also fewer than 20 characters past the marker, it is too close under 10000 ms, or when
        /// the caret is at or before the marker's start. E.g. 5 characters and 8000 ms apart is too
        /// close, and 5 characters and 12000 ms is not, assuming both gaps pass the
        /// minimum-distance test.
        /// </summary>
        private bool LeftBmIsTooClose(int nCursorPos, int nLeftPlayerPos, Bookmark bookmarkLeft)
        {
            if (_playerWrapper.CurrentPosition - nLeftPlayerPos < TranscriberLogic.MinBookmarksMsecDistance)
                return true;

            if (nCursorPos - bookmarkLeft.Start < MIN_BOOKMARKS_CHAR_DISTANCE)
            {
                if (_playerWrapper.CurrentPosition - nLeftPlayerPos < ALT_BOOKMARKS_MSEC_DISTANCE_FROM_LEFT)
                    return true;
                if (nCursorPos - bookmarkLeft.Start < ALT_BOOKMARKS_CHAR_DISTANCE_FROM_LEFT)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Called during playback to tag the caret with the current play position. It gives up in
        /// read-only mode, when another sound file is open, within MinBookmarksMsecDistance after
        /// the last success, within 2000 ms after the last try, and when text is selected. Each
        /// throttle applies only while the position is at or after the recorded one, so seeking
        /// backwards lifts it.
        /// </summary>
        internal void AddBookMarkIfNeed()
        {
            if (_playerWrapper.MbModePlayReadOnly || _playerWrapper.MbOtherSoundFileOpened)
                return;

            if (_playerWrapper.CurrentPosition < m_nLastBmAdditionTime + TranscriberLogic.MinBookmarksMsecDistance &&
                _playerWrapper.CurrentPosition >= m_nLastBmAdditionTime)
                return;

            if (_playerWrapper.CurrentPosition < m_nLastBmAdditionTry + 2000 &&
                _playerWrapper.CurrentPosition >= m_nLastBmAdditionTry)
                return;

            // The try is recorded before the checks below, so a refused or failed attempt still
            // delays the next one by 2000 ms.
            m_nLastBmAdditionTry = _playerWrapper.CurrentPosition;

            try
            {
                var rngCurrentSelection = ThisDocument.ActiveWindow.Selection.Range;
                if (rngCurrentSelection.End - rngCurrentSelection.Start > 0)
                {
                    Logger.Warn("AddBookMarkIfNeed выделение не пусто!");
                    return;
                }

                var strName = MakeBookMarkName(_playerWrapper.CurrentPosition);


                // Reading Count only probes whether the collection is reachable; the value is not
                // used.
                try
                {
                    int bookMarksCount = ThisDocument.Bookmarks.Count;
                    ++bookMarksCount;
                }
                catch (Exception)
                {
                    Logger.Warn("ThisDocument.Bookmarks unavailable");
                    return;
                }

                if (ThisDocument.Bookmarks.Exists(strName))
                {
                    Logger.Warn(strName + " bookMark already exists");
                }
                else
                {
                    // Neighbour checks and possible deletions happen only for a new name. The
                    // marker is anchored at the empty caret range, and only a success advances
                    // m_nLastBmAdditionTime.
                    if (CanInsertBookMarkThere(rngCurrentSelection.End))
                    {
                        object oRange = rngCurrentSelection; //we need to pass object so no cast is possible

                        ThisDocument.Bookmarks.Add(strName, ref oRange);
                        m_nLastBmAdditionTime = _playerWrapper.CurrentPosition;
                        Logger.Debug(strName + " added");
                    }
                }
            }
            catch (Exception ex)
            {
                TranscriberLogic.Error(ex);
            }
        }

        /// <summary>
        /// Pads to eight digits, so 12345 becomes player_bm_00012345; longer numbers keep all their
        /// digits.
        /// </summary>
        private static string MakeBookMarkName(int nPlayerPos)
        {
            return BOOKMARK_PREFIX + nPlayerPos.ToString("00000000");
        }

        /// <summary>
        /// Places a marker for an explicit play position over the current selection, which may be
        /// non-empty. Unlike AddBookMarkIfNeed, it skips the neighbour checks, and its throttle
        /// applies only when the last try is positive and isForce is false. It returns true once
        /// Bookmarks.Add is called, even if that returns null, and false when throttled, when the
        /// collection is unreachable or when the name exists.
        /// </summary>
        internal bool AddBookmark(int position, bool isForce = false)
        {
            if (position < m_nLastBmAdditionTry + TranscriberLogic.MinBookmarksMsecDistance &&
                position >= m_nLastBmAdditionTry && m_nLastBmAdditionTry > 0 && !isForce)
                return false;

            m_nLastBmAdditionTry = position;

            string strName = MakeBookMarkName(position);

            var rngCurrentSelection = ThisDocument.ActiveWindow.Selection.Range;

            Logger.DebugFormat("rng={{{0};{1}}}", rngCurrentSelection.Start, rngCurrentSelection.End);

            int bookMarksCount;

            try
            {
                bookMarksCount = ThisDocument.Bookmarks.Count;
                ++bookMarksCount;
            }
            catch (Exception)
            {
                Logger.Warn("ThisDocument.Bookmarks unavailable");
                return false;
            }

            if (ThisDocument.Bookmarks.Exists(strName))
            {
                Logger.Warn(strName + " bookMark already exists");
            }
            else
            {
                Logger.Debug(strName + " trying to add");

                object oRange = rngCurrentSelection; //we need to pass object so no cast is possible

                var addResult = ThisDocument.Bookmarks.Add(strName, ref oRange);
                if (addResult != null)
                {
                    Logger.Debug(strName + " added");
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Deletes the right marker and nulls the reference when it does not start after the left
        /// one in the text, or when its play position is not later; returns whether it deleted. The
        /// left marker is never touched.
        /// </summary>
        private bool DeleteRightBookmarkIfIncorrect(ref Bookmark leftBookmark, ref Bookmark rightBookmark)
        {
            if (leftBookmark.Start >= rightBookmark.Start)
            {
                rightBookmark.Delete();
                rightBookmark = null;
                return true;
            }

            var nLeftPlayerPos = PlayerPosFromBookmark(leftBookmark);
            var nRightPlayerPos = PlayerPosFromBookmark(rightBookmark);

            if (nLeftPlayerPos >= nRightPlayerPos)
            {
                Logger.Warn("Bookmark '" + rightBookmark.Name + "' deleted on player pos " + nRightPlayerPos + " because to the left exists '" + leftBookmark.Name);
                rightBookmark.Delete();
                rightBookmark = null;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Like GetBookmarksForSound, but it compares text starts while walking the cache in play
        /// order. The right marker is the first entry starting after the caret, and the result is
        /// the entry walked just before it. A right marker with nothing before it is dropped, and
        /// entries whose Start cannot be read are skipped.
        /// </summary>
        private Bookmark GetBookmarksForTextUsingTempBMCollection(int nCursorPos, out Bookmark rightBookmark)
        {
            rightBookmark = null;

            if (m_tempBookmarks == null)
                return null;

            try
            {
                Bookmark prevBookmark = null;
                foreach (var tab in m_tempBookmarks)
                {
                    try
                    {
                        if (tab.Value.Start > nCursorPos)
                        {
                            rightBookmark = tab.Value;
                            break;
                        }
                        prevBookmark = tab.Value;
                    }
                    catch
                    {
                    }
                }
                if (prevBookmark == null)
                    rightBookmark = null;

                return prevBookmark;
            }
            catch (Exception ex)
            {
                TranscriberLogic.Error(ex.Message + " GetBookmarksForTextUsingTempBMCollection error" + nCursorPos, ex.Source);
            }

            return null;
        }

        /// <summary>
        /// Returns the cached marker with the largest play position at or below nPlayerPos and sets
        /// rightBookmark to the next one. With keys 1000, 5000 and 9000: 6000 gives 5000 and 9000,
        /// 500 gives null and 1000, and 9500 gives 9000 and null. Both are null while the cache is
        /// not built.
        /// </summary>
        internal Bookmark GetBookmarksForSound(int nPlayerPos, out Bookmark rightBookmark)
        {
            rightBookmark = null;

            if (m_tempBookmarks == null)
                return null;

            Bookmark prevBookmark = null;
            foreach (var tab in m_tempBookmarks)
            {
                try
                {
                    if (tab.Key > nPlayerPos)
                    {
                        rightBookmark = tab.Value;
                        break;
                    }
                    prevBookmark = tab.Value;
                }
                catch
                {
                }
            }
            return prevBookmark;
        }

        /// <summary>
        /// Returns only the right-hand result of GetBookmarksForSound; the next method returns only
        /// the left-hand one.
        /// </summary>
        private Bookmark GetRightBookmarkForSound(int nPlayerPos)
        {
            Bookmark rightBookmark;
            GetBookmarksForSound(nPlayerPos, out rightBookmark);
            return rightBookmark;
        }
        private Bookmark GetLeftBookmarkForSound(int nPlayerPos)
        {
            Bookmark rightBookmark;
            return GetBookmarksForSound(nPlayerPos, out rightBookmark);
        }

        /// <summary>
        /// Play position of the nearest marker at or before the text position, or -1 when there is
        /// none; GetRightPlayerPosForText does the same for the first marker after it.
        /// </summary>
        internal int GetLeftPlayerPosForText(int nPosition)
        {
            var leftBookmarkForText = GetLeftBookmarkForText(nPosition);
            if (leftBookmarkForText != null)
            {
                var leftPlayerPosForText = PlayerPosFromBookmark(leftBookmarkForText);
                Logger.Debug("For position " + nPosition + " found left bm + " + leftBookmarkForText.Name + " on " + leftPlayerPosForText);
                return leftPlayerPosForText;
            }

            return -1;
        }

        internal int GetRightPlayerPosForText(int nPosition)
        {
            var rightBookmarkForText = GetRightBookmarkForText(nPosition);
            if (rightBookmarkForText != null)
            {
                var rightPlayerPosForText = PlayerPosFromBookmark(rightBookmarkForText);
                Logger.Debug("For position " + nPosition + " found Right bm + " + rightBookmarkForText.Name + " on " + rightPlayerPosForText);
                return rightPlayerPosForText;
            }

            return -1;
        }

        /// <summary>
        /// The player marker starting at or before the text position that starts last, or null.
        /// </summary>
        internal Bookmark GetLeftBookmarkForText(int nCursorPos)
        {
            Bookmark left = null;
            foreach (var bookmark in GetPlayerBookmarks())
            {
                // On equal starts the later marker in enumeration wins, and each call scans every
                // document bookmark.
                if (bookmark.Start <= nCursorPos && (left == null || bookmark.Start >= left.Start))
                    left = bookmark;
            }
            return left;
        }

        /// <summary>
        /// The player marker starting after the text position that starts first, or null.
        /// </summary>
        internal Bookmark GetRightBookmarkForText(int nCursorPos)
        {
            Bookmark right = null;
            foreach (var bookmark in GetPlayerBookmarks())
            {
                // Strictly after the position, so a marker exactly at the caret counts as left,
                // never right; on equal starts the first one found is kept.
                if (bookmark.Start > nCursorPos && (right == null || bookmark.Start < right.Start))
                    right = bookmark;
            }
            return right;
        }

        internal bool ThereArePlayerBookmarks()
        {
            return GetPlayerBookmarks().Count > 0;
        }

        /// <summary>
        /// The cache is cleared as well, so sound lookups return null until
        /// CreateTempBookmarkCollection runs again.
        /// </summary>
        internal void DeleteAllPlayerBookmarks()
        {
            var playerBookmarks = GetPlayerBookmarks();
            foreach (var bookmark in playerBookmarks)
                bookmark.Delete();
            m_tempBookmarks = null;
            Logger.Info(playerBookmarks.Count + " player bookmarks deleted");
        }

        /// <summary>
        /// Refills the cache of player markers by play position, in ascending order; without
        /// bForceUpdate a cache younger than TEMP_BOOKMARK_COLLECTION_UPDATE_PERIOD is kept.
        /// </summary>
        internal void CreateTempBookmarkCollection(bool bForceUpdate)
        {
            double now = Environment.TickCount;
            if (!bForceUpdate && m_tempBookmarks != null && now - m_currentTempBookmarkUpdate < TEMP_BOOKMARK_COLLECTION_UPDATE_PERIOD)
                return;

            var tempBookmarks = new Dictionary<int, Bookmark>();
            // Sorting by parsed position sets the insertion order the lookups rely on. Names that
            // parse to the same number keep the last one, and a name with a non-numeric suffix
            // throws here, leaving the old cache in place.
            foreach (var bookmark in GetPlayerBookmarks().OrderBy(PlayerPosFromBookmark))
                tempBookmarks[PlayerPosFromBookmark(bookmark)] = bookmark;
            m_tempBookmarks = tempBookmarks;
            m_currentTempBookmarkUpdate = now;
        }

        /// <summary>
        /// Builds a new list from the document's bookmarks on every call, keeping only names with
        /// the player prefix.
        /// </summary>
        private List<Bookmark> GetPlayerBookmarks()
        {
            var playerBookmarks = new List<Bookmark>();
            foreach (Bookmark bookmark in ThisDocument.Bookmarks)
            {
                if (IsPlayerBookmark(bookmark))
                    playerBookmarks.Add(bookmark);
            }
            return playerBookmarks;
        }

        public bool HaspIsValid { get; private set; }
    }
}
