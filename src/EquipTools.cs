/*
 * Turns an index rule string into zero-padded index names, from either a colon-separated list of
 * numbers or an inclusive "start..end" range. GetNameIndexFromRange tries CheckRuleColon first and
 * CheckRuleJoin second. It pads each number with FillZero to a width taken from GetMaxStrLen or
 * from the end value. Input matching neither rule yields an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Zenrolor.Equips
{
    /// <summary>
    /// 装备工具
    /// </summary>
    public class EquipTools
    {
        /// <summary>
        /// 根据命名和下标规则，获取下标名称
        /// </summary>
        /// <param name="ruleStr">
        /// 01:05
        /// 01..10
        /// </param>
        /// <returns></returns>
        public static string[] GetNameIndexFromRange(string ruleStr)
        {
            List<string> idxList = new List<string>();
            // Colon mode is tested first, so a bare number such as "7" becomes a one-item list;
            // "01..10" fails here because the whole text is not an integer.
            if (CheckRuleColon(ruleStr))
            {
                // Parts are kept as separate names, not expanded: "1:10" gives width 2 and names
                // "01" and "10", while empty parts, as in "3::5", parse to 0 and give "0".
                string[] idxs = ruleStr.Split(':');
                int maxLen = GetMaxStrLen(idxs);
                foreach (var item in idxs)
                {
                    int idx = 0;
                    int.TryParse(item, out idx);
                    idxList.Add(FillZero(idx.ToString(), maxLen));
                }
            }
            else if (CheckRuleJoin(ruleStr))
            {
                string[] idxRange = ruleStr.Split(new string[] { ".." }, StringSplitOptions.RemoveEmptyEntries);
                int sIdx = 0;
                int eIdx = 0;
                int.TryParse(idxRange[0], out sIdx);
                int.TryParse(idxRange[1], out eIdx);
                // Width comes from the end value only: "01..10" gives "01" through "10", while
                // "001..5" gives "1" through "5". If start exceeds end, the loop adds nothing.
                int maxLen = eIdx.ToString().Length;
                for (int i = sIdx; i <= eIdx; i++)
                {
                    idxList.Add(FillZero(i.ToString(), maxLen));
                }
            }
            return idxList.ToArray();
        }
        /// <summary>
        /// 检查规则是否是冒号模式
        /// </summary>
        /// <param name="ruleStr">
        /// 01:05
        /// 01..10
        /// </param>
        /// <returns></returns>
        public static bool CheckRuleColon(string ruleStr)
        {
            bool b = true;
            string[] idxs = ruleStr.Split(':');
            if (idxs.Length > 0)
            {
                foreach (var item in idxs)
                {
                    // Empty parts are skipped rather than rejected, so "1::2" still counts as
                    // colon mode.
                    if (!string.IsNullOrEmpty(item))
                    {
                        int idx = 0;
                        if (!int.TryParse(item, out idx))
                        {
                            b = false;
                            break;
                        }
                    }
                }
            }
            else
            {
                b = false;
            }
            return b;
        }
        /// <summary>
        /// 检查规则是否是连接模式
        /// </summary>
        /// <param name="ruleStr">
        /// 01:05
        /// 01..10
        /// </param>
        /// <returns></returns>
        public static bool CheckRuleJoin(string ruleStr)
        {
            bool b = true;
            // Empty pieces are dropped, so "..5" leaves one piece and fails, and "1..2..3" leaves
            // three and fails too.
            string[] idxRange = ruleStr.Split(new string[] { ".." }, StringSplitOptions.RemoveEmptyEntries);
            if (idxRange.Length == 2)
            {
                int idx = 0;
                if (int.TryParse(idxRange[0], out idx))
                {
                    if (int.TryParse(idxRange[1], out idx))
                    {
                        b = true;
                    }
                    else
                    {
                        b = false;
                    }
                }
                else
                {
                    b = false;
                }
            }
            else
            {
                b = false;
            }
            return b;
        }
        public static string FillZero(string CharTxt, int CharLen)
        {
            // Left-pads with zeros up to CharLen, so ("7", 3) gives "007"; text already that long
            // or longer is returned unchanged.
            if (CharTxt.Length < CharLen)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < CharLen - CharTxt.Length; i++)
                {
                    sb.Append("0");
                }
                sb.Append(CharTxt);
                return sb.ToString();
            }
            else
            {
                return CharTxt;
            }
        }
        public static int GetMaxStrLen(string[] strValues)
        {
            int maxLen = 0;
            // A null or empty array gives 0, which makes FillZero return its text as is.
            if (strValues != null && strValues.Length > 0)
            {
                foreach (var strTem in strValues)
                {
                    if (strTem.Length > maxLen)
                    {
                        maxLen = strTem.Length;
                    }
                }
            }
            return maxLen;
        }
    }
}
