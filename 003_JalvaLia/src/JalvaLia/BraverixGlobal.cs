/*
 * Supplies shared static helpers. DelphiString does string slicing and searching with 1-based
 * positions, and tokenizes text through a position the caller holds and each call advances.
 * TimeFunc keeps one process-wide stopwatch, formats second counts and shifts dates by a unit
 * code. It also hosts SingleTimeTrigger, a polled one-shot alarm that computes its due time with
 * TimeFunc.increase and fires only if timefragment is called repeatedly. Etc collects easing
 * curves and small numeric and string checks. getBlankAndToken chains getBlank and getToken, and
 * each one resumes where the previous one stopped.
 */
using System;

namespace JalvaLia
{
    /// <summary>
    /// String routines that count positions from 1, both in their arguments and in any position
    /// they write back, so index 0 of the string is position 1.
    /// </summary>
    public class DelphiString
    {
        static public string copy(string Value, int StartPos, int Len)
        {
            // A start position of zero or below is treated as 1 rather than failing.
            if (!(StartPos > 0))
                StartPos = 1;

            // Len is clamped to the characters left from StartPos: copy("abcdef", 3, 10) takes 6 -
            // 3 + 1 = 4 characters, "cdef". A start past the end makes Len zero or negative and
            // yields an empty string.
            if (Len > Value.Length - StartPos + 1) Len = Value.Length - StartPos + 1;

            if (!(Len > 0))
                return "";
            else
                return Value.Substring(StartPos - 1, Len);
        }
        /// <summary>
        /// IndexOf's -1 becomes 0 after adding 1, so the result is a 1-based position or 0 when
        /// absent; pos("c", "abc", 1) gives 3.
        /// </summary>
        static public int pos(string SubString, string Value, int StartPos)
        {
            return Value.IndexOf(SubString, StartPos - 1) + 1;
        }
        /// <summary>
        /// Stops on the first character found in breakValueList and leaves position on that
        /// delimiter, not past it, so the caller must step over it. With "ab,cd", position 1 and
        /// ",", it returns "ab" and position becomes 3. At the end of the string position becomes
        /// Length + 1.
        /// </summary>
        static public string getToken(string destString, ref int position, string breakValueList)
        {
            int t;
            string res = "";

            t = position - 1;
            for (; t < destString.Length; t++)
            {
                // An empty breakValueList never matches, so the rest of the string is returned.
                if (pos(destString[t].ToString(), breakValueList, 1) > 0)
                {
                    break;
                }
                else
                {
                    res = res + destString[t];
                }
            }
            position = t + 1;
            return res;
        }
        /// <summary>
        /// Consumes characters with code 32 or less (space and control characters) and leaves
        /// position on the first character above 32, or at Length + 1.
        /// </summary>
        static public string getBlank(string destString, ref int position)
        {
            int t;
            string res = "";

            t = position - 1;
            for (; t < destString.Length; t++)
            {
                if ((int)destString[t] > 32)
                {
                    break;
                }
                else
                {
                    res = res + destString[t];
                }
            }
            position = t + 1;
            return res;
        }
        /// <summary>
        /// The skipped blanks stay in front of the returned token: " ab," from position 1 gives "
        /// ab" with position 4.
        /// </summary>
        static public string getBlankAndToken(string destString, ref int position, string breakValueList)
        {
            string res = getBlank(destString, ref position);
            res += getToken(destString, ref position, breakValueList);
            return res;
        }
        /// <summary>
        /// Control characters below 0x20 become $ plus two uppercase hex digits, so tab (9) shows
        /// as "$09" and 0x1B as "$1B". Other characters are copied unchanged.
        /// </summary>
        static public string displayString(string value)
        {
            string res = "";
            for (int n = 0; n < value.Length; n++)
            {
                // Codes below 16 format as one hex digit, so this branch adds the leading 0.
                if (Convert.ToInt32(value[n]) < 16)
                {
                    res = res + "$0" + Convert.ToString(Convert.ToInt32(value[n]), 16).ToUpper();
                }
                else if (Convert.ToInt32(value[n]) < 0x20)
                {
                    res = res + "$" + Convert.ToString(Convert.ToInt32(value[n]), 16).ToUpper();
                }
                else
                    res = res + value[n];
            }
            return res;
        }
    }
    /// <summary>
    /// TimerStart and TimerEnd share one static start time, so a later TimerStart restarts the
    /// measurement for every caller.
    /// </summary>
    public class TimeFunc
    {
        static private System.DateTime TimerValue;
        static public void TimerStart()
        {
            TimerValue = System.DateTime.Now;
        }
        /// <summary>
        /// TimerStart must run first. Otherwise the start is DateTime.MinValue, the elapsed
        /// milliseconds exceed the int range, and Convert.ToInt32 throws OverflowException.
        /// </summary>
        static public int TimerEnd()
        {
            return Convert.ToInt32(System.DateTime.Now.Subtract(TimerValue).TotalMilliseconds);
        }
        /// <summary>
        /// With displayType 0, each larger unit appears once the total reaches it: 3725 gives
        /// "1小时2分钟5秒", and 86400 gives "1天0小时0分钟0秒". Any other displayType gives an optional day
        /// count and unpadded h:m:s, so 90061 gives "1天1:1:1".
        /// </summary>
        static public string displaySeconds(int seconds, int displayType)
        {
            string res = "";

            if (displayType == 0)
            {
                if (seconds / 3600 / 24 > 0)
                {
                    res = res + (seconds / 3600 / 24) + "天";
                }
                if (seconds / 3600 > 0)
                {
                    res = res + ((seconds % 86400) / 3600) + "小时";
                }
                if (seconds / 60 > 0)
                {
                    res = res + ((seconds % 3600) / 60) + "分钟";
                }
                res = res + (seconds % 60) + "秒";
            }
            else
            {
                if (seconds / 3600 / 24 > 0)
                {
                    res = res + (seconds / 3600 / 24) + "天";
                }
                res = res + ((seconds % 86400) / 3600) + ":";
                res = res + ((seconds % 3600) / 60) + ":";
                res = res + (seconds % 60);
            }

            return res;
        }
        
        /// <summary>
        /// Fires once, when a poll sees the time at or after triggerTime and the previous poll, or
        /// the setter, saw it still before. The hit counts only if that poll lands within
        /// triggerRangeSec of triggerTime. isTriggered then reports it once.
        /// </summary>
        public class SingleTimeTrigger
        {
            public int triggerRangeSec;
            public string alias = "";

            /// <summary>
            /// A crossing needs this to be true, so a trigger time set in the past never fires.
            /// </summary>
            private bool lastBeforeTrigger;
            private DateTime ftriggerTime = DateTime.Now;
            private int triggerCount;
            public int delayType = 0;
            public int delayValue = 0;

            public SingleTimeTrigger()
            {
                triggerRangeSec = 3600;
                triggerCount = 0;
                // DateTime.MinValue is already past, so a new trigger stays inactive until a
                // future time is assigned.
                triggerTime = DateTime.MinValue;
            }

            /// <summary>
            /// Recomputes whether the time lies ahead and drops any hit still pending from the old
            /// time.
            /// </summary>
            public DateTime triggerTime
            {
                set
                {
                    ftriggerTime = value;
                    lastBeforeTrigger = DateTime.Now < value;
                    triggerCount = 0;
                }
                get { return ftriggerTime; }
            }
            /// <summary>
            /// Arms the trigger delayValue units from now, using increase's unit codes. The pair is
            /// stored so that resetDelay can re-arm with the same delay.
            /// </summary>
            public void setDelay(int delayType, int delayValue)
            {
                this.delayType = (int)delayType;
                this.delayValue = delayValue;
                DateTime tn = DateTime.Now;
                triggerTime = TimeFunc.increase(tn, delayType, delayValue);
            }
            public void resetDelay()
            {
                // The default code 0, or any code outside 1 to 6, leaves the trigger untouched.
                if ((delayType < 1) || (delayType > 6))
                    return;
                setDelay(delayType, delayValue);
            }
            /// <summary>
            /// Reading clears the hit: the first read after a counted crossing is true, and later
            /// reads are false until another crossing.
            /// </summary>
            public bool isTriggered
            {
                get
                {
                    if (triggerCount > 0)
                    {
                        triggerCount = 0;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            /// <summary>
            /// Must be called repeatedly. It returns false on every call, so a hit is only visible
            /// through isTriggered.
            /// </summary>
            public bool timefragment()
            {
                bool nowAfterTrigger;

                nowAfterTrigger = DateTime.Now >= triggerTime;
                if (nowAfterTrigger && (lastBeforeTrigger == true))
                {
                    DateTime t = triggerTime;
                    t = TimeFunc.increase(t, 6, triggerRangeSec);
                    // A late poll clears lastBeforeTrigger but counts nothing: with the default
                    // 3600, a first poll two hours after triggerTime is ignored.
                    if (t > DateTime.Now)
                    {
                        triggerCount++;
                    }
                }
                lastBeforeTrigger = !nowAfterTrigger;
                return false;
            }
        }
        /// <summary>
        /// Codes other than 1 to 6 return value unchanged; negative amounts move the date backward.
        /// </summary>
        static public DateTime increase(DateTime value, int datetimeType, int datetimeValue)
        {
            if (datetimeType == 1)//年
            {
                return value.AddYears(datetimeValue);
            }
            else if (datetimeType == 2)//月
            {
                return value.AddMonths(datetimeValue);
            }
            else if (datetimeType == 3)//日
            {
                return value.AddDays(datetimeValue);
            }
            else if (datetimeType == 4)//时
            {
                return value.AddHours(datetimeValue);
            }
            else if (datetimeType == 5)//分钟
            {
                return value.AddMinutes(datetimeValue);
            }
            else if (datetimeType == 6)//秒钟
            {
                return value.AddSeconds(datetimeValue);
            }
            else
            {
                return value;
            }
        }
    }
    public class Etc
    {
        /// <summary>
        /// 动画插值：pos为0-1区间的位置，返回0-1区间的值（linear, slowDown, accUp, accSlow, bonus）
        /// </summary>
        static public double getInterpolation(string name, double pos)
        {
            // Out-of-range positions are clamped, so -1 acts as 0 and 2 acts as 1.
            pos = Math.Max(0, Math.Min(1, pos));
            switch (name)
            {
                case "slowDown":
                    // Eases out: 0.5 maps to 1 - 0.25 = 0.75.
                    return 1 - (1 - pos) * (1 - pos);
                case "accUp":
                    return pos * pos;
                case "accSlow":
                    // Half a cosine, slow at both ends; 0.5 maps to (1 - cos(π/2)) / 2 = 0.5.
                    return (1 - Math.Cos(pos * Math.PI)) / 2;
                case "bonus":
                    // Four joined parabolas form a bounce. At pos 1 the last piece gives 7.5625 ×
                    // (0.125 / 2.75)² + 0.984375 = 0.015625 + 0.984375 = 1.
                    if (pos < 1 / 2.75) return 7.5625 * pos * pos;
                    if (pos < 2 / 2.75) { pos -= 1.5 / 2.75; return 7.5625 * pos * pos + 0.75; }
                    if (pos < 2.5 / 2.75) { pos -= 2.25 / 2.75; return 7.5625 * pos * pos + 0.9375; }
                    pos -= 2.625 / 2.75;
                    return 7.5625 * pos * pos + 0.984375;
                default:
                    return pos;
            }
        }
        /// <summary>
        /// In the default unchecked context this reinterprets the bits, so 0xFFFFFFFF becomes -1.
        /// </summary>
        static public int uint32ToInt32(UInt32 value)
        {
            return (int)value;
        }
        static public bool IsInteger(string Value)
        {
            // Surrounding whitespace is rejected here because Int32.Parse would accept it. Signed
            // text such as "-5" still passes.
            if (!(Value.Trim().Length == Value.Length)) return false;

            try
            {
                Int32.Parse(Value);
            }
            catch
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Doubles each single quote, so O'Neil becomes O''Neil.
        /// </summary>
        static public string sqlEncode(string SQLString)
        {
            return SQLString.Replace("'", "''");
        }
        /// <summary>
        /// Caps the sum at fullValue: fullAdd(70, 50, 100) returns 100, and fullAdd(30, 50, 100)
        /// returns 80.
        /// </summary>
        static public int fullAdd(int value1, int value2, int fullValue)
        {
            if (value1 + value2 > fullValue)
                return fullValue;
            else
                return value1 + value2;
        }
        /// <summary>
        /// Requires exactly 11 ASCII digits starting with 1. isAllNumber runs first, so an empty
        /// string is rejected before mobile[0] is read.
        /// </summary>
        static public bool isMobile(string mobile)
        {
            if (!isAllNumber(mobile))
                return false;
            if (!(mobile[0] == '1'))
                return false;
            if (!(mobile.Length == 11))
                return false;
            return true;
        }
        /// <summary>
        /// True only for a non-empty string of ASCII 0 to 9; signs and spaces return false.
        /// </summary>
        static public bool isAllNumber(string value)
        {
            if (value == "")
                return false;
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] < '0')
                    return false;
                if (value[i] > '9')
                    return false;
            }
            return true;
        }
    }
}
