/*
 * Shows the heart bar and a refill countdown. SetHeart marks the first totalHeart images full and
 * shows any hearts beyond the image count as a "+N" label. ProcessIncreaseHeart starts a coroutine
 * that runs once a second while hearts are below maximum. It counts down from the stored start
 * time, has the user data add hearts once the wait has passed, and prints the time left as mm:ss.
 * The same text feeds the no-lives message while hearts are at zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class HeartContainerScr : MonoBehaviour {
	public Sprite heartFull;
	public Sprite heartEmpty;
	public Text txtTime;
	public Text txtHeartBonus;
	public Image[] heartList;

	void Awake()
	{
		txtHeartBonus.text = "+0";
	}

	public void SetHeart(int totalHeart)
	{
		for (int i = 0; i < heartList.Length; i++)
		{
			heartList[i].sprite = heartEmpty;
		}

		for (int i = 0; i < totalHeart && i < heartList.Length; i++)
		{
			heartList[i].sprite = heartFull;
		}

		if (totalHeart > heartList.Length)
		{
			int totalHeartBonus = totalHeart - heartList.Length;
			txtHeartBonus.text = "+" + totalHeartBonus;
		}
		else
		{
			txtHeartBonus.text = "+0";
		}
	}

	public void ProcessIncreaseHeart()
	{
		StartCoroutine(RunIncreaseHeart());
	}

	IEnumerator RunIncreaseHeart()
	{
		MatchManager m = MatchManager.instance;

		while (true) 
		{
			if (m.userData.currentHeart < m.userData.maxHeart) 
			{		
				TimeSpan ts = DateTime.Now - m.userData.startTimeCountDownIncreaseHear;

				long remainTime = m.userData.waitTimeToIncreaseHeart - (long)ts.TotalSeconds;
				if (remainTime < 0)
				{
					m.userData.CalculateAndIncreaseHeart();
					SetHeart(m.userData.currentHeart);

					remainTime = 0;

					if (m.gameStatus == GameStatus.NoMoreLive)
					{
						m.EndNoMoreLive();
					}
				}

				// Example: 125 seconds left gives 2 minutes and 5 seconds, shown as "02:05".
				int minitues = (int)(remainTime / 60);
				int seconds = (int)(remainTime - minitues * 60);

				if (minitues < 10)
				{
					txtTime.text = "0" + minitues;
				}
				else
				{
					txtTime.text = "" + minitues;
				}

				txtTime.text += ":";

				if (seconds < 10)
				{
					txtTime.text += "0" + seconds;
				}
				else
				{
					txtTime.text += seconds;
				}
			} 
			else
			{
				txtTime.text = "00:00";
			}

			if (m.userData.currentHeart <= 0)
			{
				m.txtCountDownNoMoreLive.text = "New live come in " + txtTime.text;
			}

			yield return new WaitForSeconds(1f);
		}
	}
}
