/*
 * Drives the start screen. On the first Start of a new local day it rerolls the Rotary items and
 * tops rotary spins up to five. Each frame it shows the time left on the double-coins reward and
 * handles the Home and Escape keys. The reward end time is static, so it survives scene reloads,
 * and GetDoubleCoins extends it in 15-minute steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStartScence : MonoBehaviour {
    /// <summary>
    /// Static, so the daily reset runs once per day for the life of the process, not on every
    /// return to this scene.
    /// </summary>
    public static string todayDate;
    public static System.DateTime nowTime, double_endTime;
    public static Text leftTime;
    static System.TimeSpan sub_time;

    void Start()
    {
        string nowDate = System.DateTime.Now.Date.ToString("yy-MM-dd");
        if (todayDate!=nowDate)
        {
            todayDate = nowDate;
            for (int i = 0; i < Rotary.show_item.Length; i++)
			{
                Rotary.show_item[i] = Random.Range(0,Rotary.random_list.Length);
			}
            // Raises the count to 5 if it is lower and keeps any higher count.
            GameSystem.rotaryTimes = Mathf.Max(GameSystem.rotaryTimes,5);
        }
        Rotary.ShowItem();
        leftTime = GameObject.Find("Canvas/DoubleCoins/Text").GetComponent<Text>();
        nowTime = System.DateTime.Now;
        // The button only shows while less than 20 minutes of double coins remain.
        GameObject.Find("Canvas/DoubleCoins/Button").SetActive((double_endTime - nowTime).TotalMinutes < 20);

        GameObject.Find("Canvas/DoubleCoins").SetActive(!GameSystem.should_teach[0]);
        GameObject.Find("Canvas/Shoping").SetActive(!GameSystem.should_teach[0]);
        GameObject.Find("Canvas/Rotary").SetActive(!GameSystem.should_teach[0]);
    }

    void Update()
    {
        nowTime = System.DateTime.Now;
        if (double_endTime > nowTime)
        {
            sub_time = double_endTime - nowTime;
            // Shown as hh:mm:ss with two digits each; whole days are left out.
            leftTime.text = sub_time.Hours.ToString("D2") + ":" + sub_time.Minutes.ToString("D2") + ":" + sub_time.Seconds.ToString("D2");
        }
        else
        {
            leftTime.text = string.Empty;
        }
        // True while the local hour is 18.
        GameSystem.miniGameFree = nowTime.Hour == 18;

        //save
        if (Input.GetKeyDown(KeyCode.Home))
        {
            GameSystem.SaveData();
        }

        //返回退出游戏
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The first Escape closes the current menu and opens the quit menu; a second Escape
            // quits.
            if (!GameSystem.quitMenu_isOpen)
            {
                GameObject.Find("Main Camera").GetComponent<GameSystem>().CloseMenu();
                GameObject.Find("Main Camera").GetComponent<GameSystem>().OpenQuitMenu();
            }
            else
            {
                GameObject.Find("Main Camera").GetComponent<GameSystem>().QuiteGame();
            }
        }
    }

    public void Ad_getDoubleCoins()
    {
        ShowTGAd.ShowAd(0);
    }
    public static void GetDoubleCoins()
    {
        // An expired end time restarts from now, so the 15 minutes are never added to a past time;
        // with 10 minutes left the result is 25.
        if (double_endTime < nowTime)
        {
            double_endTime = nowTime;
        }
        double_endTime = double_endTime.AddMinutes(15);
        print("double is end " + double_endTime.ToString("T"));
        // The button stays visible only while under 40 minutes remain.
        GameObject.Find("Canvas/DoubleCoins/Button").SetActive((double_endTime - nowTime).TotalMinutes < 40);
    }

    public void Ad_getRotaryTimes()
    {
        ShowTGAd.ShowAd(1);
    }

    public static void GetRotaryTimes()
    {
        GameSystem.rotaryTimes++;
        Rotary.rotary_Times.text = "X"+GameSystem.rotaryTimes.ToString();
    }
}
