/*
 * Holds the game's shared state in static fields and drives both scenes. On scene 0, Awake loads
 * saved progress from PlayerPrefs and finds the menu UI; on scene 1 it finds the in-game and
 * results UI. During play, GetItem and AddCoin update the counts. GameOver then turns
 * Player.MaxLayer into a ranking entry, a mode record and coins, fills the results panel and calls
 * SaveData. The public instance methods are button handlers that open and close menus through the
 * shared nowOpen_menu and panel fields and load scenes by index. The static UI references point at
 * objects Awake found in the currently loaded scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Data lives in static fields, so it outlives scene loads; only the inspector clips and sprite
/// arrays are per instance.
/// </summary>
public class GameSystem : MonoBehaviour
{
    /// <summary>
    /// Ring of four pop-up bubbles: GetItem fills the first one and moves it to the back, so the
    /// oldest bubble is reused next. It is refilled on each scene 1 Awake because the transforms
    /// belong to the loaded scene.
    /// </summary>
    private static List<Transform> getItems = new List<Transform>();//获得奖励弹出窗口
    public static EGameState now_state;                             //游戏当前状态
    public static EGameState last_state;                            //游戏上一个状态

    private static Camera c;                                        //获取主相机

    /// <summary>
    /// Sorted high to low, with zero meaning an empty slot. OpenRanking shows slots 0 to 4; slot 5
    /// only receives the score pushed out of the top five by AddNewRanking.
    /// </summary>
    public static int[] score_ranking = new int[6];                 //玩家最大分数记录
    /// <summary>
    /// Indices into score_ranking of scores placed since the ranking menu was last opened; these
    /// rows are coloured differently and trigger the new-rank animation on the start scene.
    /// </summary>
    public static List<int> newRanking = new List<int>();           //这次得分排行列表
    /// <summary>
    /// Holds modes 1 to 3 once unlocked; Normal is never added, and ChooseMode(0) loads it
    /// directly.
    /// </summary>
    public static List<EGameMode> unLockMode= new List<EGameMode>();//解锁的游戏模式
    /// <summary>
    /// Best score per mode, indexed by (int)EGameMode.
    /// </summary>
    public static int[] mode_recorde = new int[5] { 0, 0, 0, 0, 0 };//每个游戏分数记录
    /// <summary>
    /// AddCoin refuses changes that would make it negative; saved under the key Coins.
    /// </summary>
    public static int coins=0;                                      //玩家拥有的金币数量
    public static int[] addLVNeedCoins = new int[4] { 100, 200, 500, 1000 };//每次增加生命或光环需要花费的金币数量

    /// <summary>
    /// ChooseMode points this at the item-ID requirement array of the mode being unlocked.
    /// </summary>
    public static int[] modNeedItem = new int[2];                   //当前解锁模式需要的物品ID数

    public static Text raning_T;                                    //排行榜排名文本
    public static Text score_T;                                     //游戏分数记录文本

    public static EGameMode gameMode;                               //当前游戏模式
    /// <summary>
    /// Indexed by item ID; GetItem caps each count at ShopMenu.item_limit.
    /// </summary>
    public static int[] item_haveNum = new int[12];                           //物品拥有数量
    /// <summary>
    /// Parallel to GetItemNumber: the same index holds an item ID and how many were picked up this
    /// run, uncapped. GameOver empties both after drawing the results.
    /// </summary>
    public static List<int> getItemID = new List<int>();             //这局游戏获得的物品
    public static List<int> GetItemNumber = new List<int>();         //这局游戏获得的物品数量
    /// <summary>
    /// Eight result slots. GameOver hides the slots past the number of distinct items, so a ninth
    /// distinct item is not shown.
    /// </summary>
    public static Transform[] allGetUI = new Transform[8];          //游戏结算界面的道具UI数组


    //新手教学标志  0:游戏界面     1:商店界面   2:模式选择界面
    public static bool[] should_teach = new bool[3] { true, true, true };//是否显示教学动画

    public static Animator ach_anim;                                //成就动画
    public static Animator rank_anim;                               //排行榜动画
    public static Animator puaseUI_anim;                            //游戏界面暂停动画

    public static GameObject ranking_menu;                          //排行榜界面GameObject
    public static GameObject achievement_menu;                      //成就界面GameObject
    public static GameObject setting_menu;                          //音量设置界面GameObject
    public static GameObject infor_menu;                            //基本信息界面GameObject
    public static GameObject levelUp_menu;                          //基本信息编辑或升级界面GameObject
    public static GameObject panel;                                 //遮罩面板
    /// <summary>
    /// Null when no menu is open; CloseQuitMenu checks it to decide whether the mask panel can be
    /// hidden.
    /// </summary>
    public static GameObject nowOpen_menu;                          //当前打开的界面

    public static Transform open_menu;                              //界面打开时的UI位置
    public static Transform close_menu;                             //界面关闭时的UI位置

    /// <summary>
    /// When false, mutes button_down, the source that plays clicks and the game-over clip.
    /// OpenVideo toggles it and it is saved as Video.
    /// </summary>
    public static bool video_isOpen = true;                         //视频标志
    /// <summary>
    /// When false, mutes back_sound, the looping background music. OpenSound toggles it.
    /// </summary>
    public static bool sound_isOpen = true;                         //音乐标志

    public static bool quitMenu_isOpen = false;                     //退出界面标志
    /// <summary>
    /// While true, CloseMenu closes the warning before any other menu.
    /// </summary>
    public static bool warningMenu_isOpen = false;                  //警告界面标志

    /// <summary>
    /// Index 0 is shown for on and 1 for off, on both the sound and video toggles.
    /// </summary>
    public Sprite[] music_isUsed;                                   //音量设置时两种状态的图片数组  0:开启     1:关闭
    public static Image sound;                                      //音量设置——声音UI
    public static Image video;                                      //音量设置——视频UI

    public static GameObject overImage;                             //游戏结算界面GameObject
    public static GameObject gameUI;                                //游戏游戏中的UI
    private static Text coinsText;                                  //游戏中的金币数量

    /// <summary>
    /// Saved as RotaryTimes; GetItem adds one when the picked item's name is 大转盘.
    /// </summary>
    public static int rotaryTimes;                                  //玩家拥有的大转盘次数
    /// <summary>
    /// Set once per scene 1 load from the clock and GameStartScence.double_endTime, so a window
    /// that ends mid-run still doubles that run's coins.
    /// </summary>
    private static bool isDoubleCoin;                               //是否双倍金币时限内

    public static bool miniGameFree;                                    //开始按钮是否关闭
    public Sprite[] back_ground;                                    //游戏场景替换的背景图片

    public static Animator teach_anim;                              //游戏教学动画
    public static Text teach_text;                                  //游戏教学文本

    public static AudioSource back_sound;                           //背景音乐
    public static AudioSource button_down;                          //按钮声音
    public AudioClip button_downClip;                               //按钮播放声音Clip
    public AudioClip back_soundClip;                                //背景音乐Clip
    public AudioClip over_clip00;                                   //游戏结束音乐Clip
    /// <summary>
    /// Static copy of over_clip00 made in Awake so the static GameOver can play it.
    /// </summary>
    private static AudioClip _over_clip00;                          //游戏结束音乐Clip

    /// <summary>
    /// Runs on every scene load. The shared part sets the background for the current mode and both
    /// audio sources; the branch on Application.loadedLevel then wires scene 0 (menus, saved data)
    /// or scene 1 (game UI). Both paths end by showing coins.
    /// </summary>
    private void Awake()
    {
        now_state = EGameState.Start;
        // Ice mode uses the second background; every other mode uses the first.
        GameObject.Find("BackGround01").GetComponent<SpriteRenderer>().sprite = gameMode == EGameMode.Ice ? back_ground[1] : back_ground[0];        //更换背景
        teach_anim = GameObject.Find("Canvas/Teach").GetComponent<Animator>();
        teach_text = GameObject.Find("Canvas/Teach/Text").GetComponent<Text>();
        // Music comes from this object's AudioSource and clicks from the Canvas's, each muted
        // according to its flag.
        back_sound = GetComponent<AudioSource>();
        back_sound.mute = !sound_isOpen;
        back_sound.loop = true;
        back_sound.clip = back_soundClip;
        button_down = GameObject.Find("Canvas").GetComponent<AudioSource>();
        button_down.clip = null;
        button_down.mute = !video_isOpen;
        _over_clip00 = over_clip00;
        if (Application.loadedLevel == 0)                       //游戏开始界面初始化
        {
            // Loading happens only on scene 0, so each return home reads back what SaveData last
            // wrote.
            LoadData();
            // Reapplied because LoadData may have changed the sound and video flags after the
            // first mute setup above.
            back_sound.mute = !sound_isOpen;
            button_down.mute = !video_isOpen;
            // The shop tutorial appears once, and only after the game tutorial flag has been
            // cleared; clearing should_teach[1] here keeps it from repeating.
            if (should_teach[1] && !should_teach[0])
            {
                should_teach[1] = false;
                ShowTeach("Teach003", "这里是商店，可以买到你想要的东西哦");
            }
            ranking_menu = GameObject.Find("Canvas/RankingMenu");
            achievement_menu = GameObject.Find("Canvas/AchievementMenu");
            setting_menu = GameObject.Find("Canvas/SettingMenu");
            infor_menu = GameObject.Find("Canvas/InforMenu");
            levelUp_menu = GameObject.Find("Canvas/LevelUpMenu");
            panel = GameObject.Find("Canvas/Panel");
            sound = GameObject.Find("Canvas/SettingMenu/Sound").GetComponent<Image>();
            video = GameObject.Find("Canvas/SettingMenu/Video").GetComponent<Image>();
            raning_T = GameObject.Find("Canvas/RankingMenu/Ranking").GetComponent<Text>();
            score_T = GameObject.Find("Canvas/RankingMenu/Score").GetComponent<Text>();

            video.sprite = video_isOpen ? music_isUsed[0] : music_isUsed[1];
            sound.sprite = sound_isOpen ? music_isUsed[0] : music_isUsed[1];
            quitMenu_isOpen = false;
            warningMenu_isOpen = false;

            panel.SetActive(false);
            rank_anim = GameObject.Find("Canvas/Ranking").GetComponent<Animator>();
            // GetRank plays while AddNewRanking has left entries, which remain until OpenRanking
            // clears them.
            rank_anim.Play(newRanking.Count == 0 ? "Null" : "GetRank");//是否获得排行榜
        }
        else if (Application.loadedLevel == 1)                  //游戏中界面初始化
        {
            isDoubleCoin = System.DateTime.Now < GameStartScence.double_endTime;
            GameObject.Find("Canvas/GameOverImage/GetCoin/Double").SetActive(isDoubleCoin);
            overImage = GameObject.Find("Canvas/GameOverImage");
            gameUI = GameObject.Find("Canvas/GameUI");
            puaseUI_anim = GameObject.Find("Canvas/PauseUI").GetComponent<Animator>();
            // Slots are found by name, icon (0) to icon (7), matching the length of allGetUI.
            for (int i = 0; i < allGetUI.Length; i++)
            {
                allGetUI[i] = GameObject.Find("Canvas/GameOverImage/allGetItem/icon (" + i.ToString() + ")").transform;
            }

            Text t = GameObject.Find("Land/prompt/Text").GetComponent<Text>();      //随机道具提示
            // Random.Range with ints excludes the maximum, so every drawn index is valid.
            t.text = GameParam.promptInfor[Random.Range(0, GameParam.promptInfor.Length)];
            // Drops the bubble transforms from the previous scene before this scene's four are
            // added.
            while (getItems.Count > 0)
            {
                getItems.RemoveAt(0);
            }
            getItemID.Clear();
            GetItemNumber.Clear();
            for (int i = 0; i < 4; i++)
            {
                getItems.Add(GameObject.Find("Canvas/GameUI/GetItem00" + i.ToString()).transform);
            }
            // Camera on this object, used by GetItem to convert the player's position to screen
            // space.
            c = GetComponent<Camera>();
            overImage.SetActive(false);
            gameUI.SetActive(true);
        }
        // Found in both scenes, so AddCoin can refresh it wherever it is called.
        coinsText = GameObject.Find("Canvas/Coins/Text").GetComponent<Text>();
        coinsText.text = coins.ToString();          //显示金币
    }

    //游戏结束显示
    public static void GameOver()
    {
        // Setting Over first makes PuaseGame and Continue leave the state alone while results are
        // shown.
        now_state = EGameState.Over;

        button_down.clip = _over_clip00;
        button_down.Play();

        // Hides the Continue button before playing the pause panel's opening animation, so the
        // panel shown after game over offers no way back into play.
        GameObject.Find("Canvas/PauseUI/Continue").SetActive(false);
        puaseUI_anim.Play("PuaseInGame");           //关闭暂停面板
        AddNewRanking(Player.MaxLayer);

        //计算金币
        int allcoin = ((Player.MaxLayer % 10) >= 5) ? (Player.MaxLayer / 10 + 1) : (Player.MaxLayer / 10);
        // allcoin above is Player.MaxLayer / 10 rounded half up: 47 gives 4 + 1 = 5, and 43 gives
        // 4. Inside the doubling window, 47 gives 10.
        if (isDoubleCoin)
        {
            allcoin *= 2;
        }
        AddCoin(allcoin);

        overImage.SetActive(true);
        GameObject.Find("Canvas/GameOverImage/GetCoin/Image/Text").GetComponent<Text>().text = "X" + allcoin.ToString();

        //这次游戏获得的物品（不算金币）
        if (getItemID.Count > 0)
        {
            // Slots fill in the order items were first picked up; slots past the item count are
            // hidden.
            for (int i = 0; i < allGetUI.Length; i++)
            {
                if (i < getItemID.Count)
                {
                    allGetUI[i].GetComponent<Image>().sprite = ShopMenu.item_icons[getItemID[i]];
                    allGetUI[i].FindChild("Text").GetComponent<Text>().text = "X" + GetItemNumber[i].ToString();
                }
                else
                {
                    allGetUI[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // With nothing picked up, every slot is hidden.
            foreach (Transform o in allGetUI)
            {
                o.gameObject.SetActive(false);
            }
            print("not get any things");
        }
        // Cleared only after the summary is drawn and before the save.
        while (getItemID.Count > 0)
        {
            getItemID.RemoveAt(0);
            GetItemNumber.RemoveAt(0);
        }
        
        // Writes the updated coins, item counts, ranking and records to PlayerPrefs.
        SaveData();

        // Random.Range with ints returns 0 to 99, so about one game over in five shows the ad.
        if(Random.Range(0,100)<20)
            ShowTGAd.ShowAd(2);         //插屏广告

    }

    //显示教学动画
    public static void ShowTeach(string anim_name,string teach_string)
    {
        // teach_anim and teach_text are found in Awake, so this needs the Teach objects in the
        // current scene.
        teach_anim.Play(anim_name);
        teach_text.text = teach_string;
    }

    //增加新的分数记录
    public static void AddNewRanking(int score)
    {
        // Ends as the slot the score settles in, or -1 if it beat nothing.
        int last_ID=-1;
        for (int i = 4; i >= 0; i--)//排序分数
        {
            // Insertion from the bottom: each pass moves the score up one slot while it is at
            // least the one above. With [50,40,30,20,10,0] and 35, the passes at 4, 3 and 2 move
            // it, 40 stops it, and the result is [50,40,35,30,20,10] with last_ID 2. Ties rank
            // above the older score, and a score of 0 never ranks.
            if (score >= score_ranking[i]&&score>0)
            {
                score_ranking[i + 1] = score_ranking[i];
                score_ranking[i] = score;
                last_ID = i;
            }
            else
            {
                break;
            }
        }

        //排序打破记录的游戏排行
        if (last_ID >= 0)
        {
            // Once more than six entries are held, the list is sorted and the largest index,
            // naming the lowest slot, is dropped.
            if (newRanking.Count>6)
            {
                newRanking.Sort();
                newRanking.RemoveAt(newRanking.Count-1);
            }
            // Scores at or below the new slot moved down one place, so their indices grow by one
            // to keep pointing at the same scores: [2] with a new score at 1 becomes [3, 1].
            for (int i = 0; i < newRanking.Count; i++)
            {
                if (newRanking[i]>=last_ID)
                {
                    newRanking[i] = newRanking[i] + 1;
                }
            }
            newRanking.Add(last_ID);
            string s = string.Empty;
            foreach (int i in newRanking)
            {
                s += i.ToString()+",   ";
            }
            print("new ranking >>>>> " + s);
        }

        //排序游戏模式最高记录
        int id = (int)gameMode;
        // The mode record updates whether or not the score made the ranking.
        if (score >= mode_recorde[id])
        {
            mode_recorde[id] = score;
        }


    }

    //增减玩家金币
    public static bool AddCoin(int AddNum)
    {
        // Negative amounts spend coins. A spend that would leave fewer than zero is refused
        // without change: with 80 coins, -100 shows the warning and returns false.
        if (coins + AddNum >= 0)
        {
            coins += AddNum;
            coinsText.text = coins.ToString();
            return true;
        }
        ShowWarning("金币不足", "金币不够啦，你可以通过玩游戏来获得金币哦");
        return false;
    }

    //玩家获得道具
    public static void GetItem(int itemID,int item_num=1)
    {
        // Outside scene 1 the call does nothing; the bubbles and camera are only wired there.
        if (Application.loadedLevel == 1)
        {
            // An ID of 0 or below is treated as coins, with item_num as the amount. Item 0 itself is
            // never tracked as an item.
            if(itemID>0)
            {
                // Repeat pickups add to the existing entry, so each ID appears once in getItemID.
                int id = getItemID.IndexOf(itemID);
                if (id >= 0)
                {
                    GetItemNumber[id]+=item_num;
                }
                else
                {
                    getItemID.Add(itemID);
                    GetItemNumber.Add(item_num);
                }
                // The held count is capped while the run total is not: with a limit of 99 and 98
                // held, picking 3 leaves 99 held and records 3 for the results.
                item_haveNum[itemID] = Mathf.Min(item_haveNum[itemID] + item_num, ShopMenu.item_limit[itemID]);
            }
            else
            {
                AddCoin(item_num);
            }
            // Looked up only for items: coin pickups (itemID below 0) have no name.
            if (itemID > 0 && ShopMenu.item_names[itemID]=="大转盘")
            {
                rotaryTimes += 1;
            }
            // The first bubble in the ring is filled and placed one unit above the player,
            // converted to screen space through c.
            getItems[0].FindChild("Icon").GetComponent<Image>().sprite = itemID>=0? ShopMenu.item_icons[itemID] : ShopMenu._coinsIcon;
            getItems[0].FindChild("Icon/Text").GetComponent<Text>().text = "x"+item_num.ToString();
            getItems[0].GetComponent<Animator>().Play("getItemBubble");
            getItems[0].position = c.WorldToScreenPoint(MoveCamera.player.position+Vector3.up);
            // Moving it to the back makes consecutive pickups use different bubbles, cycling
            // through all four.
            getItems.Add(getItems[0]);
            getItems.RemoveAt(0);
            print("you get item: " + itemID);
        }
    }

    //弹出警告框
    public static void ShowWarning(string title,string infor)
    {
        // Sets the flag CloseMenu checks first, so the next outside click closes this warning.
        warningMenu_isOpen = true;
        GameObject.Find("Canvas/WarningInfor/Son/Title").GetComponent<Text>().text = title;
        GameObject.Find("Canvas/WarningInfor/Son/Text").GetComponent<Text>().text = infor;
        GameObject.Find("Canvas/WarningInfor").GetComponent<Animator>().Play("OpenWarningMenu");
        // This overload has no items to list, so both need-item slots are hidden.
        GameObject.Find("Canvas/WarningInfor/Son/NeedItem001").SetActive(false);
        GameObject.Find("Canvas/WarningInfor/Son/NeedItem002").SetActive(false);
    }

    //弹出警告框（需要物品时）
    public static void ShowWarning(string title, string infor,int[] needItemID,int[] needAllItem_num)
    {
        warningMenu_isOpen = true;
        GameObject.Find("Canvas/WarningInfor/Son/Title").GetComponent<Text>().text = title;
        GameObject.Find("Canvas/WarningInfor/Son/Text").GetComponent<Text>().text = infor;
        GameObject.Find("Canvas/WarningInfor").GetComponent<Animator>().Play("OpenWarningMenu");
        // At most two needed items are shown, and needAllItem_num needs an entry for each shown
        // index. Each slot reads held/needed, for example ( 40/99 ).
        for (int i = 0; i < 2; i++)
        {
            var item_icon=GameObject.Find("Canvas/WarningInfor/Son/NeedItem00"+(i+1).ToString());
            item_icon.SetActive(i<needItemID.Length);
            if (i<needItemID.Length)
            {
                item_icon.GetComponent<Image>().sprite = ShopMenu.item_icons[needItemID[i]];
                item_icon.transform.FindChild("Text").GetComponent<Text>().text = "( "
                + item_haveNum[needItemID[i]].ToString() + "/" +needAllItem_num[i].ToString() + " )";
            }

        }
        
    }

    /// <summary>
    /// While the game tutorial is pending, mode choice is skipped and Normal mode starts directly.
    /// </summary>
    public void StartGame()                             //开始按钮按下
    {
        button_down.clip = button_downClip;
        button_down.Play();
        if(should_teach[0])
            ChooseMode(0);
        else
            OpenModeMenu();
    }

    //打开模式界面
    private void OpenModeMenu()
    {
        button_down.clip = button_downClip;
        button_down.Play();
        // The mode menu opens with OpenSonMenu, and CloseMenu closes it with CloseSonMenu.
        nowOpen_menu = GameObject.Find("Canvas/ChooseMode");
        nowOpen_menu.GetComponent<Animator>().Play("OpenSonMenu");
        panel.SetActive(true);

    }

    //模式界面选择模式界面
    public void ChooseMode(int modeID)
    {
        button_down.clip = button_downClip;
        button_down.Play();
        // modeID is the EGameMode value: 0 loads Normal, and any other value must already be
        // unlocked to load.
        EGameMode ID = (EGameMode)modeID;
        if (modeID>0)
        {
            if(unLockMode.IndexOf(ID)>=0)
            {
                gameMode = ID;
                SceneManager.LoadScene(1);
            }
            else
            {
                // The requirement tables are indexed by modeID - 1 because Normal has no entry.
                modNeedItem = ModeMenu.modNeedItemID[modeID-1];
                bool canUnLock = true;
                // Every required item must be held in the needed amount; a single shortfall blocks
                // the unlock.
                for (int i = 0; i < modNeedItem.Length; i++)
                {
                    if(item_haveNum[ModeMenu.modNeedItemID[modeID - 1][i]]< ModeMenu.modNeedNum[modeID - 1][i])
                    {
                        canUnLock = false;
                    }
                }
                if (canUnLock)
                {
                    unLockMode.Add(ID);
                    for (int i = 0; i < modNeedItem.Length; i++)
                    {
                        // Items are spent only after every check passes, then the result is saved
                        // and the mode cards are refreshed; the scene is not loaded, so the mode
                        // has to be chosen again to play.
                        item_haveNum[ModeMenu.modNeedItemID[modeID - 1][i]] -= ModeMenu.modNeedNum[modeID - 1][i];
                    }
                    SaveData();
                    ShopMenu.ShowBubble("新模式解锁成功！", null, -1);
                    ModeMenu.ResetModeMenu();
                }
                else
                {
                    ShowWarning("无法解锁", "缺少以下物品，无法解锁：",modNeedItem, ModeMenu.modNeedNum[modeID - 1]);
                }

            }
        }
        else
        {
            gameMode = EGameMode.Normal;
            SceneManager.LoadScene(1);
        }
    }

    /// <summary>
    /// Reloads the game scene; gameMode keeps its value, so the same mode restarts.
    /// </summary>
    public void Restart()                           //按下重新开始按钮
    {
        button_down.clip = button_downClip;
        button_down.Play();

        SceneManager.LoadScene(1);
    }

    public void Home()                              //按下返回主菜单按钮
    {
        button_down.clip = button_downClip;
        button_down.Play();
        // Loading scene 0 runs its Awake, which reloads the saved data.
        SceneManager.LoadScene(0);
    }

    public void PuaseGame()                          //按下游戏暂停按钮
    {
        button_down.clip = button_downClip;
        button_down.Play();
        if (now_state != EGameState.Over)
        {
            // If the game is already paused, last_state is kept, so a second pause press still
            // resumes into the state from before the first.
            last_state = now_state == EGameState.Pause ? last_state : now_state;
            now_state = EGameState.Pause;
            GameObject.Find("Canvas/PauseUI/Continue").SetActive(true);
        }
        // Also plays after game over, reopening the panel without touching state.
        puaseUI_anim.Play("PuaseInGame");
    }

    public void Continue()                          //按下继续游戏按钮
    {
        button_down.clip = button_downClip;
        button_down.Play();
        if (now_state != EGameState.Over)
        {
            now_state = last_state;
            puaseUI_anim.Play("ContinueInGame");
        }
    }

    public void OpenQuitMenu()                      //按下退出游戏按钮，打开退出游戏界面
    {
        button_down.clip = button_downClip;
        button_down.Play();
        panel.SetActive(true);
        quitMenu_isOpen = true;
        GameObject.Find("Canvas/SureQuit").GetComponent<Animator>().Play("OpenSonMenu");

    }

    public void CloseQuitMenu()                     //关闭退出游戏界面
    {
        button_down.clip = button_downClip;
        button_down.Play();
        quitMenu_isOpen = false;
        GameObject.Find("Canvas/SureQuit").GetComponent<Animator>().Play("CloseSonMenu");
        // The mask panel is hidden only when no other menu is open.
        if (nowOpen_menu == null)
            panel.SetActive(false);
    }

    public void QuiteGame()                         //退出游戏界面按下退出游戏按钮
    {
        button_down.clip = button_downClip;
        button_down.Play();
        // Saved before quitting, since progress is otherwise written only at game over or a mode unlock.
        SaveData();
        Application.Quit();
    }

    public void OpenRotary()                        //打开大转盘界面
    {
        button_down.clip = button_downClip;
        button_down.Play();
        nowOpen_menu = GameObject.Find("Canvas/RotaryMenu");
        nowOpen_menu.GetComponent<Animator>().Play("OpenSonMenu");
        nowOpen_menu.transform.rotation = Quaternion.Euler(Vector3.zero);
        Rotary.start_rotate = false;
        panel.SetActive(true);
    }

    public void OpenRanking()                       //打开排行榜界面
    {
        button_down.clip = button_downClip;
        button_down.Play();

        string rank_column = "Ranking";
        string score_column = "Score";
        // Lists only the five visible slots and skips empty (zero) ones. Scores in newRanking get
        // one rich-text colour and older scores another.
        for (int k = 0; k < 5; k++)              //显示玩家分数排行
        {
            if (score_ranking[k] > 0)
            {
                if (newRanking.IndexOf(k) >= 0)
                {
                    rank_column += string.Format("\n<color=#CD661D>{0}</color>", (k + 1).ToString());
                    score_column += string.Format("\n<color=#CD661D>{0}</color>", score_ranking[k].ToString());
                }
                else
                {
                    rank_column += string.Format("\n<color=#0000FF>{0}</color>", (k + 1).ToString());
                    score_column += string.Format("\n<color=#0000FF>{0}</color>", score_ranking[k].ToString());
                }
            }
        }
        raning_T.text = rank_column;
        score_T.text = score_column;
        ranking_menu.GetComponent<Animator>().Play("OpenMenu");

        nowOpen_menu = ranking_menu;
        panel.SetActive(true);

        // Clearing after display means new scores are highlighted only the first time the ranking
        // is opened, and the start-scene badge stops.
        while (newRanking.Count > 0)
        {
            newRanking.RemoveAt(0);
        }
        rank_anim.Play("Null");
    }

    public void OpenSetting()                       //打开音量设置界面
    {
        button_down.clip = button_downClip;
        button_down.Play();
        setting_menu.GetComponent<Animator>().Play("OpenMenu");

        nowOpen_menu = setting_menu;
        panel.SetActive(true);
    }

    public void OpenInforMenu()                     //打开基本信息界面
    {
        button_down.clip = button_downClip;
        button_down.Play();
        infor_menu.GetComponent<Animator>().Play("OpenMenu");

        nowOpen_menu = infor_menu;
        panel.SetActive(true);
    }

    public void OpenLevelMenu()                     //打开基本信息编辑或升级界面
    {
        button_down.clip = button_downClip;
        button_down.Play();
        levelUp_menu.GetComponent<Animator>().Play("OpenMenu");
        nowOpen_menu = levelUp_menu;
        panel.SetActive(true);
    }

    public void CloseMenu()                         //点击界面外面，关闭当前打开的界面
    {
        button_down.clip = button_downClip;
        button_down.Play();
        // An open warning closes on its own; otherwise the tracked menu closes. The quit menu is
        // closed in either case.
        if (warningMenu_isOpen)
        {
            warningMenu_isOpen = false;
            GameObject.Find("Canvas/WarningInfor").GetComponent<Animator>().Play("CloseSonMenu");
        }
        else if (nowOpen_menu != null)
        {
            if(nowOpen_menu.name=="ChooseMode")
            {
                nowOpen_menu.GetComponent<Animator>().Play("CloseSonMenu");
                nowOpen_menu = null;
                panel.SetActive(false);
            }
            else if(nowOpen_menu.name == "RotaryMenu"&&!Rotary.can_rotate)
            {
                nowOpen_menu.GetComponent<Animator>().Play("CloseSonMenu");
                nowOpen_menu = null;
                panel.SetActive(false);
            }
            else if (nowOpen_menu.name != "RotaryMenu")
            {
                // Main menus close with the CloseMenu animation, and sub-menus with CloseSonMenu.
                nowOpen_menu.GetComponent<Animator>().Play("CloseMenu");
                nowOpen_menu = null;
                panel.SetActive(false);
            }
        }
        if (quitMenu_isOpen)
        {
            CloseQuitMenu();
        }
    }

    public void OpenVideo()                         //切换视频开关状态
    {
        button_down.clip = button_downClip;
        button_down.Play();
        // The new value applies at once and is persisted only at the next SaveData.
        video_isOpen = !video_isOpen;
        button_down.mute= !video_isOpen;
        video.sprite = video_isOpen ? music_isUsed[0] : music_isUsed[1];
    }

    public void OpenSound()                         //切换音乐开关状态
    {
        button_down.clip = button_downClip;
        button_down.Play();
        // The new value applies at once and is persisted only at the next SaveData.
        sound_isOpen = !sound_isOpen;
        back_sound.mute = !sound_isOpen;
        sound.sprite = sound_isOpen ? music_isUsed[0] : music_isUsed[1];
    }

    //保存游戏存档
    public static void SaveData()
    {
        // Keys are the prefix plus 00 plus the index, so item 10 is stored as ItemHaveNumber0010.
        // Booleans are written with bool.ToString as True or False, the strings LoadData compares
        // against.
        PlayerPrefs.SetInt("Coins", coins);
        for (int i = 0; i < item_haveNum.Length; i++)
        {
            PlayerPrefs.SetInt("ItemHaveNumber00" + i.ToString(), item_haveNum[i]);
        }
        for (int i = 0; i < score_ranking.Length; i++)
        {
            PlayerPrefs.SetInt("Ranking00" + i.ToString(), score_ranking[i]);
        }
        // Only modes 1 to 3 have unlock keys.
        for (int i = 1; i < 4; i++)
        {
            if (unLockMode.IndexOf((EGameMode)i) >= 0)
                PlayerPrefs.SetString("ModeUnlock00" + i.ToString(), "True");
            else
                PlayerPrefs.SetString("ModeUnlock00" + i.ToString(), "False");
        }
        for (int i = 0; i < mode_recorde.Length; i++)
        {
            PlayerPrefs.SetInt("ModeRecord00" + i.ToString(), mode_recorde[i]);
        }
        for (int i = 0; i < Rotary.show_item.Length; i++)
        {
            PlayerPrefs.SetInt("RotaryInfor00" + i.ToString(), Rotary.show_item[i]);
        }
        PlayerPrefs.SetInt("RotaryTimes", rotaryTimes);
        PlayerPrefs.SetString("SaveDate", GameStartScence.todayDate);
        // DateTime.ToString uses the current culture; LoadData parses the text back with
        // Convert.ToDateTime.
        PlayerPrefs.SetString("DoubleCoinsEndTime", GameStartScence.double_endTime.ToString());
        PlayerPrefs.SetString("Teach000",should_teach[0].ToString());
        PlayerPrefs.SetString("Teach001", should_teach[1].ToString());
        PlayerPrefs.SetString("Sound",sound_isOpen.ToString());
        PlayerPrefs.SetString("Video", video_isOpen.ToString());
    }

    public void LoadData()                          //读取游戏存档
    {
        // Missing int keys read as 0, so a first run starts with no coins, items or scores.
        coins = PlayerPrefs.GetInt("Coins");
        for (int i = 0; i < item_haveNum.Length; i++)
        {
            item_haveNum[i] = PlayerPrefs.GetInt("ItemHaveNumber00" + i.ToString());
        }
        for (int i = 0; i < score_ranking.Length; i++)
        {
            score_ranking[i] = PlayerPrefs.GetInt("Ranking00" + i.ToString());
        }
        for (int i = 1; i < 4; i++)
        {
            string mode_is_unlock = PlayerPrefs.GetString("ModeUnlock00" + i.ToString());
            // Only the exact string True unlocks a mode; a missing key leaves it locked.
            if (mode_is_unlock == "True")
                unLockMode.Add((EGameMode)i);
        }
        for (int i = 0; i < mode_recorde.Length; i++)
        {
            mode_recorde[i] = PlayerPrefs.GetInt("ModeRecord00" + i.ToString());
        }
        for (int i = 0; i < Rotary.show_item.Length; i++)
        {
            Rotary.show_item[i] = PlayerPrefs.GetInt("RotaryInfor00" + i.ToString());
        }
        rotaryTimes = PlayerPrefs.GetInt("RotaryTimes");
        Rotary.rotary_Times.text = "X" + rotaryTimes.ToString();
        GameStartScence.todayDate = PlayerPrefs.GetString("SaveDate");
        string doubleEndDate = PlayerPrefs.GetString("DoubleCoinsEndTime");
        // An empty string means no end time was saved, and double_endTime keeps its current value.
        if (doubleEndDate != string.Empty)
        {
            GameStartScence.double_endTime = System.Convert.ToDateTime(doubleEndDate);
        }
        // A missing key reads as an empty string, which is not False, so tutorials, sound and
        // video default to on.
        should_teach[0] = !(PlayerPrefs.GetString("Teach000") == "False");
        should_teach[1] = !(PlayerPrefs.GetString("Teach001") == "False");
        sound_isOpen = !(PlayerPrefs.GetString("Sound") == "False");
        video_isOpen = !(PlayerPrefs.GetString("Video") == "False");
    }
}
