/*
 * Collects static helpers that the rest of the program calls as extension methods on any object:
 * lenient conversion of values to strings, numbers, booleans and dates, a shared side table that
 * attaches named data to objects, string scanning that finds quoted or bracketed spans and splits
 * text around them, a hand-built JSON reader and writer for dictionaries, lists and DataTables,
 * and small file helpers. The object extensions all route into the nested 转 class, so they share
 * one set of parse rules. JSON reading flows from WebConvert into 串.安全拆分, which masks spans found
 * by 串.读引用 with placeholders, splits, then restores them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace LANVONEX
{
    /// <summary>
    /// Extensions on object can be called on null references. The conversion extensions turn null
    /// into a zero, empty or default result. The side-data methods pass null on to
    /// ConcurrentDictionary, which rejects null keys.
    /// </summary>
    public static class 工
    {
        /// <summary>
        /// Maps each object, compared by its Equals and GetHashCode, to its own concurrent
        /// dictionary of named values. Objects with value equality share an entry, so two equal
        /// strings see the same data, while DataRow and DataTable keys compare by reference. No
        /// method here removes a key, so every object stored stays referenced by this static field.
        /// </summary>
        static ConcurrentDictionary<object, ConcurrentDictionary<string, object>> ObjectDatas = [];
        public static void Log(this Exception ex)
        {
            // Message and stack trace are joined with a colon into one line; a null ex throws
            // before anything is logged.
            Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
        }

        public static string AsString(this object obj)
        {
            // Null, DBNull and any value whose ToString is empty all become string.Empty through
            // 转.IsEmpty; anything else gives its own ToString.
            return LANVONEX.工.转.ToString(obj);
        }

        public static decimal ToDecimal(this object obj)
        {
            // Delegates to 转.ToDecimal: null and DBNull give 0, otherwise the ToString text is
            // parsed leniently, so "12kg" gives 12 and "true" gives 1.
            return LANVONEX.工.转.ToDecimal(obj);
        }

        public static double ToDouble(this object obj)
        {
            return LANVONEX.工.转.ToDouble(obj);
        }

        public static int ToInt(this object obj)
        {
            // Null, DBNull, unparseable and out-of-range values all give 0, so a result of 0
            // cannot tell a real zero from a failed parse.
            return LANVONEX.工.转.ToInt(obj);
        }

        public static long ToLong(this object obj)
        {
            // Same rules as ToInt, with the range of long.
            return LANVONEX.工.转.ToLong(obj);
        }

        public static bool ToBool(this object obj)
        {
            // True only when the ToInt result is above zero, so "1", "t" and "true" give true
            // while "0", "-1", "0.5" and "yes" give false.
            return LANVONEX.工.转.ToBool(obj);
        }


        /// <summary>
        /// Matches the object's runtime type or any base class via 源头一致吗, but not interfaces; a
        /// null object matches no type. For example a string tested against typeof(object) is true,
        /// against typeof(IComparable) false.
        /// </summary>
        public static bool Is(this object obj, System.Type t)
        {
            if (obj == null)
                return false;
            if (源头一致吗(obj.GetType(), t))
                return true;
            return false;
        }

        /// <summary>
        /// Like Is but also accepts interfaces implemented anywhere in the class chain, so a string
        /// tested against typeof(IComparable) is true.
        /// </summary>
        public static bool With(this object obj, System.Type t)
        {
            if (obj == null)
                return false;
            if (源头接口一致吗(obj.GetType(), t))
                return true;
            return false;
        }

        public static DateTime ToDateTime(this object obj)
        {
            // Null becomes DateTime.MinValue; 转.ToDateTime also writes a time pattern into the
            // current culture's format info on every call.
            return LANVONEX.工.转.ToDateTime(obj);
        }

        /// <summary>
        /// Returns the object itself when it already is a T by class chain or interface; otherwise
        /// it converts by serialising to JSON and reading that JSON back as T. Errors from the
        /// final deserialisation are not caught, so an incompatible shape throws to the caller.
        /// </summary>
        public static T As<T>(this object obj)
        {
            if (obj == null)
                return default;
            if (obj.Is(typeof(T)) || obj.With(typeof(T)))
                return (T)obj;
            // Fallback text used only if serialisation throws; that plain ToString text is then
            // parsed as JSON, so it has to be valid JSON for T.
            var jsonStr = obj.AsString();
            try
            {
                jsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(obj);
            }
            catch { }
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(jsonStr);
        }

        /// <summary>
        /// Missing keys give default(T) instead of the KeyNotFoundException the indexer throws; a
        /// null key still throws from ContainsKey.
        /// </summary>
        public static T Get<T>(this Dictionary<string, T> dict, string key)
        {
            if (dict.ContainsKey(key))
                return dict[key];
            else
                return default;
        }

        /// <summary>
        /// Insert-or-overwrite: a present key is replaced and a new key is added, so two calls with
        /// the same key keep only the last value.
        /// </summary>
        public static void Set<T>(this Dictionary<string, T> dict, string key, T value)
        {
            if (dict.ContainsKey(key))
                dict[key] = value;
            else
                dict.Add(key, value);
        }

        /// <summary>
        /// Creates the object's inner dictionary on first use and otherwise writes into the
        /// existing one; either way the key ends up holding value, replacing any earlier value. obj
        /// and key must not be null, because ConcurrentDictionary rejects null keys.
        /// </summary>
        public static void SetData(this object obj, string key, object value)
        {
            ObjectDatas.AddOrUpdate(obj, obj =>
            {
                var newDict = new ConcurrentDictionary<string, object>();
                newDict.AddOrUpdate(key, value, (key, lastValue) =>
                {
                    return value;
                });
                return newDict;
            },
            (obj, branch) =>
            {
                branch.AddOrUpdate(key, value, (key, lastValue) =>
                {
                    return value;
                });
                return branch;
            });
        }
        /// <summary>
        /// Builds an independent table: Clone gives the schema without rows, then the table's side
        /// data and each row's values and side data are copied across. Side-data values are the
        /// same object references as in the source, not copies. A null table gives null.
        /// </summary>
        public static DataTable CopyWithData(this DataTable from)
        {
            if (from == null)
                return null;
            var toTable = from.Clone();
            // Table-level side data is copied before any rows exist; the rows created below are
            // new DataRow objects and so get their own entries in ObjectDatas.
            toTable.CopyData(from);
            foreach (DataRow item in from.Rows)
            {
                var newRow = toTable.NewRow();
                newRow.ItemArray = item.ItemArray;
                toTable.Rows.Add(newRow);
                // The position of this call after Rows.Add does not affect the side data, which is
                // keyed by the row object rather than its place in the table.
                newRow.CopyData(item);
            }
            return toTable;
        }

        /// <summary>
        /// Merges rather than replaces: every key of from's entry is written into obj's entry,
        /// overwriting equal keys, while keys only obj has are kept. When from has no entry nothing
        /// changes; a null from throws from ContainsKey.
        /// </summary>
        public static void CopyData(this object obj, object from)
        {
            if (!ObjectDatas.ContainsKey(from))
                return;
            foreach (var item in ObjectDatas[from])
            {
                // Each key goes through AddOrUpdate on its own, so obj's entry is created by the
                // first key and updated by the rest.
                ObjectDatas.AddOrUpdate(obj, obj =>
                {
                    var newDict = new ConcurrentDictionary<string, object>();
                    newDict.AddOrUpdate(item.Key, item.Value, (key, value) =>
                    {
                        return item.Value;
                    });
                    return newDict;
                },
                (obj, branch) =>
                {
                    branch.AddOrUpdate(item.Key, item.Value, (key, value) =>
                    {
                        return item.Value;
                    });
                    return branch;
                });
            }
        }

        /// <summary>
        /// Returns default when the object has no entry, the key is absent or the stored value is
        /// null. A value already of type T is cast directly; any other is converted by a JSON round
        /// trip, and a failed conversion also gives default. For example a stored long 5 read as
        /// int serialises to 5 and comes back as the int 5.
        /// </summary>
        public static T GetData<T>(this object obj, string key)
        {

            if (!ObjectDatas.ContainsKey(obj))
                return default;
            if (!ObjectDatas[obj].ContainsKey(key))
                return default;
            if (ObjectDatas[obj][key] == null)
                return default;
            if (!ObjectDatas[obj][key].Is(typeof(T)) && !ObjectDatas[obj][key].With(typeof(T)))
            {
                try
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(Newtonsoft.Json.JsonConvert.SerializeObject(ObjectDatas[obj][key]));
                }
                catch
                {
                    return default;
                }
            }
            else
                return (T)ObjectDatas[obj][key];
        }

        /// <summary>
        /// Empties the object's inner dictionary but leaves the entry itself, so the object stays a
        /// key of ObjectDatas.
        /// </summary>
        static void CleanData(this object obj)
        {
            if (ObjectDatas.ContainsKey(obj))
                ObjectDatas[obj].Clear();
        }

        static void CleanData()
        {
            for (int i = 0; i < ObjectDatas.Count; i++)
            {
                if (ObjectDatas.ElementAt(i).Key == null)
                    ObjectDatas.ElementAt(i).Value.Clear();
            }
        }

        /// <summary>
        /// Strips every repeat of quote from the start, then from the end; inner copies stay. For
        /// example "''a'b''" with "'" becomes "a'b". The test compares one-character slices, so
        /// only a single-character quote can ever match; a longer or empty quote leaves the text as
        /// it was.
        /// </summary>
        public static string TakeOffQuote(string str, string quote)
        {
            while (str.Length > 0 && str.Substring(0, 1) == quote)
            {
                str = str.Substring(1, str.Length - 1);
            }
            while (str.Length > 0 && str.Substring(str.Length - 1, 1) == quote)
            {
                str = str.Substring(0, str.Length - 1);
            }
            return str;
        }
        /// <summary>
        /// DBNull, empty text and the text "null" in any case give the fallback. String input has
        /// surrounding single quotes stripped before it is wrapped again, so those never end up
        /// doubled; quotes inside are doubled.
        /// </summary>
        public static string ShouldHaveString(object str, string fallback, bool Quoted = true)
        {
            // str must not be null: null passes the DBNull test and then fails on ToString. For
            // example "O'Brien" quoted gives 'O''Brien', the number 12 gives '12', and " NULL "
            // gives the fallback.
            if (str != DBNull.Value && !string.IsNullOrEmpty(str.ToString()) && str.ToString().Trim().ToLower() != "null")
            {
                if (str.GetType() == typeof(string))
                {
                    str = TakeOffQuote(str.ToString(), "'");
                }
                if (Quoted)
                    return "'" + str.ToString().Replace("'", "''") + "'";
                else
                    return str.ToString();
            }
            else
            {
                return fallback;
            }
        }

        public static string ShouldHaveNum(string strNum, string UseThisIfNoNum)
        {
            var d = strNum.ToDouble();
            if (d > 0)
            {
                return d.ToString();
            }
            return UseThisIfNoNum;
        }

        /// <summary>
        /// Same rule with an object fallback, so a caller can pass DBNull or a number instead of
        /// text; a positive input still comes back as a string.
        /// </summary>
        public static object ShouldHaveNum(string strNum, object UseThisIfNoNum)
        {
            var d = strNum.ToDouble();
            if (d > 0)
            {
                return d.ToString();
            }
            return UseThisIfNoNum;
        }

        /// <summary>
        /// Stricter than the string overloads: the whole ToString text must parse as a double,
        /// while zero and negative values pass. The original object is returned, not the parsed
        /// number, so "12kg" gives the fallback and " 5 " comes back with its spaces. obj must not
        /// be null.
        /// </summary>
        public static object ShouldHaveNum(object obj, object UseThisIfNoNum)
        {
            if (double.TryParse(obj.ToString(), out var value))
                return obj;
            return UseThisIfNoNum;
        }

        /// <summary>
        /// Only null and DBNull are replaced; an empty string or a zero is returned as it is.
        /// </summary>
        public static object ShouldHaveSomething(object obj, object fallback)
        {
            if (obj != null && obj.GetType() != typeof(DBNull))
                return obj;
            return fallback;
        }

        /// <summary>
        /// Climbs BaseType until it runs out, returning true at the first exact match. Interfaces
        /// and open generic definitions match only when they are the exact type given, so
        /// List&lt;int&gt; does not match List&lt;&gt;.
        /// </summary>
        public static bool 源头一致吗(Type anytype, Type type)
        {
            if (anytype == null)
            {
                return false;
            }
            if (anytype == type)
            {
                return true;
            }
            return 源头一致吗(anytype.BaseType, type);
        }

        /// <summary>
        /// Checks the type, then every interface it reports, then repeats on the base class,
        /// returning true as soon as type equals any of them; a null starting type gives false.
        /// </summary>
        public static bool 源头接口一致吗(Type anytype, Type type)
        {
            if (anytype == null)
            {
                return false;
            }
            if (anytype == type)
            {
                return true;
            }
            Type[] interfaces = anytype.GetInterfaces();

            foreach (Type interfaceType in interfaces)
            {
                if (interfaceType == type)
                {
                    return true;
                }
            }

            return 源头接口一致吗(anytype.BaseType, type);
        }

        public static class 数据
        {
            /// <summary>
            /// Returns a row holding the same values as row but owned by a fresh one-row table
            /// copied from row's table, so edits to it do not reach the source. A null row, a row
            /// with no table, or an empty table give null.
            /// </summary>
            public static System.Data.DataRow 安全复制DataRow为独行DataRow(System.Data.DataRow row)
            {
                if (row == null)
                    return null;
                if (row.Table == null)
                    return null;
                if (row.Table.Rows.Count == 0)
                    return null;
                // Copy brings the schema and all rows; the loop below then drops every row whose
                // position differs from row's position in the source, which leaves only the
                // matching row at index 0.
                var newDt = row.Table.Copy();
                if (newDt.Rows.Count == 1)
                    return newDt.Rows[0];
                // Rows to drop are collected first and removed afterwards, so newDt.Rows is not
                // changed while the foreach enumerates it.
                var willRemove = new List<DataRow>();
                foreach (DataRow item in newDt.Rows)
                {
                    if (newDt.Rows.IndexOf(item) != row.Table.Rows.IndexOf(row))
                        willRemove.Add(item);
                }
                foreach (var willRemove1 in willRemove)
                {
                    newDt.Rows.Remove(willRemove1);
                }
                return newDt.Rows[0];
            }
        }
        public static class 串
        {
            /// <summary>
            /// Left-pads with '0' up to targetbit characters. Longer input keeps only its last
            /// targetbit characters when IsOutRangeCut is true and is returned whole otherwise. For
            /// example ("42", 5) gives "00042" and ("123456", 4) gives "3456".
            /// </summary>
            public static string FillBits(string code, int targetbit, bool IsOutRangeCut = true)
            {
                string strNo = string.Empty;
                if (code.Length > targetbit)
                {
                    if (IsOutRangeCut)
                        return code.Substring(code.Length - targetbit, targetbit);
                    else
                        return code;
                }
                else if (code.Length == targetbit)
                {
                    return code;
                }
                else
                {
                    for (int i = 0; i < (targetbit - code.Length); i++)
                        strNo += "0";
                    strNo += code;
                }
                return strNo;
            }

            /// <summary>
            /// Pads by magnitude rather than text length: one zero is written for each power of ten
            /// from 10^(targetbit-1) down that the value does not reach, then the value's own text.
            /// For example 42 with 5 writes zeros for 10000, 1000 and 100, stops at 10 and gives
            /// "00042"; 4.5 with 3 gives "004.5", and zero gives targetbit zeros. Values at or
            /// above 10^targetbit keep the last targetbit characters of their text.
            /// </summary>
            public static string FillBits(double code, int targetbit)
            {
                string strNo = string.Empty;
                var maxno = (long)Math.Pow(10, targetbit);

                if (code >= maxno)
                {
                    return code.ToString().Substring(code.ToString().Length - targetbit, targetbit);
                }

                for (int i = targetbit; i > 0; i--)
                {
                    var oneBitMax = (int)Math.Pow(10, i - 1);
                    if (code >= oneBitMax)
                    {
                        strNo += code.ToString();
                        return strNo;
                    }
                    else
                        strNo += "0";
                }

                return strNo;
            }

            /// <summary>
            /// Same padding as the double overload applied to whole numbers, e.g. 7 with 3 writes
            /// zeros for 100 and 10 and gives "007".
            /// </summary>
            public static string FillBits(long code, int targetbit)
            {
                string strNo = string.Empty;
                var maxno = (long)Math.Pow(10, targetbit);

                if (code >= maxno)
                {
                    return code.ToString().Substring(code.ToString().Length - targetbit, targetbit);
                }

                for (int i = targetbit; i > 0; i--)
                {
                    var oneBitMax = (int)Math.Pow(10, i - 1);
                    if (code >= oneBitMax)
                    {
                        strNo += code.ToString();
                        return strNo;
                    }
                    else
                        strNo += "0";
                }

                return strNo;
            }

            /// <summary>
            /// Keeps the characters of executed that also occur in filter, in executed's order. A
            /// character listed twice in filter is appended twice, so Filt("a1b2", "0123456789")
            /// gives "12" but Filt("a", "aa") gives "aa".
            /// </summary>
            public static string Filt(string executed, string filter)
            {
                var result = string.Empty;
                foreach (var item in executed.ToCharArray())
                {
                    foreach (var item1 in filter.ToCharArray())
                    {
                        if (item == item1)
                            result += item;
                    }
                }
                return result;
            }

            /// <summary>
            /// Left-pads the value's text with zeros to bits characters; text longer than bits is
            /// replaced by the largest bits-digit number instead of being cut. For example 7 with 3
            /// gives "007" and 12345 with 3 gives "999". The length test also counts a minus sign
            /// or a decimal point.
            /// </summary>
            public static string FillupIndexs(double newIndex, int bits)
            {
                string tmp = newIndex.ToString();
                if (tmp.Length > bits)
                    tmp = (Math.Pow(10, bits) - 1).ToString();
                else
                {
                    int rtb = tmp.Length;
                    for (int i = 0; i < (bits - rtb); i++)
                        tmp = "0" + tmp;
                }

                return tmp;
            }

            /// <summary>
            /// Normalises date in place and reports whether it was read as a date; null or empty
            /// counts as a date and is left unchanged. Free-form text is tried with
            /// Convert.ToDateTime first, and only when that throws are digit-only strings of eight,
            /// six, five or four characters read as year-month-day, year-month, year plus one month
            /// digit, or year.
            /// </summary>
            public static bool 是日期吗(ref string date)
            {
                if (string.IsNullOrEmpty(date))
                    return true;
                date = date.Trim();
                // Backslashes and slashes both become dashes, so slash- and backslash-separated
                // input reach the parser in the dashed form.
                date = date.Replace("\\", "-");
                date = date.Replace("/", "-");
                // Any text containing 今 is replaced by the current local time's text, so it always
                // parses and ends up as today's date.
                if (date.IndexOf("今") != -1)
                {
                    date = DateTime.Now.ToString();
                }
                try
                {
                    // Rewrites date with the short date pattern "d" of the current culture, so the
                    // stored text depends on the culture the process runs under; the time of day
                    // is dropped.
                    date = Convert.ToDateTime(date).ToString("d");
                    return true;
                }
                catch
                {
                    // Only strings made of digits reach the fixed-length branches below.
                    Regex rx1 = new Regex(@"^[0-9]*$");
                    if (!rx1.IsMatch(date))
                        return false;
                    // Year must lie in 1900 to 2100, month in 1 to 12 and day within
                    // DateTime.DaysInMonth for that year and month, so a 29th of February passes
                    // only in leap years.
                    if (date.Length == 8)
                    {
                        string year = date.Substring(0, 4);
                        string month = date.Substring(4, 2);
                        string day = date.Substring(6, 2);
                        if (Convert.ToInt32(year) < 1900 || Convert.ToInt32(year) > 2100)
                            return false;
                        if (Convert.ToInt32(month) < 1 || Convert.ToInt32(month) > 12 || Convert.ToInt32(day) < 1 || Convert.ToInt32(day) > DateTime.DaysInMonth(Convert.ToInt32(year), Convert.ToInt32(month)))
                            return false;
                        date = Convert.ToDateTime(year + "-" + month + "-" + day).ToString("d");
                        return true;
                    }
                    else if (date.Length == 6)
                    {
                        string year = date.Substring(0, 4);
                        string month = date.Substring(4, 2);
                        if (Convert.ToInt32(year) < 1900 || Convert.ToInt32(year) > 2100)
                            return false;
                        if (Convert.ToInt32(month) < 1 || Convert.ToInt32(month) > 12)
                            return false;
                        date = Convert.ToDateTime(year + "-" + month).ToString("d");
                        return true;
                    }
                    else if (date.Length == 5)
                    {
                        // Unlike the other branches this one does not parse: date becomes the four
                        // year digits, a dash and the single month digit, and no month range is
                        // checked, so a trailing 0 is accepted.
                        string year = date.Substring(0, 4);
                        string month = date.Substring(4, 1);
                        if (Convert.ToInt32(year) < 1900 || Convert.ToInt32(year) > 2100)
                            return false;
                        date = year + "-" + month;
                        return true;
                    }
                    else if (date.Length == 4)
                    {
                        string year = date.Substring(0, 4);
                        if (Convert.ToInt32(year) < 1900 || Convert.ToInt32(year) > 2100)
                            return false;
                        date = Convert.ToDateTime(year).ToString("d");
                        return true;
                    }
                    return false;
                }


            }

            /// <summary>
            /// Returns the text between an opening marker and its closing marker. In the default
            /// mode the first ql opens the span; with distinct markers nested pairs are counted and
            /// kept, so ("a(b(c)d)e", "(", ")") gives "b(c)d", and with equal markers the next one
            /// closes, so ("say 'hi' now", "'") gives "hi". With 最内层括号 true the span closes at the
            /// first qr and opens after the last ql before it. ToLower lowers msg and markers for
            /// matching only.
            /// </summary>
            public static string 读引用(string msg, string quote, string quotelast = "", bool 最内层括号 = false, bool ToLower = false)
            {
                var mssg = msg;
                var ql = quote;
                var qr = quotelast;
                if (ToLower)
                {
                    mssg = msg.ToLower();
                    ql = quote.ToLower();
                    qr = quotelast.ToLower();
                }

                var result = string.Empty;

                if (最内层括号 == false)
                {
                    // An empty quotelast means the same marker closes as opens.
                    if (qr == "")
                        qr = ql;
                    // When either marker is missing, the whole text comes back, lowered if ToLower
                    // was set, rather than an empty string; callers that re-wrap the result and
                    // compare it with the input then see a mismatch.
                    if (mssg.Contains(ql) == false || mssg.Contains(qr) == false)
                        return mssg;
                    // An opener in the last position leaves nothing to read.
                    if (mssg.IndexOf(ql) == mssg.Length - 1)
                        return string.Empty;
                    int nestIndex = 0;
                    int lastProcessedNum = 0;
                    // The loop step sets i to lastProcessedNum and then adds one, so when a
                    // multi-character marker is matched, lastProcessedNum is moved ahead, the
                    // marker's characters are copied in one Substring, and the scan resumes after
                    // them.
                    for (int i = mssg.IndexOf(ql) + ql.Length; i < mssg.Length; i = lastProcessedNum, i++)
                    {
                        lastProcessedNum = i;
                        // Markers are compared only while a full window fits before the end; once
                        // a window reaches exactly the end the scan returns what it has, which is
                        // how a closer in the last position ends the span, e.g. "(abc)" gives
                        // "abc".
                        if (i + qr.Length < mssg.Length && i + ql.Length < mssg.Length)
                        {
                            if (ql != qr)
                            {
                                // A closer seen at depth zero ends the span; openers on the way
                                // raise the depth and closers lower it, never below zero, so inner
                                // pairs stay in the result.
                                if (nestIndex == 0 && mssg.Substring(i, ql.Length) != ql && mssg.Substring(i, qr.Length) == qr)
                                    return result;
                                if (i + ql.Length <= mssg.Length && mssg.Substring(i, ql.Length) == ql)
                                {
                                    nestIndex++;
                                    lastProcessedNum += ql.Length > 1 ? ql.Length - 1 : 0;
                                }
                                else if (mssg.Substring(i, qr.Length) == qr)
                                {
                                    nestIndex--;
                                    lastProcessedNum += ql.Length > 1 ? ql.Length - 1 : 0;
                                    if (nestIndex < 0)
                                        nestIndex = 0;
                                }
                            }
                            else
                            {
                                // With equal markers there is no nesting: the first marker met
                                // after the opener sets the depth and the next test returns at
                                // once, so the span ends at that marker.
                                if (nestIndex == 0 && mssg.Substring(i, qr.Length) == qr)
                                    nestIndex++;
                                if (nestIndex > 0 && mssg.Substring(i, qr.Length) == qr)
                                    return result;
                            }

                        }
                        else if (i + ql.Length == mssg.Length || i + qr.Length == mssg.Length)
                        {
                            return result;
                        }

                        //不管怎么说都要往下走
                        var increase = lastProcessedNum - i > 0 ? lastProcessedNum - i : 1;
                        result += msg.Substring(i, increase);
                    }
                    return result;
                }
                else
                {
                    string innermostResult = "";
                    // Escaped backslashes and backslash-escaped markers are swapped for these
                    // time-stamped tokens before scanning, so escaped quotes never open or close a
                    // span. They are swapped back on the result.
                    string slashMark = "【NewSlash" + DateTime.Now.ToString("yyyyMMddHHmmss") + "】";
                    string lastMark = "【NewQuote" + DateTime.Now.ToString("yyyyMMddHHmmss") + "】";
                    string thisMark = "【NewQuote" + DateTime.Now.ToString("yyyyMMddHHmmss") + "】";
                    // The doubled backslash is masked before the escaped markers, so where a
                    // backslash pair precedes a quote, that quote is not taken as escaped and
                    // still counts as a marker.
                    string newMSG = msg.Replace("\\\\", slashMark).Replace("\\" + ql, lastMark).Replace("\\" + qr, thisMark);
                    int spanStart = -1;
                    int spanEnd = -1;
                    int spanLength = 0;
                    try
                    {
                        // Each pass first steps over a masked escape token, then tests for an
                        // opener and a closer at the current index; an index that runs past the
                        // end throws, and the catch below leaves the result empty.
                        for (var i = 0; i < newMSG.Length; i++)
                        {
                            if (newMSG[i] == lastMark[0] && i + lastMark.Length < newMSG.Length && newMSG.Substring(i, lastMark.Length) == lastMark)
                                i += lastMark.Length;
                            if (newMSG[i] == thisMark[0] && i + thisMark.Length < newMSG.Length && newMSG.Substring(i, thisMark.Length) == thisMark)
                                i += thisMark.Length;

                            if (newMSG[i] == ql[0] && i + ql.Length <= newMSG.Length && newMSG.Substring(i, ql.Length) == ql)
                            {
                                // With distinct markers every opener moves spanStart forward, so
                                // the span starts after the last opener before the first closer:
                                // ("x(a(b)c)", "(", ")", true) gives "b". With equal markers only
                                // the first one opens and the next one closes.
                                if (ql != qr || spanStart < 0)
                                {
                                    i += ql.Length;
                                    spanStart = i;
                                }
                            }
                            if (newMSG[i] == qr[0] && i + qr.Length <= newMSG.Length && newMSG.Substring(i, qr.Length) == qr)
                            {
                                spanEnd = i;
                                i += qr.Length;
                            }
                            // A set spanStart is at least the opener's length, so the positive
                            // tests mean both ends were found; an empty span such as "()" stops
                            // the scan with an empty result.
                            if (spanStart > 0 && spanEnd > 0)
                            {
                                spanLength = spanEnd - spanStart;
                                if (spanLength > 0)
                                    break;
                                else if (spanLength == 0)
                                {
                                    innermostResult = "";
                                    break;
                                }
                            }

                        }
                        // With no closer the span runs to the end of the text; with no opener the
                        // result stays empty. Escape tokens inside the span are turned back into
                        // backslash sequences.
                        if (spanStart > 0)
                        {
                            var span = "";
                            if (spanEnd > 0 && spanLength > 0)
                            {
                                span = newMSG.Substring(spanStart, spanLength);
                            }
                            else if (spanEnd < 0)
                            {

                                span = newMSG.Substring(spanStart, newMSG.Length - spanStart);
                            }
                            innermostResult = span.Replace(lastMark, "\\" + ql).Replace(thisMark, "\\" + qr).Replace(slashMark, "\\\\");
                        }

                    }
                    catch (Exception)
                    {

                    }

                    return innermostResult;
                }
            }

            /// <summary>
            /// Passes straight to 读引用 in its default mode, so it returns the text found between 引号
            /// and 末尾引号 in 内容.
            /// </summary>
            public static string 添加引号(string 内容, string 引号, string 末尾引号 = "")
            {
                return 读引用(内容, 引号, 末尾引号);

            }

            /// <summary>
            /// Reports whether Contains occurs in Msg: the scan copies every character outside
            /// matches, and any match makes that copy differ from Msg. Matching is case-insensitive
            /// by default, and a blank or whitespace-only Contains always gives true. For example
            /// ("Hello", "LL") gives true.
            /// </summary>
            public static bool 含(string Msg, string Contains, bool toLower = true)
            {
                if (toLower)
                {
                    Msg = Msg.ToLower();
                    Contains = Contains.ToLower();
                }
                if (Contains.Trim() == string.Empty)
                    return true;
                var result = string.Empty;
                for (int i = 0; i < Msg.Length; i++)
                {
                    int windowLength;
                    windowLength = 0;
                    if (i + Contains.Length < Msg.Length)
                        windowLength = Contains.Length;
                    else
                        windowLength = Msg.Length - i;
                    if (Msg.Substring(i, windowLength) != Contains)
                    {
                        result += Msg.Substring(i, 1);
                    }
                    else
                    {
                        for (int j = 1; j < (Contains.Length); j++)
                        {
                            i++;
                        }
                    }

                }
                return result != Msg;
            }    //是否包含字符串

            /// <summary>
            /// An empty array gives true.
            /// </summary>
            public static bool 含(string Msg, string[] Contains, bool toLower = true)
            {
                var result = false;
                if (Contains.Length == 0)
                    return true;
                foreach (var item in Contains)
                {
                    result = 含(Msg, item, toLower);
                }

                return result;
            }    //是否包含字符串

            /// <summary>
            /// Removes every non-overlapping occurrence, scanning left to right; with toLower the
            /// whole result is lower case too. For example ("aXbxc", "x") gives "abc". An empty
            /// ToExclude matches at every position, so every character is dropped and the result is
            /// empty.
            /// </summary>
            public static string 排除(string Msg, string ToExclude, bool toLower = true)
            {
                if (toLower)
                {
                    Msg = Msg.ToLower();
                    ToExclude = ToExclude.ToLower();
                }
                var result = string.Empty;
                for (int i = 0; i < Msg.Length; i++)
                {
                    int windowLength;
                    windowLength = 0;
                    if (i + ToExclude.Length < Msg.Length)
                        windowLength = ToExclude.Length;
                    else
                        windowLength = Msg.Length - i;
                    if (Msg.Substring(i, windowLength) != ToExclude)
                    {
                        result += Msg.Substring(i, 1);
                    }
                    else
                    {
                        for (int j = 1; j < (ToExclude.Length); j++)
                        {
                            i++;
                        }
                    }
                }
                return result;
            }  //排除字符串

            public static string 加引号(string msg, string toquote)
            {
                return toquote + msg + toquote;
            }

            public static string 加引号(string msg, string front, string end)
            {
                return front + msg + end;
            }

            /// <summary>
            /// Same window scan as 含 but returns true at the first match. An empty strToCompare
            /// matches at index 0, so it gives true for any non-empty In and false for an empty
            /// one.
            /// </summary>
            public static bool 有串吗(string In, string strToCompare, bool toLower = true)
            {
                if (toLower)
                {
                    In = In.ToLower();
                    strToCompare = strToCompare.ToLower();
                }
                string test = string.Empty;
                for (int i = 0; i < In.Length; i++)
                {
                    int windowLength;
                    windowLength = 0;
                    if (i + strToCompare.Length < In.Length)
                        windowLength = strToCompare.Length;
                    else
                        windowLength = In.Length - i;
                    if (In.Substring(i, windowLength) != strToCompare)
                    {
                        test += In.Substring(i, 1);
                    }
                    else
                        return true;

                }
                return false;
            }
            /// <summary>
            /// Returns false as soon as any one character of the bracket class appears: dash,
            /// semicolon, comma, slash, parentheses, square and curly brackets, percent, at sign,
            /// asterisk, exclamation mark or apostrophe. The pipe is written between them inside
            /// the class, so it counts too. A null sqlStr throws from Regex.IsMatch.
            /// </summary>
            public static bool Sql安全吗(string sqlStr)
            {
                return !Regex.IsMatch(sqlStr, "[-|;|,|\\/|\\(|\\)|\\[|\\]|\\}|\\{|%|@|\\*|!|\\']");
            }
            public static bool 有汉字吗(string str)
            {
                // The class covers U+4E00 to U+9FA5 of the CJK Unified Ideographs block;
                // characters from the extension blocks and full-width punctuation do not count.
                var rx = new Regex(@"[\u4e00-\u9fa5]");
                return rx.IsMatch(str);
            }


            /// <summary>
            /// Splits on split and compares the first two pieces only, e.g. "ab'ab" gives true,
            /// "ab'cd" false, "a'a'b" true, and text without the separator false.
            /// </summary>
            public static bool 比较(string message, char split = '\'')
            {
                var tmp = message.Split(split);
                if (tmp.Length < 2)
                    return false;

                if (tmp[0] == tmp[1])    //比较左右是不是一样，一样就是匹配上了
                    return true;

                return false;
            }

            /// <summary>
            /// Replaces non-overlapping occurrences from left to right, e.g. ("aaa", "aa", "b")
            /// gives "ba". With toLower both str and tobeReplaced are lowered, so unmatched text
            /// comes out lower case while ReplaceWith keeps its case. tobeReplaced must be
            /// non-empty, since its length divides below and its first character is read.
            /// </summary>
            public static string 替换(string str, string tobeReplaced, string ReplaceWith, bool toLower = false)
            {
                if (toLower)
                {
                    str = str.ToLower();
                    tobeReplaced = tobeReplaced.ToLower();
                }

                int strLgth = str.Length;
                // Only sizes the StringBuilder; integer division truncates the ratio, e.g. lengths
                // 5 and 2 give 2, and growth beyond that is left to StringBuilder.
                double c = ReplaceWith.Length / tobeReplaced.Length;
                if (c > 1)
                {
                    strLgth *= (int)c;
                }
                StringBuilder sb = new StringBuilder(strLgth);

                int oldLength = tobeReplaced.Length;
                int textLength = str.Length;

                for (int i = 0; i < str.Length; i++)
                {
                    int windowLength;
                    windowLength = 0;
                    if (i + oldLength <= textLength)
                        windowLength = oldLength;
                    else
                        windowLength = textLength - i;
                    if (str[i] == tobeReplaced[0] && str.Substring(i, windowLength) == tobeReplaced)
                    {
                        sb.Append(ReplaceWith);
                        i += (tobeReplaced.Length - 1);    //多走一次，上面会+1，会跳过替换的topBeReplace
                    }
                    else
                    {
                        sb.Append(str[i]);
                    }
                }

                return sb.ToString();
            }    //替换字符串

            /// <summary>
            /// Uses int.Parse with the current culture, so surrounding whitespace passes while
            /// null, decimals, thousands separators and values outside int range give false.
            /// </summary>
            public static bool 整型吗(string Value)
            {
                try
                {
                    int.Parse(Value);
                }
                catch
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Splits 原字符串 into a prefix and the longest numeric tail double.TryParse accepts,
            /// requires 待比较字符串 to start with the same prefix and end in a number, then compares
            /// 原始数值 against 待比较数值 with 关系. For example ("AB-12", "AB5", "&lt;=") compares -12 with
            /// 5 and gives true. Only ==, &gt;=, &lt;=, != and &lt;&gt; are known; any other
            /// relation, a different prefix or no numeric tail gives false.
            /// </summary>
            public static bool 比较字符串中最后一段数字(string 原字符串, string 待比较字符串, string 关系)
            {
                double 原始数值 = 0, 待比较数值 = 0;
                bool lastSectionIsNum = false;
                int lastSaveIndex = -1;

                // The start index moves right one character at a time until the rest parses; at
                // the end the tail is empty and fails, so the loop always stops.
                do
                {
                    lastSaveIndex++;
                    lastSectionIsNum = Double.TryParse(原字符串.Substring(lastSaveIndex), out 原始数值);

                } while (lastSaveIndex < 原字符串.Length && !lastSectionIsNum);

                if (!lastSectionIsNum)
                    return false;

                var firstSectionStr = 原字符串.Substring(0, lastSaveIndex);
                if (待比较字符串.Substring(0, lastSaveIndex) == firstSectionStr && double.TryParse(待比较字符串.Substring(lastSaveIndex), out 待比较数值))
                {
                    switch (关系)
                    {
                        case "==":
                            return 原始数值 == 待比较数值;
                        case ">=":
                            return 原始数值 >= 待比较数值;
                        case "<=":
                            return 原始数值 <= 待比较数值;
                        case "!=":
                        case "<>":
                            return 原始数值 != 待比较数值;
                        default:
                            break;
                    }
                }
                return false;
            }

            /// <summary>
            /// Accepts text made only of digits, signs and dots, with a sign only at the start and
            /// at most one dot. Any other character, whitespace included, is left over after
            /// trimming the allowed set from both ends. An empty string, a lone sign and a lone dot
            /// all pass, which 提取数字 depends on when it feeds single characters through.
            /// </summary>
            public static bool 数字吗(string 疑似数字的字符串)
            {

                char[] a = new char[] { '+', '-', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '0', '.' };
                if (!string.IsNullOrEmpty(疑似数字的字符串.Trim(a)))
                {
                    return false;
                }

                if (疑似数字的字符串.Trim().IndexOf('+') > 0 || 疑似数字的字符串.Trim().IndexOf('-') > 0)
                {
                    return false;
                }

                if (疑似数字的字符串.IndexOf('.') != 疑似数字的字符串.LastIndexOf('.'))
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Null and DBNull are rejected before the text test; other values are judged by their
            /// ToString, e.g. the int 15 passes while the boolean true does not.
            /// </summary>
            public static bool 数字吗(object v)
            {
                if (v == null)
                    return false;
                if (v == DBNull.Value)
                    return false;
                return 数字吗(v.ToString());

            }

            /// <summary>
            /// Both strings go through 转.StringToDateTime, so unparseable text becomes
            /// DateTime.MinValue and two unparseable strings compare as equal. Only the selected
            /// parts are compared, by default year, month and day.
            /// </summary>
            public static bool 日期一致吗(string Date1, string Date2, bool Year = true, bool Month = true, bool Day = true,
                bool Hour = false, bool Minute = false, bool Second = false)
            {
                DateTime at = 转.StringToDateTime(Date1);
                DateTime bt = 转.StringToDateTime(Date2);
                if (Year)
                    if (at.Year != bt.Year)
                        return false;
                if (Month)
                    if (at.Month != bt.Month)
                        return false;
                if (Day)
                    if (at.Day != bt.Day)
                        return false;
                if (Hour)
                    if (at.Hour != bt.Hour)
                        return false;
                if (Minute)
                    if (at.Minute != bt.Minute)
                        return false;
                if (Second)
                    if (at.Second != bt.Second)
                        return false;

                return true;
            }

            /// <summary>
            /// Compares only the TimeOfDay parts in milliseconds; the date parts of both values
            /// take no part. Equal times of day give OrTheSame.
            /// </summary>
            public static bool thisDate更晚吗(DateTime thisDate, DateTime thatDate, bool OrTheSame = false)
            {
                double ta, tb;
                ta = thisDate.TimeOfDay.TotalMilliseconds;
                tb = thatDate.TimeOfDay.TotalMilliseconds;
                if (ta > tb)
                {
                    return true;
                }
                if (ta < tb)
                    return false;
                if (OrTheSame)
                    return true;
                else
                    return false;

            }

            /// <summary>
            /// Unparseable text becomes DateTime.MinValue, which fails all three tests. A parsed
            /// date passes if its year is after 1990 or it is not the first of January, so only the
            /// first of January of 1990 or earlier is rejected.
            /// </summary>
            public static bool 是日期吗(string 日期)
            {
                DateTime at = 转.StringToDateTime(日期);
                if (at.Year > 1990 || at.Month > 1 || at.Day > 1)
                {
                    return true;
                }
                return false;
            }
            /// <summary>
            /// True only for year 1 on the first of January, which is what unparseable or empty
            /// text produces, so any readable date gives false.
            /// </summary>
            public static bool 是空日期吗(string 日期)
            {
                DateTime at = 转.StringToDateTime(日期);
                if (at.Year > 1 || at.Month > 1 || at.Day > 1)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Leading chars before the first digit, including dots, are appended to the caller's
            /// before; the value passed in is kept and added to. The first number is returned with
            /// at most one decimal point. For example "abc12.5kg" adds "abc" to before and returns
            /// "12.5". Once a second dot or a non-digit follows the number, everything after it is
            /// ignored.
            /// </summary>
            public static string 提取数字(string text, ref string before)
            {
                if (string.IsNullOrEmpty(text))
                    return "";
                string number = string.Empty;

                bool numberStarted = false;
                bool dotFound = false;
                bool numberEnded = false;
                for (int i = 0; i < text.Length; i++)
                {
                    // Before the number starts, characters that are neither digits nor signs go to
                    // before; 数字吗 accepts + and -, so a sign starts the number, e.g. "x-5" returns
                    // "-5".
                    if (numberStarted == false && text[i].ToString() != "." && 数字吗(text[i].ToString()) == false)
                    {
                        before += text[i];
                        continue;
                    }
                    // A dot before any digit also goes to before, since 数字吗(".") is true but the
                    // number must begin on a digit or sign.
                    if (numberStarted == false && text[i].ToString() == "." && 数字吗(text[i].ToString()))
                    {
                        before += text[i];
                        continue;
                    }
                    if (numberStarted == false && 数字吗(text[i].ToString()))
                    {
                        numberStarted = true;
                        number += text[i];
                        continue;
                    }
                    // Inside the number, digits and signs are appended until the first dot, which
                    // is kept and switches to the after-dot state.
                    if (numberStarted && numberEnded == false && dotFound == false)
                    {
                        if (text[i].ToString() != "." && 数字吗(text[i].ToString()))//如果还是数字
                        {
                            number += text[i];
                            continue;
                        }
                    }

                    if (numberStarted && numberEnded == false && dotFound == false)
                    {
                        if (text[i].ToString() == "." && 数字吗(text[i].ToString()))
                        {
                            dotFound = true;
                            number += text[i];
                            continue;
                        }
                    }

                    if (numberStarted && numberEnded == false && dotFound)
                    {
                        if (text[i].ToString() != "." && 数字吗(text[i].ToString()))//如果还是数字
                        {
                            number += text[i];
                            continue;
                        }
                    }
                    // A second dot ends the number; once numberEnded is set no branch appends
                    // again, so the rest of text is read but ignored.
                    if (numberStarted && numberEnded == false && dotFound)
                    {
                        if (text[i].ToString() == "." && 数字吗(text[i].ToString()))
                        {
                            numberEnded = true;
                            continue;
                        }
                    }
                    if (numberStarted && numberEnded == false)
                    {
                        if (text[i].ToString() != "." && 数字吗(text[i].ToString()) == false)
                        {
                            numberEnded = true;
                        }
                    }
                }
                return number;
            }

            /// <summary>
            /// Splits WorkString at each occurrence of SplitString, matching case-insensitively
            /// when ToLower is set, and keeps empty pieces between adjacent separators, e.g.
            /// ("a,,b", ",") gives a, an empty piece and b. A separator at the very end adds no
            /// empty last piece, so ("a,b,", ",") gives a and b. Null or empty input gives an empty
            /// list; a missing separator gives one piece.
            /// </summary>
            internal static List<string> 按串拆成List(string WorkString, string SplitString, bool ToLower = false)
            {
                List<string> result = new List<string>();
                if (String.IsNullOrEmpty(WorkString))
                    return result;
                if (String.IsNullOrEmpty(SplitString) || !WorkString.Contains(SplitString))//如果没有被分开的字符，就是原来的字符
                {
                    result.Add(WorkString);
                    return result;
                }
                int separatorLength = SplitString.Length;

                int start = 0;

                for (var i = 0; i < WorkString.Length; i++)
                {
                    // Once fewer characters than the separator remain, the rest is taken as the
                    // last piece and the loop ends.
                    if (WorkString.Length - i >= separatorLength)
                    {
                        var startPoint = i;
                        var window = WorkString.Substring(startPoint, separatorLength);
                        var match = window == SplitString;
                        if (ToLower)
                        {
                            match = (window.ToLower() == SplitString.ToLower());
                        }
                        if (match)
                        {
                            var length = i - start;
                            var piece = WorkString.Substring(start, length);
                            result.Add(piece);
                            // Skips past the separator; start then points at the first character
                            // after it.
                            i += separatorLength - 1;
                            start = i + 1;
                        }
                    }

                    else
                    {
                        i = WorkString.Length;
                        int length = i - start;
                        result.Add(WorkString.Substring(start, length));
                        start = i;
                    }

                }
                if (start < WorkString.Length)
                    result.Add(WorkString.Substring(start));
                return result;
            }

            /// <summary>
            /// Splits Msg on separator but never inside a protected span. For each pair of markers,
            /// spans are found with 读引用 in its innermost mode, re-wrapped with their markers and
            /// replaced by numbered placeholders until a pass no longer changes the length, so
            /// nested groups collapse from the inside out. After the split each placeholder is
            /// turned back into its text. Text of one character or less comes back as a one-element
            /// array.
            /// </summary>
            public static string[] 安全拆分(string Msg, char separator, List<KeyValuePair<string, string>> ProtectString = null)
            {
                if (String.IsNullOrEmpty(Msg) || (Msg.Length - 1) <= 0)//如果是空的或者串长度小于2
                    return new string[] { Msg };
                string reWorkstring = Msg;
                Dictionary<string, string> originalsByPlaceholder = new Dictionary<string, string>();
                int counter = 0;
                // Example with [ and ]: "a,[b,[c,d]],e" first masks [c,d], then the outer group
                // now holding that placeholder, then finds no more, so splitting on the comma
                // yields a, the masked outer group and e.
                foreach (var item in ProtectString ?? new List<KeyValuePair<string, string>>())
                {
                    int lengthBefore = 0;
                    do
                    {
                        lengthBefore = reWorkstring.Length;
                        //先获取外层引号框起的字符串
                        var shouldReplaceStr = 读引用(reWorkstring, item.Key, item.Value, true);
                        // Only a non-empty span short enough to sit between both markers is
                        // masked, and the wrapped text is replaced everywhere it occurs, so
                        // identical spans share one placeholder. An opener without a closer yields
                        // wrapped text that does not occur, the length stays the same and the loop
                        // ends.
                        if (string.IsNullOrEmpty(shouldReplaceStr) == false && reWorkstring.Length - shouldReplaceStr.Length >= item.Key.Count() + item.Value.Count())
                        {
                            shouldReplaceStr = item.Key + shouldReplaceStr + item.Value;
                            var placeholder = "【替代字符串" + counter + "，为了避免重复的可能性我写得特别离谱】";
                            originalsByPlaceholder.Add(placeholder, shouldReplaceStr);
                            counter++;


                            reWorkstring = 替换(reWorkstring, shouldReplaceStr, placeholder);
                        }
                        //把这段文字替换掉

                        //如果替换没有结束，就进行下一次
                    } while (reWorkstring.Length != lengthBefore);

                }

                var resultArray = reWorkstring.Split(separator);
                for (int i = 0; i < resultArray.Length; i++)//循环数组的一个个元素
                {
                    // Placeholders are restored from the highest number down, because a later
                    // masked text can contain earlier placeholders; expanding it first lets the
                    // lower numbers be replaced in the same pass.
                    for (int y = counter - 1; y >= 0; y--)//循环所有需要替换的部分
                    {
                        var placeholder = "【替代字符串" + y + "，为了避免重复的可能性我写得特别离谱】";
                        resultArray[i] = 替换(resultArray[i], placeholder, originalsByPlaceholder[placeholder]);
                    }
                }
                return resultArray;
            }
        }

        public static class 转
        {


            /// <summary>
            /// Rounds seconds to a whole number, carries into minutes, hours and days, and writes
            /// only the non-zero units, e.g. 3725 gives 62 minutes 5 seconds, then 1 hour 2
            /// minutes, so "1时2分5秒". Zero or negative input gives "0秒"; input beyond int range
            /// makes Convert throw and the catch returns an empty string.
            /// </summary>
            public static string 秒转换日期时间格式(double s)
            {
                string shijian = "";
                int tian = 0, shi = 0, fen = 0, miao = 0; //根据条件判断赋值
                try
                {
                    miao = Convert.ToInt32(s);
                    if (miao > 60)
                    {
                        fen = miao / 60;
                        miao = miao % 60;
                    }
                    if (fen > 60)
                    {
                        shi = fen / 60;
                        fen = fen % 60;
                    }
                    if (shi > 24)
                    {
                        tian = shi / 24;
                        shi = shi % 24;
                    }
                    if (tian > 0)
                    { shijian = shijian + tian.ToString() + "天"; }
                    if (shi > 0)
                    { shijian = shijian + shi.ToString() + "时"; }
                    if (fen > 0)
                    { shijian = shijian + fen.ToString() + "分"; }
                    if (miao > 0)
                    { shijian = shijian + miao.ToString() + "秒"; }
                    if (string.IsNullOrWhiteSpace(shijian))
                    {
                        shijian = "0秒";
                    }
                }
                catch
                {
                }
                return shijian;
            }
            /// <summary>
            /// Convert.ToDateTime parses with the current culture; null gives DateTime.MinValue,
            /// and unparseable text is caught and also becomes DateTime.MinValue, which other
            /// helpers here treat as the empty date.
            /// </summary>
            public static DateTime 字符串转日期时间(string 日期时间字符串)
            {
                DateTime newdate;
                try
                {
                    newdate = Convert.ToDateTime(日期时间字符串);
                }
                catch
                {
                    newdate = DateTime.MinValue;
                }
                return newdate;
            }
            public static DateTime 转日期时间(object 任意对象)
            {
                // Before converting, reflection writes "yyyy-MM-dd HH:mm:ss" into the non-public
                // generalLongTimePattern field of the current DateTimeFormatInfo when such a field
                // exists. The change lands on that instance and stays after the call for all code
                // using it; if the field is absent nothing changes.
                if (System.Globalization.DateTimeFormatInfo.CurrentInfo != null)
                {
                    System.Reflection.FieldInfo fieldInfo = System.Globalization.DateTimeFormatInfo.CurrentInfo.GetType().GetField("generalLongTimePattern", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                    if (fieldInfo != null)
                    {
                        fieldInfo.SetValue(System.Globalization.DateTimeFormatInfo.CurrentInfo, "yyyy-MM-dd HH:mm:ss");
                    }
                }
                DateTime newdate;
                try
                {
                    // Convert.ToDateTime(object) returns DateTime.MinValue for null; DateTime
                    // values pass through, strings are parsed, and anything that cannot convert is
                    // caught and becomes DateTime.MinValue as well.
                    newdate = Convert.ToDateTime(任意对象);
                }
                catch
                {
                    newdate = DateTime.MinValue;
                }
                return newdate;
            }
            public static DateTime StringToDateTime(string dateString)
            {
                return 字符串转日期时间(dateString);
            }
            public static string 日期时间转字符串(DateTime 日期时间)
            {
                // Writes the compact yyyyMMdd HH:mm:ss form; ToStandardDateTime writes the dashed
                // form instead.
                return 日期时间.ToString("yyyyMMdd HH:mm:ss");
            }
            public static string DateTimeToString(DateTime datetime)
            {
                return 日期时间转字符串(datetime);
            }

            /// <summary>
            /// Turns full-width characters into ASCII: the ideographic space U+3000 becomes a
            /// normal space, and U+FF01 to U+FF5E are shifted down by 0xFEE0 to '!' through '~',
            /// e.g. a full-width '１' becomes '1'. All other characters are kept.
            /// </summary>
            public static string ToDBC(string input)
            {
                char[] c = input.ToCharArray();
                for (int i = 0; i < c.Length; i++)
                {
                    if (c[i] == 12288)
                    {
                        c[i] = (char)32;
                        continue;
                    }
                    if (c[i] > 65280 && c[i] < 65375)
                        c[i] = (char)(c[i] - 65248);
                }
                return new string(c);
            }

            /// 半角转全角
            public static string ToSBC(string input)
            {
                //半角转全角：
                char[] c = input.ToCharArray();
                for (int i = 0; i < c.Length; i++)
                {
                    if (c[i] == 32)
                    {
                        c[i] = (char)12288;
                        continue;
                    }
                    // Every code below 127 other than the space is shifted up by 0xFEE0, so '!'
                    // through '~' become their full-width forms.
                    if (c[i] < 127)
                        c[i] = (char)(c[i] + 65248);
                }
                return new string(c);
            }

            /// 将汉字类型的数字转换为阿拉伯数字string，大a不尖
            public static string Chinese2Num(string src)
            {
                string[] arr;
                const int NOT_HAVE = -1;
                int cur = NOT_HAVE;

                // Splits at 亿 and then 万, converts each section with Convert2Number and scales it
                // by 10^8 or 10^4 before adding.
                if (src.IndexOf("亿") != NOT_HAVE)
                {
                    arr = src.Split('亿');

                    cur += Convert.ToInt32(Convert2Number(arr[0]) * Math.Pow(10, 8));

                    if (src.IndexOf("万") != NOT_HAVE)
                    {
                        arr = arr[1].Split('万');
                        cur += Convert.ToInt32(Convert2Number(arr[0]) * Math.Pow(10, 4)) + Convert.ToInt32(Convert2Number(arr[1]));
                    }
                }
                else if (src.IndexOf("万") != NOT_HAVE)
                {
                    arr = src.Split('万');
                    cur += Convert.ToInt32(Convert2Number(arr[0]) * Math.Pow(10, 4)) + Convert.ToInt32(Convert2Number(arr[1]));
                }
                else
                    cur += Convert.ToInt32(Convert2Number(src));
                if (cur > 0)
                {
                    cur += 1;//因为把1当0了
                    return cur.ToString();
                }
                else
                    return src;

            }

            /// 将汉字类型的数字转换为阿拉伯数字int,大a不尖
            public static int Convert2Number(string src)
            {
                // Reads a number up to the thousands: each 十, 百 or 千 multiplies the digit just
                // before it by 10, 100 or 1000, and a final digit is added, e.g. 三百零五 gives 300
                // plus 5, so 305. A leading 十 gets an implied 一, so 十五 gives 15. Spaces are
                // removed first; blank text or a first character that is not a digit gives 0.
                const string dic = "零一二三四五六七八九";
                const string pos = "零十百千";
                char[] arr = src.Replace(" ", "").ToCharArray(); //中文存放
                int rs = 0;
                if (string.IsNullOrEmpty(src) || string.IsNullOrWhiteSpace(src))
                    return 0;
                if (arr[0] == '十')//十五即一十五
                    arr = ("一" + new string(arr)).ToCharArray();
                if (dic.IndexOf(arr[0]) == -1)
                    return 0;
                for (int i = 0; i < arr.Length; i++)
                {
                    for (int j = 0; j < pos.Length; j++)
                    {
                        if (arr[i] == pos[j] && arr[i] != '零') //如果不是零
                        {
                            rs += Convert.ToInt32(dic.IndexOf(arr[i - 1]) * (Math.Pow(10, j)));//数字*位数
                        }
                    }
                }
                if (dic.IndexOf(arr[arr.Length - 1]) != -1)
                    rs += dic.IndexOf(arr[arr.Length - 1]);
                return rs;

            }//chineses to number，大写

            /// <summary>
            /// Empty text gives 0, and "true" or "t" in any case after trimming gives 1. Otherwise
            /// units are trimmed from both ends and the rest goes to decimal.TryParse with the
            /// current culture, e.g. "12kg" gives 12, while "abc" trims to nothing and gives 0.
            /// </summary>
            public static decimal StringToDecimal(string str)
            {
                decimal re = 0.0m;
                if (string.IsNullOrEmpty(str))
                {
                    return 0.0m;
                }
                var unit = string.Empty;
                var lstr = str.Trim().ToLower();
                if (lstr == "true" || lstr == "t")
                {
                    return 1.0m;
                }
                else
                {
                    unit = string.Empty;
                    unit = Chinese2Num(str);
                    // The set of chars trimmed next is every char but digits, dots and signs. So
                    // units can be removed from either side, but letters between digits stay and
                    // make parsing fail.
                    unit = Regex.Replace(ToDBC(str), "[0-9.+-]", "");
                    // The trim set is built from the ToDBC form, so full-width digits count as
                    // digits and survive this trim even though str itself is not converted.
                    str = str.Trim(unit.ToCharArray());
                    // If parsing fails, full-width characters are converted and the method runs
                    // again on the converted text; when conversion changes nothing the result is
                    // 0. For example "１２元" trims to the full-width digits, fails, and the retry on
                    // "12" gives 12.
                    if (!decimal.TryParse(str, out re))
                    {
                        string rs = ToDBC(str);
                        if (rs != str)
                        {
                            return StringToDecimal(rs);
                        }
                        else
                        {
                            re = 0;
                        }
                    }
                    return re;
                }
            }

            public static decimal 字符串转数值(string 字符串)
            {
                return StringToDecimal(字符串);
            }

            /// <summary>
            /// Any other value is judged by its ToString, so a boolean true gives 1 through the
            /// "true" rule.
            /// </summary>
            public static decimal ToDecimal(object anything)
            {
                if (anything == null)
                {
                    return 0.0M;
                }
                if (anything == DBNull.Value)
                {
                    return 0.0M;
                }
                return StringToDecimal(anything.ToString());
            }

            public static double ToDouble(object obj)
            {
                // Goes through decimal, so text in exponent form fails to parse: a double printed
                // as "1E-05" or "1E+30" yields 0.
                return (Double)obj.ToDecimal();
            }

            public static double 万物转浮点(object 任何变量)
            {
                return 任何变量.ToDouble();
            }

            public static int ToInt(object anything)
            {
                if (anything == null)
                {
                    return 0;
                }
                if (anything == DBNull.Value)
                {
                    return 0;
                }
                return StringToInt(anything.ToString());
            }

            public static int 万物转整形(object 任何变量)
            {
                return 任何变量.ToInt();
            }

            /// <summary>
            /// Mirrors StringToDecimal with int.TryParse, so a decimal point makes the parse fail:
            /// "12.5" gives 0, not 12, as does text outside int range.
            /// </summary>
            public static int StringToInt(string str)
            {
                int re = 0;
                if (string.IsNullOrEmpty(str))
                {
                    return 0;
                }
                var unit = string.Empty;
                var lstr = str.Trim().ToLower();
                if (lstr == "true" || lstr == "t")
                {
                    return 1;
                }
                else
                {
                    unit = string.Empty;
                    unit = Chinese2Num(str);
                    unit = Regex.Replace(ToDBC(str), "[0-9.+-]", "");
                    str = str.Trim(unit.ToCharArray());
                    if (!int.TryParse(str, out re))
                    {
                        string rs = ToDBC(str);
                        if (rs != str)
                        {
                            return StringToInt(rs);
                        }
                        else
                        {
                            re = 0;
                        }
                    }
                    return re;
                }
            }

            public static int 字符串转整形(string 字符串)
            {
                return StringToInt(字符串);
            }

            public static double 字符串转浮点(string 字符串)
            {
                return (Double)字符串转数值(字符串);
            }

            public static bool ToBool(object anything)
            {
                if (ToInt(anything) > 0)
                {
                    return true;
                }
                return false;
            }

            public static bool StringToBool(string str)
            {
                // Passes the string through ToInt(object), so it follows the same rule: "t" or "2"
                // give true, "0" gives false.
                if (ToInt(str) > 0)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Stricter than 数字吗: only digits and dots are allowed, so "-5" gives false; an empty
            /// string or a lone dot gives true, and two dots give false.
            /// </summary>
            public static bool IsNumeric(string IsNumString)
            {
                char[] a = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '.' };
                if (IsNumString.Trim(a).Length > 0)
                {
                    return false;
                }
                if (IsNumString.LastIndexOf('.') != IsNumString.IndexOf('.'))
                {
                    return false;
                }
                return true;
            }

            public static System.DateTime ToDateTime(object anyObject)
            {
                return 转日期时间(anyObject);
            }

            /// <summary>
            /// Empty means null, DBNull or a value whose ToString is empty; whitespace-only text is
            /// not empty.
            /// </summary>
            public static bool IsEmpty(object something)
            {
                if (something == null)
                {
                    return true;
                }
                if (something == DBNull.Value)
                {
                    return true;
                }
                if (string.IsNullOrEmpty(something.ToString()))
                {
                    return true;
                }
                return false;
            }
            public static string ToString(object something)
            {
                if (IsEmpty(something))
                {
                    return string.Empty;
                }
                return something.ToString();
            }


            /// <summary>
            /// Returns the dashed text, with or without time, or an empty string when the value
            /// does not convert, since a failed conversion gives DateTime.MinValue whose year is 1.
            /// </summary>
            public static string ToStandardDateTime(object anyObject, bool WithTime = true)
            {
                string datehis = "yyyy-MM-dd HH:mm:ss";
                if (!WithTime)
                    datehis = "yyyy-MM-dd";
                var time = 转.ToDateTime(anyObject);
                if (time.Year > 1)
                    return time.ToString(datehis);
                else
                    return string.Empty;
            }

            /// <summary>
            /// Produces a SQL literal: the date in single quotes, or the bare word null when the
            /// value is not a date.
            /// </summary>
            public static string ToStandardDateTime_forSqlstr(object anyObject, bool WithTime = true)
            {
                var result = ToStandardDateTime(anyObject, WithTime);
                if (string.IsNullOrEmpty(result))
                    return "null";
                else
                    return "'" + result + "'";
            }

            /// <summary>
            /// Returns the same array when v already is a byte[]; any other type fails the cast and
            /// gives null, as do null and DBNull.
            /// </summary>
            public static byte[] ToByte(object v)
            {
                byte[] bs = null;
                if (v == null || v == DBNull.Value)
                {
                    return null;
                }
                try
                {
                    bs = (byte[])v;
                }
                catch
                {
                }
                return bs;
            }

            /// <summary>
            /// Copies the entries into a new Dictionary in their current enumeration order and
            /// points the caller's variable at it; other references still see the old instance.
            /// </summary>
            internal static void ReSortDictionary<T>(ref Dictionary<string, T> Dict)
            {
                var newDict = new Dictionary<string, T>();
                foreach (var item in Dict)
                {
                    newDict.Add(item.Key, item.Value);
                }
                Dict = newDict;
            }

            /// <summary>
            /// Reads dash-separated hex pairs, the layout BitConverter.ToString writes, e.g.
            /// "0A-FF" gives bytes 10 and 255; a piece that is not valid hex makes Convert.ToByte
            /// throw.
            /// </summary>
            internal static byte[] HexStringToBytes(object byteObj)
            {
                var byteString = ToString(byteObj);
                var strs = byteString.Split('-');
                var resultB = new byte[strs.Length];
                for (int i = 0; i < strs.Length; i++)
                {

                    resultB[i] = Convert.ToByte(strs[i], 16);

                }
                return resultB;
            }

            public enum byteCompareResult
            {
                less,
                equal,
                larger
            };

            /// <summary>
            /// A null array sorts below any array, and two nulls are equal.
            /// </summary>
            internal static byteCompareResult CompareBytes(byte[] left, byte[] right)
            {
                if (left == null && right == null)
                    return byteCompareResult.equal;
                if (left == null && right != null)
                    return byteCompareResult.less;
                if (left != null && right == null)
                    return byteCompareResult.larger;
                int leftStartIndex = 0;
                int rightStartIndex = 0;

                if (left != null && right != null)
                {
                    for (int i = left.Length - 1; i >= 0; i--)
                    {
                        if (left[i] > 0)//首先去掉无效0
                        {
                            leftStartIndex = i;
                        }
                    }
                    for (int i = right.Length - 1; i >= 0; i--)
                    {
                        if (right[i] > 0)//首先去掉无效0
                        {
                            rightStartIndex = i;
                        }
                    }

                    if (leftStartIndex < rightStartIndex) return byteCompareResult.larger;
                    if (rightStartIndex < leftStartIndex) return byteCompareResult.less;

                    for (int i = 0; i < (left.Length - leftStartIndex); i++)
                    {
                        var leftNum = left[leftStartIndex + i];
                        var rightNum = right[rightStartIndex + i];
                        if (leftNum < rightNum)
                            return byteCompareResult.less;
                        if (leftNum > rightNum)
                            return byteCompareResult.larger;
                    }
                    return byteCompareResult.equal;
                }
                return byteCompareResult.equal;
            }

            /// <summary>
            /// Same rules as StringToInt on the range of long; the retry after full-width
            /// conversion calls the ToLong extension, which lands back here.
            /// </summary>
            public static long ToLong(object obj)
            {
                if (obj == null)
                {
                    return 0L;
                }
                if (obj == DBNull.Value)
                {
                    return 0L;
                }
                var anything = obj.ToString();
                long re = 0L;
                if (string.IsNullOrEmpty(anything))
                {
                    return 0L;
                }

                var lstr = anything.Trim().ToLower();
                if (lstr == "true" || lstr == "t")
                {
                    return 1;
                }
                else
                {
                    string str = string.Empty;
                    str = Chinese2Num(anything);
                    str = Regex.Replace(ToDBC(anything), "[0-9.+-]", "");
                    anything = anything.Trim(str.ToCharArray());
                    if (!long.TryParse(anything, out re))
                    {
                        string rs = ToDBC(anything);
                        if (rs != anything)
                        {
                            return rs.ToLong();
                        }
                        else
                        {
                            re = 0L;
                        }
                    }
                    return re;
                }

            }
        }

        public class 文件
        {

            /// <summary>
            /// Deletes every file in folder and, recursively, in all subfolders, but keeps the
            /// folders themselves. Any failure is replaced by a new exception with a fixed message
            /// and no inner exception.
            /// </summary>
            public static void 清理文件夹(string folder)

            {

                try

                {

                    foreach (string file in Directory.GetFiles(folder))

                    {

                        if (File.Exists(file))  //如果存在则删除

                        {

                            File.Delete(file);

                        }

                    }

                    foreach (string subFolder in Directory.GetDirectories(folder))

                    {
                        清理文件夹(subFolder);

                    }

                }

                catch 

                {

                    throw new Exception("清理临时文件夹时遇到错误，请确定是否有权限进行操作");

                }

            }

            public static void 确保文件路径存在(string fullPathName)
            {
                // Splits the directory part at the separator and creates each prefix in turn, so
                // every level down to the file's folder exists afterwards; the file itself is not
                // created.
                var dirs = Path.GetDirectoryName(fullPathName).Split(Path.DirectorySeparatorChar);
                var currentPath = "";
                foreach (var dir in dirs)
                {

                    currentPath += $"{ dir }{ Path.DirectorySeparatorChar }";
                    if (!Directory.Exists(currentPath))
                    {
                        Directory.CreateDirectory(currentPath);
                    }
                }
            }

            public static class 安静路径
            {
                /// <summary>
                /// Returns an empty string on success, otherwise the stack trace and message joined
                /// by a colon; no exception leaves the method.
                /// </summary>
                public static string 创建路径(string fullpath)
                {

                    string error = string.Empty;
                    try
                    {
                        Directory.CreateDirectory(fullpath);

                    }
                    catch (Exception ex)
                    {
                        error = ex.StackTrace + ":" + ex.Message;
                    }
                    return error;
                }
            }
            public static class 安静文件
            {
                /// <summary>
                /// File.Copy without overwrite, so an existing destination makes the copy fail and
                /// comes back as error text.
                /// </summary>
                public static string 复制(string source, string destination)
                {
                    string error = string.Empty;
                    try
                    {
                        File.Copy(source, destination);

                    }
                    catch (Exception ex)
                    {
                        error = ex.StackTrace + ":" + ex.Message;
                    }
                    return error;

                }
                /// <summary>
                /// File.Delete does not throw for a missing file, so that case also returns an
                /// empty string.
                /// </summary>
                public static string 删除(string fullpath)
                {
                    string error = string.Empty;
                    try
                    {
                        File.Delete(fullpath);

                    }
                    catch (Exception ex)
                    {
                        error = ex.StackTrace + ":" + ex.Message;
                    }
                    return error;
                }
            }
        }




        /// <summary>
        /// Hand-built JSON text for DataTables, dictionaries and lists; the Json* readers here
        /// parse it back with 串.读引用 and 串.安全拆分 rather than a JSON library.
        /// </summary>
        public class WebConvert
        {

            /// <summary>
            /// Writes a JSON array with one object per row, every value as a string from ToString
            /// with backslashes and double quotes escaped, e.g. a row with Id 1 gives [{"Id":"1"}].
            /// DBNull becomes an empty string, and column names are written unescaped.
            /// </summary>
            public static string DataTable2Json(System.Data.DataTable dt)
            {

                StringBuilder jsonBuilder = new StringBuilder();
                jsonBuilder.Append("[");

                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    jsonBuilder.Append("{");

                    for (int j = 0; j < dt.Columns.Count; j++)
                    {

                        jsonBuilder.Append("\"");
                        jsonBuilder.Append(dt.Columns[j].ColumnName);
                        jsonBuilder.Append("\":\"");
                        jsonBuilder.Append(AddSlash(dt.Rows[i][j].ToString()));
                        jsonBuilder.Append("\",");

                    }
                    if (dt.Columns.Count > 0)    //去掉最后一个,号
                    {

                        // Drops the comma after the last cell; done only when columns exist, since
                        // otherwise the last character is the opening brace.
                        jsonBuilder.Remove(jsonBuilder.Length - 1, 1);

                    }

                    jsonBuilder.Append("},");

                }


                if (dt.Rows.Count > 0)    //去掉最后一个,号
                {

                    // Drops the comma after the last row object; with no rows the last character
                    // is the opening bracket, which must stay.
                    jsonBuilder.Remove(jsonBuilder.Length - 1, 1);

                }
                jsonBuilder.Append("]");
                return jsonBuilder.ToString();

            }

            /// <summary>
            /// Values that start with [ and end with ], or start with { and end with }, are
            /// embedded as raw JSON; all others are escaped and quoted. Keys are written unescaped,
            /// and a null value throws in AddSlash. For example a→x and b→[1] give
            /// {"a":"x","b":[1]}.
            /// </summary>
            public static string DictionaryToJson(Dictionary<string, string> JsonDictionary)
            {

                string result = string.Empty;
                foreach (KeyValuePair<string, string> pair in JsonDictionary)
                {

                    if (result != string.Empty)
                    {
                        result += ",";

                    }
                    if ((!String.IsNullOrEmpty(pair.Value) && pair.Value.Substring(0, 1) == "[" && pair.Value.Substring(pair.Value.Length - 1, 1) == "]") ||
                        (!String.IsNullOrEmpty(pair.Value) && pair.Value.Substring(0, 1) == "{" && pair.Value.Substring(pair.Value.Length - 1, 1) == "}"))
                    {
                        result += "\"" + pair.Key + "\":" + pair.Value;
                    }
                    else
                    {
                        result += "\"" + pair.Key + "\":\"" + AddSlash(pair.Value) + "\"";
                    }
                }
                result = "{" + result + "}";
                return result;

            }
            /// <summary>
            /// Same rules with int keys, which are written as quoted strings.
            /// </summary>
            public static string DictionaryToJson(Dictionary<int, string> JsonDictionary)
            {

                string result = string.Empty;
                foreach (KeyValuePair<int, string> pair in JsonDictionary)
                {

                    if (result != string.Empty)
                    {
                        result += ",";

                    }
                    if ((!String.IsNullOrEmpty(pair.Value) && pair.Value.Substring(0, 1) == "[" && pair.Value.Substring(pair.Value.Length - 1, 1) == "]") ||
                        (!String.IsNullOrEmpty(pair.Value) && pair.Value.Substring(0, 1) == "{" && pair.Value.Substring(pair.Value.Length - 1, 1) == "}"))
                    {
                        result += "\"" + pair.Key + "\":" + pair.Value;
                    }
                    else
                    {
                        result += "\"" + pair.Key + "\":\"" + AddSlash(pair.Value) + "\"";
                    }
                }
                result = "{" + result + "}";
                return result;

            }
            /// <summary>
            /// Reads one flat level of a JSON object into strings. Input that is empty, an array or
            /// not one braced group comes back as a single entry under key "1" holding the input.
            /// For a braced group the pairs are split on top-level commas and then colons by
            /// 串.安全拆分; quotes around keys and string values are removed, nested arrays and objects
            /// stay as raw text, and escapes inside values are left as written.
            /// </summary>
            public static Dictionary<string, string> JsonToDictionary(string json)
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                result.Add("1", json);
                if (String.IsNullOrEmpty(json))
                    return result;
                // 读引用 in its default mode reads from the first [ to its matching ], so re-wrapping
                // equals the input only when the whole text is that one array.
                if (串.加引号(串.读引用(json, "[", "]"), "[", "]") == json)
                {//如果是数组
                    return result;//返回的就是其本身
                }
                if (串.加引号(串.读引用(json, "{", "}"), "{", "}") != json)//不是以括号括住
                    return result;

                Dictionary<string, string> _ResultDictionary = new Dictionary<string, string>();


                try
                {
                    if (json == null)
                        json = "";
                    if (json != "")
                    {
                        // Strips the outer braces; the check above guarantees the text starts with
                        // { and ends with its matching }.
                        json = json.Remove(json.Length - 1, 1);//去掉 }
                        json = json.Remove(0, 1);//移掉 {

                        if (String.IsNullOrEmpty(json))//可能出现的{}
                            return _ResultDictionary;//返回的就是空result
                        
                        var protectedPairs = new List<KeyValuePair<string, string>>();
                        protectedPairs.Add(new KeyValuePair<string, string>("[", "]"));//如果不是就以大引号继续处理
                        protectedPairs.Add(new KeyValuePair<string, string>("{", "}"));//如果不是就以大引号继续处理
                        protectedPairs.Add(new KeyValuePair<string, string>("\"", "\""));//如果不是就以大引号继续处理
                        var pairs = 串.安全拆分(json, ',', protectedPairs);//拆分成键对
                        foreach (var kv in pairs)
                        {
                            // A piece without a colon gives a one-element array, so reading index
                            // 1 throws; the outer catch then returns the pairs read so far.
                            var keyAndValue = 串.安全拆分(kv, ':', protectedPairs);//拆分成一对kv
                            var keyStr = keyAndValue[0].Trim();
                            var valueStr = keyAndValue[1].Trim();

                            string temp = 串.读引用(keyStr, "\"", "\"");
                            if ("\"" + temp + "\"" == keyStr)
                            {//如果是带引号的形式，去掉引号，不然就不用去
                                keyStr = temp;
                            }
                            // Values are unquoted with the innermost mode, which masks backslash
                            // escapes, so a quoted value holding an escaped quote keeps its
                            // backslash; JsonToDataTable removes escapes later with RemoveSlash.
                            temp = 串.读引用(valueStr, "\"", "\"", true);
                            if ("\"" + temp + "\"" == valueStr)
                            {//如果是带引号的形式，去掉引号，不然就不用去
                                valueStr = temp;
                            }



                            try
                            {
                                // Add throws for a key already present and the catch skips it, so
                                // the first occurrence of a repeated key wins.
                                _ResultDictionary.Add(keyStr, valueStr);//增加字典项;
                            }
                            catch
                            {
                                
                            }
                        }
                    }

                }
                catch (Exception)
                {
                }

                return _ResultDictionary;
            }

            /// <summary>
            /// Same parsing as JsonToDictionary with three differences: keys go through the lenient
            /// ToInt, so non-numeric keys become 0 and only the first of them is kept; values have
            /// escapes removed by RemoveSlash; and pieces without a colon are skipped instead of
            /// ending the parse. There is no outer try, so exceptions from the helpers reach the
            /// caller.
            /// </summary>
            public static Dictionary<int, string> JsonToIntKeyDictionary(string json)
            {
                Dictionary<int, string> result = new Dictionary<int, string>();
                result.Add(1, json);
                if (String.IsNullOrEmpty(json))
                    return result;
                if (串.加引号(串.读引用(json, "[", "]"), "[", "]") == json)
                {//如果是数组
                    return result;//返回的就是其本身
                }
                if (串.加引号(串.读引用(json, "{", "}"), "{", "}") != json)//不是以括号括住
                    return result;

                Dictionary<int, string> _ResultDictionary = new Dictionary<int, string>();


                if (json == null)
                    json = "";
                if (json != "")
                {
                    json = json.Remove(json.Length - 1, 1);//去掉 }
                    json = json.Remove(0, 1);//移掉 {

                    var protectedPairs = new List<KeyValuePair<string, string>>();
                    protectedPairs.Add(new KeyValuePair<string, string>("[", "]"));//如果不是就以大引号继续处理
                    protectedPairs.Add(new KeyValuePair<string, string>("{", "}"));//如果不是就以大引号继续处理
                    protectedPairs.Add(new KeyValuePair<string, string>("\"", "\""));//如果不是就以大引号继续处理
                    var pairs = 串.安全拆分(json, ',', protectedPairs);
                    foreach (var kv in pairs)
                    {
                        var keyAndValue = 串.安全拆分(kv, ':', protectedPairs);
                        if (keyAndValue.Length < 2)//{}或者末尾的逗号，没有键值
                            continue;
                        var keyStr = keyAndValue[0].Trim();
                        var valueStr = keyAndValue[1].Trim();
                        string temp = 串.读引用(keyStr, "\"", "\"");
                        if ("\"" + temp + "\"" == keyStr)
                        {//如果是带引号的形式，去掉引号，不然就不用去
                            keyStr = temp;
                        }
                        temp = 串.读引用(valueStr, "\"", "\"", true);
                        if ("\"" + temp + "\"" == valueStr)
                        {//如果是带引号的形式，去掉引号，不然就不用去
                            valueStr = temp;
                        }



                        try
                        {
                            _ResultDictionary.Add(keyStr.ToInt(), RemoveSlash(valueStr));//增加字典项;
                        }
                        catch
                        {
                            
                        }
                    }
                }

                return _ResultDictionary;
            }

            /// <summary>
            /// Reads one level of a JSON array into strings. Empty input, an object, or text that
            /// is not one bracketed group comes back as a one-element list holding the input, while
            /// "[]" gives an empty list. Items are split on top-level commas and not trimmed, so
            /// "[1, 2]" gives "1" and " 2". An item that is exactly one quoted string is unquoted
            /// and unescaped; others stay as raw text.
            /// </summary>
            public static List<string> JsonToList(string json)
            {
                List<string> result = new List<string>();
                result.Add(json);
                if(String.IsNullOrEmpty(json))
                    return result;
                if (串.加引号(串.读引用(json, "{", "}"), "{", "}") == json)
                {//如果是MAP
                    return result;//返回的就是其本身
                }

                if (串.加引号(串.读引用(json, "[", "]"), "[", "]") != json)//不是以括号括住
                    return result;

                List<string> _ResultList = new List<string>();
                // Takes the text between the outer brackets; inner brackets stay in it through the
                // nesting count.
                json = 串.读引用(json, "[", "]");
                if (String.IsNullOrWhiteSpace(json))//空数组
                    return _ResultList;

                var protectedPairs = new List<KeyValuePair<string, string>>();
                protectedPairs.Add(new KeyValuePair<string, string>("[", "]"));//如果不是就以大引号继续处理
                protectedPairs.Add(new KeyValuePair<string, string>("{", "}"));//如果不是就以大引号继续处理
                protectedPairs.Add(new KeyValuePair<string, string>("\"", "\""));//如果不是就以大引号继续处理
                var items = 串.安全拆分(json, ',', protectedPairs);

                if (items == null || items.Length == 0)
                {
                    _ResultList.Add(json);
                }
                else
                {
                    foreach (var item in items)
                    {
                        string temp = 串.读引用(item, "\"", "\"", true);
                        if (串.加引号(temp, "\"", "\"") == item)
                        {
                            _ResultList.Add(RemoveSlash(temp));
                        }
                        else
                        {
                            _ResultList.Add(item);
                        }
                    }

                }

                return _ResultList;
            }

            /// <summary>
            /// Null or an empty list gives an empty string rather than "[]". Items already wrapped
            /// as an array, an object or a quoted string are written raw; anything else is escaped
            /// and quoted, so a list of x and [1] gives ["x",[1]].
            /// </summary>
            public static string ListToJson(List<string> JsonList)
            {
                if (JsonList == null || JsonList.Count == 0)
                    return string.Empty;

                string result = string.Empty;
                foreach (var item in JsonList)
                {
                    string itemJson = item;
                    if (串.加引号(串.读引用(item, "[", "]"), "[", "]") != item &&
                        串.加引号(串.读引用(item, "{", "}"), "{", "}") != item &&
                        串.加引号(串.读引用(itemJson, "\"", "\""), "\"", "\"") != itemJson)
                    {
                        itemJson = AddSlash(item);
                        itemJson = "\"" + itemJson + "\"";
                    }


                    if (!String.IsNullOrEmpty(result))
                    {
                        result += ",";
                    }
                    result += itemJson;
                }
                result = "[" + result + "]";
                return result;
            }

            /// <summary>
            /// Gives whole seconds since the Unix epoch of a UTC time, with the fraction truncated.
            /// </summary>
            public static long GetTimeStamp(DateTime UtcDateTime)
            {//ts精确到十位（秒级）
                // DateTime subtraction ignores Kind, so a local or unspecified time is counted as
                // if it were UTC; 90.9 seconds after the epoch gives 90.
                return (long)(UtcDateTime - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            }

            private static string LongDateTimeToDateTimeString(string longUnitTimestamp) 
            {//ts精确到十三位（毫秒级）
                // Reads milliseconds since the Unix epoch and formats the matching local time as
                // yyyy-MM-dd HH:mm:ss, so "1500" is the epoch plus 1.5 seconds shown in the local
                // zone; text that is not a whole number makes long.Parse throw.
                long ts = long.Parse(longUnitTimestamp);
                DateTime dtStart1 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                DateTime dt = dtStart1.AddMilliseconds(ts).ToLocalTime();
                return dt.ToString("yyyy-MM-dd HH:mm:ss");
            }

            public static string DataTableToJson(System.Data.DataTable newData, bool NoStructInfo = false)
            {//NoStructInfo true就只有content
                // A null table or one without rows gives an empty string, so an empty table's
                // schema is not written. The full form is {"TableName":...,"Struct":{column:type
                // name},"Content":[rows]}, and NoStructInfo leaves only the rows array.
                if (newData == null || newData.Rows.Count == 0)
                    return string.Empty;
                var result = string.Empty;
                if (NoStructInfo == false)
                {
                    result = "\"TableName\":\"" + newData.TableName + "\"";
                }
                if (NoStructInfo == false)
                {
                    //处理一下结构
                    var structString = string.Empty;
                    var structJsonString = string.Empty;
                    foreach (System.Data.DataColumn dc in newData.Columns)
                    {
                        if (!String.IsNullOrEmpty(structString))
                            structString += ",";

                        var key = dc.ColumnName;
                        // DataType.ToString gives the full type name, such as System.Int32, which
                        // JsonToDataTable resolves again with Type.GetType.
                        var value = dc.DataType.ToString();


                        if ((!String.IsNullOrEmpty(value) && value.Substring(0, 1) == "[" && value.Substring(value.Length - 1, 1) == "]") ||
                                              (!String.IsNullOrEmpty(value) && value.Substring(0, 1) == "{" && value.Substring(value.Length - 1, 1) == "}"))
                        {//是obj或者array
                            structString += "\"" + key + "\":" + value;
                        }
                        else
                        {//除此以外都是string

                            structString += "\"" + key + "\":\"" + value + "\"";
                        }
                    }

                    structString = "{" + structString + "}";
                    structJsonString = "\"Struct\":" + structString;
                    if (!string.IsNullOrEmpty(result) && !string.IsNullOrEmpty(structJsonString))
                        result += ",";
                    result += structJsonString;
                }



                {
                    var contentString = string.Empty;
                    foreach (System.Data.DataRow dr in newData.Rows)
                    {
                        var rowresult = string.Empty;

                        foreach (System.Data.DataColumn dc in newData.Columns)
                        {

                            if (!String.IsNullOrEmpty(rowresult))
                                rowresult += ",";
                            var key = dc.ColumnName;
                            var value = dr[dc].ToString();
                            // Cell text that looks like an array or object is embedded raw, other
                            // text is escaped and quoted; DBNull cells become empty strings.
                            if ((!String.IsNullOrEmpty(value) && value.Substring(0, 1) == "[" && value.Substring(value.Length - 1, 1) == "]") ||
                                                  (!String.IsNullOrEmpty(value) && value.Substring(0, 1) == "{" && value.Substring(value.Length - 1, 1) == "}"))
                            {//是obj或者array
                                rowresult += "\"" + key + "\":" + value;
                            }
                            else
                            {//除此以外都是string

                                rowresult += "\"" + key + "\":\"" + AddSlash(value) + "\"";
                            }

                        }
                        rowresult = "{" + rowresult + "}";
                        if (!string.IsNullOrEmpty(contentString))
                            contentString += ",";
                        contentString += rowresult;
                    }

                    contentString = "[" + contentString + "]";
                    if (NoStructInfo == false)//是不是只要内容
                        contentString = "\"Content\":" + contentString;
                    if (!string.IsNullOrEmpty(result) && !string.IsNullOrEmpty(contentString))
                        result += ",";
                    result += contentString;
                   
                    // Only the full form is wrapped in braces; the NoStructInfo form is already a
                    // complete array.
                    if (NoStructInfo == false)
                        result = "{" + result + "}";
                    return result;
                }
            }

            /// <summary>
            /// Rebuilds a table from DataTableToJson's full form: the TableName, a column for each
            /// Struct entry whose type name Type.GetType resolves, then one row per Content item.
            /// Cells are set only for known columns and only when non-empty, with escapes removed,
            /// so empty strings written for DBNull come back as DBNull. The bare array form has no
            /// Struct or Content keys and gives an empty table.
            /// </summary>
            public static DataTable JsonToDataTable(string json)
            {
                try
                {
                    var kvs = JsonToDictionary(json);
                    var dt = new System.Data.DataTable();
                    if (kvs != null && kvs.Count > 0)
                    {

                        if (kvs.ContainsKey("TableName"))
                        {
                            dt.TableName = kvs["TableName"];
                        }
                        if (kvs.ContainsKey("Struct"))
                        {
                            var columns = JsonToDictionary(kvs["Struct"]);
                            foreach (var column in columns)
                            {
                                if (!string.IsNullOrEmpty(column.Key) && !string.IsNullOrEmpty(column.Value))
                                {
                                    try
                                    {

                                        // Type.GetType finds core types such as System.String or
                                        // System.Int32 by full name; a name it cannot resolve
                                        // gives null and the column is skipped without logging.
                                        Type t = Type.GetType(column.Value);
                                        if (t != null)
                                            dt.Columns.Add(column.Key, t);
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                                    }

                                }

                            }
                        }
                        if (kvs.ContainsKey("Content"))
                        {
                            try
                            {

                                var tmpContent = JsonToList(kvs["Content"]);
                                foreach (var rowJson in tmpContent)
                                {
                                    try
                                    {
                                        // A row whose value cannot be stored in its column throws
                                        // in the cell loop; the error is logged, that row is left
                                        // out and later rows continue.
                                        var row = dt.NewRow();

                                        var cells = JsonToDictionary(rowJson);
                                        foreach (var cell in cells)
                                        {
                                            if (!string.IsNullOrEmpty(cell.Key) && !string.IsNullOrEmpty(cell.Value) && dt.Columns.Contains(cell.Key))
                                            {
                                                row[cell.Key] = RemoveSlash(cell.Value);
                                            }
                                        }
                                        dt.Rows.Add(row);
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                            }


                        }
                    }

                    return dt;
                }
                catch (Exception ex)
                {
                    Logger.Instance.Log(ex.Message + ":" + ex.StackTrace);
                    return new System.Data.DataTable();
                }
            }

            public static string AddSlash(string source)
            {

                // Backslashes are doubled before quotes are escaped; in the other order the
                // backslash just added before each quote would be doubled too. Newlines and other
                // control characters are left as they are, and a null source throws.
                return source.Replace("\\", "\\\\").Replace("\"", "\\\"");
            }

            public static string RemoveSlash(string source)
            {

                // Collapses doubled backslashes first and then unescapes quotes, so the text a\"b,
                // as AddSlash writes a"b, comes back as a"b.
                return source.Replace("\\\\", "\\").Replace("\\\"", "\"");
            }




        }

    }
}
