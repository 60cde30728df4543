/*
 * Sends recognition results to an IOutputWriter, and when a job has more than one file, merges two
 * channels into time order. Final results from one channel wait in _firstChannel. When the other
 * channel's final results arrive, each of their words is preceded by the queued items that begin
 * before it, so the writer sees speakers interleaved by Begin. ManageOutput pairs odd and even
 * speaker numbers, while WriteOutput pairs the last file against the others and labels them 2 and
 * 1. DisplayLastPhrase flushes whatever is still queued. GetWord formats sentence text separately,
 * keeping its capitalisation state in _upper between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using log4net;
using VNWAgent.Results;
using ASRInteraction.CustomEventArgs;
using LogLib;

namespace ASRInteraction
{
    /// <summary>
    /// Подготавливает данные для вывода информации и производит вывод
    /// </summary>
    internal sealed class OutputProcessor
    {
        private readonly IOutputWriter _outputWriter;
        /// <summary>
        /// The flush loops stop at the first queued item that starts later, so items behind it wait
        /// even if they begin earlier.
        /// </summary>
        private readonly Queue<ITranscriberResult> _firstChannel = new Queue<ITranscriberResult>();
        
        /// <summary>
        /// True means the next non-empty word gets a capital letter. It starts true so the very
        /// first word is capitalised.
        /// </summary>
        private bool _upper = true;
        private static readonly ILog Logger = LogLib.Logger.GetLogger("OutputProcessor");
        private static readonly ILog LoggerOutput = LogLib.Logger.GetLogger("Output");

        /// <summary>
        /// Конструктор класса OutputProcessor
        /// </summary>
        public OutputProcessor(IOutputWriter writer)
        {
            _outputWriter = writer;
        }

        internal void ManageOutput(ITranscriberResult[] words, int filesCount, int dictorNumber)
        {
            if (words == null || words.Length == 0)
            {
                return;
            }

            if (filesCount > 1)
            {
                // The whole batch counts as final or not by its first element. A non-final batch
                // from an odd speaker is neither queued nor written.
                if (dictorNumber % 2 == 1)
                {
                    if (words.First().ResultType == ResultType.ResultTextFinal)
                    {
                        foreach (var word in words)
                        {
                            _firstChannel.Enqueue(word);
                        }
                        Logger.DebugFormat("Enqueued: {0}", words.First());
                    }
                }
                else
                {
                    if (words.First().ResultType == ResultType.ResultTextFinal)
                    {
                        var first = new List<ITranscriberResult>();
                        foreach (var word in words)
                        {
                            while (_firstChannel.Count != 0)
                            {
                                var peek = _firstChannel.Peek();
                                // Ties go after the current word. Example: queue Begins 100, 300
                                // and words 200, 400 give [100] as speaker-1, 200, [300], 400.
                                // Anything later than the last word stays queued.
                                if (peek.Begin >= word.Begin)
                                    break;
                                first.Add(_firstChannel.Dequeue());
                            }
                            if (first.Count > 0)
                            {
                                // Queued items are labelled with the odd number just below the
                                // current even speaker.
                                _outputWriter.WriteOutput(first.ToArray(), dictorNumber - 1);
                                first.Clear();
                            }
                            _outputWriter.WriteOutput(new[]{word}, dictorNumber);
                        }
                    }
                    else
                    {
                        // Non-final batches bypass the queue and are written at once.
                        Display(words, dictorNumber);
                    }
                }
            }
            else
            {
                Display(words, dictorNumber);
            }

            LoggerOutput.DebugFormat("{0}, \t dictor: {1}", words.First(), dictorNumber);
        }

        public void WriteOutput(ITranscriberResult[] words, int filesCount, int dictorNumber)
        {
            if (words == null || words.Length == 0)
            {
                return;
            }

            if (filesCount <= 1)
            {
                // A single-file job writes everything as speaker 0.
                _outputWriter.WriteOutput(words, 0);
            }
            else
            {
                if (filesCount != dictorNumber)
                {
                    foreach (var word in words)
                    {
                        // Unlike ManageOutput, finality is checked per word, and non-final words
                        // from non-last files are dropped.
                        if (word.ResultType == ResultType.ResultTextFinal)
                        {
                            _firstChannel.Enqueue(word);
                        }
                    }
                }
                else
                {
                    var second = new List<ITranscriberResult>();
                    foreach (var word in words)
                    {
                        if (word.ResultType == ResultType.ResultTextFinal)
                        {
                            var first = new List<ITranscriberResult>();
                            // Here ties go first (<=). With queue 100, 300 and words 200, 400,
                            // word 200 flushes [100] as 1. Word 400 writes pending [200] as 2 and
                            // [300] as 1, and [400] is written as 2 after the loop.
                            while (_firstChannel.Count > 0 && _firstChannel.Peek().Begin <= word.Begin)
                            {
                                var peek = _firstChannel.Dequeue();
                                first.Add(peek);
                            }
                            if (first.Count > 0)
                            {
                                _outputWriter.WriteOutput(second.ToArray(), 2);
                                second.Clear();
                                _outputWriter.WriteOutput(first.ToArray(), 1);
                            }
                            second.Add(word);
                        }
                    }
                    if (second.Count > 0)
                    {
                        _outputWriter.WriteOutput(second.ToArray(), 2);
                    }
                }
            }
            LoggerOutput.DebugFormat("{0}, \t dictor: {1}", words.First(), dictorNumber);
        }

        private void Display(ITranscriberResult[] words, int dictorNumber)
        {
            _outputWriter.WriteOutput(words, dictorNumber);
        }

        /// <summary>
        /// Обработка естественного расчленения аудиопотока. Добавление точки при необходимости.
        /// </summary>
        /// <param name="word">Слово</param>
        internal string GetWord(AsrResult word)
        {
            // Example: "hello" with End set becomes "Hello. ", and the following "world" becomes
            // "World". The text is changed on the passed object itself.
            if (_upper && !string.IsNullOrEmpty(word.Text))
            {
                var formated = new StringBuilder(word.Text);
                // Empty text is skipped above, so index 0 exists here.
                formated[0] = char.ToUpper(formated[0]);
                word.Text = formated.ToString();
                _upper = false;
            }

            if (word.End)
            {
                word.Text += ". ";
                // word.End is true here, so this re-arms capitalisation for the next sentence.
                _upper = word.End;
            }
            return word.Text;
        }

        /// <summary>
        /// Writes leftover queued results as speaker 1 and empties the queue. With nothing queued,
        /// nothing is written.
        /// </summary>
        internal void DisplayLastPhrase()
        {
            if (_firstChannel.Count > 0)
            {
                DisplayFirstChannelData();
            }
        }

        private void DisplayFirstChannelData()
        {
            Display(_firstChannel.ToArray(), 1);
            _firstChannel.Clear();
        }
    }
}
