/*
 * Fills the mode selection cards using static name, sprite and unlock-requirement tables together
 * with GameSystem's unlocked modes, records and item counts. Start copies the inspector sprites
 * and this object's transform into static fields so the static ResetModeMenu can run, and
 * GameSystem.ChooseMode calls ResetModeMenu again after an unlock to refresh the cards.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeMenu : MonoBehaviour
{
    //每个游戏模式信息
    public static string[] mode_name = new string[5] { "普通模式", "虫虫乐园", "冰天雪地", "黑夜来袭", "板块漂移" };                       //游戏模式名称
    public static Sprite[] _mode_sprite;                                                        //游戏模式图片
    public Sprite[] mode_sprite = new Sprite[5];                                                //公开模式图片数组
    /// <summary>
    /// Row k - 1 lists the two item IDs that unlock mode k, and modNeedNum holds the matching
    /// amounts: mode 1 needs 99 of item 1 and 99 of item 2.
    /// </summary>
    public static int[][] modNeedItemID = new int[3][] { new int[] { 1, 2 }, new int[] { 3, 4 }, new int[] { 5, 6 } };  //解锁每个新模式需要的物品ID
    public static int[][] modNeedNum = new int[3][] { new int[] { 99, 99 }, new int[] { 99, 99 }, new int[] { 99, 99 } };//解锁游戏模式需要的物品数量


    private static Transform[] all_mode;                                                        //所有模式对象
    private static Transform modeMenu;                                                          //模式菜单对象

    void Start()
    {
        _mode_sprite = mode_sprite;
        modeMenu = transform;
        ResetModeMenu();

    }

    public static void ResetModeMenu()
    {
        // Every child but one is taken as a card named Mode0 (i) and looked up by index; the array
        // is rebuilt on each call.
        all_mode = new Transform[modeMenu.childCount - 1];
        for (int i = 0; i < all_mode.Length; i++)
        {
            all_mode[i] = modeMenu.FindChild(string.Format("Mode0 ({0})", i));
        }
        // Mode 0 has no lock and shows its record even when it is zero.
        all_mode[0].FindChild("Record").GetComponent<Text>().text = "记录：" + GameSystem.mode_recorde[0];
        all_mode[0].FindChild("Lock").gameObject.SetActive(false);
        for (int i = 1; i < all_mode.Length; i++)
        {
            // Card i counts as unlocked when EGameMode i is in unLockMode. Locked cards show the
            // two required items with held/needed counts, for example (40/99).
            bool t = (GameSystem.unLockMode.IndexOf((EGameMode)i) >= 0);
            all_mode[i].FindChild("Record").GetComponent<Text>().text = t ?
                (GameSystem.mode_recorde[i] == 0 ? "无记录" : "记录：" + GameSystem.mode_recorde[i]) : "未解锁";
            all_mode[i].FindChild("Text").GetComponent<Text>().text = mode_name[i];
            all_mode[i].GetComponent<Image>().sprite = _mode_sprite[i];
            all_mode[i].FindChild("Lock").gameObject.SetActive(!t);
            all_mode[i].FindChild("Lock/Item1").GetComponent<Image>().sprite = ShopMenu.item_icons[modNeedItemID[i - 1][0]];
            all_mode[i].FindChild("Lock/Item2").GetComponent<Image>().sprite = ShopMenu.item_icons[modNeedItemID[i - 1][1]];
            all_mode[i].FindChild("Lock/Item1/Text").GetComponent<Text>().text = string.Format("({0}/{1})",
                GameSystem.item_haveNum[modNeedItemID[i - 1][0]], modNeedNum[i - 1][0]);
            all_mode[i].FindChild("Lock/Item2/Text").GetComponent<Text>().text = string.Format("({0}/{1})",
                GameSystem.item_haveNum[modNeedItemID[i - 1][1]], modNeedNum[i - 1][1]);
        }

    }
}
