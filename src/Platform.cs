/*
 * Drives one platform row. SetPlat picks where the row sits and which obstacle kind it holds, sets
 * up sprites, colliders, animation and sound for that kind, and stores a motion method in
 * move_anim. FixedUpdate then calls that method on each physics step. Each motion method works out
 * its pose from the shared clock Player.game_loopTime folded into its own loop_time, so all
 * platforms of one kind move in step and keep no state between steps. The "Barrier" child carries
 * the moving hazard and its Barries component, and the "Plat" child is the surface the player
 * stands on. Awake caches both children, so it must run before SetPlat.
 */
using UnityEngine;

public class Platform : MonoBehaviour
{
    /// <summary>
    /// Child named "Barrier". It holds the obstacle colliders, animation and audio, and it is what
    /// the motion methods move, rotate or scale.
    /// </summary>
    private Transform barrerObj;
    private GameObject platObj;

    private SpriteRenderer my_sprite, plat_sprite;
    private CircleCollider2D barrier_cColl;
    private BoxCollider2D barrier_bColl;
    private Barries myBarrier;

    /// <summary>
    /// Row index set by SetPlat. Player reads it on landing to update the score, and SetPos resets
    /// it to 0.
    /// </summary>
    public int myLayer;
    private float pos_y;                    // 自身高度
    private float nowPos;                   // 蜘蛛的Y方位置  or 蜜蜂的X方位置
    private float moveTime;                 // 根据游戏时间指定的时间
    private float move_posX;                // 平台移动左右的范围
    private float sub_beeMoveTime;          // 时间补差
    /// <summary>
    /// For Spine, [0] is the rest height and [1] the extended height. For bees, [0] is the farthest
    /// x reached and [1] is the hidden x.
    /// </summary>
    private float[] limit_pos = new float[2];   // 移动范围
    /// <summary>
    /// Phase boundaries within one loop: the end of the first move, the end of the hold, and the
    /// end of the return move.
    /// </summary>
    private float[] limit_time = new float[3];  // 两个临界收放时机
    private bool Left;

    public InVoidOutVoid move_anim;

    /// <summary>
    /// loop_time is the cycle length in seconds that the shared clock is folded into. time_ratio is
    /// the speed, in local units per second, during the moving phases.
    /// </summary>
    private float loop_time, time_ratio;

    /// <summary>
    /// Looks up both children by name, so the prefab must contain "Barrier" and "Plat" with these
    /// components.
    /// </summary>
    private void Awake()
    {
        barrerObj = transform.FindChild("Barrier");
        platObj = transform.FindChild("Plat").gameObject;

        my_sprite = gameObject.GetComponent<SpriteRenderer>();
        plat_sprite = platObj.GetComponent<SpriteRenderer>();
        barrier_cColl = barrerObj.GetComponent<CircleCollider2D>();
        barrier_bColl = barrerObj.GetComponent<BoxCollider2D>();
        myBarrier = barrerObj.GetComponent<Barries>();
    }

    private void FixedUpdate()
    {
        // move_anim stays null for static kinds, so they do no per-step work.
        if (move_anim != null)
            move_anim();
    }

    /// <summary>
    /// 移动脊椎
    /// </summary>
    private void MoveSpine()
    {
        // Folds the clock into one cycle. With the Spine values (loop 2.4, ratio 2.5, positions
        // 0.2 and -0.3, phases 0.2/0.8/1), the spike moves from 0.2 to -0.3 over the first 0.2 s,
        // holds until 0.8 s, climbs back to 0.2 by 1 s, and then rests.
        moveTime = Player.game_loopTime;

        while (moveTime > loop_time)
        {
            moveTime -= loop_time;
        }

        if (moveTime < limit_time[0])
        {
            // 向上顶
            nowPos = limit_pos[0] - moveTime * time_ratio;
        }
        else if (moveTime < limit_time[1])
        {
            nowPos = limit_pos[1];
        }
        else if (moveTime < limit_time[2])
        {
            nowPos = limit_pos[1] + (moveTime - limit_time[1]) * time_ratio;
        }
        else if (moveTime > 1)
        {
            nowPos = limit_pos[0];
        }
        
        barrerObj.localPosition = new Vector3(0, nowPos, 0);

        // The spike is hazardous only while its local y is below 0. In the trace above, that is
        // from about 0.08 s to 0.92 s of each 2.4 s cycle.
        myBarrier.barrier_isOK = (nowPos < 0);
    }

    /// <summary>
    /// 平台移动
    /// </summary>
    private void MovePlat()
    {
        // The loop lasts 4 s at 2.5 units per second, so the raw offset sweeps 10 units per cycle
        // from move_posX, leftward or rightward as chosen in SetPlat.
        moveTime = Player.game_loopTime;

        while (moveTime > loop_time)
        {
            moveTime -= loop_time;
        }

        nowPos = Left ? (move_posX - time_ratio * moveTime) : (move_posX + time_ratio * moveTime);

        // Folds the offset back into [-3, 3] by reflection. Above 3 it becomes 5 minus the value,
        // and below -3 it becomes -5 minus the value. Example: posX 4 moving right at 2 s gives 9,
        // then -4, then -1.
        while (nowPos > 3 || nowPos < -3)
        {
            if (nowPos > 3)
            {
                nowPos = -nowPos + 5;
            }
            else
            {
                nowPos = -nowPos - 5;
            }
        }

        // Offsets between 2 and 3 in size pin the platform at x = ±2, so it pauses at each edge.
        // Inside ±2, the barrier also turns by -180 degrees per unit of x.
        if (nowPos < -2)
        {
            transform.position = new Vector3(-2, pos_y);
            barrerObj.rotation = Quaternion.Euler(new Vector3(0, 0, 360));
        }
        else
            if (nowPos > 2)
            {
                transform.position = new Vector3(2, pos_y);
                barrerObj.rotation = Quaternion.Euler(new Vector3(0, 0, -360));
            }
            else
            {
                transform.position = new Vector3(nowPos, pos_y);
                barrerObj.rotation = Quaternion.Euler(new Vector3(0, 0, -180 * nowPos));
            }
    }

    /// <summary>
    /// 移动蜜蜂
    /// </summary>
    public void MoveBee()
    {
        moveTime = Player.game_loopTime;

        // The offset of 0, 1 or 2 steps chosen in SetPlat shifts this bee's cycle, so bees on
        // different rows are out of phase.
        moveTime += sub_beeMoveTime;

        while (moveTime > loop_time)
        {
            moveTime -= loop_time;
        }
        
        // NBee trace (ratio 8, phases 1.25/1.8/3.05, loop 4): x goes from 0 to -10 by 1.25 s
        // facing forward, holds until 1.8 s, and returns to 0 by 3.05 s mirrored. It then stays
        // hidden at scale zero and muted until the loop restarts.
        if (moveTime < limit_time[0])
        {
            nowPos = -time_ratio * moveTime;
            barrerObj.localScale = Vector3.one;
            myBarrier.my_audio.volume = .3f;
        }
        else if (moveTime < limit_time[1])
        {
            nowPos = limit_pos[0];
        }
        else if (moveTime < limit_time[2])
        {
            nowPos = -time_ratio * (limit_time[2] - moveTime);
            barrerObj.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            barrerObj.localScale = Vector3.zero;
            nowPos = limit_pos[1];
            myBarrier.my_audio.volume = 0;
        }

        // The parent's 0.4 scale shrinks this localPosition, so -10 means 4 world units. On the
        // left side, the parent's negative x scale turns the same motion toward the centre: from x
        // -2.8 the bee reaches 1.2.
        barrerObj.localPosition = new Vector3(nowPos, 0, 0);
    }

    /// <summary>
    /// 创建自身
    /// </summary>
    /// <param name="layer">代表层数</param>
    /// <param name="posX">横向位置</param>
    /// <param name="barrier">设置障碍物类别</param>
    public void SetPlat(int layer, int posX , EBarriers barrier = EBarriers.Normal)
    {
        myLayer = layer;
        // Rows are 1.2 units apart, starting at -4.2. Layer 0 sits at -4.2 and layer 10 at 7.8.
        pos_y = -4.2f + layer * 1.2f;
        move_posX = posX;

        #region 给障碍物设置类型并让它出现在该去的位置

        // Gives an even chance that MovePlat motion starts leftward or rightward.
        Left = Random.Range(0f, 2f) > 1;
        transform.localScale = new Vector3(.4f, .4f, 0);

        // Bees (NBee and above) are side-wall obstacles placed at x = ±2.8. On the left side the
        // sprite is mirrored so it faces inward.
        if (barrier >= EBarriers.NBee)
        {
            if (Random.Range(0f, 2f) > 1)
            {
                transform.position = new Vector3(2.8f, pos_y);
            }
            else
            {
                transform.position = new Vector3(-2.8f, pos_y);
                transform.localScale = new Vector3(-0.4f, 0.4f, 0);
            }
        }
        else
        {
            // posX is an offset from x = -2: a posX of 0 gives x -2, and 4 gives x 2.
            transform.position = new Vector3(-2 + posX, pos_y);
        }
        #endregion

        // Ice is rolled once here, so the sprite, tag and animation chosen below all agree on it.
        bool isIce = RandomIsIce(myLayer);

        // Clears scale, rotation and position left over from earlier use of this object, since the
        // motion methods change all three.
        barrerObj.localScale = Vector3.one;
        barrerObj.rotation = Quaternion.Euler(Vector3.zero);
        barrerObj.localPosition = Vector3.zero;

        myBarrier.barrier = barrier;
        myBarrier.isIce = isIce;

        // Kinds above MovePlat are active hazards from the start. Spine overrides this every
        // FixedUpdate through MoveSpine.
        myBarrier.barrier_isOK = barrier > EBarriers.MovePlat;

        // The circle collider is enabled for the same kinds that start hazardous. The box collider
        // is used only by Spine.
        barrier_cColl.enabled = barrier > EBarriers.MovePlat;
        barrier_bColl.enabled = barrier == EBarriers.Spine;

        #region 控制平台是否启用
	    
        if (barrier <= EBarriers.MovePlat)
        {
            platObj.SetActive(true);
            
            // A non-ice Normal row above layer 10 at offset 0 or 4 has a one-in-three chance of an
            // edge sprite: indices 4 or 5 at offset 0, 6 or 7 at offset 4, the higher one for ice.
            // Each branch rolls its own number. Otherwise the enum value indexes the sprite table,
            // or index 3 is used for ice.
            if (barrier == EBarriers.Normal && Random.Range(0f, 3f) < 1 && layer > 10 && posX == 0)
                plat_sprite.sprite = isIce ? GameParam._plat_s[5] : GameParam._plat_s[4];
            else if (barrier == EBarriers.Normal && Random.Range(0f, 3f) < 1 && layer > 10 && posX == 4)
                plat_sprite.sprite = isIce ? GameParam._plat_s[7] : GameParam._plat_s[6];
            else
                plat_sprite.sprite = isIce ? GameParam._plat_s[3] : GameParam._plat_s[(int)barrier];

            // The tag tells Player, on collision, whether this surface starts freezing.
            platObj.tag = isIce ? "IcePlat" : "Platform";
        }
        else
        {
            platObj.SetActive(false);
        }

        #endregion

        #region 控制障碍物是否启用

        // The barrier object is needed for Spine and every type from MovePlat up. MovePlat's
        // movement is carried out through it.
        barrerObj.gameObject.SetActive(barrier == EBarriers.Spine || barrier >= EBarriers.MovePlat);

        switch (barrier)
        {
            case EBarriers.MovePlat:

                // MovePlat moves this row every step, with the barrier placed 0.7 below the row.
                myBarrier.my_anim.Play(isIce ? "MovePlat002" : "MovePlat001");

                loop_time = 4;
                time_ratio = 2.5f;
                my_sprite.sprite = isIce ? GameParam._platformNormal_s[1] : GameParam._platformNormal_s[0];
                barrerObj.localPosition = -0.7f * Vector3.up;
                move_anim = MovePlat;
                myBarrier.my_audio.clip = null;
                break;
            case EBarriers.NBee:
                
                myBarrier.my_anim.Play(isIce ? "Bee002" : "Bee001");
                
                loop_time = 4;
                // Chooses one of three phase offsets: 0, 0.4 or 0.8 s.
                sub_beeMoveTime = 0.4f * Random.Range(0, 3);
                time_ratio = 8;
                limit_pos[0] = -10;
                limit_pos[1] = 0;
                limit_time[0] = 1.25f;
                limit_time[1] = 1.8f;
                limit_time[2] = 3.05f;
                my_sprite.sprite = GameParam._platformNormal_s[2];
                move_anim = MoveBee;
                myBarrier.my_audio.clip = CreateLayer._barriers_clip[0];
                break;
            case EBarriers.FBee:

                myBarrier.my_anim.Play("Bee003");
                
                loop_time = 3;
                // The faster bee travels at 12 units per second out to -12 by 1 s, holds until 1.2
                // s, and is back by 2.2 s. It stays hidden for the rest of its 3 s loop.
                sub_beeMoveTime = 0.3f * Random.Range(0, 3);
                time_ratio = 12;
                limit_pos[0] = -12;
                limit_pos[1] = 0;
                limit_time[0] = 1f;
                limit_time[1] = 1.2f;
                limit_time[2] = 2.2f;
                my_sprite.sprite = GameParam._platformNormal_s[2];
                move_anim = MoveBee;
                myBarrier.my_audio.clip = CreateLayer._barriers_clip[1];
                break;
            case EBarriers.Spine:

                myBarrier.my_anim.Play(isIce ? "Spine002" : "Spine001");

                loop_time = 2.4f;
                time_ratio = 2.5f;
                limit_pos[0] = .2f;
                limit_pos[1] = -.3f;
                limit_time[0] = .2f;
                limit_time[1] = .8f;
                limit_time[2] = 1f;
                // Spine rows show no sprite of their own.
                my_sprite.sprite = null;
                move_anim = MoveSpine;
                myBarrier.my_audio.clip = null;
                break;
            case EBarriers.NSpider:
                my_sprite.sprite = GameParam._platformNormal_s[3];
                myBarrier.my_anim.Play(isIce ? "Spider002" : "Spider001");
                // Spiders get no motion method, so nothing in this class moves their barrier after
                // setup.
                move_anim = null;
                myBarrier.my_audio.clip = CreateLayer._barriers_clip[2];
                break;
            case EBarriers.FSpider:
                my_sprite.sprite = GameParam._platformNormal_s[3];
                myBarrier.my_anim.Play("Spider003");
                move_anim = null;
                myBarrier.my_audio.clip = CreateLayer._barriers_clip[2];
                break;
            default:
                my_sprite.sprite = null;
                myBarrier.my_anim.Play("null");
                move_anim = null;
                myBarrier.my_audio.clip = null;
                break;
        }
        
        #endregion

        // Only hazard types above MovePlat loop their clip. The mute follows the game's sound
        // setting at creation time.
        myBarrier.my_audio.loop = barrier > EBarriers.MovePlat;
        myBarrier.my_audio.mute = !GameSystem.video_isOpen;
        myBarrier.my_audio.Play();
    }

    /// <summary>
    /// 创建n层以上的冰层机率
    /// </summary>
    /// <param name="layer"></param>
    /// <returns></returns>
    private bool RandomIsIce(int layer)
    {
        // Returns true with a chance of target percent. ranNum runs from 0 to 99, so a target of 0
        // never gives ice.
        int ranNum = Random.Range(0, 100);
        int target = 0;                             // 比较结果

        // 如果是游戏终极版
        if (GameSystem.gameMode == EGameMode.Ice)
        {
            // Ice mode repeats every 200 layers, and Mathf.Lerp clamps its fraction. So layer 0
            // gives 30, 25 gives 50, 100 to 149 give 90, 175 gives 65, and 199 gives 41.
            int forceNum = layer % 200;

            if (forceNum < 50)
            {
                target = (int)Mathf.Lerp(30, 70, forceNum / 50f);
            }
            else if (forceNum < 150)
            {
                target = (int)Mathf.Lerp(70, 90, (forceNum - 50) / 50f);
            }
            else if (forceNum < 200)
            {
                target = (int)Mathf.Lerp(90, 40, (forceNum - 150) / 50f);
            }
        }
        else
        {
            // Normal mode gives no ice below layer 200. Layer 200 gives 20 and 225 gives 55. From
            // 250 to 359 the target stays at 90 because the fraction is clamped. 360 to 399 give
            // 70, 400 gives 90, 420 gives 47, and 440 onward give 5.
            if (layer < 200)
                target = 0;
            else if (layer < 360)
                target = (int)Mathf.Lerp(20, 90, (layer - 200f) / 50f);
            else if (layer < 400)
                target = 70;
            else
                target = (int)Mathf.Lerp(90, 5, (layer - 400f) / 40);
        }
        
        return ranNum < target;
    }

    /// <summary>
    /// Places the object directly and sets its layer to 0, so landing on it never raises MaxLayer.
    /// </summary>
    public void SetPos(Vector3 v)
    {
        transform.position = v;
        myLayer = 0;
    }
}
