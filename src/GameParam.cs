/*
 * Copies the inspector sprite arrays into static fields in Awake so Food and other scripts can
 * reach them, and holds the static tables used to build levels. Each platPower row starts with its
 * top layer, followed by weights from which CreateLayer.RandomID draws a type id. Normal, worm and
 * ice rows carry seven weights and dark rows carry five. For example, the first normal row covers
 * layers up to 5 and gives id 0 at 85% and id 1 at 15%. The last row of each table, with the limit
 * 999999, serves every higher layer.
 */
using UnityEngine;

public class GameParam : MonoBehaviour {
    public Sprite[] foodSprites, buffSprites, itemSprites,platformNormal_s,plat_s;
    /// <summary>
    /// Static mirrors filled in Awake from the inspector fields above.
    /// </summary>
    public static Sprite[] _foodSprites, _buffSprites, _itemSprites, _platformNormal_s, _plat_s,_barrer_s;
	// Use this for initialization
	void Awake () 
    {
		_foodSprites =foodSprites;
        _buffSprites = buffSprites;
        _itemSprites = itemSprites;
        _platformNormal_s = platformNormal_s;
        _plat_s = plat_s;
	}
	// Update is called once per frame
	void Update () 
    {
        
	}


    //普通模式
    public static int[][] normal_platPower = new int[][]{
        new int[]{5	,85	,15	,0	,0	,0	,0	,0},
        new int[]{15	,70	,30	,0	,0	,0	,0	,0},
        new int[]{32	,80	,20	,0	,0	,0	,0	,0},
        new int[]{40	,70	,20	,0	,0	,0	,10	,0},
        new int[]{55	,60	,20	,10	,0	,0	,10	,0},
        new int[]{80	,50	,15	,10	,10	,0	,10	,5},
        new int[]{110	,40	,18	,5	,15	,8	,15	,8},
        new int[]{140	,50	,10	,5	,10	,5	,10	,5},
        new int[]{180	,60	,10	,14	,12	,6	,10	,5},
        new int[]{240	,70	,12	,15	,10	,5	,5	,0},
        new int[]{300	,65	,15	,12	,5	,0	,5	,0},
        new int[]{400	,70	,15	,15	,3	,0	,3	,0},
        new int[]{600	,70	,10	,20	,0	,0	,0	,0},
        new int[]{800	,75	,8	,17	,0	,0	,0	,0},
        new int[]{1000	,65	,13	,22	,0	,0	,0	,0},
        new int[]{999999	,60	,11	,11	,8	,0	,10	,0}};


    //虫
    public static int[][] worm_platPower = new int[][]{
        new int[]{10	,50	,15	,10	,10	,5	,10	,0},
        new int[]{40	,40	,18	,5	,15	,8	,15	,8},
        new int[]{80	,50	,10	,5	,10	,5	,10	,5},
        new int[]{140	,60	,10	,14	,12	,6	,10	,5},
        new int[]{200	,50	,15	,10	,10	,0	,10	,5},
        new int[]{280	,40	,18	,5	,15	,8	,15	,8},
        new int[]{320	,50	,10	,5	,10	,5	,10	,5},
        new int[]{400	,60	,10	,14	,12	,6	,10	,5},
        new int[]{480	,50	,15	,10	,10	,0	,10	,5},
        new int[]{560	,40	,18	,5	,15	,8	,15	,8},
        new int[]{640	,50	,10	,5	,10	,5	,10	,5},
        new int[]{810	,60	,10	,14	,12	,6	,10	,5},
        new int[]{999999	,60	,11	,11	,8	,10	,8	,10}};

    //冰
    public static int[][] ice_platPower = new int[][]{
        new int[]{5	,85	,15	,0	,0	,0	,0	,0},
        new int[]{15	,70	,30	,0	,0	,0	,0	,0},
        new int[]{32	,70	,20	,0	,0	,0	,10	,0},
        new int[]{40	,60	,20	,10	,0	,0	,10	,0},
        new int[]{55	,50	,15	,10	,10	,0	,10	,5},
        new int[]{80	,60	,10	,14	,12	,6	,10	,5},
        new int[]{110	,50	,10	,5	,10	,5	,10	,5},
        new int[]{140	,60	,20	,10	,0	,0	,10	,0},
        new int[]{180	,75	,8	,7	,6	,4	,8	,5,8},
        new int[]{240	,65	,13	,12	,7	,3	,8	,4},
        new int[]{300	,60	,10	,14	,12	,6	,10	,5},
        new int[]{400	,65	,13	,12	,7	,3	,8	,4},
        new int[]{600	,50	,10	,5	,10	,5	,10	,5},
        new int[]{800	,40	,18	,5	,15	,8	,15	,8},
        new int[]{1000	,50	,15	,10	,10	,0	,10	,5},
        new int[]{999999	,50	,15	,10	,10	,0	,10	,5}};

    //黑暗
    public static int[][] dark_platPower = new int[][]{
        new int[]{5	,90	,10	,0	,0	,0},
        new int[]{15	,80	,20	,0	,0	,0},
        new int[]{32	,95	,5	,0	,0	,0},
        new int[]{40	,75	,25	,0	,0	,0},
        new int[]{55	,78	,11	,11	,0	,0},
        new int[]{80	,85	,7	,8	,0	,0},
        new int[]{110	,70	,10	,10	,10	,0},
        new int[]{140	,70	,5	,5	,15	,5},
        new int[]{180	,80	,5	,5	,5	,5},
        new int[]{240	,65	,13	,12	,3	,7},
        new int[]{300	,75	,8	,7	,6	,4},
        new int[]{400	,55	,12	,12	,9	,12},
        new int[]{600	,68	,10	,10	,6	,6},
        new int[]{800	,50	,15	,13	,15	,7},
        new int[]{1000	,65	,13	,12	,2	,8},
        new int[]{999999	,60	,11	,11	,8	,10}};

    /// <summary>
    /// Food types for layers 0 to 499 in bands of 50, one row per band. RandomFood picks an entry
    /// uniformly, so repeated values add weight: row 3 (layers 150 to 199) gives type 2 two times
    /// in five. Beyond layer 499 a random row among the last four is used.
    /// </summary>
    public static int[][] meetPower = new int[][]{
        new int[]{0,1,1,2},
        new int[]{0,1,2,2},
        new int[]{1,2,2,3},
        new int[]{2,2,3,3,4},
        new int[]{2,3,3,4},
        new int[]{2,3,3,3,4,5},
        new int[]{2,2,3,3,3,4,4,5},
        new int[]{2,3,3,3,4,4,4,5},
        new int[]{2,2,3,3,4,4,4,5},
        new int[]{2,3,3,4,4,4,5}};

    public static string[] promptInfor = new string[] 
    { "每达到100层，就会有特别的奖励哦",
        "小心胡峰和黑蜘蛛，他们咬起来非常疼",
        "不要长时间站在冰面上，否则会变成冰块",
        "找个合适的时机，踩掉那些可恶的虫子",
        "吃得越饱，跳得越高",
        "如果你觉得金币积累的有点慢，试试双倍金币吧",
        "蜂巢里的蜂蜜会让你很饱，不过小心里面飞出的蜜蜂"};
}
