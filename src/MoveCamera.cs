/*
 * Scrolls the camera vertically to follow the player while the state is Play and the player is
 * alive. It also recycles three stacked border sprites to keep them around the view, and parents
 * or unparents the sky object at set camera heights. Start also sets the static player transform
 * that GameSystem.GetItem uses to place pick-up pop-ups.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveCamera : MonoBehaviour
{
    public Transform[] back_ground;             //摄像头下面覆盖的背景图片

    public static Transform player;             //玩家的位置
    private Transform sky;                      //太阳和月亮

    private Transform[] side = new Transform[3];//覆盖的游戏边框图片

    private bool skyIsChild;
    /// <summary>
    /// Start places the three borders at 0, 10.22 and 20.44.
    /// </summary>
    private const float side_empty = 10.22f;    //游戏场景边框上下排列间距

    void Start() 
    {
        player = GameObject.Find("Player").transform;
        for (int i = 0; i < side.Length; i++)
        {
            side[i] = GameObject.Find(string.Format("Side ({0})", i)).transform;
            side[i].position = Vector3.up * i * side_empty;
        }
        sky = transform.FindChild("Sky");
        skyIsChild = true;
    }

    void Update()
    {
        if (GameSystem.now_state == EGameState.Play && !Player.isDead)
        {
            float dis_y = player.position.y - transform.position.y;
            // With the player more than 3.5 below the camera, it moves down at 10 units a second,
            // but only while above Player.MaxLayer * 1.1 - 2 and not below 0; with MaxLayer 20 it
            // stops at 20. With the player from 3.5 to 2 below, it holds still.
            if (dis_y<-3.5f)       //背景向下移动
            {
                if(transform.position.y>Player.MaxLayer*1.1f-2f&&transform.position.y>=0f)
                    transform.Translate(10 * Time.deltaTime * Vector3.down);
            }
            else if(dis_y>-2f)     //背景向上移动
            {
                transform.Translate(10 * Time.deltaTime * Vector3.up);
            }
            dis_y = side[1].position.y - transform.position.y;      //重新排列边框位置
            // When the middle border is more than 5 below the camera, each border takes the next
            // one's position and the top moves one spacing higher: 0, 10.22, 20.44 becomes 10.22,
            // 20.44, 30.66.
            if (dis_y <-5f)
            {
                side[0].position = side[1].position;
                side[1].position = side[2].position;
                side[2].position = side[1].position + Vector3.up * side_empty;
            }

            //控制太阳月亮规律性消失和出现
            if ((transform.position.y > 350&& transform.position.y<380)||(transform.position.y > 600 && transform.position.y < 650)&& skyIsChild==true)
            {
                // skyIsChild records whether the sky is parented to the camera; once unparented,
                // it stays fixed in the world while the camera moves on.
                sky.SetParent(null);
                skyIsChild = false;
            }
            else if ((transform.position.y > 390&& transform.position.y < 500) || (transform.position.y > 650) && skyIsChild == false)
            {
                sky.SetParent(transform);
                skyIsChild = true;
            }
        }
    }
}
