using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Tracks consecutive daily logins through the "lastOpenedDate" and "DaysLoginInARow" PlayerPrefs
/// keys.
/// </summary>
public static class UserData
{
    public static int playsOnCurrentSession;
    public static string todayDate;
    public static int daysIndex;
    public static bool CheckLogin2DaysInARow()
    {
        DateTime previousDate;
        DateTime dateTimeNow;
        // On first run today's date is stored, so it parses back as today and the check returns
        // false. The date is written and read with the invariant culture so both sides agree.
        if (PlayerPrefs.GetString("lastOpenedDate") == "")
        {
            dateTimeNow = DateTime.Now;
            todayDate= dateTimeNow.ToString(CultureInfo.InvariantCulture);
            PlayerPrefs.SetString("lastOpenedDate", todayDate);
        }
        previousDate = Convert.ToDateTime(PlayerPrefs.GetString("lastOpenedDate"), CultureInfo.InvariantCulture);
   
        // Only the day of month is compared with yesterday's. A stored 31st and a today of the 1st
        // gives yesterday's day 31, which counts as consecutive. Within the same month the stored
        // date is left unchanged here.
        if (previousDate.Year == DateTime.Now.Year)
        {
            if (previousDate.Month == DateTime.Now.Month)
            {
                if (previousDate.Day != DateTime.Now.Day)
                {
                    if (previousDate.Day ==  DateTime.Now.AddDays(-1).Day)
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (previousDate.Day == DateTime.Now.AddDays(-1).Day)
                {
                    return true;
                }
                dateTimeNow = DateTime.Now;
                todayDate = dateTimeNow.ToString(CultureInfo.InvariantCulture);
                PlayerPrefs.SetString("lastOpenedDate", todayDate);
            }
        }
        else
        {
            if (previousDate.Day == DateTime.Now.AddDays(-1).Day)
            {
                return true;
            }
            dateTimeNow = DateTime.Now;
            todayDate = dateTimeNow.ToString(CultureInfo.InvariantCulture);
            PlayerPrefs.SetString("lastOpenedDate", todayDate);
        }
            
    

        return false;
    }
    
    /// <summary>
    /// Same checks as CheckLogin2DaysInARow. A match increments daysIndex and saves it. Every other
    /// outcome, including a second call on the same day, saves 0.
    /// </summary>
    public static bool CheckLogic7DaysInARow()
    {
        DateTime previousDate;
        DateTime dateTimeNow;
        if (PlayerPrefs.GetString("lastOpenedDate") == "")
        {
            dateTimeNow = DateTime.Now;
            todayDate= dateTimeNow.ToString(CultureInfo.InvariantCulture);
            PlayerPrefs.SetString("lastOpenedDate", todayDate);
        }
        previousDate = Convert.ToDateTime(PlayerPrefs.GetString("lastOpenedDate"), CultureInfo.InvariantCulture);
   
        if (previousDate.Year == DateTime.Now.Year)
        {
            if (previousDate.Month == DateTime.Now.Month)
            {
                if (previousDate.Day != DateTime.Now.Day)
                {
                    if (previousDate.Day ==  DateTime.Now.AddDays(-1).Day)
                    {
                        daysIndex++;
                        PlayerPrefs.SetInt("DaysLoginInARow",daysIndex);
                        return true;
                    }
                }
            }
            else
            {
                if (previousDate.Day == DateTime.Now.AddDays(-1).Day)
                {
                    daysIndex++;
                    PlayerPrefs.SetInt("DaysLoginInARow",daysIndex);
                    return true;
                }
                dateTimeNow = DateTime.Now;
                todayDate = dateTimeNow.ToString(CultureInfo.InvariantCulture);
                PlayerPrefs.SetString("lastOpenedDate", todayDate);
            }
        }
        else
        {
            if (previousDate.Day == DateTime.Now.AddDays(-1).Day)
            {
                daysIndex++;
                PlayerPrefs.SetInt("DaysLoginInARow",daysIndex);
                return true;
            }
            dateTimeNow = DateTime.Now;
            todayDate = dateTimeNow.ToString(CultureInfo.InvariantCulture);
            PlayerPrefs.SetString("lastOpenedDate", todayDate);
        }
        daysIndex = 0;
        PlayerPrefs.SetInt("DaysLoginInARow",daysIndex);
        return false;
    }
}
