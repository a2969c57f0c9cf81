/*
 * Handles one hazard sitting on a Platform when the player touches it during play. A touch less
 * than 0.5 above the hazard, with Player.movePos_y not negative, makes the hazard hit the player
 * through MyAttack. Any other touch makes the player kill it through MyDead. Either path may hand
 * the parent Platform's move_anim delegate a method of this class (BeeBack or BarrierDead), and
 * the parent then moves this object each time it invokes that delegate. MyAttack sets nowTime,
 * loop_time, ratio, startPos and loop, and BeeBack reads them later.
 */
using UnityEngine;

public class Barries : MonoBehaviour
{
    public bool barrier_isOK;
    public bool isIce;
    public EBarriers barrier;
    public Animator my_anim;
    public AudioSource my_audio;
    Platform my_parent;

    /// <summary>
    /// Timer, speed, start x and cycle length for the BeeBack retreat; loop_time is first reduced
    /// into a single cycle of length loop.
    /// </summary>
    float nowTime, ratio,startPos, loop_time,loop;

    void Awake()
    {
        my_anim = GetComponent<Animator>();
        // The parent must carry a Platform, because its move_anim delegate is what later animates
        // this hazard.
        my_parent = transform.parent.GetComponent<Platform>();
        my_audio = GetComponent<AudioSource>();
        my_audio.mute = !GameSystem.video_isOpen;
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (GameSystem.now_state == EGameState.Play && barrier_isOK && coll.tag=="Player")
        {
            if (barrier == EBarriers.Spine || barrier >= EBarriers.NSpider)
            {
                // Example: a player at y 3.3 over a hazard at 3.0 gives 0.3, so with movePos_y at
                // or above zero the hazard attacks; from 0.5 up, or with movePos_y negative, the
                // player kills it.
                if (coll.transform.position.y - transform.position.y < 0.5f && Player.movePos_y>=0)
                {
                    MyAttack();
                }
                else
                {
                    MyDead();
                }
            }
        }
    }

    //攻击
    void MyAttack()
    {
        //如果是蜂窝，且走过两次，则回到蜂巢
        if (barrier >= EBarriers.NBee)
        {
            // Repeated subtraction brings loop_time into one cycle: with game_loopTime 9.5 and
            // loop 4 it ends at 1.5, and an exact multiple stays at loop instead of 0.
            loop_time = Player.game_loopTime;
            loop = barrier == EBarriers.NBee ? 4 : 3;
            while (loop_time > loop)
            {
                loop_time-=loop;
            }
            // Retreat speed, in local units per second, used by BeeBack.
            ratio = barrier == EBarriers.NBee ? 8 : 12f;
            nowTime = 0;
            startPos = transform.localPosition.x;
            my_parent.move_anim = BeeBack;
        }
        //中毒
        if (barrier == EBarriers.FBee || barrier == EBarriers.FSpider)
        {
            // The second argument is 28 for the F variants and 12 for the rest.
            Player.player.GetBarries(barrier,28);
        }
        else
        {
            Player.player.GetBarries(barrier,12);
        }
        switch (barrier)
        {
            case EBarriers.NBee:
                my_anim.Play(isIce ? "Bee012" : "Bee011");
                break;
            case EBarriers.FBee:
                my_anim.Play("Bee013");
                break;
            case EBarriers.NSpider:
                //蜘蛛网
                my_anim.Play(isIce ? "Spider012" : "Spider011");
                break;
            case EBarriers.FSpider:
                //黑蜘蛛
                my_anim.Play("Spider013");
                break;
        }
    }

    //杀伤
    void MyDead()
    {
        // Only the bee and spider kinds reward the player; the small jump and the falling motion
        // are set first, then the type picks the item id and the death animation.
        if (barrier >= EBarriers.NSpider)
        {
            Player.player.LittleJump(0.32f);
            my_parent.move_anim = BarrierDead;
            switch (barrier)
            {
                case EBarriers.NBee:
                    //蜜蜂死亡
                    GameSystem.GetItem(1, 1);
                    my_anim.Play(isIce ? "Bee022" : "Bee021");
                    break;
                case EBarriers.FBee:
                    // Random.Range(0f, 2f) lands above 1.9 about 5% of the time, which gives 2
                    // items instead of 1.
                    GameSystem.GetItem(1, Random.Range(0f, 2f) > 1.9f ? 2 : 1);
                    my_anim.Play("Bee023");
                    break;
                case EBarriers.NSpider:
                    GameSystem.GetItem(2, 1);
                    my_anim.Play(isIce ? "Spider022" : "Spider021");
                    break;
                case EBarriers.FSpider:
                    GameSystem.GetItem(2, Random.Range(0f, 2f) > 1.9f ? 2 : 1);
                    my_anim.Play("Spider023");
                    break;
            }
        }
    }

    //杀死后的动作
    void BarrierDead()
    {
        // Each delegate call drops the hazard 0.3 units, until its world y is -10 or lower.
        if (transform.position.y > -10)
            transform.position -= new Vector3 (0, 0.3f, 0);
    }

    //蜂窝后退一半后返回
    void BeeBack()
    {
        // Both timers advance together; loop_time carries on from the cycle offset computed in
        // MyAttack.
        nowTime += Time.deltaTime;
        loop_time += Time.deltaTime;
        if (nowTime > 0.5f && transform.localPosition.x<0)
        {
            // After a half-second pause x moves right at ratio units per second from startPos;
            // with startPos -2 and ratio 8, x reaches 0 at nowTime 0.75. The -1 x scale mirrors
            // the sprite.
            transform.localPosition = new Vector3(startPos + ratio * (nowTime - 0.5f), 0, 0);
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            if (transform.localPosition.x>0)
            {
                // Once past x 0 the sprite is hidden by a zero scale, and when loop_time passes
                // two cycles the parent goes back to its MoveBee motion.
                transform.localScale = Vector3.zero;
                if (loop_time > loop*2)
                {
                    my_parent.move_anim = my_parent.MoveBee;
                }
            }
        }
    }
}
