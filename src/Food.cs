/*
 * A pooled pickup placed by CreateLayer. Each ResetFood overload stores the type and picks the
 * sprite by range: below 10 from _foodSprites, 11 to 19 from _itemSprites at type - 11, and
 * anything else from _buffSprites at type - 21. The layer overloads place it at x = posX - 2 and y
 * = -3.8 + 1.2 × layer, so layer 10 in column 4 gives (2, 8.2). When touched during play it adds
 * its type to the player, may release bees, and returns itself to the idle pool.
 */
using UnityEngine;

public class Food : MonoBehaviour {
    EFood myType ;
    SpriteRenderer mySprite,ringSprite;
    Food my;
    public bool isAbsorbed;
    public float my_posY;
	// Use this for initialization
	void Awake () 
    {
        mySprite = GetComponent<SpriteRenderer>();
        // Reference to this component, passed to DestroyFood on pickup.
        my = GetComponent<Food>();
	}
	
    //重置信息
    public void ResetFood(int type,int layer,int posX)
    {
        myType = (EFood)type;
        if (type < 10)
        {
            mySprite.sprite = GameParam._foodSprites[type];
        }
        else if (type > 10 && type < 20)
        {
            mySprite.sprite = GameParam._itemSprites[type-11];
        }
        else
        {
            mySprite.sprite = GameParam._buffSprites[type - 21];
        }

        my_posY = -3.8f + layer * 1.2f;
        transform.position = new Vector3(posX-2,my_posY,0);
    }
    //重置信息
    public void ResetFood(EFood f, int layer, int posX)
    {
        myType = f;
        int type = (int)f;
        if (type < 10)
        {
            mySprite.sprite = GameParam._foodSprites[type];
        }
        else if (type > 10 && type < 20)
        {
            mySprite.sprite = GameParam._itemSprites[type - 11];
        }
        else
        {
            mySprite.sprite = GameParam._buffSprites[type - 21];
        }

        my_posY = -3.8f + layer * 1.2f;
        transform.position = new Vector3(posX - 2, my_posY, 0);
    }
    //重置信息
    public void ResetFood(EFood f, Vector3 pos)
    {
        myType = f;
        int type = (int)f;
        if (type < 10)
        {
            mySprite.sprite = GameParam._foodSprites[type];
        }
        else if (type > 10 && type < 20)
        {
            mySprite.sprite = GameParam._itemSprites[type - 11];
        }
        else
        {
            mySprite.sprite = GameParam._buffSprites[type - 21];
        }

        // In this overload my_posY simply follows the given height.
        my_posY = pos.y;
        transform.position = pos;
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (GameSystem.now_state == EGameState.Play)
        {
            Player.player.AddFood(myType);
            //如果是蜂巢，会出现蜜蜂
            if (myType == EFood.BeeRoom)
            {
                // 95% of touches release 2 to 6 bees (the upper bound 7 is excluded); otherwise
                // num is 0, which CreateBee ignores.
                int rand = Random.Range(0, 100) < 95 ? Random.Range(2, 7):0;
                CreateLayer.CreateBee(transform.position, rand);
            }
            CreateLayer.DestroyFood(my);
        }
    }
}
