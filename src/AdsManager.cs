/*
 * Keeps one ad manager alive across scenes, starts the Heyzap SDK and prefetches a rewarded video.
 * It also stores in PlayerPrefs the wall-clock time after which interstitial ads may show again.
 * SetInterstitialAdsRestore writes that time as six integer fields, and
 * InterstitialAdsTimeRestored rebuilds a DateTime from them to compare with now.
 */
using UnityEngine;
using System;
using Heyzap;

public class AdsManager : MonoBehaviour {

    public static AdsManager instance = null;

    void Awake() {
        // A second copy, such as one from reloading the scene that holds this object, destroys
        // itself so the first instance stays the singleton.
        if(instance != null && instance != this) {
            Destroy(this.gameObject);
        } else {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    // Use this for initialization
    void Start () {
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);

        //fetch your HZIncentivizedAd (fetching is recommended prior to clicking your reward button):
        HZIncentivizedAd.Fetch();
        SetInterstitialAdsRestore();
    }

    /// <summary>
    /// Adds the delay to the current seconds and carries any overflow upward one field at a time.
    /// For example, 45 s plus the default 360 gives 405, so minutes grow by 6 and seconds become
    /// 45.
    /// </summary>
    public static void SetInterstitialAdsRestore(int seconds = 360) {
        int sec = DateTime.Now.Second + seconds;
        int min = DateTime.Now.Minute;
        int hour = DateTime.Now.Hour;
        int day = DateTime.Now.Day;
        int month = DateTime.Now.Month;
        int year = DateTime.Now.Year;
        if (sec >= 60) {
            min += sec / 60;
            sec -= sec / 60 * 60;
        }
        if (min >= 60) {
            hour += min / 60;
            min -= min / 60 * 60;
        }
        if (hour >= 24) {
            day += hour / 24;
            hour -= hour / 24 * 24;
        }
        // Days carry into months using the length of the current month, so day 32 in a 31-day
        // month becomes day 1 of the next month.
        if (day > DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month)) {
            month += day / DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
            day -= day / DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month) * DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
        }
        if (month > 12) {
            year += month / 12;
            month -= month / 12 * 12;
        }

        PlayerPrefs.SetInt("interyear", year);
        PlayerPrefs.SetInt("intermonth", month);
        PlayerPrefs.SetInt("interday", day);
        PlayerPrefs.SetInt("interhour", hour);
        PlayerPrefs.SetInt("interminute", min);
        PlayerPrefs.SetInt("intersecond", sec);
    }

    public static bool InterstitialAdsTimeRestored() {
        // When nothing is stored yet, the restore time is written as now, so the first check
        // passes.
        if (!PlayerPrefs.HasKey("interyear")) {
            AdsManager.SetInterstitialAdsRestore(0);
        }

        System.DateTime restoreTime = new System.DateTime(PlayerPrefs.GetInt("interyear"), PlayerPrefs.GetInt("intermonth"), PlayerPrefs.GetInt("interday"),
            PlayerPrefs.GetInt("interhour"), PlayerPrefs.GetInt("interminute"), PlayerPrefs.GetInt("intersecond"));
        System.TimeSpan ts = restoreTime.Subtract(System.DateTime.Now);
        if (ts.TotalSeconds > 0) {
            return false;
        }
        return true;
    }

	//вызывать в тестовой панели
	public void ShowTestAdsPanel() {
		HeyzapAds.ShowMediationTestSuite ();
	}
}
