/*
 * Tracks daily logins by saving the last open time in PlayerPrefs and comparing it with the
 * current date. Both methods read and overwrite the same "lastOpenedDate" key before deciding.
 * Because of that, only the first check made on a launch sees the real previous date; a second
 * check on the same launch sees today and reports no streak. CheckLogin7DaysInARow also keeps a
 * running streak count under "DaysLoginInARow".
 */
using System;
using System.Globalization;
using UnityEngine;

public static class UserData
{
    public static int playsOnCurrentSession;
    /// <summary>
    /// Holds the date string last written by the code paths that assign it; not every path updates
    /// it.
    /// </summary>
    public static string todayDate;
    public static int daysIndex;
    public static bool CheckLogin2DaysInARow()
    {
        DateTime previousDate;
        // On the very first run the current time is saved, so the parse below finds the same day
        // and the method returns false.
        if (PlayerPrefs.GetString("lastOpenedDate") == "")
        {
            todayDate= DateTime.Now.ToString(CultureInfo.InvariantCulture);
            PlayerPrefs.SetString("lastOpenedDate", todayDate);
        }
        // Writing and parsing both use the invariant culture, so the saved string reads back the
        // same whatever the device locale.
        previousDate = Convert.ToDateTime(PlayerPrefs.GetString("lastOpenedDate"), CultureInfo.InvariantCulture);
        // Today is stored at once, so the next launch is compared with this one.
        PlayerPrefs.SetString("lastOpenedDate", DateTime.Now.ToString(CultureInfo.InvariantCulture));
   
        // Within the month only the day is compared with yesterday's; across a month or a year the
        // whole date is, so a stored 31st and a today of the 1st counts as consecutive.
        if (previousDate.Year == DateTime.Now.Year)
        {
            if (previousDate.Month == DateTime.Now.Month)
            {
                if (previousDate.Day != DateTime.Now.Day)
                {
                    // Example: saved 14 March and today 15 March gives true. Saved 12 March and
                    // today 15 March falls through to false.
                    if (previousDate.Day ==  DateTime.Now.AddDays(-1).Day)
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (previousDate.Date == DateTime.Now.AddDays(-1).Date)
                {
                    return true;
                }
                // The date was already overwritten above, so this write only refreshes todayDate
                // and stores nearly the same time.
                todayDate = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                PlayerPrefs.SetString("lastOpenedDate", todayDate);
            }
        }
        else
        {
            if (previousDate.Date == DateTime.Now.AddDays(-1).Date)
            {
                return true;
            }
            todayDate = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            PlayerPrefs.SetString("lastOpenedDate", todayDate);
        }
            
    

        return false;
    }
    
    /// <summary>
    /// Same checks as CheckLogin2DaysInARow. A match adds one to the saved count. A second call on
    /// the same day keeps it; every other outcome saves 0.
    /// </summary>
    public static bool CheckLogin7DaysInARow()
    {
        DateTime previousDate;
        if (PlayerPrefs.GetString("lastOpenedDate") == "")
        {
            todayDate= DateTime.Now.ToString(CultureInfo.InvariantCulture);
            PlayerPrefs.SetString("lastOpenedDate", todayDate);
        }
        previousDate = Convert.ToDateTime(PlayerPrefs.GetString("lastOpenedDate"), CultureInfo.InvariantCulture);
        PlayerPrefs.SetString("lastOpenedDate", DateTime.Now.ToString(CultureInfo.InvariantCulture));
        // A missing key reads as 0, so the first consecutive day raises the count to 1.
        daysIndex = PlayerPrefs.GetInt("DaysLoginInARow");
   
        if (previousDate.Year == DateTime.Now.Year)
        {
            if (previousDate.Month == DateTime.Now.Month)
            {
                if (previousDate.Day != DateTime.Now.Day)
                {
                    if (previousDate.Day ==  DateTime.Now.AddDays(-1).Day)
                    {
                        // Example: a saved count of 3 and a previous open yesterday store 4 and
                        // return true.
                        daysIndex++;
                        PlayerPrefs.SetInt("DaysLoginInARow",daysIndex);
                        return true;
                    }
                }
                else
                {
                    // A same-day reopen leaves the count untouched.
                    return false;
                }
            }
            else
            {
                if (previousDate.Date == DateTime.Now.AddDays(-1).Date)
                {
                    daysIndex++;
                    PlayerPrefs.SetInt("DaysLoginInARow",daysIndex);
                    return true;
                }
                todayDate = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                PlayerPrefs.SetString("lastOpenedDate", todayDate);
            }
        }
        else
        {
            if (previousDate.Date == DateTime.Now.AddDays(-1).Date)
            {
                daysIndex++;
                PlayerPrefs.SetInt("DaysLoginInARow",daysIndex);
                return true;
            }
            todayDate = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            PlayerPrefs.SetString("lastOpenedDate", todayDate);
        }
        // Every other outcome, such as a gap of two or more days or a saved date later than today,
        // resets the streak to 0.
        daysIndex = 0;
        PlayerPrefs.SetInt("DaysLoginInARow",daysIndex);
        return false;
    }
}
