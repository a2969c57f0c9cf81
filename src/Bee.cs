/*
 * One member of a bee swarm, launched by CreateLayer.CreateBee through GoToAttack. Update first
 * lerps it from start_pos to ready_pos. Then, after any cooldown held in attack_spaceTime, it
 * chases the player while within 4 units and gives up beyond 7. barrier_isOK stays false during
 * the fly-out, so touches only count once the chase phase begins; each sting sets a cooldown that
 * freezes the bee.
 */
using UnityEngine;

public class Bee : MonoBehaviour {
    public bool barrier_isOK;
    public EBarriers my_barrier;
    public Animator my_anim;
    public Transform my_transform;
    public Vector3 start_pos,ready_pos;
    public AudioSource my_audio;
    bool isAttack;
    public float attackTime, attackSpeed,attack_spaceTime;
    Vector3 distant_by_player;

    // Use this for initialization
    void Awake()
    {
        my_transform = transform;
        isAttack = false;
        attackTime = 0;
        my_anim = GetComponent<Animator>();
        my_audio = GetComponent<AudioSource>();
    }

    void Start()
    {
        my_audio.mute = !GameSystem.video_isOpen;
    }
	
	// Update is called once per frame
	void Update () 
    {
        //如果游戏开始，且蜂群已出动
        if (GameSystem.now_state == EGameState.Play && isAttack)
        {
            attackTime += Time.deltaTime;
            //蜂群移动到指定位置需要1.8秒
            if (attackTime < 1.8f)
            {
                // Lerp clamps at 1, so the bee reaches ready_pos after about 0.71 s (1 / 1.4) and
                // waits there until 1.8 s; at attackTime 0.5 it is 70% of the way.
                transform.position = Vector3.Lerp(start_pos, ready_pos, attackTime * 1.4f);
            }
            //到达指定位置后，可以开移动
            else if (attack_spaceTime < 0)
            {
                barrier_isOK = true;
                distant_by_player = MoveCamera.player.position - transform.position;
                //当离目标小于4米时，蜂群会一定速度移动
                if (distant_by_player.sqrMagnitude < 16f)
                {
                    transform.position += attackSpeed * Time.deltaTime * distant_by_player.normalized;
                }
                //当离目标大于7米时，蜂群会返回
                else if (distant_by_player.sqrMagnitude > 49f)
                {
                    // Clearing isAttack stops every Update movement, and the bee stays where it is
                    // until the next GoToAttack.
                    isAttack = false;
                }
            }
            else
            {
                // This is the cooldown set by MyAttack. GoToAttack starts it at 0, so the first
                // frame after arrival pushes it below zero and chasing begins on the next frame.
                attack_spaceTime -= Time.deltaTime;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (GameSystem.now_state == EGameState.Play && barrier_isOK && coll.tag == "Player")
        {
            if (Player.movePos_y >= 0)
            {
                MyAttack();
            }
            else
            {
                MyDead();
            }
        }
    }

    //攻击
    void MyAttack()
    {
        // Fast bees hit with 36 and rest 1 s before chasing again; normal bees hit with 18 and
        // rest 1.5 s.
        if (my_barrier == EBarriers.FBee)
        {
            my_anim.Play("Bee013");
            Player.player.GetBarries(my_barrier,36);
            attack_spaceTime = 1f;
        }
        else
        {
            Player.player.GetBarries(my_barrier, 18);
            my_anim.Play("Bee011");
            attack_spaceTime = 1.5f;
        }
    }

    //杀伤
    void MyDead()
    {

    }

    /// <summary>
    /// Restarts the fly-out from start_pos, so start_pos and ready_pos must be set first, as
    /// CreateBee does. isFastBee picks the type, a speed of 2 or 1.5 units per second, and the
    /// start animation.
    /// </summary>
    public void GoToAttack(bool isFastBee)
    {
        transform.position = start_pos;
        isAttack = true;
        attackTime = 0;
        attack_spaceTime = 0f;
        if (isFastBee)
        {
            my_barrier = EBarriers.FBee;
            attackSpeed = 2f;
            my_anim.Play("Bee003");
            my_audio.clip = CreateLayer._barriers_clip[1];
        }
        else
        {
            my_barrier = EBarriers.NBee;
            attackSpeed = 1.5f;
            my_anim.Play("Bee001");
            my_audio.clip = CreateLayer._barriers_clip[1];
        }
    }
}
