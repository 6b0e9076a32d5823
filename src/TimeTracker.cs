/*
 * Keeps a deadline in PlayerPrefs under _trackName as the string form of DateTime.ToBinary, so it
 * lasts across sessions. SetTime(1, 30) stores now plus 1h30m.
 */
using System;
using UnityEngine;

public class TimeTracker
{
    private string _trackName; 

    public TimeTracker(string trackName)
    {
        _trackName = trackName;
    }

    public void SetTime(int hours, int minutes = 0, int seconds = 0)
    {
        DateTime endTime = DateTime.Now.Add(new TimeSpan(hours, minutes, seconds));
        SaveTime(endTime);
    }

    public DateTime EndTime => GetSavedEndTime();
    public bool TimeEnded => TimeUntilSave <= TimeSpan.Zero;
    public TimeSpan TimeUntilSave => EndTime.Subtract(DateTime.Now);

    private void SaveTime(DateTime time)
    {
        PlayerPrefs.SetString(_trackName, time.ToBinary().ToString());
        PlayerPrefs.Save();
    }

    private DateTime GetSavedEndTime()
    {
        string time = PlayerPrefs.GetString(_trackName, string.Empty);

        if (!string.IsNullOrEmpty(time))
            return DateTime.FromBinary(Convert.ToInt64(time));

        // With nothing saved, the deadline is now, so TimeEnded is true.
        return DateTime.Now;
    }
}
