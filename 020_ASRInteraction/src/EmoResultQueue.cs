/*
 * A concurrent queue of transcriber results, with helpers that drain it in ordered chunks.
 * Enqueue(T[]) skips nulls, and GetItemsBelow takes the leading items up to a position.
 * GetSequentialItems gathers a run of items with rising positions, keeps it across calls, and
 * releases it only when a block separator arrives. GetAllItems empties the queue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using log4net;

namespace ASRInteraction
{
    internal class EmoResultQueue<T> : ConcurrentQueue<T> where T : CustomEventArgs.TranscrResult
    {        
        internal static readonly ILog Logger = LogManager.GetLogger("EmoResultQueue");
        /// <summary>
        /// Holds a partly gathered run between GetSequentialItems calls until a separator closes
        /// it.
        /// </summary>
        private readonly List<T> _tmpCollection = new List<T>();

        internal void Enqueue(T[] emotions)
        {
            foreach (var emotion in emotions)
            {
                if (emotion != null)
                {
                    Enqueue(emotion);
                }
            }
        }

        /// <summary>
        /// Stops at the first item past position, so smaller items behind it stay queued. For
        /// example, positions 10, 20, 35, 15 with position 25 return 10 and 20.
        /// </summary>
        internal T[] GetItemsBelow(long position)
        {
            var res = new List<T>();
            var isItemSuitable = true;
            while (isItemSuitable && Count > 0)
            {
                T item;
                if (TryPeek(out item))
                {
                    if (item.Position <= position)
                    {
                        if (TryDequeue(out item))
                        {
                            res.Add(item);
                        }
                    }
                    else
                    {
                        isItemSuitable = false;
                    }
                }
            }
            return res.ToArray();
        }

        internal T[] GetSequentialItems()
        {
            try
            {
                var itemCollection = new T[0];
                if (Count == 0)
                {
                    return itemCollection;
                }
                T item;
                if (TryPeek(out item))
                {
                    // Each accepted item must have a greater position than the last one accepted
                    // in this call. For example, with 100, 200, 150 queued, 150 stops the scan.
                    // The next call starts again from -1, so 150 then joins the same held run.
                    double maxPosition = -1;

                    do
                    {
                        TryPeek(out item);

                        if (item == null)
                        {
                            // A null at the head is discarded.
                            TryDequeue(out item);
                            continue;
                        }

                        // A separator is always dequeued. It returns the gathered run only when
                        // the run is non-empty; otherwise scanning goes on.
                        if (item.RecognizerResultType == CustomEventArgs.ResultType.BlockSeparator)
                        {
                            //When all parts of block are checked
                            if (TryDequeue(out item))
                            {
                                if (_tmpCollection.Count > 0)
                                {
                                    itemCollection = _tmpCollection.ToArray();
                                    _tmpCollection.Clear();
                                    break;
                                }
                            }
                        }
                        else if (item.Position > maxPosition)
                        {
                            if (TryDequeue(out item))
                            {
                                maxPosition = item.Position;
                                _tmpCollection.Add(item);
                            }
                        }
                        else
                        {
                            // The run so far stays in _tmpCollection, and this call returns an
                            // empty array.
                            break;
                        }
                    } while (Count > 0);
                }
                return itemCollection;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // Logged, then rethrown to the caller.
                throw;
            }
        }

        internal T[] GetAllItems()
        {
            List<T> items = new List<T>();
            while (Count > 0)
            {
                T item;
                if (TryDequeue(out item))
                {
                    items.Add(item);
                }
            }
            return items.ToArray();
        }
    }
}
