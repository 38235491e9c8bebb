using System;
using System.Collections.Generic;

namespace VelvoVex.Foundation.BaseException
{
    /// <summary>
    /// Класс эксепшена
    /// При создании - добавляет себя в коллекцию
    /// </summary>
    public class VeldeLio : Exception
    {
        #region Статические поля

        /// <summary>
        /// Для многопоточной защиты
        /// </summary>
        static readonly object _lock = new();

        /// <summary>
        /// Коллекция ошибок
        /// Каждое новое создание объекта автоматически добавляет информацию сюда
        /// </summary>
        static readonly List<TException> _errorItems = new();

        /// <summary>
        /// Коллекция предупреждений
        /// Каждое новое создание объекта автоматически добавляет информацию сюда
        /// </summary>
        static readonly List<TException> _warningItems = new();

        /// <summary>
        /// Коллекция информационных сообщений
        /// Каждое новое создание объекта автоматически добавляет информацию сюда
        /// </summary>
        static readonly List<TException> _infoItems = new();

        /// <summary>
        /// ErrorItems в формате хэштаблицы, чтобы не повторяться
        /// </summary>
        static readonly Dictionary<string, TException> _htError = new();

        /// <summary>
        /// WarningItems в формате хэштаблицы, чтобы не повторяться
        /// </summary>
        static readonly Dictionary<string, TException> _htWarning = new();

        /// <summary>
        /// InfoItems в формате хэштаблицы, чтобы не повторяться
        /// </summary>
        static readonly Dictionary<string, TException> _htInfo = new();

        /// <summary>
        /// Использовать везде для разделения слитых ошибок
        /// </summary>
        static readonly string Delimiter = "\r\n\r\n" +
                                           "             |\r\n" +
                                           "     ---<>-<|0|>-<>---" +
                                           "\r\n\r\n";

        #endregion

        #region Конструкторы

        /// <summary>
        /// Конструктор
        /// Добавляет себя в коллекцию сразу
        /// </summary>
        /// <param name="message">Сообщение об ошибке</param>
        public VeldeLio(string message) : base(message)
        {
            // Environment.StackTrace is the stack at construction, not the place where this
            // exception is later thrown.
            AddException(message, EExceptLevel.error, Environment.StackTrace);
        }

        public VeldeLio(string message, EExceptLevel level) : base(message)
        {
            AddException(message, level, Environment.StackTrace);
        }

        /// <summary>
        /// Опциональное создание в очереди
        /// </summary>
        /// <param name="message">Сообщения</param>
        /// <param name="bLog">Добавлять ли в очередь</param>
        public VeldeLio(string message, bool bLog) : base(message)
        {
            // With bLog false the exception is still built but leaves no entry in the registry.
            if (bLog)
                AddException(message, EExceptLevel.error, Environment.StackTrace);
        }

        public VeldeLio(string message, bool bLog, EExceptLevel level) : base(message)
        {
            if (bLog)
                AddException(message, level, Environment.StackTrace);
        }

        /// <summary>
        /// Обёртка для любого другого эксепшена
        /// </summary>
        /// <param name="ex">Эксепшен</param>
        public VeldeLio(Exception ex) : base(ex.Message)
        {
            // If ex was never thrown, its StackTrace is null. String concatenation treats that as
            // empty, which leaves the blank line and the current stack.
            AddException(ex.Message, EExceptLevel.error, (ex.StackTrace + "\r\n\r\n" + Environment.StackTrace));
        }

        /// <summary>
        /// Обёртка для любого другого эксепшена
        /// </summary>
        /// <param name="ex">Эксепшен</param>
        public VeldeLio(Exception ex, EExceptLevel level): base(ex.Message)
        {
            AddException(ex.Message, level, (ex.StackTrace + "\r\n\r\n" + Environment.StackTrace));
        }

        #endregion

        #region Статические методы Добавления ошибок

        /// <summary>
        /// Добавляет исключение в потокобезопасном режиме
        /// </summary>
        /// <param name="message">Сообщение</param>
        /// <param name="level">Уровень</param>
        /// <param name="stack">Трассировка</param>
        public static void AddException(string message, EExceptLevel level, string stack)
        {
            // The whole check-then-add runs under one lock, so two threads with the same key
            // cannot both pass DoesExist and then make Dictionary.Add throw on a duplicate key.
            lock (_lock)
            {
                var te = new TException(message, stack);
                switch (level)
                {
                    case EExceptLevel.error:
                        // DoesExist searches all three tables, so a repeat merges into whichever
                        // level recorded the key first; a warning matching an existing error is
                        // appended to that error and adds no warning entry.
                        if (!DoesExist(te))
                        {
                            _errorItems.Add(te);
                            _htError.Add(te.Key, te);
                        }
                        break;
                    case EExceptLevel.warning:
                        if (!DoesExist(te))
                        {
                            _warningItems.Add(te);
                            _htWarning.Add(te.Key, te);
                        }
                        break;
                    case EExceptLevel.info:
                        if (!DoesExist(te))
                        {
                            _infoItems.Add(te);
                            _htInfo.Add(te.Key, te);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Only the exception's own trace is recorded, without the current stack.
        /// </summary>
        public static void AddException(Exception ex, EExceptLevel level)
        {
            lock (_lock)
            {
                var te = new TException(ex.Message, ex.StackTrace);
                switch (level)
                {
                    case EExceptLevel.error:
                        if (!DoesExist(te))
                        {
                            _errorItems.Add(te);
                            _htError.Add(te.Key, te);
                        }
                        break;
                    case EExceptLevel.warning:
                        if (!DoesExist(te))
                        {
                            _warningItems.Add(te);
                            _htWarning.Add(te.Key, te);
                        }
                        break;
                    case EExceptLevel.info:
                        if (!DoesExist(te))
                        {
                            _infoItems.Add(te);
                            _htInfo.Add(te.Key, te);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Проверяет - существует ли такая ошибка уже
        /// при успехе -  добавляет к старой ошибке
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private static bool DoesExist(TException e)
        {
            // Re-entering _lock from AddException does not deadlock, because Monitor locks are
            // reentrant for the thread that holds them.
            lock (_lock)
            {
                TException te;
                // Key is the message plus the time to the second, so only repeats of the same text
                // within the same second merge here.
                var s = e.Key;
                //проверяем на ошибки
                if (_htError.ContainsKey(s))
                {
                    te = _htError[s];
                    // A stored trace that is null, empty or whitespace only is replaced instead of
                    // being followed by a Delimiter.
                    if (te.sTraceback != null && te.sTraceback.Trim().Length > 0)
                        te.sTraceback = te.sTraceback + Delimiter + e.sTraceback;
                    else
                        te.sTraceback = e.sTraceback;
                    //команда для отмены добавления в список.
                    return true;
                }
                //проверяем на предупреждения
                if (_htWarning.ContainsKey(s))
                {
                    te = _htWarning[s];
                    if (te.sTraceback != null && te.sTraceback.Trim().Length > 0)
                        te.sTraceback = te.sTraceback + Delimiter + e.sTraceback;
                    else
                        te.sTraceback = e.sTraceback;
                    //команда для отмены добавления в список.
                    return true;
                }
                //проверяем на инфу
                if (_htInfo.ContainsKey(s))
                {
                    te = _htInfo[s];
                    if (te.sTraceback != null && te.sTraceback.Trim().Length > 0)
                        te.sTraceback = te.sTraceback + Delimiter + e.sTraceback;
                    else
                        te.sTraceback = e.sTraceback;
                    //команда для отмены добавления в список.
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Добавляет исключение как ошибку, с трассировкой из исключения
        /// </summary>
        /// <param name="ex">Исключение</param>
        public static void AddException(Exception ex)
        {
            AddException(ex, EExceptLevel.error);
        }

        public static void AddException(string message)
        {
            // This goes through the three-argument overload, so plain-message entries are never
            // merged.
            AddException(message, Environment.StackTrace, EExceptLevel.error);
        }

        /// <summary>
        /// Под капотом! **Для использования только внутри библиотеки
        /// </summary>
        /// <param name="message"></param>
        /// <param name="trace"></param>
        /// <param name="level"></param>
        public static void AddException(
            string message, 
            string trace, 
            EExceptLevel level = EExceptLevel.error)
        {
            // This path never reads or fills the tables. Entries added here are never merged, and
            // later repeats are not merged into them either.
            lock (_lock)
            {
                TException e = new(message, trace);
                switch (level)
                {
                    case EExceptLevel.error:
                        _errorItems.Add(e);
                        break;
                    case EExceptLevel.warning:
                        _warningItems.Add(e);
                        break;
                    case EExceptLevel.info:
                        _infoItems.Add(e);
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion

        #region Статические методы вывода

        /// <summary>
        /// Получить все ошибки
        /// </summary>
        /// <returns></returns>
        public static TException[] GetExceptionItems()
        {
            lock (_lock)
            {
                // Copying under the lock gives callers a snapshot that later adds or clears cannot
                // change.
                var mas = new List<TException>();
                foreach (var te in _errorItems)
                {
                    mas.Add(te);
                }
                foreach (var te in _warningItems)
                {
                    mas.Add(te);
                }
                foreach (var te in _infoItems)
                {
                    mas.Add(te);
                }

                // Sort uses TException.CompareTo, which puts later times first. List.Sort is
                // unstable, so entries with equal times may come out in any order.
                mas.Sort();

                return mas.ToArray();
            }
        }

        /// <summary>
        /// Получить отдельный уровень ошибок
        /// </summary>
        /// <returns></returns>
        public static TException[] GetExceptionItems(EExceptLevel level)
        {
            lock (_lock)
            {
                // Unlike the combined overload, these arrays keep insertion order, oldest first.
                return level switch
                {
                    EExceptLevel.error => _errorItems.ToArray(),
                    EExceptLevel.warning => _warningItems.ToArray(),
                    EExceptLevel.info => _infoItems.ToArray(),
                    _ => new TException[0]
                };
            }
        }

        /// <summary>
        /// Принимает EExceptLevel и выдает количество соответствующих ошибок
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public static int Count(EExceptLevel level)
        {
            // Levels outside the enum count as zero, matching the empty array that
            // GetExceptionItems returns for them.
            return level switch
            {
                EExceptLevel.error => _errorItems.Count,
                EExceptLevel.warning => _warningItems.Count,
                EExceptLevel.info => _infoItems.Count,
                _ => 0,
            };
        }

        /// <summary>
        /// Выдает кол-во ошибок
        /// </summary>
        /// <returns></returns>
        public static int CountError => _errorItems.Count;

        /// <summary>
        /// Выдает кол-во предупреждений
        /// </summary>
        /// <returns></returns>
        public static int CountWarning => _warningItems.Count;

        /// <summary>
        /// Выдает кол-во информационных сообщений
        /// </summary>
        /// <returns></returns>
        public static int CountInfo => _infoItems.Count;

        /// <summary>
        /// Выдает полное кол-во сообщений
        /// </summary>
        /// <returns></returns>
        [Obsolete]
        public static int sizeAll => _infoItems.Count + _warningItems.Count + _errorItems.Count;

        public static int CountAll => _infoItems.Count + _warningItems.Count + _errorItems.Count;

        #endregion

        #region Статические методы очистки

        /// <summary>
        /// Очищает всё
        /// </summary>
        public static void ClearAll()
        {
            lock (_lock)
            {
                // Each list is cleared together with its table. If only the list were cleared, a
                // later repeat would merge into an entry that is no longer listed.
                _errorItems.Clear();
                _htError.Clear();
                _warningItems.Clear();
                _htWarning.Clear();
                _infoItems.Clear();
                _htInfo.Clear();
            }
        }

        /// <summary>
        /// Очищает один уровень
        /// </summary>
        /// <param name="level"></param>
        public static void Clear(EExceptLevel level)
        {
            lock (_lock)
            {
                switch (level)
                {
                    // The other levels keep their tables, so a new message whose key matches a
                    // kept entry at another level still merges into that entry.
                    case EExceptLevel.error:
                        _errorItems.Clear();
                        _htError.Clear();
                        break;
                    case EExceptLevel.warning:
                        _warningItems.Clear();
                        _htWarning.Clear();
                        break;
                    case EExceptLevel.info:
                        _infoItems.Clear();
                        _htInfo.Clear();
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Экземпляр ошибки
    /// </summary>
    [Serializable]
    public class TException : IComparable
    {
        /// <summary>
        /// Текст ошибки
        /// </summary>
        public string sMessage;
        /// <summary>
        /// Трассировка
        /// </summary>
        public string sTraceback;

        /// <summary>
        /// Дата и время
        /// </summary>
        public DateTime dt;
        #region Конструкторы
        /// <summary>
        /// Пустой конструктор
        /// </summary>
        public TException()
        { }

        /// <summary>
        /// Конструктор для сериализации
        /// </summary>
        /// <param name="message">Текст ошибки</param>
        /// <param name="stackTrace">Трассировка</param>
        /// <param name="t">Дата время</param>
        public TException(string message, string stackTrace, DateTime t)
        {
            sMessage = message;
            sTraceback = stackTrace;
            dt = t;
        }

        /// <summary>
        /// Основной конструктор
        /// </summary>
        /// <param name="message">Текст ошибки</param>
        /// <param name="stackTrace">Трассировка</param>
        public TException(string message, string stackTrace)
        {
            sMessage = message;
            sTraceback = stackTrace;
            // This is local time and it feeds Key, so two entries count as repeats only when both
            // fall in the same local second.
            dt = DateTime.Now;
        }
        #endregion

        /// <summary>
        /// Ошибка в формате строки
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Only the first 13 characters of the trace are shown, with newlines turned into
            // spaces; a null trace prints as empty.
            return $"[TException message='{sMessage}' stack='{(sTraceback == null || sTraceback.Length <= 13 ? sTraceback ?? "" : sTraceback.Remove(13)).Replace('\n', ' ')}' t='{dt.ToString("yyyy-MM-dd HH:mm:ss")}']";
        }
        /// <summary>
        /// Ключ для хеш-таблицы
        /// </summary>
        [Obsolete]
        public string key => Key;

        /// <summary>
        /// Example: "Disk full" created at 12:00:05.1 and again at 12:00:05.9 on one day gives the
        /// same key; at 12:00:06.0 it gives a new one.
        /// </summary>
        public string Key => sMessage + dt.ToString("yyyy-MM-dd HH:mm:ss");

        /// <summary>
        /// Реализует сравнение эксепшенов по времени
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            
            // Objects of another type compare as equal instead of throwing.
            if (obj.GetType() != typeof(TException))
                return 0;

            TException te = (TException)obj;
            
            // The comparison is reversed so that an ascending sort puts the newest entry first.
            if (te.dt < this.dt)
                return -1;
            if (te.dt > this.dt)
                return 1;
            return 0;
        }
    }

}
