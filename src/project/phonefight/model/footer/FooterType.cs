/*
 * Defines a fixed set of footer kinds, each pairing a string id with a flag saying whether that
 * footer needs a network connection. The constructors are private, so the static readonly
 * instances below are the only values that exist, and callers can compare them by reference.
 * GetFooterType turns an id string back into its instance. Any id it does not recognise falls back
 * to DEFAULT, so lookups never return null.
 */
namespace com.nordevo.project.phonefight.model.footer
{
	public class FooterType
	{
		/// <summary>
		/// Key matched by GetFooterType; every instance's id equals exactly one case label there,
		/// so the string round-trips back to the same object.
		/// </summary>
		private string id;
		
		/// <summary>
		/// Stays false for every instance built with the one-argument constructor; only instances
		/// that pass true explicitly report needing a connection.
		/// </summary>
		private bool needConnection;
		
		/// <summary>
		/// ABSTRACT and ABSTRACT_CONNECT differ only in the connection flag, so both ids must stay
		/// distinct for lookups to tell them apart.
		/// </summary>
		public static readonly FooterType ABSTRACT = new FooterType("abstract");
		public static readonly FooterType ABSTRACT_CONNECT = new FooterType("abstractConnect", true);
		
		/// <summary>
		/// PUB, the download and video footers, LEADER_BOARD, PLAY_FRIENDS and FEEDBACK all pass
		/// true, so NeedConnection is true for them.
		/// </summary>
		public static readonly FooterType PUB = new FooterType("pub", true);
		
		public static readonly FooterType DOWNLOAD_APP_WIN_SIMS = new FooterType("dlAppSims", true);
		public static readonly FooterType DOWNLOAD_APP_WIN_COINS = new FooterType("dlAppCoins", true);
		
		public static readonly FooterType WATCH_VIDEO_WIN_SIMS = new FooterType("videoSims", true);
		public static readonly FooterType WATCH_VIDEO_WIN_COINS = new FooterType("videoCoins", true);
		
		/// <summary>
		/// The shop, item, lucky bubble, CYMEVO and discount footers use the one-argument
		/// constructor, so NeedConnection is false for them.
		/// </summary>
		public static readonly FooterType SHOP_ABSTRACT = new FooterType("shopAbstract");
		
		public static readonly FooterType ITEM_BEST = new FooterType("itemBest");
		public static readonly FooterType ITEM_PROMO = new FooterType("itemPromo");
		public static readonly FooterType IAP_PROMO = new FooterType("iapPromo");
		public static readonly FooterType SHOP_PROMO = new FooterType("shopPromo");
		
		public static readonly FooterType SHOP_CATEG_PACK = new FooterType("shopCategPack");
		public static readonly FooterType SHOP_CATEG_ANIMAL = new FooterType("shopCategAnimal");
		public static readonly FooterType SHOP_CATEG_CHIPSET = new FooterType("shopCategChipset");
		public static readonly FooterType SHOP_CATEG_DEFENSE = new FooterType("shopCategDefense");
		public static readonly FooterType SHOP_CATEG_WEAPON = new FooterType("shopCategWeapon");
		
		public static readonly FooterType LUCKY_BUBBLE_GENERAL = new FooterType("luckyBubbleGeneral");
		public static readonly FooterType LUCKY_BUBBLE_ITEM = new FooterType("luckyBubbleItem");
		
		public static readonly FooterType LEADER_BOARD = new FooterType("leaderBoard", true);
		
		public static readonly FooterType PLAY_FRIENDS = new FooterType("playFriends", true);
		
		public static readonly FooterType FEEDBACK = new FooterType("feedback", true);
		
		public static readonly FooterType CYMEVO = new FooterType("cymeVo");
		
		public static readonly FooterType DISCOUNT_PACK_BOOSTER = new FooterType("discountPackBooster");
		public static readonly FooterType DISCOUNT_PACK_VIP = new FooterType("discountPackVip");
		public static readonly FooterType DISCOUNT_PACK_MOBI = new FooterType("discountPackMobi");
		public static readonly FooterType DISCOUNT_SIM_CHEST = new FooterType("discountSimChest");
		public static readonly FooterType DISCOUNT_SIM_RAIN = new FooterType("discountSimRain");
		public static readonly FooterType DISCOUNT_SIM_PILE = new FooterType("discountSimPile");
		public static readonly FooterType DISCOUNT_COIN_CHEST = new FooterType("discountCoinChest");
		public static readonly FooterType DISCOUNT_COIN_RAIN = new FooterType("discountCoinRain");
		public static readonly FooterType DISCOUNT_COIN_PILE = new FooterType("discountCoinPile");
		
		/// <summary>
		/// Besides its own "default" id, this instance is also what GetFooterType returns for any
		/// id it does not know.
		/// </summary>
		public static readonly FooterType DEFAULT = new FooterType("default");
		
		/// <summary>
		/// Chains to the two-argument constructor with false, which is where the flag's default
		/// comes from.
		/// </summary>
		private FooterType(string typeId) : this(typeId, false)
		{
		}
		
		/// <summary>
		/// Being private, this constructor is the only way instances are made, and it runs just
		/// once for each static field when the class is initialised.
		/// </summary>
		private FooterType(string typeId, bool needConnection)
		{
			this.id = typeId;
			this.needConnection = needConnection;
		}
		
		public string ID
		{
			get
			{
				return this.id;
			}
		}
		
		public bool NeedConnection
		{
			get
			{
				return this.needConnection;
			}
		}
		
		/// <summary>
		/// Matching is exact and case-sensitive, so "Pub" does not match "pub" and yields DEFAULT.
		/// A new instance added above needs a matching case here, or its id will resolve to
		/// DEFAULT.
		/// </summary>
		public static FooterType GetFooterType(string typeId)
		{
			switch (typeId)
			{
				case "abstract":
					return FooterType.ABSTRACT;
				case "abstractConnect":
					return FooterType.ABSTRACT_CONNECT;
				
				case "pub":
					return FooterType.PUB;
				
				case "dlAppSims":
					return FooterType.DOWNLOAD_APP_WIN_SIMS;
				case "dlAppCoins":
					return FooterType.DOWNLOAD_APP_WIN_COINS;
				
				case "videoSims":
					return FooterType.WATCH_VIDEO_WIN_SIMS;
				case "videoCoins":
					return FooterType.WATCH_VIDEO_WIN_COINS;
				
				case "shopAbstract":
					return FooterType.SHOP_ABSTRACT;
				
				case "itemBest":
					return FooterType.ITEM_BEST;
				case "itemPromo":
					return FooterType.ITEM_PROMO;
				case "iapPromo":
					return FooterType.IAP_PROMO;
				case "shopPromo":
					return FooterType.SHOP_PROMO;
				
				case "shopCategPack":
					return FooterType.SHOP_CATEG_PACK;
				case "shopCategAnimal":
					return FooterType.SHOP_CATEG_ANIMAL;
				case "shopCategChipset":
					return FooterType.SHOP_CATEG_CHIPSET;
				case "shopCategDefense":
					return FooterType.SHOP_CATEG_DEFENSE;
				case "shopCategWeapon":
					return FooterType.SHOP_CATEG_WEAPON;
				
				case "luckyBubbleGeneral":
					return FooterType.LUCKY_BUBBLE_GENERAL;
				case "luckyBubbleItem":
					return FooterType.LUCKY_BUBBLE_ITEM;
				
				case "leaderBoard":
					return FooterType.LEADER_BOARD;
				
				case "playFriends":
					return FooterType.PLAY_FRIENDS;
				
				case "feedback":
					return FooterType.FEEDBACK;
				
				case "cymeVo":
					return FooterType.CYMEVO;
				
				case "discountPackBooster":
					return FooterType.DISCOUNT_PACK_BOOSTER;
				case "discountPackVip":
					return FooterType.DISCOUNT_PACK_VIP;
				case "discountPackMobi":
					return FooterType.DISCOUNT_PACK_MOBI;
				case "discountSimChest":
					return FooterType.DISCOUNT_SIM_CHEST;
				case "discountSimRain":
					return FooterType.DISCOUNT_SIM_RAIN;
				case "discountSimPile":
					return FooterType.DISCOUNT_SIM_PILE;
				case "discountCoinChest":
					return FooterType.DISCOUNT_COIN_CHEST;
				case "discountCoinRain":
					return FooterType.DISCOUNT_COIN_RAIN;
				case "discountCoinPile":
					return FooterType.DISCOUNT_COIN_PILE;
				
				case "default":
					return FooterType.DEFAULT;
				
				// A null string matches no case label in a C# switch, so null input ends up here
				// too, along with empty or unknown ids, and returns DEFAULT instead of throwing.
				default:
					return FooterType.DEFAULT;
			}
		}
		
		public override string ToString()
		{
			// The base call yields the full type name, so PUB prints as
			// "com.nordevo.project.phonefight.model.footer.FooterType (pub, True)".
			return base.ToString() + " (" + id + ", " + needConnection + ")";
		}
	}
}
