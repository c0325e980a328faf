/*
 * Static helpers: a day count from a fixed epoch to today's local date, and award entries looked
 * up by comma-separated ids.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 工具
/// </summary>
public static class ToolsMgr
{
    /// <summary>
    /// 今天是第几天（1970年1月1日起）
    /// </summary>
    public static int GetDay()
    {
        return (int)(DateTime.Now.Date - new DateTime(1970, 1, 1)).TotalDays;
    }

    /// <summary>
    /// 通过奖励id列表（逗号分割）获得奖励
    /// </summary>
    public static List<AwardBase> GetAwardBases(string ids)
    {
        List<AwardBase> awardBases = new List<AwardBase>();
        // An empty string or a trailing comma yields an empty segment, which int.Parse rejects
        // with a FormatException.
        foreach (var id in ids.Split(','))
        {
            awardBases.Add(ReadDate.Instance.AwardBases[int.Parse(id)]);
        }
        return awardBases;
    }
}
