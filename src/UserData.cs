/*
 * Holds the player's level, turns and hearts, saved in PlayerPrefs. Hearts refill one per twenty
 * minutes, measured from a countdown start that is saved as a local-time string and moved forward
 * as hearts are granted. The countdown restarts when a loss drops hearts to one below the maximum.
 */
using System;
using System.Globalization;
using UnityEngine;

public class UserData {

    public int currentLevel;
    public int totalTurn;
    public int remainningTurn;

    public int currentHeart;
    public DateTime startTimeCountDownIncreaseHear;
    /// <summary>
    /// In seconds, so 1200.
    /// </summary>
    public long waitTimeToIncreaseHeart = 20 * 60;  // 20 phút
    public int maxHeart {
        get {
            return 20;
        }
    }
    
    public void SaveData() {
        // Levels beyond 21 are saved as 21.
        if (currentLevel >= 21) {
            currentLevel = 21;
        }
        PlayerPrefs.SetInt("__currentLevel__", currentLevel);
        PlayerPrefs.SetInt("__currentHeart__", currentHeart);
        PlayerPrefs.SetString("__startTimeCountDownIncreaseHear__", DateTimeToSaveString(startTimeCountDownIncreaseHear));
    }


    public void LoadData() {
        // With nothing saved, play starts at level 1 with the maximum of 20 hearts, and the
        // countdown starts now.
        currentLevel = PlayerPrefs.GetInt("__currentLevel__", 1);
        currentHeart = PlayerPrefs.GetInt("__currentHeart__", maxHeart);
        startTimeCountDownIncreaseHear = DateTimeFromSavedString(PlayerPrefs.GetString("__startTimeCountDownIncreaseHear__", string.Empty));
    }

    /// <summary>
    /// Counts whole twenty-minute periods since the countdown start: 50 minutes elapsed gives 3000
    /// / 1200 = 2.
    /// </summary>
    private int GetTotalHeartWillAdd() {
        TimeSpan tsOffset = DateTime.Now - startTimeCountDownIncreaseHear;
        long lAdd = ((long)tsOffset.TotalSeconds) / waitTimeToIncreaseHeart;
        return (int)lAdd;
    }

    public void CalculateAndIncreaseHeart() {
        int iHeartWillAdd = GetTotalHeartWillAdd();
        if (iHeartWillAdd == 0) {
            return;
        }
        currentHeart += iHeartWillAdd;
        // Capped at 20 even when more periods have passed.
        if (currentHeart > maxHeart) {
            currentHeart = maxHeart;
        }
        PlayerPrefs.SetInt("__currentHeart__", currentHeart);
        // The countdown start moves on by the whole periods counted, so leftover minutes past the
        // last full period still count toward the next life.
        startTimeCountDownIncreaseHear = startTimeCountDownIncreaseHear.AddSeconds(iHeartWillAdd * waitTimeToIncreaseHeart);
        PlayerPrefs.SetString("__startTimeCountDownIncreaseHear__", DateTimeToSaveString(startTimeCountDownIncreaseHear));
    }

    public void DecreaseHeart() {

        currentHeart--;
        if (currentHeart < 0) {
            currentHeart = 0;
        }
        PlayerPrefs.SetInt("__currentHeart__", currentHeart);

        // Hearts start refilling only when dropping from full; at 20 hearts a loss restarts the
        // countdown at 19, while lower counts keep the countdown already running.
        if (currentHeart == (maxHeart - 1)) {
            startTimeCountDownIncreaseHear = DateTime.Now;
            PlayerPrefs.SetString("__startTimeCountDownIncreaseHear__", DateTimeToSaveString(startTimeCountDownIncreaseHear));
        }
    }

    /// <summary>
    /// Reads the "yyyyMMdd HHmmss" form, skipping the space at index 8: "20240105 093000" gives
    /// 2024-01-05 09:30:00. An empty string means now.
    /// </summary>
    private DateTime DateTimeFromSavedString(string str) {
        if (str == string.Empty) {
            return DateTime.Now;
        }
        int iYear = int.Parse(str[0].ToString() + str[1].ToString() + str[2].ToString() + str[3].ToString());
        int iMonth = int.Parse(str[4].ToString() + str[5].ToString());
        int iDate = int.Parse(str[6].ToString() + str[7].ToString());
        int iHour = int.Parse(str[9].ToString() + str[10].ToString());
        int iMinute = int.Parse(str[11].ToString() + str[12].ToString());
        int iSecond = int.Parse(str[13].ToString() + str[14].ToString());
        return new DateTime(iYear, iMonth , iDate , iHour , iMinute , iSecond);
    }

    private string DateTimeToSaveString(DateTime dt) {
        // Uses local time, the same as DateTime.Now in the refill maths, and the invariant culture's
        // Gregorian calendar, which DateTimeFromSavedString reads back.
        return dt.ToString("yyyyMMdd HHmmss", CultureInfo.InvariantCulture);
    }
}
