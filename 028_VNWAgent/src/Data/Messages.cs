/*
 * Turns server status codes and client outcome codes into user-facing text through two static
 * tables. ErrCodes is keyed by integer, so HttpStatusCode members, codes written as plain numbers
 * (419, 422, 424) and the small values 0, 1 and 13 share one table; 1 maps to an empty message.
 * ResultMessages is public and mutable, so other code can change its entries at run time. GetErr
 * and Get both catch a missing key, log it and return an empty string, so an unknown code never
 * throws to the caller.
 */
using VNWAgent.Properties;
using System.Net;
using System.Collections.Generic;
using log4net;
using LogLib;
using System;

namespace VNWAgent.Data
{
    public class Messages
    {
        // log4net
        private static readonly ILog Logger = LogLib.Logger.GetLogger(typeof(Messages));
        private static ILog Log { get { return Logger; } }

        // Все коды ошибок VoiceNavigator
        static readonly Dictionary<int, string> ErrCodes = new Dictionary<int, string>() 
        {
            // success
            {(int)HttpStatusCode.OK                           , "Запрос обработан успешно." },
            // wrong session
            {(int)HttpStatusCode.Unauthorized                 , "Неправильный номер сессии." },
            // not found
            {(int)HttpStatusCode.NotFound                     , "Неправильный путь к серверу. Проверьте его правильность и измените." },
            // no free engines
            { 419                                             , "Нет свободных движков требуемой конфигурации." },
            // unprocessable entity
            { 422                                             , "Нет возможности добавить грамматику." },
            // cache missing
            { 424                                             , "Не получается найти кэшируемую грамматику." },
            // request time-out
            {(int)HttpStatusCode.RequestTimeout               , "Истёк внутренний таймаут на обработку запроса." },
            // internal server error
            {(int)HttpStatusCode.InternalServerError          , "Внутренние проблемы на сервере" },
            // bad request
            {(int)HttpStatusCode.BadRequest                   , "Неправильный параметр в запросе." },

            { 1                                                 , string.Empty },
            { 0                                                 , "Неизвестная ошибка." },
            { 13                                                , "Ошибка в преобразовании или работе с файлом." },
        };

        // Все возможные сообщения.
        public static Dictionary<Result, string> ResultMessages = new Dictionary<Result, string>() 
        {
            { Result.Ses_Open,          "Сессия открыта." },
            { Result.Ses_Close,         "Сессия закрыта." },
            { Result.TTS_Stop,          "Синтез остановлен."},
            { Result.TTS_Start,         "Запуск синтеза."},
            { Result.ASR_Stop,          "Поток распознавания остановлен." },
            { Result.ASR_Stopping,      "Остановка потока распознавания." },
            { Result.ASR_Start,         "Запуск распознавания."},
            { Result.Stream_Open,       "Поток распознавания открыт."},
            { Result.Stream_Close,      "Поток распознавания закрыт."},
            { Result.Stop_Transfer,     "Передача данных закончена."},
            { Result.Transfer,          "Передача звука."},
            { Result.No_Text,           "Нет набран/выбран текст для синтеза."},
            { Result.File_Work,         "Ошибка в преобразовании или работе с файлом."},
            { Result.File_Saved,        "Файл журнала событий сохранен." },
            { Result.File_No_Saved,     "Файл журнала событий не был сохранен." },
            { Result.No_Result,         "Фраза не распознана."},
            { Result.Restart_Session,   "Необходимо перезапустить сессию из-за смены типа движков."},
            { Result.Mic_Start,         "Запись с микрофона начата." },
            { Result.Mic_Stop,          "Запись с микрофона остоновлена." },
            { Result.Mic_AcoustoStop,   "Запись с микрофона автоматически остоновлена." },
            { Result.File_Not_Found,    "Файл не найден."},
            { Result.Ses_Wasnt_Open,    "Сессия не была открыта."},
            { Result.Path_Choice,       "Укажите путь сохранения синтезированого звука"}
        };

        // Получить сообщения об ошибке
        public static string GetErr(HttpStatusCode code)
        {
            try
            {
                // Casting back to int lets codes with no enum member be found. For example,
                // (HttpStatusCode)419 returns the no-free-engines text, while 403 has no entry, so
                // the indexer throws, the error is logged and "" is returned.
                return ErrCodes[(int)code];
            }
            catch (Exception ex)
            {
                Log.Error("GetErr(): ", ex);
            }
            return "";
        }

        // Вернуть сообщения
        public static string Get(Result code)
        {
            // защита от неправильного ключа
            try
            {
                // A Result with no entry throws KeyNotFoundException here, which the catch turns
                // into a logged error and an empty string.
                return ResultMessages[code];
            }
            catch (Exception ex)
            {
                Log.Error("Get(): ", ex);
            }
            return "";
        }
    }
}
