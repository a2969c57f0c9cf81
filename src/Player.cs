/*
 * Controls the player in a vertical jumping game. Dragging down and releasing launches a jump
 * whose strength grows with hold time. A hunger value drains over time and sets both jump strength
 * and sprite, and standing on ice gradually freezes the player. Update runs the start delay, the
 * shared clock, input, freezing and the fall-out check. FixedUpdate drains hunger, runs the
 * current movement delegate, counts down buffs and refreshes the body. OnCollisionEnter2D and
 * OnPlat detect landings, parent the player to the platform and raise MaxLayer. Much of the state
 * is static so other scripts can read it, and ReSetParam depends on references that Start caches.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Current launch speed, built up while the button is held. maxJumpPower caps it, and
    /// FixedUpdate sets that cap from hunger.
    /// </summary>
    public static float jumpPower = 0;                      // 点中间到外部的距离
    public static float maxJumpPower = 0.5f;
    public static float hungryNum;                          // 饥饿量
    public static float saveJumpTime = 0;                   // 蓄力的时间

    public static float maxHungryNum;

    public static int MaxLayer = 0;                         // 达到的最大层

    public static Player player;
    public static GameObject my;
    public static Collider2D myColl;
    public static Camera mainCamera;
    private static RectTransform hungryBar;                 // 饥饿条
    private static RectTransform jumpBar;
    private static Text score;

    public static bool isFly = false;
    public static bool isDead = false;

    public static LineRenderer line;
    private Vector3 mousePos;
    private Vector3 startPoitPos;                           // 鼠标点击时的起始位置
    /// <summary>
    /// Displacement per physics step. NormalMove adds it to the position and applies gravity to the
    /// y part.
    /// </summary>
    public static float movePos_x;                           // 移动的横向偏移量
    public static float movePos_y;                           // 移动的纵向偏移量

    private Vector3 pos;
    private Vector3 old_pos;
    private Vector2 forward;

    public float per_v;
    
    private EFood nowFoodType;

    private static float hungryDown;                        // 饥饿下降的比例 每秒
    /// <summary>
    /// Hunger gained per food kind, indexed by the EFood value in AddFood's default case.
    /// </summary>
    private static float[] eatParam = new float[] { 5, 10, 15, 20, 30 };             // 替换的参数

    /// <summary>
    /// Seconds left during which hunger does not drain. After a reset it is -1, meaning none.
    /// </summary>
    private static float fullTime = 0;

    private static float gravity_value = 1.2f;              // 重力系数

    /// <summary>
    /// Trajectory preview dots. Unused ones are parked at poit_defualtPos.
    /// </summary>
    public static Transform[] all_poits = new Transform[15];
    /// <summary>
    /// Remaining seconds of the magnet, shield and hat effects, in that order, matching buff_tran.
    /// </summary>
    public static float[] buff_time = new float[3];
    public static Transform[] buff_tran = new Transform[3];
    public static Image[] hungryTarget = new Image[3];
    /// <summary>
    /// Hunger thresholds that switch the player's state and light the markers on the hunger bar.
    /// </summary>
    public static float[] hungry_statNum = new float[] { 30, 65, 95 };
    public DrawPoint draw_line;
    /// <summary>
    /// now_move runs while flying or dead. next_move is what the next jump will use, and each
    /// launch resets it to NormalMove.
    /// </summary>
    public InVoidOutVoid now_move;
    public InVoidOutVoid next_move;
    Vector3 poit_defualtPos = new Vector3(-20, -10, 0);

    private bool isOnIce;
    private bool isIced ;
    /// <summary>
    /// Freeze level, from 0 to 5. iceTime and thawTime build toward the next step up or down.
    /// </summary>
    private int iceNum;
    private float iceTime;
    private float thawTime;

    /// <summary>
    /// Play time folded into a 12 s cycle. Platform reads it to pose every moving obstacle.
    /// </summary>
    public static float game_loopTime;
    public static float game_realTime;
	
    public static AudioSource player_audio;
    public AudioClip jump, eat, hungry, ice, ice_break;

    /// <summary>
    /// size_x holds the facing (±1) and size_y the vertical squash. Both are applied to the body on
    /// each physics step.
    /// </summary>
    private static float size_x, size_y, defualtSize;

    // 图片对象
    private Transform player_body;
    public static SpriteRenderer my_image;
    [HideInInspector]
    public Sprite[] player_sprites;

    void Start()
    {
        mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        player = GetComponent<Player>();
        myColl = GetComponent<Collider2D>();
        myColl.isTrigger = false;
        my = gameObject;
        // Both references must be found before ReSetParam below, which writes to them.
        hungryBar = GameObject.Find("Canvas/GameUI/HungryBar/Bar").GetComponent<RectTransform>();
        score = GameObject.Find("Canvas/GameUI/Score").GetComponent<Text>();

        #region 活动方式初始化

        draw_line = NormalDrawLine;
        now_move = NormalMove;
        next_move = NormalMove;

        #endregion

        #region buff初始化

        // 得到特效对象
        buff_tran[0] = transform.FindChild("Magnet");
        buff_tran[1] = transform.FindChild("Shell");
        buff_tran[2] = transform.FindChild("Hat");

        // 将特效关闭
        for (int i = 0; i < buff_time.Length; i++)
        {
            buff_time[i] = 0;
            buff_tran[i].gameObject.SetActive(false);
        }

        #endregion
        
        Transform poit = GameObject.Find("allPoits").transform;
        int num = 0;
        // Fills the slots in child order. The array has 15 slots, so the parent must have no more
        // than 15 children.
        foreach (Transform child in poit)
        {
            all_poits[num] = child;
            all_poits[num].localPosition = poit_defualtPos;
            num++;
        }
        
        size_x = 1; size_y = 1;

        player_body = transform.FindChild("PlayerBody");
        player_body.localScale = new Vector3(size_x, size_y, 1);

        ReSetParam();

        #region 声音初始化
        
        player_audio = GetComponent<AudioSource>();
        player_audio.mute = !GameSystem.video_isOpen;

        #endregion
        
        my_image = transform.FindChild("PlayerBody").GetComponent<SpriteRenderer>();
        my_image.sprite = player_sprites[1];
    }

    /// <summary>
    /// 初始化玩家参数
    /// </summary>
    public static void ReSetParam()
    {
        saveJumpTime = 0;               // 蓄力的时间
        jumpPower = 0;                  // 点中间到外部的距离
        MaxLayer = 0;                   // 记分
        fullTime = -1;

        // Each unit of item 0 adds 10 to the maximum. With 2 units the maximum is 60, and the
        // start value is min(60, 60) = 60.
        maxHungryNum = 40 + GameSystem.item_haveNum[0] * 10;
        hungryNum = Mathf.Min(60, maxHungryNum);  // 初始化饥饿度

        hungryDown = 2f;                // 饥饿下降比例

        // The bar uses 10 pixels per hunger point, so a maximum of 60 draws a 600 pixel frame.
        GameObject.Find("Canvas/GameUI/HungryBar").GetComponent<RectTransform>().sizeDelta = new Vector2(maxHungryNum * 10, 64);
        hungryBar.sizeDelta = new Vector2(hungryNum * 10, 64);

        for (int i = 0; i < hungryTarget.Length; i++)
        {
            hungryTarget[i] = GameObject.Find(string.Format("Canvas/GameUI/HungryBar/Image ({0})", i)).GetComponent<Image>();
            // A marker shows only if the maximum exceeds its threshold. A maximum of 70 lights the
            // 30 and 65 markers but not the 95 marker.
            hungryTarget[i].color = maxHungryNum > hungry_statNum[i] ? Color.yellow : Color.clear;
        }

        isFly = false;                  // 还没有开始移动
        isDead = false;                 // 还没有死亡
        movePos_x = 0;                   // 偏移移动量
        movePos_y = 0;                  // 偏移移动量
        my.transform.position = new Vector3(0, -4.04f, 0);// 复原位置
        score.text = "0";               // 记分器清零

        game_loopTime = 0;              // 管理特效和小鸟平台的移动
        game_realTime = 0;              // 管理游戏时间
    }

    private void Update()
    {
        if (GameSystem.now_state == EGameState.Start)
        {
            game_realTime += Time.deltaTime;

            // The Start state lasts 2.3 s. The clock is then zeroed so that Play timing begins at
            // 0.
            if (game_realTime > 2.3f)
            {
                game_realTime = 0;
                GameSystem.now_state = EGameState.Play;

                // 提示

                if (GameSystem.should_teach[0])
                    GameSystem.ShowTeach("Teach001", "下拉控制角色方向");
            }
        }

        if (GameSystem.now_state == EGameState.Play)
        {
            // 顶部UI
            game_realTime += Time.deltaTime;
            game_loopTime = game_realTime;

            // Wraps the shared clock at 12 s, which is a common multiple of all platform loop
            // times (4, 3, 2.4), so obstacles do not skip.
            while (game_loopTime > 12)
            {
                game_loopTime -= 12;
            }

            // 鼠标移动
            if (Input.GetMouseButtonDown(0))
            {
                startPoitPos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
            }

            if (Input.GetMouseButton(0) && !isFly && !isDead)
            {
                mousePos = mainCamera.ScreenToWorldPoint(Input.mousePosition);

                #region 长按屏幕的效果
                saveJumpTime += Time.deltaTime;
                // The fraction 3 × hold time reaches 1 after a third of a second, so power is full
                // from then on.
                jumpPower = Mathf.Lerp(0, maxJumpPower, 3 * saveJumpTime);          // 速度增加的情况

                // The aim points from the current touch back to the start point, so dragging down
                // aims upward.
                forward = startPoitPos - mousePos;
                forward = jumpPower * forward.normalized;
                
                movePos_x = forward.x;
                movePos_y = forward.y;

                draw_line(new Vector3(movePos_x, movePos_y, 0));
                #endregion
            }

            if (Input.GetMouseButtonUp(0))
            {
                if (!isFly && !isDead && !isIced)
                {
                    forward = jumpPower * forward.normalized;

                    // A release above the start point would aim downward, and a zero vector has no
                    // direction, so both are refused.
                    if (mousePos.y > startPoitPos.y || Mathf.Approximately(forward.sqrMagnitude, 0) || isIced)
                    {
                        print("not fart");
                    }
                    else
                    {
                        movePos_x = forward.x;
                        movePos_y = forward.y;

                        isFly = true;
                        // Detaches from the platform it was parented to, so that platform no
                        // longer carries it.
                        transform.SetParent(null);                  // 不处于平台的子物体中

                        now_move = next_move;
                        next_move = NormalMove;
                        draw_line = NormalDrawLine;

                        // 改变左右移动朝向
                        size_x = movePos_x > 0 ? 1 : -1;

                        // 播放声音
                        player_audio.clip = jump;
                        player_audio.Play();
                    }
                }

                // 使得小点落定
                foreach (var poit in all_poits)
                    poit.localPosition = poit_defualtPos;

                // The charge resets on every release, whether or not a jump happened.
                saveJumpTime = 0f;
                jumpPower = 0f;
            }

            // 如果在冰面上
            if (!isDead && isOnIce && iceNum < 5 && buff_time[2] <= 0)
            {
                // iceTime grows by 0.5 per second, so each freeze step takes 2 s on ice and a full
                // freeze from 0 takes 10 s. An active hat effect suspends this.
                iceTime += 0.5f * Time.deltaTime;

                if (iceTime >= 1)
                {
                    iceNum++;
                    iceTime--;
                }

                if (iceNum >= 5)
                {
                    // At level 5 the player cannot launch until thawed or tapped free.
                    isIced = true;
                    my_image.sprite = player_sprites[7];
                }
                else if (iceNum >= 2)
                    my_image.sprite = player_sprites[6];
            }
            // 如果没有在冰面上
            else if(!isDead)
            {
                // This branch also runs on ice once the level has reached 5, or while the hat is
                // active. thawTime grows by 2 per second, so one level thaws every 0.5 s.
                thawTime += 2f * Time.deltaTime;

                if (thawTime >= 1 && iceNum > 0 )
                {
                    iceNum--;
                    thawTime--;
                    my_image.sprite = player_sprites[7];
                }

                if (iceNum <= 0)
                {
                    isIced = false;
                }
            }

            // Falling more than 7 units below the camera ends the game, and the player is moved 10
            // units sideways to a height of 5.5.
            if (mainCamera.transform.position.y - transform.position.y > 7)
            {
                GameSystem.GameOver();
                transform.position = new Vector3(transform.position.x + 10, 5.5f, 0);
            }
        }
    }

    // ----------------------------------------化身分割线

    void FixedUpdate()
    {
        #region 游戏具体怎么运行

        if (GameSystem.now_state == EGameState.Play)
        {
            // 饥饿无限下降
            if (hungryNum >= 0 && !isDead)
            {
                // 如果处于饱足状态
                if (fullTime > 0)
                {
                    // While full, hunger holds still and only the full timer runs down.
                    fullTime -= Time.deltaTime;
                }
                    // 正常下降状态
                else
                    hungryNum -= hungryDown * Time.deltaTime;
            }
            else if (!isDead)
                Dead();

            // Dead players keep moving too, so a dead player keeps falling under gravity.
            if (isFly || isDead)
                now_move();

            // 物品颜色图标消减
            for (int i = 0; i < buff_time.Length; i++)
            {
                // buff时间大于-1都是开启的
                if (buff_time[i] > -1) buff_time[i] -= Time.deltaTime;
                // Each timer stops counting once it drops to -1 or below. Its effect object shows
                // only while the time is above 0.
                buff_tran[i].gameObject.SetActive(buff_time[i] > 0);
            }

        }
        #endregion

        // speed有值  控制不旋转
        if (!isDead)
        {
            // Cancels any rotation from collisions while alive. Dead sets its own tilt instead.
            if (!Mathf.Approximately(transform.rotation.eulerAngles.z, 0))
            {
                transform.rotation = Quaternion.Euler(Vector3.zero);
            }
        }

        // UI通过饥饿度展示角色状态
        #region 根据饥饿度选择不同的状态

        if (hungryNum < hungry_statNum[0])
        {
            // Below 30 hunger the jump is weakest. Each higher band raises maxJumpPower and,
            // unless the player is freezing, changes the sprite.
            maxJumpPower = 0.36f;

            if (!isIced && iceNum <= 0)
            {
                size_y = 1;
                my_image.sprite = player_sprites[0];
            }
        }
        else if (hungryNum < hungry_statNum[1])
        {
            maxJumpPower = 0.39f;

            if (!isIced && iceNum <= 0)
            {
                size_y = 1;
                my_image.sprite = player_sprites[1];
            }
        }
        else if (hungryNum < hungry_statNum[2])
        {
            maxJumpPower = 0.42f;
            
            if (!isIced && iceNum <= 0) 
            {
                // Above 65 hunger the body wobbles vertically at 10 radians per second of play
                // time: by 5 percent here, and by 10 percent above 95.
                size_y = 1 + 0.05f * Mathf.Sin(game_realTime * 10);
                my_image.sprite = player_sprites[2];
            }
        }
        else
        {
            maxJumpPower = 0.46f;

            if (!isIced && iceNum <= 0)
            {
                size_y = 1 + 0.1f * Mathf.Sin(game_realTime * 10);
                my_image.sprite = player_sprites[2];
            }
        }
        player_body.localScale = new Vector3(size_x, size_y, 1);

        hungryBar.sizeDelta = new Vector2(hungryNum * 10, 64);

        #endregion
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if(GameSystem.now_state == EGameState.Play){
            if (!isDead)
            {
                switch (coll.gameObject.tag)
                {
                    case "Platform":
                        OnPlat(coll.transform);
                        break;
                    case "IcePlat":

                        OnPlat(coll.transform);

                        // Freezing progress restarts only when arriving from a surface that is not
                        // ice. Any contact with ice resets thaw progress.
                        if (!isOnIce)
                        {
                            iceTime = 0;
                        }

                        thawTime = 0;
                        break;
                    case "Land":

                        // The ground is safe only while the best row reached is 2 or lower. After
                        // that, touching it kills.
                        if (MaxLayer <= 2)
                        {
                            isFly = false;
                            transform.position = new Vector3(transform.position.x, -4.04f, 0);

                            print("On Land");
                        }
                        else
                        {
                            Dead();
                        }
                        break;
                    default :
                        break;
                }

                // This is set on every collision, so touching anything else marks the player as
                // off ice.
                isOnIce = coll.gameObject.tag == "IcePlat";
            }
        }
    }

    private void OnPlat(Transform plat_transform)
    {
        // A landing counts only while falling and only if the previous position was above the
        // platform. Rising through a platform from below therefore does not land.
        if (movePos_y < 0)
        {
            if (old_pos.y > plat_transform.position.y)
            {
                isFly = false;


                // The collider belongs to a child of the Platform object, hence the parent lookup.
                int tempLayers = plat_transform.parent.GetComponent<Platform>().myLayer;

                MaxLayer = Mathf.Max(tempLayers, MaxLayer);
                score.text = MaxLayer.ToString();
                // Snaps 0.08 above the platform and parents to it, so a moving platform carries
                // the player.
                transform.position = new Vector3(transform.position.x, plat_transform.position.y + 0.08f, 0);
                transform.SetParent(plat_transform);
                
                if(GameSystem.should_teach[0])
                {
                    GameSystem.ShowTeach("Teach002", "注意自己的血量哦");
                    GameSystem.should_teach[0] = false;
                }
            }
        }
    }

    void OnMouseDown()
    {
        if (GameSystem.now_state == EGameState.Play)
        {
            // Each tap on a frozen player removes one level. Reaching 0 unfreezes the player and
            // grants item 3.
            if (!isDead && isIced)
            {
                iceNum--;

                player_audio.clip = ice_break;
                player_audio.Play();

                if (iceNum <= 0)
                {
                    isIced = false;
                    GameSystem.GetItem(3, item_num: 1);
                }
            }
        }
    }

    public void Dead()
    {
        movePos_x = 0 ;
        // A small upward step starts the death fall. With the collider made a trigger, the player
        // then drops through platforms.
        movePos_y = .1f ;

        myColl.isTrigger = true;
        transform.parent = null;

        transform.rotation = Quaternion.Euler(0, 0, -90);

        isFly = false;
        isDead = true;
    }
    

    public void GetBarries(EBarriers b,int reduce = 0)
    {
        // Damage applies only once the shield time is below 0.
        if (buff_time[1] < 0)
        {
            hungryNum -= reduce;
            if (hungryNum < 0)
                Dead();
            hungryBar.sizeDelta = new Vector2(hungryNum * 10, 64);
        }
    }

    public void LittleJump(float jumpY)
    {
        if (!isDead)
        {
            // Replaces only the vertical speed and keeps the horizontal speed.
            movePos_y = jumpY;

            player_audio.clip = jump;
            player_audio.Play();
        }
    }

    public void AddFood(EFood f)
    {
        if (!isDead)
        {
            int type = (int)f;
            switch (f)
            {
                case EFood.Snow:
                    // Snow raises the freeze level directly, as well as granting item 4.
                    iceNum++;
                    GameSystem.GetItem(4, item_num: 1);
                    break;
                case EFood.Star:

                    GameSystem.GetItem(5, item_num: 1);
                    break;
                case EFood.Gold00:
                    GameSystem.GetItem(-1, item_num: 1);
                    break;
                case EFood.Gold01:
                    GameSystem.GetItem(-1, item_num: 5);
                    break;
                case EFood.Gold02:
                    GameSystem.GetItem(-1, item_num: 20);
                    break;
                case EFood.Rotary:
                    GameSystem.GetItem(5, item_num: 1);
                    break;
                case EFood.buff_Magnet:
                    buff_time[0] = 4f;
                    break;
                case EFood.buff_Shield:
                    buff_time[1] = 5f;
                    break;
                case EFood.buff_Hat:
                    buff_time[2] = 5f;
                    break;
                case EFood.BeeRoom:
                    player_audio.clip = eat;
                    player_audio.Play();

                    // Fills hunger to the maximum and stops draining for 3 s.
                    hungryNum = maxHungryNum;
                    fullTime = 3;
                    break;
                default:
                    player_audio.clip = eat;
                    player_audio.Play();
                    // The enum value indexes eatParam. For example, a value of 2 adds 15, capped
                    // at the maximum.
                    hungryNum = Mathf.Min(hungryNum + eatParam[type], maxHungryNum);
                    break;
            }
        }
    }

    /// <summary>
    /// 正常的划线情况
    /// </summary>
    /// <param name="drow_v"></param>
    public void NormalDrawLine(Vector3 drow_v)
    {
        // Simulates the launch from 0.256 above the player. Each step subtracts per_v from the
        // vertical speed and advances by twice the speed, recording a dot, until the path stops
        // rising or x leaves ±2.7.
        Vector3 tempV = transform.position + .256f * Vector3.up;
        List<Vector3> pos = new List<Vector3>();
        while(drow_v.y > 0 && (tempV.x>-2.7f && tempV.x<2.7f))
        {
            drow_v -= new Vector3(0,per_v,0); 
            tempV += 2f * drow_v;
            pos.Add(tempV);
        }

        ShowPoit(pos);
    }

    public void NormalMove()
    { 
        // Gravity lowers the vertical step by 1.2 per second on each physics step.
        movePos_y -= gravity_value * Time.deltaTime;

        // Horizontal movement is clamped to ±2.1. At a wall, only the vertical step applies.
        if(transform.position.x + movePos_x < -2.1f)
        {
            pos = new Vector3(-2.1f, transform.position.y + movePos_y, 0);
        }else if(transform.position.x + movePos_x > 2.1f)
            pos = new Vector3(2.1f, transform.position.y + movePos_y, 0);
        else
            pos = transform.position + new Vector3(movePos_x, movePos_y);

        // Saved for OnPlat, which compares it with the platform height.
        old_pos = transform.position;

        transform.position = pos;
    }

    private void ShowPoit(List<Vector3> pos)
    {
        // The first pos.Count dots take the path points, and the rest are parked. Path points
        // beyond the 15 dots are dropped.
        for (int i = 0; i < all_poits.Length; i++)
        {
            if (i < pos.Count)
                all_poits[i].localPosition = pos[i];
            else if(all_poits[i] != null)
                all_poits[i].localPosition = poit_defualtPos;
        }
    }
}
