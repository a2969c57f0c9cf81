/*
 * Builds and recycles the climbing level from object pools. usePlat and useFood hold idle objects
 * parked far below, showPlat and showFood hold the ones in play, and objects only move between
 * these lists. Start fills the pools with 60 platforms, 40 food items and 6 bees, picks the weight
 * table for the game mode, and lays out layers 1 to 14 through ReSetParam. During play, Update
 * builds layers above as Player.MaxLayer grows, returns layers that fall out of range, recycles
 * food left far below, and pulls food toward the player under the magnet buff. The rest is static
 * so Food and Bee call it directly, which needs Start to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CreateLayer : MonoBehaviour
{
    /// <summary>
    /// Platforms on a layer below Player.MaxLayer minus this value are recycled.
    /// </summary>
    public static int allowShowLayer = 4;//当前最多创建的攀台数
    /// <summary>
    /// minLayer is the lowest layer kept; maxLayer is the highest layer built so far, set by
    /// CreatePlatform.
    /// </summary>
    static int minLayer, maxLayer=0;//最小攀台层数

    public static List<Platform> usePlat = new List<Platform>();//等待启用的攀台列表
    public static List<Platform> showPlat = new List<Platform>();//已启用的攀台列表
    public static List<Food> useFood = new List<Food>();//等待启用的食品列表
    public static List<Food> showFood = new List<Food>();//已启用的食品列表
    public GameObject plat, food, beeObj;

    /// <summary>
    /// Weight table chosen in Start from the game mode and read by RandomID.
    /// </summary>
    static int[][] nowPlatPower;
    public static Transform cane,record;
    /// <summary>
    /// Y offsets, by column 0 to 4, of the gold pieces placed with each cane.
    /// </summary>
    public static float[] cane_foodsPos = { -3.4f, -3.54f, -3.56f, -3.54f, -3.4f };
    int cane_lv;
    public static Text record_text;

    public float food_moveSpeed;
    /// <summary>
    /// Layer of the last buff food; RandomFood's chance of a buff grows with the distance from it.
    /// </summary>
    static int last_buffLayer=0;

    /// <summary>
    /// Fixed swarm of six; CreateBee uses the first num entries, so num must not exceed six.
    /// </summary>
    public static Bee[] bees = new Bee[6];
    public AudioClip[] barriers_clip;
    /// <summary>
    /// Static copy of the inspector clips, filled in Start so Bee can reach them.
    /// </summary>
    public static AudioClip[] _barriers_clip = new AudioClip[6];

    void Start()
    {
        switch (GameSystem.gameMode)
        {
            case EGameMode.Normal:
                nowPlatPower = GameParam.normal_platPower;
                break;
            case EGameMode.Worn:
                nowPlatPower = GameParam.worm_platPower;
                break;
            case EGameMode.Ice:
                nowPlatPower = GameParam.ice_platPower;
                break;
            case EGameMode.Dark:
                nowPlatPower = GameParam.dark_platPower;
                break;
            default:
                nowPlatPower = GameParam.normal_platPower;
                break;
        }

        // Static lists keep their contents across scene loads, so entries from an earlier scene
        // are dropped before the pools are refilled.
        while (showPlat.Count > 0)
        {
            showPlat.RemoveAt(0);
        }
        while (usePlat.Count > 0)
        {
            usePlat.RemoveAt(0);
        }

        while (showFood.Count > 0)
        {
            showFood.RemoveAt(0);
        }
        while (useFood.Count > 0)
        {
            useFood.RemoveAt(0);
        }

        //创建60块平台
        for (int i = 0; i < 60; i++)
        {
            GameObject aObj = Instantiate(plat);
            usePlat.Add(aObj.GetComponent<Platform>());
            // Every new platform starts parked at (-10, -10) in the idle pool.
            usePlat[i].SetPos(new Vector3(-10, -10, 0));
        }

        //创建40块食品
        for (int i = 0; i < 40; i++)
        {
            GameObject aObj = Instantiate(food);
            useFood.Add(aObj.GetComponent<Food>());
            // Layer -10 in column 0 puts the idle food at (-2, -15.8).
            useFood[i].ResetFood(EFood.Egg, -10, 0);
        }

        //创建蜂群
        for (int i = 0; i < bees.Length; i++)
        {
            bees[i] = Instantiate(beeObj).GetComponent<Bee>();
            // -10 times Vector3.left is (10, 0, 0).
            bees[i].my_transform.position = -10 * Vector3.left;
            bees[i].barrier_isOK = false;
        }

        cane = GameObject.Find("Cane").transform;
        record = GameObject.Find("Record").transform;
        record_text = GameObject.Find("Record/record/Text").GetComponent<Text>();
        ShowRecord(GameSystem.score_ranking[0]);
        cane_lv = 1;
        // Level 1 places the first cane and its row of gold.
        ShowCane(cane_lv);
        ReSetParam();
        for (int i = 0; i < barriers_clip.Length; i++)
        {
            _barriers_clip[i] = barriers_clip[i];
        }
    }

    //重置参数，用于初始化开始以及游戏重新开始
    public static void ReSetParam()
    {
        // Returns every active platform to the pool and rebuilds layers 1 to 14, so maxLayer ends
        // at 14; the food lists are left untouched.
        minLayer = 0;
        maxLayer = 0;
        last_buffLayer = 0;
        while (showPlat.Count > 0)
        {
            showPlat[0].SetPos(new Vector3(-10, -10, 0));
            usePlat.Add(showPlat[0]);
            showPlat.RemoveAt(0);
        }
        for (int i = 1; i < 15; i++)
        {
            CreatePlatform(i);
        }
        print("All plat num is" + (showPlat.Count + usePlat.Count));
    }

    void Update()
    {
        //游戏开始中间方可创建和删除攀台
        if (GameSystem.now_state == EGameState.Play)
        {
            //创建攀台
            if (Player.MaxLayer - minLayer > allowShowLayer)
            {
                for (int i = 0; i < Player.MaxLayer - allowShowLayer - minLayer; i++)
                {
                    CreatePlatform(maxLayer + 1);
                }
                minLayer = Player.MaxLayer - allowShowLayer;
                //删除下面的攀台
                for (int i = 0; i < showPlat.Count; i++)
                {
                    if (showPlat[0].myLayer < minLayer)
                    {
                        showPlat[0].SetPos(new Vector3(-10, -10, 0));
                        usePlat.Add(showPlat[0]);
                        showPlat.RemoveAt(0);
                    }
                    else
                    {
                        break;
                    }
                }
            }

            //高度到拐杖出现
            if (MoveCamera.player.position.y - cane.position.y > 50)
            {
                ShowCane(++cane_lv);
            }

            //清除下落的食品
            for (int i = 0; i < showFood.Count; i++)
            {
                // DestroyFood removes the item at i and the next item slides into its place, so
                // the while checks the same index again.
                while (i < showFood.Count && MoveCamera.player.position.y - showFood[i].transform.position.y > 15)
                {
                    DestroyFood(showFood[i]);
                }
            }
            //食品磁铁效果
            for (int i = 0; i < showFood.Count; i++)
            {
                // While buff_time[0] runs, food within 1.8 units of the player's height is
                // flagged. The flag stays until DestroyFood clears it, so flagged food keeps
                // moving toward the player after the buff ends.
                if (Player.buff_time[0] > 0)
                {
                    if (Mathf.Abs(MoveCamera.player.position.y - showFood[i].transform.position.y) < 1.8f)
                    {
                        showFood[i].isAbsorbed = true;
                    }
                }
                if (showFood[i].isAbsorbed)
                {
                    showFood[i].transform.position += food_moveSpeed * Time.deltaTime * (MoveCamera.player.position - showFood[i].transform.position).normalized;
                }
            }
        }
    }

    //创建攀台
    public static void CreatePlatform(int layer)
    {
        maxLayer = layer;
        // A layer gets 1, 2 or 3 platforms. Below layer 450 the odds are 30%, 60% and 10%; from
        // 450 on they are 60%, 35% and 5%.
        int platNum = Random.Range(0, 100);
        if (layer < 450)
        {
            platNum = platNum < 30 ? 1 : platNum < 90 ? 2 : 3;
        }
        else
        {
            platNum = platNum < 60 ? 1 : platNum < 95 ? 2 : 3;
        }
        // Columns are drawn without replacement from 0 to 4, so platforms in one layer never share
        // a column.
        List<int> posList = new List<int>();
        for (int i = 0; i < 5; i++)
        {
            posList.Add(i);
        }
        int[] postions = new int[platNum];
        for (int i = 0; i < platNum; i++)
        {
            postions[i] = posList[Random.Range(0,posList.Count)];
            posList.Remove(postions[i]);
        }

        int id = 0;
        for (int i = 0; i < platNum; i++)
        {
            // An empty pool skips the platform, so a layer can end up with fewer than platNum.
            if (usePlat.Count > 0)
            {
                //随机攀台种类
                //返回的值0到6,将顺序号后面的值赋给前面
                id = RandomID(layer, platNum==1);
                usePlat[0].SetPlat(layer, postions[i], (EBarriers)id);
                showPlat.Add(usePlat[0]);
                usePlat.RemoveAt(0);
            }
            // Food is only tried on type ids 0 and 1.
            if (id < 2)
            {
                CreatFood(layer, postions[i]);
            }
        }
    }

    //随机一个攀台种类
    static int RandomID(int layer,bool onlyOne)
    {
        // Example in normal mode at layer 12: row 0's limit of 5 is below 12 and row 1's limit of
        // 15 is not, so row 1 {15, 70, 30, 0...} is used. The weights sum to 100; a rand of 85
        // passes 70 and leaves 15, which is below 30, so result 2 becomes id 1.
        int row = 0;
        // Entry 0 of each row holds its upper layer limit. This picks the first row whose limit is
        // at least the layer, and otherwise the last row.
        while (layer > nowPlatPower[row][0] && row < nowPlatPower.Length - 1)
        {
            row++;
        }
        // Sums at most seven weights, entries 1 to 7; shorter rows stop at their length, and any
        // entry past 7 is ignored.
        int maxPower = 0;
        for (int i = 1; i <= 7 && i < nowPlatPower[row].Length; i++)
        {
            maxPower += nowPlatPower[row][i];
        }
        int rand = Random.Range(0, maxPower);
        int result=1;
        // This is a weighted pick: a rand below a weight stays in that bucket. The result is then
        // shifted to start at 0.
        while (rand >= nowPlatPower[row][result])
        {
            rand -= nowPlatPower[row][result];
            result++;
        }
        result--;
        // Id 2 is only kept for a lone platform; in a layer with two or three platforms it becomes
        // 0.
        if (!onlyOne && result == 2)
        {
            result = 0;
        }
        return result;
    }

    //食品出现几率
    public static void CreatFood(int layer,int posX)
    {
        // A negative type means no food; an empty pool also skips it.
        int foodType = RandomFood(layer);
        if (foodType >= 0 && useFood.Count > 0)
        {
            useFood[0].ResetFood(foodType, layer,posX);
            showFood.Add(useFood[0]);
            useFood.RemoveAt(0);
        }
    }
    //半空中出现食品
    public static void CreatFood(EFood f,Vector3 pos)
    {
        // Places food at an exact world position instead of on a layer.
        int foodType = (int)f;
        if (foodType >= 0 && useFood.Count > 0)
        {
            useFood[0].ResetFood(f, pos);
            showFood.Add(useFood[0]);
            useFood.RemoveAt(0);
        }
    }

    public static void ShowRecord(int max_record)
    {
        if (max_record > 0)
        {
            // A score of 100 puts the marker at y 116.1; a score of 0 or less parks it at y -10.
            record.position = (1.2f * max_record - 3.9f) * Vector3.up;
            record_text.text = "最高记录：" + max_record;
        }
        else
        {
            record.position = -10 * Vector3.up;
        }
    }

    public static void ShowCane(int level)
    {
        // Level L lands at 120L - 3.9, the same height ShowRecord gives a score of 100L.
        cane.position = (120 * level - 3.9f) * Vector3.up;
        int a_colum = 0;
        for (int i = 0; i < 5; i++)
        {
            // Columns further from the centre and higher levels get higher gold kinds. At level 1
            // the middle three are Gold00 and the outer two Gold01; from level 6 on all five are
            // Gold02.
            a_colum = Mathf.Abs(i - 2) + level;
            if (a_colum <= 2)
            {
                // x runs from -2 to 2, and y sits 0.34 to 0.5 above the cane.
                CreatFood(EFood.Gold00, new Vector3(i-2, 120 * level + cane_foodsPos[i],0));
            }
            else if (a_colum <= 5)
            {
                CreatFood(EFood.Gold01, new Vector3(i - 2, 120 * level + cane_foodsPos[i], 0));
            }
            else
            {
                CreatFood(EFood.Gold02, new Vector3(i - 2, 120 * level + cane_foodsPos[i], 0));
            }
        }
    }

    //销毁食品，从运用到未用
    public static void DestroyFood(Food target)
    {
        // The magnet flag is cleared first so a reused item does not start drifting toward the
        // player.
        target.isAbsorbed = false;
        showFood.Remove(target);
        useFood.Add(target);
        target.ResetFood(EFood.Egg, -10, 0);
    }

    //食品随机
    static int RandomFood(int layer)
    {
        // Rolls 0 to 99. Below 40 gives a food from meetPower; 40 to 59 gives item 11, on layers
        // 200 to 400 only; 60 and up may give a buff.
        int food_rand = Random.Range(0, 100);
        int[] foods = null;
        if (food_rand <40)
        {
            // The row is layer / 50 while that fits in the table, so layer 120 uses row 2; past
            // the table a random row from 6 to the last is used.
            int index = (layer /50 >= GameParam.meetPower.Length) ? Random.Range(6, GameParam.meetPower.Length) : layer / 50;
            foods = GameParam.meetPower[index];
            int rand = Random.Range(0, foods.Length);
            return foods[rand];
        }
        //基础物品
        if (food_rand < 60)
        {
            if (layer >= 200 && layer<=400)
            {
                return 11;
            }
            return -1;
        }
        //buff
        if (food_rand - 40 < layer-last_buffLayer)
        {
            last_buffLayer = layer;
            if (layer <= 200 || layer >= 500)
            {
                // Random.Range with ints excludes the upper bound: this gives 21 or 22, and the
                // line below gives 21 to 23 for layers 201 to 499.
                return Random.Range(21, 23);
            }
            return Random.Range(21, 24);
        }
        return -1;
    }

    public static void CreateBee(Vector3 pos, int num)
    {
        if (num > 0)
        {
            // Spaces num bees evenly on a circle of radius 1.2; with num 4 they sit at 0, 90, 180
            // and 270 degrees.
            float rad = (Mathf.PI*2) / num;
            for (int i = 0; i < num; i++)
            {
                bees[i].barrier_isOK = false;
                bees[i].start_pos = pos;
                bees[i].ready_pos = pos + new Vector3(Mathf.Cos(i * rad), Mathf.Sin(i * rad), 0) * 1.2f;
                // Rolls of 81 to 99 make a fast bee, 19 in 100.
                bees[i].GoToAttack(Random.Range(0, 100) > 80);
            }
        }
    }
}
