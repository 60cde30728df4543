using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using LogLib;
using VNWAgent.Data;
using VNWAgent.Results;
using log4net;

namespace VNWAgent.XmlJob
{
    /// <summary>
    /// Xml команды для работы с ASR сервером
    /// </summary>
    public class XmlHandler
    {
        /// <summary>
        /// isError is nullable, so null is a third state besides error and no error; isAssr
        /// defaults to true.
        /// </summary>
        public delegate void OnGetData(string answer, bool? isError = null, bool isAssr = true);

        /// <summary>
        /// Событие получения данных
        /// </summary>
        public static event OnGetData OnGetDataEvent;
        private static ILog Log { get { return Logger; } }

        /// <summary>
        /// Initialised in field order before any static member is used, since Log only forwards to
        /// it.
        /// </summary>
        private static readonly ILog Logger = LogLib.Logger.GetLogger("XmlHandler");
        #region Узлы Xml
        ///Начало обработки потока
        private static readonly string BEGIN_STREAM = "beginStream";
        ///Конец обработки потока
        private static readonly string END_STREAM = "endStream";
        ///Удаление всех данных
        private static readonly string DEL = "deleteAll";
        ///Обработать звук
        private static readonly string PROC_SOUND = "processSound";
        ///Озвучить текст
        private static readonly string SPEAK = "speakText";
        ///Озвучить SSML 
        private static readonly string SPEAK_SSML = "speakSSML";
        ///Остановить озвучивание
        private static readonly string STOP_SPEAK = "stopSpeak";
        ///Детектор тишины
        private static readonly string SP_DETECT = "speechDetector";
        /// Начинать поток с нуля обнуляя детктор тишины
        private static readonly string NEW_CH = "newAudioChannel";
        /// Индекс грамматики
        private static readonly string GRM_IDX = "grammarIndex";
        /// Использовать метановые слова
        private static readonly string SP_W = "specWords";
        /// Конец грамматики
        private static readonly string END_GRM = "endGrammar";
        ///Обработать звук из буфера непосредственно после команды
        private static readonly string IMM = "immediately";
        ///Уверенности
        private static readonly string PROB = "prob";
        /// Последняя ВЕРНАЯ гипотеза
        private static readonly string WORD = "word";
        ///Норма вероятности
        private static readonly string NORM = "pNorm";
        ///Длительность
        private static readonly string LEN = "len";
        ///Начало
        private static readonly string START = "start";
        ///Индекс
        private static readonly string INX = "index";
        ///Конец
        private static readonly string END = "end";
        /// Тип грамматики
        private static readonly string TYPE = "type";
        /// id грамматики
        private static readonly string GRAMMAR_ID = "grammarId";
        /// Тип измерения для AGC
        private static readonly string MEAS = "measure";
        /// Отрицать тишину
        private static readonly string NTEND = "notend";
        /// Ждать окончания выполнения команды, даже, если получен результат распознования
        private static readonly string WAIT_A = "waitAnyway";
        /// Ждать получения результата распознавания
        private static readonly string WAIT_R = "waitResult";
        /// Использовать тематики
        private static readonly string THEME_NAME = "themeName";
        /// Поток
        private static readonly string STREAM = "stream";
        /// Сообщение для открытия сессии
        private static readonly string NSES = "newSession";
        /// Добавить грамматику
        private static readonly string ADD_GR = "addGrammar";
        /// Команды для асра
        private static readonly string ASR_CMD = "asrCommands";
        /// Команды для тс
        private static readonly string TTS_CMD = "ttsCommands";
        /// Данные для распознавания
        public static readonly string SOUND = "sound";
        /// Текст для TTS
        private static readonly string TXT = "text";
        /// SSML для TTS
        private static readonly string SSML = "ssml";
        /// Информация о синтезированном звуке
        public static readonly string SPEECH = "speech";
        ///ttsPack
        private static readonly string TTSP = "ttsPack";
        /// Результат распознавания
        private static readonly string HYP = "hypo";
        /// Блок Asr
        private static readonly string ASR = "asr";
        /// <summary>
        /// These two names have no comment; they build the optional themes block inside the asr
        /// element of a new session.
        /// </summary>
        private static readonly string THEMES = "themes";
        private static readonly string THEME = "theme";
        /// Блок TTS
        private static readonly string TTS = "tts";
        /// Режим сессии
        private static readonly string MODE = "mode";
        ///Ключ доступа
        private static readonly string CKEY = "clientKey";
        /// uid грамматики
        private static readonly string GR_ID = "grammarId";
        /// Тип грамматики
        private static readonly string GR_T = "grammarType";
        /// Кешировать грамматику
        private static readonly string CACHE = "cache";
        /// Данные грамматики
        private static readonly string BODY = "body";
        /// MRCP
        private static readonly string MRCP = "mrcp";
        /// Заголовок
        private static readonly string HEADER = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
        #endregion
        /// <summary>
        /// Создает Xml для последующей отсылки на сервер
        /// </summary>
        /// <param name="name">Команда</param>
        /// <param name="elements">Вложенные элементы</param>
        /// <param name="attributes">Атрибуты</param>
        /// <returns>Xml строку</returns>
        public static string CreateXml(string name, List<XElement> elements, List<XAttribute> attributes = null)
        {
            // The declaration is written by hand because XElement.ToString never emits one; the
            // result therefore always begins with a utf-8 header.
            string value = HEADER;
            XElement xelement = CreateXElement(name, attributes, elements);
            value += xelement.ToString();
            return value;
        }
        /// <summary>
        /// Создает XmlElement
        /// </summary>
        /// <param name="name">Имя тэга</param>
        /// <param name="elements">Вложенные элементы</param>
        /// <param name="attributes">Атрибуты тэга</param>
        /// <returns>Eлемент</returns>
        public static XElement CreateXElement(string name, List<XAttribute> attributes, List<XElement> elements)
        {
            XElement xe = new XElement(name);
            // LINQ to XML ignores null content, so null element or attribute lists simply add
            // nothing.
            xe.Add(elements);
            xe.Add(attributes);
            return xe;
        }
        /// <summary>
        /// Создает XmlElement
        /// </summary>
        /// <param name="name">Имя тэга</param>
        /// <param name="value">Значение тэга</param>
        /// <param name="attributes">Атрибуты тэга</param>
        /// <returns>Eлемент</returns>
        public static XElement CreateXElement(string name, List<XAttribute> attributes = null, string value = null)
        {
            // A null value produces an empty tag, which is how endStream and deleteAll are built.
            XElement xe = new XElement(name, value);
            xe.Add(attributes);
            return xe;
        }
        /// <summary>
        /// Парсит Xml
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static List<XElement> ParseXml(string xml)
        {
            var list = new List<XElement>();
            try
            {
                // Descendants returns every element at every depth, but not the document node
                // itself.
                XDocument xdoc = XDocument.Parse(xml);

                list = xdoc.Descendants().ToList();
            }
            catch (Exception ex)
            {
                // A parse failure is logged and yields an empty list, never null, so callers can
                // filter it without checks.
                Log.ErrorFormat("ParseXml(): Xml = {0}, err = {1}", xml, ex.Message);
            }

            return list;
        }
        /// <summary>
        /// Получает  Xml из файла
        /// </summary>
        /// <param name="path">Путь к файлу</param>
        /// <returns>Xml для отсылки</returns>
        public static string GeStrFromXml(string path)
        {
            try
            {
                var xmlDoc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched during Load.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(path);
                var sww = new System.IO.StringWriter();
                using (var xtw = new XmlTextWriter(sww))
                {
                    xmlDoc.WriteTo(xtw);
                }

                return sww.ToString();
            }
            catch (Exception ex)
            {
                Log.Error("GeStrFromXml(): ", ex);
                // A read failure is reported to subscribers as a file error message and returns an
                // empty string instead of throwing.
                if (OnGetDataEvent != null)
                    OnGetDataEvent(Data.Messages.Get(Result.File_Work));
            }
            return string.Empty;
        }
        /// <summary>
        /// Проверяет существование атрибута в XML
        /// </summary>
        /// <param name="xml">XML документ</param>
        /// <param name="element">Имя тега</param>
        /// <param name="attr">Имя атрибута</param>
        /// <returns>Результат</returns>
        public static List<XAttribute> CheckAttribute(string xml, string element, string attr)
        {


            // Null is returned when parsing fails or the element is absent; an empty list means
            // the element exists without the attribute.
            List<XAttribute> result = null;
            try
            {
                XDocument xdoc = XDocument.Parse(xml);

                var list = xdoc.Descendants().ToList();
                if (list.Count > 0)
                {
                    // Attributes are collected from every element with that name, not only the
                    // first one.
                    var elementObj = list.Where(x => x.Name == element).ToList();
                    if (elementObj.Count > 0)
                    {
                        var attrs = elementObj.Attributes();
                        result = attrs.Where(y => y.Name == attr).ToList();
                    }
                }

            }
            catch (Exception errr)
            {
                Log.ErrorFormat("ParseXml(): Xml = {0}, element = {2}, err = {1}", xml, errr.Message, element);
            }

            return result;
        }
        #region Get Command
        /// <summary>
        /// Создание команды для сообщения о синтезе текста
        /// </summary>
        /// <param name="text">Текст</param>
        /// <param name="voice">Голос</param>
        /// <returns>Элемент для команды</returns>
        public static XElement SpeakTextCommand(string text, string voice, bool ssml)
        {
            if (!ssml)
                return new XElement(SPEAK, new XElement(TXT, text), new List<XAttribute> { new XAttribute("voice", voice) });
            return new XElement(SPEAK_SSML, new XElement(SSML, text), new List<XAttribute> { new XAttribute("voice", voice) });
        }
        /// <summary>
        /// Команда на остановку ТТС
        /// </summary>
        /// <returns>Команда</returns>
        public static string StopSpeak()
        {
            var ttsCommand = new List<XElement> { new XElement(STOP_SPEAK) };
            // Passing null leaves the asrCommands block out completely, so only ttsCommands is
            // sent.
            return ProcessStream(null, ttsCommand);
        }
        /// <summary>
        /// Команда начала синтеза и распознавания
        /// </summary>
        /// <param name="asrCmds">Команды ASR</param>
        /// <param name="ttsCmds">Команды TTS</param>
        /// <returns>Команда</returns>
        public static string ProcessStream(List<XElement> asrCmds, List<XElement> ttsCmds = null)
        {
            var command = new List<XElement>();
            // A null list is left out, while an empty list still produces an empty wrapper
            // element.
            if (asrCmds != null)
                command.Add(CreateXElement(ASR_CMD, null, asrCmds));
            if (ttsCmds != null)
                command.Add(CreateXElement(TTS_CMD, null, ttsCmds));

            return CreateXml(STREAM, command);

        }

        /// <summary>
        /// Команда добавления грамматики
        /// </summary>
        /// <param name="grammarId">id грамматики. По идее Guid</param>
        /// <param name="grammarType">Тип грамматики</param>
        /// <param name="cache">Кешировать грамматику или нет</param>
        /// <param name="body">Грамматика</param>
        /// <param name="mrcp">MRCP</param>
        /// <returns>Команда</returns>
        public static string AddGrammar(string grammarId = "777", GrammarType grammarType = GrammarType.SRGS,
                                        bool cache = false, string body = "слово", string mrcp = "mrcp")
        {
            // The defaults, including the placeholder body, are sent unless the caller overrides
            // them; the grammar type is written as its integer value.
            var command = new List<XElement>
                          {
                              new XElement(GR_ID, grammarId),
                              new XElement(GR_T, (int)grammarType),
                              new XElement(CACHE, cache),
                              new XElement(BODY, body),
                              new XElement(MRCP, mrcp)
                          };

            return CreateXml(ADD_GR, command);
        }

        /// <summary>
        /// Команда на детектирование речи (ASR)
        /// </summary>
        /// <param name="sDetector">Детектор или нет</param>
        /// <param name="newAudioChannel">Новый иди той же сессией</param>
        /// <returns>Команда</returns>
        public static XElement GetBeginStreamCommand(bool sDetector = true, bool newAudioChannel = true)
        {
            return new XElement(BEGIN_STREAM,
                                new List<XAttribute>()
                                {
                                    new XAttribute(SP_DETECT, Convert.ToString(sDetector).ToLower()),
                                    new XAttribute(NEW_CH, Convert.ToString(newAudioChannel).ToLower())
                                });

        }
        /// <summary>
        /// Команда на конец распознавания и синтеза
        /// </summary>
        /// <param name="withDelete">Удалять или нет данные</param>
        /// <returns>Команда</returns>
        public static List<XElement> GetEndStreamCommand(bool withDelete = false)
        {
            // endStream always comes before deleteAll in the command list.
            var command = new List<XElement> { CreateXElement(END_STREAM) };
            if (withDelete)
                command.Add(CreateXElement(DEL));

            return command;
        }
        /// <summary>
        /// Метод создающий тэг для отправки команды "Обработки данных" 
        /// </summary>
        /// <param name="text">данные для распознавания</param>
        /// <param name="grammarIndex">Индекс грамматики</param>
        /// <param name="specWords">Спец слова</param>
        /// <param name="endGrammar">Конец</param>
        /// <param name="immediately">Обработать звук из буфера непосредственно после команды</param>
        /// <param name="notend">Не конец</param>
        /// <returns>Тэг обработки данных</returns>
        public static XElement ProcSoundCommand(string text, string grammarIndex, bool specWords, bool endGrammar, bool immediately, bool? notend)
        {
            XElement command = new XElement(PROC_SOUND, CreateXElement(SOUND, null, text),
                                new List<XAttribute>()
                                {
                                    new XAttribute(GRM_IDX, grammarIndex), new XAttribute(SP_W, Convert.ToString(specWords).ToLower()), new XAttribute(END_GRM, Convert.ToString(endGrammar).ToLower()),
                                    new XAttribute(IMM, Convert.ToString(immediately).ToLower())
                                });
            if (notend != null)
                command.Add(new XAttribute(NTEND, Convert.ToString(notend)));

            return command;
        }
        /// <summary>
        /// Добавление дополнительных параметров в команду
        /// </summary>
        /// <param name="element">Команда</param>
        /// <param name="waitAnyway">Ждать вне зависимости полученных результатах, даже если получен результат распознавания (команда endGrammar)</param>
        /// <param name="waitResult">Ждать возврата результата обработки (managerJob) команды, например, ok, нормы вероятностей</param>
        public static void AddWaitAtts(ref XElement element, bool? waitAnyway, int? waitResult)
        {
            if (waitAnyway != null)
                element.Add(new XAttribute(WAIT_A, waitAnyway));

            if (waitResult != null)
                element.Add(new XAttribute(WAIT_R, waitResult));
        }

        /// <summary>
        /// Создание сообщения "Открыть сессию"
        /// </summary>
        /// <param name="asrGrammar">id грамматики</param>
        /// <param name="measureASR">Тип измерения для  ASR, для AGC</param>
        /// <param name="measureTTS">Тип измерения для TTS, для AGC</param>
        /// <param name="asrType">Тип ASR режима</param>
        /// <param name="ttsType">Тип TTS режима</param>
        /// <param name="mode">Режим сессии</param>
        /// <param name="clientKey">Ключ доступа</param>
        /// <param name="themeName">Название тематики</param>
        /// <returns>Команда</returns>
        public static string OpenConnection(string asrGrammar, Measures measureASR, Measures measureTTS, AsrType asrType, TtsType ttsType, Modes mode, string clientKey, string themeName = null)
        {
            var command = new List<XElement>();
            #region Asr
            var asrCommand = CreateXElement(ASR,
                                            new List<XAttribute>()
                                                {
                                                    new XAttribute(GRAMMAR_ID, asrGrammar),
                                                    new XAttribute(TYPE, ((int)asrType).ToString()),
                                                    new XAttribute(MEAS, ((int)measureASR).ToString())
                                                });
            // The themes block is added only for a non-empty name, giving asr/themes/themeName.
            if (!string.IsNullOrEmpty(themeName))
            {
                asrCommand.Add(
                    CreateXElement(THEMES, new List<XAttribute>(),
                                   new List<XElement>
                                       {
                                           CreateXElement(THEME_NAME, new List<XAttribute>(), themeName)
                                       }));
            }

            command.Add(asrCommand);
            #endregion

            #region Tts
            command.Add(CreateXElement(TTS,
                                       new List<XAttribute>()
                                       {
                                           new XAttribute(TYPE, ((int)ttsType).ToString()),
                                           new XAttribute(MEAS, ((int)measureTTS).ToString()),
                                       }));
            #endregion

            #region Mode, clientKey
            // Mode is sent as its integer value and clientKey as the element text; a null key
            // produces an empty element.
            command.Add(CreateXElement(MODE, null, ((int)mode).ToString()));
            command.Add(CreateXElement(CKEY, null, clientKey));

            #endregion

            return CreateXml(NSES, command);
        }
        #endregion
        /// <summary>
        /// Подменяет значение нода в XML документе
        /// </summary>
        /// <param name="text">Документ</param>
        /// <param name="nodeName">Имя нода</param>
        /// <param name="replaceText">Текст для подмены значения</param>
        /// <returns></returns>
        public static string ReplaceNode(string text, string nodeName, string replaceText)
        {
            // Invalid XML throws here; only nodes whose text is non-empty are replaced.
            var xdoc = XDocument.Parse(text);

            // The whole text of each matching node is replaced, including any child content.
            xdoc.Descendants().Where(x => x.Name == nodeName && !string.IsNullOrEmpty(x.Value)).ToList().ForEach(x => x.Value = replaceText);
            // The output includes the XML declaration only when the parsed text had one.
            var sww = new System.IO.StringWriter();
            using (var xtw = new XmlTextWriter(sww))
            {
                xdoc.WriteTo(xtw);
            }

            return sww.ToString();
        }

        /// <summary>
        /// Парсинг ответа
        /// </summary>
        /// <param name="_responseFromServer"></param>
        /// <returns></returns>
        public static List<HypoResult> GetAsrData(string _responseFromServer)
        {
            Log.DebugFormat("GetASR(): response = {0}", _responseFromServer);
            // A parse error yields no hypotheses, and the method then returns null rather than an
            // empty list.
            var hypoXmls = ParseXml(_responseFromServer).Where(x => x.Name == HYP).ToList();
            if (hypoXmls.Count > 0)
            {
                List<HypoResult> list = new List<HypoResult>();
                foreach (var hypo in hypoXmls)
                {
                    double prob = 0;
                    // The value is parsed with the invariant culture so that "0.85" reads the
                    // same under any culture. A missing prob attribute throws.
                    double.TryParse(hypo.Attribute(PROB).Value, NumberStyles.Float, CultureInfo.InvariantCulture, out prob);
                    var hyp = new HypoResult(prob);
                    // Words are taken at any depth under hypo, in document order.
                    var wordsXml = hypo.Descendants().Where(x => x.Name == WORD).ToList();
                    var listAsrRes = new List<AsrResult>();
                    foreach (var word in wordsXml)
                    {

                        // A missing attribute or a bad number throws here and is not caught, so
                        // one malformed word aborts the whole parse.
                        var res = new AsrResult(word.Attribute(TXT).Value,
                                            Convert.ToInt32(word.Attribute(LEN).Value),
                                            Convert.ToInt32(word.Attribute(INX).Value),
                                            Convert.ToInt32(word.Attribute(START).Value),
                                            Convert.ToDouble(word.Attribute(NORM).Value, CultureInfo.InvariantCulture),
                                            Convert.ToBoolean(word.Attribute(END).Value));
                        listAsrRes.Add(res);
                    }
                    hyp.ASRResults = listAsrRes;
                    list.Add(hyp);
                }

                return list;
            }

            return null;
        }
    }
}
