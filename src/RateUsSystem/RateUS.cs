using SydaRo;
using UnityEngine;

namespace RateUsSystem
{
    /// <summary>
    /// Counts passed levels in PlayerPrefs and asks for a rating every CountToShow of them. Yes opens
    /// the store page and ends the asking; no starts the count again from 0.
    /// </summary>
    public static class RateUS
    {
        private const string CountKey = "RateUsCount";
        private const string RatedKey = "RateUsRated";

        public static int CountToShow = 2;

        public static void NextCountToRate()
        {
            if (PlayerPrefs.GetInt(RatedKey) == 1)
                return;

            int count = PlayerPrefs.GetInt(CountKey) + 1;
            PlayerPrefs.SetInt(CountKey, count);

            if (count >= CountToShow)
            {
                PopupDialog.Show("Do you enjoy the game? Please rate us!", () =>
                {
                    PlayerPrefs.SetInt(RatedKey, 1);
                    Application.OpenURL("market://details?id=" + Application.identifier);
                }, () => PlayerPrefs.SetInt(CountKey, 0));
            }
        }
    }
}
