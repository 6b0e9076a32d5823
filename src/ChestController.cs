/*
 * Runs a chest countdown that is kept in DataManager, so it survives restarts. Stored state 0
 * means no timer, 1 means counting down and 2 means ready. HasChest shows the chest icon and,
 * while chests are held, starts or resumes the countdown, which the OpenTimer coroutine writes to
 * the UI once per second. A chest can be opened by spending a key, when the timer is ready, or by
 * reward video; each of these removes one chest, resets the state to 0, re-runs HasChest for the
 * remaining chests and pays a random crystal reward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChestController : MonoBehaviour
{
    private static ChestController instance;

    /// <summary>
    /// Length of a new countdown, in hours.
    /// </summary>
    [SerializeField] private int hours = 3;

    /// <summary>
    /// End time of the countdown, reloaded from storage by OpenTimer.
    /// </summary>
    DateTime TimerOn = new DateTime();
    private string text = "";

    /// <summary>
    /// Handle of the running OpenTimer, kept so it can be stopped.
    /// </summary>
    Coroutine timer;
    public static ChestController Instance
    {
        get
        {
            if (instance == null)
            {
                ChestController temp = FindObjectOfType<ChestController>();
                if (temp == null)
                {
                    instance = new GameObject((typeof(ChestController)).ToString(), typeof(ChestController)).GetComponent<ChestController>();
                }
                else
                {
                    instance = temp;
                }
            }
            return instance;
        }
        private set
        {
            if ((instance == null || instance == value) && value.GetComponent<ChestController>() != null)
            {
                instance = value;
            }
            else
            {
                DestroyImmediate(value);
            }
        }
    }

    private void Start()
    {
        // Syncs the icon and timer with stored data when the scene loads.
        HasChest();
    }

    public void HasChest()
    {
        if (DataManager.Instance.GetChestCount() > 0)
        {
            UIController.Instance.EnableChestIcon(true);
            CheckTimer();
        }
        else
        {
            UIController.Instance.EnableChestIcon(false);
        }
    }

    void CheckTimer()
    {
        if (DataManager.Instance.GetChestCount() > 0)
        {
            // A timer still running is stopped first, so only one ever counts down.
            if (timer != null) StopCoroutine(timer);
            switch (DataManager.Instance.GetChestState())
            {
                // In state 0, a key already held makes the chest ready at once; otherwise the end
                // time (now plus hours) is saved as text before the coroutine starts.
                case 0:
                    if (DataManager.Instance.GetKeyAmount() >= 1)
                    {
                        TimeOut();
                    }
                    else
                    {
                        TimerOn = DateTime.Now.AddHours(hours);
                        DataManager.Instance.SetChestTime(TimerOn.ToString());
                        DataManager.Instance.SetChestState(1);
                        PlayerPrefs.Save();
                        timer = StartCoroutine(OpenTimer());
                    }
                    break;

                // State 1 resumes from the saved end time, so time spent away from the game still
                // counts.
                case 1:
                    timer = StartCoroutine(OpenTimer());
                    break;

                case 2:
                    break;
            }
        }
    }
    IEnumerator OpenTimer()
    {
        TimerOn = Convert.ToDateTime(DataManager.Instance.GetChestTime());
        while (TimerOn > System.DateTime.Now)
        {
            // In the final minute the display shows seconds only. For example, 42.37 s gives
            // "00:42.37", cut to "00:42", and 7.5 s gives "00:07.5", cut to "00:07".
            if (TimerOn.AddMinutes(-1) < DateTime.Now)
            {
                TimeSpan span = TimerOn.Subtract(DateTime.Now);
                if(span.TotalSeconds > 10)
                {
                    text = "00:" + span.TotalSeconds.ToString();
                    text = text.Remove(5);
                }
                else
                {
                    text = "00:0" + span.TotalSeconds.ToString();
                    text = text.Remove(5);
                }
                UIController.Instance.UpdateChestTimerValue(text);
                Debug.Log("00:" + span.TotalSeconds.ToString());
            }
            else if (DataManager.Instance.GetKeyAmount() >= 1)
            {
                TimeOut();
            }
            else
            {
                // With more than a minute left, the TimeSpan text hh:mm:ss.fffffff is cut to
                // hh:mm. For example, 2 h 15 m 30 s shows "02:15".
                text = TimerOn.Subtract(DateTime.Now).ToString();
                text = text.Remove(5);
                UIController.Instance.UpdateChestTimerValue(text);
            }
            yield return new WaitForSeconds(1f);
        }
        // Reached once the end time has passed.
        TimeOut();
    }

    void TimeOut()
    {
        DataManager.Instance.SetChestState(2);
        text = "READY!";
        UIController.Instance.UpdateChestTimerValue(text);
        Debug.Log("Ready");
    }

    public void OpenChestMenu()
    {
        // Nothing happens without a chest. Otherwise a key is spent first, then a ready timer is
        // used, and only then does the window open.
        if (DataManager.Instance.GetChestCount() > 0)
            if (DataManager.Instance.GetKeyAmount() >= 1)
            {
                ResetChestBykey();
            }
            else if (DataManager.Instance.GetChestState() == 2)
            {
                ResetChestByTimer();
            }
            else
            {
                UIController.Instance.OpenChestWindow(true);
            }
    }

    public void PickUpChest(GameObject levelChest)
    {
        DataManager.Instance.SetChestCount(DataManager.Instance.GetChestCount() + 1);
        MapController.Instance._chestInstance.GetComponent<Animation>().Play();
        // CheckTimer starts a countdown only when the stored state is 0.
        CheckTimer();
    }

    void CollectCrystal()
    {
        // The integer overload excludes its maximum, so the reward is 69 to 99.
        int rewardAmount = UnityEngine.Random.Range(69, 100);
        Debug.Log(rewardAmount);
        WalletManager.Instance.AddCurrency(rewardAmount);
        UIController.Instance.PlayChestAnimation(rewardAmount);
        Debug.Log(WalletManager.Instance.Currency);
    }

    void ResetChestByTimer()
    {
        if (timer != null) StopCoroutine(timer);

        UIController.Instance.UpdateChestTimerValue("");
        DataManager.Instance.SetChestCount(DataManager.Instance.GetChestCount() - 1);
        DataManager.Instance.SetChestState(0);
        // HasChest may start a new countdown for the chests that remain.
        HasChest();
        CollectCrystal();
        // Copies the stored crystal total from DataManager into GameController before the display
        // is refreshed.
        GameController.Instance.crystalAmount = DataManager.Instance.GetCrystal();
        UIController.Instance.SetupCrystalDisplay();
        Debug.Log("@executed Open Chest Menu");
        UIController.Instance.OpenChestWindow(false);
    }
    public void ResetChestBykey()
    {
        if (DataManager.Instance.GetKeyAmount() >= 1 && DataManager.Instance.GetChestCount() > 0)
        {
            if (timer != null) StopCoroutine(timer);

            UIController.Instance.UpdateChestTimerValue("");
            DataManager.Instance.SetChestCount(DataManager.Instance.GetChestCount() - 1);
            DataManager.Instance.SetChestState(0);
            // The key is taken before HasChest, so CheckTimer for the next chest sees the reduced
            // key count.
            DataManager.Instance.SetKeyAmount(DataManager.Instance.GetKeyAmount() - 1);
            HasChest();
            CollectCrystal();
            GameController.Instance.crystalAmount = DataManager.Instance.GetCrystal();
            UIController.Instance.SetupCrystalDisplay();
            Debug.Log("@executed : Reset by key");
            UIController.Instance.OpenChestWindow(false);
        }
    }
    public void OpenChestByVideo()
    {

    }
    public void ResetChestByRewardVieo()
    {
        // Unlike the key path, this needs no key and ignores the chest state.
        if (DataManager.Instance.GetChestCount() > 0)
        {
            if (timer != null) StopCoroutine(timer);

            UIController.Instance.UpdateChestTimerValue("");
            DataManager.Instance.SetChestCount(DataManager.Instance.GetChestCount() - 1);
            DataManager.Instance.SetChestState(0);
            HasChest();
            CollectCrystal();
            GameController.Instance.crystalAmount = DataManager.Instance.GetCrystal();
            UIController.Instance.SetupCrystalDisplay();
            Debug.Log("@executed : Reset by reward video");
            UIController.Instance.OpenChestWindow(false);
        }
    }
}
