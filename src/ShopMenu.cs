/*
 * Drives the shop: a paged grid of five item icons, a buy menu for the touched item, and a number
 * picker that runs either Buy or Sell. The static arrays are indexed by one item id: names and
 * descriptions, price, sell price, ownership limit and icon, with counts kept in
 * GameSystem.item_haveNum. Awake prepares limits and the first item's price, finds the UI objects
 * by path and draws page 0. TouchItem opens ShowBuyMenu, OpenNumUI picks the mode and the cap,
 * ChangeItemNum adjusts the amount, and Ok_to_BuyorSell runs the chosen action. ShowBubble is
 * static and is also called by Rotary.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopMenu : MonoBehaviour {
	/// 商店菜单是否打开（开启开启按钮）
	private static bool shopMenu_isOpen ;

	private static GameObject[] myChild = new GameObject[5];
	private static Image[] childIcon = new Image[5];
	
	/// <summary>
	/// Six names, so pages only ever show ids 0 to 5.
	/// </summary>
	public static string[] item_names = new string[]{"胃量","蜂刺","蜘蛛网","碎冰块","雪花","大转盘"}; 
	public static string[] item_infor = new string[]{"增加你的胃量，可以让你更加充满力量哦",
														"来自蜜蜂的尾部，小心被蜇","来自烦人的蜘蛛","敲碎的冰块","雪花,注意防寒","增加你的转盘抽取次数"};

	public static int[] item_values = new int[]{1000,40,40,40,40,40,40,40,40,40} ;
	/// <summary>
	/// A value of -1 marks an item that cannot be sold; ShowBuyMenu hides the sell button for any
	/// value at or below 0.
	/// </summary>
	public static int[] item_sell = new int[]{-1,10,10,10,10,10,10,-1,10,10} ;
	/// <summary>
	/// Negative entries are turned into 9999 in Awake, which acts as no limit; id 0 can be owned at
	/// most 5 times.
	/// </summary>
	public static int[] item_limit = new int[]{5,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1};
	
	private static Animator buy_menu_anim ;
	private static Transform buy_menu;
	
	/// 显示购买界面（开启按钮）
	public 	 static bool buyMenu_isOpen ;
	private int nowPage = 0;
	private int chooseID = -1;
	
	private Text page_show;

	public static GameObject shop_panel;
	
	private int maxPage = 1;

	public Sprite[] _item_icons;
	/// <summary>
	/// Static copy of the inspector array, so Rotary can look up prize icons by item id.
	/// </summary>
	public static Sprite[] item_icons ;

	public static Text chooseNumShow;
	public static Text sellText;
	public static Text valueText;
	public static GameObject numUIObj;
	public static GameObject sellButton;
	public static GameObject sellIcon;

	/// <summary>
	/// numUI's 两个按钮选择
	/// 
	/// Buy or Sell
	/// 
	/// </summary>
	public InVoidOutVoid buy_or_sell;
	public Sprite coinsIcon;
	public Sprite nullIcon;
	public static Sprite _coinsIcon;
	private static Sprite _nullIcon ;
	private static int chooseNum = 1 ;
	private static int maxNum = 0 ;
	/// <summary>
	/// True while the number picker is in buy mode; it decides whether prices come from item_values
	/// or item_sell.
	/// </summary>
	private static bool chooseBuy = false ;

	void  Awake() {
		item_icons = _item_icons;
		_nullIcon = nullIcon;
		_coinsIcon = coinsIcon;
		// 此时读取数据应该是读取过游戏之后的
		// 更新允许商店购买的物品年
		for(int i = 0 ; i< item_limit.Length;i++)
			item_limit[i] = item_limit[i] < 0 ? 9999 : item_limit[i];
		
		if(GameSystem.item_haveNum[0] < 6)
			item_values[0] = 40 * (int)Mathf.Pow(2.0f,GameSystem.item_haveNum[0]);
		
		chooseID = -1 ;
		shopMenu_isOpen = false;
		GetComponent<Animator>().Play("DefaultShopMenu");
		buy_menu = GameObject.Find("Canvas/BuyMenu/Son").transform;
		buy_menu_anim = GameObject.Find("Canvas/BuyMenu").GetComponent<Animator>();
		
		page_show = GameObject.Find("Canvas/Shoping/Page/Text").GetComponent<Text>();
		shop_panel = GameObject.Find("Canvas/ShopPanel");
		
		
		chooseNumShow = GameObject.Find ("Canvas/BuyMenu/Son/NumUI/Num/Text").GetComponent<Text>() ;
		sellText = GameObject.Find ("Canvas/BuyMenu/Son/SellText").GetComponent<Text>() ;
		valueText = GameObject.Find ("Canvas/BuyMenu/Son/NumUI/Coin/Text").GetComponent<Text>() ;
		
		numUIObj = GameObject.Find ("Canvas/BuyMenu/Son/NumUI") ;
		sellButton = GameObject.Find ("Canvas/BuyMenu/Son/Sell");
		sellIcon = GameObject.Find ("Canvas/BuyMenu/Son/SellText/sell") ;
		numUIObj.SetActive (false) ;
		shop_panel.SetActive(false);
		for(int i = 0; i < 5; i++)
		{
			myChild[i] = transform.FindChild(string.Format("Icon ({0})",i)).gameObject;
			childIcon[i] = myChild[i].GetComponent<Image>();
		}
		
		nowPage = 0;
		
		ShowPage(0);
	}
	
	// ======================================================================
	//   页面切换！
	// ======================================================================
	public  void ShowNextPage (bool isNext) {
		if(isNext)
		{
			// maxPage is 1, so only pages 0 and 1 exist: page 0 shows ids 0–4 and page 1 shows id
			// 5.
			nowPage = Mathf.Min(nowPage + 1,maxPage);
		}
		else
		{
			nowPage = Mathf.Max(nowPage - 1,0);
		}
		ShowPage(nowPage);
	}
	
	// ======================================================================
	//   内部方法，用于显示不同页的物品
	// ======================================================================
	public void ShowPage(int page) {
		int num ; 
		for(int i = 0; i < 5; i++){
			if(i + nowPage * 5 < item_names.Length)
			{
				num = i + nowPage * 5;
				childIcon[i].sprite = item_icons[num];
				// Items already at their ownership limit are greyed out.
				childIcon[i].color = 
					GameSystem.item_haveNum[num] < item_limit[num]? Color.white : Color.gray;
				myChild[i].SetActive(true); 
			}
			else
			{
				myChild[i].SetActive(false) ;
				
			}
		}
		page_show.text = (nowPage + 1).ToString() + "/" + (maxPage + 1).ToString();
		
	}
	
	// ======================================================================
	//      开关商店！作用在商店打开按钮上
	// ======================================================================    
	public void OpenOrCloseMenu () {
		GetComponent<Animator>().Play(shopMenu_isOpen? "CloseShopMenu": "OpenShopMenu");
		shopMenu_isOpen = !shopMenu_isOpen ;
		nowPage = 0;
		ShowPage(0);
		if(buyMenu_isOpen) {
			CloseBuyMenu();
		}
	}
	
	// ======================================================================
	//     触碰商品时触发呼出购买面板，面板上各种文字显示
	// ======================================================================
	public void TouchItem(int itemPos)
	{
		// The index is absolute: slot 2 on page 1 is id 7. Touching the already chosen item does
		// nothing, so its amount is not reset. CloseBuyMenu sets chooseID to -1 so the same item
		// can be opened again.
		if(chooseID != itemPos + nowPage * 5)
		{
			chooseNum = 1;
			chooseID = itemPos + nowPage * 5;
			ShowBuyMenu(chooseID);
		}
	}


	// 点击开启购买面板
	public void OpenNumUI(bool isBuy){
		chooseBuy = isBuy;
		chooseNum = 1;
		chooseNumShow.text = chooseNum.ToString() ;
		valueText.text = chooseBuy ? (item_values [chooseID] * chooseNum).ToString () : (item_sell [chooseID] * chooseNum).ToString () ;
		numUIObj.SetActive (true);
		if (isBuy) {
			buy_or_sell = Buy;
			// Integer division gives how many the player can afford: 130 coins at price 40 allows
			// 3.
			maxNum = GameSystem.coins / item_values [chooseID] ;
			// Ids 0 and 1 can only be bought one at a time.
			if(chooseID <= 1)maxNum = 1;
		}else{
			buy_or_sell = Sell ;
			maxNum = GameSystem.item_haveNum[chooseID];
		}
	}

	// 显示各种东西
	public void ChangeItemNum(int number){
		// The cap is applied before the floor of 1, so when maxNum is 0 the picker still shows 1.
		// Example: amount 3, +5 with maxNum 4 gives 4.
		chooseNum = Mathf.Min( chooseNum + number,maxNum);
		chooseNum = chooseNum < 1 ? 1 : chooseNum ;
		chooseNumShow.text = chooseNum.ToString ();
		valueText.text = chooseBuy ? (item_values [chooseID] * chooseNum).ToString () : (item_sell [chooseID] * chooseNum).ToString () ;
	}

	// 买
	private void Buy(){
		// Compares the count after adding chooseNum with the limit.
		if(GameSystem.item_haveNum[chooseID] + chooseNum <= item_limit[chooseID])
		{
			// A negative amount spends coins; the count rises only when AddCoin returns true.
			if(GameSystem.AddCoin(- item_values [chooseID] * chooseNum))
			{
				GameSystem.item_haveNum [chooseID] += chooseNum;
				if(chooseID <= 1)
				{
					item_values[0] = 40 * (int)Mathf.Pow(2.0f,GameSystem.item_haveNum[0]);
				}
				else if(chooseID == 5){
					// Buying id 5 also adds the same number of wheel spins.
					GameSystem.rotaryTimes += chooseNum;
				}
				ShowBubble("成功购买 ",item_icons[chooseID],chooseNum);
			}
		}
		else{
			ShowBubble("物品达到上限",nullIcon,-1);
		}
		// Redraws the buy menu so the owned count and price reflect the purchase; this also hides
		// the number picker.
		ShowBuyMenu (chooseID);
	}
	// 卖
	private void Sell(){
		if(chooseNum <= GameSystem.item_haveNum[chooseID])
		{
			GameSystem.item_haveNum[chooseID] -= chooseNum;
			GameSystem.AddCoin(item_sell[chooseID] * chooseNum);
			ShowBubble("成功出售",coinsIcon,chooseNum);
		}
		else{
			ShowBubble("出售失败",nullIcon,-1);
		}
	}
	public void Ok_to_BuyorSell(){
		// Runs whichever of Buy or Sell the last OpenNumUI call assigned, so OpenNumUI must come
		// first.
		buy_or_sell.Invoke ();
		CloseNumUIMenu ();
	}
	public void CloseNumUIMenu(){
		numUIObj.SetActive (false);
	}

	// ======================================================================
	//   显示气泡
	// ======================================================================	
	public static void ShowBubble(string ss,Sprite icon,int number) {
		Text text1 = GameObject.Find("Canvas/Bubble/Text01").GetComponent<Text>();
		Text text2 = GameObject.Find("Canvas/Bubble/Text02").GetComponent<Text>();
		
		Image icon_show =  GameObject.Find("Canvas/Bubble/Item").GetComponent<Image>();
		Text number_show = GameObject.Find("Canvas/Bubble/Item/Num").GetComponent<Text>();
		
		text1.text = number > 0 ? ss : string.Empty;
		text2.text = number <= 0 ? ss : string.Empty; 
		
		icon_show.sprite = number > 0 ? icon : _nullIcon;

		number_show.text = number > 0 ? "X" + number.ToString() : string.Empty;

		GameObject.Find("Canvas/Bubble").GetComponent<Animator>().Play("ShowBubble");
	}
	
	// ======================================================================
	//   购买菜单显示(切换不同物品时显示效果)
	// ======================================================================	
	private  void ShowBuyMenu(int itemID) {
		string _infor = item_infor[itemID] + "\n" ;

		buy_menu.FindChild("ItemIcon").GetComponent<Image>().sprite = item_icons[itemID];
		buy_menu.FindChild("Name").GetComponent<Text>().text = item_names[itemID];
		buy_menu.FindChild("InforText").GetComponent<Text>().text = _infor ;
		buy_menu.FindChild("HaveNumber").GetComponent<Text>().text = 
			itemID > 0 ? itemID<5 ? "已拥有：" + GameSystem.item_haveNum[itemID].ToString() : "剩余：" + GameSystem.rotaryTimes.ToString() : "目前胃量：" + (40 + GameSystem.item_haveNum[0] * 10).ToString();

		buy_menu_anim.Play("OpenSonMenu");
		shop_panel.SetActive(true);
		buyMenu_isOpen = true;
		CloseNumUIMenu ();
		// The price and sell lines read chooseID, not itemID; every caller passes chooseID, so the
		// two agree.
		sellText.text = "购买:     " + item_values [chooseID].ToString();
		if(item_sell[chooseID] > 0)
		{
			sellText.text += "\n出售:     " + item_sell [chooseID].ToString() ;
		}
		sellButton.SetActive( item_sell[chooseID] > 0 );
		sellIcon.SetActive( item_sell[chooseID] > 0 );
	}
	// ======================================================================
	//   关闭购买菜单(作用在关闭按钮上)
	// ======================================================================	
	public  void CloseBuyMenu() {
		// An open warning is closed first, on its own; a second call is needed to close the buy
		// menu.
		if(GameSystem.warningMenu_isOpen)
		{
			GameSystem.warningMenu_isOpen = false;
			GameObject.Find("Canvas/WarningInfor").GetComponent<Animator>().Play("CloseSonMenu");
		}
		else if(buyMenu_isOpen)
		{
			chooseID = -1;
			chooseNum = 1;
			buy_menu_anim.Play("CloseSonMenu");
			shop_panel.SetActive(false);
			buyMenu_isOpen = false ;
			CloseNumUIMenu();
		}
	}
}
