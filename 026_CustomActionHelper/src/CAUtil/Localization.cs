/*
 * Defines the result codes of the setup checks and builds dictionaries of the texts shown for
 * them, keyed by strings. A Localization fills str through the virtual setLocStrings called from
 * its constructor, choosing Russian when productLanguage is "1049" and English otherwise.
 * LocalizationSql overrides both str and setLocStrings to append SQL connection messages to the
 * common set. In LocalizationSql's dictionary every result name except OK is also a key, so a
 * result name can serve as the lookup key.
 */
using System;
using System.Collections.Generic;

namespace CAUtil
{
    public enum result
    {
        passwordDoNotMatch,
        inaccessibleSqlServer,
        baseAlreadyExists,
        badAddress,
        badCredenitials,
        wrongDbConnection,
        somethingWrong,
        OK,
        emptyFields,
        cannotFindInstance
    }

    public class Localization
    {
        private Dictionary<string, string> Str = new Dictionary<string, string>();

        public virtual Dictionary<string, string> str
        {
            get;
            set;
        }

        /// <summary>
        /// setLocStrings is virtual and called here, so a subclass override runs before the
        /// subclass constructor body. C# runs derived field initializers first, so
        /// LocalizationSql's Str already exists at that point. A null productLanguage throws
        /// NullReferenceException.
        /// </summary>
        public Localization(string productLanguage)
        {
            setLocStrings(productLanguage);
        }

        protected virtual void setLocStrings(string productLanguage)
        {
            // The English set is built first and then replaced, not merged, when the language
            // matches, so both sets must carry the same keys; each has the same seven.
            str = setEngLocCommon();

            if (productLanguage.Equals("1049"))
            {
                str = setRusLocCommon();
            }
        }

        protected Dictionary<string, string> setEngLocCommon()
        {
            return new Dictionary<string, string>()
            {
                {"warning", "Warning"}, 
                {"proceedQuestion", "Do you want to continue?"}, 
                {"can't countinue install", "Installation can't be continued."},
                { "badCredenitials", "Bad credenitials."},
                { "passwordDoNotMatch", "The password and confirm password fields do not match."},
                {"Error", "Error!"},
                { "emptyFields", "Some fields are empty."}
            };
        }

        protected Dictionary<string, string> setRusLocCommon()
        {
            return new Dictionary<string, string>()
            {
                {"passwordDoNotMatch", " Значения в полях 'Пароль' и 'Подтверждение пароля' не совпадают."}, 
                {"warning", "Предупреждение"}, 
                {"proceedQuestion", "Продолжить?"}, 
                {"can't countinue install", "Продолжение установки невозможно."},
                {"badCredenitials", "Введена неправильная пара логин\\пароль."},
                {"Error", "Ошибка!"},
                {"emptyFields", "Заполнены не все поля."}
            };
        }
    }

    public class LocalizationSql : Localization
    {
        private Dictionary<string, string> Str = new Dictionary<string, string>();

        public override Dictionary<string, string> str
        {
            get
            { return Str; }
            set
            { Str = value; }
        }

        public LocalizationSql(string productLanguage): base(productLanguage)
        {
        }

        /// <summary>
        /// Each branch starts from a fresh common dictionary and appends the SQL entries in place.
        /// Dictionary.Add throws ArgumentException on a duplicate key, and none of the six SQL keys
        /// appears in the common sets.
        /// </summary>
        protected override void setLocStrings(string productLanguage)
        {
            str = setEngLocCommon();
            str = setEngLocSql(str);

            if (productLanguage.Equals("1049"))
            {
                str = setRusLocCommon();
                str = setRusLocSql(str);
            }
        }

        /// <summary>
        /// Mutates and returns the dictionary it is given, so the caller's reference and the result
        /// are the same object.
        /// </summary>
        private Dictionary<string, string> setEngLocSql(Dictionary<string, string> locStrings)
        {
            locStrings.Add("wrongDbConnection", "Cannot connect to database.");
            locStrings.Add("inaccessibleSqlServer", "Cannot access SQL Server.");
            locStrings.Add("baseAlreadyExists", "Database already exists.");
            locStrings.Add("badAddress", "Wrong SQL Server address.");
            locStrings.Add("somethingWrong", "Error occured during database connection.");
            locStrings.Add("cannotFindInstance", "Cannot find Sql Server instance.");

            return locStrings;
        }

        private Dictionary<string, string> setRusLocSql(Dictionary<string, string> locStrings)
        {
            locStrings.Add("wrongDbConnection", "Неверно сконфигурировано подключение к базе данных. ");
            locStrings.Add("inaccessibleSqlServer", "Недоступен SQL сервер.");
            locStrings.Add("baseAlreadyExists", "Указанная база данных уже существует.");
            locStrings.Add("badAddress", "Неверный адрес SQL сервера.");
            locStrings.Add("somethingWrong", "Во время подключения к базе данных произошла ошибка.");
            locStrings.Add("cannotFindInstance", "Не удается найти экземпляр SQL сервера.");

            return locStrings;
        }

    }
}
