/*
 * Runs a free chest that can be opened again after a cooldown. The time at which it opens is
 * stored in PlayerPrefs under nameChest + "TimeToGift", in seconds since a fixed UTC epoch. A
 * repeating one-second Invoke updates the countdown text. Click opens the matching chest in the
 * main menu once the time has passed, and then restarts the cooldown.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class FreeChestWithTimer : MonoBehaviour 
{
    public Animator animator;
    public Text textTimer;

    [Space]
    public string nameChest;
    private int timeForGift;
    public int countHoursTimer = 4;

	// Use this for initialization
	void Start () 
	{
        // On first run, when no value is saved, the chest starts a full cooldown rather than being
        // open. The value is written back at once so the key then exists.
        timeForGift = PlayerPrefs.GetInt(nameChest + "TimeToGift", GetCurrentTime() + 3600 * countHoursTimer);
        SaveTimeForGist();

        UpdageEverySecond();
	}

    public void Click()
    {
        // Only a negative remainder counts as ready. Other chest names log the event and restart
        // the timer without showing loot.
        if(GetLeftSecondsForGift() < 0)
        {
            #region Analytics
            string eventName = "MainMenuOpenChest";
            Dictionary<string, string> eventValues = new Dictionary<string, string>();
            eventValues.Add("NameChest", nameChest);


            AnalyticsManager.LogEvent(eventName, eventValues);
            #endregion

            NewMainMenu mainMenu = GameObject.FindObjectOfType<NewMainMenu>();

            if (nameChest == "BigChest")
            {
                mainMenu.ShowChestLoot(TypeChest.Hours12);
            }
            else if (nameChest == "SmallChest")
            {
                mainMenu.ShowChestLoot(TypeChest.Hours4);
            }

            IncTimer();
        }
    }

    /// <summary>
    /// Reschedules itself every second for as long as the component runs. 3725 seconds left shows
    /// as "01:02:05".
    /// </summary>
    public void UpdageEverySecond()
    {
        int seconds = GetLeftSecondsForGift();

        if (seconds > 0)
        {
            int hours = seconds / 3600;
            int minutes = (seconds / 60) % 60;
            seconds = seconds % 60;
            textTimer.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
        }
        else 
        {
            textTimer.text = "click to\nopen chest";
		}

        Invoke("UpdageEverySecond", 1);
    }

    /// <summary>
    /// Returns whole seconds elapsed since the epoch in the code, in UTC. The cast to int drops the
    /// fraction.
    /// </summary>
    public static int GetCurrentTime()
    {
        System.DateTime epoch = new System.DateTime(2010, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        double secondsSinceEpoch = (System.DateTime.UtcNow - epoch).TotalSeconds;
        int currentTime = (int)secondsSinceEpoch;

        return currentTime;
    }

    /// <summary>
    /// Restarts the cooldown from now for countHoursTimer hours and saves it.
    /// </summary>
    public void IncTimer()
    {
        timeForGift = GetCurrentTime() + 3600 * countHoursTimer;
        SaveTimeForGist();
    }

    private void SaveTimeForGist()
    {
        PlayerPrefs.SetInt(nameChest + "TimeToGift", timeForGift);
    }

    private void LoadTimeForGist()
    {
        timeForGift = PlayerPrefs.GetInt(nameChest + "TimeToGift", GetCurrentTime() - 1);
    }

    public bool IsAvailableGift()
    {
        return (GetCurrentTime() > timeForGift);
    }

    public int GetLeftSecondsForGift()
    {
        return timeForGift - GetCurrentTime();
    }
}
