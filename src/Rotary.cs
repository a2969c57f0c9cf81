/*
 * Runs a prize wheel of ten 36-degree slots that the player spins by dragging around the world
 * origin. Update tracks the drag and, on release, calls ChooseItem. ChooseItem picks a prize by
 * weight from the entries in show_item, grants it at once, and computes a target angle inside that
 * prize's slot. Update then eases the wheel to that angle and, when the spin ends, shows the
 * bubble and spends one spin. ShowItem redraws slot icons and counts from random_list, and needs
 * Awake to have filled the slot arrays first.
 */
using UnityEngine;
using UnityEngine.UI;

public class Rotary : MonoBehaviour {
	
	public static Text rotary_Times;

	/// <summary>
	/// Two sprites: element 0 is drawn for entries with id -1 and element 1 for entries with id -2.
	/// </summary>
	public Sprite[] coins;
	private Sprite getItem_icon;
	
	/// <summary>
	/// Signed angle the wheel moved in the last drag frame; positive is counterclockwise. Its size
	/// on release sets both the extra full turns and the spin duration.
	/// </summary>
	private float rotate_strength;
	private float real_rotation ;
	private float start_rot = 0;
	private float end_rot = 0;
	private float rot_time = 0;
	private float rotate_realTime = 0;
	private Vector3 lastMouse_pos ;
	private Vector3 nowMouse_pos ;
	private Vector3 normal ;
	private Camera c;
	
	/// <summary>
	/// { 物品byID，数量num，概率x% }
	/// </summary>
	public  static int[][] random_list = new int[][]{
		new int[]{1,1,100},new int[]{2,1,100},new int[]{3,1,100},new int[]{4,1,100},new int[]{-1,20,100},
		new int[]{1,2,40},new int[]{2,2,40},new int[]{3,2,40},new int[]{4,2,40},new int[]{-1,45,80},
		new int[]{-2,10,20},new int[]{-2,10,20}
	};
	
	
	private static Image[] my_showItem = new Image[10];
	private static Text[] my_showNum = new Text[10];
	/// <summary>
	/// Ten indices into random_list, one per wheel slot in order; slot i is centred at -36*i
	/// degrees.
	/// </summary>
	public static int[] show_item = new int[10];
	private static int getItemID = 0;// 表示物品的实际id
	private static int listID = 0;// 表示抽到了列表里某一项
	private   static Sprite[] _coins = new Sprite[2];
	void Awake(){
		for(int i = 0; i < my_showItem.Length; i++){
			my_showItem[i] = transform.FindChild(string.Format("Item ({0})",i)).GetComponent<Image>();
			my_showNum[i] = transform.FindChild(string.Format("Item ({0})/Text",i)).GetComponent<Text>();
		}
		start_rotate = false;
		transform.rotation = Quaternion.Euler(Vector3.zero);
		c = GameObject.Find("Main Camera").GetComponent<Camera>();
		rotary_Times = GameObject.Find("Canvas/RotaryMenu/Son/RotaryTimes/Text").GetComponent<Text>();
		// Copied into a static array so the static ShowItem and the end-of-spin code can reach
		// these sprites without an instance.
		_coins [0] = coins [0];
		_coins [1] = coins [1];
	}

	// ======================================================================
	// 表示盘子是否正在自由旋转
	public static bool start_rotate = false;
	// ======================================================================
	// 表示匀可以自由旋转盘子
	public static bool can_rotate = false;

	public float touchTime = 0.0f;
	
	// 更改显示的item
	public static void ShowItem()
	{
		for (int i = 0; i < show_item.Length; i++) {
			// Entries with positive ids are shop items drawn from ShopMenu.item_icons. For -1 and
			// -2, -itemID-1 maps to _coins index 0 and 1.
			int itemID = random_list [show_item [i]] [0];
			int num = random_list [show_item [i]] [1];
			
			my_showItem [i].sprite = itemID > 0 ? ShopMenu.item_icons [itemID] : _coins [-itemID - 1];
			
			my_showNum [i].text = "X" + num.ToString ();
		}
	}
	
	Sprite ChooseItem()
	{
		Sprite sprite = null ;
		
		int pos = 0 ;
		int num = 0 ;
		for (int i = 0; i < show_item.Length; i++) {
			// Weights are summed only over the ten shown entries, so each slot's chance is its
			// weight divided by this sum, not a fixed percent.
			num += random_list[show_item[i]][2];
		}
		// The integer overload excludes num, so r runs from 0 to num-1. Example: weights 100 and
		// 40 in slots 0 and 1 with r=120 gives 120≥100, so r becomes 20; then 20<40 picks slot 1.
		int r = Random.Range(0,num);
		for (int i = 0; i < show_item.Length; i++) {
			if (r < random_list[show_item[i]][2]) {
				listID = show_item[i];
				pos = i;
				getItemID = random_list[listID][0];
				if(getItemID > 0)
				{
					sprite = ShopMenu.item_icons[getItemID];
					// The prize is credited here, before the wheel has finished turning; only the
					// spin count waits for the end of the animation.
					GameSystem.item_haveNum[getItemID] += random_list[listID][1];
				}
				else if(getItemID == -1)
				{
					sprite = _coins[0];
					GameSystem.AddCoin(random_list[listID][1]);
				}
				else if(getItemID == -2)
				{
					sprite = _coins[1];
					// Entries with id -2 pay 20 coins per unit, so a count of 10 adds 200 coins.
					GameSystem.AddCoin(20 * random_list[listID][1]);
				}
				
				break ;
			} 
			r -= random_list[show_item[i]][2];
		}
		
		// Keeps the stop angle 1 degree inside the slot's edges. For pos 2: min = -72-18+1 = -89
		// and max = -72+18-1 = -55.
		float min = - 36 * pos - 18 + 1 ;
		float max = - 36 * pos + 18 - 1 ;
		end_rot = Random.Range(min,max);
		
		start_rot = transform.rotation.eulerAngles.z;
		// The cast truncates the strength before the multiply, so a strength of 8.7 adds eight
		// full turns.
		end_rot += (int) rotate_strength * 360 ;
		// Makes the target lie ahead of the current angle in the drag's direction, so the wheel
		// never swings back to reach it.
		if (rotate_strength > 0 && end_rot < start_rot) {
			end_rot += 360 ;
		}
		else if (rotate_strength < 0 && end_rot > start_rot) {
			end_rot -= 360 ;
		}
		// A stronger flick spins longer: a strength of 8 gives 1+√16 = 5 seconds.
		rot_time = 1f + Mathf.Sqrt(2f * Mathf.Abs(rotate_strength));
		print("u get item is " + pos.ToString() + "finaly rot is " + end_rot.ToString());
		return sprite;
	}
	
	void Update () {
		if (!start_rotate) {
			// ======================================================================
			//   Input.GetMouseButton(0) :  点击指针只有当旋转次数大于0 才能周转
			// ======================================================================
			if(Input.GetMouseButtonDown(0))
			{
				start_rotate = false;
				lastMouse_pos = c.ScreenToWorldPoint(Input.mousePosition) ;
				// A drag only counts if the press lands within a squared distance of 105 from the
				// world origin. Otherwise can_rotate stays false and the release is ignored.
				can_rotate = lastMouse_pos.sqrMagnitude < 105 ;
			}
			
			if(Input.GetMouseButton(0))
			{
				nowMouse_pos = c.ScreenToWorldPoint(Input.mousePosition) ;
				// The cross product of the two origin-relative points is zero when they are
				// collinear. Skipping that case avoids an undefined sign. lastMouse_pos is then
				// left in place until the pointer has moved off that line.
				normal = Vector3.Cross(lastMouse_pos,nowMouse_pos);
				if( !Mathf.Approximately(normal.sqrMagnitude,0f) )
				{
					rotate_strength = Vector3.Angle(lastMouse_pos,nowMouse_pos);
					if(normal.z < 0)rotate_strength = - rotate_strength;
					// ================================================================
					// 随着不断计算鼠标，转盘不断旋转方向表示匀旋转大小
					// ================================================================
					transform.Rotate(new Vector3(0,0,rotate_strength));
					lastMouse_pos = nowMouse_pos ;
				}
				touchTime += Time.deltaTime;
			}
			
			// can_rotate is set only when the press lands near the centre, so releases from other
			// taps never spin the wheel.
			if(Input.GetMouseButtonUp(0) && can_rotate) {
				if(GameSystem.rotaryTimes > 0)
				{
					// Requires more than 1 degree of movement in the final drag frame; a slow
					// release counts as too weak even after a long drag.
					if(Mathf.Abs(rotate_strength) > 1)
					{
						getItem_icon = ChooseItem();
						start_rotate = true;
						rotate_realTime = 0;
					}
					else{
						GameSystem.ShowWarning("大力旋转","转转盘的力气有点小了哦");
					}
					touchTime = 0f;
				}
				else
				{
					GameSystem.ShowWarning("旋转次数不足","今天的旋转次数使用完了，看广告获得额外的旋转次数吧！");
				}
				
			}
		}
		
		if(start_rotate && can_rotate)
		{
			rotate_realTime += Time.deltaTime ;
			// The square root gives an ease-out: at a quarter of rot_time the wheel is already
			// halfway. Lerp clamps t at 1, so the angle holds at end_rot once the time runs out.
			real_rotation = Mathf.Lerp(start_rot,end_rot,Mathf.Sqrt(rotate_realTime/rot_time));
			transform.rotation = Quaternion.Euler(new Vector3(0f,0f,real_rotation));
			if(rotate_realTime > rot_time)
			{
				can_rotate = false;
				start_rotate = false;
				// listID still holds the entry chosen by ChooseItem, so the bubble shows that
				// entry's count.
				ShopMenu.ShowBubble("恭喜获得",getItem_icon,random_list[listID][1]);
				GameSystem.rotaryTimes -- ;
				rotary_Times.text = "X" + GameSystem.rotaryTimes.ToString();
				
			}
		}
	}
}
